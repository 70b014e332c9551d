/*
 * Identifies an image's format from its leading bytes and reads its physical size in twips (1440
 * per inch) for BMP, GIF, PNG and JPEG data. Both public methods walk one shared signature table
 * in list order. GetDimensions reads the stream one byte at a time until a signature with a
 * decoder matches, then passes the same reader, positioned just past the signature, to that
 * decoder. Decoders turn pixel counts into twips using the file's stored density, or 96 DPI when
 * none is given. The JPEG path can also take densities from an embedded EXIF block, using
 * byte-order-aware readers that count the bytes they consume.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Rendering.Image
{
	/// <summary>
	///  Helper class to process images
	/// </summary>
	public static class ImageHelper
	{
		#region Instance info

		/// <summary>
		/// Each row pairs a leading byte signature with a MIME type and an optional size decoder.
		/// Rows with a null decoder can still supply a MIME type, but GetDimensions never matches
		/// them. Row order decides which MIME type wins if two signatures share a prefix.
		/// </summary>
		private static readonly IList<Tuple<byte[], string, Func<BinaryReader, SizeF>>> ImageFormatInfoStore = new List<Tuple<byte[], string, Func<BinaryReader, SizeF>>>
		{
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x42, 0x4D}, MimeBitmap, DecodeBitmap),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x47, 0x49, 0x46, 0x38, 0x37, 0x61}, MimeGif, DecodeGif),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x47, 0x49, 0x46, 0x38, 0x39, 0x61}, MimeGif, DecodeGif),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A}, MimePng, DecodePng),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0xFF, 0xD8}, MimeJpeg, DecodeJpeg),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x49, 0x49, 0x2A, 0x00}, MimeTiff, null),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x4D, 0x4D, 0x00, 0x2A}, MimeTiff, null),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x01, 0x00, 0x09, 0x00}, MimeWmf, null),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x02, 0x00, 0x09, 0x00}, MimeWmf, null),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0xD7, 0xCD, 0xC6, 0x9A}, MimeWmf, null),
			new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] {0x01, 0x00, 0x00, 0x00}, MimeEmf, null)
		};

		/// <summary>
		/// Converts pixels-per-meter densities to DPI; for example, 3780 / 39.37 rounds to 96.
		/// </summary>
		private const double InchesPerMeter = 39.370078740157;
		private const int TwipsPerInch = 1440;
		private const int DefaultDpi = 96;

		private const string MimeBitmap = "image/bmp";
		private const string MimeGif = "image/gif";
		private const string MimePng = "image/png";
		private const string MimeJpeg = "image/jpeg";
		private const string MimeTiff = "image/tiff";
		private const string MimeWmf = "image/wmf";
		private const string MimeEmf = "image/emf";

		#endregion

		/// <summary>
		/// Gets MIME type of the given image.
		/// </summary>
		/// <param name="imageData">Image data.</param>
		/// <returns>Returns image MIME type.</returns>
		public static string GetMimeType(byte[] imageData)
		{
			// Returns the first row whose signature prefixes the data; null or unmatched data
			// gives an empty string.
			foreach (var info in ImageFormatInfoStore)
			{
				if (StartsWith(imageData, info.Item1))
				{
					return info.Item2;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns width and height in twips
		/// </summary>
		public static SizeF GetDimensions(Stream image)
		{
			// leaveOpen is true, so the caller's stream stays open, but its position ends wherever
			// the decoder stopped reading.
			using (var binaryReader = new BinaryReader(image, Encoding.Default, true))
			{
				return GetDimensions(binaryReader);
			}
		}

		private const int MaxHeaderLength = 8;

		private static SizeF GetDimensions(BinaryReader binaryReader)
		{
			byte[] headerBytes = new byte[MaxHeaderLength];
			// The header grows one byte at a time and is only tested against signatures of exactly
			// that length, so a 2-byte signature matches after two reads without consuming bytes
			// that the decoder needs. A stream shorter than the header ends with
			// EndOfStreamException from ReadByte; eight bytes without a decodable match throw
			// NotSupportedException.
			for (int headerLength = 0; headerLength < MaxHeaderLength; headerLength++)
			{
				headerBytes[headerLength] = binaryReader.ReadByte();
				foreach (var info in ImageFormatInfoStore)
				{
					if (headerLength + 1 == info.Item1.Length && StartsWith(headerBytes, info.Item1) && info.Item3 != null)
					{
						return info.Item3(binaryReader);
					}
				}
			}
			throw new NotSupportedException();
		}

		private static SizeF DecodeBitmap(BinaryReader binaryReader)
		{
			// BinaryReader reads little-endian, so these are the signed width and height at byte
			// offset 18 from the file start; a negative height is made positive by Math.Abs.
			binaryReader.ReadBytes(16);
			double width = binaryReader.ReadInt32();
			double height = Math.Abs((double)binaryReader.ReadInt32());
			binaryReader.ReadBytes(12);
			var xDensityBitmap = binaryReader.ReadInt32();
			var yDensityBitmap = binaryReader.ReadInt32();
			// A zero density falls back to 96 DPI. For example, a width of 200 px at 3780 px/m
			// gives 96 DPI, so 200 * 1440 / 96 = 3000 twips.
			var xDensity = xDensityBitmap == 0 ? DefaultDpi : Math.Round(xDensityBitmap / InchesPerMeter, MidpointRounding.AwayFromZero);
			var yDensity = yDensityBitmap == 0 ? DefaultDpi : Math.Round(yDensityBitmap / InchesPerMeter, MidpointRounding.AwayFromZero);
			var xDpiWidth = width * TwipsPerInch / xDensity;
			height = height * TwipsPerInch / yDensity;

			return new SizeF((float)xDpiWidth, (float)height);
		}

		private static SizeF DecodeGif(BinaryReader binaryReader)
		{
			// Integer arithmetic truncates; a 100 px width gives 100 * 1440 / 96 = 1500 twips.
			int width = binaryReader.ReadInt16() * TwipsPerInch / DefaultDpi;
			int height = binaryReader.ReadInt16() * TwipsPerInch / DefaultDpi;
			return new SizeF(width, height);
		}

		private static SizeF DecodePng(BinaryReader binaryReader)
		{
			const string physicalPixelDimensionsChunkMarker = "pHYs";

			// The byte-reversing helper makes this first chunk length, and the width and height,
			// big-endian on a little-endian host. Length and Position require a seekable stream.
			int chunkLength = ReadLittleEndianInt32(binaryReader);
			if (chunkLength > (binaryReader.BaseStream.Length - binaryReader.BaseStream.Position))
			{
				throw new InvalidDataException();
			}
			binaryReader.ReadBytes(4);
			double decodedWidth = ReadLittleEndianInt32(binaryReader);
			double decodedHeight = ReadLittleEndianInt32(binaryReader);
			// Skips the remaining data of the first chunk plus its 4-byte checksum; with a chunk
			// length of 13, eight bytes have been read, so 9 are skipped.
			binaryReader.ReadBytes(chunkLength - 4);

			while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
			{
				chunkLength = ReadLittleEndianInt32(binaryReader);
				if (chunkLength > (binaryReader.BaseStream.Length - binaryReader.BaseStream.Position))
				{
					throw new InvalidDataException();
				}
				if (Encoding.ASCII.GetString(binaryReader.ReadBytes(4)) == physicalPixelDimensionsChunkMarker)
				{
					int pixelsPerMeterX = ReadLittleEndianInt32(binaryReader);
					int pixelsPerMeterY = ReadLittleEndianInt32(binaryReader);
					int unit = binaryReader.ReadByte();
					switch (unit)
					{
						case 0:
							throw new NotImplementedException("pHYs chunk defines pixel aspect ratio only; the actual size of the pixels remains unspecified");
						case 1:
							// Unit 1 means per meter. For example, 2835 px/m rounds to 72 DPI, so
							// a 144 px width becomes 2880 twips. Any other unit returns the pixel
							// values unconverted.
							decodedHeight = decodedHeight * TwipsPerInch / Math.Round(pixelsPerMeterY / InchesPerMeter, MidpointRounding.AwayFromZero);
							decodedWidth = decodedWidth * TwipsPerInch / Math.Round(pixelsPerMeterX / InchesPerMeter, MidpointRounding.AwayFromZero);
							break;
						default:
							break;
					}
					return new SizeF((float)decodedWidth, (float)decodedHeight);
				}
				// Skips this chunk's data and its 4-byte checksum to reach the next length field.
				binaryReader.ReadBytes(chunkLength + 4);
			}

			// No density chunk was found, so 96 DPI is assumed.
			decodedHeight = decodedHeight * TwipsPerInch / DefaultDpi;
			decodedWidth = decodedWidth * TwipsPerInch / DefaultDpi;

			return new SizeF((float)decodedWidth, (float)decodedHeight);
		}

		private static SizeF DecodeJpeg(BinaryReader binaryReader)
		{
			float? width = default;
			float? height = default;
			bool decoded = false;
			bool restarted = false;
			byte marker;
			int unit = default;
			ushort segmentLength;
			int xdensity = DefaultDpi, ydensity = DefaultDpi;
			// Walks marker segments until the byte after a segment is not 0xFF. Each stored
			// segment length includes its own two bytes.
			while (binaryReader.ReadByte() == 0xFF)
			{
				marker = binaryReader.ReadByte();
				segmentLength = ReadLittleEndianUInt16(binaryReader);
				if (!decoded && marker == 0xE0)
				{
					binaryReader.ReadBytes(5);
					int versionhi = binaryReader.ReadByte();
					int versionlo = binaryReader.ReadByte();
					unit = binaryReader.ReadByte();
					xdensity = ReadLittleEndianUInt16(binaryReader);
					ydensity = ReadLittleEndianUInt16(binaryReader);
					// Twelve data bytes were read after the 2-byte length, so segmentLength - 14
					// reaches the segment end. The density only counts when both axes are
					// positive.
					binaryReader.ReadBytes(segmentLength - 14);
					decoded = xdensity > 0 && ydensity > 0;
				}
				else if (!decoded && marker == 0xE1)
				{
					int firstExifTagOffsetValue = 0;
					binaryReader.ReadBytes(6);
					// firstExifTagOffsetValue returns how many bytes TryDecodeExif consumed, so
					// the skip below lands at the segment end whatever it read.
					var exifParams = TryDecodeExif(binaryReader, ref firstExifTagOffsetValue);
					if (exifParams != null)
					{
						xdensity = exifParams.Item1;
						ydensity = exifParams.Item2;
						unit = exifParams.Item3;
						decoded = true;
					}
					binaryReader.ReadBytes(segmentLength - 2 - 6 - firstExifTagOffsetValue);
				}
				else if (!restarted && (marker == 0xC0 || marker == 0xC1 || marker == 0xC2 || marker == 0xC3 || marker == 0xC5 || marker == 0xC6 || marker == 0xC7 || marker == 0xC9 || marker == 0xCA || marker == 0xCB || marker == 0xCD || marker == 0xCE || marker == 0xCF))
				{
					binaryReader.ReadByte();
					height = ReadLittleEndianUInt16(binaryReader);
					width = ReadLittleEndianUInt16(binaryReader);
					// Seven bytes have been read: the 2-byte length, one byte, height, then width.
					// Setting restarted records that the size is known, so later frame markers
					// fall through.
					binaryReader.ReadBytes(segmentLength - 7);
					restarted = true;
				}
				else if (restarted && decoded)
				{
					// Stops at the first segment after both size and density are known, leaving
					// the stream inside that segment.
					break;
				}
				else
				{
					binaryReader.ReadBytes(segmentLength - 2);
				}
			}

			if (!restarted)
			{
				// No size segment was seen, so SizeF.Empty is returned and unit is never checked.
				return SizeF.Empty;
			}

			switch (unit)
			{
				case 0:
					width = width * TwipsPerInch / DefaultDpi;
					height = height * TwipsPerInch / DefaultDpi;
					break;

				case 1:
					width = width * TwipsPerInch / xdensity;
					height = height * TwipsPerInch / ydensity;
					break;

				case 2:
					// Unit 2 holds dots per centimeter; for example, 38 dpc is about 96.5 DPI.
					height = (float?)(height * TwipsPerInch / Dpc2Dpi(ydensity));
					width = (float?)(width * TwipsPerInch / Dpc2Dpi(xdensity));
					break;

				default:
					throw new ArgumentException();
			}
			return new SizeF(width.Value, height.Value);
		}

		/// <summary>
		/// Dividing by inches per centimeter equals multiplying by 2.54, so 38 becomes 96.52.
		/// </summary>
		private static double Dpc2Dpi(int dpc) => dpc / 0.39370078740157;

		/// <summary>
		/// Returns x density, y density and unit, or null when the header check fails, an offset
		/// lies past the stream end, or any of the three tags is absent. intOffset counts bytes
		/// consumed from the byte-order mark, so offsets stored in the block become forward skips
		/// of offset - intOffset.
		/// </summary>
		private static Tuple<int, int, int> TryDecodeExif(BinaryReader binaryReader, ref int intOffset)
		{
			// When true, later reads go through the byte-reversing helpers; otherwise BitConverter
			// reads the bytes in host order.
			bool littleEndian = ReadLittleEndianInt16(binaryReader) == 0x4D4D;
			intOffset += 2;
			var x = ReadInt16(binaryReader, littleEndian, ref intOffset);
			if (x != 0x2A)
			{
				return null;
			}
			int fileOffset = ReadInt32(binaryReader, littleEndian, ref intOffset);
			if (fileOffset > binaryReader.BaseStream.Length)
			{
				return null;
			}
			ReadBytes(binaryReader, (fileOffset - intOffset), ref intOffset);
			int tagsCount = ReadInt16(binaryReader, littleEndian, ref intOffset);
			int xdens = 0, ydens = 0, unit = 0;
			bool xxDensityExist = false, yyDensityExist = false, unitExist = false;
			for (int i = 0; i < tagsCount; i++)
			{
				if (xxDensityExist && yyDensityExist && unitExist)
				{
					break;
				}

				// Each directory entry is 12 bytes: a 2-byte tag, 2-byte type, 4-byte count, then
				// a 4-byte value or offset, which unmatched tags skip as 10 bytes.
				short tagNumber = ReadInt16(binaryReader, littleEndian, ref intOffset);
				switch (tagNumber)
				{
					case 0x11A:
						ReadInt16(binaryReader, littleEndian, ref intOffset);
						ReadInt32(binaryReader, littleEndian, ref intOffset);
						// For the two density tags, the stored value is the offset of a
						// numerator/denominator pair, read later by ReadDensity.
						xdens = ReadInt32(binaryReader, littleEndian, ref intOffset);
						xxDensityExist = true;
						break;

					case 0x11B:
						ReadInt16(binaryReader, littleEndian, ref intOffset);
						ReadInt32(binaryReader, littleEndian, ref intOffset);
						ydens = ReadInt32(binaryReader, littleEndian, ref intOffset);
						yyDensityExist = true;
						break;

					case 0x128:
						ReadInt16(binaryReader, littleEndian, ref intOffset);
						ReadInt32(binaryReader, littleEndian, ref intOffset);
						// Subtracting one maps the stored value onto DecodeJpeg's unit codes, so a
						// stored 2 becomes 1 (dots per inch). The 2 bytes skipped below complete
						// the 4-byte value field.
						unit = ReadInt16(binaryReader, littleEndian, ref intOffset) - 1;
						unitExist = true;
						ReadBytes(binaryReader, 2, ref intOffset);
						break;

					default:
						ReadBytes(binaryReader, 10, ref intOffset);
						break;
				}
			}

			if (!(xxDensityExist && yyDensityExist && unitExist))
			{
				return null;
			}

			// Offsets can only be reached by skipping forward, so the smaller offset is read first
			// and the results are swapped back into x, y order.
			bool densMinimum = xdens < ydens;
			var densOffset1 = binaryReader.ReadDensity(densMinimum ? xdens : ydens, ref intOffset, littleEndian);
			var densOffset2 = binaryReader.ReadDensity(densMinimum ? ydens : xdens, ref intOffset, littleEndian);
			var densDensity = densMinimum ? densOffset1 : densOffset2;
			var xy = densMinimum ? densOffset2 : densOffset1;

			return new Tuple<int, int, int>(densDensity, xy, unit);
		}

		/// <summary>
		/// An offset past the stream end yields 96 without reading. Otherwise the offset must lie
		/// at or after the current count, or ReadBytes rejects the negative length.
		/// </summary>
		private static int ReadDensity(this BinaryReader binaryReader, int densityOffset, ref int offset, bool littleEndian)
		{
			var bb = binaryReader.BaseStream.Length;
			if (densityOffset > bb)
			{
				return DefaultDpi;
			}

			ReadBytes(binaryReader, (densityOffset - offset), ref offset);
			// Integer division of numerator by denominator, for example 72 / 1 = 72; a zero
			// denominator throws DivideByZeroException.
			return ReadInt32(binaryReader, littleEndian, ref offset) / ReadInt32(binaryReader, littleEndian, ref offset);
		}

		#region Util methods

		private static bool StartsWith(this byte[] thisBytes, byte[] thatBytes)
		{
			// A null or shorter array never matches; an empty signature matches anything.
			if (thisBytes == null || thisBytes.Length < thatBytes.Length)
			{
				return false;
			}
			for (int i = 0; i < thatBytes.Length; i++)
			{
				if (thisBytes[i] != thatBytes[i])
				{
					return false;
				}
			}
			return true;
		}

		private static short ReadInt16(this BinaryReader binaryReader, bool littleEndian)
		{
			return littleEndian ? binaryReader.ReadLittleEndianInt16() : BitConverter.ToInt16(binaryReader.ReadBytes(2), 0);
		}

		private static short ReadInt16(this BinaryReader binaryReader, bool littleEndian, ref int offset)
		{
			// Counts the bytes before reading, so the tracked offset moves by each value's size.
			offset += 2;
			return ReadInt16(binaryReader, littleEndian);
		}

		private static int ReadInt32(this BinaryReader binaryReader, bool littleEndian)
		{
			return littleEndian ? binaryReader.ReadLittleEndianInt32() : BitConverter.ToInt32(binaryReader.ReadBytes(4), 0);
		}

		private static int ReadInt32(this BinaryReader binaryReader, bool littleEndian, ref int offset)
		{
			offset += 4;
			return ReadInt32(binaryReader, littleEndian);
		}

		private static byte[] ReadBytes(this BinaryReader binaryReader, int count, ref int offset)
		{
			offset += count;
			return binaryReader.ReadBytes(count);
		}

		private static short ReadLittleEndianInt16(this BinaryReader binaryReader)
		{
			var bytes = new byte[2];
			for (int i = 0; i < 2; i++)
			{
				// Stores the first byte read last, so on a little-endian host BitConverter treats
				// the first byte as most significant.
				bytes[1 - i] = binaryReader.ReadByte();
			}

			return BitConverter.ToInt16(bytes, 0);
		}

		private static ushort ReadLittleEndianUInt16(this BinaryReader binaryReader)
		{
			var bytes = new byte[2];
			for (int i = 0; i < 2; i++)
			{
				bytes[1 - i] = binaryReader.ReadByte();
			}

			return BitConverter.ToUInt16(bytes, 0);
		}

		private static int ReadLittleEndianInt32(this BinaryReader binaryReader)
		{
			var bytes = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				bytes[3 - i] = binaryReader.ReadByte();
			}

			return BitConverter.ToInt32(bytes, 0);
		}
		#endregion
	}
}
