/*
 * Serializes drawing into a stream through the meta-canvas base class while recording interactive
 * areas into a shared InteractiveActionCollection. It tracks the target device of nested layout
 * areas the same way the wrapping interactive canvas does. It also tells the base class each
 * device change through SetTargetDevice, so the serialized output follows the same device as the
 * recorded interactivity. Vector images are sized through a measuring callback passed to the base
 * constructor, which supports EMF, WMF and SVG. Instances are built only through Create.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    using System.Drawing;
    using System.IO;
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Drawing.Serialization;
    using GrapeCity.QuaveRen.Drawing.Core;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Document.Drawing.Imaging;
    using GrapeCity.QuaveRen.Rendering.Components;
    using GrapeCity.QuaveRen.Rendering.Tools;
    using GrapeCity.QuaveRen.Core.Document.Utility;

    internal class InteractiveMetaCanvas : ReportMetaCanvas, Rendering.GraphicalRenderers.IReportDrawingCanvas, Drawing.IDrawingCanvas, Rendering.GraphicalRenderers.IInteractiveAreaRenderer
    {
        private readonly InteractiveActionCollection _actions;
        /// <summary>
        /// Wraps the output stream in a filtered binary serializer, and the private constructor
        /// does the rest.
        /// </summary>
        public static ReportMetaCanvas Create(Stream outStream, IDelayedContentStore delayedContent, IImageWriter images, InteractiveActionCollection interactivity, IFontsFactory fonts)
        {
            return new InteractiveMetaCanvas(new FilteredBinaryCanvasSerializer(outStream), delayedContent, images, interactivity, fonts);
        }

        private TargetDeviceKind _currentDevice = TargetDeviceKind.All;
        private readonly Stack<ILayoutArea> _areas = new Stack<ILayoutArea>();

        /// <summary>
        /// The measuring lambda captures fonts so that SVG text can be measured with the caller's
        /// font set.
        /// </summary>
        private InteractiveMetaCanvas(IMetaCanvasItemWriter canvasSerializer, IDelayedContentStore delayedContent, IImageWriter images, InteractiveActionCollection interactivity, IFontsFactory fonts)
            : base(canvasSerializer, delayedContent, images, stream => MeasureVector(stream, fonts))
        {
            _actions = interactivity;
        }

        /// <summary>
        /// Reads the format header, then rewinds to position 0 so the measuring method reads from
        /// the start. Formats other than EMF, WMF and SVG measure as SizeF.Empty.
        /// </summary>
        private static SizeF MeasureVector(Stream vectorStream, IFontsFactory fonts)
        {
            var format = ImageHelper.GetImageFormat(new BinaryReader(vectorStream));
            vectorStream.Position = 0;
            if (format.Guid == ImageFormat.Emf.Guid || format.Guid == ImageFormat.Wmf.Guid)
            {
                return MeasureEmf(vectorStream);
            }
            else if (format.Guid == ImageFormat.Svg.Guid)
            {
                return MeasureSvg(vectorStream, fonts);
            }
            return SizeF.Empty;
        }

        private static SizeF MeasureSvg(Stream svgStream, IFontsFactory fonts)
        {
            GrapeCity.Documents.Svg.GcSvgDocument svg = GrapeCity.Documents.Svg.GcSvgDocument.FromStream(svgStream.MakeUndisposable());
            // Rewinds after loading so the stream can be read again from the start.
            svgStream.Position = 0;
            // Restricts SVG text to the provider's fonts only when the provider returns a
            // non-empty collection. Otherwise the SVG document's own font lookup stays in place.
            if (fonts is IGlobalFontsProvider g)
            {
                GrapeCity.Documents.Text.FontCollection fontCollection = g.GetFonts();
                if (fontCollection != null &&
                    fontCollection.Count > 0)
                {
                    svg.FontCollection = fontCollection;
                    svg.FontFallbackScope = GrapeCity.Documents.Text.FontFallbackScope.FontCollectionOnly;
                    svg.RestrictedFontLookup = true;
                }
            }
            // Passes 1440, the same per-inch factor that MeasureEmf uses.
            return svg.Measure(PointF.Empty, 1440f).Size;
        }

        private static SizeF MeasureEmf(Stream emfStream)
        {
            // A null stream skips loading and yields SizeF.Empty.
            if (emfStream is object)
            using (var picture = Image.FromStream(emfStream))
            {
                // Pixels divided by DPI gives inches, times 1440. For example, 192 pixels at 96
                // DPI gives 2 inches, which is 2880.
                return new SizeF(picture.Width / picture.HorizontalResolution * 1440f, picture.Height / picture.VerticalResolution * 1440f);
            }
            return SizeF.Empty;
        }

        /// <summary>
        /// Works like the wrapping canvas's PreRender but also passes each device switch to the
        /// base class. The base class's result is returned.
        /// </summary>
        public override bool PreRender(ILayoutArea layoutArea)
        {
            var item = layoutArea.ContentRange?.Owner;
            if (item != null)
            {
                var newDevice = item.TargetDevice;
                if (_currentDevice != newDevice)
                {
                    _areas.Push(layoutArea);
                    SetTargetDevice(newDevice);
                    _currentDevice = newDevice;
                }
            }

            return base.PreRender(layoutArea);
        }

        /// <summary>
        /// The base class completes the area before the device is restored. The restore also resets
        /// the base class's target device to the enclosing one, or to All.
        /// </summary>
        public override void PostRender(ILayoutArea layoutArea)
        {
            base.PostRender(layoutArea);
            var renderedDevice = _currentDevice;

            if (_areas.Count > 0 && _areas.Peek() == layoutArea)
            {
                _areas.Pop();
                var currentTarget = _areas.Count > 0 ? _areas.Peek().ReportItem.TargetDevice : TargetDeviceKind.All;
                SetTargetDevice(currentTarget);
                _currentDevice = currentTarget;
            }
            // Screen-only filtering and tooltip building match the wrapping canvas, and the area's
            // rectangle doubles as the tooltip region.
            if ((renderedDevice & TargetDeviceKind.Screen) == 0)
                return;

            var viewerArea = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);
            var rectToAdd = new List<InteractiveArea>();
            if (layoutArea.InteractivityAreas != null)
            {
                rectToAdd.AddRange(layoutArea.InteractivityAreas);
            }
            var owner = layoutArea.ContentRange?.Owner;
            if (!string.IsNullOrEmpty(owner?.ToolTip) && (owner.TargetDevice & TargetDeviceKind.Screen) != 0)
            {
                rectToAdd.Add(new InteractiveArea("", Drawing.RegionEx.CreateRegion(viewerArea), null, new Tooltip(".", layoutArea.ReportItem.ToolTip, "")));
            }
            if (rectToAdd.Count > 0)
            {
                _actions.AddAction(new InteractiveActionInfo(rectToAdd, viewerArea));
            }
        }

        /// <summary>
        /// The action is only recorded and not serialized here. pageNumber is not used.
        /// </summary>
        void Rendering.GraphicalRenderers.IReportDrawingCanvas.RenderAction(Extensibility.Rendering.Components.IAction action, System.Drawing.RectangleF area, int pageNumber)
        {
            var interactiveArea = new InteractiveArea("", Drawing.RegionEx.CreateRegion(area), action, null);
            _actions.AddAction(new InteractiveActionInfo(new System.Collections.Generic.List<InteractiveArea>
            {
                interactiveArea
            }, area));
        }

        public void RenderInteractiveArea(InteractiveArea area)
        {
            _actions.AddAction(new InteractiveActionInfo(new System.Collections.Generic.List<InteractiveArea>
            {
                area
            }, area.Region.GetBounds()));
        }

        /// <summary>
        /// Image ids are zero-based indices in write order, so writing the same image twice yields
        /// two ids. Get with an id that was never returned throws from the list indexer.
        /// </summary>
        public class InMemoryImageStore : IImageWriter, IImageStore
        {
            private readonly List<Extensibility.Rendering.ImageInfo> _images = new List<Extensibility.Rendering.ImageInfo>();

            public int WriteImage(Extensibility.Rendering.ImageInfo imageInfo)
            {
                _images.Add(imageInfo);
                return _images.Count - 1;
            }

            public Extensibility.Rendering.ImageInfo Get(int imageId)
            {
                return _images[imageId];
            }
        }
    }
}
