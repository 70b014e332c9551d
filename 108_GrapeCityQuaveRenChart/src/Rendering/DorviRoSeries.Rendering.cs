/*
 * Lays out and draws chart series as stacked funnel trapezoids or spike shapes, as single-series
 * segments and as swing boxes, and builds their legend entries. BarRendererBase takes the first
 * visible series and fills a PointSink through the subclass's BuildSegment, then queues the sink
 * as a post-renderer. ColumnSeriesRenderer2 stacks the slices from the top down and makes one item
 * per slice through the virtual CreateBar, then orders the items through the virtual SortItems,
 * both of which MarkerSeriesRenderer overrides. The comparers order items by their distance from
 * the renderer's projection point, which sets the drawing order. PlotBase holds the SeriesLayer
 * context and the shared legend-marker rules that NoMarkerLegendRenderer reuses.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System;
    using System.Collections;
    using Core.Draw;
    using Core.Objects;
    using Graphics;
    using Globalization;
    using System.Drawing;

    /// <summary>
    /// Base for renderers that draw a single series: only the first visible series is rendered,
    /// through a PointSink that a subclass fills in BuildSegment.
    /// </summary>
    internal abstract class BarRendererBase : ValueSeriesBase
    {
        /// <summary>
        /// When true, SortByPosition reorders items so those farthest horizontally from the
        /// renderer's projection point come first; when false the list keeps its order.
        /// </summary>
        private readonly bool sortByDistance;
        /// <summary>
        /// Subclasses add the geometry for one series into the sink; RenderSeries calls it once
        /// with index 0 before the sink is completed.
        /// </summary>
        protected abstract  void BuildSegment(ChartRendererBase renderer, LegendItem3 series, int index, ref PointSink sink);
        protected BarRendererBase(SeriesLayer layer, bool sortByDistance) : base(layer)
        {
            this.sortByDistance = sortByDistance;
        }
        
        protected sealed override void RenderSeries(ChartRendererBase renderer, ref RenderState state)
        {
            // Takes only the first element; GetVisibleSeries below already yields at most one.
            LegendItem3 series = null;
            foreach (object item in this.GetVisibleSeries()) {
                series = (LegendItem3)item;
                break;
            }
            if (series == null) {
                return;
            }
            // With fewer than two points in the first point collection nothing is drawn and no
            // post-renderer is added.
            if (series.FirstPoint.Count >= 2) {
                PointSink sink = new PointSink(this.Context, state.Transform, state.Bounds, false);
                // Sized for seriesCount series and one slot more than pointCount points.
                sink.Initialize(this.seriesCount, this.pointCount + 1);
                this.BuildSegment(renderer, series, 0, ref sink);
                // Order matters: the sink is completed with the series only after BuildSegment has
                // added everything, then queued on state.PostRenderers, so drawing happens in the
                // later pass rather than here.
                sink.Complete(series);
                state.PostRenderers.Add(sink);
            }
        }
        
        /// <summary>
        /// Count and DataPointIndex both map to 1, Value and YValue map to 0, and any other kind
        /// returns -1, which GetSeriesIndexes turns into null.
        /// </summary>
        public override int MapSeriesIndex(SeriesIndexes index)
        {
            int result = -1;
            switch (index) {
                case SeriesIndexes.Count:
                    result = 1;
                    break;
                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    result = 0;
                    break;
                case SeriesIndexes.DataPointIndex:
                    result = 1;
                    break;
            }
            return result;
        }
        
        /// <summary>
        /// Unlike PlotBase.GetVisibleSeries, this stops at the first visible series, so the
        /// returned list has zero or one element.
        /// </summary>
        public override IEnumerable GetVisibleSeries()
        {
            System.Collections.ArrayList visible = new System.Collections.ArrayList();
            foreach (LegendItem3 series in this.Context.Series) {
                if (series.Visible) {
                    visible.Add(series);
                    break;
                }
            }
            return visible;
        }
        /// <summary>
        /// Items must implement IMarkerPosition, or the comparer's cast fails as soon as two
        /// distinct items are compared.
        /// </summary>
        protected void SortByPosition(System.Collections.ArrayList items, ChartRendererBase renderer)
        {
            if (this.sortByDistance) {
                items.Sort(new BarRendererBase.XDistanceComparer(renderer));
            }
        }
        
        /// <summary>
        /// Downswing gets Coral and every other value, including Upswing, gets Blue;
        /// SwingSeriesRenderer uses the same pair as its fallback fills.
        /// </summary>
        protected virtual System.Drawing.Color GetDirectionColor(BarRendererBase.Direction direction)
        {
            if (direction != BarRendererBase.Direction.Downswing) {
                return System.Drawing.Color.Blue;
            }
            return System.Drawing.Color.Coral;
        }
        
        /// <summary>
        /// Returns exactly two markers, first then second, each built from its own marker kind,
        /// line and fill wrapped in a new LineStyle3.
        /// </summary>
        public LegendMarker[] CreateLegendMarkers(GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers firstMarker, GrapeCity.QuaveRen.Chart.Graphics.Line firstLine, BackdropElement firstFill, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers secondMarker, GrapeCity.QuaveRen.Chart.Graphics.Line secondLine, BackdropElement secondFill, string prefix)
        {
            System.Collections.ArrayList markers = new System.Collections.ArrayList();
            string firstLabel = strings.LocalizedString175;
            string secondLabel = strings.LocalizedString081;
            LineStyle3 firstStyle = new LineStyle3();
            firstStyle.Line = firstLine;
            firstStyle.Fill = firstFill;
            // An empty prefix leaves the localized label alone; otherwise the label becomes the
            // prefix, then the resource separator string, then the label.
            LegendMarker firstEntry = new LegendItem2(firstMarker, firstStyle, prefix == string.Empty ? firstLabel : prefix + ResourceStrings.GetString(14503) + firstLabel, null);
            markers.Add(firstEntry);
            LineStyle3 secondStyle = new LineStyle3();
            secondStyle.Line = secondLine;
            secondStyle.Fill = secondFill;
            LegendMarker secondEntry = new LegendItem2(secondMarker, secondStyle, prefix == string.Empty ? secondLabel : prefix + ResourceStrings.GetString(14503) + secondLabel, null);
            markers.Add(secondEntry);
            return markers.ToArray(typeof(LegendMarker)) as LegendMarker[];
        }
        /// <summary>
        /// Orders items by descending horizontal distance from the projection point. For projection
        /// X = 100, an item at X = 40 (distance 60) compared with one at X = 90 (distance 10) gives
        /// Sign(10 - 60) = -1, so the farther item sorts first.
        /// </summary>
        private sealed class XDistanceComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Read once when the comparer is built, so every comparison within one sort measures
            /// from the same point.
            /// </summary>
            private Orientation2 projection;
            public XDistanceComparer(ChartRendererBase renderer)
            {
                this.projection = renderer.GetProjection();
            }

            public int Compare(object x, object y)
            {
                // The same reference returns 0 without casting.
                if (x == y) {
                    return 0;
                }
                BarRendererBase.IMarkerPosition first = (BarRendererBase.IMarkerPosition)x;
                BarRendererBase.IMarkerPosition second = (BarRendererBase.IMarkerPosition)y;
                double distance = Math.Abs(projection.X - first.Position.X);
                return Math.Sign(Math.Abs(this.projection.X - second.Position.X) - distance);
            }
        }
        
        protected enum Direction
        {
            /// <summary>
            /// Upswing
            /// </summary>
            Upswing = 1,
            /// <summary>
            /// Downswing
            /// </summary>
            Downswing = 2
        }

        /// <summary>
        /// Gives XDistanceComparer the point it measures from; SwingElement returns its box center
        /// here.
        /// </summary>
        internal interface IMarkerPosition
        {
            System.Drawing.PointF Position {
                get;
            }
            
        }
    }
    
    /// <summary>
    /// Funnel renderer that stacks one trapezoid per slice from the top down, each narrower than
    /// the last, so the whole stack tapers to a point at the bottom.
    /// </summary>
    internal class ColumnSeriesRenderer2 : FunnelRendererBase
    {
        public ColumnSeriesRenderer2(SeriesLayer layer) : base(layer)
        {
        }
        
        protected override void DrawFunnel(ChartRendererBase renderer, SeriesLayer layer, System.Drawing.PointF center, float width, float height, LegendItem3 series)
        {
            double total;
            FunnelRendererBase.SliceInfo[] slices = this.GetSlices(series, out total);
            int count = slices.Length;
            // Nothing is drawn when there are no slices or when the total is zero or less; total
            // is later used as a divisor.
            if (count <= 0 || total <= 0) {
                return;
            }
            // Also skips a series that has neither defaults nor per-point settings.
            if (series.Defaults == null && !series.Settings.HasEntries) {
                return;
            }
            FunnelSettings settings = series.Defaults as FunnelSettings;
            float gap = 0f;
            // The gap is a fraction of total: Thickness capped by (100 - count) / (count - 1),
            // which is integer arithmetic before the cast, then divided by 100. With 5 slices the
            // cap is 95 / 4 = 23, so a Thickness of 10 gives a gap of 0.1. A single slice, or
            // defaults that are not FunnelSettings, give no gap.
            if (settings != null && count > 1) {
                gap = Math.Min(settings.Thickness, (float)((100 - count) / (count - 1))) / 100;
            }
            System.Collections.ArrayList items = new System.Collections.ArrayList(count);
            System.Collections.ArrayList labels = new System.Collections.ArrayList();
            float widthScale = 1;
            // Heights and offsets in the loop are in data units, and unitHeight turns them into
            // pixels, so the stack spans the given height.
            float totalHeight = (float)total;
            float unitWidth = width / widthScale;
            float unitHeight = height / totalHeight;
            float offset = 0f;
            for (int sliceIndex = 0; sliceIndex < count; sliceIndex++) {
                int pointIndex = slices[sliceIndex].index;
                // Each value is scaled by 1 - (count - 1) * gap, so the slices plus count - 1 gaps
                // of total * gap add up to total. With total 100, three slices and a gap of 0.1,
                // the slices are scaled by 0.8 and the two gaps add 20.
                float sliceHeight = (float)(slices[sliceIndex].IsEmpty ? Double.Epsilon : slices[sliceIndex].Value) * (1f - (count - 1) * gap);
                // The share of the full width still available at this depth; it falls linearly
                // from 1 at offset 0 to 0 at total.
                float topWidth = (totalHeight - offset) * widthScale / totalHeight;
                // Width of the bottom edge as a share of the top edge. With total 100, offset 0
                // and a slice of 40, this gives 60 / 100 = 0.6. The last slice ends at total, so
                // its ratio is 0, and the clamp keeps it from going negative.
                float bottomRatio = Math.Max(0f, (totalHeight - offset - sliceHeight) / (totalHeight - offset));
                // The left edge centers the top width on center.X; the first slice's top sits at
                // center.Y and each later slice starts offset units further down.
                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(center.X + unitWidth * (widthScale - topWidth) / 2f - width / 2f, center.Y + unitHeight * offset, unitWidth * topWidth, unitHeight * sliceHeight);
                RenderItem item = this.CreateBar(bounds, bottomRatio, pointIndex, series);
                items.Add(item);
                // Labels are built only when the series label has a non-empty format.
                if ((series.Appearance != null && series.Appearance.Label != null && series.Appearance.Label.Format.Length > 0)) {
                    labels.AddRange(this.CreateLabels(center, bounds, bottomRatio, width, series, settings, pointIndex, layer));
                }
                // Moves past this slice and one gap; after the last slice the new value is not
                // used.
                offset += sliceHeight + (float)total * gap;
            }
            // Items are drawn in list order, so SortItems decides which overlaps which, and the
            // labels are drawn after all bars so they sit on top.
            this.SortItems(items, renderer);
            foreach (RenderItem element in items) {
                element.Render(renderer);
            }
            if (labels.Count > 0) {
                renderer.DrawItems(labels);
            }
        }
        
        /// <summary>
        /// Returns the label, preceded by a connector polyline when the funnel settings ask for
        /// side labels.
        /// </summary>
        protected System.Collections.ArrayList CreateLabels(System.Drawing.PointF center, System.Drawing.RectangleF bounds, float bottomRatio, float width, LegendItem3 series, FunnelSettings settings, int pointIndex, SeriesLayer layer)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            // A per-point marker takes precedence, and the series appearance is the fallback.
            DataPointMarker marker = series.Settings[pointIndex].Marker;
            if (marker == null) {
                marker = series.Appearance;
            }
            GrapeCity.QuaveRen.Chart.Graphics.TextAnchor anchor;
            System.Drawing.PointF position;
            if (settings != null && settings.ShowLabels) {
                System.Drawing.PointF[] points = new System.Drawing.PointF[2];
                // The connector starts 3 pixels outside the middle of the slice's slanted right
                // side, which at mid-height lies at X + W * (3 + bottomRatio) / 4. It ends at the
                // funnel's right edge, where the label starts.
                if (settings.LabelPlacement == GrapeCity.QuaveRen.Chart.Core.Objects.LabelsPlacement.Right) {
                    points[0] = new System.Drawing.PointF(bounds.X + bounds.Width * (3f + bottomRatio) / 4f + 3f, bounds.Y + bounds.Height / 2f);
                    points[1] = new System.Drawing.PointF(center.X + width / 2f, points[0].Y);
                    anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleLeft;
                    position = points[1];
                } else {
                    // The mirror case for the left side: the middle of the left slanted side is at
                    // X + W * (1 - bottomRatio) / 4, less 3 pixels, and the label ends at the
                    // funnel's left edge.
                    points[1] = new System.Drawing.PointF(bounds.X + bounds.Width * (1f - bottomRatio) / 4f - 3f, bounds.Y + bounds.Height / 2f);
                    points[0] = new System.Drawing.PointF(center.X - width / 2f, points[1].Y);
                    anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.MiddleRight;
                    position = points[0];
                }
                Polyline connector = new Polyline(points);
                // Without an explicit connector line, the connector takes the label text color.
                if (settings.Connector == null) {
                    connector.Line = new GrapeCity.QuaveRen.Chart.Graphics.Line(marker.Label.Text.Color);
                } else {
                    connector.Line = settings.Connector;
                }
                result.Add(connector);
            } else {
                // Without side labels, or without funnel settings, the text is centered on the
                // funnel axis at the slice's mid-height and no connector is added.
                position = new System.Drawing.PointF(center.X, bounds.Y + bounds.Height / 2f);
                anchor = GrapeCity.QuaveRen.Chart.Graphics.TextAnchor.Center;
            }
            GrapeCity.QuaveRen.Chart.Graphics.TextStyle style = new GrapeCity.QuaveRen.Chart.Graphics.TextStyle();
            style.Anchor = anchor;
            style.Color = marker.Label.Text.Color;
            style.Font = marker.Label.Text.Font;
            style.Angle = marker.Label.Text.Angle;
            string text = layer.FormatLabel(series, pointIndex, marker.Label.Format);
            TextShape label = new TextShape(style, position, text);
            label.Backdrop = marker.Label.Background.Backdrop;
            label.Line = marker.Label.Border;
            result.Add(label);
            return result;
        }
        
        /// <summary>
        /// Overridable so that subclasses can draw a different shape in the same slice bounds; fill
        /// and outline are looked up for each point.
        /// </summary>
        protected virtual RenderItem CreateBar(System.Drawing.RectangleF bounds, float bottomRatio, int pointIndex, LegendItem3 series)
        {
            return new ColumnSeriesRenderer2.TrapezoidBar(bounds, bottomRatio, pointIndex, series.MouseHandler) {Fill = series.GetBackdrop(pointIndex, bounds, false), Outline = series.GetLine(pointIndex)};
        }
        
        /// <summary>
        /// The default keeps the slices in their order, top to bottom.
        /// </summary>
        protected virtual void SortItems(System.Collections.ArrayList items, ChartRendererBase renderer)
        {
        }
        /// <summary>
        /// Draws one slice as a trapezoid whose top spans the full bounds width and whose bottom is
        /// bottomRatio of that width, centered.
        /// </summary>
        private class TrapezoidBar : RenderItem
        {
            private System.Drawing.RectangleF bounds;
            private float bottomRatio;
            private GrapeCity.QuaveRen.Chart.Graphics.Line outline;
            private GrapeCity.QuaveRen.Chart.Graphics.Backdrop fill;
            public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Fill 
            {
                get {
                    return this.fill;
                }
                set {
                    this.fill = value;
                }
            }
            
            public GrapeCity.QuaveRen.Chart.Graphics.Line Outline 
            {
                get {
                    return this.outline;
                }
                set {
                    this.outline = value;
                }
            }
            public TrapezoidBar(System.Drawing.RectangleF bounds, float bottomRatio, int index, GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler mouseHandler) : base(index, mouseHandler)
            {
                this.bounds = bounds;
                this.bottomRatio = bottomRatio;
            }
            protected override void DrawContent(ChartRendererBase renderer)
            {
                float left = this.bounds.X;
                float top = this.bounds.Y;
                float width = this.bounds.Width;
                float height = this.bounds.Height;
                // The points run top-left, bottom-left, bottom-right, top-right. For a width of
                // 100 and a ratio of 0.6, the bottom runs from left + 20 to left + 80.
                System.Drawing.PointF[] points = new System.Drawing.PointF[] {
                        new System.Drawing.PointF(left, top),
                        new System.Drawing.PointF(left + width * (1f - this.bottomRatio) / 2f, top + height),
                        new System.Drawing.PointF(left + width * (1f + this.bottomRatio) / 2f, top + height),
                        new System.Drawing.PointF(left + width, top)
                    };
                // The fill is skipped when it is absent or empty; the outline is handled on its
                // own, so a slice can have either, both or neither.
                if ((this.Fill != null && (this.Fill.IsEmpty == false))) {
                    renderer.FillPolygon(this.Fill, points);
                }
                if (this.Outline != null) {
                    renderer.DrawPolyline(this.Outline, points, true);
                }
            }
        }
    }
    
    /// <summary>
    /// Same funnel layout, but each slice is drawn as a spike shape and the items are sorted by
    /// their vertical distance from the projection.
    /// </summary>
    internal sealed class MarkerSeriesRenderer : ColumnSeriesRenderer2
    {
        public MarkerSeriesRenderer(SeriesLayer layer) : base(layer)
        {
        }
        protected override RenderItem CreateBar(System.Drawing.RectangleF bounds, float bottomRatio, int pointIndex, LegendItem3 series)
        {
            return new MarkerSeriesRenderer.MarkerElement(bounds, bottomRatio, pointIndex, series) {Fill = series.GetBackdrop(pointIndex, bounds, false), Outline = series.GetLine(pointIndex)};
        }
        
        protected override void SortItems(System.Collections.ArrayList items, ChartRendererBase renderer)
        {
            // The item farthest from the projection along Y comes first.
            items.Sort(new MarkerSeriesRenderer.MarkerElement.YPositionComparer(renderer));
        }
        /// <summary>
        /// Stores the slice bounds and ratio and chooses the shape only when it is drawn.
        /// </summary>
        private class MarkerElement : RenderItem
        {
            private System.Drawing.RectangleF bounds;
            private float ratio;
            private System.Drawing.PointF center;
            /// <summary>
            /// SquareBase unless funnel settings override it in the constructor, which also reads
            /// the angle; without funnel settings the angle stays 0.
            /// </summary>
            private GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle baseStyle = GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle.SquareBase;
            private float angle;
            private GrapeCity.QuaveRen.Chart.Graphics.Line outline;
            private GrapeCity.QuaveRen.Chart.Graphics.Backdrop fill;
            public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Fill
            {
                get {
                    return this.fill;
                }
                set {
                    this.fill = value;
                }
            }
            
            public GrapeCity.QuaveRen.Chart.Graphics.Line Outline 
            {
                get {
                    return this.outline;
                }
                set {
                    this.outline = value;
                }
            }
            
            public System.Drawing.PointF Center 
            {
                get {
                    return this.center;
                }
            }
            public MarkerElement(System.Drawing.RectangleF bounds, float ratio, int index, LegendItem3 series) : base(index, series.MouseHandler)
            {
                this.bounds = bounds;
                this.ratio = ratio;
                // Center of the slice bounds, read by YPositionComparer.
                this.center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                FunnelSettings settings = series.Defaults as FunnelSettings;
                if (settings != null) {
                    this.baseStyle = settings.BaseShape;
                    this.angle = settings.Angle;
                }
            }
            protected override void DrawContent(ChartRendererBase renderer)
            {
                RenderItem shape;
                // SquareBase gives a four-spike shape whose spike length is the slice's bottom
                // ratio, starting at the angle; any other base gives a SpikeElement tapered by the
                // same ratio. A new shape is built on every draw.
                if (this.baseStyle == GrapeCity.QuaveRen.Chart.Core.Objects.BaseStyle.SquareBase) {
                    shape = new SpikeShape(this.Outline, this.Fill, this.bounds) {SpikeLength = this.ratio, StartAngle = this.angle, SpikeCount = 4, Scale = 1f};
                } else {
                    shape = new SpikeElement(this.Outline, this.Fill, this.bounds) {Taper = this.ratio, Spread = 1f};
                }
                renderer.DrawItem(shape);
            }
            /// <summary>
            /// Same rule as XDistanceComparer, but along Y and using MarkerElement centers; any
            /// other item type fails the cast.
            /// </summary>
            internal sealed class YPositionComparer : System.Collections.IComparer
            {
                private Orientation2 projection;
                public YPositionComparer(ChartRendererBase renderer)
                {
                    this.projection = renderer.GetProjection();
                }

                public int Compare(object x, object y)
                {
                    if (x == y) {
                        return 0;
                    }
                    MarkerElement first = (MarkerElement)x;
                    MarkerElement second = (MarkerElement)y;
                    double distance = Math.Abs(this.projection.Y - first.Center.Y);
                    return Math.Sign(Math.Abs(this.projection.Y - second.Center.Y) - distance);
                }
            }
        }
    }
    
    /// <summary>
    /// Root of the plot renderers: holds the SeriesLayer exposed as Context and supplies the
    /// default series listing, index mapping and legend building.
    /// </summary>
    internal abstract class PlotBase
    {
        private readonly SeriesLayer layer;
        public abstract  void Render(ChartRendererBase renderer, ref RenderState state);
        public abstract  int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes index);
        protected PlotBase(SeriesLayer layer)
        {
            this.layer = layer;
        }
        
        /// <summary>
        /// Returns every visible series in Context order; BarRendererBase narrows this to the first
        /// one.
        /// </summary>
        public virtual IEnumerable GetVisibleSeries()
        {
            System.Collections.ArrayList visible = new System.Collections.ArrayList();
            foreach (LegendItem3 series in this.Context.Series) {
                if (series.Visible) {
                    visible.Add(series);
                }
            }
            return visible;
        }
        public virtual bool HasLegendEntries 
        {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns no markers by default; NoMarkerLegendRenderer overrides this.
        /// </summary>
        public virtual LegendMarker[] GetLegendMarkers(LegendItem3 series)
        {
            return null;
        }
        
        public virtual LegendMarker CreateLegendMarker(GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers markerKind, ChartObjectBase style, string text, DataPointMarker pointMarker)
        {
            // The style is passed on as LineStyle3, so any other style type reaches LegendItem2 as
            // null.
            return new LegendItem2(markerKind, style as LineStyle3, text, pointMarker);
        }
        
        /// <summary>
        /// A non-negative result from MapSeriesIndex becomes a one-element array, and a negative
        /// one becomes null.
        /// </summary>
        public virtual int[] GetSeriesIndexes(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes index)
        {
            int mapped = this.MapSeriesIndex(index);
            if (mapped >= 0) {
                return new int[] {mapped};
            }
            return null;
        }
        
        protected LegendMarker[] BuildLegendMarkers(LegendItem3 series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers markerKind)
        {
            return this.CollectLegendMarkers(series, markerKind);
        }
        /// <summary>
        /// Works in two modes. A selected series gets one marker per non-empty point below
        /// MinimumOffset, using the point's LineStyle3 entry when there is one and skipping points
        /// whose entry style is hidden. An unselected series gets markers only for points with a
        /// visible LineStyle3 entry, and gets a single series-level marker when no point qualifies.
        /// </summary>
        protected LegendMarker[] CollectLegendMarkers(LegendItem3 series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers markerKind)
        {
            System.Collections.ArrayList markers = new System.Collections.ArrayList();
            if (series.IsSelected) {
                // A selected series with no owner or no per-point settings yields an empty array,
                // because the fallback marker below applies only to unselected series.
                if ((series.Owner != null && series.Settings.HasEntries)) {
                    for (int pointIndex = 0; pointIndex < series.MinimumOffset; pointIndex++) {
                        if (!series.FirstPoint.IsEmpty(pointIndex)) {
                            ChartObjectBase style = null;
                            string label = string.Empty;
                            DataPointMarker pointMarker = null;
                            if (series.Settings.Contains(pointIndex)) {
                                SeriesEntry entry = series.Settings[pointIndex];
                                if (entry != null && entry.Style != null && entry.Style.Visible == false) {
                                    continue;
                                }
                                if ((entry != null && entry.Style is LineStyle3)) {
                                    style = entry.Style;
                                    label = entry.Style.Name;
                                    pointMarker = entry.Marker;
                                }
                            }
                            // The label falls back from the style name to the series default
                            // label, then to a resource string.
                            if (label.Length <= 0) {
                                label = series.DefaultLabel;
                            }
                            if (label.Length <= 0) {
                                label = ResourceStrings.GetString(14680);
                            }
                            // The label is passed through FormatLabel for this point, so its text
                            // can depend on the point's values.
                            string text = this.Context.FormatLabel(series, pointIndex, label);
                            // A missing point style or marker falls back to the series defaults
                            // and appearance.
                            LegendMarker marker = this.CreateLegendMarker(markerKind, style == null ? series.Defaults : style, text, pointMarker == null ? series.Appearance : pointMarker);
                            markers.Add(marker);
                        }
                    }
                }
            } else {
                if ((series.Owner != null && series.Settings.HasEntries)) {
                    for (int pointIndex = 0; pointIndex < series.MinimumOffset; pointIndex++) {
                        if ((series.Settings.Contains(pointIndex) && !series.FirstPoint.IsEmpty(pointIndex))) {
                            SeriesEntry entry = series.Settings[pointIndex];
                            if ((entry != null && entry.Style is LineStyle3 && entry.Style.Visible)) {
                                string label = entry.Style.Name;
                                if (label.Length <= 0) {
                                    label = series.DefaultLabel;
                                }
                                if (label.Length <= 0) {
                                    label = ResourceStrings.GetString(14680);
                                }
                                string text = this.Context.FormatLabel(series, pointIndex, label);
                                LegendMarker marker = this.CreateLegendMarker(markerKind, entry.Style, text, entry.Marker);
                                markers.Add(marker);
                            }
                        }
                    }
                }
                // Ensures that an unselected series always shows at least one legend entry.
                if (markers.Count == 0) {
                    LegendMarker defaultMarker = this.CreateLegendMarker(markerKind, series.Defaults, GetLegendLabel(series), series.Appearance);
                    markers.Add(defaultMarker);
                }
            }
            return markers.ToArray(typeof(LegendMarker)) as LegendMarker[];
        }
        
        /// <summary>
        /// Returns DefaultLabel when it is non-empty, and Tag otherwise.
        /// </summary>
        protected static string GetLegendLabel(LegendItem3 series)
        {
            string label = series.DefaultLabel;
            if (label == null || label.Length <= 0) {
                label = series.Tag;
            }
            return label;
        }
        
        public SeriesLayer Context
        {
            get {
                return this.layer;
            }
        }
    }
    
    /// <summary>
    /// Swing-bar renderer whose boxes take their fills from UpDownSeries settings and implement
    /// IMarkerPosition, so they can be sorted by distance.
    /// </summary>
    internal sealed class SwingSeriesRenderer : UpDownBarRenderer
    {
        public SwingSeriesRenderer(SeriesLayer layer) : base(layer, true)
        {
        }
       
        protected override RenderItem CreateBarMarker(System.Drawing.RectangleF bounds, BarRendererBase.Direction direction, ChartObjectBase style)
        {
            // The style is read as UpDownSeries, and its backdrops and connector line are used
            // directly.
            UpDownSeries settings = style as UpDownSeries;
            // Downswing takes the bottom backdrop and anything else takes the top one; a missing
            // backdrop falls back to Coral or Blue, the same colors as GetDirectionColor.
            GrapeCity.QuaveRen.Chart.Graphics.Backdrop fill = direction == BarRendererBase.Direction.Downswing ? settings.BottomBackdrop : settings.TopBackdrop;
            if (fill == null) {
                fill = direction == BarRendererBase.Direction.Downswing ? new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Coral) : new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Blue);
            }
            return new SwingSeriesRenderer.SwingElement(settings.Connector, fill, bounds);
        }
        /// <summary>
        /// Wraps a box shape and exposes its center both directly and as IMarkerPosition.Position
        /// for XDistanceComparer.
        /// </summary>
        private class SwingElement : RenderItem, BarRendererBase.IMarkerPosition
        {
            private readonly RenderItem content;
            private readonly System.Drawing.PointF center;
            public System.Drawing.PointF Center 
            {
                get {
                    return this.center;
                }
            }

            System.Drawing.PointF BarRendererBase.IMarkerPosition.Position
            {
                get {
                    return this.center;
                }
            }
            
            public SwingElement(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop fill, System.Drawing.RectangleF bounds)
            {
                BackdropBox box = new BackdropBox(line, fill, bounds);
                // The box depth equals the bar width, and the box is offset by half that width.
                box.Thickness = bounds.Width;
                box.ZOffset = bounds.Width / 2f;
                this.content = box;
                this.center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
            }

            protected override void DrawContent(ChartRendererBase renderer)
            {
                renderer.DrawItem(this.content);
            }
        }
    }
    
    /// <summary>
    /// Legend renderer whose entries use StdLegendMarkers.None and are built by the shared
    /// CollectLegendMarkers rules.
    /// </summary>
    internal sealed class NoMarkerLegendRenderer : LegendRendererBase
    {
        public NoMarkerLegendRenderer(SeriesLayer layer) : base(layer)
        {
        }
        
        public override LegendMarker[] GetLegendMarkers(LegendItem3 series)
        {
            return this.BuildLegendMarkers(series, StdLegendMarkers.None);
        }
    }
}
