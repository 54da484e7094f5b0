/*
 * Tests Card comparisons, which look at the value only, along with sequence checks that wrap from
 * king to ace, suit matching and naming. A joker must satisfy every comparison in both directions.
 * The cards are shared static instances that the tests only read.
 */
using System;
using Xunit;

namespace RekoCard.Tests
{
    public class CardTests
    {
        /// <summary>
        /// A joker is built from value 0 and the joker suit.
        /// </summary>
        private static readonly Card Joker = new Card(0, Card.Suite.joker);
        private static readonly Card Ace = new Card(Card.Name.ace, Card.Suite.spade);
        private static readonly Card Five = new Card(5, Card.Suite.club);
        private static readonly Card Six = new Card(6, Card.Suite.heart);
        private static readonly Card Seven = new Card(7, Card.Suite.club);
        private static readonly Card Queen = new Card(Card.Name.queen, Card.Suite.diamond);
        private static readonly Card King = new Card(13, Card.Suite.heart);

        [Fact]
        public void ComparesByValue()
        {
            // Equality ignores suit: five of clubs equals five of hearts.
            Assert.True(Five.cardEquals(new Card(5, Card.Suite.heart)));
            Assert.False(Five.cardEquals(Six));
            Assert.True(Six.cardGreaterThan(Five));
            Assert.False(Five.cardGreaterThan(Six));
            Assert.True(Five.cardSmallerThan(Six));
            Assert.False(Six.cardSmallerThan(Five));
        }

        [Fact]
        public void FollowsWithKingToAceWrap()
        {
            // a.cardFollows(b) holds when b is one higher, and king (13) is followed by ace (1),
            // but not the other way round.
            Assert.True(Five.cardFollows(Six));
            Assert.False(Six.cardFollows(Five));
            Assert.True(King.cardFollows(Ace));
            Assert.False(Ace.cardFollows(King));
            // cardFollowsNextCard skips exactly one value: 5 then 7, and queen (12) then ace,
            // wrapping through 13.
            Assert.True(Five.cardFollowsNextCard(Seven));
            Assert.False(Five.cardFollowsNextCard(Six));
            Assert.True(Queen.cardFollowsNextCard(Ace));
        }

        [Fact]
        public void SameSuite()
        {
            Assert.True(Five.cardOfSameSuite(Seven));
            Assert.False(Five.cardOfSameSuite(Six));
        }

        [Fact]
        public void JokerMatchesAnyCard()
        {
            Assert.True(Joker.cardIsJoker());
            Assert.False(Ace.cardIsJoker());
            foreach (Card card in new[] { Ace, Queen })
            {
                Assert.True(card.cardEquals(Joker) && Joker.cardEquals(card));
                // A joker counts as both greater and smaller than any card, so it imposes no
                // order.
                Assert.True(card.cardGreaterThan(Joker) && Joker.cardGreaterThan(card));
                Assert.True(card.cardSmallerThan(Joker) && Joker.cardSmallerThan(card));
                Assert.True(card.cardFollows(Joker) && Joker.cardFollows(card));
                Assert.True(card.cardFollowsNextCard(Joker) && Joker.cardFollowsNextCard(card));
                Assert.True(card.cardOfSameSuite(Joker) && Joker.cardOfSameSuite(card));
            }
        }

        [Fact]
        public void NamesTheCard()
        {
            // ToString is expected to give "{name, suite}" in lower case.
            Assert.Equal("{queen, diamond}", Queen.ToString());
            Assert.Equal("{joker, joker}", Joker.ToString());
            Assert.Equal(Card.Name.king, King.CardName);
            // Values outside 0 to 13, such as 14 or -1, must raise NotSupportedException from both
            // getCardName and the constructor.
            Assert.Throws<NotSupportedException>(() => Ace.getCardName(14));
            Assert.Throws<NotSupportedException>(() => new Card(-1, Card.Suite.club));
        }
    }
}
