using System;
using System.Text;
using System.Drawing;
using System.IO;

namespace RekoCard
{
    /// <summary>
    /// Header of a reko PC card file
    /// </summary>
    public class PCRekoHeader
    {
        /// <summary>
        /// RekoSaver writes only the first 6 bytes of this.
        /// </summary>
        private byte[] rh_ID;
        private byte[] rh_ID2;
        private uint rh_BodySize;
        private uint rh_CardSize;
        private ushort rh_Height;
        private ushort rh_Width;
        private byte rh_Depth;
        /// <summary>
        /// A single byte, so a file holds at most 255 cards.
        /// </summary>
        private byte rh_CardsCnt;
        
        /// <summary>
        /// Empty constructor
        /// </summary>
        public PCRekoHeader()
        {
            // Six ASCII bytes, which RekoSaver writes exactly. Its first four differ from "REKO",
            // so the loader takes the PC path.
            rh_ID = StringToByte("PCREKO");
            rh_ID2 = new byte[2];
            rh_ID2[0] = 0;
            rh_ID2[1] = 0;
            rh_BodySize = 0;
            rh_CardSize = 0;
            rh_Width = 0;
            rh_Height = 0;
            rh_Depth = 0;
            rh_CardsCnt = 0;
        }

        /// <summary>
        /// Inreads a header
        /// use when inreading an old
        /// header
        /// </summary>
        /// <param name="inData"></param>
        public PCRekoHeader(byte[] inData)
        {
            // inData is the 18 bytes after the 4-byte magic. Its first two bytes are the tail of
            // the identifier and are skipped, and Rh_ID is always reset to "PCREKO". Fewer than 18
            // bytes throws.
            rh_ID = StringToByte("PCREKO");
            rh_ID2 = new byte[2];
            rh_ID2[0] = inData[2];
            rh_ID2[1] = inData[3];
            rh_BodySize =  BitConverter.ToUInt32(inData,4);
            rh_CardSize =  BitConverter.ToUInt32(inData, 8); 
            rh_Width = BitConverter.ToUInt16(inData,12);
            rh_Height = BitConverter.ToUInt16(inData,14);
            rh_Depth = inData[16];
            rh_CardsCnt = inData[17];
        }

        /// <summary>
        /// File identifier
        /// </summary>
        public Byte[] Rh_ID
        {
            get
            {
                return rh_ID;
            }
            set
            {
                rh_ID = value;
            }
        }

        /// <summary>
        /// Two bytes following the file identifier
        /// </summary>
        public Byte[] Rh_ID2
        {
            get
            {
                return rh_ID2;
            }
            set
            {
                rh_ID2 = value;
            }
        }

        /// <summary>
        /// Size of the pictures in bytes
        /// </summary>
        public UInt32 Rh_BodySize
        {
            get
            {
                return rh_BodySize;
            }
            set
            {
                rh_BodySize = value;
            }
        }

        /// <summary>
        /// Size of each card in bytes
        /// </summary>
        public UInt32 Rh_CardSize
        {
            get
            {
                return rh_CardSize;
            }
            set
            {
                rh_CardSize = value;
            }
        }

        /// <summary>
        /// Height of the picture of the cards
        /// </summary>
        public UInt16 Rh_Height
        {
            get
            {
                return rh_Height;
            }
            set
            {
                rh_Height = value;
            }
        }

        /// <summary>
        /// The width of the pictures of the cards
        /// </summary>
        public UInt16 Rh_Width
        {
            get
            {
                return rh_Width;
            }
            set
            {
                rh_Width = value;
            }
        }

        /// <summary>
        /// Is it a 8, 16 or a 32 bit file
        /// generaly 32
        /// </summary>
        public byte Rh_Depth
        {
            get
            {
                return rh_Depth;
            }
            set
            {
                rh_Depth = value;
            }
        }

        /// <summary>
        /// Number of cards in file
        /// </summary>
        public byte Rh_CardsCnt
        {
            get
            {
                return rh_CardsCnt;
            }
            set
            {
                rh_CardsCnt = value;
            }
        }
        /// <summary>
        /// Converts a string to Byte
        /// </summary>
        /// <param name="str">String to convert</param>
        public static byte[] StringToByte(string str)
        {
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(str);
        }
    }

    /// <summary>
    /// Class for saving a PC REKO card file
    /// </summary>
    public class RekoSaver
    {
        private PCRekoHeader pcRekoHeader;
        private Image[] cardsImage;
        
        /// <summary>
        /// Instanciate a Reko card saver
        /// </summary>
        /// <param name="fileName">File to save</param>
        /// <param name="header">Header containing info</param>
        /// <param name="images">Card images to include in file</param>
        public RekoSaver(string fileName, PCRekoHeader header, Bitmap[] images)
        {
            // The whole file is written inside the constructor, and File.Create replaces any
            // existing file.
            pcRekoHeader = header;
            cardsImage = images;
            FileStream fileStream = File.Create(fileName);
            BinaryWriter writer = new BinaryWriter(fileStream);
            // The header is 22 bytes: 6 identifier, 2 Rh_ID2, 4 body size, 4 card size, 2 width, 2
            // height, 1 depth, 1 count. Multi-byte values are little-endian from BinaryWriter.
            // Rh_ID needs at least 6 bytes.
            for (int i = 0; i < 6; i++)
            {
                writer.Write(header.Rh_ID[i]);
            }
            writer.Write(header.Rh_ID2[0]);
            writer.Write(header.Rh_ID2[1]);
            // Both sizes are written as supplied; nothing here derives them from the images.
            writer.Write(header.Rh_BodySize);
            writer.Write(header.Rh_CardSize);
            // Width comes before height, the order PCRekoHeader(byte[]) reads them.
            writer.Write(header.Rh_Width);
            writer.Write(header.Rh_Height);
            writer.Write(header.Rh_Depth);
            writer.Write(header.Rh_CardsCnt);

            // Each card is written row by row, left to right, at 3 bytes per pixel with no
            // padding, whatever Rh_Depth says. For example, 100 × 150 pixels gives 45,000 bytes.
            // images needs at least Rh_CardsCnt entries, each at least Width × Height.
            for (int k = 0; k < header.Rh_CardsCnt; k++)
            {
                for (int j = 0; j < header.Rh_Height; j++)
                {
                    for (int l = 0; l < header.Rh_Width; l++)
                    {
                        writeRGBValue(writer, images[k].GetPixel(l, j));
                    }
                }
            }
            writer.Close();
            fileStream.Close();
        }

        private void writeRGBValue(BinaryWriter writer, Color colour)
        {
            // Alpha is dropped, and the byte order is R, G, B.
            writer.Write(colour.R);
            writer.Write(colour.G);
            writer.Write(colour.B);
        }
    }
}
