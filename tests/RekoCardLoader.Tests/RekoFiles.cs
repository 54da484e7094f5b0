/*
 * Builds REKO card-set files in memory in the Amiga and PC layouts, so tests control every header
 * field and pixel, then writes them to a temp file for RekoLoader. Callbacks taking card index, x
 * and y supply the pixel content, and AssertPixels compares loaded images against such a callback.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace RekoCard.Tests
{
    /// <summary>
    /// Builds small REKO card files byte by byte and loads them from a temp file
    /// </summary>
    static class RekoFiles
    {
        /// <summary>
        /// Amiga REKO: "REKO", big-endian header, palette, rows of interleaved bit-planes 88 pixels wide
        /// </summary>
        public static byte[] Amiga(int depth, int width, int height, uint modeId, int count, Color[] palette, Func<int, int, int, int> pixel)
        {
            // Each row takes 11 bytes per plane (88 pixels / 8) whatever the width, so depth 2 and
            // height 3 give 66 bytes per card.
            int cardSize = 11 * depth * height;
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            writer.Write(Encoding.ASCII.GetBytes("REKO"));
            // The header is 22 bytes, all big-endian: body size, card size, height then width (2
            // bytes each), mode id, then one byte each for depth and count.
            writer.Write(BigEndian((uint)(cardSize * count), 4));
            writer.Write(BigEndian((uint)cardSize, 4));
            writer.Write(BigEndian((uint)height, 2));
            writer.Write(BigEndian((uint)width, 2));
            writer.Write(BigEndian(modeId, 4));
            writer.Write((byte)depth);
            writer.Write((byte)count);
            // The palette is written as 3 bytes per entry with no count, so its length is whatever
            // array the caller passes.
            foreach (Color colour in palette)
            {
                writer.Write(new byte[] { colour.R, colour.G, colour.B });
            }
            for (int card = 0; card < count; card++)
            {
                for (int y = 0; y < height; y++)
                {
                    // Within a row, plane 0's 11 bytes come first, then plane 1's and so on; bit p
                    // of a pixel's value goes into plane p.
                    byte[] row = new byte[11 * depth];
                    for (int x = 0; x < width; x++)
                    {
                        for (int plane = 0; plane < depth; plane++)
                        {
                            if ((pixel(card, x, y) >> plane & 1) != 0)
                            {
                                // Pixels are stored most significant bit first: x = 9 sets mask
                                // 0x40 in byte 1 of its plane. Bits past the width stay zero.
                                row[plane * 11 + x / 8] |= (byte)(0x80 >> x % 8);
                            }
                        }
                    }
                    writer.Write(row);
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// PC REKO: "PCREKO", little-endian header, then per card its pixels of the given depth
        /// </summary>
        public static byte[] Pc(int depth, int width, int height, int count, Func<int, int, int, Color> colour)
        {
            int pixels = width * height;
            // For 3 by 2 pixels: depth 8 gives 4 + 512 + 6 = 522 (size prefix, 256 two-byte
            // palette entries, one byte per pixel); depth 16 gives 4 + 12 = 16; depth 32 gives 3 *
            // 6 = 18 with no prefix.
            int cardSize = depth == 8 ? 4 + 512 + pixels : depth == 16 ? 4 + 2 * pixels : 3 * pixels;
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            writer.Write(Encoding.ASCII.GetBytes("PCREKO"));
            // BinaryWriter writes little-endian. Two zero bytes follow the signature, and width
            // comes before height here, unlike the Amiga header, which keeps the PC header at 22
            // bytes.
            writer.Write((ushort)0);
            writer.Write((uint)(cardSize * count));
            writer.Write((uint)cardSize);
            writer.Write((ushort)width);
            writer.Write((ushort)height);
            writer.Write((byte)depth);
            writer.Write((byte)count);
            for (int card = 0; card < count; card++)
            {
                if (depth != 32)
                {
                    writer.Write((ushort)width);
                    writer.Write((ushort)height);
                }
                if (depth == 8)
                {
                    // the pixel at position i takes palette entry 255 - i
                    for (int entry = 255; entry >= 0; entry--)
                    {
                        // Looping from 255 down puts pixel i's colour in file slot 255 - i, which
                        // is the index its pixel byte names. Slots beyond the pixel count are
                        // zero, so this only works for at most 256 pixels.
                        writer.Write(entry < pixels ? Rgb15(colour(card, entry % width, entry / width)) : (ushort)0);
                    }
                }
                for (int i = 0; i < pixels; i++)
                {
                    Color c = colour(card, i % width, i / width);
                    if (depth == 8)
                        writer.Write((byte)(255 - i));
                    else if (depth == 16)
                        writer.Write(Rgb15(c));
                    else
                        writer.Write(new byte[] { c.R, c.G, c.B });
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Writes the bytes to a temp file, loads it and deletes the file
        /// </summary>
        public static RekoLoader Load(byte[] data, Func<string, RekoLoader> load = null)
        {
            // The finally block deletes the file even when loading throws; the loader has to
            // finish reading before this method returns.
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, data);
                return load == null ? new RekoLoader(path) : load(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Checks every pixel of every card against the expected colour
        /// </summary>
        public static void AssertPixels(Image[] images, int width, int height, Func<int, int, int, Color> expected)
        {
            for (int card = 0; card < images.Length; card++)
            {
                Assert.Equal(width, images[card].Width);
                Assert.Equal(height, images[card].Height);
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // ToArgb compares alpha as well and ignores whether a Color is named, so
                        // only the channel values matter.
                        Assert.Equal(expected(card, x, y).ToArgb(), ((Bitmap)images[card]).GetPixel(x, y).ToArgb());
                    }
                }
            }
        }

        private static byte[] BigEndian(uint value, int size)
        {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size; i++)
            {
                // The most significant byte comes first: 0x11000 in 4 bytes gives 00 01 10 00.
                bytes[i] = (byte)(value >> 8 * (size - 1 - i));
            }
            return bytes;
        }

        private static ushort Rgb15(Color c)
        {
            // Each channel keeps its top 5 bits, with red at bits 10 to 14, green at 5 to 9 and
            // blue at 0 to 4; (248, 8, 16) gives 31 << 10 | 1 << 5 | 2 = 31778.
            return (ushort)(c.R >> 3 << 10 | c.G >> 3 << 5 | c.B >> 3);
        }
    }
}
