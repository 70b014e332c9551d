/*
 * Record header whose ver and inst setters bound the values to 4 and 12 bits, so the pair fits in
 * 16 bits. With the 16-bit fbt and the 32-bit cbLength, that adds up to the 8 bytes given in
 * SizeOf.
 */
using System;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal struct OfficeArtRecordHeader
	{
		private byte version;

		private ushort instance;

		public ushort fbt;

		public uint cbLength;

		public const int SizeOf = 8;

		public byte ver
		{
			get
			{
				return version;
			}
			set
			{
				// Values above 15 throw and keep the old version.
				if (value > 15)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6945), value, GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}
				version = value;
			}
		}

		public ushort inst
		{
			get
			{
				return instance;
			}
			set
			{
				if (value > 4095)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6949), value, GrapeCity.SpreadBuilder.Resources.LocalizedText101);
				}
				instance = value;
			}
		}
	}
}
