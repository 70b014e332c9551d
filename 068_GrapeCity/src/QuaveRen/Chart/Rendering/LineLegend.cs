/*
 * Renders a legend series whose two point views give a pair of values per category. In each
 * visible category it draws a column of repeated symbols between the two values, alternating
 * between two line styles from one category to the next. RenderSeries walks the visible range and
 * converts each pair to a screen rectangle. It then builds a LegendSymbol through CreateSymbol,
 * stores the rectangle centre in the point buffer, and finally draws the symbols.
 * CreateLegendEntries describes the two styles as an up-triangle entry and a down-triangle entry.
 * Items are not sorted by position, because the base constructor receives false.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class LineLegend : MarkerLegendBase
    {
        public LineLegend(ChartLayer screen)
            : base(screen, false)
        {
        }

        /// <summary>
        /// There are two value slots: Value and YValue read slot 0, while Count and DataPointIndex
        /// both report 2.
        /// </summary>
        public override int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes seriesIndex)
        {
            switch (seriesIndex)
            {
                case SeriesIndexes.Count:
                    return 2;

                case SeriesIndexes.Value:
                case SeriesIndexes.YValue:
                    return 0;

                case SeriesIndexes.DataPointIndex:
                    return 2;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// For Value or YValue, both slots 0 and 1 are returned, since Count maps to 2; other kinds
        /// go through the base implementation.
        /// </summary>
        public override int[] GetIndexes(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes seriesIndex)
        {
            int count = MapSeriesIndex(SeriesIndexes.Count);

            if (seriesIndex == SeriesIndexes.Value || seriesIndex == SeriesIndexes.YValue)
            {
                int[] indexes = new int[count];

                for (int i = 0; i < count; i++)
                {
                    indexes[i] = i;
                }

                return indexes;
            }

            return base.GetIndexes(seriesIndex);
        }

        protected override void RenderSeries(ChartRendererBase context, DataSeries def, int rowIndex, ref SeriesPointBuffer data)
        {
            // Points[0] supplies the high end of each pair and Points[1] the low end. The style's
            // Interval is the value spacing of one symbol.
            SeriesView series0 = def.Points[0];
            SeriesView series1 = def.Points[1];

            IAxisValues values0 = series0;
            IAxisValues values1 = series1;

            float step = (def.Style as GridLineStyle).Interval;

            ArrayList list = new ArrayList();
            bool toPlace = true;

            int start;
            int count;

            Context.SourceSpace.GetVisibleRange(out start, out count);

            // A visible range that starts before the data is clipped: start -2 with count 10
            // becomes start 0 with count 8.
            if (start < 0)
            {
                count += start; // decrease count by negative index
                start = 0;  // set index to first valid value
            }

            // Count is then capped so that idx stays below both views' LastIndex; with LastIndex 6
            // on both views, the example keeps count 6.
            count = Math.Min(count, Math.Min(values0.LastIndex, values1.LastIndex) - start);

            if (count < 1)
                return;

            for (int index = 0; index < count; index++)
            {
                int idx = start + index;

                double low = values1[idx];
                double high = values0[idx];

                // Only the first pair is checked for order. If it is inverted, the values swap and
                // the alternation starts on the Secondary style instead of Primary.
                if (index == 0 && low > high)
                {
                    double swap = high;
                    high = low;
                    low = swap;
                    toPlace = false;
                }

                float left;
                float right;

                Context.SourceSpace.GetBounds(idx, out left, out right);

                // The rectangle spans the screen positions of low and high vertically, and the
                // category's bounds horizontally.
                float top = Context.TargetSpace.ToScreen(low);
                float height = Context.TargetSpace.ToScreen(high) - top;

                RectangleF rectangleF = new RectangleF(left, top, right - left, height);

                // The symbol count is the value span in whole intervals, rounded: low 10, high 25
                // and interval 5 give 3.
                int steps = Convert.ToInt32(Math.Round((high - low) / step));

                ChartItem item = CreateSymbol(rectangleF, toPlace ? Direction.Primary : Direction.Secondary, steps, def);

                if (item != null)
                {
                    item.Item = def.MouseHandler;
                    item.Id = idx;

                    list.Add(item);
                }

                // Flips the style for the next category, so consecutive categories alternate.
                toPlace = !toPlace;

                PointF pointF = new PointF((left + right) / 2f, top + height / 2f);

                // The buffer slot is the position within the visible range, not the data index
                // idx.
                data.SetPoint(rowIndex, index, pointF);
            }

            // SortItems does nothing here, because this class passes false for position sorting.
            SortItems(list, context);

            foreach (ChartItem item in list)
            {
                item.Draw(context);
            }
        }

        /// <summary>
        /// Secondary uses the style's MinorLine and Primary its MajorLine. A missing line falls
        /// back to the default colour for that direction.
        /// </summary>
        private ChartItem CreateSymbol(RectangleF areaRectangle, Direction direction, int cnt, DataSeries def)
        {
            GridLineStyle options = def.Style as GridLineStyle;

            Line line = direction == Direction.Secondary ? options.MinorLine : options.MajorLine;

            if (line == null)
            {
                line = GetDefaultLine(direction);
            }

            return new LegendSymbol(line, areaRectangle, direction, cnt);
        }

        private static Line GetDefaultLine(Direction direction)
        {
            if (direction != Direction.Secondary)
            {
                return new Line(Color.Blue);
            }

            return new Line(Color.Coral);
        }

        /// <summary>
        /// Builds exactly two entries: a triangle for the Primary line and an inverted triangle for
        /// the Secondary line, both on one shared transparent backdrop. Each label is the localized
        /// direction text alone when the series name is empty. Otherwise it is the name,
        /// string-table entry 51330 and the text.
        /// </summary>
        public override LegendEntryBase[] CreateLegendEntries(DataSeries def)
        {
            ArrayList resultList = new ArrayList();

            GridLineStyle options = def.Style as GridLineStyle;

            string name = GetSeriesName(def);
            string up = GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText175;
            string down = GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedText081;

            BackdropElement backdrop = new BackdropElement(new Backdrop());
            backdrop.Backdrop.Style = BackdropStyle.Transparent;

            LegendMarker markerUp = new LegendMarker();
            markerUp.Outline = options.MajorLine ?? GetDefaultLine(Direction.Primary);
            markerUp.Backdrop = backdrop;
            markerUp.Kind = LegendMarker.MarkerType.Triangle;
            markerUp.ShowMarker = true;
            LegendEntryBase legendUp = new LegendMarkerEntry(StdLegendMarkers.Line, null, name == string.Empty ? up : name + StringTable.GetString(51330) + up, markerUp);

            resultList.Add(legendUp);

            LegendMarker markerDown = new LegendMarker();
            markerDown.Outline = options.MinorLine ?? GetDefaultLine(Direction.Secondary);
            markerDown.Backdrop = backdrop;
            markerDown.Kind = LegendMarker.MarkerType.InvTriangle;
            markerDown.ShowMarker = true;
            LegendEntryBase legendDown = new LegendMarkerEntry(StdLegendMarkers.Line, null, name == string.Empty ? down : name + StringTable.GetString(51330) + down, markerDown);

            resultList.Add(legendDown);

            return resultList.ToArray(typeof(LegendEntryBase)) as LegendEntryBase[];
        }

        private class LegendSymbol : ChartItem
        {
            private const float Gap = 0.05f;

            private Line line;

            private RectangleF bounds;

            private Direction direction;

            private int count;

            public LegendSymbol(Line line, RectangleF bounds, Direction direction, int count)
            {
                this.line = line;
                this.bounds = bounds;
                this.direction = direction;
                this.count = count;
            }

            /// <summary>
            /// Splits the rectangle into count equal bands and draws one symbol in each. Each
            /// symbol is inset by Gap of a band from the band's top and is 0.9 of a band tall. A
            /// height of 90 with count 3 gives bands of 30, with symbols 27 tall starting 1.5 below
            /// each band's top. Primary draws an X from the two diagonals; Secondary draws a marker
            /// centred in the band, using half the width and half the height as its extents.
            /// </summary>
            protected override void Render(ChartRendererBase ce)
            {
                float x = bounds.X;
                float top = bounds.Y;
                float width = bounds.Width;
                float step = bounds.Height / count;
                float height = step * 0.9f;

                for (int i = 0; i < count; i++)
                {
                    float y = top + (i + Gap) * step;

                    if (direction == Direction.Primary)
                    {
                        PointF[] array = new PointF[] { new PointF(x, y), new PointF(x + width, y + height) };
                        PointF[] array2 = new PointF[] { new PointF(x + width, y), new PointF(x, y + height) };

                        ce.StrokePolylineFull(line, array, false, false);
                        ce.StrokePolylineFull(line, array2, false, false);
                    }
                    else
                    {
                        ce.DrawMarkerAt(line, new PointF(x + width / 2f, y + height / 2f), width / 2f, height / 2f);
                    }
                }
            }
        }
    }
}
