/// <summary>
/// Places a container's children one after another in rows or columns, with optional wrapping,
/// alignment and cross-axis placement read from attached properties on the container.
/// ArrangeChildren and MeasureChildren both collect the leaf children as FlowItem snapshots through
/// ArrangeLeafChildren. FlowArranger.Create then picks a row or column arranger from the flow
/// direction and copies the settings into it. Layout computes positions on the snapshots and writes
/// them back only at the end through Apply. Measure repeats the same wrapping walk without
/// positions to report the size needed.
/// </summary>
internal class FlowLayout : LayoutBase
{
    public override ElementClass GetDescriptor()
    {
        return TypeDescriptor3;
    }

    /// <summary>
    /// Reads a child's FlowBreak value; it hides LayoutBase.GetHorizontalSpace, so the spacing int
    /// must be read as LayoutBase.GetHorizontalSpace, as Create does.
    /// </summary>
    public static bool GetHorizontalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (bool)AttachedProps.a(element, FlowBreakProperty);
    }

    public static void SetFlowBreak(GrapeCity.Framework.Views.IElement element, bool value)
    {
        AttachedProps.b(element, FlowBreakProperty, value);
    }

    /// <summary>
    /// Reads the FlowDirection value and hides LayoutBase.GetVerticalSpace in the same way.
    /// </summary>
    public static System.Windows.Forms.FlowDirection GetVerticalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (System.Windows.Forms.FlowDirection)AttachedProps.a(element, FlowDirectionProperty);
    }

    public static void SetFlowDirection(GrapeCity.Framework.Views.IElement element, System.Windows.Forms.FlowDirection value)
    {
        AttachedProps.b(element, FlowDirectionProperty, value);
    }

    public static bool GetWrapContents(GrapeCity.Framework.Views.IElement element)
    {
        return (bool)AttachedProps.a(element, WrapContentsProperty);
    }

    public static void SetWrapContents(GrapeCity.Framework.Views.IElement element, bool value)
    {
        AttachedProps.b(element, WrapContentsProperty, value);
    }

    public static BaseLineMode GetFlowBaseLine(GrapeCity.Framework.Views.IElement element)
    {
        return (BaseLineMode)AttachedProps.a(element, FlowBaseLineProperty);
    }

    public static void SetFlowBaseLine(GrapeCity.Framework.Views.IElement element, BaseLineMode value)
    {
        AttachedProps.b(element, FlowBaseLineProperty, value);
    }

    public static GrapeCity.Framework.Drawing.HorizontalAlignment GetHorizontalAlignment(GrapeCity.Framework.Views.IElement element)
    {
        return (GrapeCity.Framework.Drawing.HorizontalAlignment)AttachedProps.a(element, HorizontalAlignmentProperty);
    }

    public static void SetHorizontalAlignment(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Drawing.HorizontalAlignment value)
    {
        AttachedProps.b(element, HorizontalAlignmentProperty, value);
    }

    public static GrapeCity.Framework.Drawing.VerticalAlignment GetVerticalAlignment(GrapeCity.Framework.Views.IElement element)
    {
        return (GrapeCity.Framework.Drawing.VerticalAlignment)AttachedProps.a(element, VerticalAlignmentProperty);
    }

    public static void SetVerticalAlignment(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Drawing.VerticalAlignment value)
    {
        AttachedProps.b(element, VerticalAlignmentProperty, value);
    }

    public override void ArrangeChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Rectangle bounds, ContainerHandler handler)
    {
        var collector = new FlowItemCollector();
        collector.Items = new System.Collections.Generic.List<FlowItem>();
        // Items keep the depth-first child order in which ArrangeLeafChildren visits them, and
        // that order is the flow order.
        LayoutBase.ArrangeLeafChildren(element, handler, new ArrangeCallback(collector.AddItem));
        // A new arranger is built from the container's current properties on every call.
        FlowArranger.Create(element).Layout(bounds, collector.Items);
    }

    public override System.Drawing.Size MeasureChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Size available, ContainerHandler handler)
    {
        var collector = new FlowMeasureCollector();
        collector.Items = new System.Collections.Generic.List<FlowItem>();
        LayoutBase.ArrangeLeafChildren(element, handler, new ArrangeCallback(collector.AddItem));
        // Measure follows the same wrapping rules as Layout, so the reported size matches what a
        // later arrangement with the same size produces.
        return FlowArranger.Create(element).Measure(available, collector.Items);
    }

    /// <summary>
    /// TypeDescriptor3 must stay above the properties, because static initializers run in textual
    /// order.
    /// </summary>
    public static readonly ElementClass TypeDescriptor3 = ElementClass.a(typeof(FlowLayout));

    public static readonly DependencyProp FlowBreakProperty = DependencyProp.b("FlowBreak", TypeDescriptor3, typeof(bool));

    public static readonly DependencyProp FlowDirectionProperty = DependencyProp.b("FlowDirection", TypeDescriptor3, typeof(System.Windows.Forms.FlowDirection));

    public static readonly DependencyProp WrapContentsProperty = DependencyProp.b("WrapContents", TypeDescriptor3, typeof(bool));

    public static readonly DependencyProp FlowBaseLineProperty = DependencyProp.b("FlowBaseLine", TypeDescriptor3, typeof(BaseLineMode));

    public static readonly DependencyProp HorizontalAlignmentProperty = DependencyProp.b("HorizontalAlignment", TypeDescriptor3, typeof(GrapeCity.Framework.Drawing.HorizontalAlignment));

    public static readonly DependencyProp VerticalAlignmentProperty = DependencyProp.b("VerticalAlignment", TypeDescriptor3, typeof(GrapeCity.Framework.Drawing.VerticalAlignment));

    /// <summary>
    /// Working copy of one child's bounds: the arrangers move X and Y freely, and nothing reaches
    /// the child until Apply. The arrangers never change Width or Height, so only the position
    /// moves.
    /// </summary>
    private sealed class FlowItem
    {
        private GrapeCity.Framework.Views.IElement element;

        private GrapeCity.Framework.Views.Layout.IArrangedElement arranged;

        public int X;

        public int Y;

        public int Width;

        public int Height;

        public FlowItem(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged)
        {
            this.element = element;
            this.arranged = arranged;
            var bounds = arranged.Bounds;
            this.X = bounds.Left;
            this.Y = bounds.Top;
            this.Width = bounds.Width;
            this.Height = bounds.Height;
        }

        /// <summary>
        /// The break takes effect after this item: the arrangers test it on the previous item when
        /// deciding whether the current one starts a new line.
        /// </summary>
        public bool FlowBreak
        {
            get
            {
                return FlowLayout.GetHorizontalSpace(this.element);
            }
        }

        /// <summary>
        /// Writes all four values back to the child's arranged bounds.
        /// </summary>
        public void Apply()
        {
            this.arranged.Bounds = new System.Drawing.Rectangle(this.X, this.Y, this.Width, this.Height);
        }
    }

    /// <summary>
    /// Holds the settings copied from the container; the row and column subclasses implement Layout
    /// and Measure with them.
    /// </summary>
    private abstract class FlowArranger
    {
        public bool Wrap;

        public GrapeCity.Framework.Drawing.HorizontalAlignment HorizontalAlign;

        public GrapeCity.Framework.Drawing.VerticalAlignment VerticalAlign;

        /// <summary>
        /// The row arranger puts VerticalSpace between items of a row and HorizontalSpace between
        /// rows; the column arranger uses VerticalSpace for both gaps.
        /// </summary>
        public int HorizontalSpace;

        public int VerticalSpace;

        public BaseLineMode BaseLine;

        public abstract void Layout(System.Drawing.Rectangle bounds, System.Collections.Generic.IList<FlowItem> items);

        public abstract System.Drawing.Size Measure(System.Drawing.Size available, System.Collections.Generic.IList<FlowItem> items);

        public static FlowArranger Create(GrapeCity.Framework.Views.IElement element)
        {
            // LeftToRight and any value not matched below keep the default left-to-right row
            // arranger; RightToLeft reverses it, TopDown and BottomUp switch to a column arranger,
            // and BottomUp also reverses that.
            var direction = FlowLayout.GetVerticalSpace(element);
            FlowArranger arranger = new RowFlowArranger();
            switch (direction)
            {
                case System.Windows.Forms.FlowDirection.RightToLeft:
                    (arranger as RowFlowArranger).LeftToRight = false;
                    break;

                case System.Windows.Forms.FlowDirection.TopDown:
                    arranger = new ColumnFlowArranger();
                    break;

                case System.Windows.Forms.FlowDirection.BottomUp:
                    arranger = new ColumnFlowArranger();
                    (arranger as ColumnFlowArranger).TopToBottom = false;
                    break;
            }

            // Every setting is read once here, so a change on the container applies from the next
            // Layout or Measure call.
            arranger.Wrap = FlowLayout.GetWrapContents(element);
            arranger.HorizontalAlign = FlowLayout.GetHorizontalAlignment(element);
            arranger.VerticalAlign = FlowLayout.GetVerticalAlignment(element);
            arranger.HorizontalSpace = LayoutBase.GetHorizontalSpace(element);
            arranger.VerticalSpace = LayoutBase.GetVerticalSpace(element);
            arranger.BaseLine = FlowLayout.GetFlowBaseLine(element);
            return arranger;
        }
    }

    private class RowFlowArranger : FlowArranger
    {
        /// <summary>
        /// Builds rows in one pass, closing a row when wrapping demands it, then shifts all rows
        /// together by VerticalAlign and writes every item back.
        /// </summary>
        public override void Layout(System.Drawing.Rectangle bounds, System.Collections.Generic.IList<FlowItem> items)
        {
            if (items.Count == 0)
            {
                return;
            }

            // lineOffset is the current row's top relative to bounds.Top; lineStart and lineCount
            // mark its items in the list; lineLength is its running width including gaps; and
            // lineThickness is its tallest item.
            var lineOffset = 0;
            var lineStart = 0;
            var lineCount = 0;
            var lineLength = 0;
            var lineThickness = 0;
            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];
                if (this.Wrap)
                {
                    // Wrapping is tested only when Wrap is on and the row already holds an item,
                    // so a first item wider than bounds.Width still goes in alone, and FlowBreak
                    // has no effect while Wrap is off.
                    if (lineCount > 0)
                    {
                        // Example: bounds.Width 100, VerticalSpace 5 and widths 40, 30, 50: the
                        // second item fits (40+5+30 = 75) but the third does not (75+5+50 = 130),
                        // so it starts a new row.
                        if (lineLength + this.VerticalSpace + item.Width > bounds.Width || items[index - 1].FlowBreak)
                        {
                            // The finished row is aligned before the counters reset, while its
                            // length and thickness are still known.
                            this.AlignRow(bounds, items, lineStart, lineCount, lineLength, lineThickness);
                            lineStart += lineCount;
                            lineCount = 0;
                            // With the example's first row 20 high (items 10 and 20) and
                            // HorizontalSpace 8, the second row starts 28 below bounds.Top.
                            lineOffset += lineThickness + this.HorizontalSpace;
                            lineLength = 0;
                            lineThickness = 0;
                        }
                    }
                }

                if (lineCount != 0)
                {
                    // The gap goes before every item except the first in a row, so a row's length
                    // never includes a trailing gap.
                    lineLength += this.VerticalSpace;
                }

                if (this.LeftToRight)
                {
                    item.X = bounds.Left + lineLength;
                }
                else
                {
                    // Right to left, lineLength is counted from the right edge; in the example the
                    // second item gets X = Right - 45 - 30.
                    item.X = bounds.Right - lineLength - item.Width;
                }

                lineLength += item.Width;
                if (lineThickness < item.Height)
                {
                    lineThickness = item.Height;
                }

                item.Y = bounds.Top + lineOffset;
                lineCount++;
            }

            // The loop never closes the last row, so it is aligned here, and its thickness is
            // added without a trailing gap to give the content height; the example's 15-high last
            // row gives 28 + 15 = 43.
            this.AlignRow(bounds, items, lineStart, lineCount, lineLength, lineThickness);
            lineOffset += lineThickness;

            var shift = 0;
            // Top and any unmatched value leave the rows at the top; Middle uses half the slack by
            // integer division, Bottom all of it, and content taller than bounds gives a negative
            // shift that moves the rows up.
            switch (this.VerticalAlign)
            {
                case GrapeCity.Framework.Drawing.VerticalAlignment.Top:
                    break;

                case GrapeCity.Framework.Drawing.VerticalAlignment.Middle:
                    shift = (bounds.Height - lineOffset) / 2;
                    break;

                case GrapeCity.Framework.Drawing.VerticalAlignment.Bottom:
                    shift = bounds.Height - lineOffset;
                    break;
            }

            if (shift != 0)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    items[i].Y += shift;
                }
            }

            // Only now do the children receive their new bounds.
            for (var i = 0; i < items.Count; i++)
            {
                items[i].Apply();
            }
        }

        /// <summary>
        /// Shifts one row horizontally inside bounds and places each item within the row's
        /// thickness. Left-to-right rows start at the left, so Right and Center move them right.
        /// Right-to-left rows start at the right, so Left and Center move them left by the same
        /// amounts.
        /// </summary>
        private void AlignRow(System.Drawing.Rectangle bounds, System.Collections.Generic.IList<FlowItem> items, int start, int count, int length, int thickness)
        {
            var shift = 0;
            if (this.LeftToRight)
            {
                switch (this.HorizontalAlign)
                {
                    case GrapeCity.Framework.Drawing.HorizontalAlignment.Right:
                        shift = bounds.Width - length;
                        break;

                    case GrapeCity.Framework.Drawing.HorizontalAlignment.Center:
                        shift = (bounds.Width - length) / 2;
                        break;
                }
            }
            else
            {
                switch (this.HorizontalAlign)
                {
                    case GrapeCity.Framework.Drawing.HorizontalAlignment.Left:
                        // Example: bounds.Width 100 and a row length of 75 give -25 for Left and
                        // -12 for Center, the half being truncated before negation.
                        shift = -(bounds.Width - length);
                        break;

                    case GrapeCity.Framework.Drawing.HorizontalAlignment.Center:
                        shift = -((bounds.Width - length) / 2);
                        break;
                }
            }

            for (var i = start; i < start + count; i++)
            {
                items[i].X += shift;
                // For BaseLineMode.b an item moves down by half the room left in the row's
                // thickness, for BaseLineMode.c by all of it, and for other values not at all; a
                // 10-high item in a 20-thick row moves 5 or 10.
                switch (this.BaseLine)
                {
                    case BaseLineMode.b:
                        items[i].Y += (thickness - items[i].Height) / 2;
                        break;

                    case BaseLineMode.c:
                        items[i].Y += thickness - items[i].Height;
                        break;
                }
            }
        }

        /// <summary>
        /// Repeats Layout's wrapping walk against available.Width and returns the longest row and
        /// the summed row heights with HorizontalSpace between rows, or Size.Empty for no items;
        /// the earlier example with widths 40, 30, 50 gives 75 by 43.
        /// </summary>
        public override System.Drawing.Size Measure(System.Drawing.Size available, System.Collections.Generic.IList<FlowItem> items)
        {
            if (items.Count == 0)
            {
                return System.Drawing.Size.Empty;
            }

            var lineOffset = 0;
            var longestLine = 0;
            var lineCount = 0;
            var lineLength = 0;
            var lineThickness = 0;
            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];
                if (this.Wrap)
                {
                    if (lineCount > 0)
                    {
                        if (lineLength + this.VerticalSpace + item.Width > available.Width || items[index - 1].FlowBreak)
                        {
                            lineCount = 0;
                            lineOffset += lineThickness + this.HorizontalSpace;
                            // The longest row is updated only when a row closes and once after the
                            // loop, which covers the last row.
                            if (longestLine < lineLength)
                            {
                                longestLine = lineLength;
                            }

                            lineLength = 0;
                            lineThickness = 0;
                        }
                    }
                }

                if (lineCount != 0)
                {
                    lineLength += this.VerticalSpace;
                }

                lineLength += item.Width;
                if (lineThickness < item.Height)
                {
                    lineThickness = item.Height;
                }

                lineCount++;
            }

            lineOffset += lineThickness;
            if (longestLine < lineLength)
            {
                longestLine = lineLength;
            }

            return new System.Drawing.Size(longestLine, lineOffset);
        }

        /// <summary>
        /// Create sets this to false for RightToLeft.
        /// </summary>
        public bool LeftToRight = true;
    }

    private class ColumnFlowArranger : FlowArranger
    {
        /// <summary>
        /// The row walk with the axes swapped: items stack along the height, columns advance across
        /// the width, and wrapping tests against bounds.Height.
        /// </summary>
        public override void Layout(System.Drawing.Rectangle bounds, System.Collections.Generic.IList<FlowItem> items)
        {
            if (items.Count == 0)
            {
                return;
            }

            var lineOffset = 0;
            var lineStart = 0;
            var lineCount = 0;
            var lineLength = 0;
            var lineThickness = 0;
            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];
                if (this.Wrap)
                {
                    if (lineCount > 0)
                    {
                        // The wrap test adds VerticalSpace, the same gap as the item step below.
                        if (lineLength + this.VerticalSpace + item.Height > bounds.Height || items[index - 1].FlowBreak)
                        {
                            this.AlignColumn(bounds, items, lineStart, lineCount, lineLength, lineThickness);
                            lineStart += lineCount;
                            lineCount = 0;
                            // Columns are separated by VerticalSpace, the same gap used between
                            // items inside a column; HorizontalSpace plays no part here.
                            lineOffset += lineThickness + this.VerticalSpace;
                            lineLength = 0;
                            lineThickness = 0;
                        }
                    }
                }

                if (lineCount != 0)
                {
                    lineLength += this.VerticalSpace;
                }

                if (this.TopToBottom)
                {
                    item.Y = bounds.Top + lineLength;
                }
                else
                {
                    // Bottom up, lineLength runs from the bottom edge, so an item's top is Bottom
                    // minus the running length minus its own height.
                    item.Y = bounds.Bottom - lineLength - item.Height;
                }

                lineLength += item.Height;
                // A column's thickness is its widest item.
                if (lineThickness < item.Width)
                {
                    lineThickness = item.Width;
                }

                item.X = bounds.Left + lineOffset;
                lineCount++;
            }

            this.AlignColumn(bounds, items, lineStart, lineCount, lineLength, lineThickness);
            lineOffset += lineThickness;

            // Once every column is placed, HorizontalAlign shifts the whole block across the
            // width: Center by half the slack, Right by all of it, and Left or an unmatched value
            // not at all.
            var shift = 0;
            switch (this.HorizontalAlign)
            {
                case GrapeCity.Framework.Drawing.HorizontalAlignment.Left:
                    break;

                case GrapeCity.Framework.Drawing.HorizontalAlignment.Center:
                    shift = (bounds.Width - lineOffset) / 2;
                    break;

                case GrapeCity.Framework.Drawing.HorizontalAlignment.Right:
                    shift = bounds.Width - lineOffset;
                    break;
            }

            if (shift != 0)
            {
                for (var i = 0; i < items.Count; i++)
                {
                    items[i].X += shift;
                }
            }

            for (var i = 0; i < items.Count; i++)
            {
                items[i].Apply();
            }
        }

        /// <summary>
        /// Vertical counterpart of AlignRow: top-down columns move down for Bottom or Middle,
        /// bottom-up columns move up for Top or Middle, and BaseLineMode.b or c shifts each item
        /// right within the column's thickness.
        /// </summary>
        private void AlignColumn(System.Drawing.Rectangle bounds, System.Collections.Generic.IList<FlowItem> items, int start, int count, int length, int thickness)
        {
            var shift = 0;
            if (this.TopToBottom)
            {
                switch (this.VerticalAlign)
                {
                    case GrapeCity.Framework.Drawing.VerticalAlignment.Bottom:
                        shift = bounds.Height - length;
                        break;

                    case GrapeCity.Framework.Drawing.VerticalAlignment.Middle:
                        shift = (bounds.Height - length) / 2;
                        break;
                }
            }
            else
            {
                switch (this.VerticalAlign)
                {
                    case GrapeCity.Framework.Drawing.VerticalAlignment.Top:
                        shift = -(bounds.Height - length);
                        break;

                    case GrapeCity.Framework.Drawing.VerticalAlignment.Middle:
                        shift = -((bounds.Height - length) / 2);
                        break;
                }
            }

            for (var i = start; i < start + count; i++)
            {
                items[i].Y += shift;
                switch (this.BaseLine)
                {
                    case BaseLineMode.b:
                        items[i].X += (thickness - items[i].Width) / 2;
                        break;

                    case BaseLineMode.c:
                        items[i].X += thickness - items[i].Width;
                        break;
                }
            }
        }

        /// <summary>
        /// The same walk as Layout, against available.Height. The width returned is the summed
        /// column widths plus gaps and the height is the longest column, so the two values are
        /// swapped compared with the row version.
        /// </summary>
        public override System.Drawing.Size Measure(System.Drawing.Size available, System.Collections.Generic.IList<FlowItem> items)
        {
            if (items.Count == 0)
            {
                return System.Drawing.Size.Empty;
            }

            var lineOffset = 0;
            var longestLine = 0;
            var lineCount = 0;
            var lineLength = 0;
            var lineThickness = 0;
            for (var index = 0; index < items.Count; index++)
            {
                var item = items[index];
                if (this.Wrap)
                {
                    if (lineCount > 0)
                    {
                        if (lineLength + this.VerticalSpace + item.Height > available.Height || items[index - 1].FlowBreak)
                        {
                            lineCount = 0;
                            lineOffset += lineThickness + this.VerticalSpace;
                            if (longestLine < lineLength)
                            {
                                longestLine = lineLength;
                            }

                            lineLength = 0;
                            lineThickness = 0;
                        }
                    }
                }

                if (lineCount != 0)
                {
                    lineLength += this.VerticalSpace;
                }

                lineLength += item.Height;
                if (lineThickness < item.Width)
                {
                    lineThickness = item.Width;
                }

                lineCount++;
            }

            lineOffset += lineThickness;
            if (longestLine < lineLength)
            {
                longestLine = lineLength;
            }

            return new System.Drawing.Size(lineOffset, longestLine);
        }

        /// <summary>
        /// Create clears this for BottomUp.
        /// </summary>
        public bool TopToBottom = true;
    }

    /// <summary>
    /// Appends one FlowItem per leaf child for ArrangeChildren; FlowMeasureCollector below does the
    /// same for MeasureChildren.
    /// </summary>
    private sealed class FlowItemCollector
    {
        public System.Collections.Generic.List<FlowItem> Items;

        internal void AddItem(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged)
        {
            this.Items.Add(new FlowItem(element, arranged));
        }
    }

    private sealed class FlowMeasureCollector
    {
        public System.Collections.Generic.List<FlowItem> Items;

        internal void AddItem(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged)
        {
            this.Items.Add(new FlowItem(element, arranged));
        }
    }
}
