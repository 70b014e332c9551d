using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class RdlxPageView : GraphicsPageView
    {
        private readonly int _index;
        private readonly IImageRenderingExtension _renderingExtension;
        private readonly Size _pageSize;

        public RdlxPageView(IImageRenderingExtension renderingExtension, int index, Size sizeIn, DeviceKind device) : base(device)
        {
            _renderingExtension = renderingExtension;
            _index = index;
            _pageSize = sizeIn;
        }

        public override Size Size => _pageSize;

        public override void Render(System.Drawing.Graphics graphics)
        {
            System.Drawing.Drawing2D.GraphicsState save = graphics.Save();
            // Printer graphics are treated as 100 DPI, matching GDI+ printer page units of
            // hundredths of an inch.
            Size dpi = graphics.IsPrinter() ? new Size(100, 100) : new Size(graphics.DpiX, graphics.DpiY);
            System.Drawing.Drawing2D.Matrix transform = graphics.Transform;
            //we have device-dependent offset. We want to work with device-independent offset.
            float offsetX = (float)(transform.OffsetX / dpi.Width * RdlxPage.TwipsPerInch);
            float offsetY = (float)(transform.OffsetY / dpi.Height * RdlxPage.TwipsPerInch);
            // Replaces the device offset with the twip offset and keeps the scale and rotation. GDI+ scales the world offset
            // by the page unit set in RenderPage; libgdiplus (Mono, Unix) applies it in device pixels, so it stays there.
            if (System.Environment.OSVersion.Platform != System.PlatformID.Unix)
                transform.Translate(offsetX - transform.OffsetX, offsetY - transform.OffsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
            graphics.Transform = transform;
            _renderingExtension.RenderPage(graphics, _index, (TargetDeviceKind)Device);
            // Restores the caller's transform and state after drawing.
            graphics.Restore(save);
        }
    }
}
