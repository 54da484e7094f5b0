/*
 * Decodes Rh_CardsCnt palette-indexed cards into bitmaps. Each card carries a size prefix, its own
 * 256-entry palette of 16-bit 5-5-5 colors, then one index byte per pixel, row by row, and the
 * palette array is refilled for every card.
 */
using System;
using System.Drawing;
using System.IO;

namespace RekoCard
{
    class PCCard8
    {
        private UInt16 c_Width;
        private UInt16 c_Height;
        private Color[] c_Colors;
        private Bitmap[] cardBitmap;

        public PCCard8(BinaryReader inData, PCRekoHeader header)
        {
            c_Colors = new Color[256];
            cardBitmap = new Bitmap[header.Rh_CardsCnt];

            for (int i = 0; i < header.Rh_CardsCnt; i++)
            {
                // Read only to advance past the prefix; the bitmap size comes from the header.
                c_Width = inData.ReadUInt16();
                c_Height = inData.ReadUInt16();

                for (int j = 0; j < 256; j++)
                {
                    c_Colors[j] = getColor(inData.ReadInt16());
                }

                cardBitmap[i] = new Bitmap(header.Rh_Width, header.Rh_Height);
                for (int k = 0; k < header.Rh_Height; k++)
                {
                    for (int l = 0; l < header.Rh_Width; l++)
                    {
                        // A byte index is 0..255, so it always falls inside the 256-entry palette.
                        cardBitmap[i].SetPixel(l, k, c_Colors[inData.ReadByte()]);
                    }
                }
            }
        }

        public Bitmap[] CardBitmap
        {
            get { return cardBitmap; }
        }

        private Color getColor(Int16 inData)
        {
            byte r = (byte)(((inData & 0x7C00) >> 10) << 3);
            byte g = (byte)(((inData & 0x3E0) >> 5) << 3);
            byte b = (byte)(((inData & 0x1F)) << 3);

            return Color.FromArgb(r,g,b);
        }
    }
}
