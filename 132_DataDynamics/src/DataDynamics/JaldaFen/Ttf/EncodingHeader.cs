namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// EncodingHeader
	/// </summary>
	internal class EncodingHeader
	{
		// Platform IDs of a cmap encoding record.
		public const ushort PlatformIdUnicode = 0;
		public const ushort PlatformIdMac = 1;
		public const ushort PlatformIdMicrosoft = 3;

		// Encoding IDs of the Microsoft platform.
		public const ushort EID_SYMBOL_FONT = 0;
		public const ushort EID_ISO_10646 = 1;
		public const ushort EID_JISX_0208_FONT = 2;
		public const ushort EID_GB2312 = 3;
		public const ushort EID_BIG5 = 4;
		public const ushort EID_KOREAN_WANGSUNG = 5;
		public const ushort EID_KOREAN_JOHAB = 6;
		public const ushort EID_UCS_4 = 10;

		public ushort encodingID;
		/// <summary>
		/// Holds a format-specific subtable object, such as AppleByteEncodeInfo or
		/// MsUnicodeFormat4.
		/// </summary>
		public object EncodeInfo;
		public ushort platformID;
		public uint tableOffset;
	}

	/// <summary>
	/// AppleByteEncodeInfo
	/// </summary>
	internal class AppleByteEncodeInfo
	{
		public ushort Format;
		public byte[] GlyphIDs;
		public ushort Language;
		public ushort Length;
	}

}
