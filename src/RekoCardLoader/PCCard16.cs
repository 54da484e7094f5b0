/*
 * Decodes Rh_CardsCnt cards stored as 16-bit pixels into bitmaps: each card has a size prefix,
 * then Rh_Height rows of Rh_Width pixels converted by getColor.
 */
using System;
using System.IO;
using System.Drawing;

namespace RekoCard
{
    class PCCard16
    {
        private UInt16 c_Width;
        private UInt16 c_Height;
        private Bitmap[] cardBitmap;

        public PCCard16(BinaryReader inData, PCRekoHeader header)
        {
            cardBitmap = new Bitmap[header.Rh_CardsCnt];

            for (int i = 0; i < header.Rh_CardsCnt; i++)
            {
                // Read only to step past the prefix; the bitmap size comes from the header.
                c_Width = inData.ReadUInt16();
                c_Height = inData.ReadUInt16();

                cardBitmap[i] = new Bitmap(header.Rh_Width, header.Rh_Height);
                for (int k = 0; k < header.Rh_Height; k++)
                {
                    for (int l = 0; l < header.Rh_Width; l++)
                    {
                        cardBitmap[i].SetPixel(l, k, getColor(inData.ReadInt16()));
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
            // Masks take bits 10-14, 5-9 and 0-4, and shifting left by 3 scales 0..31 to 0..248,
            // so 0x7FFF gives 248,248,248 and bit 15 is dropped.
            byte r = (byte)(((inData & 0x7C00) >> 10) << 3);
            byte g = (byte)(((inData & 0x3E0) >> 5) << 3);
            byte b = (byte)(((inData & 0x1F)) << 3);

            return Color.FromArgb(r, g, b);
        }
    }
}
