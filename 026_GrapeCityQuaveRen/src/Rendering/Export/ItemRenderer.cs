/*
 * Renders a single layout area onto a fresh one-page canvas obtained from a generator. Render
 * initializes the generator with the area's report and creates a page the size of the area. It
 * wraps that canvas so link regions are recorded for the area, and shifts the transform so the
 * area's top-left corner lands at the origin. The area then goes to the shared graphical renderer,
 * with a private device description supplying the target kind and size.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    /// <summary>
    /// Describes the renderer which can be used to render the specific report items of the report.
    /// </summary>
    public sealed class ItemRenderer
    {
        private readonly IGenerator _generator;
        private readonly ILayoutArea _area;

        public ItemRenderer(ILayoutArea area, IGenerator generator)
        {
            _generator = generator;
            _area = area;
        }

        public void Render(TargetDeviceKind target, bool doContent = true, bool doBackground = true, bool doBorders = false)
        {
            _generator.Init(_area.GetReport());
            var canvas = _generator.NewPage(1, new SizeF(_area.Width, _area.Height));
            // If the canvas is disposable, it is disposed when Render returns.
            using var gr = canvas as IDisposable;
            var ctx = new GraphicsRenderContext(new TargetDevice(new SizeF(_area.Width, _area.Height), target),
                new ActionTrackingCanvas(canvas, null, new LayoutAreaLinks(_area)), _generator.MetricsProvider, _generator.RenderersFactory, null, null, doContent: doContent,
                doBackground: doBackground, doBorders: doBorders);
            // Prepending a translation by minus Left and minus Top moves an area at (50,30) so
            // that it starts at (0,0) on the page.
            ctx.Canvas.Transform = MatrixEx.Translate(ctx.Canvas.Transform, -_area.Left, -_area.Top, MatrixOrderEx.Prepend);
            GraphicalRenderer.Instance.Render(ctx, _area);
        }

        private class TargetDevice : ITargetDevice
        {
            private readonly SizeF _size;
            private readonly TargetDeviceKind _target;

            public TargetDevice(SizeF size, TargetDeviceKind target)
            {
                _size = size;
                _target = target;
            }

            /// <summary>
            /// Only RightToLeftLayout and TargetDevice are reported as supported. RightToLeftLayout
            /// carries the size truncated to whole units, so a width of 210.7 becomes 210.
            /// </summary>
            public DeviceCapabilities this[Features feature]
            {
                get
                {
                    return feature switch
                    {
                        Features.RightToLeftLayout => new DeviceCapabilities(true,
                            new SupportedPageInfo((int) _size.Width, (int) _size.Height, 0, 0, 0, 0)),
                        Features.TargetDevice => new DeviceCapabilities(true, _target),
                        _ => new DeviceCapabilities(false, null)
                    };
                }
            }
        }
    }
}
