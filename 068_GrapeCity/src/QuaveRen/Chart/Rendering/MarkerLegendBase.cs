/*
 * Supplies the common frame for legend renderers that draw only the first enabled series and
 * describe it in two directions. RenderItems takes that series and sizes a point buffer. It lets
 * the subclass's RenderSeries fill the buffer and draw, then registers the buffer with the render
 * context. Subclasses constructed with relative set to true get their items sorted through
 * SortItems by horizontal distance from the renderer position. CreateMarkers builds the paired
 * legend entries for the two directions.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;
using Vector = GrapeCity.QuaveRen.Chart.Rendering.OrientationKind;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class MarkerLegendBase : ColumnSeriesRenderer
    {
        protected enum Direction
        {
            Primary = 1,
            Secondary = 2,
            // The names the bar series use for the two directions.
            Up = Primary,
            Down = Secondary
        }

        internal interface IPositioned
        {
            PointF Position
            {
                get;
            }
        }

        /// <summary>
        /// Orders items by horizontal distance from the renderer's position, farthest first: an
        /// item 50 units away sorts before one 10 units away. Every item compared must implement
        /// IPositioned, or the cast throws.
        /// </summary>
        private sealed class ItemXComparer : IComparer
        {
            private Vector origin;

            public ItemXComparer(ChartRendererBase ce)
            {
                origin = ce.GetPosition();
            }

            public int Compare(object x, object y)
            {
                if (x == y)
                {
                    return 0;
                }

                IPositioned first = (IPositioned)x;

                IPositioned second = (IPositioned)y;

                double num = Math.Abs(origin.X - first.Position.X);

                return Math.Sign(Math.Abs(origin.X - second.Position.X) - num);
            }
        }

        /// <summary>
        /// Set once from the constructor's relative argument; SortItems sorts only when it is true.
        /// </summary>
        private readonly bool sortByPosition;

        protected abstract void RenderSeries(ChartRendererBase renderer, DataSeries series, int rowIndex, ref SeriesPointBuffer buffer);

        protected MarkerLegendBase(ChartLayer screen, bool relative)
            : base(screen)
        {
            sortByPosition = relative;
        }

        /// <summary>
        /// Only the first enabled series is rendered, into row 0 of a buffer sized ItemCount by
        /// PointCount + 1. Nothing is rendered when there is no enabled series or its FirstPoint
        /// count is below 2. The buffer is added to prData.Shapes only after RenderSeries has
        /// filled it and the series entry has been added.
        /// </summary>
        protected sealed override void RenderItems(ChartRendererBase context, ref RenderContext prData)
        {
            DataSeries thisDef = null;

            foreach (DataSeries item in GetEnabledSeries())
            {
                thisDef = item;
                break;
            }

            if (thisDef == null)
            {
                return;
            }

            if (thisDef.FirstPoint.Count < 2)
            {
                return;
            }

            SeriesPointBuffer data = new SeriesPointBuffer(Context, prData.Scale, prData.Index, false);
            data.AllocatePoints(ItemCount, PointCount + 1);

            RenderSeries(context, thisDef, 0, ref data);

            data.AddEntry(thisDef);

            prData.Shapes.Add(data);
        }

        /// <summary>
        /// There is one value slot by default: Value and YValue map to slot 0, while Count and
        /// DataPointIndex map to 1.
        /// </summary>
        public override int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes seriesIndex)
        {
            switch (seriesIndex)
            {
                case SeriesIndexes.Count:
                    return 1;

                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    return 0;

                case SeriesIndexes.DataPointIndex:
                    return 1;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Unlike the base list, this stops at the first enabled series, so the result holds at
        /// most one series.
        /// </summary>
        public override IEnumerable GetEnabledSeries()
        {
            ArrayList list = new ArrayList();

            foreach (DataSeries series in Context.DataView)
            {
                if (series.Enabled)
                {
                    list.Add(series);
                    break;
                }
            }

            return list;
        }

        protected void SortItems(ArrayList cg, ChartRendererBase context)
        {
            if (sortByPosition)
            {
                cg.Sort(new ItemXComparer(context));
            }
        }

        /// <summary>
        /// Secondary maps to coral and every other direction to blue, the same pair that LineLegend
        /// uses for its default lines.
        /// </summary>
        protected virtual Color GetDirectionColor(Direction direction)
        {
            if (direction != Direction.Secondary)
            {
                return Color.Blue;
            }
            else
            {
                return Color.Coral;
            }
        }

        /// <summary>
        /// Returns two entries in order, Primary then Secondary. Each has a BorderStyle2 built from
        /// its line and backdrop, and no marker. Labels are the localized up or down text alone for
        /// an empty series name. Otherwise they are the name, string-table entry 51335 and the
        /// text.
        /// </summary>
        public LegendEntryBase[] CreateMarkers(StdLegendMarkers primaryMarkers, Line primaryLine, BackdropElement primaryBackdrop, StdLegendMarkers secondaryMarkers, Line secondaryLine, BackdropElement secondaryBackdrop, string seriesName)
        {
            ArrayList list = new ArrayList();

            string name = GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText175;
            string down = GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText081;

            BorderStyle2 style = new BorderStyle2();
            style.BorderLine = primaryLine;
            style.Fill = primaryBackdrop;

            LegendEntryBase entry = new LegendMarkerEntry(primaryMarkers, style, (seriesName == string.Empty) ? name : (seriesName + StringTable.GetString(51335) + name), null);

            list.Add(entry);

            BorderStyle2 style2 = new BorderStyle2();
            style2.BorderLine = secondaryLine;
            style2.Fill = secondaryBackdrop;

            LegendEntryBase entry2 = new LegendMarkerEntry(secondaryMarkers, style2, (seriesName == string.Empty) ? down : (seriesName + StringTable.GetString(51335) + down), null);

            list.Add(entry2);

            return list.ToArray(typeof(LegendEntryBase)) as LegendEntryBase[];
        }
    }
}
