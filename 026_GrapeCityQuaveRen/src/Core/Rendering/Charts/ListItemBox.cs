/*
 * Lays out one list item as a block box that reserves a gutter of MarkerSpacing units in its
 * padding and owns the marker box drawn beside or inside its text. UpdateMarker reads the item's
 * computed list-style-position and list-style-type and builds the marker once, giving counter
 * styles the item's 1-based position among sibling list items and the list's item count. An inside
 * marker is put on the first line box requested during layout. An outside marker is measured and
 * positioned in MeasureContent, then drawn by Draw in coordinates translated to the item's bounds.
 */
using GrapeCity.QuaveRen.FormattedText.Layout;
using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ListItemBox : LayoutBox2
    {
        /// <summary>
        /// Gutter width added to the item's padding; ListMarkerBox also uses it as the measured
        /// width of shape markers.
        /// </summary>
        internal static readonly float MarkerSpacing = 200f;
        /// <summary>
        /// Set by UpdateMarker when list-style-position is "inside" (case-insensitive); any other
        /// value gives an outside marker.
        /// </summary>
        private bool markerInside;
        /// <summary>
        /// Null until UpdateMarker creates it, and stays null for list-style-type none.
        /// </summary>
        private ListMarkerBox marker;

        public ListItemBox(StyledElement element, ContainerBox container, RenderContext2 context) : base((XmlNode) element, container,
            BoxType.Block, context)
        {
            string val1 = this.ComputedStyle().GetPropertyValue("direction");
            // AllowsSplit is true for any direction other than "rtl" (case-insensitive), including
            // an empty or missing value, and is used below as the left-to-right flag.
            this.AllowsSplit = !"rtl".Equals(val1, StringComparison.InvariantCultureIgnoreCase);
            if (this.AllowsSplit)
            {
                // Left-to-right items widen the padding at index 3, and right-to-left items widen
                // index 1; the layout manager offsets are then reset so content starts past the
                // gutter.
                base.Edges.Paddings[3] += ListItemBox.MarkerSpacing;
                base.LayoutManager.SetOffsets(LayoutBox2.GetTopLeftOffset(base.Edges), LayoutBox2.GetBottomRightOffset(base.Edges));
            }
            else
            {
                base.Edges.Paddings[1] += ListItemBox.MarkerSpacing;
                base.LayoutManager.SetOffsets(LayoutBox2.GetTopLeftOffset(base.Edges), LayoutBox2.GetBottomRightOffset(base.Edges));
            }
        }

        public override LineBox RequestLineBox(LayoutBox box)
        {
            // Read before the base call, so the flag is true only when this request creates the
            // item's first line.
            bool flag = this.Lines.Count == 0;
            LineBox lineBox = base.RequestLineBox(box);
            if (flag && this.marker != null && this.markerInside)
                lineBox.AddBox(this.marker);
            return lineBox;
        }

        protected override SizeF MeasureContent(SizeF maxSize)
        {
            SizeF size = new SizeF();
            // The marker is measured first because its height is needed below when it has no
            // baseline.
            if (this.marker != null)
                size = this.marker.Measure(maxSize);
            SizeF newSize = base.MeasureContent(maxSize);
            // Inside markers flow with the text on the first line, so only outside markers get a
            // position here.
            if (this.marker == null || this.markerInside)
                return newSize;
            PointF markerLoc = PointF.Empty;
            // A marker with a baseline is aligned to the first line's baseline, e.g. line baseline
            // 240 and marker baseline 180 give Y = 60; without lines Y stays 0.
            if (this.marker.Baseline != 0f)
            {
                if (this.Lines.Count > 0)
                    markerLoc.Y = this.Lines[0].Baseline - this.marker.Baseline;
            }
            else
                markerLoc.Y = size.Height - this.marker.MeasureMarker().Height;
            // Right-to-left markers sit in the gutter at the right edge, e.g. content width 3000
            // gives X = 2800; left-to-right markers stay at X = 0.
            if (!this.AllowsSplit)
                markerLoc.X = newSize.Width - ListItemBox.MarkerSpacing;
            this.marker.Location = markerLoc;
            this.marker.Depth = this.Depth;
            // ListMarkerBox.Draw reads AllowsSplit to decide whether to shift counter text inside
            // the gutter.
            this.marker.AllowsSplit = this.AllowsSplit;
            return newSize;
        }

        internal ListMarkerBox Marker
        {
            get { return this.marker; }
        }

        internal void UpdateMarker()
        {
            CssStyle computedStyle1 = this.ComputedStyle();
            string str = computedStyle1.GetPropertyValue("list-style-position");
            this.markerInside = "inside".Equals(str, StringComparison.InvariantCultureIgnoreCase);
            // The marker is built only once; later calls refresh just the inside/outside flag.
            if (this.marker != null)
                return;
            ListStyleType listStyleType = ListMarkerBox.ParseListStyleType(computedStyle1.GetPropertyValue("list-style-type"));
            switch (listStyleType)
            {
                case ListStyleType.None:
                    return;
                case ListStyleType.Decimal:
                case ListStyleType.DecimalLeadingZero:
                case ListStyleType.UpperLatin:
                case ListStyleType.LowerLatin:
                case ListStyleType.LowerGreek:
                case ListStyleType.Armenian:
                case ListStyleType.Georgian:
                case ListStyleType.UpperRoman:
                case ListStyleType.LowerRoman:
                    // Only counter styles need the index and count; every other style gets -1 for
                    // both.
                    this.marker = new ListMarkerBox(this, listStyleType, ListItemBox.GetItemIndex(this.Container, this), ListItemBox.CountListItems(this.Container), this.Content.Element, this.RenderContext);
                    break;
                default:
                    this.marker = new ListMarkerBox(this, listStyleType, -1, -1, this.Content.Element, this.RenderContext);
                    break;
            }
        }

        public override void Draw(GraphicsRenderContext context, RenderContent content)
        {
            // Nothing is drawn for boxes whose layout status is unknown or that overflowed.
            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.Unknown)
                return;
            if (content.CurrentBoxStatus.Status == BoxLayoutStatus.Overflow)
                return;
            base.Draw(context, content);
            PointF location = this.Location;
            SizeF size = this.Size;
            RectangleF bounds = new RectangleF(location, size);
            context.Canvas.PushState();
            // The translation is prepended so the marker's Location, which is relative to the
            // item, lands inside the item's bounds.
            context.Canvas.Transform = MatrixEx.Translate(context.Canvas.Transform, bounds.Location.X, bounds.Location.Y, MatrixOrderEx.Prepend);
            // Inside markers are drawn with their line box, so only an outside marker is drawn
            // here, and only when the item has children and BorderRenderer2.IsLayoutExhausted
            // reports true for the current status.
            if (this.SortedChildren.Count > 0 && BorderRenderer2.IsLayoutExhausted(this, content.CurrentBoxStatus) && (!this.markerInside && this.marker != null))
                this.marker.Draw(context, content);
            context.Canvas.PopState();
        }

        /// <summary>
        /// Returns the 1-based position among list-item siblings only, e.g. the third ListItemBox
        /// child gives 3 even with other boxes between them; if the item isn't found, the result is
        /// one more than the number of list items.
        /// </summary>
        internal static int GetItemIndex(ContainerBox container, ListItemBox listItemBox)
        {
            int num = 1;
            foreach (LayoutBox child in container.Children)
            {
                if (child is ListItemBox)
                {
                    if (child == listItemBox)
                        break;
                    ++num;
                }
            }
            return num;
        }

        /// <summary>
        /// A LayoutBox2 container supplies its own ListLineCount; other containers have their
        /// list-item children counted.
        /// </summary>
        internal static int CountListItems(ContainerBox container)
        {
            LayoutBox2 box = container as LayoutBox2;
            if (box != null)
                return box.ListLineCount;
            int num = 0;
            foreach (LayoutBox child in container.Children)
            {
                if (child is ListItemBox)
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Returns -1 when the container isn't a LayoutBox2; callers treat a non-positive value as
        /// no shared width.
        /// </summary>
        internal static float GetMaxMarkerWidth(ContainerBox container)
        {
            LayoutBox2 box = container as LayoutBox2;
            if (box != null)
                return box.MaxListMarkerWidth;
            return -1f;
        }
    }
}
