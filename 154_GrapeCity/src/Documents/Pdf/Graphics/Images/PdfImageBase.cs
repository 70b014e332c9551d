/*
 * Abstract base for PDF image wrappers that builds the public IPdfImage and IImage members on two
 * hooks supplied by subclasses, RenderBitmap and HasSameContent. Every bitmap request goes through
 * RenderBitmap, and its disposeAfterUse flag tells the caller whether it owns the returned bitmap.
 * Depending on the method, that flag decides whether the bitmap is handed over, cloned, or copied
 * into a destination and then disposed.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
    public abstract class PdfImageBase : PdfDictWrapper, IPdfImage
    {
        #region impl
        
        /// <summary>
        /// Subclasses set disposeAfterUse to true when the caller owns the returned bitmap, and
        /// false when the bitmap must not be disposed by the caller.
        /// </summary>
        internal abstract GcBitmap RenderBitmap(
            Color currentUnmaskedColor,
            Color maskedColor,
            out bool disposeAfterUse);
        internal abstract bool HasSameContent(PdfImageBase other);

        #endregion

        #region IPdfImage impl
        
        public abstract int BitsPerPixel { get;}
        public abstract int Width { get; }
        public abstract int Height { get; }

        public virtual bool ImageMask { get { return false; } }
        public virtual bool InlineImage { get { return false; } }
        public abstract float HorizontalResolution { get; }
        public abstract float VerticalResolution { get; }

        public GcBitmap ToGcBitmap(out bool disposeAfterUse)
        {
            // Renders unmasked pixels black and masked pixels transparent; the ownership flag
            // passes straight through to the caller.
            return RenderBitmap(Color.Black, Color.Transparent, out disposeAfterUse);
        }

        public GcBitmap GetNativeImage(
            Color currentUnmaskedColor, Color maskedColor)
        {
            GcBitmap result = RenderBitmap(currentUnmaskedColor, maskedColor, 
                out bool disposeAfterUse);
            // A bitmap the caller may not dispose is cloned, so the result returned here is always
            // owned by the caller.
            if (!disposeAfterUse)
            {
                result = result.Clone(false, false);
            }
            return result;
        }
        
        public abstract PdfStreamInfo GetImageStreamInfo();

        /// <summary>
        /// By default each wrapper instance is its own key, so two wrappers of the same image get
        /// separate cache entries unless a subclass overrides this.
        /// </summary>
        public virtual object GetCacheKey()
        {
            return this;
        }

        void IDisposable.Dispose()
        {
        }
        
        #endregion

        #region IImage impl

        bool IImage.Disposed { get { return false; } }
        
        FlipRotateAction IImage.Rotation { 
            get
            {
                return FlipRotateAction.None;
            }
        }

        ExifProfile IImage.ExifProfile { get { return null; } }

        GcBitmap IImage.ToGcBitmap(out bool disposeAfterUse)
        {
            return ToGcBitmap(out disposeAfterUse);
        }

        GcBitmap IImage.ToGcBitmap(bool disposeAfterUse, out bool bitmapDisposed)
        {
            return ToGcBitmap(out bitmapDisposed);
        }

        void IImage.ToGcBitmap(GcBitmap destBitmap)
        {
            GcBitmap gcBitmap = ToGcBitmap(out bool gcBitmapDisposed);
            // Copies into the caller's bitmap, then disposes the rendered bitmap only when
            // ToGcBitmap reported that this side owns it.
            gcBitmap.Clone(destBitmap, false, false);
            if (gcBitmapDisposed)
            {
                gcBitmap.Dispose();
            }
        }
        
        #endregion

        internal PdfImageBase(IPdfDict dict) : base(dict)
        {
        }
    }
}
