/*
 * Stands in as an invisible rectangle for a wrapped report item. Its geometry is all zero, its
 * text and data properties are empty or off, page breaks and clicks do nothing, and it holds no
 * child items. Only the look and visibility come from the wrapped item: Style, Hidden, services,
 * and the rounding radius and shape style when that item is an IShape. A graphics renderer is
 * handed out on request, so code that asks for one still gets an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Filler represents the fake rectangle report item filling white space around graphical
    /// or report items with text. Needed only for structure align, for keeping data range.
    /// Never drawn.
    /// </summary>
    internal sealed class Filler : IRectangle
    {
        private readonly IReportItem _reportItem;
        public Filler(IReportItem reportItem)
        {
            // Style and Hidden read the wrapped item without a null check, so a null item is
            // refused here rather than failing later on first property access.
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));
            _reportItem = reportItem;
        }

        /// <summary>
        /// Makes no sense, never drawn, mocking only.
        /// </summary>
        public object GetRenderer(Type rendererType)
        {
            // Only the graphics renderer type gets an answer; any other renderer type yields null.
            if (rendererType == typeof(IGraphicsRenderer))
                return GraphicalRenderer.Instance;
            return null;
        }

        public string Name => string.Empty;

        public string DataElementName => string.Empty;

        public DataElementOutput DataElementOutput => DataElementOutput.NoOutput;

        /// <summary>
        /// Position and size below are all zero; only the wrapped item's style and visibility are
        /// forwarded.
        /// </summary>
        public Length TopFromRootContainer => Length.Zero;

        public Length Top => Length.Zero;

        public Length Left => Length.Zero;

        public Length Width => Length.Zero;

        public Length Height => Length.Zero;

        public string Label => string.Empty;

        public string Bookmark => string.Empty;

        public string ToolTip => string.Empty;

        public int ZIndex => 0;

        public IStyle Style => _reportItem.Style;

        public bool Hidden => _reportItem.Hidden;

        public IAction Action => null;

        public string ToggleItem => string.Empty;

        public bool IsDynamicallyHidden => false;

        public string StyleName => string.Empty;

        public TargetDeviceKind TargetDevice => TargetDeviceKind.All;

        public bool KeepTogether => false;

        /// <summary>
        /// Always empty, because ReportItems below yields no items.
        /// </summary>
        public IEnumerable<IRenderComponent> RenderComponents => ReportItems.OfType<IRenderComponent>();

        public IEnumerable<IReportItem> ReportItems => Enumerable.Empty<IReportItem>();

        /// <summary>
        /// A shaped item passes its outline through; any other item gets an empty radius and a
        /// plain rectangle.
        /// </summary>
        public IRoundingRadius RoundingRadius => _reportItem is IShape ? ((IShape)_reportItem).RoundingRadius : EmptyRoundingRadius.Instance;

        public ShapeStyle ShapeStyle => _reportItem is IShape ? ((IShape)_reportItem).ShapeStyle : ShapeStyle.Rectangle;

        public bool PageBreakAtStart => false;

        public bool PageBreakAtEnd => false;

        public EndSection EndSection => EndSection.None;

        public void Initialize(IDataScope dataContext, IPropertyBag properties) { }

        public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            return ChangeResult.None;
        }

        public object GetService(Type serviceType)
        {
            return _reportItem?.GetService(serviceType);
        }

        public bool ConsumeWhiteSpace => false;
    }
}
