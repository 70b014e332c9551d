/*
 * Draws one page of a rendered report into a GDI+ Graphics. The view keeps only the report, the
 * page index and a precomputed size, and it fetches the page again on each render and each
 * orientation query. Render rescales the current translation offset from device units to twips
 * before handing over to the page. It then restores the saved state, so the caller's transform is
 * unchanged afterwards.
 */
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal sealed class RenderedPageView : GraphicsPageView, IOrientedPageView
    {
        private readonly int _index;
        private readonly IRenderedReport _renderingExtension;
        private readonly Size _pageSize;

        public RenderedPageView(IRenderedReport renderingExtension, int index, Size sizeIn, DeviceKind device) : base(device)
        {
            _renderingExtension = renderingExtension;
            _index = index;
            _pageSize = sizeIn;
        }

        /// <inheritdoc />
        public override Size Size => _pageSize;

        /// <inheritdoc />
        public override void Render(System.Drawing.Graphics graphics)
        {
            var graphicsState = graphics.Save();
            // Printers are treated as 100 dpi whatever DpiX and DpiY report.
            var dpi = DeviceHelper.IsPrinter(graphics) ? new Size(100d, 100d) : new Size(graphics.DpiX, graphics.DpiY);
            var transform = graphics.Transform;
            // The appended translation makes the offset equal its twip value: at 96 dpi, an offset
            // of 96 gets 1440 - 96 = 1344 added, giving 1440.
            transform.Translate((float)(transform.OffsetX / dpi.Width * 1440.0) - transform.OffsetX, (float)(transform.OffsetY / dpi.Height * 1440.0) - transform.OffsetY, MatrixOrder.Append);
            graphics.Transform = transform;
            _renderingExtension.GetPage(_index).Render(graphics, Device);
            // Undoes the transform change so that later drawing on the same Graphics is not
            // shifted.
            graphics.Restore(graphicsState);
        }

        /// <summary>
        /// Any value other than Landscape maps to Portrait, so this never returns null despite its
        /// nullable type.
        /// </summary>
        public GrapeCity.Viewer.Common.Model.PageSetup.Orientation? Orientation => _renderingExtension.GetPage(_index).PaperOrientation == Extensibility.Rendering.Components.PaperOrientation.Landscape ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait;
    }
}
