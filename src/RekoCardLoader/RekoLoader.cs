/*
 * Reads a REKO card image file, keeps the decoded images, picks the back and four extra pictures
 * out of them, and can build a Deck whose cards point at the matching face images. Each
 * constructor first calls createCardImages, which reads a 4-byte tag and an 18-byte header and
 * then hands the reader to a decoder chosen by format. A tag of "REKO" takes the Amiga path, and
 * any other tag takes the PC path. The tag stays in rekoType, so the sized constructors can pick
 * the createDeck overload for the same format. Those overloads copy image references onto cards by
 * index, using fixed offsets that differ by format.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;


namespace RekoCard
{
    /// <summary>
    /// Handels the loading of a file and converts it to an imagelist 
    /// extraordinair
    /// </summary>
    public class RekoLoader
    {
        /// <summary>
        /// A load sets only one of the two headers: amigaHeader on the "REKO" path and pcHeader
        /// otherwise. The other stays null unless a caller sets it through its property.
        /// </summary>
        private AmigaRekoHeader amigaHeader;
        private PCRekoHeader pcHeader;
        /// <summary>
        /// Holds the decoded images in file order. BackOfCard, Extra and every card image assigned
        /// by createDeck refer to entries of this array.
        /// </summary>
        private Image[] cardsImage;
        /// <summary>
        /// Comes from the header's card count, not from the length of cardsImage, so the two can
        /// differ if a decoder returns a different number of images.
        /// </summary>
        private int cardCount;
        /// <summary>
        /// Stays null when the one-argument constructor is used.
        /// </summary>
        private Deck deckOfCards;
        private Image backOfCard;
        private Image[] extra;
        /// <summary>
        /// Holds the first four bytes of the file, kept after loading so the sized constructors can
        /// test the format again.
        /// </summary>
        private byte[] rekoType;

        /// <summary>
        /// Creates a reko card loader
        /// With no optinal deck created
        /// </summary>
        /// <param name="sFileName">Path to picturefile</param>
        public RekoLoader(string sFileName)
        {
            // Loads images only; DeckOfCards stays null.
            createCardImages(sFileName);
        }

        /// <summary>
        /// Creates a reko card loader
        /// with a deck of the given size without jokers
        /// </summary>
        /// <param name="sFileName">Path to picturefile</param>
        public RekoLoader(string sFileName,Deck.DeckSize size)
        {
            // This call must come first, because it fills rekoType and the image array that
            // createDeck reads.
            createCardImages(sFileName);

            // Uses the same test as createCardImages, so the deck offsets follow the format the
            // images were decoded with.
            if(bytesToString(rekoType).Equals("REKO"))
            {
                deckOfCards = createDeck(this.amigaHeader, size);
            }
            else
            {
                deckOfCards = createDeck(this.pcHeader, size);
            }
        }

        /// <summary>
        /// Creates a reko card loader
        /// with a deck of the given size, with or without jokers
        /// </summary>
        /// <param name="sFileName">Path to picturefile</param>
        public RekoLoader(string sFileName, Deck.DeckSize size, bool includeJoker)
        {
            // Unlike the two-argument constructor, this one passes includeJoker on to Deck, which
            // can then append joker cards to the card list.
            createCardImages(sFileName);
            if (bytesToString(rekoType).Equals("REKO"))
            {
                deckOfCards = createDeck(this.amigaHeader, size, includeJoker);
            }
            else
            {
                deckOfCards = createDeck(this.pcHeader, size, includeJoker);
            }
        }

        /// <summary>
        /// Returns the amiga picture headerfile
        /// </summary>
        public AmigaRekoHeader AmigaHeader
        {
            get
            {
                return amigaHeader;
            }
            // createCardImages assigns the header through this setter. Setting it later only
            // replaces the stored header; nothing is reread.
            set
            {
                amigaHeader = value;
            }
        }
        /// <summary>
        /// Returns the PC picture headerfile
        /// </summary>
        public PCRekoHeader PcHeader
        {
            get
            {
                return pcHeader;
            }
            set
            {
                pcHeader = value;
            }
        }
        /// <summary>
        /// Number of cards loaded
        /// </summary>
        public int CardCount
        {
            get
            {
                return cardCount;
            }
        }
        /// <summary>
        /// A deck of cards if loaded with size
        /// </summary>
        public Deck DeckOfCards
        {
            get
            {
                return deckOfCards;
            }
        }

        /// <summary>
        /// return the image of the cards
        /// </summary>
        public Image[] CardsImage
        {
            get
            {
                return cardsImage;
            }
        }

        /// <summary>
        /// The extra pictures of the card file
        /// </summary>
        public Image[] Extra
        {
            get
            {
                return extra;
            }
            set
            {
                extra = value;
            }
        }
        
        /// <summary>
        /// The back picture of the card
        /// </summary>
        public Image BackOfCard
        {
            get
            {
                return backOfCard;
            }
            // Setting a new back image changes only this field, not the CardsImage entry it was
            // first taken from.
            set
            {
                backOfCard = value;
            }
        }
        
        /// <summary>
        /// Takes a filpath to a reko file and
        /// creates the pictures of the cards
        /// </summary>
        /// <param name="sFileName">Path to picturefile</param>
        private void createCardImages(string sFileName)
        {
            // Open the REKO file
            FileStream file = File.OpenRead(sFileName);
            // Create file reader
            BinaryReader reader = new BinaryReader(file);

            //Read in filetype
            rekoType = reader.ReadBytes(4);

            // Any tag other than "REKO" is read as a PC file. PCRekoHeader sets its own identifier
            // and does not look at these four bytes.
            if (bytesToString(rekoType).Equals("REKO"))
            {
                // The header continues for 18 bytes after the 4-byte tag, so the reader sits at
                // byte 22 when the decoder takes over.
                byte[] headerRekoAmiga = new byte[18];
                // Read in header
                reader.Read(headerRekoAmiga, 0, 18);
                AmigaHeader = new AmigaRekoHeader(headerRekoAmiga);

                cardCount = AmigaHeader.Rh_CardsCnt;

                // The decoder reads card data from the reader's current position, so the tag and
                // header must already be consumed.
                AmigaCard amigaCard = new AmigaCard(reader, AmigaHeader);
                cardsImage = amigaCard.CardImages;
                // Amiga layout used here: image 2 is the back, the 52 faces are images 3 to 54,
                // and images 55 to 58 are the extras. An array shorter than 59 throws
                // IndexOutOfRangeException on these reads.
                BackOfCard = CardsImage[2];
                Extra = new Image[4];
                Extra[0] = CardsImage[55];
                Extra[1] = CardsImage[56];
                Extra[2] = CardsImage[57];
                Extra[3] = CardsImage[58];
            }
            else
            {
                // In a PC file the 4 bytes already read are the first four of the 6-byte
                // identifier, so this buffer starts with the last two of them. PCRekoHeader
                // therefore reads ID2 at offsets 2 and 3, the sizes at 4 and 8, width and height
                // at 12 and 14, depth at 16 and card count at 17.
                byte[] headerRekoPC = new byte[18];
                // Read in header
                reader.Read(headerRekoPC, 0, 18);
                PcHeader = new PCRekoHeader(headerRekoPC);
                // This array is sized by the header. Each handled depth replaces it with the
                // decoder's array. For any other depth it stays full of nulls, so BackOfCard and
                // Extra below become null.
                cardsImage = new Image[PcHeader.Rh_CardsCnt];

                // The header depth alone decides which decoder reads the pixel data.
                switch (PcHeader.Rh_Depth)
                {
                    case 8:
                        PCCard8 pcCard8 = new PCCard8(reader, PcHeader);
                        cardsImage = pcCard8.CardBitmap;
                        break;
                    case 16:
                        PCCard16 pcCard16 = new PCCard16(reader, PcHeader);
                        cardsImage = pcCard16.CardBitmap;
                        break;
                    case 32:
                        PCCard32 pcCard32 = new PCCard32(reader, PcHeader);
                        cardsImage = pcCard32.CardBitmap;
                        break;
                }
                cardCount = PcHeader.Rh_CardsCnt;
                
                // PC layout: image 0 is the back, the faces are images 1 to 52 and the extras are
                // 53 to 56. Every offset is two lower than in the Amiga layout.
                BackOfCard = CardsImage[0];
                Extra = new Image[4];
                Extra[0] = CardsImage[53];
                Extra[1] = CardsImage[54];
                Extra[2] = CardsImage[55];
                Extra[3] = CardsImage[56];
            }

            // Closing the BinaryReader also closes its FileStream, so the second Close has nothing
            // left to release.
            reader.Close();
            file.Close();
        }

        /// <summary>
        /// Creates deck of cards, with correct cardimages
        /// </summary>
        private Deck createDeck(AmigaRekoHeader header, Deck.DeckSize size)
        {
            // Passing false makes Deck reduce a joker size to its plain size. The switch below,
            // however, tests the size argument as given, so a joker size value matches no case and
            // the deck comes back with no images set.
            Deck deck = new Deck(size,false);
            int imageIndex;

            // Only the three plain sizes assign images. The card indices rely on Deck building
            // suits in the outer loop and ranks in the inner loop.
            switch (size)
            {
                case Deck.DeckSize.smallDeck:
                    //Set Aces
                    deck.ListOfCards[0].CardImage = cardsImage[3];
                    // The small deck has 8 cards per suit with the ace first, so the aces sit at
                    // 0, 8, 16 and 24 and take ace images 3 to 6.
                    deck.ListOfCards[8].CardImage = cardsImage[4];
                    deck.ListOfCards[16].CardImage = cardsImage[5];
                    deck.ListOfCards[24].CardImage = cardsImage[6];
                    // Faces are stored four suits per rank, so rank r of suit s is image 3 +
                    // 4(r-1) + (s-1). The small deck's second card is rank 7, which gives 3 + 24 =
                    // 27; the images for ranks 2 to 6 (7 to 26) are skipped.
                    imageIndex = 27;
                    // For each i from 1 to 7, the i-th card of each of the four suits takes the
                    // next four consecutive images. The loop ends with images 51 to 54 for rank
                    // 13.
                    for (int i = 1; i < 8; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 8].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 16].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 24].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;
                case Deck.DeckSize.largeDeck:
                    // Trace for i = 1 (rank 2): images 7, 8, 9 and 10 go to cards 1, 14, 27 and
                    // 40, which are the second card of each 13-card suit block.
                    imageIndex = 3;
                    for (int i = 0; i < 13; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 13].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 26].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 39].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;

                case Deck.DeckSize.doubleDeck:
                    // j is the start of the current 52-card copy: 0 on the first pass and 52 on
                    // the second.
                    int j = 0;
                    for (int n = 1; n < 3; n++)
                    {
                        // imageIndex is reset on each pass, so both copies of a card are given the
                        // same Image object.
                        imageIndex = 3;
                        
                        for (int i = 0; i < 13; i++)
                        {
                            deck.ListOfCards[j + i].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 13].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 26].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 39].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                        }
                        j = 52;
                    }
                    break;
            }
            return deck;
        }

        /// <summary>
        /// Creates deck of cards, with correct cardimages
        /// </summary>
        private Deck createDeck(AmigaRekoHeader header, Deck.DeckSize size, bool includeJoker)
        {
            // With includeJoker true, Deck grows a plain size by two or four jokers placed after
            // the plain cards, for example at 52 and 53 in the large deck. The switch fills only
            // the plain cards, so the jokers get no image here.
            Deck deck = new Deck(size, includeJoker);
            // Starts at the first Amiga face image; the large deck case uses this value directly.
            int imageIndex=3;

            // As in the other Amiga overload, a joker size value matches no case and leaves every
            // card without an image.
            switch (size)
            {
                case Deck.DeckSize.smallDeck:
                    //Set Aces
                    deck.ListOfCards[0].CardImage = cardsImage[3];
                    deck.ListOfCards[8].CardImage = cardsImage[4];
                    deck.ListOfCards[16].CardImage = cardsImage[5];
                    deck.ListOfCards[24].CardImage = cardsImage[6];
                    imageIndex = 27;
                    for (int i = 1; i < 8; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 8].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 16].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 24].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;
                case Deck.DeckSize.largeDeck:
                    for (int i = 0; i < 13; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 13].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 26].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 39].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;

                case Deck.DeckSize.doubleDeck:
                    int j = 0;
                    for (int n = 1; n < 3; n++)
                    {
                        imageIndex = 3;
                        
                        for (int i = 0; i < 13; i++)
                        {
                            deck.ListOfCards[j + i].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 13].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 26].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 39].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                        }
                        j = 52;
                    }
                    break;
            }
            return deck;
        }

        /// <summary>
        /// Creates deck of cards, with correct cardimages
        /// </summary>
        private Deck createDeck(PCRekoHeader header, Deck.DeckSize size)
        {
            // This is the PC counterpart of the Amiga overload, with every image offset lowered by
            // two because the faces start at image 1.
            Deck deck = new Deck(size, false);
            int imageIndex=1;
            
            switch (size)
            {
                case Deck.DeckSize.smallDeck:
                    //Set Aces
                    deck.ListOfCards[0].CardImage = cardsImage[1];
                    // The four ace images 1 to 4 go to the first card of each 8-card suit block.
                    deck.ListOfCards[8].CardImage = cardsImage[2];
                    deck.ListOfCards[16].CardImage = cardsImage[3];
                    deck.ListOfCards[24].CardImage = cardsImage[4];
                    // Rank 7 of the first suit is image 1 + 4 × 6 = 25 in PC numbering; images 5
                    // to 24 (ranks 2 to 6) are skipped.
                    imageIndex = 25;
                    for (int i = 1; i < 8; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 8].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 16].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 24].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;
                // With imageIndex at 1, the loop ends on images 49 to 52 for rank 13, just before
                // the first extra at 53.
                case Deck.DeckSize.largeDeck:
                    for (int i = 0; i < 13; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 13].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 26].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 39].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;

                case Deck.DeckSize.doubleDeck:
                    int j = 0;
                    // Like the Amiga loop, this runs exactly twice, though it counts from 0.
                    for (int n = 0; n < 2; n++)
                    {
                        // The reset means both 52-card copies share images 1 to 52.
                        imageIndex = 1;
                        
                        for (int i = 0; i < 13; i++)
                        {
                            deck.ListOfCards[j + i].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 13].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 26].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 39].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                        }
                        j = 52;
                    }
                    break;
            }
            return deck;
        }
        /// <summary>
        /// Creates deck of cards, with correct cardimages
        /// </summary>
        private Deck createDeck(PCRekoHeader header, Deck.DeckSize size, bool includeJoker)
        {
            // Any joker cards Deck appends get no image from this mapping.
            Deck deck = new Deck(size, includeJoker);
            int imageIndex=1;
            
            switch (size)
            {
                case Deck.DeckSize.smallDeck:
                    //Set Aces
                    deck.ListOfCards[0].CardImage = cardsImage[1];
                    deck.ListOfCards[8].CardImage = cardsImage[2];
                    deck.ListOfCards[16].CardImage = cardsImage[3];
                    deck.ListOfCards[24].CardImage = cardsImage[4];
                    imageIndex = 25;
                    for (int i = 1; i < 8; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 8].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 16].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 24].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;
                case Deck.DeckSize.largeDeck:
                    for (int i = 0; i < 13; i++)
                    {
                        deck.ListOfCards[i].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 13].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 26].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                        deck.ListOfCards[i + 39].CardImage = cardsImage[imageIndex];
                        imageIndex++;
                    }
                    break;

                case Deck.DeckSize.doubleDeck:
                    int j = 0;
                    for (int n = 0; n < 2; n++)
                    {
                        imageIndex = 1;
                        
                        for (int i = 0; i < 13; i++)
                        {
                            deck.ListOfCards[j + i].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 13].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 26].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                            deck.ListOfCards[j + i + 39].CardImage = cardsImage[imageIndex];
                            imageIndex++;
                        }
                        j = 52;
                    }
                    break;
            }
            return deck;
        }

        /// <summary>
        /// Creates ASCII string from byte array
        /// </summary>
        /// <param name="inData">Data to convert</param>
        public string bytesToString(byte[] inData)
        {
            // ASCII decoding turns each byte above 127 into '?', so only the exact bytes R, E, K,
            // O compare equal to "REKO".
            ASCIIEncoding ascii = new ASCIIEncoding();
            return ascii.GetString(inData);
        }

        /// <summary>
        /// Converts a string to ASCII byte array
        /// </summary>
        /// <param name="str">String to convert</param>
        public static byte[] StrinToBytes(string str)
        {
            // This method is static, unlike bytesToString. Characters outside ASCII come out as
            // '?' bytes.
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(str);
        }
    }
}
