/*
 * Wraps a PDF image stream or dictionary whose Subtype is Image or Alpha, and reads its size, bit
 * depth, mask flag, colour space, soft mask, Matte and Decode entries from the underlying object
 * on each access. CreateWrapper and CreateImage act as resolver callbacks for
 * PdfResolveHelpers.GetDictWrapperInline, turning the Mask and SMask entries into wrappers. A Mask
 * array becomes a ColorKeyMask, and a Mask or SMask stream becomes another PdfImage. Rendering is
 * handed to ImageDecoder.CreateBitmap with this wrapper, and the IPdfImageResources members
 * forward to the same mask and colour space lookups.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    internal class PdfImage : PdfImageObjectBase, IPdfImageResources
    {
        /// <summary>
        /// Owning document, also returned by Doc; GetColorSpace passes this field while the other
        /// lookups pass Doc, which yields the same object.
        /// </summary>
        internal readonly EldeRaDocument Document;
        internal PdfImage(EldeRaDocument doc, IPdfDict obj)
            : base(obj)
        {
            Document = doc;
        }
        
        /// <summary>
        /// Resolver for the Mask entry: an array gives a ColorKeyMask, a stream whose Subtype is
        /// Image or Alpha gives a PdfImage, and anything else, including a stream with no Subtype,
        /// gives null.
        /// </summary>
        internal static PdfWrapperBase CreateWrapper(EldeRaDocument doc, IPdfObject obj)
        {
            IPdfArray pdfArray = obj as IPdfArray;
            if (pdfArray != null)
            {
                return new ColorKeyMask(pdfArray);
            }
            PdfStreamObjectBase pdfStreamObjectBase = obj as PdfStreamObjectBase;
            if (pdfStreamObjectBase != null && pdfStreamObjectBase.TryGet(PdfName.Std.Subtype, 
                out PdfName result))
            {
                if (result == PdfName.Std.Image ||
                    result == PdfName.Std.Alpha)
                {
                    return new PdfImage(doc, pdfStreamObjectBase);
                }
            }
            return null;
        }

        /// <summary>
        /// Resolver for SMask; unlike CreateWrapper it accepts only streams, and it returns null
        /// when Subtype is missing or is neither Image nor Alpha.
        /// </summary>
        internal static PdfImage CreateImage(EldeRaDocument doc, PdfStreamObjectBase stream)
        {
            if (stream.TryGet(PdfName.Std.Subtype, out PdfName result))
            {
                if (result == PdfName.Std.Image ||
                    result == PdfName.Std.Alpha)
                {
                    return new PdfImage(doc, stream);
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the stream without checking Subtype, so the caller must already know it is an
        /// image.
        /// </summary>
        internal static PdfImage FromStream(EldeRaDocument doc, PdfStreamObjectBase stream)
        {
            return new PdfImage(doc, stream);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
        {
            return new PdfImage(data.Doc, null);
        }

        internal override GcBitmap RenderBitmap(Color currentUnmaskedColor, Color maskedColor, out bool disposeAfterUse)
        {
            // Reported as true so that callers such as GetNativeImage return the decoded bitmap
            // directly instead of cloning it, and dispose it after use.
            disposeAfterUse = true;
            return ImageDecoder.CreateBitmap(Doc, this, currentUnmaskedColor, maskedColor);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal PdfWrapperBase GetMaskWrapper()
        {
            return PdfResolveHelpers.GetDictWrapperInline<PdfWrapperBase, IPdfObject>(
                m_PdfObject, PdfName.Std.Mask, Doc, CreateWrapper);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal global::GrapeCity.Documents.Core.GroupKind GetColorSpace()
        {
            return PdfResolveHelpers.GetDictWrapperInline<global::GrapeCity.Documents.Core.GroupKind, IPdfObject>(
                m_PdfObject, PdfName.Std.ColorSpace, Document, global::GrapeCity.Documents.Core.GroupKind.Parse);
        }

        internal override bool HasSameContent(PdfImageBase other)
        {
            PdfImage pdfImage = other as PdfImage;
            if (pdfImage == null)
            {
                return false;
            }
            // Two images match when IPdfDictExt.IsContentEqual finds their dictionaries equal; an
            // object that is not a PdfImage never matches.
            return IPdfDictExt.IsContentEqual(m_PdfObject.Dict, pdfImage.m_PdfObject.Dict);
        }

        #region IPdfImage Impl
        
        public override EldeRaDocument Doc
        {
            get
            {
                return Document;
            }
        }
        
        public int BitsPerComponent
        {
            get
            {
                // A missing BitsPerComponent entry reads as 0, which makes BitsPerPixel 0 as well.
                return m_PdfObject.GetInt(
                    PdfName.Std.BitsPerComponent, 0);
            }
        }
        
        public override int BitsPerPixel
        {
            get
            {
                // For an image mask the colour space is not consulted, so the depth equals
                // BitsPerComponent alone.
                if (ImageMask)
                {
                    return BitsPerComponent;
                }
                global::GrapeCity.Documents.Core.GroupKind cs = GetColorSpace();
                if (cs == null)
                {
                    return 0;
                }
                // Depth is BitsPerComponent times the colour space object's bk value; for example,
                // 8 bits with a bk of 3 gives 24. When the ColorSpace lookup returns null, the
                // result is 0 instead.
                return BitsPerComponent * cs.bk;
            }
        }
        
        public override bool ImageMask
        {
            get
            {
                return m_PdfObject.GetBool(
                    PdfName.Std.ImageMask, false);
            }
        }
        
        public override int Width
        {
            get
            {
                // Width and Height both read as 0 when their entry is missing.
                return m_PdfObject.GetInt(PdfName.Std.Width, 0);
            }
        }
        
        public override int Height
        {
            get
            {
                return m_PdfObject.GetInt(PdfName.Std.Height, 0);
            }
        }
        
        // EldeRaDocument does not support loading image resolution information.
        // This could probably be read from the image data DPI, but the
        // PDF spec does say PDF images are resolution independent.
        public override float HorizontalResolution
        {
            get { return 0; }
        }
        
        public override float VerticalResolution
        {
            get { return 0; }
        }
        
        public PdfImage GetSoftMask()
        {
            return PdfResolveHelpers.GetDictWrapperInline<PdfImage, PdfStreamObjectBase>(m_PdfObject, PdfName.Std.SMask, 
                Doc, CreateImage);
        }
        
        [System.ComponentModel.EditorBrowsable(
            System.ComponentModel.EditorBrowsableState.Never)]
        public float[] GetMatte()
        {
            return m_PdfObject.GetFloatArray(
                PdfName.Std.Matte, false);
        }
        
        [System.ComponentModel.EditorBrowsable(
            System.ComponentModel.EditorBrowsableState.Never)]
        public float[] GetDecode()
        {
            return m_PdfObject.GetFloatArray(
                PdfName.Std.Decode, false);
        }
        
        public override PdfStreamInfo GetImageStreamInfo()
        {
            // Only a stream object carries encoded data; a plain dictionary gives null.
            if (m_PdfObject is PdfStreamObjectBase pdfStreamObjectBase)
            {
                return pdfStreamObjectBase.GetStreamInfo();
            }
            return null;
        }

        /// <summary>
        /// The image resource exposed here is the wrapper resolved from the Mask entry.
        /// </summary>
        PdfWrapperBase IPdfImageResources.GetRes()
        {
            return GetMaskWrapper();
        }

        global::GrapeCity.Documents.Core.GroupKind IPdfImageResources.GetColorSpace() { return GetColorSpace(); }
        
        #endregion
    }
}
