namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// EncodingHeader
	/// </summary>
	internal class EncodingHeader
	{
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
