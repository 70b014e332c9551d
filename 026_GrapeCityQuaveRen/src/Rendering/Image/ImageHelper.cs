/*
 * Identifies an image format by its leading signature bytes and measures the image in twips. One
 * table maps each signature to a MIME type and, for bitmap, GIF, PNG and JPEG, to a decoder. The
 * MIME lookups compare prefixes only. GetDimensions reads the stream byte by byte until a
 * signature that has a decoder matches, then hands the same reader, positioned just after that
 * signature, to the decoder. Decoders turn pixel counts into twips using the resolution stored in
 * the file, or 96 dpi when there is none. Private BinaryReader extensions handle byte order,
 * skipping and offset counting for the Exif parser.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Rendering.Image
{
	/// <summary>
	/// Helper class to retrieve image dimensions and mime type.
	/// </summary>
	public static class ImageHelper
	{
		// http://en.wikipedia.org/wiki/List_of_file_signatures
		#region Format signatures

		private static readonly IList<Tuple<byte[], string, Func<BinaryReader, SizeF>>> ImageFormatInfoStore = new List<Tuple<byte[], string, Func<BinaryReader, SizeF>>>
			{
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x42, 0x4D },                             MimeBitmap, DecodeBitmap),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x37, 0x61 },     MimeGif, DecodeGif),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 },     MimeGif, DecodeGif),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, MimePng, DecodePng),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0xFF, 0xD8 },                             MimeJpeg, DecodeJpeg),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x49, 0x49, 0x2A, 0x00 },                 MimeTiff, null),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x4D, 0x4D, 0x00, 0x2A },                 MimeTiff, null),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x01, 0x00, 0x09, 0x00 },                 MimeWmf, null),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x02, 0x00, 0x09, 0x00 },                 MimeWmf, null),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0xD7, 0xCD, 0xC6, 0x9A },                 MimeWmf, null),
				new Tuple<byte[], string, Func<BinaryReader, SizeF>>(new byte[] { 0x01, 0x00, 0x00, 0x00 },                 MimeEmf, null),
			};

		private const string MimeBitmap = "image/bmp";
		private const string MimeGif = "image/gif";
		private const string MimePng = "image/png";
		private const string MimeJpeg = "image/jpeg";
		private const string MimeTiff = "image/tiff";
		private const string MimeWmf = "image/wmf";
		private const string MimeEmf = "image/emf";
		/// <summary>
		/// Length of the longest signature in the table; the stream MIME lookup and GetDimensions
		/// both read at most this many bytes.
		/// </summary>
		private const int MaxHeaderLength = 8;

		/// <summary>
		/// Retrieves MIME type of an image given as a byte array.
		/// </summary>
		/// <param name="imageData">Byte array of image data.</param>
		/// <returns>A MIME type or an empty string if format is not known.</returns>
		public static string GetMimeType(byte[] imageData)
		{
			// Entries are tried in table order and the first signature that is a prefix of the
			// data wins; data shorter than a signature can never match it.
			foreach (var info in ImageFormatInfoStore)
			{
				if (imageData.StartsWith(info.Item1))
				{
					return info.Item2;
				}
			}
			return String.Empty;
		}

		/// <summary>
		/// Retrieves MIME type of an image from the first bytes of a stream; the stream is left after them.
		/// </summary>
		public static string GetMimeType(Stream imageData)
		{
			var header = new byte[MaxHeaderLength];
			// Read may return fewer than 8 bytes, and shrinking the array to the count read keeps
			// unread zero bytes out of the comparison. For example, a 3-byte stream gives a 3-byte
			// header that can match only the 2-byte signatures.
			Array.Resize(ref header, imageData.Read(header, 0, header.Length));
			return GetMimeType(header);
		}

		#endregion

		/// <summary>
		/// Gets the dimensions of the image
		/// </summary>
		/// <param name="image">Image stream. Stream should be seekable.</param>
		/// <returns>Image dimensions in twips.</returns>
		public static SizeF GetDimensions(Stream image)
		{

			// leaveOpen is true, so disposing the reader leaves the caller's stream open,
			// positioned wherever the decoder stopped.
			using (var binaryReader = new BinaryReader(image, Encoding.Default, true))
			{
				return GetDimensions(binaryReader);
			}
		}

		#region Private implementation

		private static SizeF GetDimensions(BinaryReader binaryReader)
		{
			var header = new byte[MaxHeaderLength];
			// Bytes are read one at a time so the reader stops exactly after the signature. After
			// byte i only signatures of length i + 1 are compared, so the zero-filled tail of the
			// buffer never takes part.
			for (var i = 0; i < MaxHeaderLength; i++)
			{
				header[i] = binaryReader.ReadByte();
				foreach (var info in ImageFormatInfoStore)
				{
					// Entries with a null decoder are passed over, so a TIFF, WMF or EMF stream
					// reads all 8 bytes and then throws NotSupportedException. A stream that ends
					// sooner makes ReadByte throw EndOfStreamException.
					if (i + 1 == info.Item1.Length && header.StartsWith(info.Item1) && info.Item3 != null)
					{
						return info.Item3(binaryReader);
					}
				}
			}
			throw new NotSupportedException();
		}

		#region Bitmap

		private static SizeF DecodeBitmap(BinaryReader binaryReader)
		{
			// The reader starts after the 2-byte signature, so skipping 16 bytes lands on offset
			// 18, where the 32-bit width is read. The height follows, and Math.Abs drops its sign.
			binaryReader.ReadBytes(16);
			double wight = binaryReader.ReadInt32();
			double height = Math.Abs((double)binaryReader.ReadInt32());

			binaryReader.ReadBytes(12);
			var widthPelsPerMeter = binaryReader.ReadInt32();
			var heigthPelsPerMeter = binaryReader.ReadInt32();

			// Pixels per metre become whole dots per inch, with 0 falling back to 96; for example,
			// 3780 / 39.370078740157 ≈ 96.01 rounds to 96.
			double widthOfPel = widthPelsPerMeter != 0 ? Math.Round(widthPelsPerMeter / InchesPerMeter, MidpointRounding.AwayFromZero) : DefaultDpi;
			double heigthOfPel = heigthPelsPerMeter != 0 ? Math.Round(heigthPelsPerMeter / InchesPerMeter, MidpointRounding.AwayFromZero) : DefaultDpi;

			//convert in twips
			wight = (wight * TwipsPerInch) / widthOfPel;
			height = (height * TwipsPerInch) / heigthOfPel;

			// For example, a 200-pixel width at 96 dpi gives 200 * 1440 / 96 = 3000 twips.
			return new SizeF((float)wight, (float)height);
		}

		#endregion


		#region ReadGif
		private static SizeF DecodeGif(BinaryReader binaryReader)
		{
			// The reader sits after the 6-byte signature and BinaryReader.ReadInt16 reads
			// little-endian. The arithmetic is integer but exact, since 1440 / 96 = 15, so 100
			// pixels give 1500 twips.
			var width = binaryReader.ReadInt16() * TwipsPerInch / DefaultDpi;
			var height = binaryReader.ReadInt16() * TwipsPerInch / DefaultDpi;
			return new SizeF(width, height);
		}
		#endregion

		#region ReadPng
		// http://www.w3.org/TR/PNG/
		private static SizeF DecodePng(BinaryReader binaryReader)
		{
			// ReadLittleEndianInt32 reverses the bytes before BitConverter, which on a
			// little-endian host decodes the big-endian integers PNG stores.
			var chunkLength = ReadLittleEndianInt32(binaryReader);
			binaryReader.ReadBytes(4); //ChunkType;
			double width = ReadLittleEndianInt32(binaryReader);
			double height = ReadLittleEndianInt32(binaryReader);
			// Width and height used 8 of the first chunk's data bytes, so chunkLength - 4 skips
			// the remaining data plus the 4-byte CRC; for a 13-byte chunk that is 9 = 5 + 4.
			binaryReader.SkipBytes(chunkLength - 4);
			// Later chunks are scanned up to the end of the stream, which needs a stream that
			// reports Length.
			while (binaryReader.BaseStream.Position < binaryReader.BaseStream.Length)
			{
				var length = ReadLittleEndianInt32(binaryReader);
				if (ReadLittleEndianInt32(binaryReader) == 0x70485973 /* 'pHYs' */)
				{

					var widthPelsPerMeter = ReadLittleEndianInt32(binaryReader);
					var heigthPelsPerMeter = ReadLittleEndianInt32(binaryReader);
					var unit = binaryReader.ReadByte();
					switch (unit)
					{
						// The actual size of the pixels remains unspecified only pixel aspect ratio specified
						case 0:
							height = height * TwipsPerInch / DefaultDpi;
							width = width * TwipsPerInch / DefaultDpi;
							break;

						// Unit is the metre
						case 1:
							{
								// Per-metre densities become whole dots per inch, rounded as in
								// DecodeBitmap, before the pixel counts are scaled.
								height = height * TwipsPerInch / Math.Round(heigthPelsPerMeter / InchesPerMeter, MidpointRounding.AwayFromZero);
								width = width * TwipsPerInch / Math.Round(widthPelsPerMeter / InchesPerMeter, MidpointRounding.AwayFromZero);
							}
							break;
					}
					// Only the first matching chunk is used; the method returns without reading
					// its CRC or anything after it.
					return new SizeF((float)width, (float)height);
				}
				else
				{
					// The type field has already been consumed, so only the data length plus the
					// CRC remains to skip.
					binaryReader.SkipBytes(length + 4 /* CRC-32 */);
				}
			}

			// No resolution chunk was found before the end, so 96 dpi is assumed for both axes.
			height = height * TwipsPerInch / DefaultDpi;
			width = width * TwipsPerInch / DefaultDpi;

			return new SizeF((float)width, (float)height);
		}
		#endregion

		#region ReadJpeg
		// http://en.wikipedia.org/wiki/Jpeg#Syntax_and_structure
		private static SizeF DecodeJpeg(BinaryReader binaryReader)
		{
			float? width = null;
			float? height = null;
			var densityUnit = 0;
			var dpi = DefaultDpi;
			// dpi serves as the horizontal density and dpc as the vertical one, as the unit switch
			// below uses them.
			var dpc = DefaultDpi;
			var resolutionRead = false;
			var sizeRead = false;
			// Each segment starts with 0xFF, and the scan stops at the first byte that is not
			// 0xFF.
			while (binaryReader.ReadByte() == 0xFF /* Valid marker */)
			{
				byte marker = binaryReader.ReadByte();
				// The segment length counts its own 2 bytes, which is why every skip below
				// subtracts 2 plus whatever has already been read.
				var length = ReadLittleEndianUInt16(binaryReader);
				if (!resolutionRead && marker == 0xE0 /* APPO marker */)
				{
					binaryReader.ReadBytes(5);
					binaryReader.ReadByte(); // Major revision number version
					binaryReader.ReadByte(); // Minor revision version
					densityUnit = binaryReader.ReadByte();
					dpi = ReadLittleEndianUInt16(binaryReader);
					dpc = ReadLittleEndianUInt16(binaryReader);
					// The APP0 fields read above take 12 bytes after the length, so length - 14
					// skips the rest of the segment.
					binaryReader.SkipBytes(length - 14);
					// Zero densities leave resolutionRead false, so a later APP0 or APP1 segment
					// may still supply them.
					resolutionRead = dpi > 0 && dpc > 0;
				}
				else if (!resolutionRead && marker == 0xE1 /* APP1 marker */)
				{
					int exifDataSize = 0;

					binaryReader.ReadBytes(6);
					// Exif offsets are counted from this position, just after the 6 bytes read
					// above.
					long exifStart = binaryReader.BaseStream.Position;
					Tuple<int, int, int, int> result = TryDecodeExif(binaryReader);
					if (result != null)
					{
						dpi = result.Item1;
						dpc = result.Item2;
						densityUnit = result.Item3;
						exifDataSize = result.Item4;
						resolutionRead = true;
					}
					else
					{
						// On failure, the bytes already consumed are measured from the stream
						// position, so the skip below covers only what is left of the segment.
						exifDataSize = (int)(binaryReader.BaseStream.Position - exifStart);
					}
					// For example, a segment length of 100 with 40 Exif bytes consumed skips 100 -
					// 2 - 6 - 40 = 52 bytes.
					binaryReader.SkipBytes(length - 2 /*length*/ - 6 /*may be other info started with "Exif"*/ - exifDataSize);
				}
				else
				{
					// These frame markers hold precision, then height, then width. That is 5 bytes
					// after the length, so length - 7 skips the rest.
					if (!sizeRead && (marker == 0xC0 || marker == 0xC1 || marker == 0xC2))
					{
						binaryReader.ReadByte();	// Sample precision
						height = ReadLittleEndianUInt16(binaryReader);
						width = ReadLittleEndianUInt16(binaryReader);
						binaryReader.SkipBytes(length - 7);
						sizeRead = true;
					}
					else if (sizeRead && resolutionRead)
					{
                        // Once size and resolution are both known, the next segment ends the scan
                        // before its payload is read.
                        break;
					}
					else
					{
						binaryReader.SkipBytes(length - 2);
					}
				}
			}
			// Without a frame header there is no size, so an empty size is returned whatever the
			// density.
			if (!sizeRead)
			{
				return SizeF.Empty;
			}
			// Unit 0 ignores the stored densities and uses 96 dpi. Unit 1 uses them as per-inch
			// values, unit 2 as per-centimetre values, and any other unit throws
			// ArgumentException.
			switch (densityUnit)
			{
				case 0:
                    height = height.HasValue ? height.Value * TwipsPerInch / DefaultDpi : default(float?);
					width = width.HasValue ? width.Value * TwipsPerInch / DefaultDpi : default(float?);
					break;

				case 1:
					height = height.HasValue? height.Value * TwipsPerInch / dpc : default(float?);
					width = width.HasValue? width.Value * TwipsPerInch / dpi : default(float?);
					break;

				case 2:
                    // For example, 38 dots per centimetre become 38 / 0.3937 ≈ 96.5 dpi, so 100
                    // pixels span about 1492 twips.
                    height = height.HasValue ? (float)(height.Value * TwipsPerInch / Dpc2Dpi(dpc)) : default(float?);
					width = width.HasValue ? (float)(width.Value * TwipsPerInch / Dpc2Dpi(dpi)) : default(float?);
					break;

				default:
					throw new ArgumentException();
			}
			// Both values were assigned when sizeRead became true, so Value is never read from a
			// null here.
			return new SizeF(width.Value, height.Value);
		}
        
        private static double Dpc2Dpi(int dpc)
        {
            // The divisor is InchesPerMeter / 100, inches per centimetre, which turns a
            // per-centimetre density into a per-inch one.
            return dpc / 0.39370078740157;
        }

        #endregion

        #region TryDecodeExif
        /// <summary>
        /// Walks the first directory of the Exif block. Returns horizontal density, vertical
        /// density, density unit and bytes consumed, or null unless tags 0x011A, 0x011B and 0x0128
        /// are all among the entries read.
        /// </summary>
        private static Tuple<int, int, int, int> TryDecodeExif(BinaryReader binaryReader)
        {
            // intOffset counts bytes consumed from the byte-order mark; directory and value
            // offsets are measured from that same point.
            int intOffset = 0;
            bool littleEndian = true;

            // These local functions capture littleEndian and intOffset, so they see the byte-order
            // flag set below and advance the shared offset.
            short ReadInt16()
            {
                return binaryReader.ReadInt16(littleEndian, ref intOffset);
            }

            int ReadInt32()
            {
                return binaryReader.ReadInt32(littleEndian, ref intOffset);
            }

            bool hasResolution = false;
            bool hasDimension = false;
            bool hasdensityUnit = false;

            int width = 0;
            int height = 0;
            int densityUnit = 0;

            //Byte order used within Exif
            littleEndian = binaryReader.ReadLittleEndianInt16() == 0x4D4D;
            // The byte-order mark was read without the counting helpers, so its 2 bytes are added
            // here. When the mark equals 0x4D4D the helpers reverse byte order; otherwise they
            // take the bytes as read.
            intOffset += 2;
            //2 bytes of fixed data (0x002A at offset 2 in TIFF format)
            ReadInt16();

            //4 bytes - Offset of the first directory
            int offset = ReadInt32();

            // Skips from the 8 bytes already consumed to the directory; an offset of 8 skips
            // nothing, and a smaller one makes SkipBytes throw.
            binaryReader.SkipBytes(offset - intOffset, ref intOffset);

            //2 bytes - Number of entries in this directory 
            short numIFDEntries = ReadInt16();
            // Each entry is 12 bytes: the 2-byte tag read below and 10 more that every case
            // consumes.
            for (int i = 0; i < numIFDEntries; ++i)
            {
                if (hasResolution && hasDimension && hasdensityUnit)
                {
                    break;
                }

                short tag = ReadInt16();
                //2 bytes - The tag that identifies the field
                switch (tag)
                {
                    case 0x011A: //282
                        ReadInt16();//The field type
                        ReadInt32();//The value count
                        // The value field holds an offset to a stored fraction, not the density
                        // itself; ReadDensity follows it later.
                        width = ReadInt32();//Offset from the beginning of TIFF header
                        hasResolution = true;

                        break;
                    case 0x011B: //283
                        ReadInt16();//The field type
                        ReadInt32();//The value count
                        height = ReadInt32();//Offset from the beginning of TIFF header
                        hasDimension = true;

                        break;
                    case 0x0128 /*296*/: //296
                        ReadInt16();//The field type
                        ReadInt32();//The value count
                        // The unit is read as 16 bits, and the 2 remaining bytes of the value
                        // field are skipped after it.
                        densityUnit = ReadInt16();
                        hasdensityUnit = true;
                        binaryReader.ReadBytes(2, ref intOffset);
                        break;
                    default:
                        binaryReader.ReadBytes(10, ref intOffset);
                        break;
                }
            }
            if (!(hasResolution && hasDimension && hasdensityUnit))
            {
                return null;
            }
            //convert in enum DensityUnit
            densityUnit = densityUnit - 1;
            //The tag for X resolution would has smaller offset
            var isXLessY = width < height;
            // ReadDensity only moves forward from the current offset, so the fraction at width is
            // read before the one at height.
            int xDensity = binaryReader.ReadDensity(width, ref intOffset, littleEndian);
            int yDensity = binaryReader.ReadDensity(height, ref intOffset, littleEndian);

            // When the first offset is the smaller one, its value becomes the horizontal density;
            // otherwise the two roles swap.
            int dpiValue = isXLessY ? xDensity : yDensity;
            int dpcValue = isXLessY ? yDensity : xDensity;

            // The final intOffset tells the caller how many Exif bytes were consumed, so it can
            // skip the rest of the segment.
            return new Tuple<int, int, int, int>(dpiValue, dpcValue, densityUnit, intOffset);
        }
        #endregion

        #region StartsWith

        private static bool StartsWith(this byte[] thisBytes, byte[] thatBytes)
		{
			// An array shorter than the signature cannot start with it.
			if (thisBytes.Length < thatBytes.Length)
			{
				return false;
			}
			for (var i = 0; i < thatBytes.Length; i++)
			{
				var curThis = thisBytes[i];
				var curThat = thatBytes[i];
				if (curThis != curThat)
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region BinaryReader extensions

		private static short ReadInt16(this BinaryReader binaryReader, bool littleEndian)
		{
			// When the flag is true the two bytes are reversed; otherwise BitConverter reads them
			// in the host's byte order.
			return littleEndian ? binaryReader.ReadLittleEndianInt16() : BitConverter.ToInt16(binaryReader.ReadBytes(2), 0);
		}

		private static short ReadInt16(this BinaryReader binaryReader, bool littleEndian, ref int offset)
		{
			// The ref overloads add the byte count to the running offset, keeping Exif offsets in
			// step with the stream.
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

		private static byte ReadByte(this BinaryReader binaryReader, ref int offset)
		{
			offset += 1;
			return binaryReader.ReadByte();
		}

		private static byte[] ReadBytes(this BinaryReader binaryReader, int count, ref int offset)
		{
			offset += count;
			return binaryReader.ReadBytes(count);
		}

		private static void SkipBytes(this BinaryReader binaryReader, int count, ref int offset)
		{
			offset += count;
			binaryReader.SkipBytes(count);
		}

		private static void SkipBytes(this BinaryReader binaryReader, int count)
		{
			// Negative counts throw. On a seekable stream the seek is clamped to the bytes left,
			// so skipping 50 with 20 left moves only 20.
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(count));
			}
			var stream = binaryReader.BaseStream;
			if (stream.CanSeek)
			{
				stream.Seek(Math.Min((long)count, Math.Max(0L, stream.Length - stream.Position)), SeekOrigin.Current);
				return;
			}
			// Unseekable streams are read in chunks of at most 4096 bytes until the count is used
			// up or a read returns nothing.
			while (count > 0)
			{
				var read = binaryReader.ReadBytes(Math.Min(count, 4096)).Length;
				if (read == 0)
				{
					break;
				}
				count -= read;
			}
		}

		private static int ReadDensity(this BinaryReader binaryReader, int densityOffset, ref int offset, bool littleEndian)
		{
			SkipBytes(binaryReader, densityOffset - offset, ref offset);
			// Integer division of the fraction's numerator by its denominator, read in that order;
			// for example, 7200 / 100 = 72.
			return ReadInt32(binaryReader, littleEndian, ref offset) / ReadInt32(binaryReader, littleEndian, ref offset);
		}

		private static short ReadLittleEndianInt16(this BinaryReader binaryReader)
		{
			var bytes = new byte[2];
			for (var i = 0; i < 2; i++)
			{
				// Filling the array from the end reverses the bytes, so on a little-endian host
				// the first byte read becomes the high byte.
				bytes[1 - i] = binaryReader.ReadByte();
			}
			return BitConverter.ToInt16(bytes, 0);
		}

		private static ushort ReadLittleEndianUInt16(this BinaryReader binaryReader)
		{
			var bytes = new byte[2];
			for (var i = 0; i < 2; i++)
			{
				bytes[1 - i] = binaryReader.ReadByte();
			}
			return BitConverter.ToUInt16(bytes, 0);
		}

		private static short ReadBigEndianInt16(this BinaryReader binaryReader)
		{
			var bytes = new byte[2];
			for (var i = 0; i < 2; i++)
			{
				// Bytes keep their read order, so BitConverter interprets them in the host's byte
				// order.
				bytes[i] = binaryReader.ReadByte();
			}
			return BitConverter.ToInt16(bytes, 0);
		}


        private static int ReadBigEndianInt32(this BinaryReader binaryReader)
        {
            var bytes = new byte[4];
            for (var i = 0; i < 4; i++)
            {
                bytes[i] = binaryReader.ReadByte();
            }
            return BitConverter.ToInt32(bytes, 0);
        }

        private static int ReadLittleEndianInt32(this BinaryReader binaryReader)
		{
			var bytes = new byte[4];
			for (var i = 0; i < 4; i++)
			{
				bytes[3 - i] = binaryReader.ReadByte();
			}
			return BitConverter.ToInt32(bytes, 0);
		}
		#endregion

#endregion

		/// <summary>
		/// Converts pixels per metre into dots per inch, while TwipsPerInch and DefaultDpi give the
		/// target unit and the fallback resolution for all decoders.
		/// </summary>
		private const double InchesPerMeter = 39.370078740157;
        private const int TwipsPerInch = 1440;
        private const int DefaultDpi = 96;
    }
}
