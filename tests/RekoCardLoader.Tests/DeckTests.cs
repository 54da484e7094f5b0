/*
 * Tests that Deck builds the right cards for each size with and without jokers, and covers its
 * shorter constructors. It also checks dealing in list order, reshuffling once the deck runs out,
 * and lookup by position or by name and suit. The Cards helper turns a list into sorted card
 * names, so two orderings of the same cards compare equal.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RekoCard.Tests
{
    public class DeckTests
    {
        /// <summary>
        /// Sorting the names makes the result depend on which cards are present, not on their
        /// order.
        /// </summary>
        private static string Cards(IEnumerable<Card> cards)
        {
            return string.Join(" ", cards.Select(card => card.ToString()).OrderBy(name => name));
        }

        /// <summary>
        /// Size is expected to follow the flag: true moves a plain size to its joker size, and
        /// false on a joker size (the last row) falls back to the plain size.
        /// </summary>
        [Theory]
        [InlineData(Deck.DeckSize.smallDeck, false, Deck.DeckSize.smallDeck)]
        [InlineData(Deck.DeckSize.smallDeck, true, Deck.DeckSize.smallDeckJoker)]
        [InlineData(Deck.DeckSize.largeDeck, false, Deck.DeckSize.largeDeck)]
        [InlineData(Deck.DeckSize.largeDeck, true, Deck.DeckSize.largeDeckJoker)]
        [InlineData(Deck.DeckSize.doubleDeck, false, Deck.DeckSize.doubleDeck)]
        [InlineData(Deck.DeckSize.doubleDeck, true, Deck.DeckSize.doubleDeckJoker)]
        [InlineData(Deck.DeckSize.largeDeckJoker, false, Deck.DeckSize.largeDeck)]
        public void DeckHoldsEachCardOfItsSize(Deck.DeckSize size, bool includeJoker, Deck.DeckSize expected)
        {
            Deck deck = new Deck(size, includeJoker);

            Assert.Equal(expected, deck.Size);
            Assert.Equal(includeJoker, deck.IncludeJoker);
            Assert.Equal((int)expected, deck.ListOfCards.Length);
            bool small = size == Deck.DeckSize.smallDeck;
            int copies = size == Deck.DeckSize.doubleDeck ? 2 : 1;
            for (int suite = 1; suite <= 4; suite++)
            {
                for (int value = 1; value <= 13; value++)
                {
                    int count = deck.ListOfCards.Count(card => card.CardValue == value && (int)card.CardSuite == suite);
                    // A small deck lacks values 2 to 6, which leaves 8 values times 4 suits, or 32
                    // cards; a double deck holds two of every card.
                    Assert.Equal(small && value > 1 && value < 7 ? 0 : copies, count);
                }
            }
            // Jokers come two per copy, so a double deck with jokers has 4.
            Assert.Equal(includeJoker ? 2 * copies : 0, deck.ListOfCards.Count(card => card.cardIsJoker()));
        }

        [Fact]
        public void DeckOfSizeOrFlagAlone()
        {
            // The default deck has 52 cards and no jokers, Deck(true) gives a large deck with two
            // jokers, and a joker size passed alone sets IncludeJoker.
            Assert.Equal(52, new Deck().ListOfCards.Length);
            Assert.False(new Deck().IncludeJoker);
            Assert.Equal(52, new Deck(false).ListOfCards.Length);
            Deck large = new Deck(true);
            Assert.Equal(Deck.DeckSize.largeDeckJoker, large.Size);
            Assert.Equal(2, large.ListOfCards.Count(card => card.cardIsJoker()));
            Deck jokers = new Deck(Deck.DeckSize.smallDeckJoker);
            Assert.True(jokers.IncludeJoker);
            Assert.Equal(2, jokers.ListOfCards.Count(card => card.cardIsJoker()));
            Assert.False(new Deck(Deck.DeckSize.smallDeck).IncludeJoker);
        }

        [Fact]
        public void DealingGoesThroughTheDeck()
        {
            Deck deck = new Deck();
            string all = Cards(deck.ListOfCards);
            List<Card> dealt = new List<Card>();
            // getCardNoShuffle deals in list order, and the 53rd call returns null instead of
            // wrapping round.
            for (int i = 0; i < 52; i++)
                dealt.Add(deck.getCardNoShuffle());
            Assert.Equal(deck.ListOfCards, dealt);
            Assert.Null(deck.getCardNoShuffle());

            // Shuffling must keep the same cards (equal sorted names) in a new order and restart
            // dealing at position 0.
            deck.shuffleDeck();
            Assert.Equal(all, Cards(deck.ListOfCards));
            Assert.NotEqual(dealt, deck.ListOfCards);
            Assert.Same(deck.ListOfCards[0], deck.getCardNoShuffle());
        }

        [Fact]
        public void GetCardReshufflesOnceDealtOut()
        {
            Deck deck = new Deck(Deck.DeckSize.smallDeck);
            Card[] order = deck.ListOfCards.ToArray();
            // The 32 cards of a small deck come out in stored order; the 33rd call reshuffles and
            // returns the new first card, then dealing continues from index 1.
            for (int i = 0; i < 32; i++)
                Assert.Same(order[i], deck.getCard());

            Card next = deck.getCard();
            Assert.NotEqual(order, deck.ListOfCards);
            Assert.Same(deck.ListOfCards[0], next);
            Assert.Same(deck.ListOfCards[1], deck.getCard());
        }

        [Fact]
        public void GetCardByPositionOrByNameAndSuite()
        {
            Deck deck = new Deck();
            deck.shuffleDeck();

            // getCard(int) returns the card object at that list index; lookup by name and suit
            // returns a card that is held in the deck.
            Assert.Same(deck.ListOfCards[17], deck.getCard(17));
            Card queen = deck.getCard(Card.Name.queen, Card.Suite.heart);
            Assert.Equal(Card.Name.queen, queen.CardName);
            Assert.Equal(Card.Suite.heart, queen.CardSuite);
            Assert.Contains(queen, deck.ListOfCards);
        }
    }
}
