/*
 * Reads a REKO card set from the first argument, prints its format, size, depth and card count,
 * then shuffles the deck and deals five cards, reporting for each whether it follows the one dealt
 * before it. When a second path is given, it builds a PC header from the loaded dimensions and
 * card count and writes the loaded card images there. The dimensions come from the Amiga header
 * when the loader filled it, otherwise from the PC header.
 */
using System;
using System.Drawing;
using System.Linq;
using RekoCard;

namespace RekoCardExample
{
    /// <summary>
    /// Loads a REKO card set into a deck, deals five cards
    /// and can save the set again as a 32-bit PC REKO file
    /// </summary>
    class Program
    {
        /// <summary>
        /// mono RekoCardExample.exe CARDSET [COPY]
        /// </summary>
        /// <param name="args">Card set to load, and where to save its copy</param>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: mono RekoCardExample.exe CARDSET [COPY]");
                return 1;
            }

            RekoLoader loader = new RekoLoader(args[0], Deck.DeckSize.largeDeck);
            // A non-null Amiga header marks an Amiga set, so the PC header is read only when it is
            // null.
            bool amiga = loader.AmigaHeader != null;
            ushort width = amiga ? loader.AmigaHeader.Rh_Width : loader.PcHeader.Rh_Width;
            ushort height = amiga ? loader.AmigaHeader.Rh_Height : loader.PcHeader.Rh_Height;
            byte depth = amiga ? loader.AmigaHeader.Rh_Depth : loader.PcHeader.Rh_Depth;
            Console.WriteLine("{0} card set: {1} x {2} pixels, depth {3}, {4} cards",
                amiga ? "Amiga" : "PC", width, height, depth, loader.CardCount);

            Deck deck = loader.DeckOfCards;
            deck.shuffleDeck();
            // Holds the card from the previous pass so each card after the first is checked with
            // cardFollows.
            Card previous = null;
            for (int i = 0; i < 5; i++)
            {
                Card card = deck.getCard();
                Console.WriteLine("{0}: {1} x {2} pixels, {3}", card, card.CardImage.Width, card.CardImage.Height,
                    previous == null ? "first card" : (previous.cardFollows(card) ? "follows " : "does not follow ") + previous);
                previous = card;
            }

            if (args.Length > 1)
            {
                PCRekoHeader header = new PCRekoHeader();
                header.Rh_Width = width;
                header.Rh_Height = height;
                header.Rh_Depth = 32;
                header.Rh_CardsCnt = (byte)loader.CardCount;
                // Three bytes per pixel: an 88 x 130 card gives 34320 bytes, and 52 such cards
                // give a body of 1784640 bytes.
                header.Rh_CardSize = (uint)(width * height * 3);
                header.Rh_BodySize = header.Rh_CardSize * header.Rh_CardsCnt;
                new RekoSaver(args[1], header, loader.CardsImage.Cast<Bitmap>().ToArray());
                Console.WriteLine("Saved {0} cards as a 32-bit PC REKO file to {1}", header.Rh_CardsCnt, args[1]);
            }
            return 0;
        }
    }
}
