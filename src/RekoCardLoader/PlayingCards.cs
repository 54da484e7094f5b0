using System;

namespace RekoCard
{
    /// <summary>
    /// Deck of cards
    /// which can be a standard deck size of 52
    /// a reprinted deck of 104 cards
    /// or a holiday deck of 32 cards
    /// </summary>
    public class Deck
    {
        /// <summary>
        /// Cards in dealing order. createDeck fills the array suite by suite, and RekoLoader
        /// assigns images by index into it, so that slot layout is relied on outside this class.
        /// </summary>
        private Card[] listOfCards;

        /// <summary>
        /// Index of the next card to deal. Both createDeck and every shuffle reset it to 0.
        /// </summary>
        private int deckPosition;

        private bool includeJoker;

        private DeckSize size;

        /// <summary>
        /// Enum of available deck sizes
        /// </summary>
        public enum DeckSize
        {
            /// <summary>
            /// 32 cards
            /// </summary>
            smallDeck = 32,
            /// <summary>
            /// 32 cards and 2 jokers
            /// </summary>
            smallDeckJoker = 34,
            /// <summary>
            /// Normal 52 cards
            /// </summary>
            largeDeck = 52,
            /// <summary>
            /// normal and 2 jockers
            /// </summary>
            largeDeckJoker = 54,
            /// <summary>
            /// Double original deck 104 cards
            /// </summary>
            doubleDeck = 104,
            /// <summary>
            /// Double  with 4 jokers
            /// </summary>
            doubleDeckJoker = 108
        }

        /// <summary>
        /// Instantiates a new card deck object of large size
        /// </summary>
        public Deck()
        {
            // Gives the same deck as Deck(DeckSize.largeDeck): 52 cards and no jokers.
            this.includeJoker=false;
            createDeck(DeckSize.largeDeck);
            this.size = DeckSize.largeDeck;
        }

        /// <summary>
        /// Instantiates a new card deck object of large size
        /// </summary>
        public Deck(bool includeJoker) : this(DeckSize.largeDeck, includeJoker)
        {
        }

        /// <summary>
        /// Instantiates a new card deck object
        /// with desired deck size
        /// </summary>
        /// <param name="size">size of deck to create</param>
        public Deck(DeckSize size)
        {
            // Here includeJoker follows from the size alone. The three joker sizes always get
            // jokers and the others never do.
            this.size = size;
            switch (size)
            {
                case DeckSize.largeDeckJoker:
                case DeckSize.smallDeckJoker:
                case DeckSize.doubleDeckJoker:
                    includeJoker = true;
                    break;
                default:
                    includeJoker = false;
                    break;
            }          
            // A value outside DeckSize makes createDeck throw NotImplementedException.
            createDeck(size);
        }

        /// <summary>
        /// Instantiates a new card deck object
        /// with desired deck size
        /// </summary>
        /// <param name="size">size of deck to create</param>
        /// <param name="includeJoker">include joker or not</param>
        public Deck(DeckSize size, bool includeJoker)
        {
            // The flag decides and the size is moved to the matching variant, so Size and
            // IncludeJoker always agree. For example, (largeDeck, true) becomes largeDeckJoker
            // with 54 cards, and (smallDeckJoker, false) becomes smallDeck with 32.
            this.size = size;
            this.includeJoker = includeJoker;
            if (includeJoker)
            {
                if (size == DeckSize.smallDeck)
                {
                    this.size = DeckSize.smallDeckJoker;
                }
                else if (size == DeckSize.largeDeck)
                {
                    this.size = DeckSize.largeDeckJoker;
                }
                else if (size == DeckSize.doubleDeck)
                {
                    this.size = DeckSize.doubleDeckJoker;
                }
                else
                {
                    // Reached when the size already has jokers, or is outside the enum, in which
                    // case createDeck throws.
                    this.size = size;
                }
            }
            else
            {
                if (size == DeckSize.smallDeckJoker)
                {
                    this.size = DeckSize.smallDeck;
                }
                else if (size == DeckSize.largeDeckJoker)
                {
                    this.size = DeckSize.largeDeck;
                }
                else if (size == DeckSize.doubleDeckJoker)
                {
                    this.size = DeckSize.doubleDeck;
                }
                else
                {
                    // Reached when the size already lacks jokers, or is outside the enum, in which
                    // case createDeck throws.
                    this.size = size;
                }
            }
            // Built from the adjusted size, not from the argument.
            createDeck(this.size);
        }

        /// <summary>
        /// Has deck got jokers
        /// </summary>
        public bool IncludeJoker
        {
            get { return includeJoker; }
        }
        
        /// <summary>
        /// Listing of all cards in deck
        /// </summary>
        public Card[] ListOfCards
        {
            // This returns the internal array itself. Changes made through it, such as RekoLoader
            // setting card images, alter this deck.
            get { return listOfCards; }
        }

        /// <summary>
        /// Size of the deck
        /// </summary>
        public DeckSize Size
        {
            get { return size; }
        }

        /// <summary>
        /// shuffles the deck
        /// </summary>
        public void shuffleDeck()
        {
            // Ten rounds means ten times the deck length in swaps, e.g. 520 swaps for 52 cards.
            shuffleDeck(10);
        }

        /// <summary>
        /// shuffels the deck with specified ammount of shuffels
        /// </summary>
        /// <param name="numOfShuffle">number of shuffle rounds</param>
        public void shuffleDeck(int numOfShuffle)
        {
            Random random = new Random();
            int rIndex1, rIndex2;
            Card card;

            // Each round is one swap per card. A zero or negative count does no swaps but still
            // resets the deal position.
            for (int j = 0; j < listOfCards.Length*numOfShuffle; j++)
            {
                rIndex1 = random.Next(listOfCards.Length);
                rIndex2 = random.Next(listOfCards.Length);
                if (rIndex1 != rIndex2)
                {
                    card = listOfCards[rIndex1];
                    listOfCards[rIndex1] = listOfCards[rIndex2];
                    listOfCards[rIndex2] = card;
                }
                else
                {
                    // Drawing the same index twice is not counted, so exactly Length ×
                    // numOfShuffle real swaps take place.
                    j--;
                }
            }
            // Dealing always restarts from the top after a shuffle, even if cards had already been
            // dealt.
            deckPosition = 0;
        }

        /// <summary>
        /// Gets the next card in deck, shuffels deck if need
        /// </summary>
        public Card getCard()
        {
            // Once every card is dealt, the whole deck is reshuffled, including cards already
            // handed out, and dealing restarts at 0. This overload therefore never runs out.
            if (deckPosition >= listOfCards.Length)
            {
                shuffleDeck();
            }
            return listOfCards[deckPosition++];
        }

        /// <summary>
        /// Gets the next card in deck, 
        /// returns null when no such card avaliable
        /// </summary>
        public Card getCardNoShuffle()
        {
            // Unlike getCard(), running out returns null and leaves the deck unshuffled.
            if (deckPosition < listOfCards.Length)
            {
                return listOfCards[deckPosition++];
            }
            return null;
        }

        /// <summary>
        /// Gets card in deck from position
        /// </summary>
        /// <param name="position">placement of card</param>
        public Card getCard(int position)
        {
            // Random access that does not move the deal position. An index outside 0..Length-1
            // throws IndexOutOfRangeException.
            return listOfCards[position];
        }

        /// <summary>
        /// gets card identified by name and suite
        /// </summary>
        /// <param name="name">name of card</param>
        /// <param name="suite">suite of card</param>
        public Card getCard(Card.Name name, Card.Suite suite)
        {
            // Returned as is when nothing matches, so the caller gets a new Card rather than null.
            Card c = new Card();
            // The loop does not stop at the first hit. In a double deck the card from the second
            // run is returned.
            for (int i = 0; i < listOfCards.Length;i++ )
            {
                if (listOfCards[i].CardName == name & listOfCards[i].CardSuite == suite)
                {
                    c = listOfCards[i];
                }
            }
            return c;
        }

        private void createDeck(DeckSize size)
        {
            int j=0;
            deckPosition = 0;
            switch (size)
            {
                case DeckSize.smallDeck:
                    listOfCards = new Card[(int)DeckSize.smallDeck];

                    // Suites 1..4 in enum order with 8 cards each, so suite s occupies slots
                    // (s-1)*8 to (s-1)*8+7.
                    for (int i = 1; i < 5; i++)
                    {
                        for (int n = 6; n < 14; n++)
                        {
                            // The 6 slot becomes rank 1, so each suite holds 1 and then 7..13.
                            // Slot (s-1)*8 is that suite's 1, which the "Set Aces" code in
                            // RekoLoader relies on.
                            if (n == 6)
                            {
                                listOfCards[j] = new Card(1, (Card.Suite)i);
                            }
                            else
                            {
                                listOfCards[j] = new Card(n, (Card.Suite)i);
                            }
                            j++;
                        }
                    }
                    break;
                case DeckSize.smallDeckJoker:
                    listOfCards = new Card[(int)DeckSize.smallDeckJoker];
                    // Jokers with rank 0 go in tail slots 32 and 33. The suit loop only fills
                    // 0..31, so the order of these steps does not matter.
                    listOfCards[32] = new Card(0, Card.Suite.joker);
                    listOfCards[33] = new Card(0, Card.Suite.joker);
                    for (int i = 1; i < 5; i++)
                    {
                        for (int n = 6; n < 14; n++)
                        {
                            if (n == 6)
                            {
                                listOfCards[j] = new Card(1, (Card.Suite)i);
                            }
                            else
                            {
                                listOfCards[j] = new Card(n, (Card.Suite)i);
                            }
                            j++;
                        }
                    }
                    break;
                case DeckSize.largeDeck:
                    listOfCards = new Card[(int)DeckSize.largeDeck];
                    // Suite s, rank n goes to slot (s-1)*13 + (n-1). For example, suite 2, rank 1
                    // is slot 13.
                    for (int i = 1; i < 5; i++)
                    {
                        for (int n = 1; n < 14; n++)
                        {
                            listOfCards[j] = new Card (n, (Card.Suite)i);
                            j++;
                        }
                    }
                    break;
                case DeckSize.largeDeckJoker:
                    listOfCards = new Card[(int)DeckSize.largeDeckJoker];
                    // Jokers take the last two slots, 52 and 53.
                    listOfCards[52] = new Card(0, Card.Suite.joker);
                    listOfCards[53] = new Card(0, Card.Suite.joker);
                    for (int i = 1; i < 5; i++)
                    {
                        for (int n = 1; n < 14; n++)
                        {
                            listOfCards[j] = new Card(n, (Card.Suite)i);
                            j++;
                        }
                    }
                    break;
                case DeckSize.doubleDeck:
                    listOfCards = new Card[(int)DeckSize.doubleDeck];
                    // Two identical 52-card runs: slots 52..103 repeat slots 0..51 in the same
                    // order.
                    for (int h = 0; h < 2; h++)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            for (int n = 1; n < 14; n++)
                            {
                                listOfCards[j] = new Card(n, (Card.Suite)i);
                                j++;
                            }
                        }
                    } 
                    break;

                case DeckSize.doubleDeckJoker:
                    listOfCards = new Card[(int)DeckSize.doubleDeckJoker];
                    // Four jokers follow both runs, in slots 104..107.
                    listOfCards[104] = new Card(0, Card.Suite.joker);
                    listOfCards[105] = new Card(0, Card.Suite.joker);
                    listOfCards[106] = new Card(0, Card.Suite.joker);
                    listOfCards[107] = new Card(0, Card.Suite.joker);
                    for (int h = 0; h < 2; h++)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            for (int n = 1; n < 14; n++)
                            {
                                listOfCards[j] = new Card(n, (Card.Suite)i);
                                j++;
                            }
                        }
                    } 
                    break;
                default:
                    // Only values outside DeckSize reach this, since every member has a case.
                    throw new NotImplementedException("Only 32(small deck), 52(normal deck) or 104(double deck) cards deck available");
            }
        }
    }
}
