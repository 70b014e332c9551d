/*
 * Lays out bar-like markers for each visible category and series and hands them to the renderer.
 * SeriesLayoutBase.LayoutLegend first runs ComputeLayout, which fixes the first visible index, the
 * visible count, the bar width, the gap before the first bar and the baseline. It then asks the
 * subclass's CalculateMarker for a shape and anchor per point, records the anchors in a
 * SeriesPointBuffer, sorts the shapes with SpikeEntry.PositionComparer and adds them.
 * SimpleSpikeMarker emits flat rectangles, while SpikeMarker picks a box, a SpikeBubble or a
 * ConeRenderer from the BarSeriesStyle. Because the layout fields are shared state,
 * CalculateMarker and TryGetBarBounds depend on ComputeLayout having run earlier in the same pass.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Represents a spike. 
	/// </summary>
	internal sealed class SimpleSpikeMarker : SeriesLayoutBase
	{
		public SimpleSpikeMarker( ChartLayer layer )
			: base( layer )
		{
		}

		/// <summary>
		/// The style comes per point from Presentation. A style that is not a BorderStyle2, or one
		/// with neither a usable stroke nor a fill, yields a null item and an empty anchor.
		/// </summary>
		protected override void CalculateMarker( GrapeCity.QuaveRen.Chart.Rendering.DataSeries series, int seriesIndex, int pointIndex, out GrapeCity.QuaveRen.Chart.Rendering.ChartItem item, out System.Drawing.PointF anchor, GrapeCity.QuaveRen.Chart.Rendering.SeriesPointBuffer buffer )
		{
			BorderStyle2
				style;

			if ((style = series.Presentation[pointIndex].Style as BorderStyle2) != null)
			{
				System.Drawing.RectangleF
					bounds = System.Drawing.RectangleF.Empty;

				System.Drawing.PointF
					position = System.Drawing.PointF.Empty;

				// When the bar is too small, TryGetBarBounds returns false, which drops only the
				// stroke. A fill is still used whenever the bar height is positive.
				bool
					hidden = !this.TryGetBarBounds( series, seriesIndex, pointIndex, ref bounds, ref position );

				bool
					hasStroke = style != null && style.Stroke != null && style.Stroke.Weight > 0;

				GrapeCity.QuaveRen.Chart.Graphics.Line
					line = !hidden & hasStroke ? style.Stroke : null;

				GrapeCity.QuaveRen.Chart.Graphics.Backdrop
					backdrop = null;

				if (style != null && style.Fill != null && bounds.Height > 0)
				{
					// InvertedY is set on the object that Clone returns, not on
					// style.Fill.Backdrop.
					backdrop = (GrapeCity.QuaveRen.Chart.Graphics.Backdrop)style.Fill.Backdrop.Clone( );
					backdrop.InvertedY = true;
				}

				if (backdrop != null || line != null)
				{
					item = new GrapeCity.QuaveRen.Chart.Rendering.RectanglePolygon( line, backdrop, bounds );
					anchor = position;
					return;
				}
			}

			item = null;
			anchor = System.Drawing.PointF.Empty;
		}
	}

    #region Class SpikeMarker

    /// <summary>
    /// Represents a spike drawn as a box, cylinder, cone or pyramid.
    /// </summary>
    internal sealed class SpikeMarker : SeriesLayoutBase
    {
        public SpikeMarker(ChartLayer layer)
            : base(layer)
        {
        }

        /// <summary>
        /// Unlike SimpleSpikeMarker, a style that is not a BorderStyle2 becomes null here. That
        /// leaves no stroke and no fill, so the point ends in the early exit below.
        /// </summary>
        protected override void CalculateMarker(GrapeCity.QuaveRen.Chart.Rendering.DataSeries series, int seriesIndex, int pointIndex, out GrapeCity.QuaveRen.Chart.Rendering.ChartItem item, out System.Drawing.PointF anchor, GrapeCity.QuaveRen.Chart.Rendering.SeriesPointBuffer buffer)
        {
            var
                style = series.Presentation[pointIndex].Style as BorderStyle2;

            var
                bounds = System.Drawing.RectangleF.Empty;

            var
                position = System.Drawing.PointF.Empty;

            bool
                hidden = !this.TryGetBarBounds(series, seriesIndex, pointIndex, ref bounds, ref position);

            bool
                hasStroke = style != null && style.Stroke != null && style.Stroke.Weight > 0;

            GrapeCity.QuaveRen.Chart.Graphics.Line
                line = !hidden & hasStroke ? style.Stroke : null;

            GrapeCity.QuaveRen.Chart.Graphics.Backdrop
                backdrop = null;

            if (style != null && style.Fill != null && bounds.Height > 0)
            {
                backdrop = style.Fill.Backdrop.Clone() as GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
                backdrop.InvertedY = true;
            }

            // Points with no stroke and no fill, and every point when barWidth is below
            // float.Epsilon, get an empty buffer point at pointIndex - firstIndex. This is the
            // same slot that LayoutLegend then writes with the returned empty anchor.
            if ((backdrop == null && line == null) || this.barWidth < float.Epsilon)
            {
                buffer.SetPoint(seriesIndex, pointIndex - this.firstIndex, System.Drawing.PointF.Empty);
                item = null;
                anchor = System.Drawing.PointF.Empty;
                return;
            }

            var
                barStyle = style as BarSeriesStyle;

            // Direction follows the sign of the value: 0 and positive values point Up, negative
            // values Down.
            var
                direction = series.FirstPoint[pointIndex] >= 0
                    ? GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections.Up
                    : GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections.Down;

            // A style that is not a BarSeriesStyle, or one whose Style is Bar, is drawn as a box.
            if (IsPlainBar(barStyle))
            {
                float
                    depth = 100;

                if (barStyle != null)
                {
                    depth = barStyle.MaxWidth;
                }

                var
                    box = new GrapeCity.QuaveRen.Chart.Rendering.SideFaceRenderer(line, backdrop, bounds);

                // Depth is MaxWidth percent of the bar width, and the box is offset by half of it.
                // A bar 20 wide with MaxWidth 50 gives Depth 10 and Offset 5; without a
                // BarSeriesStyle the depth equals the width.
                box.Depth = bounds.Width * depth / 100;
                box.Offset = box.Depth / 2;
                item = box;
            }
            else if (barStyle.Style == GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Bar
                || barStyle.Style == GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Pyramid
                || barStyle.Style == GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Custom)
            {
                // Pyramid and Custom styles are drawn as a SpikeBubble, while Cone and every other
                // style reach CreateSimpleSpike.
                item = CreateSpike(barStyle, bounds, backdrop, line, direction);
            }
            else
            {
                item = CreateSimpleSpike(barStyle, bounds, backdrop, line, direction);
            }

            anchor = position;
        }

        internal static GrapeCity.QuaveRen.Chart.Rendering.ChartItem CreateSpike(BarSeriesStyle style, System.Drawing.RectangleF bounds, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections direction)
        {
            var
                spike = new GrapeCity.QuaveRen.Chart.Rendering.SpikeBubble(line, backdrop, bounds);

            int
                sides;

            float
                angle;

            // Custom styles take their side count from GapWidth and their start angle from Angle.
            // Pyramid and other styles use 4 sides at 45 degrees.
            if (style.Style == GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Custom)
            {
                sides = style.GapWidth;
                angle = style.Angle;
            }
            else
            {
                sides = 4;
                angle = 45;
            }

            // Inset comes from GetStartScale, which is 0 for Pyramid and Overlap percent for
            // Custom.
            spike.Inset = GetStartScale(style);
            spike.SpikeLength = style.MaxWidth / 100;
            spike.SideCount = sides;
            // The angle is converted from degrees to radians, so 45 becomes about 0.785.
            spike.StartAngle = (float)System.Math.PI * angle / 180;
            spike.Direction = direction;
            return spike;
        }

        internal static GrapeCity.QuaveRen.Chart.Rendering.ChartItem CreateSimpleSpike(BarSeriesStyle style, System.Drawing.RectangleF bounds, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Shapes.SpikeDirections direction)
        {
            // The cone's start scale comes from GetStartScale and its end scale from MaxWidth
            // divided by 100.
            return new GrapeCity.QuaveRen.Chart.Rendering.ConeRenderer(line, backdrop, bounds)
            {
                StartScale = GetStartScale(style),
                EndScale = style.MaxWidth / 100,
                Direction = direction
            };
        }

        /// <summary>
        /// Maps the bar style to a start scale: Pyramid gives 0, Cone and Custom give Overlap / 100
        /// (Overlap 40 gives 0.4), and any other style gives 1.
        /// </summary>
        private static float GetStartScale(BarSeriesStyle style)
        {
            int
                percent;

            switch (style.Style)
            {
                case GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Pyramid:
                    percent = 0;
                    break;
                case GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Cone:
                case GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Custom:
                    percent = style.Overlap;
                    break;
                default:
                    percent = 100;
                    break;
            }

            // Dividing by 100f keeps the result fractional, whereas integer division would turn 40
            // into 0.
            return percent / 100f;
        }

        private static bool IsPlainBar(BarSeriesStyle style)
        {
            // A null style counts as a plain bar.
            return style == null || style.Style == GrapeCity.QuaveRen.Chart.Core.Objects.BarStyle.Bar;
        }
    }

    #endregion Class SpikeMarker

    #region Class SeriesLayoutBase

    internal abstract class SeriesLayoutBase : LegendRendererBase, IScalable
    {
        /// <summary>
        /// Scaling through IScalable reads and writes BarWidthPercent, so its clamp to zero also
        /// applies here.
        /// </summary>
        float IScalable.Scale { get => BarWidthPercent; set => BarWidthPercent = value; }
        #region Fields (8) 

        /// <summary>
        /// First category index laid out; buffer columns are counted relative to it.
        /// </summary>
        protected int firstIndex;
        protected int visibleCount;
        /// <summary>
        /// Horizontal gap from a category's left edge to the first series' bar, which centres the
        /// group of bars in the slot.
        /// </summary>
        protected float offset;
        protected int seriesCount;
        protected float barWidth;
        /// <summary>
        /// Position on the target axis where bars start, computed from NullValue.
        /// </summary>
        protected float baseValue;
        /// <summary>
        /// Space between bar groups in bar widths times 100. The default 100 leaves one bar width
        /// per category, split evenly on both sides.
        /// </summary>
        private float barWidthPercent = 100;
        /// <summary>
        /// NaN means no explicit baseline value is given, so ToAxisValue chooses one.
        /// </summary>
        public double NullValue = double.NaN;

        #endregion Fields 

        #region Constructors (1)

        protected SeriesLayoutBase(ChartLayer layer)
            : base(layer)
        {
        }

        #endregion Constructors 

        #region Methods (8) 

        /// <summary>
        /// Must set item to the shape to draw, or null, and anchor to the point stored in the
        /// buffer. The buffer is passed so that implementations can write points themselves.
        /// </summary>
        protected abstract void CalculateMarker(GrapeCity.QuaveRen.Chart.Rendering.DataSeries series, int seriesIndex, int pointIndex, out GrapeCity.QuaveRen.Chart.Rendering.ChartItem item, out System.Drawing.PointF anchor, GrapeCity.QuaveRen.Chart.Rendering.SeriesPointBuffer buffer);

        public override void LayoutLegend(ChartRendererBase renderer, ref RenderContext renderContext)
        {
            // ComputeLayout must run first, since the checks below and every CalculateMarker call
            // read the fields it sets.
            this.ComputeLayout(renderer);

            var
                scaleMax = (double)this.Context.SourceSpace.ScaleMax;

            var
                scaleMin = (double)this.Context.SourceSpace.ScaleMin;

            // An empty category range, an empty or inverted scale, or no series draws nothing, but
            // Finish still runs, as it does at the normal end.
            if (this.visibleCount == 0 || scaleMax <= scaleMin || this.seriesCount == 0)
            {
                this.Finish();
                return;
            }

            var
                entries = new System.Collections.ArrayList();

            var
                buffer = new SeriesPointBuffer(this.Context, renderContext.Scale, renderContext.Index, false);

            // The buffer has one row per series and one column per visible category.
            buffer.AllocatePoints(this.seriesCount, this.visibleCount);

            var
                seriesIndex = 0;

            foreach (DataSeries series in this.GetSeries())
            {
                // Series with no points still take a slot, as ComputeLayout counts every series.
                if (series.FirstPoint != null && series.FirstPoint.Count != 0)
                {
                    // The count is capped by both the series length and the visible window. A
                    // series of 10 points with firstIndex 8 and visibleCount 5 gives 2.
                    var
                        count = System.Math.Min(series.FirstPoint.Count - this.firstIndex, this.visibleCount);

                    for (int position = 0; position < count; position++)
                    {
                        var
                            pointIndex = this.firstIndex + position;

                        // Points that IsSelected reports are skipped, and this loop leaves their
                        // buffer slot unwritten.
                        if (!series.FirstPoint.IsSelected(pointIndex))
                        {
                            System.Drawing.PointF
                                anchor;

                            GrapeCity.QuaveRen.Chart.Rendering.ChartItem
                                item;

                            this.CalculateMarker(series, seriesIndex, pointIndex, out item, out anchor, buffer);
                            // The anchor is stored even when no shape is returned.
                            buffer.SetPoint(seriesIndex, position, anchor);

                            if (item != null)
                            {
                                entries.Add(new SpikeEntry(item, series, pointIndex, anchor));
                            }
                        }
                    }
                }

                seriesIndex++;
            }

            var
                swapAxes = this.Context.SourceSpace.Direction == GrapeCity.QuaveRen.Chart.Core.Objects.AxisDirection.Y;

            // Entries are ordered with those farthest from the renderer position first. The
            // origin's X and Y are swapped when the source axis runs along Y.
            entries.Sort(new SpikeEntry.PositionComparer(renderer.GetPosition(), swapAxes));

            foreach (SpikeEntry entry in entries)
            {
                // Each shape is added inside a DrawScope that carries the series mouse handler and
                // the point index.
                using (var scope = new GrapeCity.QuaveRen.Chart.Rendering.ChartExtensions.DrawScope(entry.Series.MouseHandler, renderer, entry.PointIndex))
                {
                    renderer.AddItem(entry.Shape);
                }
            }

            buffer.SetEntries(this.GetSeries());
            renderContext.Shapes.Add(buffer);

            this.Finish();
        }

        public override GrapeCity.QuaveRen.Chart.Rendering.LegendEntryBase[] CreateLegendEntries(GrapeCity.QuaveRen.Chart.Rendering.DataSeries series)
        {
            return this.GetEntries(series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers.Bar);
        }

        /// <summary>
        /// Count maps to 1, Value and YValue map to 0, and any other index maps to -1.
        /// </summary>
        public override int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes index)
        {
            var
                result = -1;

            switch (index)
            {
                case GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes.Count:
                    result = 1;
                    break;
                case GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes.Value:
                case GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes.YValue:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Counts the series and finds the longest point list, then derives the visible window and
        /// bar geometry from the source axis scale.
        /// </summary>
        protected virtual void ComputeLayout(GrapeCity.QuaveRen.Chart.Rendering.ChartRendererBase renderer)
        {
            var
                maxCount = 0;

            this.seriesCount = 0;

            foreach (DataSeries series in this.GetSeries())
            {
                this.seriesCount++;
                maxCount = System.Math.Max(maxCount, series.FirstPoint != null ? series.FirstPoint.Count : 0);
            }

            if (this.seriesCount == 0)
            {
                return;
            }

            // The margin is half a bar width in category units; 3 series at 100 percent give 1 /
            // (2 * 4) = 0.125.
            var
                margin = 1.0 / (2.0 * (this.barWidthPercent / 100f + this.seriesCount));

            // With ScaleMin 2.3 and margin 0.125, the first index is ceil(2.175) = 3. It never
            // goes below 0.
            this.firstIndex = (int)System.Math.Max(0.0, System.Math.Ceiling(this.Context.SourceSpace.ScaleMin - margin));
            // With ScaleMax 7.9 the upper bound is floor(8.025) = 8, capped by the longest series.
            // With 10 points this gives 8 - 3 = 5 visible categories.
            this.visibleCount = System.Math.Min((int)System.Math.Floor(this.Context.SourceSpace.ScaleMax + margin), maxCount) - this.firstIndex;

            if (this.visibleCount <= 0)
            {
                return;
            }

            // Twice the distance from a category's middle to its end gives the pixel width of one
            // category slot.
            var
                span = 2f * (this.Context.SourceSpace.ValueToPosition(this.firstIndex + 1) - this.Context.SourceSpace.ValueToPosition(this.firstIndex + 0.5));

            // With a span of 100, 3 series and 100 percent, barWidth is 100 / 4 = 25 and offset is
            // (100 - 75) / 2 = 12.5.
            this.barWidth = span / (this.barWidthPercent / 100f + this.seriesCount);
            this.offset = (span - this.barWidth * this.seriesCount) / 2f;
            this.baseValue = this.Context.TargetSpace.ValueToPosition(ToAxisValue(this.NullValue, this.Context.SourceSpace, this.Context.TargetSpace));
        }

        /// <summary>
        /// A value that is not NaN is returned unchanged. NaN resolves to the source axis TickStep
        /// when source.isOuter is set, otherwise to the target axis ScaleMin.
        /// </summary>
        public static double ToAxisValue(double value, GrapeCity.QuaveRen.Chart.Rendering.AxisBase2 source, GrapeCity.QuaveRen.Chart.Rendering.AxisBase2 target)
        {
            if (!double.IsNaN(value))
            {
                return value;
            }

            if (source.isOuter)
            {
                return source.TickStep;
            }

            return target.ScaleMin;
        }

        /// <summary>
        /// Called at the end of every LayoutLegend call, including the early return; it does
        /// nothing by default.
        /// </summary>
        protected virtual void Finish()
        {
        }

        /// <summary>
        /// Fills bounds and anchor even when it returns false. False means the bar is under 4 units
        /// tall or barWidth is under 4.
        /// </summary>
        protected virtual bool TryGetBarBounds(GrapeCity.QuaveRen.Chart.Rendering.DataSeries series, int seriesIndex, int pointIndex, ref System.Drawing.RectangleF bounds, ref System.Drawing.PointF anchor)
        {
            var
                values = series.FirstPoint;

            float
                low, high;

            var
                baseline = this.baseValue;

            var
                value = values[pointIndex];

            var
                position = this.Context.TargetSpace.ValueToPosition(value);

            low = baseline;
            high = position;

            // low and high are swapped so the rectangle has non-negative height. inverted records
            // that the baseline position was greater than the value position.
            var
                inverted = low > high;

            if (inverted)
            {
                float
                    swap;

                swap = low;
                low = high;
                high = swap;
            }

            float
                left, right;

            this.Context.SourceSpace.GetLabelSize(pointIndex, out left, out right);
            // The bar sits in its category slot after the offset plus one barWidth for each
            // preceding series.
            bounds = new System.Drawing.RectangleF(left + this.barWidth * seriesIndex + this.offset, low, this.barWidth, high - low);

            float
                overflow = this.Context.SourceSpace.StartPos - bounds.Left;

            // A bar crossing the axis start is shifted right and narrowed by the overlap, and one
            // crossing the end is narrowed. The width never drops below 0.
            if (overflow > 0)
            {
                bounds.X += overflow;
                bounds.Width = System.Math.Max(0, bounds.Width - overflow);
            }

            overflow = bounds.Right - this.Context.SourceSpace.EndPos;

            if (overflow > 0)
            {
                bounds.Width = System.Math.Max(0, bounds.Width - overflow);
            }

            // The anchor is the bar's horizontal centre at the value end. Bottom equals the value
            // position when not inverted, and Top equals it when inverted.
            anchor = new System.Drawing.PointF(bounds.X + bounds.Width / 2, inverted ? bounds.Top : bounds.Bottom);
            // The size test uses the unclipped barWidth, so a bar narrowed by clipping still
            // passes when barWidth is at least 4.
            var
                tooSmall = (!(System.Math.Abs(bounds.Height) < 4) ? this.barWidth < 4 : true);

            return !tooSmall;
        }

        public float BarWidthPercent
        {
            get
            {
                return this.barWidthPercent;
            }
            set
            {
                // Negative values are stored as 0.
                this.barWidthPercent = System.Math.Max(0, value);
            }
        }

        #endregion Methods 
    }

    #endregion Class SeriesLayoutBase

    #region Class SpikeEntry

    /// <summary>
    /// Pairs a shape with the series, point index and anchor it was built for, so LayoutLegend can
    /// sort the shapes and still attach the right mouse handler.
    /// </summary>
    internal sealed class SpikeEntry
    {
        #region Fields (4) 

        public readonly GrapeCity.QuaveRen.Chart.Rendering.ChartItem Shape;
        public readonly GrapeCity.QuaveRen.Chart.Rendering.DataSeries Series;
        public readonly int PointIndex;
        public readonly System.Drawing.PointF Anchor;

        #endregion Fields 

        #region Constructors (1) 

        public SpikeEntry( GrapeCity.QuaveRen.Chart.Rendering.ChartItem shape, GrapeCity.QuaveRen.Chart.Rendering.DataSeries series, int pointIndex, System.Drawing.PointF anchor )
        {
            Shape = shape;
            Series = series;
            PointIndex = pointIndex;
            Anchor = anchor;
        }

        #endregion Constructors 

        #region Nested Classes (1)

        #region Class PositionComparer

        internal sealed class PositionComparer : System.Collections.IComparer
        {
            #region Fields (1) 

            private readonly GrapeCity.QuaveRen.Chart.Rendering.OrientationKind
                origin;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// The origin is the renderer position. Swapping its X and Y lets the comparison follow
            /// the source axis when that axis runs along Y.
            /// </summary>
            public PositionComparer( GrapeCity.QuaveRen.Chart.Rendering.OrientationKind position, bool swapAxes )
            {
                this.origin = position;

                if (swapAxes)
                {
                    var
                        x = this.origin.X;

                    this.origin.X = this.origin.Y;
                    this.origin.Y = x;
                }
            }

            #endregion Constructors 

            #region Methods (1) 

            /// <summary>
            /// Sorts in descending order of distance: the entry whose anchor is farther from the
            /// origin in X comes first, and Y distance breaks ties. With origin X 0, anchors at X
            /// 30 and X 10 are ordered 30 then 10.
            /// </summary>
            public int Compare( object obj1, object obj2 )
            {
                SpikeEntry
                    first = obj1 as SpikeEntry,
                    second = obj2 as SpikeEntry;

                // Identical references, including two nulls, compare equal. A null or
                // non-SpikeEntry first argument sorts before the other.
                if (obj1 == obj2)
                {
                    return 0;
                }

                if (first == null)
                {
                    return -1;
                }

                if (second == null)
                {
                    return 1;
                }

                var
                    result = System.Math.Abs( second.Anchor.X - this.origin.X ).CompareTo( System.Math.Abs( first.Anchor.X - this.origin.X ) );

                if (result != 0)
                {
                    return result;
                }

                return System.Math.Abs( second.Anchor.Y - this.origin.Y ).CompareTo( System.Math.Abs( first.Anchor.Y - this.origin.Y ) );
            }

            #endregion Methods 
        }

        #endregion Class PositionComparer

        #endregion
    }

    #endregion Class SpikeEntry

}
