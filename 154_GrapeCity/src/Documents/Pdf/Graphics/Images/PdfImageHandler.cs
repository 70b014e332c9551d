/*
 * Turns a drawing image into a PDF image XObject when the document is written. WriteIndirectObject
 * picks a path. A RawImage's encoded data is copied unchanged, and suitable JPEG or JPEG 2000 data
 * is passed through. Otherwise WritePNG or WritePalette unpacks the pixels into RGB and alpha
 * buffers, which are emitted as JPEG or as plain or Flate-filtered samples, with a separate
 * grayscale soft mask when translucency is found. The shared dictionary m_PdfObject keeps Type,
 * Subtype and size from construction and collects the stream keys each write sets, so those keys
 * are cleared first on every write.
 */
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    public class PdfImageHandler : PdfImageObjectBase
    {
        /// <summary>
        /// Owner of this handler; Doc is read through it, so a handler with no collection has a
        /// null Doc.
        /// </summary>
        PdfImageHandlerCollection _collection;
        /// <summary>
        /// Source pixels for every write path; WriteIndirectObject throws if this image has been
        /// disposed.
        /// </summary>
        GrapeCity.Documents.Drawing.IImage _drawingImage;
        /// <summary>
        /// Per-image output format; when null the document's ImageOptions.Format is used instead.
        /// </summary>
        ImageOptions.ImageFormat? _format;
        /// <summary>
        /// Bits per component for sample output: 8 or more selects WritePNG at 8 bits, a smaller
        /// value selects packed output from WritePalette.
        /// </summary>
        int _paletteBPC = 8;

        /// <summary>
        /// Only the fixed keys are set here; color space, bit depth, filters and the soft mask
        /// reference are added during each write.
        /// </summary>
        internal PdfImageHandler(PdfImageHandlerCollection collection, GrapeCity.Documents.Drawing.IImage image)
            : base(new PdfDictObject())
        {
            _collection = collection;
            _drawingImage = image;

            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.XObject);
            m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Image);
            m_PdfObject.Set(PdfName.Std.Width, new PdfNumber(image.Width));
            m_PdfObject.Set(PdfName.Std.Height, new PdfNumber(image.Height));
        }

        /// <summary>
        /// The merged copy points at the same drawing image but is registered in the target
        /// document's handler collection.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new PdfImageHandler(data.Doc.ImageHandlers, _drawingImage);
        }

        private protected override void CopyFromForMerge(PdfWrapperBase copy, MergeDocumentsData data)
        {

        }

        /// <summary>
        /// Splits the bitmap into 3 RGB bytes and 1 alpha byte per pixel, reading each pixel as a
        /// 32-bit value with alpha in the top byte. It returns whether any alpha is below
        /// AlphaThreshold, which later decides whether a soft mask is written.
        /// </summary>
        private unsafe bool WritePNG(GrapeCity.Documents.Drawing.IImage image, ImageOptions o,
            out byte[] rgbBuf, out byte[] maskBuf)
        {
            int nPixels = image.Width * image.Height;

            rgbBuf = new byte[nPixels * 3];
            maskBuf = new byte[nPixels];

            bool hasTranslucent = false;
            uint alphaThreshold = o.AlphaThreshold;
            bool compress = o.CompressColors;

            fixed (byte* prgb = rgbBuf, pmask = maskBuf)
            {
                byte* rgbptr = prgb, maskptr = pmask;

                // When disposeBitmap comes back true the bitmap is a temporary one, released on
                // both exit paths below.
                var bitmap = image.ToGcBitmap(out var disposeBitmap);
                uint* ptr = bitmap.PixelPointer;
                uint* end = ptr + nPixels;

                if (!compress)
                {
                    while (ptr < end)
                    {
                        uint c0 = *ptr++;

                        uint alpha = c0 >> 24;
                        // Only an alpha under the threshold counts as translucent, yet the full
                        // alpha byte is still stored in the mask.
                        hasTranslucent |= alpha < alphaThreshold;
                        *maskptr++ = (byte)alpha;


                        // Fully transparent pixels are written as RGB bytes 255, 255, 255, so
                        // their hidden color does not reach the color data.
                        if (alpha == 0)
                            c0 = 0x00FFFFFF;

                        *rgbptr++ = (byte)(c0 >> 16);
                        *rgbptr++ = (byte)(c0 >> 8);
                        *rgbptr++ = (byte)c0;

                    }
                    if (disposeBitmap)
                        bitmap.Dispose();
                    return hasTranslucent;
                }


                while (ptr < end)
                {
                    uint c0 = *ptr++;

                    uint alpha = c0 >> 24;
                    hasTranslucent |= alpha < alphaThreshold;
                    *maskptr++ = (byte)alpha;

                    uint r = (c0 >> 16) & 0xFF, g = (c0 >> 8) & 0xFF, b = c0 & 0xFF;

                    // CompressColors rounds each channel to a multiple of 5 to make the samples
                    // more repetitive; for example 128 gives (130/5)*5 = 130 and 254 gives
                    // (256/5)*5 = 255, so no result exceeds 255.
                    if (alpha != 0)
                    {
                        r = ((r + 2) / 5) * 5;
                        g = ((g + 2) / 5) * 5;
                        b = ((b + 2) / 5) * 5;
                    }
                    else
                    {
                        r = g = b = 255;
                    }


                    *rgbptr++ = (byte)r;
                    *rgbptr++ = (byte)g;
                    *rgbptr++ = (byte)b;
                }
                if (disposeBitmap)
                    bitmap.Dispose();
            }

            return hasTranslucent;
        }

        /// <summary>
        /// Packs the high bits of each channel into rows of _paletteBPC-bit samples, each row
        /// padded to a whole byte. It builds no mask and so always reports no translucency. Because
        /// Add ORs bits into place, it relies on the new array starting zeroed.
        /// </summary>
        private unsafe bool WritePalette(GrapeCity.Documents.Drawing.IImage image, ImageOptions o,
            out byte[] rgbBuf, out byte[] maskBuf)
        {
            int w = image.Width, h = image.Height;
            int nPixels = w * h;

            BitDepthInfo p;

            p.BitDepth = _paletteBPC;
            // Example: width 5 at 4 bits gives 60 bits, so (60 + 7) / 8 = 8 bytes per row.
            int bitsPerRow = w * 3 * p.BitDepth;
            int bytesPerRow = (bitsPerRow + 7) / 8;
            rgbBuf = new byte[bytesPerRow * h];
            maskBuf = null;


            fixed (byte* prgb = rgbBuf)
            {
                BitWriter u;

                u.Output = prgb;

                var bitmap = image.ToGcBitmap(out var disposeBitmap);
                uint* ptr = bitmap.PixelPointer;

                uint* end = ptr + nPixels;


                // Shifting right keeps the most significant bits; at 4 bits a red of 200 becomes
                // 200 >> 4 = 12.
                int shift = 8 - p.BitDepth;

                for (int i = 0; i < h; i++)
                {
                    BitCursor rgb;
                    // Samples fill each byte from the top bit down, and the cursor holds the shift
                    // for the next sample.
                    rgb.RemainingBits = 8 - p.BitDepth;
                    for (int j = 0; j < w; j++)
                    {
                        uint c0 = *ptr++;

                        byte r = (byte)((c0 >> 16) & 0xFF), g = (byte)((c0 >> 8) & 0xFF), b = (byte)(c0 & 0xFF);

                        Add((byte)(r >> shift), ref p, ref u, ref rgb);
                        Add((byte)(g >> shift), ref p, ref u, ref rgb);
                        Add((byte)(b >> shift), ref p, ref u, ref rgb);
                    }
                    // A partly filled last byte is skipped so the next row starts on a byte
                    // boundary. At width 5 and 4 bits, the fifteenth sample leaves RemainingBits
                    // at 0 rather than 4, so Output moves on.
                    if (rgb.RemainingBits != 8 - p.BitDepth)
                    {
                        u.Output++;
                    }
                }
                if (disposeBitmap)
                    bitmap.Dispose();

            }



            return false;
        }

        /// <summary>
        /// Maps a RawImage format to the PDF filter that decodes it; any other format throws.
        /// </summary>
        private static PdfName GetRawFilter(RawImageFormat format)
        {
            switch (format)
            {
                case RawImageFormat.Jpeg:
                    return PdfName.Std.DCTDecode;
                case RawImageFormat.Jpeg2000:
                    return PdfName.Std.JPXDecode;
                default:
                    throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Writes the soft mask as its own 8-bit DeviceGray image object with the main image's
        /// size, so the one byte per pixel from WritePNG fills it exactly.
        /// </summary>
        private void WriteMask(PdfDocStreamWriter writer, int pdfObjId, byte[] buf)
        {
            writer.BeginObj(pdfObjId, "Mask Image", false);
            writer.BeginDict();

            using (var ms = new System.IO.MemoryStream(buf))
            {
                writer.AddDictEntry(PdfName.Std.Type, PdfName.Std.XObject);
                writer.AddDictEntry(PdfName.Std.Subtype, PdfName.Std.Image);
                writer.AddDictEntry(PdfName.Std.Width, _drawingImage.Width);
                writer.AddDictEntry(PdfName.Std.Height, _drawingImage.Height);
                writer.AddDictEntry(PdfName.Std.ColorSpace, PdfName.Std.DeviceGray);
                writer.AddDictEntry(PdfName.Std.BitsPerComponent, 8);
                writer.EndStream(ms, null, null, true);
            }

            writer.EndObj();
        }

        /// <summary>
        /// Encodes as JPEG at the document's JpegQuality, using the image's own encoder when it
        /// offers one and a temporary bitmap otherwise; the caller owns the returned stream.
        /// </summary>
        private System.IO.MemoryStream GetJpegStream()
        {
            System.IO.MemoryStream jpgStream;

            if (_drawingImage is GrapeCity.Documents.OpenType.IJpegEncodable img)
            {
                jpgStream = img.ToStream(Doc.ImageOptions.JpegQuality);
            }
            else
            {
                var bitmap = _drawingImage.ToGcBitmap(out var disposeBitmap);
                jpgStream = bitmap.ToJpegStream(Doc.ImageOptions.JpegQuality);
                if (disposeBitmap)
                    bitmap.Dispose();
            }
            return jpgStream;
        }

        /// <summary>
        /// Accepts encoded JPEG data for unchanged embedding only when its color space agrees with
        /// the component count in Height2; an unset color space is accepted for 1 or 3 components.
        /// </summary>
        private bool CanFullCopy(GrapeCity.Documents.Drawing.Image.ImageColorInfo jpegInfo)
        {
            if ((jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.Grayscale
                    || jpegInfo.ColorSpace == default(GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace))
                    && jpegInfo.Height2 == 1)
            {
                return true;
            }

            if ((jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.RGB
                    || jpegInfo.ColorSpace == default(GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace))
                    && jpegInfo.Height2 == 3)
            {
                return true;
            }


            if (jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.Ycck && jpegInfo.Height2 == 4)
            {
                return true;
            }


            if (jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.Cmyk && jpegInfo.Height2 == 4)
            {
                return true;
            }


            if ((jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.YCbCr
                    || jpegInfo.ColorSpace == default(GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace))
                   && jpegInfo.Height2 == 3)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes ownership of the stream and disposes it. Height2 picks DeviceGray, DeviceRGB or
        /// DeviceCMYK, and Width2 becomes BitsPerComponent.
        /// </summary>
        private void WriteJpeg(PdfDocStreamWriter writer, System.IO.MemoryStream jpegStream, GrapeCity.Documents.Drawing.Image.ImageColorInfo jpegInfo)
        {
            using (jpegStream)
            {
                writer.BeginObj(ObjID);
                writer.BeginDict();

                switch (jpegInfo.Height2)
                {
                    case 1:
                        m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceGray);
                        break;
                    case 3:
                        m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
                        break;
                    case 4:
                        m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceCMYK);
                        // For YCCK and CMYK data each of the four components gets a Decode range
                        // from 1 to 0, so the samples are read inverted.
                        if (jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.Ycck)
                        {
                            m_PdfObject.SetSilent(PdfName.Std.Decode,
                                new PdfArray(
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0));
                        }
                        else if (jpegInfo.ColorSpace == GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder.JpegColorSpace.Cmyk)
                        {
                            m_PdfObject.SetSilent(PdfName.Std.Decode,
                                new PdfArray(
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0,
                                    PdfNumber.Std.V1,
                                    PdfNumber.Std.V0));
                        }
                        break;
                }

                // These keys are set on the shared dictionary, which is why WriteIndirectObject
                // removes them before the next write.
                m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, new PdfNumber(jpegInfo.Width2));
                writer.AddDictEntriesSkipStreamProps(m_PdfObject);
                writer.EndStream(jpegStream, PdfName.Std.DCTDecode, null, false);

                writer.EndObj();
            }
        }

        /// <summary>
        /// Copies JPEG 2000 data with the JPXDecode filter and only the keys already in the
        /// dictionary; the stream is disposed afterwards.
        /// </summary>
        private void WriteJpeg2000(PdfDocStreamWriter writer, System.IO.MemoryStream j2kStream)
        {
            using (j2kStream)
            {
                writer.BeginObj(ObjID);
                writer.BeginDict();

                writer.AddDictEntriesSkipStreamProps(m_PdfObject);
                writer.EndStream(j2kStream, PdfName.Std.JPXDecode, null, false);

                writer.EndObj();
            }
        }

        /// <summary>
        /// Handlers are written only as indirect objects through WriteIndirectObject, so this path
        /// throws.
        /// </summary>
        internal override void Write(PdfStreamWriterBase writer)
        {
            throw new System.InvalidOperationException();
        }

        internal override void WriteIndirectObject(PdfDocStreamWriter writer)
        {
            if (_drawingImage.Disposed)
                throw new System.InvalidOperationException(Strings.ImageDisposed);

            // Keys left from an earlier write, possibly on another path, would otherwise stay in
            // the dictionary and contradict the new stream.
            m_PdfObject.RemoveSilent(PdfName.Std.ColorSpace);
            m_PdfObject.RemoveSilent(PdfName.Std.BitsPerComponent);
            m_PdfObject.RemoveSilent(PdfName.Std.SMask);
            m_PdfObject.RemoveSilent(PdfName.Std.Filter);
            m_PdfObject.RemoveSilent(PdfName.Std.DecodeParms);
            m_PdfObject.RemoveSilent(PdfName.Std.Decode);
            m_PdfObject.RemoveSilent(PdfName.Std.Length);


            // Encoded raw data is copied without decoding, tagged DeviceRGB at 8 bits and given
            // the filter from GetRawFilter.
            if (_drawingImage is RawImage origRaw)
            {
                writer.BeginObj(ObjID);
                writer.BeginDict();
                
                m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
                m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, PdfNumber.Std.V8);
                writer.AddDictEntriesSkipStreamProps(m_PdfObject);
                using (var ms = new System.IO.MemoryStream(origRaw.Data))
                {
                    writer.EndStream(ms, GetRawFilter(origRaw.Format), null, false);
                }


                writer.EndObj();
                Doc.ReportProgress();
                return;
            }


            // An unset format means automatic choice: JPEG 2000 passthrough, then a choice by
            // translucency and size further down.
            var format = _format.HasValue ? _format.Value : writer.Doc.ImageOptions.Format;

            var jpeg = Image as GrapeCity.Documents.Drawing.Image;
            if (jpeg != null)
            {
                // JPEG data is passed through when CanFullCopy accepts it and the format is
                // automatic or Jpeg; if ToStream returns null, the code falls back to decoding
                // pixels.
                if (jpeg.Encoding == GrapeCity.Documents.Drawing.ImageEncoding.Jpeg && CanFullCopy(jpeg.ColorInfo))
                {
                    if (format == default(ImageOptions.ImageFormat) || format == ImageOptions.ImageFormat.Jpeg)
                    {
                        var jpgStream = jpeg.ToStream();
                        if (jpgStream != null)
                        {
                            WriteJpeg(writer, jpgStream, jpeg.ColorInfo);
                            Doc.ReportProgress();
                            return;
                        }
                    }

                }
                else if (jpeg.Encoding == GrapeCity.Documents.Drawing.ImageEncoding.Jpeg2k && format == default(ImageOptions.ImageFormat))
                {
                    // JPEG 2000 data is passed through only under the automatic format.
                    var j2kStream = jpeg.ToStream();
                    if (j2kStream != null)
                    {
                        WriteJpeg2000(writer, j2kStream);
                        Doc.ReportProgress();
                        return;
                    }
                }
            }

            var o = writer.Doc.ImageOptions;
            bool hasTranslucent;

            byte[] rgbBuf;
            byte[] maskBuf;
            // The pixel buffers are filled before the format is settled, because translucency and
            // the size comparison both depend on them.
            if (_paletteBPC >= 8)
            {
                hasTranslucent = WritePNG(_drawingImage, o, out rgbBuf, out maskBuf);
            }
            else
            {
                hasTranslucent = WritePalette(_drawingImage, o, out rgbBuf, out maskBuf);
            }

            System.IO.MemoryStream jpgStream2 = null;
            byte[] pngStream = null;
            // With the automatic format, translucency forces sample output, since the JPEG path
            // below returns before any mask is written.
            if (format == default(ImageOptions.ImageFormat))
            {
                if (hasTranslucent)
                {
                    format = ImageOptions.ImageFormat.Raw;
                }
            }

            if (format == default(ImageOptions.ImageFormat))
            {
                // Without compression JPEG is chosen directly. Otherwise both encodings are built
                // and the smaller is kept: a 40000-byte JPEG against 25000 bytes from BitFlags.be
                // keeps the latter, which is written with FlateDecode.
                if (Doc.CompressionLevel == System.IO.Compression.CompressionLevel.NoCompression)
                {
                    jpgStream2 = GetJpegStream();
                    format = ImageOptions.ImageFormat.Jpeg;
                }
                else
                {
                    jpgStream2 = GetJpegStream();
                    pngStream = GrapeCity.Documents.OpenType.BitFlags.be(rgbBuf, Doc.CompressionLevel);
                    if (jpgStream2.Length > pngStream.Length)
                    {
                        jpgStream2.Dispose();
                        format = ImageOptions.ImageFormat.Raw;
                    }
                    else
                    {
                        pngStream = null;
                        format = ImageOptions.ImageFormat.Jpeg;
                    }
                }
            }

            // An explicit Jpeg format also lands here, so any alpha is dropped; the JPEG is
            // described with ImageColorInfo.Default.
            if (format == ImageOptions.ImageFormat.Jpeg)
            {
                if (jpgStream2 == null)
                {
                    jpgStream2 = GetJpegStream();
                }
                WriteJpeg(writer, jpgStream2, GrapeCity.Documents.Drawing.Image.ImageColorInfo.Default);
                Doc.ReportProgress();
                return;
            }

            // The mask id is taken before the image object is written because the image dictionary
            // references it as SMask; the mask itself is written after EndObj.
            int maskObjId = -1;
            if (hasTranslucent)
            {
                maskObjId = writer.Doc.ObjectTableValue.n();
            }

            writer.BeginObj(ObjID);
            writer.BeginDict();
            m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
            // Values of 8 and up are written as 8 because WritePNG produces only 8-bit samples.
            m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, new PdfNumber(_paletteBPC >= 8 ? 8 : _paletteBPC));

            writer.AddDictEntriesSkipStreamProps(m_PdfObject);

            if (maskObjId > 0)
            {
                writer.AddDictEntryObjRef(PdfName.Std.SMask, maskObjId);
            }

            // A null pngStream means the plain samples in rgbBuf are written; otherwise the bytes
            // from BitFlags.be go out with the FlateDecode filter.
            if (pngStream == null)
            {
                using (var ms = new System.IO.MemoryStream(rgbBuf))
                {
                    writer.EndStream(ms, null, null, true);
                }
            }
            else
            {
                using (var ms = new System.IO.MemoryStream(pngStream))
                {
                    writer.EndStream(ms, PdfName.Std.FlateDecode, null, false);
                }
            }

            writer.EndObj();

            if (maskObjId > 0)
            {
                WriteMask(writer, maskObjId, maskBuf);
            }
            Doc.ReportProgress();
        }

        /// <summary>
        /// The stroke and fill colors are not used; the source image is returned as a bitmap.
        /// </summary>
        internal override GrapeCity.Documents.Imaging.GcBitmap RenderBitmap(System.Drawing.Color strokeColor, System.Drawing.Color fillColor, out bool disposeBitmap)
        {
            return _drawingImage.ToGcBitmap(out disposeBitmap);
        }

        /// <summary>
        /// Two handlers match when their decoded pixel data is equal. A null bitmap on either side
        /// gives false, and only bitmaps flagged for disposal are released.
        /// </summary>
        internal override bool HasSameContent(PdfImageBase that)
        {
            var other = that as PdfImageHandler;
            if (other == null)
                return false;

            GrapeCity.Documents.Imaging.GcBitmap thisBmp = null;
            GrapeCity.Documents.Imaging.GcBitmap otherBmp = null;
            bool thisDispose = false;
            bool otherDispose = false;

            try
            {
                thisBmp = _drawingImage.ToGcBitmap(out thisDispose);

                if (thisBmp == null)
                    return false;

                otherBmp = other._drawingImage.ToGcBitmap(out otherDispose);
                if (otherBmp == null)
                    return false;

                return thisBmp.PixelDataEquals(otherBmp);
            }
            finally
            {
                if (thisDispose) thisBmp.Dispose();
                if (otherDispose) otherBmp.Dispose();
            }
        }

        /// <summary>
        /// Internal access to _paletteBPC, which chooses between WritePNG and WritePalette.
        /// </summary>
        internal int BitsPerComponent
        {
            get => _paletteBPC;
            set => _paletteBPC = value;
        }

        // image

        public override int BitsPerPixel
        {
            get
            {
                // Known image kinds report their own depth, an opaque GcBitmap gives 24 and any
                // other gives 32, and anything else gives 0.
                switch (_drawingImage)
                {
                    case PdfImageBase img:
                        return img.BitsPerPixel;
                    case GrapeCity.Documents.Imaging.GcBitmap bmp:
                        return bmp.Opaque ? 24 : 32;
                    default:
                        return 0;
                }
            }
        }

        public ImageOptions.ImageFormat? Format
        {
            get => _format;
            set => _format = value;
        }

        // PdfWrapperBase

        public override EldeRaDocument Doc => _collection?.Doc;

        // IImage

        public GrapeCity.Documents.Drawing.IImage Image
        {
            get => _drawingImage;
            internal set => _drawingImage = value;
        }

        public override int Width => _drawingImage.Width;
        public override int Height => _drawingImage.Height;
        public override float HorizontalResolution => _drawingImage.HorizontalResolution;
        public override float VerticalResolution => _drawingImage.VerticalResolution;

        /// <summary>
        /// Always null; the stream is produced only inside WriteIndirectObject.
        /// </summary>
        public override PdfStreamInfo GetImageStreamInfo()
        {
            return null;
        }

        /// <summary>
        /// Shifts val to the cursor position and ORs it into the current byte; when the cursor
        /// drops below zero the writer moves to the next byte and the cursor resets. At 4 bits, the
        /// first sample fills the high half and the second the low half.
        /// </summary>
        private unsafe static void Add(byte val, ref BitDepthInfo depth, ref BitWriter output, ref BitCursor cursor)
        {
            val <<= cursor.RemainingBits;
            *(output.Output) |= val;
            cursor.RemainingBits -= depth.BitDepth;
            if (cursor.RemainingBits < 0)
            {
                output.Output++;
                cursor.RemainingBits = 8 - depth.BitDepth;
            }
        }

        /// <summary>
        /// These small structs are passed by ref so that Add can advance the caller's output
        /// pointer and bit cursor.
        /// </summary>
        private struct BitDepthInfo
        {
            public int BitDepth;
        }

        private unsafe struct BitWriter
        {
            public byte* Output;
        }

        private struct BitCursor
        {
            public int RemainingBits;
        }
    }
}
