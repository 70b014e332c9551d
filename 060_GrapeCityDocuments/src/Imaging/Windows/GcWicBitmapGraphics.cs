/*
 * Binds Direct2D drawing to a GcWicBitmap. The constructor draws on the render target the bitmap
 * creates and reuses the bitmap's factory, font cache, brush and glyph-path cache, then records
 * itself as the bitmap's Graphics; Dispose clears that link again. Transparency layers map
 * straight onto the render target's PushLayer and PopLayer, so each push needs a matching pop on
 * the same instance. Surface resolution and hatch brushes follow the bitmap's DPI.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Devices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.DX.Direct2D;
using HatchBrush = GrapeCity.Documents.Drawing.HatchBrush;

namespace GrapeCity.Documents.Imaging.Windows
{
    public class GcWicBitmapGraphics : GallaNixGraphics
    {
        /// <summary>
        /// EnsureRenderTargetCreated runs inside the base-constructor argument list, so the render
        /// target exists before the base graphics receives it.
        /// </summary>
        internal GcWicBitmapGraphics(GcWicBitmap bitmap, Color? clearColor)
            : base(bitmap.EnsureRenderTargetCreated(),
                bitmap.D2DFactory,
                clearColor,
                bitmap.SharedFontCache,
                bitmap.Brush,
                bitmap.GlyphPathCache,
                true)
        {
            this._bitmap = bitmap;
            bitmap.Graphics = this;
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first and the bitmap is detached afterwards; the null
            // check lets a second Dispose skip the detach.
            base.Dispose(disposing);
            if (disposing && _bitmap != null)
            {
                this._bitmap.Graphics = null;
                this._bitmap = null;
            }
        }

        private GcWicBitmap _bitmap;

        public GcWicBitmap WicBitmap => this._bitmap;

        public float Width => this._bitmap.Width;

        public float Height => this._bitmap.Height;

        /// <summary>
        /// Takes the smaller of the two DPI values, e.g. 96 by 72 gives 72.
        /// </summary>
        public override float? SurfaceResolution => Math.Min(this._bitmap.DpiX, this._bitmap.DpiY);

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override GcGraphicsFeatures Features => GcGraphicsFeatures.Vector;

        public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
        {
            var layerPara = new LayerParameters() { Opacity = opacity };
            if (contentBounds != null)
            {
                var rr = contentBounds.Value;
                layerPara.ContentBounds = new DX.RectF(rr.X, rr.Y, rr.Width, rr.Height);
            }
            else
            {
                var tr = m_RenderTarget.GetTransform();
                var inv = DX.Matrix3x2.Invert(ref tr);
                // A singular transform has no inverse and yields NaN, so the layer is left
                // unbounded instead of being given invalid coordinates.
                if (float.IsNaN(inv.M11))
                    layerPara.ContentBounds = DX.RectF.Infinite;
                else
                {
                    //render target 沒有 tile 就是用整個 Bitmap 大
                    var width = this._bitmap.PixelWidth;
                    var height = this._bitmap.PixelHeight;
                    //反掃回來會有縮放旋轉扭曲，四個角都考慮進來
                    var p0 = DX.Matrix3x2.TransformPoint(ref inv, new DX.Point2F(0, 0));
                    var p1 = DX.Matrix3x2.TransformPoint(ref inv, new DX.Point2F(width, 0));
                    var p2 = DX.Matrix3x2.TransformPoint(ref inv, new DX.Point2F(0, height));
                    var p3 = DX.Matrix3x2.TransformPoint(ref inv, new DX.Point2F(width, height));
                    var l = Math.Min(Math.Min(p0.X, p1.X), Math.Min(p2.X, p3.X));
                    var t = Math.Min(Math.Min(p0.Y, p1.Y), Math.Min(p2.Y, p3.Y));
                    var r = Math.Max(Math.Max(p0.X, p1.X), Math.Max(p2.X, p3.X));
                    var b = Math.Max(Math.Max(p0.Y, p1.Y), Math.Max(p2.Y, p3.Y));
                    // Example: a transform scaling by 2 on an 800 by 600 pixel bitmap inverts to a
                    // 0.5 scale, giving bounds 0,0,400,300 in drawing coordinates.
                    layerPara.ContentBounds = new DX.RectF(l, t, r - l, b - t);
                }
            }
            this.m_RenderTarget.PushLayer(ref layerPara, null);
        }

        public override void PopTransparencyLayer()
        {
            // Pops the most recent layer pushed by PushTransparencyLayer.
            this.m_RenderTarget.PopLayer();
        }

        private protected override BitmapBrush CreateHatchBrush(HatchBrush hb)
        {
            // Hatch brushes are created against this render target using the bitmap's horizontal
            // and vertical DPI.
            return Direct2DConverter.CreateHatchBrush(hb, this.RenderTarget, this._bitmap.DpiX, this._bitmap.DpiY);
        }
    }
}
