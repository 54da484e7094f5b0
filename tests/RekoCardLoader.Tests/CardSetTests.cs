/*
 * Checks that RekoLoader gives each non-joker card in its deck the image at the slot for that
 * card's value and suit, across both file layouts, every deck size and the joker options. It also
 * checks that a 32-bit PC set written by RekoSaver reads back with the same pixels. Each test
 * builds or saves a file at a temp path through RekoFiles.Load, whose callback picks which loader
 * constructor runs.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace RekoCard.Tests
{
    public class CardSetTests
    {
        [Theory]
        [InlineData(true, Deck.DeckSize.smallDeck, null)]
        [InlineData(true, Deck.DeckSize.largeDeck, null)]
        [InlineData(true, Deck.DeckSize.doubleDeck, null)]
        [InlineData(true, Deck.DeckSize.smallDeck, true)]
        [InlineData(true, Deck.DeckSize.largeDeck, true)]
        [InlineData(true, Deck.DeckSize.doubleDeck, true)]
        [InlineData(false, Deck.DeckSize.smallDeck, null)]
        [InlineData(false, Deck.DeckSize.largeDeck, null)]
        [InlineData(false, Deck.DeckSize.doubleDeck, null)]
        [InlineData(false, Deck.DeckSize.smallDeck, true)]
        [InlineData(false, Deck.DeckSize.largeDeck, true)]
        [InlineData(false, Deck.DeckSize.doubleDeck, true)]
        public void LoadsCardSetIntoDeck(bool amiga, Deck.DeckSize size, bool? includeJoker)
        {
            // Pixel content does not matter here, only which image object each card gets. The
            // Amiga set is one plane, 11 by 1 pixels, 59 cards; the PC set is 32-bit, 1 by 1, 57
            // cards.
            byte[] data = amiga
                ? RekoFiles.Amiga(1, 11, 1, 0, 59, new Color[2], (card, x, y) => 0)
                : RekoFiles.Pc(32, 1, 1, 57, (card, x, y) => Color.Black);
            // A null includeJoker exercises the two-argument constructor; true exercises the
            // three-argument one.
            RekoLoader loader = RekoFiles.Load(data, path => includeJoker == null
                ? new RekoLoader(path, size)
                : new RekoLoader(path, size, includeJoker.Value));

            // the cards lie ace of clubs, diamonds, hearts, spades, then two of clubs and so on
            int firstCard = amiga ? 3 : 1;
            int jokers = 0;
            foreach (Card card in loader.DeckOfCards.ListOfCards)
            {
                // Assert.Same expects the very image object, not a copy. Example for the PC set
                // (firstCard 1): value 2 with suit number 3 gives 1 + 4 * 1 + 2 = 7.
                if (card.cardIsJoker())
                    jokers++;
                else
                    Assert.Same(loader.CardsImage[firstCard + 4 * (card.CardValue - 1) + (int)card.CardSuite - 1], card.CardImage);
            }
            // Two jokers are expected when the flag is true, or four with a double deck; a null
            // flag must give none.
            int expectedJokers = includeJoker == true ? (size == Deck.DeckSize.doubleDeck ? 4 : 2) : 0;
            Assert.Equal(expectedJokers, jokers);
            // The numeric value of the size is taken as its card count without jokers, e.g. 52 + 2
            // for a large deck with jokers.
            Assert.Equal((int)size + expectedJokers, loader.DeckOfCards.ListOfCards.Length);
        }

        [Fact]
        public void SavedCardsLoadBackWithTheSamePixels()
        {
            // Red is the card index (0 to 56), green and blue come from x and y, so every card's
            // pixels differ from every other card's and all channels stay under 256.
            Bitmap[] images = new Bitmap[57];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = new Bitmap(2, 3);
                for (int y = 0; y < 3; y++)
                    for (int x = 0; x < 2; x++)
                        images[i].SetPixel(x, y, Color.FromArgb(i, x * 50 + 1, y * 70 + 3));
            }
            // 32-bit cards store 3 bytes per pixel, so a 2 by 3 card is 18 bytes.
            PCRekoHeader header = new PCRekoHeader();
            header.Rh_Width = 2;
            header.Rh_Height = 3;
            header.Rh_Depth = 32;
            header.Rh_CardsCnt = 57;
            header.Rh_CardSize = 18;
            header.Rh_BodySize = 18 * 57;
            RekoLoader loader = RekoFiles.Load(new byte[2000], path =>
            {
                new RekoSaver(path, header, images);
                // 22 header bytes plus 1026 body bytes; 32-bit cards carry no per-card width and
                // height prefix.
                Assert.Equal(22 + 18 * 57, new FileInfo(path).Length);
                return new RekoLoader(path);
            });

            Assert.Equal(57, loader.CardCount);
            Assert.Equal(18u * 57, loader.PcHeader.Rh_BodySize);
            // Exact ARGB equality means every 8-bit channel must survive the save and the load.
            RekoFiles.AssertPixels(loader.CardsImage, 2, 3, (card, x, y) => images[card].GetPixel(x, y));
        }
    }
}
