/*
 * Adapts an SVG page to the report drawing-canvas interfaces. Drawing goes through a
 * GraphicsCanvas built over the page's GcSvgGraphics and handed to the base class. This type adds
 * per-item shape-rendering hints and forwards interactive areas to an SvgInteractivity object.
 * PreRender sets the ShapeRendering mode on the shared graphics before an item is drawn. The
 * delayed-content, action and post-render members do nothing.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal sealed class SvgGraphicsCanvas : DrawingCanvasBase, IDrawingCanvasEx, IDrawingCanvas, IInteractiveAreaRenderer
    {
        private readonly GcSvgGraphics _svgGraphics;
        private readonly SvgInteractivity _interactivity;

        /// <summary>
        /// The same GcSvgGraphics is wrapped by the inner GraphicsCanvas and also kept here, so
        /// hints set in PreRender land on the graphics object the base draws into.
        /// </summary>
        public static SvgGraphicsCanvas Create(SvgPage page, IFontsFactory fonts, ImageManager images, SvgInteractivity interactivityRenderer)
        {
            return new SvgGraphicsCanvas(page, new GraphicsCanvas(page.Graphics, images, fonts), interactivityRenderer);
        }

        private SvgGraphicsCanvas(SvgPage page, IDrawingCanvas graphicsCanvas, SvgInteractivity interactivity) : base(graphicsCanvas)
        {
            _svgGraphics = page.Graphics;
            // Both checks throw ArgumentNullException. A null page never gets this far, because
            // Create already dereferences page.Graphics.
            if (_svgGraphics == null)
                throw new ArgumentNullException(nameof(page.Graphics));
            _interactivity = interactivity;
            if (interactivity == null)
                throw new ArgumentNullException(nameof(interactivity));
        }

        public bool PreRender(ILayoutArea layoutArea)
        {
            _svgGraphics.ShapeRendering = GetSvgAliasing(layoutArea);

            return true;
        }

        /// <summary>
        /// The checks run in order and the first match wins. Text boxes, lines and barcodes get
        /// CrispEdges. Images, shapes, both chart kinds, data regions, maps and custom items get
        /// GeometricPrecision. Anything else, including a null owner, falls back to Auto.
        /// </summary>
        private static SvgShapeRendering GetSvgAliasing(ILayoutArea layoutArea)
        {
            var item = layoutArea.ContentRange.Owner;
            if (item is ITextItem || item is ILine || item is IBarcodeReportItem)
                return SvgShapeRendering.CrispEdges;
            if (item is IImage || item is IShape || item is IChart || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart || item is IDataRegion || item is IMap || item is ICustomReportItem)
                return SvgShapeRendering.GeometricPrecision;
            return SvgShapeRendering.Auto;
        }

        public void PostRender(ILayoutArea layoutArea)
        {
        }

        public void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
        }

        public void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
        {
        }

        public void RenderAction(IAction action, RectangleF area, int pageNumber)
        {
        }

        public bool IsDrawStringWithDelayedContentSupported => true;

        public void RenderInteractiveArea(InteractiveArea area)
        {
            if (area == null || _interactivity == null)
                return;
            _interactivity.RenderInteractiveArea(area);
        }
    }
}
