/*
 * Reads an image's format, pixel size and resolution from its leading bytes without decoding
 * pixels. ReadImageInfo matches the opening bytes against a signature table, then hands the same
 * reader, already past the signature, to that format's parser, which keeps reading from there.
 * Parsers read big-endian values by reversing bytes, and missing or zero resolutions mostly fall
 * back to 96 dpi. The JPEG metadata parser keeps a running byte count, scanned, so stored offsets
 * become forward skips and the rest of a segment can be passed over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Chart.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal static class ImageHeaderReader
	{
		/// <summary>
		/// Equals the length of the longest signature in the table, so every entry gets its chance
		/// to match before GetImageFormat gives up.
		/// </summary>
		private const int MaxHeaderLength = 8;
		/// <summary>
		/// Each signature is tested only when exactly as many bytes have been read as it holds, so
		/// two-byte entries match after the second byte and the eight-byte entry only after the
		/// eighth.
		/// </summary>
		private static readonly IList<FormatSignature> ImageFormatInfoStore = new List<FormatSignature>
		{
			new FormatSignature(new byte[] {0x42, 0x4D}, GetBmpInfo),
			new FormatSignature(new byte[] {0x47, 0x49, 0x46, 0x38, 0x37, 0x61}, GetGifInfo),
			new FormatSignature(new byte[] {0x47, 0x49, 0x46, 0x38, 0x39, 0x61}, GetGifInfo),
			new FormatSignature(new byte[] {0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A}, GetPngInfo),
			new FormatSignature(new byte[] {0xFF, 0xD8}, GetJpgInfo)
		};

		private static FormatSignature GetImageFormat(BinaryReader reader)
		{
			var headerBuf = new byte[MaxHeaderLength];

			// Reads one byte at a time so a short signature stops early and leaves the stream
			// right after it; if the data ends before any match, ReadByte throws
			// EndOfStreamException.
			for (var i = 0; i < MaxHeaderLength; i++)
			{
				headerBuf[i] = reader.ReadByte();
				foreach (var imageFormatInfo in ImageFormatInfoStore)
					if (i + 1 == imageFormatInfo.Signature.Length && Match(headerBuf, imageFormatInfo.Signature))
						return imageFormatInfo;
			}

			return null;
		}

		/// <summary>
		/// Compares only the signature's length, so the unread tail of headerBuf is ignored.
		/// </summary>
		private static bool Match(this byte[] headerBuf, byte[] imageFormatInfo)
		{
			for (var i = 0; i < imageFormatInfo.Length; i++)
				if (headerBuf[i] != imageFormatInfo[i])
					return false;

			return true;
		}

		public static ImageInfo ReadImageInfo(BinaryReader reader)
		{
			var imageFormatInfo = GetImageFormat(reader);
			// Unrecognized leading bytes end in NotSupportedException.
			if (imageFormatInfo is null || imageFormatInfo.Reader is null)
				throw new NotSupportedException();
			return imageFormatInfo.Reader(reader);
		}

		private static ImageInfo GetGifInfo(BinaryReader reader)
		{
			// Width and height follow the six signature bytes as little-endian 16-bit values; no
			// resolution is read, so 96 dpi is returned.
			var wxWidth = reader.ReadInt16();
			var wHeight = reader.ReadInt16();
			return new ImageInfo(ImageFormat.Gif, wxWidth, wHeight, 96, 96);
		}

		private const float InchesPerMeter = 39.37008f;
		private const int TwipsPerInch = 1440;
		private const int DefaultDpi = 96;

		private static ImageInfo GetBmpInfo(BinaryReader headerReader)
		{
			// Skipping 16 bytes after the 2-byte signature puts width at file offset 18 and height
			// at 22; the further 12 bytes put the two resolution values at 38 and 42.
			var startPos = headerReader.ReadBytes(16);
			double width = headerReader.ReadInt32();
			double height = headerReader.ReadInt32();
			var headerInfoBlock = headerReader.ReadBytes(12);
			var horRes = headerReader.ReadInt32();
			var vertRes = headerReader.ReadInt32();
			// Values are per meter; dividing by InchesPerMeter and rounding gives dpi, e.g. 3780 /
			// 39.37008 = 96.01, rounded to 96. Zero falls back to 96.
			double horResDpi = horRes != 0
				? Math.Round(horRes / InchesPerMeter, MidpointRounding.AwayFromZero)
				: DefaultDpi;
			double vertResDpi = vertRes != 0
				? Math.Round(vertRes / InchesPerMeter, MidpointRounding.AwayFromZero)
				: DefaultDpi;
			return new ImageInfo(ImageFormat.Bmp, (int) width, (int) height, (float) horResDpi, (float) vertResDpi);
		}

		private static ImageInfo GetPngInfo(BinaryReader reader)
		{
			// The first chunk after the signature: its big-endian length, 4 type bytes, then width
			// and height.
			var length = ReverseEndianInt32(reader);
			if (length > reader.BaseStream.Length - reader.BaseStream.Position)
				throw new InvalidDataException();
			reader.ReadBytes(4);
			var width = ReverseEndianInt32(reader);
			var height = ReverseEndianInt32(reader);
			// Width and height used 8 of the chunk's data bytes; length - 4 covers the rest plus
			// the 4 bytes after the data, e.g. length 13 skips 9.
			reader.ReadBytes(length - 4);
			// Walks the remaining chunks; the first one whose type equals the constant below
			// decides the result.
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				var chunkLength = ReverseEndianInt32(reader);
				if (chunkLength > reader.BaseStream.Length - reader.BaseStream.Position)
					throw new InvalidDataException();
				if (ReverseEndianInt32(reader) == 0x70485973)
				{
					var horRes = ReverseEndianInt32(reader);
					var vertRes = ReverseEndianInt32(reader);
					var unitSpecifier = reader.ReadByte();
					float horResDpi = 96;
					float vertResDpi = 96;
					switch (unitSpecifier)
					{
						// Unit 0 gives only an aspect ratio: dpi stays 96 and width is scaled
						// instead, e.g. horRes 2, vertRes 1 and width 100 give width 200.
						case 0:
							var ratio = (float) horRes / vertRes;
							width = (int) (width * ratio);
							break;
						// Per-meter values converted as in the BMP case; any other unit keeps 96.
						case 1:
							horResDpi =
								(float) Math.Round(horRes / InchesPerMeter, MidpointRounding.AwayFromZero);
							vertResDpi =
								(float) Math.Round(vertRes / InchesPerMeter, MidpointRounding.AwayFromZero);
							break;
					}

					return new ImageInfo(ImageFormat.Png, width, height, horResDpi, vertResDpi);
				}
				else
				{
					// Skips the chunk data plus the 4 bytes after it, landing on the next chunk's
					// length.
					reader.ReadBytes(chunkLength + 4);
				}
			}

			return new ImageInfo(ImageFormat.Png, width, height, 96, 96);
		}


		/// <summary>
		/// Only values 5 through 8 change the result: GetJpgInfo swaps width and height for them.
		/// </summary>
		internal enum JpegExifOrientation
		{
			Normal = 1,
			Mirrored = 2,
			Rotated180 = 3,
			Rotated180Mirrored = 4,
			Rotated90 = 5,
			Rotated90Mirrored = 6,
			Rotated270 = 7,
			Rotated270Mirrored = 8
		}

		/// <summary>
		/// Divides by inches per centimeter, e.g. 38 per centimeter gives 96.52 per inch.
		/// </summary>
		internal static float PerCentimeterToPerInch(float i)
		{
			return i / 0.39370078f;
		}

		private static ImageInfo GetJpgInfo(BinaryReader reader)
		{
			var width = 0;
			var height = 0;
			var resolutionUnit = 0;
			float horizontalResolutionDpi = 96;
			float verticalResolutionDpi = 96;
			var resolutionAvailable = false;
			var sizeAvailable = false;
			JpegExifOrientation? exifOrientation = null;

			// Each pass handles one segment: the 0xFF byte, a marker and a big-endian length that
			// counts its own two bytes, hence the generic skip of chunkLength - 2. The loop ends
			// at the first byte that is not 0xFF.
			while (reader.ReadByte() == 0xFF)
			{
				var marker = reader.ReadByte();
				var chunkLength = ReverseEndian(reader);
				if (!resolutionAvailable && marker == 0xE0)
				{
					// 5 + 1 + 1 bytes, the unit byte and two 2-byte values make 12, plus 2 length
					// bytes is 14, hence chunkLength - 14. Both values must be positive, otherwise
					// a later segment may still supply them.
					reader.ReadBytes(5);
					reader.ReadByte();
					reader.ReadByte();
					resolutionUnit = reader.ReadByte();
					horizontalResolutionDpi = ReverseEndian(reader);
					verticalResolutionDpi = ReverseEndian(reader);
					reader.ReadBytes(chunkLength - 14);
					resolutionAvailable = horizontalResolutionDpi > 0 && verticalResolutionDpi > 0;
				}
				else if (marker == 0xE1)
				{
					var scanned = 0;

					// scanned counts what ReadExifMetadata consumes so the rest can be skipped,
					// e.g. length 100 with 60 scanned skips 100 - 2 - 6 - 60 = 32.
					reader.ReadBytes(6);
					var exif = ReadExifMetadata(reader, ref scanned);
					if (exif != null)
					{
						if (!resolutionAvailable)
						{
							if (exif.HorizontalResolution.HasValue)
								horizontalResolutionDpi = exif.HorizontalResolution.Value;
							if (exif.VerticalResolution.HasValue)
								verticalResolutionDpi = exif.VerticalResolution.Value;
							if (exif.ResolutionUnitIndex.HasValue)
								resolutionUnit = exif.ResolutionUnitIndex.Value;
							// Set even when the metadata held no resolution, so later segments are
							// ignored and dpi then rests on resolutionUnit.
							resolutionAvailable = true;
						}

						if (exif.Orientation != null)
							exifOrientation = (JpegExifOrientation) exif.Orientation;
					}

					reader.ReadBytes(chunkLength - 2 - 6 - scanned);
				}
				else
				{
					// The first segment with one of these markers gives the size: one byte
					// skipped, height before width, 7 bytes with the length, hence chunkLength -
					// 7.
					if (!sizeAvailable && (marker == 0xC0 || marker == 0xC1 || marker == 0xC2 || marker == 0xC3 ||
					                       marker == 0xC5 || marker == 0xC6 || marker == 0xC7 || marker == 0xC9 ||
					                       marker == 0xCA || marker == 0xCB || marker == 0xCD || marker == 0xCE ||
					                       marker == 0xCF))
					{
						reader.ReadByte();
						height = ReverseEndian(reader);
						width = ReverseEndian(reader);
						reader.ReadBytes(chunkLength - 7);
						sizeAvailable = true;
					}
					else
					{
						// Once both size and resolution are known, the next unused segment ends
						// the scan unread.
						if (sizeAvailable && resolutionAvailable)
							break;
						reader.ReadBytes(chunkLength - 2);
					}
				}
			}

			if (!sizeAvailable)
				return new ImageInfo(ImageFormat.Jpeg, 0, 0, 96, 96);

			// Unit 0 means 96 dpi, 1 keeps the values, 2 converts from per centimeter; other units
			// throw ArgumentException. EXIF units arrive reduced by one, so EXIF 3 lands on 2.
			switch (resolutionUnit)
			{
				case 0:
					horizontalResolutionDpi = 96;
					verticalResolutionDpi = 96;
					break;

				case 1:
					break;

				case 2:
					horizontalResolutionDpi = PerCentimeterToPerInch(horizontalResolutionDpi);
					verticalResolutionDpi = PerCentimeterToPerInch(verticalResolutionDpi);
					break;

				default:
					throw new ArgumentException();
			}

			if (exifOrientation != null)
				switch (exifOrientation)
				{
					case JpegExifOrientation.Rotated90:
					case JpegExifOrientation.Rotated90Mirrored:
					case JpegExifOrientation.Rotated270:
					case JpegExifOrientation.Rotated270Mirrored:
						// e.g. a 640 x 480 frame with orientation 6 is reported 480 wide and 640
						// high.
						var swap = height;
						height = width;
						width = swap;
						break;
				}

			return new ImageInfo(
				ImageFormat.Jpeg, width, height,
				horizontalResolutionDpi == 0 ? 96 : horizontalResolutionDpi,
				verticalResolutionDpi == 0 ? 96 : verticalResolutionDpi);
		}

		private static ExifData ReadExifMetadata(BinaryReader headerReader, ref int scanned)
		{
			// The first two bytes set the byte order for all later reads: 0x4D4D means big-endian,
			// anything else uses BitConverter's machine order.
			var bigEndian = ReverseEndianInt16(headerReader) == 0x4d4d;
			scanned += 2;
			var version = ReadUInt16(headerReader, bigEndian, ref scanned);
			// Any other value returns null, leaving GetJpgInfo's defaults.
			if (version != 0x002A)
				return null;
			// Offsets count from where scanned started at 0, so skipping startOffset - scanned
			// reaches the entry table; e.g. startOffset 8 after 8 bytes skips nothing.
			var startOffset = ReadInt32(headerReader, bigEndian, ref scanned);
			if (startOffset > headerReader.BaseStream.Length)
				return null;
			SkipBytes(headerReader, startOffset - scanned, ref scanned);
			var entryCount = ReadUInt16(headerReader, bigEndian, ref scanned);
			int? orientationOffset = null;
			int? horizontalResolutionOffset = null;
			int? verticalResolutionOffset = null;
			int? resolutionUnit = null;
			// Each entry is a 2-byte tag plus 10 bytes; the loop stops early once all four wanted
			// values are found.
			for (var i = 0; i < entryCount; i++)
			{
				if (orientationOffset != null && horizontalResolutionOffset != null && verticalResolutionOffset != null &&
				    resolutionUnit != null)
					break;
				var entryTag = ReadUInt16(headerReader, bigEndian, ref scanned);
				switch (entryTag)
				{
					// For both resolution tags the last 4 bytes hold an offset to the value, not
					// the value.
					case 0x011A:
						ReadUInt16(headerReader, bigEndian, ref scanned);
						ReadInt32(headerReader, bigEndian, ref scanned);
						horizontalResolutionOffset = ReadInt32(headerReader, bigEndian, ref scanned);
						break;
					case 0x011B:
						ReadUInt16(headerReader, bigEndian, ref scanned);
						ReadInt32(headerReader, bigEndian, ref scanned);
						verticalResolutionOffset = ReadInt32(headerReader, bigEndian, ref scanned);
						break;
					// Unit and orientation are inline: a 2-byte value then 2 padding bytes that
					// are skipped.
					case 0x0128:
						ReadUInt16(headerReader, bigEndian, ref scanned);
						ReadInt32(headerReader, bigEndian, ref scanned);
						resolutionUnit = (int) ReadUInt16(headerReader, bigEndian, ref scanned);
						SkipBytes(headerReader, 2, ref scanned);
						break;
					case 0x0112:
						ReadUInt16(headerReader, bigEndian, ref scanned);
						ReadInt32(headerReader, bigEndian, ref scanned);
						orientationOffset = (int) ReadUInt16(headerReader, bigEndian, ref scanned);
						SkipBytes(headerReader, 2, ref scanned);
						break;
					default:
						SkipBytes(headerReader, 10, ref scanned);
						break;
				}
			}

			var exifMetadata = new ExifData {Orientation = orientationOffset};

			// Without all three resolution pieces only orientation is returned.
			if (horizontalResolutionOffset == null || verticalResolutionOffset == null ||
			    resolutionUnit == null)
			{
				return exifMetadata;
			}

			exifMetadata.ResolutionUnitIndex = resolutionUnit - 1;
			var horizontalResolution = horizontalResolutionOffset < verticalResolutionOffset;
			var horizontalResolutionValue = ReadResolution(headerReader, horizontalResolutionOffset.Value, ref scanned, bigEndian);
			var verticalResolutionValue = ReadResolution(headerReader, verticalResolutionOffset.Value, ref scanned, bigEndian);
			exifMetadata.HorizontalResolution = horizontalResolution ? horizontalResolutionValue : verticalResolutionValue;
			exifMetadata.VerticalResolution = horizontalResolution ? verticalResolutionValue : horizontalResolutionValue;

			return exifMetadata;
		}

		/// <summary>
		/// Offsets are reachable only forward; one already passed or beyond the stream yields
		/// DefaultDpi. The value is numerator over denominator in integer division, e.g. 300 / 2 =
		/// 150, 7 / 2 = 3.
		/// </summary>
		private static int ReadResolution(this BinaryReader reader, int resolutionOffset, ref int scanned, bool bigEndian)
		{
			var toSkip = resolutionOffset - scanned;
			if (resolutionOffset > reader.BaseStream.Length || toSkip < 0)
				return DefaultDpi;
			SkipBytes(reader, toSkip, ref scanned);
			return ReadInt32(reader, bigEndian, ref scanned) / ReadInt32(reader, bigEndian, ref scanned);
		}

		private static short ReadInt16(this BinaryReader reader, bool bigEndian)
		{
			return bigEndian ? ReverseEndianInt16(reader) : BitConverter.ToInt16(reader.ReadBytes(2), 0);
		}

		/// <summary>
		/// Advances scanned before the read so the count stays in step with the stream position.
		/// </summary>
		private static short ReadUInt16(this BinaryReader reader, bool bigEndian, ref int scanned)
		{
			scanned += 2;
			return reader.ReadInt16(bigEndian);
		}

		private static int ReadInt32(this BinaryReader reader, bool bigEndian)
		{
			return bigEndian ? ReverseEndianInt32(reader) : BitConverter.ToInt32(reader.ReadBytes(4), 0);
		}

		private static int ReadInt32(this BinaryReader reader, bool bigEndian, ref int scanned)
		{
			scanned += 4;
			return reader.ReadInt32(bigEndian);
		}

		private static byte[] SkipBytes(this BinaryReader reader, int count, ref int scanned)
		{
			scanned += count;
			return reader.ReadBytes(count);
		}

		/// <summary>
		/// Fills the buffer back to front so BitConverter decodes a big-endian value on a
		/// little-endian machine.
		/// </summary>
		private static short ReverseEndianInt16(this BinaryReader reader)
		{
			var tempInt = new byte[2];
			for (var i = 0; i < 2; i++)
				tempInt[1 - i] = reader.ReadByte();
			return BitConverter.ToInt16(tempInt, 0);
		}

		/// <summary>
		/// Unsigned variant, so JPEG segment lengths up to 65535 stay positive.
		/// </summary>
		private static ushort ReverseEndian(this BinaryReader reader)
		{
			var tempInt = new byte[2];
			for (var i = 0; i < 2; i++)
				tempInt[1 - i] = reader.ReadByte();
			return BitConverter.ToUInt16(tempInt, 0);
		}

		private static int ReverseEndianInt32(this BinaryReader reader)
		{
			var tempInt = new byte[4];
			for (var i = 0; i < 4; i++)
				tempInt[3 - i] = reader.ReadByte();
			return BitConverter.ToInt32(tempInt, 0);
		}

		internal struct ImageInfo
		{
			public int Width { get; }
			public int Height { get; }
			public float HorizontalResolution { get; }
			public float VerticalResolution { get; }
			public ImageFormat Format { get; }

			public ImageInfo(ImageFormat format, int width, int height, float horizontalResolution,
				float verticalResolution)
			{
				Format = format;
				Width = width;
				Height = height;
				HorizontalResolution = horizontalResolution;
				VerticalResolution = verticalResolution;
			}
		}

		/// <summary>
		/// Pairs a leading byte sequence with the parser that continues after it.
		/// </summary>
		private class FormatSignature
		{
			public byte[] Signature { get; private set; }
			public Func<BinaryReader, ImageInfo> Reader { get; private set; }

			public FormatSignature(byte[] signature, Func<BinaryReader, ImageInfo> reader)
			{
				Signature = signature;
				Reader = reader;
			}
		}

		/// <summary>
		/// Null fields mean the value was not found; ResolutionUnitIndex is the stored unit minus
		/// one.
		/// </summary>
		private class ExifData
		{
			public int? Orientation;

			public int? ResolutionUnitIndex;
			public int? HorizontalResolution;
			public int? VerticalResolution;
		}
	}
}
