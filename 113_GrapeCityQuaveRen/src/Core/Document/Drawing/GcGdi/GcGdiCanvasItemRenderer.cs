using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.GcGdi
{
    /// <summary>
    /// The renderer for the shapes on the page that renders all shapes to the GDI <see cref="Graphics"/>.
    /// </summary>
    public sealed class GcGdiCanvasItemRenderer : GcCanvasItemRenderer
    {
        /// <summary>
        /// Creates instance of the renderer for the shapes on the page that renders all shapes to the GDI <see cref="Graphics"/> canvas.
        /// </summary>
        /// <param name="graphics">GDI canvas.</param>
        /// <param name="images">Page render images cache.</param>
        /// <param name="onLink">Action to perform when hyperlink encountered while rendering.</param>
        /// <param name="fontCache">Fonts factory cache.</param>
        [Obsolete]
        public GcGdiCanvasItemRenderer(Graphics graphics, IDictionary<int, IImage> images, Action<string, RectangleF> onLink,
            IDocumentFontsFactory fontCache)
            : base(new GcGdiGraphics(graphics), images, onLink, fontCache)
        {
        }
        
        /// <summary>
        /// Creates instance of the renderer for the shapes on the page that renders all shapes to the GDI <see cref="Graphics"/> canvas.
        /// </summary>
        /// <param name="graphics">GDI canvas.</param>
        /// <param name="fontCache">Fonts factory cache.</param>
        /// <param name="settings">Rendering settings</param>
        public GcGdiCanvasItemRenderer(Graphics graphics, IDocumentFontsFactory fontCache, RendererSettings settings)
            : base(new GcGdiGraphics(graphics), fontCache, settings)
        {
        }

        /// <summary>
        /// The cast holds because both constructors pass a GcGdiGraphics to the base class.
        /// </summary>
        private GcGdiGraphics GcGdiGraphics => (GcGdiGraphics)Graphics;

        /// <inheritdoc/>
        protected override System.IO.MemoryStream GetImageStream(ResourcedCanvasItem rci)
        {
            return rci.GetImageStream();
        }

        /// <inheritdoc/>
        protected override IImage ToGcImage(System.IO.MemoryStream ms)
        {
            return new GcGdiGraphics.GcGdiImage(ms);
        }

        /// <inheritdoc/>
        protected override void RenderSvg(SVG svg)
        {
            // Vector images are drawn anti-aliased, and the caller's smoothing mode is put back
            // afterward. It is not restored if base.RenderSvg throws.
            SmoothingMode oldSmmothingMode = GcGdiGraphics.SmoothingMode;
            GcGdiGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            base.RenderSvg(svg);
            GcGdiGraphics.SmoothingMode = oldSmmothingMode;
        }

        /// <inheritdoc/>
        protected override bool IsVisible(RectangleF bounds)
        {
            // Visibility is tested against the GDI graphics clip, so shapes outside the current
            // clip can be skipped.
            return GcGdiGraphics.IsVisible(bounds);
        }
    }
}
