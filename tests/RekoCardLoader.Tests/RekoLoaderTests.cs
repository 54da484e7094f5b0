/*
 * Loads Amiga and PC files built by RekoFiles and checks the parsed header, the image count and
 * every pixel, and which images serve as the card back and extras. It also covers hold-and-modify
 * decoding at 6 and 8 planes and the rejection of unsupported or truncated Amiga sets.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace RekoCard.Tests
{
    public class RekoLoaderTests
    {
        private static readonly Color[] Palette =
        {
            Color.FromArgb(0, 0, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255)
        };

        /// <summary>
        /// Every channel is a multiple of 8 so 15-bit storage keeps it exact. Red runs up to 248,
        /// and cards 32 and up shift green by 32, so cards 0 and 32 still differ.
        /// </summary>
        private static Color PcColour(int card, int x, int y)
        {
            return Color.FromArgb(card % 32 * 8, (card / 32 * 4 + x) * 8, y * 8);
        }

        [Fact]
        public void LoadsAmigaCardSet()
        {
            // With 2 planes, each pixel value from 0 to 3 indexes the four-colour palette.
            Func<int, int, int, int> pixel = (card, x, y) => (card + x + 2 * y) % 4;
            RekoLoader loader = RekoFiles.Load(RekoFiles.Amiga(2, 22, 3, 0x11000, 59, Palette, pixel));

            Assert.Equal(59, loader.CardCount);
            Assert.Equal(59, loader.AmigaHeader.Rh_CardsCnt);
            Assert.Equal(22, loader.AmigaHeader.Rh_Width);
            Assert.Equal(3, loader.AmigaHeader.Rh_Height);
            Assert.Equal(2, loader.AmigaHeader.Rh_Depth);
            Assert.Equal(0x11000u, loader.AmigaHeader.Rh_ModeID);
            Assert.Equal(66u, loader.AmigaHeader.Rh_CardSize);
            Assert.Equal(66u * 59, loader.AmigaHeader.Rh_BodySize);
            Assert.Null(loader.PcHeader);
            Assert.Equal(59, loader.CardsImage.Length);
            RekoFiles.AssertPixels(loader.CardsImage, 22, 3, (card, x, y) => Palette[pixel(card, x, y)]);
            // Amiga sets put the back at image 2 and the extras at 55 to 58; with three leading
            // images, 52 cards and 4 extras, that is 59 images.
            Assert.Same(loader.CardsImage[2], loader.BackOfCard);
            Assert.Equal(new[] { loader.CardsImage[55], loader.CardsImage[56], loader.CardsImage[57], loader.CardsImage[58] }, loader.Extra);
        }

        [Theory]
        [InlineData(8)]
        [InlineData(6)]
        public void HamModifyCodesChangeThePixelBefore(int depth)
        {
            // The top two bits of each value choose the action and the low hold bits carry data,
            // shifted left to 8 bits. Depth 8 gives hold 6, shift 2, top 63; depth 6 gives hold 4,
            // shift 4, top 15.
            int hold = depth - 2, shift = 10 - depth, top = (1 << hold) - 1;
            Color[] palette = new Color[1 << hold];
            palette[5] = Color.FromArgb(40, 80, 120);
            palette[6] = Color.FromArgb(200, 100, 50);
            int[] row = { 5, 1 << hold | 10, 2 << hold | 11, 3 << hold | top, 6 };
            RekoLoader loader = RekoFiles.Load(RekoFiles.Amiga(depth, 88, 1, 0x800, 59, palette, (card, x, y) => x < row.Length ? row[x] : 0));

            // Code 0 takes a palette entry, and codes 1, 2 and 3 replace blue, red and green,
            // keeping the other channels from the pixel to the left. At depth 8, pixel 1 is (40,
            // 80, 40). Pixel 5 has value 0 and takes palette entry 0, which was written as zero
            // bytes.
            Color[] expected =
            {
                palette[5], Color.FromArgb(40, 80, 10 << shift), Color.FromArgb(11 << shift, 80, 10 << shift),
                Color.FromArgb(11 << shift, top << shift, 10 << shift), palette[6], Color.FromArgb(0, 0, 0)
            };
            for (int x = 0; x < expected.Length; x++)
            {
                Assert.Equal(expected[x].ToArgb(), ((Bitmap)loader.CardsImage[58]).GetPixel(x, 0).ToArgb());
            }
        }

        [Theory]
        [InlineData(1, 96, 0, typeof(InvalidDataException))]
        [InlineData(9, 88, 0, typeof(InvalidDataException))]
        [InlineData(2, 11, 0, typeof(InvalidDataException))]
        [InlineData(1, 11, 1, typeof(EndOfStreamException))]
        public void AmigaCardRefusesUnsupportedOrShortSets(int depth, int width, int cut, Type exception)
        {
            // InvalidDataException is expected for width 96, for depth 9 and for depth 2 at width
            // 11. Dropping the last byte of an otherwise valid depth-1 set must give
            // EndOfStreamException instead.
            byte[] data = RekoFiles.Amiga(depth, width, 1, 0, 59, new Color[1 << depth], (card, x, y) => 0);
            Array.Resize(ref data, data.Length - cut);
            Assert.Throws(exception, () => RekoFiles.Load(data));
        }

        [Theory]
        [InlineData(8, 522)]
        [InlineData(16, 16)]
        [InlineData(32, 18)]
        public void LoadsPcCardSet(int depth, int cardSize)
        {
            // The expected card sizes 522, 16 and 18 follow from RekoFiles.Pc's formula for 3 by 2
            // pixels.
            RekoLoader loader = RekoFiles.Load(RekoFiles.Pc(depth, 3, 2, 57, PcColour));

            Assert.Equal(57, loader.CardCount);
            Assert.Equal(57, loader.PcHeader.Rh_CardsCnt);
            Assert.Equal(3, loader.PcHeader.Rh_Width);
            Assert.Equal(2, loader.PcHeader.Rh_Height);
            Assert.Equal(depth, loader.PcHeader.Rh_Depth);
            Assert.Equal((uint)cardSize, loader.PcHeader.Rh_CardSize);
            Assert.Equal((uint)cardSize * 57, loader.PcHeader.Rh_BodySize);
            Assert.Null(loader.AmigaHeader);
            Assert.Equal(57, loader.CardsImage.Length);
            RekoFiles.AssertPixels(loader.CardsImage, 3, 2, PcColour);
            // PC sets put the back at image 0 and the extras at the last four, 53 to 56, for 57
            // images in all.
            Assert.Same(loader.CardsImage[0], loader.BackOfCard);
            Assert.Equal(new[] { loader.CardsImage[53], loader.CardsImage[54], loader.CardsImage[55], loader.CardsImage[56] }, loader.Extra);
        }
    }
}
