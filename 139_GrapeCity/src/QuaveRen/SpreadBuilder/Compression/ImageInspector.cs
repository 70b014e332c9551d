namespace GrapeCity.QuaveRen.SpreadBuilder.Compression {
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System;

    /// <summary>
    /// Provides utility methods for figuring out DPI stuff
    /// </summary>
    internal static class ImageInspector {
        /// <summary>
        /// Pixels per meter divided by this gives pixels per inch, so 3780 px/m becomes 96 dpi.
        /// </summary>
        const Double InchesPerMeter = 39.370078740157; // 100 / 2.54
        /// <summary>
        /// A twip is 1/20 of a point, which makes 1440 per inch, so 96 pixels at 96 dpi come to
        /// 1440 twips.
        /// </summary>
        const Int32 TwipsPerInch = 1440;
        /// <summary>
        /// Used whenever a header gives no resolution, or gives one that cannot be used.
        /// </summary>
        const Int32 DefaultDpi = 96;

        #region Image format helper fields
        private const String MimeBitmap = "image/bmp";
        private const String MimeGif = "image/gif";
        private const String MimePng = "image/png";
        private const String MimeJpeg = "image/jpeg";
        private const String MimeTiff = "image/tiff";
        private const String MimeWmf = "image/wmf";
        private const String MimeEmf = "image/emf";
        private const String MimeSvg = "image/svg+xml";
        /// <summary>
        /// The longest marker in ImageFormatInfoStore is 8 bytes long, so ReadHeader never reads
        /// more than this many bytes before it gives up.
        /// </summary>
        private const int MaxHeaderLength = 8;
        #endregion

        /// <summary>
        /// Gets the MIME type for an image.
        /// </summary>
        /// <param name="imageData">The image data.</param>
        /// <returns>
        /// Returns string.Empty if the MIME type is undetermined. The size of the passed-in arrays only needs to be as big as MaxHeaderLength(8) to cover all the supported image types.
        /// </returns>
        public static String GetMimeType(byte[] imageData) {
            // The first matching entry wins, so the order of ImageFormatInfoStore decides which
            // type is reported when markers overlap.
            foreach (var info in ImageFormatInfoStore) {
                // Matches reads one byte of imageData for each marker byte, so an array shorter
                // than a marker it is checked against throws instead of returning String.Empty.
                if (imageData.Matches(info.Marker)) {
                    return info.MIMEType;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the header of an image and determines its format.
        /// </summary>
        /// <param name="stream">The image stream.</param>
        /// <returns>The format info, or null if the format is unknown.</returns>
        private static ImageFormatInfo ReadHeader(BinaryReader stream) {
            // The marker is tested after each byte, so a format is chosen as soon as its full
            // marker has been read, and the reader stops right after it.
            var marker = new byte[MaxHeaderLength];
            for (var i = 0; i < MaxHeaderLength; i++) {
                var b = stream.ReadByte();
                marker[i] = b;

                foreach (var info in ImageFormatInfoStore) {
                    // Only markers exactly i + 1 bytes long are tested at this step, so a short
                    // marker never matches before it has been read in full, and the stream is left
                    // just past it.
                    if (i + 1 != info.Marker.Length) {
                        continue;
                    }
                    if (marker.Matches(info.Marker)) {
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// If this is a JPEG image, gets the exif orientation. This is useful if the image has been rotated and the image height/width should be swapped.
        /// </summary>
        /// <param name="stream">The image stream.</param>
        /// <returns></returns>
        public static JpegExifOrientation? GetExifOrientation(Stream stream) {
            // The last argument keeps the caller's stream open after the reader is disposed.
            using (var reader = new BinaryReader(stream, System.Text.Encoding.Default, true)) {
                var format = ReadHeader(reader);
                // A resource string is compared here, so detection depends on it being the same
                // text the JPEG entry in ImageFormatInfoStore uses.
                if (format?.MIMEType != ResourceStrings.GetString(12267)) {
                    return null;
                }
                // The whole JPEG is walked to find the orientation, so this costs as much as
                // reading the dimensions.
                return ReadJpegFormat(reader).EXIFOrientation;
            }
        }

        /// <summary>
        /// Given an image's data, determines its dimensions in twips.
        /// </summary>
        /// <param name="image">A stream containing the image data.</param>
        /// <returns></returns>
        public static SizeF GetDimensions(Stream image) {
            using (var reader = new BinaryReader(image, System.Text.Encoding.Default, true)) {
                return GetDimensions(reader);
            }
        }

        private static SizeF GetDimensions(BinaryReader reader) {
            var format = ReadHeader(reader);
            // Formats that are recognised but have no decoder, such as TIFF, WMF, EMF and SVG,
            // throw instead of returning a size.
            if (format == null || format.Decoder == null) {
                throw new NotSupportedException();
            }
            return format.Decoder(reader).ToSizeF();
        }

        private static ImageSize ReadBMPFormat(BinaryReader stream) {
            // The 2-byte marker has already been read, so this skips the rest of the file header
            // and the info header size and lands on biWidth.
            stream.ReadBytes(16);
            double width = stream.ReadInt32(); // Width
            double height = Math.Abs((double)stream.ReadInt32()); // Height
            // Skips planes, bit count, compression and image size so the next read is the
            // horizontal resolution.
            stream.ReadBytes(12);

            var dpiX = stream.ReadInt32();	// biXPelsPerMeter
            var dpiY = stream.ReadInt32();	// biYPelsPerMeter
            // Zero means no resolution was stored. 2835 px/m rounds to 72 dpi, and 3780 px/m
            // rounds to 96 dpi.
            var horizontalDpi = (int)(dpiX == 0 ? DefaultDpi : Math.Round(dpiX / InchesPerMeter, MidpointRounding.AwayFromZero));
            var verticalDpi = (int)(dpiY == 0 ? DefaultDpi : Math.Round(dpiY / InchesPerMeter, MidpointRounding.AwayFromZero));
            // For example, 200 pixels at 96 dpi give 200 * 1440 / 96 = 3000 twips.
            width = width * TwipsPerInch / horizontalDpi;
            height = height * TwipsPerInch / verticalDpi;
            return new ImageSize((float)width, (float)height);
        }

        private static ImageSize ReadGIFFormat(BinaryReader stream) {
            // The 6-byte signature is already read, so these are the logical screen width and
            // height. GIF stores no resolution, so 96 dpi is assumed.
            var width = stream.ReadInt16() * TwipsPerInch / DefaultDpi;
            var height = stream.ReadInt16() * TwipsPerInch / DefaultDpi;
            return new ImageSize(width, height);
        }

        private static ImageSize ReadPNGFormat(BinaryReader stream) {
            // After the 8-byte signature, the first chunk is IHDR, and its length is read
            // big-endian.
            var chunkLength = ReadBigInt32(stream);
            // Rejects a chunk length that runs past the end of the stream before any of it is
            // skipped.
            if (chunkLength > stream.BaseStream.Length - stream.BaseStream.Position) {
                throw new InvalidDataException();
            }
            stream.ReadBytes(4); // IHDR
            double width = ReadBigInt32(stream);
            double height = ReadBigInt32(stream);
            // Skips what is left of IHDR after width and height. The 4-byte CRC is read as the
            // first part of the next length read below.
            stream.ReadBytes(chunkLength - 4);
            // Walks chunk by chunk until pHYs is found. If no pHYs chunk exists, 96 dpi is used.
            while (stream.BaseStream.Position < stream.BaseStream.Length) {
                chunkLength = ReadBigInt32(stream);
                if (chunkLength > stream.BaseStream.Length - stream.BaseStream.Position) {
                    throw new InvalidDataException();
                }
                // This is the chunk type read as a big-endian integer. Any chunk whose type is not
                // the one tested is skipped with its data and CRC.
                if (ReadBigInt32(stream) == 1883789683) { // pHYs
                    int xppu = ReadBigInt32(stream); // Horizontal resolution
                    int yppu = ReadBigInt32(stream); // Vertical resolution
                    byte unit = stream.ReadByte(); // Unit specifier
                    // Any unit value other than 0 or 1 leaves width and height in pixels.
                    switch (unit) {
                        case 0: // The unit is unknown
                            // With an unknown unit only the aspect ratio is known. The width is
                            // stretched by it and both sides use 96 dpi, so xppu = 2 and yppu = 1
                            // doubles the width.
                            float scale = (float)xppu / yppu;
                            width = width * scale * TwipsPerInch / DefaultDpi;
                            height = height * TwipsPerInch / DefaultDpi;
                            break;
                        case 1: // The unit is the per meter
                            // 3780 px/m rounds to 96 dpi. A zero resolution gives a division by
                            // zero and an infinite size.
                            height = height * TwipsPerInch / Math.Round(yppu / InchesPerMeter, MidpointRounding.AwayFromZero);
                            width = width * TwipsPerInch / Math.Round(xppu / InchesPerMeter, MidpointRounding.AwayFromZero);
                            break;
                    }
                    return new ImageSize((float)width, (float)height);
                }
                stream.ReadBytes(chunkLength + 4); // Chunk data and CRC
            }
            height = height * TwipsPerInch / DefaultDpi;
            width = width * TwipsPerInch / DefaultDpi;
            return new ImageSize((float)width, (float)height);
        }

        /// <summary>
        /// The reader must be positioned just after the 0xFF 0xD8 start marker. Each segment is a
        /// 0xFF byte, a marker byte and a big-endian length that counts itself.
        /// </summary>
        private static ImageSize ReadJpegFormat(BinaryReader p_imgStream) {
            // Reads the resolution from the JFIF or EXIF header and the size from the SOF header.
            float width = 0;
            float height = 0;
            int dpiX = DefaultDpi;
            int dpiY = DefaultDpi;
            int density = 0;
            bool foundResolution = false;
            bool foundSize = false;
            JpegExifOrientation? exifOrientation = null;
            // The loop stops at the first byte that is not 0xFF, for example compressed image
            // data.
            while (p_imgStream.ReadByte() == 0xFF) {
                var marker = p_imgStream.ReadByte();
                var chunkLength = ReadBigUInt16(p_imgStream);
                // JFIF Header
                if (!foundResolution && marker == 0xE0) {
                    // Skips the "JFIF\0" identifier.
                    p_imgStream.ReadBytes(5);
                    p_imgStream.ReadByte(); // versionMajor
                    p_imgStream.ReadByte(); // versionMinor
                    density = p_imgStream.ReadByte();
                    dpiX = ReadBigUInt16(p_imgStream); // X density
                    dpiY = ReadBigUInt16(p_imgStream); // Y density
                    // The length covers itself (2), the identifier (5), version (2), units (1) and
                    // densities (4), which makes 14 bytes already consumed.
                    p_imgStream.ReadBytes(chunkLength - 14);
                    // A zero density does not count as found, so a later EXIF segment can still
                    // provide the resolution.
                    foundResolution = dpiX > 0 && dpiY > 0;
                } else if (marker == 0xE1) {
                    // EXIF header
                    int readLength = 0;
                    // Skips the "Exif\0\0" header so that readLength counts from the start of the
                    // TIFF header, which is where IFD offsets are measured from.
                    p_imgStream.ReadBytes(6);
                    var exif = ReadExif(p_imgStream, ref readLength);
                    if (exif != null) {
                        // A resolution from JFIF, or from an earlier EXIF segment, takes priority
                        // over this one.
                        if (!foundResolution) {
                            if (exif.XDensity.HasValue) {
                                dpiX = exif.XDensity.Value;
                            }
                            if (exif.YDensity.HasValue) {
                                dpiY = exif.YDensity.Value;
                            }
                            if (exif.Units.HasValue) {
                                density = exif.Units.Value;
                            }
                            foundResolution = true;
                        }
                        if (exif.Orientation.HasValue) {
                            exifOrientation = (JpegExifOrientation)exif.Orientation.Value;
                        }
                    }
                    // Skips the rest of the segment. This only works if ReadExif added every byte
                    // it read to readLength.
                    p_imgStream.ReadBytes(chunkLength - 2 - 6 - readLength);
                } else {
                    // SOF header
                    if (!foundSize && (
                        marker == 0xC0 ||
                        marker == 0xC1 ||
                        marker == 0xC2 ||
                        marker == 0xC3 ||
                        marker == 0xC5 ||
                        marker == 0xC6 ||
                        marker == 0xC7 ||
                        marker == 0xC9 ||
                        marker == 0xCA ||
                        marker == 0xCB ||
                        marker == 0xCD ||
                        marker == 0xCE ||
                        marker == 0xCF
                        )) {
                        p_imgStream.ReadByte(); // Sample Precision
                        height = ReadBigUInt16(p_imgStream); // Image Height
                        width = ReadBigUInt16(p_imgStream); // Image Width
                        p_imgStream.ReadBytes(chunkLength - 7);
                        foundSize = true;
                        // The loop goes on after the size is read, so a resolution or orientation
                        // that follows can still be collected.
                        continue;
                    }
                    // Stops at the first non-SOF segment once both size and resolution are known.
                    // An orientation stored after that point is never seen.
                    if (foundSize && foundResolution) {
                        break;
                    }
                    p_imgStream.ReadBytes(chunkLength - 2);
                }
            }

            if (!foundSize) {
                return ImageSize.Empty; // There is no size information in this JPEG.
            }

            // JFIF units: 0 means no unit (aspect ratio only), 1 means dots per inch, 2 means dots
            // per centimetre. EXIF units are shifted down by one to match.
            switch (density) {
                case 0:
                    height = height * TwipsPerInch / DefaultDpi;
                    width = width * TwipsPerInch / DefaultDpi;
                    break;
                case 1:
                    height = height * TwipsPerInch / dpiY;
                    width = width * TwipsPerInch / dpiX;
                    break;
                case 2:
                    // PerMeterToPerInch multiplies by about 2.54, so 38 dots/cm becomes about 96.5
                    // dpi.
                    height = (float)(height * TwipsPerInch / PerMeterToPerInch(dpiY));
                    width = (float)(width * TwipsPerInch / PerMeterToPerInch(dpiX));
                    break;
                default:
                    // Any unit value other than 0, 1 or 2 throws.
                    throw new ArgumentException();
            }

            if (!exifOrientation.HasValue) {
                return new ImageSize(width, height);
            }
            // EXIF orientations 5 to 8 turn the picture by a quarter, so the printed width and
            // height are swapped.
            switch (exifOrientation.Value) {
                case JpegExifOrientation.Rotated90:
                case JpegExifOrientation.Rotated90Mirrored:
                case JpegExifOrientation.Rotated270:
                case JpegExifOrientation.Rotated270Mirrored:
                    {
                        var t = height;
                        height = width;
                        width = t;
                        break;
                    }
            }
            return new ImageSize(width, height, exifOrientation);
        }

        /// <summary>
        /// Reads the EXIF data of a JPEG APP1 segment.
        /// </summary>
        private static ExifData ReadExif(BinaryReader p_imgStream, ref int readLength) {
            // "MM" marks big-endian TIFF data. Anything else, usually "II", is read as
            // little-endian.
            var isBigEndian = ReadBigInt16(p_imgStream) == 0x4D4D;
            readLength += 2;
            var magickNumber = ReadInt16(p_imgStream, isBigEndian, ref readLength);
            const int TiffMagicNumber = 42;
            if (magickNumber != TiffMagicNumber) {
                return null;
            }
            int offset = ReadInt32(p_imgStream, isBigEndian, ref readLength); // Where IFD start.
            // Only checks the offset against the whole stream length, not against the length of
            // the segment.
            if (offset > p_imgStream.BaseStream.Length) {
                return null;
            }
            // The offset is counted from the TIFF header, so subtracting readLength skips only the
            // bytes not yet consumed.
            ReadBytes(p_imgStream, offset - readLength, ref readLength); // Read out till IFD becomes available.

            var count = ReadInt16(p_imgStream, isBigEndian, ref readLength); // The number of an IFD Entry

            int? XDensity = null;
            int? YDensity = null;
            int? Units = null;
            int? Orientation = null;

            for (var i = 0; i < count; i++) {
                // Stops early once all four tags have been seen, leaving the other entries unread.
                // The caller skips them using readLength.
                if (XDensity.HasValue && YDensity.HasValue && Units.HasValue && Orientation.HasValue) {
                    break;
                }
                switch (ReadInt16(p_imgStream, isBigEndian, ref readLength)) {
                    case 0x011A: // IFD Tag = XResolution
                        ReadInt16(p_imgStream, isBigEndian, ref readLength); // Data Type
                        ReadInt32(p_imgStream, isBigEndian, ref readLength); // Count
                        // For XResolution this is the offset to the RATIONAL value, not the value
                        // itself. It is resolved later by ConvertToDpi.
                        XDensity = ReadInt32(p_imgStream, isBigEndian, ref readLength);
                        continue;
                    case 0x011B: // IFD Tag = YResolution
                        ReadInt16(p_imgStream, isBigEndian, ref readLength); // Data Type
                        ReadInt32(p_imgStream, isBigEndian, ref readLength); // Count
                        YDensity = ReadInt32(p_imgStream, isBigEndian, ref readLength);
                        continue;
                    case 0x0128: // IFD Tag = ResolutionUnit
                        ReadInt16(p_imgStream, isBigEndian, ref readLength); // Data Type
                        ReadInt32(p_imgStream, isBigEndian, ref readLength); // Count
                        // EXIF unit 1 (none), 2 (inch) and 3 (cm) are shifted down to the JFIF
                        // values 0, 1 and 2.
                        Units = ReadInt16(p_imgStream, isBigEndian, ref readLength) - 1; // 1 -> 0, 2 -> 1, 3 -> 2
                        // A SHORT value fills only half of the 4-byte value field, so the padding
                        // is skipped here.
                        ReadBytes(p_imgStream, 2, ref readLength);
                        continue;
                    case 0x0112: // IFD Tag = Orientation
                        ReadInt16(p_imgStream, isBigEndian, ref readLength); // Data Type
                        ReadInt32(p_imgStream, isBigEndian, ref readLength); // Count
                        Orientation = ReadInt16(p_imgStream, isBigEndian, ref readLength);
                        ReadBytes(p_imgStream, 2, ref readLength);
                        continue;
                    default:
                        // Each IFD entry is 12 bytes long and the 2-byte tag has already been
                        // read.
                        ReadBytes(p_imgStream, 2 + 4 + 4, ref readLength); // Data Type, Count, Data Value/Offset
                        continue;
                }
            }

            var exif = new ExifData {
                Orientation = Orientation
            };
            if (!XDensity.HasValue || !YDensity.HasValue || !Units.HasValue) {
                return exif;
            }
            exif.Units = Units;
            // ConvertToDpi can only move forward, so the rational stored at the lower offset has
            // to be read first.
            var xBeforeY = XDensity.Value < YDensity.Value;

            var width = ConvertToDpi(p_imgStream, xBeforeY ? XDensity.Value : YDensity.Value, ref readLength, isBigEndian);
            var height = ConvertToDpi(p_imgStream, xBeforeY ? YDensity.Value : XDensity.Value, ref readLength, isBigEndian);

            // Maps each value back to its axis, because the reads above are done in offset order
            // rather than in X, Y order.
            exif.XDensity = xBeforeY ? width : height;
            exif.YDensity = xBeforeY ? height : width;

            return exif;
        }

        /// <summary>
        /// Seeks forward to a TIFF-relative offset and reads a numerator and a denominator. For
        /// example, 72/1 gives 72.
        /// </summary>
        private static int ConvertToDpi(this BinaryReader reader, int offset, ref int readLength, bool isBigEndian) {
            int skip = offset - readLength;
            // An offset that lies behind the current position, or beyond the stream, cannot be
            // reached by reading forward, so 96 dpi is returned.
            if (offset > reader.BaseStream.Length || skip < 0) {
                return DefaultDpi;
            }
            ReadBytes(reader, skip, ref readLength);

            // Integer division truncates, so 300/4 gives 75. A zero denominator throws.
            return ReadInt32(reader, isBigEndian, ref readLength) / ReadInt32(reader, isBigEndian, ref readLength);
        }

        /// <summary>
        /// Determines whether an input matches the given marker.
        /// </summary>
        /// <param name="source">The array to check.</param>
        /// <param name="marker">The marker.</param>
        /// <returns>
        ///   <c>true</c> if the image data matches the given marker; otherwise, <c>false</c>.
        /// </returns>
        private static Boolean Matches(this Byte[] source, Byte[] marker) {
            for (var i = 0; i < marker.Length; i++) {
                if (source[i] == marker[i]) {
                    continue;
                }
                return false;
            }
            return true;
        }
        #region BinaryReader Extensions

        private static Int16 ReadInt16(this BinaryReader reader, Boolean isBigEndian) {
            return isBigEndian
                ? reader.ReadBigInt16()
                : BitConverter.ToInt16(reader.ReadBytes(2), 0);
        }

        private static Int16 ReadInt16(this BinaryReader reader, Boolean isBigEndian, ref Int32 readLength) {
            readLength += 2;
            return reader.ReadInt16(isBigEndian);
        }

        private static Int32 ReadInt32(this BinaryReader reader, Boolean isBigEndian) {
            return isBigEndian
                ? reader.ReadBigInt32()
                : BitConverter.ToInt32(reader.ReadBytes(4), 0);
        }

        private static Int32 ReadInt32(this BinaryReader reader, Boolean isBigEndian, ref Int32 readLength) {
            readLength += 4;
            return reader.ReadInt32(isBigEndian);
        }

        private static Byte[] ReadBytes(this BinaryReader reader, int count, ref Int32 readLength) {
            readLength += count;
            return reader.ReadBytes(count);
        }

        /// <summary>
        /// Reads the bytes from the stream in big-endian order and converts them to an int16.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static Int16 ReadBigInt16(this BinaryReader reader) {
            var bytes = new Byte[sizeof(Int16)];
            for (int i = 0; i < sizeof(Int16); i++) {
                // Fills the array back to front, which assumes BitConverter is little-endian.
                bytes[sizeof(Int16) - 1 - i] = reader.ReadByte();
            }
            return BitConverter.ToInt16(bytes, 0);
        }

        /// <summary>
        /// Reads the bytes from the stream in big-endian order and converts them to an uint16.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static UInt16 ReadBigUInt16(this BinaryReader reader) {
            var bytes = new Byte[sizeof(UInt16)];
            for (int i = 0; i < sizeof(UInt16); i++) {
                bytes[sizeof(UInt16) - 1 - i] = reader.ReadByte();
            }
            return BitConverter.ToUInt16(bytes, 0);
        }

        /// <summary>
        /// Reads the bytes from the stream in big-endian order and converts them to an int32.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static Int32 ReadBigInt32(this BinaryReader reader) {
            var bytes = new Byte[sizeof(Int32)];
            for (int i = 0; i < sizeof(Int32); i++) {
                bytes[sizeof(Int32) - 1 - i] = reader.ReadByte();
            }
            return BitConverter.ToInt32(bytes, 0);
        }
        #endregion
        #region Data Structs
        private readonly struct ImageSize {
            public float Width { get; }

            public float Height { get; }

            public JpegExifOrientation? EXIFOrientation { get; }

            public ImageSize(float width, float height, JpegExifOrientation? exifOrientation = null) {
                Width = width;
                Height = height;
                EXIFOrientation = exifOrientation;
            }

            public SizeF ToSizeF() {
                return new SizeF(Width, Height);
            }

            /// <summary>
            /// Represents an empty ImageSize.
            /// </summary>
            public static readonly ImageSize Empty = new ImageSize(0, 0);
        }
        #endregion

        /// <summary>
        /// Encapsulates an image format's metadata.
        /// </summary>
        private class ImageFormatInfo {
            /// <summary>
            /// Gets the marker.
            /// </summary>
            /// <value>The marker.</value>
            public byte[] Marker { get; private set; }
            /// <summary>
            /// Gets the MIME type.
            /// </summary>
            /// <value>The MIME type.</value>
            public string MIMEType { get; private set; }
            /// <summary>
            /// Gets the image size determiner.
            /// </summary>
            /// <value>The image size determiner.</value>
            public Func<BinaryReader, ImageSize> Decoder { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="ImageFormatInfo" /> class.
            /// </summary>
            /// <param name="marker">The header for the given format.</param>
            /// <param name="mimeType">The MIME type.</param>
            /// <param name="decoder">The image size determiner.</param>
            public ImageFormatInfo(byte[] marker, string mimeType, Func<BinaryReader, ImageSize> decoder) {
                Marker = marker;
                MIMEType = mimeType;
                Decoder = decoder;
            }
        }

        /// <summary>
        /// Publically exposed orientation info for when converting a JPEG image.
        /// </summary>
        public enum JpegExifOrientation {
            Normal = 1,
            Mirrored = 2,
            Rotated180 = 3,
            Rotated180Mirrored = 4,
            Rotated90 = 5,
            Rotated90Mirrored = 6,
            Rotated270 = 7,
            Rotated270Mirrored = 8,
        }

        private class ExifData {
            public int? XDensity;
            public int? YDensity;
            public int? Units;
            public int? Orientation;
        }
        /// <summary>
        /// BMP, GIF, PNG and JPEG have decoders. The other formats are only identified, and
        /// GetDimensions throws for them.
        /// </summary>
        private static readonly IList<ImageFormatInfo> ImageFormatInfoStore = new List<ImageFormatInfo> {
            new ImageFormatInfo(new byte[] { 0x42, 0x4D }, ResourceStrings.GetString(12222), ReadBMPFormat),
            new ImageFormatInfo(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x37, 0x61 }, ResourceStrings.GetString(12177), ReadGIFFormat),
            new ImageFormatInfo(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }, ResourceStrings.GetString(12177), ReadGIFFormat),
            new ImageFormatInfo(new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10 }, ResourceStrings.GetString(11374), ReadPNGFormat),
            new ImageFormatInfo(new byte[] { 0xFF, 0xD8 }, ResourceStrings.GetString(11380), ReadJpegFormat),

            // These formats are not decoded, but their MIME type can still be determined
            new ImageFormatInfo(new byte[] { 0x49, 0x49, 0x2A, 0x00 }, ResourceStrings.GetString(11331), null),
            new ImageFormatInfo(new byte[] { 0x01, 0x00, 0x09, 0x00 }, ResourceStrings.GetString(11342), null),
            new ImageFormatInfo(new byte[] { 0x02, 0x00, 0x09, 0x00 }, ResourceStrings.GetString(11342), null),
            new ImageFormatInfo(new byte[] { 0xD7, 0xCD, 0xC6, 0x9A }, ResourceStrings.GetString(11342), null),
            new ImageFormatInfo(new byte[] { 0x01, 0x00, 0x00, 0x00 }, ResourceStrings.GetString(11348), null),

            new ImageFormatInfo(new byte[] { 0x3C, 0x3F, 0x78, 0x6D, 0x6C }, ResourceStrings.GetString(11298), null), // "<?xml"
            new ImageFormatInfo(new byte[] { 0x3C, 0x73, 0x76, 0x67 }, ResourceStrings.GetString(11298), null), // "<svg"
        };

        /// <summary>
        /// Dots per centimetre to dots per inch. Despite the name, the factor is 2.54, not 39.37.
        /// </summary>
        internal static double PerMeterToPerInch(int value) => value / 0.39370078740157;
    }
}
