using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using GrapeCity.Spreadsheet.Extensions.Gdi;

namespace GrapeCity.Spreadsheet.DataVisualization.Properties
{
    using Color = System.Drawing.Color;

    /// <summary>
    /// Paints the Excel-compatible sparklines of a cell (LINESPARKLINE, COLUMNSPARKLINE, WINLOSSSPARKLINE) from their data
    /// (NaN: a blank point) and setting: the value axis runs from the data's minimum to its maximum unless the setting gives a
    /// custom bound; points are spread evenly, or by their dates on a date axis; right to left mirrors them.
    /// </summary>
    internal static class SparklineHelper
    {
        private const int Margin = 2;

        public static void PaintLineSparkline(IPaintingContext context, Rectangle bounds, double[] values, double dataMin, double dataMax, double[] dates, double dateAxisMin, double dateAxisMax, SparklineSetting setting)
        {
            setting = setting ?? CompatibleSparklineFunction.CreateDefaultSetting();
            Rectangle area = Inset(bounds);
            double min, max;
            GetAxis(values, dataMin, dataMax, setting, out min, out max);
            var points = new List<PointF>();
            var indexes = new List<int>();
            Color series = GetColor(context, setting.SeriesColor, CompatibleSparklineFunction.DefaultSeriesArgb);
            float width = Math.Max(1f, (float)(setting.LineWeight * 96.0 / 72.0 * context.ZoomFactorIncludeDpi));
            using (var pen = new Pen(series, width) { LineJoin = LineJoin.Round })
            {
                if (setting.DisplayXAxis)
                    DrawXAxis(context, area, min, max, setting);
                for (int i = 0; i < values.Length; i++)
                {
                    double value = GetValue(values[i], setting);
                    if (double.IsNaN(value))
                    {
                        // A gap ends the line; an interpolated blank is skipped, so its neighbours are joined.
                        if (setting.DisplayBlanksAs == DisplayBlanksAs.NotPlotted)
                            DrawLines(context.Graphics, pen, points);
                        continue;
                    }
                    var point = new PointF(GetX(area, i, values.Length, dates, dateAxisMin, dateAxisMax, setting, false), GetY(area, value, min, max));
                    points.Add(point);
                    indexes.Add(i);
                }
                DrawLines(context.Graphics, pen, points);
            }
            // Markers: all points, then the negative, low, high, first and last points over them.
            int count = indexes.Count;
            float size = Math.Max(3f, width * 3f);
            for (int n = 0; n < count; n++)
            {
                int i = indexes[n];
                double value = GetValue(values[i], setting);
                Color? color = GetPointColor(context, setting, values, i, n == 0, n == count - 1, value, dataMin, dataMax);
                if (color == null && setting.ShowMarkers)
                    color = GetColor(context, setting.MarkersColor, CompatibleSparklineFunction.DefaultMarkerArgb);
                if (color == null)
                    continue;
                var point = new PointF(GetX(area, i, values.Length, dates, dateAxisMin, dateAxisMax, setting, false), GetY(area, value, min, max));
                using (var brush = new SolidBrush(color.Value))
                    context.Graphics.FillEllipse(brush, point.X - size / 2f, point.Y - size / 2f, size, size);
            }
        }

        public static void PaintColumnSparkline(IPaintingContext context, Rectangle bounds, double[] values, double dataMin, double dataMax, double[] dates, double dateAxisMin, double dateAxisMax, SparklineSetting setting)
        {
            setting = setting ?? CompatibleSparklineFunction.CreateDefaultSetting();
            Rectangle area = Inset(bounds);
            double min, max;
            GetAxis(values, dataMin, dataMax, setting, out min, out max);
            // Bars stand on the zero line when it lies within the axis, else on the axis end nearest to zero.
            float baseY = GetY(area, Math.Max(min, Math.Min(max, 0.0)), min, max);
            PaintBars(context, area, values, dates, dateAxisMin, dateAxisMax, setting, dataMin, dataMax, value =>
            {
                float y = GetY(area, value, min, max);
                // A value on the base line still shows as a one-pixel bar.
                return y == baseY ? new RectangleF(0, baseY - 1f, 0, 1f) : new RectangleF(0, Math.Min(y, baseY), 0, Math.Abs(y - baseY));
            });
            if (setting.DisplayXAxis)
                DrawXAxis(context, area, min, max, setting);
        }

        public static void PaintWinLossSparkline(IPaintingContext context, Rectangle bounds, double[] values, double dataMin, double dataMax, double[] dates, double dateAxisMin, double dateAxisMax, SparklineSetting setting)
        {
            setting = setting ?? CompatibleSparklineFunction.CreateDefaultSetting();
            Rectangle area = Inset(bounds);
            float middle = area.Top + area.Height / 2f;
            // A win fills the upper half, a loss the lower half; zero shows nothing.
            PaintBars(context, area, values, dates, dateAxisMin, dateAxisMax, setting, dataMin, dataMax, value =>
                value > 0 ? new RectangleF(0, area.Top, 0, middle - area.Top) : value < 0 ? new RectangleF(0, middle, 0, area.Bottom - middle) : RectangleF.Empty);
            if (setting.DisplayXAxis)
            {
                using (var pen = new Pen(GetColor(context, setting.AxisColor, CompatibleSparklineFunction.DefaultAxisArgb)))
                    context.Graphics.DrawLine(pen, area.Left, middle, area.Right, middle);
            }
        }

        private static void PaintBars(IPaintingContext context, Rectangle area, double[] values, double[] dates, double dateAxisMin, double dateAxisMax, SparklineSetting setting, double dataMin, double dataMax, Func<double, RectangleF> getBar)
        {
            int last = Array.FindLastIndex(values, v => !double.IsNaN(GetValue(v, setting)));
            int first = Array.FindIndex(values, v => !double.IsNaN(GetValue(v, setting)));
            float slot = values.Length == 0 ? 0f : (float)area.Width / values.Length;
            float barWidth = Math.Max(1f, slot * 0.8f);
            Color series = GetColor(context, setting.SeriesColor, CompatibleSparklineFunction.DefaultSeriesArgb);
            for (int i = 0; i < values.Length; i++)
            {
                double value = GetValue(values[i], setting);
                if (double.IsNaN(value))
                    continue;
                RectangleF bar = getBar(value);
                if (bar.Height <= 0f)
                    continue;
                float x = GetX(area, i, values.Length, dates, dateAxisMin, dateAxisMax, setting, true);
                bar.X = x - barWidth / 2f;
                bar.Width = barWidth;
                Color color = GetPointColor(context, setting, values, i, i == first, i == last, value, dataMin, dataMax) ?? series;
                using (var brush = new SolidBrush(color))
                    context.Graphics.FillRectangle(brush, bar);
            }
        }

        /// <summary>The value of a point as painted: a blank is zero when blanks show as zero, else NaN.</summary>
        private static double GetValue(double value, SparklineSetting setting)
        {
            return double.IsNaN(value) && setting.DisplayBlanksAs == DisplayBlanksAs.Zero ? 0.0 : value;
        }

        /// <summary>The colour of a marked point (negative, low, high, first, last: the later wins), null for a plain point.</summary>
        private static Color? GetPointColor(IPaintingContext context, SparklineSetting setting, double[] values, int index, bool isFirst, bool isLast, double value, double dataMin, double dataMax)
        {
            Color? color = null;
            if (setting.ShowNegative && value < 0)
                color = GetColor(context, setting.NegativeColor, CompatibleSparklineFunction.DefaultMarkerArgb);
            if (setting.ShowLow && value == dataMin)
                color = GetColor(context, setting.LowColor, CompatibleSparklineFunction.DefaultMarkerArgb);
            if (setting.ShowHigh && value == dataMax)
                color = GetColor(context, setting.HighColor, CompatibleSparklineFunction.DefaultMarkerArgb);
            if (setting.ShowFirst && isFirst)
                color = GetColor(context, setting.FirstColor, CompatibleSparklineFunction.DefaultMarkerArgb);
            if (setting.ShowLast && isLast)
                color = GetColor(context, setting.LastColor, CompatibleSparklineFunction.DefaultMarkerArgb);
            return color;
        }

        private static void GetAxis(double[] values, double dataMin, double dataMax, SparklineSetting setting, out double min, out double max)
        {
            min = setting.MinAxisType == SparkScale.Custom ? setting.ManualMin : dataMin;
            max = setting.MaxAxisType == SparkScale.Custom ? setting.ManualMax : dataMax;
            if (setting.DisplayBlanksAs == DisplayBlanksAs.Zero && Array.Exists(values, double.IsNaN))
            {
                min = Math.Min(min, 0.0);
                max = Math.Max(max, 0.0);
            }
        }

        /// <summary>The x of point <paramref name="index"/>: by its date on a date axis, else evenly (bars in the middle of their slots).</summary>
        private static float GetX(Rectangle area, int index, int count, double[] dates, double dateAxisMin, double dateAxisMax, SparklineSetting setting, bool slots)
        {
            double position;
            if (setting.IsDateAxis && dates != null && index < dates.Length && dateAxisMax > dateAxisMin)
                position = (dates[index] - dateAxisMin) / (dateAxisMax - dateAxisMin);
            else if (slots)
                position = (index + 0.5) / count;
            else
                position = count > 1 ? (double)index / (count - 1) : 0.5;
            if (setting.RightToLeft)
                position = 1.0 - position;
            return (float)(area.Left + position * area.Width);
        }

        private static float GetY(Rectangle area, double value, double min, double max)
        {
            if (!(max > min))
                return area.Top + area.Height / 2f;
            double position = (Math.Max(min, Math.Min(max, value)) - min) / (max - min);
            return (float)(area.Bottom - position * area.Height);
        }

        private static void DrawXAxis(IPaintingContext context, Rectangle area, double min, double max, SparklineSetting setting)
        {
            // The horizontal axis is the zero line: drawn only when zero lies within the value axis.
            if (min > 0 || max < 0)
                return;
            float y = GetY(area, 0.0, min, max);
            using (var pen = new Pen(GetColor(context, setting.AxisColor, CompatibleSparklineFunction.DefaultAxisArgb)))
                context.Graphics.DrawLine(pen, area.Left, y, area.Right, y);
        }

        private static void DrawLines(Graphics graphics, Pen pen, List<PointF> points)
        {
            if (points.Count > 1)
                graphics.DrawLines(pen, points.ToArray());
            points.Clear();
        }

        /// <summary>The GDI colour of a setting's colour, the default ARGB when it is not set.</summary>
        private static Color GetColor(IPaintingContext context, GrapeCity.Spreadsheet.Color color, int defaultArgb)
        {
            return color.IsEmpty() ? Color.FromArgb(defaultArgb) : color.ToGdiColor(context.Worksheet?.Workbook);
        }

        private static Rectangle Inset(Rectangle bounds)
        {
            return Rectangle.Inflate(bounds, -Math.Min(Margin, bounds.Width / 4), -Math.Min(Margin, bounds.Height / 4));
        }
    }
}
