/*
 * Parses the 18-byte header of a card file from a byte array and converts its big-endian fields
 * with the static swap helpers; the ID is set to the ASCII bytes of REKO rather than read from the
 * input.
 */
using System;
using System.Text;

namespace RekoCard
{
	public class AmigaRekoHeader
	{
		private byte[] rh_ID;
		private uint rh_BodySize;
		private uint rh_CardSize;
		private UInt16 rh_Height;
		private UInt16 rh_Width;
		private uint rh_ModeID;
		private byte rh_Depth;
		private byte rh_CardsCnt;
		
		/// <summary>
		/// Needs at least 18 bytes: body size, card size, height, width and mode at offsets 0, 4,
		/// 8, 10 and 12, followed by depth and card count as single bytes. The swaps assume
		/// BitConverter reads little-endian, as it does on common hosts.
		/// </summary>
		public AmigaRekoHeader(byte[] inData)
		{
			rh_ID = StringToByte("REKO");
			rh_BodySize = SwapUnsignedInt( BitConverter.ToUInt32(inData, 0) );
			rh_CardSize = SwapUnsignedInt( BitConverter.ToUInt32(inData, 4) );
			rh_Height   = SwapUnsignedShort( BitConverter.ToUInt16(inData, 8) );
			rh_Width    = SwapUnsignedShort( BitConverter.ToUInt16(inData, 10) );
			rh_ModeID   = SwapUnsignedInt( BitConverter.ToUInt32(inData, 12) );
			rh_Depth    = inData[16];
			rh_CardsCnt = inData[17];
		}
		
	#region Getter/Setter methods
		
		public byte[] Rh_ID {
			set { rh_ID = value; }
			get { return rh_ID; }
		}
		
		public uint Rh_BodySize {
			set { rh_BodySize = value; }
			get { return rh_BodySize; }
		}
		
		public uint Rh_CardSize {
			set { rh_CardSize = value; }
			get { return rh_CardSize; }
		}
		
		public UInt16 Rh_Height {
			set { rh_Height = value; }
			get { return rh_Height; }
		}
		
		public UInt16 Rh_Width {
			set { rh_Width = value; }
			get { return rh_Width; }
		}
		
		public uint Rh_ModeID {
			set { rh_ModeID = value; }
			get { return rh_ModeID; }
		}
		
		public byte Rh_Depth {
			set { rh_Depth = value; }
			get { return rh_Depth; }
		}
		
		public byte Rh_CardsCnt {
			set { rh_CardsCnt = value; }
			get { return rh_CardsCnt; }
		}
		
	#endregion
	#region static methods
		
		/// <summary>
		/// Reverses the byte order, so 0x11223344 becomes 0x44332211.
		/// </summary>
		public static uint SwapUnsignedInt(uint source)
		{
			return (source & 0x000000ff) << 24 | (source & 0x0000ff00) << 8 | (source & 0x00ff0000) >> 8 | (source & 0xff000000) >> 24;
		}
		
		/// <summary>
		/// Swaps the two bytes, so 0x1234 becomes 0x3412.
		/// </summary>
		public static ushort SwapUnsignedShort(ushort source)
		{
			return (ushort) ( (source & 0xff00 )>>8 | (source & 0x00ff)<<8 );
		}
		
		public static byte[] StringToByte(string str)
		{
			ASCIIEncoding enc = new ASCIIEncoding();
			return enc.GetBytes(str);
		}
		
	#endregion
	}
}
