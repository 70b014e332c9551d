/*
 * Wraps one legend element in padding and passes it through measure, arrange and render. Measure
 * shrinks the constraints by the padding before asking the element, then adds the padding back and
 * clamps to the constraints. Arrange only stores the bounds. Render insets those stored bounds by
 * the padding and hands them to the element, so Arrange has to be called first.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapLegendCell
    {
        /// <summary>
        /// Delegates to the main constructor with default(MapPadding) as the padding.
        /// </summary>
        public MapLegendCell(IMapLegendElement item) : this(item, default(MapPadding))
        {
        }

        public MapLegendCell(IMapLegendElement item, MapPadding padding)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            Item = item;
            Padding = padding;
        }

        public IMapLegendElement Item { get; private set; }

        public MapPadding Padding { get; private set; }

        public SizeF MeasuredSize { get; private set; }

        public RectangleF ArrangedBounds { get; private set; }

        public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints)
        {
            // With a constraint width of 100 and a Padding.Width of 10, the element is offered 90.
            // Math.Max keeps the offered size at zero rather than negative when the padding is
            // larger than the constraint.
            var mi = Item.Measure(tm, canvas, new SizeF(Math.Max(constaints.Width - Padding.Width, 0), Math.Max(constaints.Height - Padding.Height, 0)));
            // The result is cached in MeasuredSize, which MapLegendRow sums. Clamping means the
            // cell never reports more than it was offered: an element width of 95 plus padding 10
            // gives 105, which is clamped to 100.
            return MeasuredSize = new SizeF(Math.Min(mi.Width + Padding.Width, constaints.Width), Math.Min(mi.Height + Padding.Height, constaints.Height));
        }

        public void Arrange(ITextMetricsProvider tm, RectangleF bounds)
        {
            ArrangedBounds = bounds;
        }

        public void Render(IMapRenderDevice context)
        {
            // With Left 5, Top 2, Width 10 and Height 4, arranged bounds of (0,0,100,20) become
            // (5,2,90,16).
            var bounds = new RectangleF(ArrangedBounds.Left + Padding.Left, ArrangedBounds.Top + Padding.Top, Math.Max(ArrangedBounds.Width - Padding.Width, 0), Math.Max(ArrangedBounds.Height - Padding.Height, 0));
            Item.Render(context, bounds);
        }
    }
}
