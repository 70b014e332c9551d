/*
 * Represents an image embedded directly in a content stream: a parameter dictionary plus the raw,
 * still-encoded bytes that follow it. Most lookups try the full key first and then its
 * abbreviation (W, H, BPC, IM, CS, F, DP, D). FromStream reads the bytes. WriteInlineImage writes
 * the dictionary and bytes back between the begin, data and end tokens. GetImageStreamInfo runs
 * the bytes through the declared filters for decoding. Colour space names resolve to the device
 * spaces, or else through the page resources kept with the image.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    internal class PdfInlineImage : PdfImageBase, IPdfImageResources
    {
        internal readonly EldeRaDocument Document;
        /// <summary>
        /// Page resources used to look up colour space names other than the device spaces. When
        /// this is null, such names resolve to null.
        /// </summary>
        private PageResources res;
        private byte[] imageData;

        private PdfInlineImage(EldeRaDocument doc, PdfDict dict, PageResources res, byte[] image)
            : base(dict)
        {
            this.Document = doc;
            this.res = res;
            this.imageData = image;
        }

        /// <summary>
        /// Returns null, so no standalone copy is produced for merging.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data) => null;

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than requested. If the stream ends
        /// early, the loop stops and the unread tail of imgData stays zero.
        /// </summary>
        internal static PdfInlineImage FromStream(EldeRaDocument doc, PdfDict dict, Stream s, long length, PageResources res)
        {
            var imgData = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = s.Read(imgData, read, (int)length - read);
                if (n <= 0)
                    break;
                read += n;
            }
            return new PdfInlineImage(doc, dict, res, imgData);
        }

        /// <summary>
        /// Writes each dictionary entry on its own line after the begin token. The raw bytes follow
        /// the data token unchanged, then the end token.
        /// </summary>
        internal void WriteInlineImage(ContentWriter sw)
        {
            sw.WriteCRLF();
            sw.WriteSeparator();
            sw.WriteToken(PdfTokens.BeginInlineImage);
            sw.WriteCRLF();

            foreach (var pd in this.m_PdfObject.Dict)
            {
                pd.Key.WriteTo(sw);
                pd.Value.Write(sw);
                sw.WriteCRLF();
            }

            sw.WriteSeparator();
            sw.WriteToken(PdfTokens.InlineImageData);
            sw.WriteDelim();
            sw.Write(imageData);
            // When the last filter in Filter (or F) is a DCT decode filter, a line break is added
            // after the data and before the end token.
            PdfName[] filterNames;
            if (!m_PdfObject.TryGetNameArray(PdfName.Std.Filter, out filterNames, true))
                m_PdfObject.TryGetNameArray(PdfName.Std.F, out filterNames, true);
            if (filterNames != null && filterNames.Length > 0)
            {
                var name = filterNames[filterNames.Length - 1];
                if (StreamDecoder.IsDCTDecodeFilter(name))
                {
                    sw.WriteCRLF();
                }
            }

            sw.WriteSeparator();
            sw.WriteToken(PdfTokens.EndInlineImage);
            sw.WriteCRLF();
        }

        /// <summary>
        /// Any image that is not a PdfInlineImage compares as different.
        /// </summary>
        internal override bool HasSameContent(PdfImageBase otherImage)
        {
            PdfInlineImage img = otherImage as PdfInlineImage;
            if (img == null)
                return false;
            return HasSameContent(img);
        }

        /// <summary>
        /// Equal only when the dictionaries have equal content and the encoded bytes match byte for
        /// byte.
        /// </summary>
        internal bool HasSameContent(PdfInlineImage otherImage)
        {
            return this.m_PdfObject.IsContentEqual(otherImage.m_PdfObject) && BitFlags.BytesEqual(imageData, otherImage.imageData);
        }
        /// <summary>
        /// Two nulls are equal, and a single null is not equal to anything.
        /// </summary>
        internal static bool AreEqual(PdfInlineImage a, PdfInlineImage b)
        {
            if (a == null)
                return b == null;
            if (b == null)
                return false;
            return a.HasSameContent(b);
        }

        internal override GcBitmap RenderBitmap(Color fillColor, Color strokeColor, out bool success)
        {
            // success is always reported as true, whatever CreateBitmap returns.
            success = true;
            return ImageDecoder.CreateBitmap(Document, this, fillColor, strokeColor);
        }

        /// <summary>
        /// Looks up ColorSpace, then CS. A name maps to the gray, RGB or CMYK device space in
        /// either full or abbreviated form; any other name goes to res. A non-name object, such as
        /// an array, is parsed by GroupKind.Parse. Returns null when neither key is present, or for
        /// an unknown name with no resources.
        /// </summary>
        internal global::GrapeCity.Documents.Core.GroupKind ResolveColorSpace()
        {
            IPdfObject csOb;
            if (!m_PdfObject.TryGet(PdfName.Std.ColorSpace, out csOb, true))
                if (!m_PdfObject.TryGet(PdfName.Std.CS, out csOb, true))
                    return null;

            if (csOb is IPdfName csName)
            {
                var name = csName.Name;
                if (name == PdfName.Std.DeviceGray || name == PdfName.Std.G)
                    return global::GrapeCity.Documents.Core.GroupKind.GrayColorSpace;
                if (name == PdfName.Std.DeviceRGB || name == PdfName.Std.RGB)
                    return global::GrapeCity.Documents.Core.GroupKind.RgbColorSpace;
                if (name == PdfName.Std.DeviceCMYK || name == PdfName.Std.CMYK)
                    return global::GrapeCity.Documents.Core.GroupKind.CmykColorSpace;

                if (res != null)
                    return res.GetColorSpace(name);
                return null;
            }
            return PdfResolveHelpers.ResolveWrapperInline<global::GrapeCity.Documents.Core.GroupKind, IPdfObject>(Document, csOb, global::GrapeCity.Documents.Core.GroupKind.Parse);
        }
        public override bool InlineImage => true;
        public int BitsPerComponent
        {
            get
            {
                int bpc;
                if (m_PdfObject.TryGetInt(PdfName.Std.BitsPerComponent, out bpc)
                    || m_PdfObject.TryGetInt(PdfName.Std.BPC, out bpc))
                    return bpc;
                // Without BitsPerComponent or BPC, an image mask gives 1 and any other image gives
                // 0.
                return ImageMask ? 1 : 0;
            }
        }
        public override bool ImageMask
        {
            get
            {
                // ImageMask takes precedence, and IM is read only when ImageMask is absent; the
                // default is false.
                bool mask;
                if (!m_PdfObject.TryGetBool(PdfName.Std.ImageMask, out mask))
                    mask = m_PdfObject.GetBool(PdfName.Std.IM, false);
                return mask;
            }
        }
        /// <summary>
        /// A mask uses its bits per component directly. Otherwise the value is multiplied by the
        /// colour space's ValueCount, e.g. 8 bits and a ValueCount of 3 give 24. Returns 0 when the
        /// colour space cannot be resolved.
        /// </summary>
        public override int BitsPerPixel
        {
            get
            {
                if (ImageMask)
                    return BitsPerComponent;
                var cs = ResolveColorSpace();
                return cs != null ? BitsPerComponent * cs.ValueCount : 0;
            }
        }

        /// <summary>
        /// Width, then W, else 0. Height below follows the same pattern.
        /// </summary>
        public override int Width
        {
            get
            {
                int w;
                if (m_PdfObject.TryGetInt(PdfName.Std.Width, out w))
                    return w;
                if (m_PdfObject.TryGetInt(PdfName.Std.W, out w))
                    return w;
                return 0;
            }
        }

        public override int Height
        {
            get
            {
                int h;
                if (m_PdfObject.TryGetInt(PdfName.Std.Height, out h))
                    return h;
                if (m_PdfObject.TryGetInt(PdfName.Std.H, out h))
                    return h;
                return 0;
            }
        }
        /// <summary>
        /// Both resolutions are always reported as 0.
        /// </summary>
        public override float HorizontalResolution => 0;
        public override float VerticalResolution => 0;

        /// <summary>
        /// Decode, then D, else null.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public float[] GetDecode()
        {
            float[] decode;
            if (m_PdfObject.TryGetFloatArray(PdfName.Std.Decode, out decode))
                return decode;
            if (m_PdfObject.TryGetFloatArray(PdfName.Std.D, out decode))
                return decode;
            return null;
        }

        /// <summary>
        /// Wraps imageData in a MemoryStream. When Filter or F lists filters, ApplyFilter decodes
        /// the stream using DecodeParms or DP and reports the format, parameters and crypt details.
        /// With no filters, the raw stream is returned and those values are null or false.
        /// </summary>
        public override GrapeCity.Documents.Pdf.Spec.PdfStreamInfo GetImageStreamInfo()
        {
            PdfName[] filters;
            if (!m_PdfObject.TryGetNameArray(PdfName.Std.Filter, out filters, true))
                m_PdfObject.TryGetNameArray(PdfName.Std.F, out filters, true);
            IPdfDict[] decodeParms;
            if (!m_PdfObject.TryGetArray(PdfName.Std.DecodeParms, out decodeParms, true))
                m_PdfObject.TryGetArray(PdfName.Std.DP, out decodeParms, true);
            MemoryStream ms = new MemoryStream(imageData);
            Stream stream;
            PdfName format;
            IPdfDict parms;
            bool crypt;
            IPdfDict decryptParms;
            if (filters != null && filters.Length > 0)
                stream = StreamDecoder.ApplyFilter(ms, imageData.Length, filters, decodeParms, out format, out parms, out crypt, out decryptParms);
            else
            {
                stream = ms;
                format = null;
                parms = null;
                crypt = false;
                decryptParms = null;
            }
            // A null result from decoding is passed on as null, after the wrapping stream is
            // disposed.
            if (stream == null)
            {
                ms.Dispose();
                return null;
            }

            // Rewinds so that readers of the PdfStreamInfo start at the first byte. The
            // MemoryStream is disposed only when it is not the stream kept in the result.
            stream.Seek(0, SeekOrigin.Begin);
            var res = new PdfStreamInfo(format, parms, crypt, decryptParms, stream, stream.Length);
            if (stream != ms)
                ms.Dispose();
            return res;
        }
        /// <summary>
        /// Returns null, so no cache key is offered for this image.
        /// </summary>
        public override object GetCacheKey()
        {
            return null;
        }

        /// <summary>
        /// The colour space comes from ResolveColorSpace, while the resources, soft mask and matte
        /// are always null for inline images.
        /// </summary>
        global::GrapeCity.Documents.Core.GroupKind IPdfImageResources.GetColorSpace() => ResolveColorSpace();
        PdfWrapperBase IPdfImageResources.GetRes() => null;

        PdfImage IPdfImageResources.GetSoftMask() => null;
        float[] IPdfImageResources.GetMatte() => null;

    }
}
