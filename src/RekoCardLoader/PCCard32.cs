/*
 * Decodes Rh_CardsCnt cards of three-byte pixels into bitmaps, reading rows top to bottom with no
 * per-card size prefix.
 */
using System.IO;
using System.Drawing;

namespace RekoCard
{
    class PCCard32
    {
        private Bitmap[] cardBitmap;

        public PCCard32(BinaryReader inData, PCRekoHeader header)
        {
            cardBitmap = new Bitmap[header.Rh_CardsCnt];

            for (int i = 0; i < header.Rh_CardsCnt; i++)
            {
                cardBitmap[i] = new Bitmap(header.Rh_Width, header.Rh_Height);
                for (int j = 0; j < header.Rh_Height; j++)
                {
                    for (int k = 0; k < header.Rh_Width; k++)
                    {
                        // Arguments are evaluated left to right, so the first byte is red, the
                        // second green and the third blue; no alpha byte is read.
                        cardBitmap[i].SetPixel(k, j, Color.FromArgb(inData.ReadByte(), inData.ReadByte(), inData.ReadByte()));
                    }
                }
            }
        }

        public Bitmap[] CardBitmap
        {
            get { return cardBitmap; }
        }
    }
}
