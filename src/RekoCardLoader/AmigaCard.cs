/*
 * Decodes a block of Amiga planar card bitmaps into one System.Drawing Bitmap per card, and all of
 * the work happens in the constructor. It checks the header dimensions, reads an RGB palette, and
 * then reads all card bodies from the reader. For each row it gathers 11 bytes per bit-plane and
 * passes them to spreadByte, which turns the planes into one index byte per pixel. Each index is
 * mapped through the palette, or through HAM rules that change one channel of the pixel to the
 * left, and the finished pixels are copied into that card's Bitmap.
 */
using System.IO;
using System.Drawing;

namespace RekoCard
{
	internal class AmigaCard
	{
		/// <summary>
		/// Filled once by the constructor, one entry per card in header order; CardImages hands out
		/// this array itself.
		/// </summary>
		private Bitmap[] cardImages;
		
		public AmigaCard(BinaryReader inData, AmigaRekoHeader header)
		{
			// each row holds 11 bytes per bit-plane (88 pixels), one byte per pixel index
			if ( header.Rh_Width > 88 || header.Rh_Depth > 8 ) {
				throw new InvalidDataException("Unsupported card dimensions.");
			}
			
			// Computed as long so the product of width, height and count cannot overflow int; this
			// sizes the buffer that receives every card body.
			long cardsSize = (long) header.Rh_Width * header.Rh_Height * header.Rh_CardsCnt;
			long bodySize = (long) header.Rh_CardSize * header.Rh_CardsCnt;
			// Rejects headers whose declared bodies, or whose planar rows at 11 bytes per plane
			// per row, would not fit in the width × height × count buffer.
			if ( bodySize > cardsSize || 11L * header.Rh_Depth * header.Rh_Height * header.Rh_CardsCnt > cardsSize ) {
				throw new InvalidDataException("Card size does not match card dimensions.");
			}
			
			cardImages = new Bitmap[header.Rh_CardsCnt];
			
			// test for HAM mode
			bool HAM = ( header.Rh_ModeID & 0x00000800 ) != 0;
			
			// Palette size is 2^depth, or 2^(depth-2) in HAM because two planes carry control
			// bits; for example, HAM depth 6 reads 16 RGB triples, and plain depth 4 also reads
			// 16.
			int colors = 2;
			if ( HAM ) {
				for (int i = 1; i < ( header.Rh_Depth - 2 ) ; i ++) {
					colors *= 2;
				}
			} else {
				for (int i = 1; i < ( header.Rh_Depth ) ; i ++) {
					colors *= 2;
				}
			}
			
			Color[] Pal = new Color[colors];
			
			for (int i = 0; i < colors ; i ++) {
				Pal[i] = Color.FromArgb(inData.ReadByte(), inData.ReadByte(), inData.ReadByte());
			}
			
			// On a seekable stream a short body fails here, before any card is built; on other
			// streams ReadByte throws EndOfStreamException when data runs out.
			if ( inData.BaseStream.CanSeek && inData.BaseStream.Length - inData.BaseStream.Position < bodySize ) {
				throw new EndOfStreamException();
			}
			
			int cardsDataIndex = 0;
			byte[] cardsData = new byte[cardsSize];
			
			for (int c = 0; c < header.Rh_CardsCnt; c++) {
				for (int i = 0; i < header.Rh_CardSize; i++) {
					cardsData[cardsDataIndex] = inData.ReadByte();
					cardsDataIndex ++;
				}
			}
			
			Color[] cardData = new Color[header.Rh_Width * header.Rh_Height];
			
			byte[] colorData;
			byte[] newColorData = new byte[11 * header.Rh_Depth];
			
			int index = 0;
			int dataIndex = 0;
			byte ControlWord = 0;
			Color prevColor;
			byte baseBitmask = 0;
			uint prevRGB = 0;
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			
			// baseBitmask keeps the low depth-2 bits: for depth 6 it is 0x0F, the control bits are
			// bits 4 and 5, and hamShift 4 turns value 0xA into channel value 0xA0.
			for (int b = 0; b < (header.Rh_Depth-2) ; b ++) {
				baseBitmask = (byte) ( baseBitmask | ( 1 << b ) );
			}
			// HAM values fill the top bits of an 8-bit colour channel
			int hamShift = 10 - header.Rh_Depth;
			// the two HAM control bits sit just above the value bits
			int controlShift = header.Rh_Depth - 2;
			
			// index is never reset, so each card's rows are read straight after the previous
			// card's rows; dataIndex restarts per card, so cardData is reused and every entry is
			// overwritten.
			for (int card = 0; card < header.Rh_CardsCnt; card++) {
				dataIndex = 0;
				cardImages[card] = new Bitmap(header.Rh_Width, header.Rh_Height);
				
				for (int h = 0; h < header.Rh_Height ; h ++) {
					for (int d = 0; d < (11 * header.Rh_Depth); d ++) {
						newColorData[d] = cardsData[index];
						index ++;
					}
					// colorData holds one palette index for each of 88 pixels; only the first
					// Rh_Width are used.
					colorData = spreadByte(newColorData, header.Rh_Depth);
					
					for (int x = 0; x < header.Rh_Width ; x ++, dataIndex ++) {
						if ( HAM ) {
							// The first pixel of a row has no left neighbour, so it always takes a
							// base palette colour.
							if ( x == 0 ) {
								cardData[dataIndex] = Pal[colorData[x] & baseBitmask];
								continue;
							}
							
							// Control 0 takes a palette colour; 1, 2 and 3 copy the left pixel and
							// replace its blue, red or green channel, respectively, with the
							// shifted value.
							ControlWord = (byte) (( colorData[x] >> controlShift ) & 3 );
							switch ( ControlWord ) {
								case 0:
									cardData[dataIndex] = Pal[colorData[x] & baseBitmask];
									break;
								case 1:
									prevColor = cardData[dataIndex - 1];
									prevRGB = (uint) prevColor.ToArgb();
									red   = (byte) ((prevRGB & 0x00ff0000)>>16);
									green = (byte) ((prevRGB & 0x0000ff00)>> 8);
									blue  = (byte) ( (colorData[x] & baseBitmask) << hamShift );
									cardData[dataIndex] = Color.FromArgb( 255, red,  green,  blue);
									break;
								case 2:
									prevColor = cardData[dataIndex - 1];
									prevRGB = (uint) prevColor.ToArgb();
									red   = (byte) ( (colorData[x] & baseBitmask) << hamShift );
									green = (byte) ((prevRGB & 0x0000ff00)>> 8);
									blue  = (byte) ( prevRGB  & 0x000000ff );
									cardData[dataIndex] = Color.FromArgb( 255, red,  green,  blue);
									break;
								case 3:
									prevColor = cardData[dataIndex - 1];
									prevRGB = (uint) prevColor.ToArgb();
									red   = (byte) ((prevRGB & 0x00ff0000)>>16);
									green = (byte) ( (colorData[x] & baseBitmask) << hamShift );
									blue  = (byte) ( prevRGB  & 0x000000ff );
									cardData[dataIndex] = Color.FromArgb( 255, red,  green,  blue);
									break;
								default:
									cardData[dataIndex] = Pal[0];
									break;
							}
							
						} else {
							cardData[dataIndex] = Pal[colorData[x]];
						}
					}
					
				}
				
				// cardData was filled row by row, so a running index maps straight to (x, h).
				dataIndex = 0;
				for (int h = 0; h < header.Rh_Height ; h ++) {
					for (int x = 0; x < header.Rh_Width ; x ++) {
						cardImages[card].SetPixel(x, h, cardData[dataIndex++]);
					}	
				}
				
			}
			
		}
		
		/// <summary>
		/// Turns depth planes of 88 bits each into 88 pixel bytes: bit j of plane i, read most
		/// significant bit first, becomes bit i of byte j, so plane 0 is the lowest bit. For
		/// example, if only plane 1 has pixel 0 set, outData[0] is 2. inData must hold at least
		/// 11*depth bytes.
		/// </summary>
		private byte[] spreadByte(byte[] inData, int depth)
		{
			byte[] bitMask = new byte[] { 0x80, 0x40, 0x20, 0x10, 0x8, 0x4, 0x2, 0x1 };
			
			byte[] outData = new byte[88];
			byte newByte = 0;
			int dataCnt = 0;
			bool[] bits = new bool[inData.Length * 8];
			
			// unpack all bytes into one long linear bit array
			for (int i = 0; i < inData.Length ; i ++) {
				for (int j = 0; j < 8 ; j ++) {
					bits[dataCnt] = (inData[i] & bitMask[j]) > 0;
					dataCnt ++;
				}
			}
			
			// rearange long bit array and modelling it into 8 bits bytes
			dataCnt = 0;
			for (int i = 0; i < depth ; i ++) {
				for (int j = 0; j < 88 ; j ++) {
					newByte = (byte) ( (bits[dataCnt])? 1 : 0);
					dataCnt ++;
					outData[j] = (byte)( outData[j] | (newByte <<i) );
				}
			}
			
			return outData;
		}
		
	#region Getter/Setter methods
		
		public Bitmap[] CardImages
		{
			get { return cardImages; }
		}
		
	#endregion
	}
}
