using GrapeCity.CalcEngine;
using GrapeCity.Core;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    /// <summary>
    /// CASCADESPARKLINE(points, pointIndex, [labels], [min], [max], [colorPositive], [colorNegative],
    /// [vertical], [itemTypes], [colorTotal]): one bar of a waterfall over the points, the bar at the
    /// 1-based pointIndex, in the argument order CascadeSparklineSettingForm writes (its colour defaults
    /// are the form's). The bars are laid out as 058's SparklineRenderer.DrawCascade lays them out.
    /// </summary>
    [AutoLoad(true)]
    public class CascadeSparklineFunction : SparklineFunction
    {
        internal const int DefaultPositiveColor = -7553180;
        internal const int DefaultNegativeColor = -2727859;

        public CascadeSparklineFunction()
            : base("CASCADESPARKLINE", 2, 10, (FunctionAttributes)4611686018427387904L, CascadeCellRenderer.Instance, false)
        {
        }

        protected internal override bool IsArrayParameter(int argIndex)
        {
            // points, labels and item types are ranges
            return argIndex == 0 || argIndex == 2 || argIndex == 8;
        }

        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            double[] values = CollectNumbers(arguments, 0, 0.0, false);
            if (values == null)
                return;
            IEvaluationContext context = arguments.EvaluationContext;
            var data = new CascadeData(values, (int)((IReadonlyPrimitiveValue)arguments[1]).GetNumber(context, true));
            int count = arguments.Count;
            if (count > 2 && arguments[2].ValueType != ValueType.Null)
                data.Labels = GetStrings(arguments, 2);
            if (count > 3 && arguments[3].ValueType != ValueType.Null)
                data.Minimum = ((IReadonlyPrimitiveValue)arguments[3]).GetNumber(context, true);
            if (count > 4 && arguments[4].ValueType != ValueType.Null)
                data.Maximum = ((IReadonlyPrimitiveValue)arguments[4]).GetNumber(context, true);
            if (count > 5 && arguments[5].ValueType != ValueType.Null)
                data.PositiveColor = ToSchemeColor(context, arguments[5]);
            if (count > 6 && arguments[6].ValueType != ValueType.Null)
                data.NegativeColor = ToSchemeColor(context, arguments[6]);
            if (count > 7 && arguments[7].ValueType != ValueType.Null)
                data.IsVertical = ((IReadonlyPrimitiveValue)arguments[7]).GetLogical(context, true);
            if (count > 8 && arguments[8].ValueType != ValueType.Null)
                data.ItemTypes = GetStrings(arguments, 8);
            if (count > 9 && arguments[9].ValueType != ValueType.Null)
                data.TotalColor = ToSchemeColor(context, arguments[9]);
            ((IPrimitiveValue)result).SetValue((object)data, true);
        }

        /// <summary>The formula's result: the points with the drawing options, and the chosen bar laid out.</summary>
        internal sealed class CascadeData
        {
            public CascadeData(double[] values, int pointIndex)
            {
                Values = values;
                PointIndex = pointIndex;
            }

            public double[] Values { get; }
            public int PointIndex { get; }
            public string[] Labels { get; set; }
            public double? Minimum { get; set; }
            public double? Maximum { get; set; }
            public SchemeColor PositiveColor { get; set; } = SchemeColor.CreateArgbColor(DefaultPositiveColor);
            public SchemeColor NegativeColor { get; set; } = SchemeColor.CreateArgbColor(DefaultNegativeColor);
            public bool IsVertical { get; set; }
            /// <summary>"+", "-" or "=" per point: forced positive, forced negative, the running total.</summary>
            public string[] ItemTypes { get; set; }
            /// <summary>Colour of total bars; null: totals take the full positive or negative colour.</summary>
            public SchemeColor? TotalColor { get; set; }

            // what Layout computes, in value units: the chosen bar's start and length, the axis range and the offset that
            // puts the axis minimum at the plot's start, the running total the last bar marks, and whether the bar is a total
            internal double BarStart, BarLength, BarValue, AxisRange, BaseOffset, RunningTotal;
            internal bool IsTotal;

            /// <summary>Lays the bars out; false when PointIndex is no bar (nothing is drawn).</summary>
            internal bool Layout()
            {
                double[] values = Values;
                int barIndex = PointIndex, count = values.Length;
                if (barIndex < 1 || barIndex > count)
                    return false;
                string[] signs = ItemTypes;
                double runningTotal = 0, cumulative = 0, lowest = 0, highest = 0, baseOffset = 0, value = 0;
                double[] starts = new double[count], lengths = new double[count], barValues = new double[count];
                string sign = null;
                for (int n = 0; n < count; n++)
                {
                    value = values[n];
                    bool isEqualSign = false, isFirst = n == 0;
                    sign = null;
                    bool hasSign = signs != null && signs.Length > n;
                    if (hasSign)
                    {
                        sign = signs[n];
                        if ("+".Equals(sign))
                            value = Math.Abs(value);
                        else if ("-".Equals(sign))
                            value = -Math.Abs(value);
                        else if ("=".Equals(sign))
                        {
                            isEqualSign = true;
                            if (isFirst)
                                runningTotal = value;
                            else
                                value = runningTotal;
                        }
                        else
                            hasSign = false;
                    }
                    lengths[n] = Math.Abs(value);
                    runningTotal = isEqualSign ? runningTotal : value + runningTotal;
                    // a positive bar starts at the total before it, a negative one at the total after it
                    starts[n] = value > 0 ? cumulative : runningTotal;
                    barValues[n] = value;
                    lowest = Math.Min(cumulative, lowest);
                    highest = Math.Max(cumulative, highest);
                    bool isLast = n == count - 1;
                    // an unsigned last bar and every "=" bar are totals drawn from zero
                    if ((isLast && !hasSign) | isEqualSign)
                    {
                        baseOffset = lowest < 0 ? -lowest : 0;
                        starts[n] = value > 0 ? 0 : value;
                    }
                    if ((!hasSign || !isEqualSign) | isFirst)
                    {
                        cumulative = value + cumulative;
                        if (isLast & hasSign)
                        {
                            lowest = Math.Min(cumulative, lowest);
                            highest = Math.Max(cumulative, highest);
                        }
                    }
                }
                bool invalidSign = !string.IsNullOrEmpty(sign) && !("+".Equals(sign) || "-".Equals(sign) || "=".Equals(sign));
                // an implicit last total: the total line marks the sum before it
                if (string.IsNullOrEmpty(sign) | invalidSign)
                    runningTotal -= value;
                double? min = Minimum, max = Maximum;
                double axisMin, axisMax;
                // a custom minimum only when at most zero and not above the data's lowest point; a custom maximum likewise
                if (min == null || min.Value > 0 || min.Value > lowest)
                    axisMin = lowest;
                else
                {
                    axisMin = min.Value;
                    baseOffset = -min.Value;
                }
                if (max == null || max.Value < 0 || max.Value < highest)
                    axisMax = highest;
                else
                {
                    axisMax = max.Value;
                    baseOffset = -axisMin;
                }
                string currentSign = signs != null && signs.Length >= barIndex ? signs[barIndex - 1] : null;
                IsTotal = ((string.IsNullOrEmpty(currentSign) | invalidSign) && barIndex == count) | "=".Equals(currentSign);
                BarStart = starts[barIndex - 1];
                BarLength = lengths[barIndex - 1];
                BarValue = barValues[barIndex - 1];
                AxisRange = axisMax - axisMin;
                BaseOffset = baseOffset;
                RunningTotal = runningTotal;
                return true;
            }
        }

        /// <summary>Paints a cell's CascadeData: its bar, the connectors to its neighbours, its label and the zero line.</summary>
        internal class CascadeCellRenderer : SparklineImageExporter
        {
            public static readonly CascadeCellRenderer Instance = new CascadeCellRenderer();

            private const int Padding = 3;
            private const double LabelFontSize = 11;
            private static readonly System.Drawing.Color ConnectorColor = System.Drawing.Color.FromArgb(220, 220, 220);

            public override bool IsBackgroundSupported => false;

            public override bool IsShowCell(object a)
            {
                var data = a as VisualizationData;
                if (data == null)
                    return !(a is double);
                return data.Value.ValueType != ValueType.Object || !(((IReadonlyPrimitiveValue)data.Value).GetObject(null, true) is CascadeData);
            }

            protected override void PaintCell(FarPoint.Win.Spread.CellType.IPaintingContext context, System.Drawing.Rectangle bounds, object value, ref StyleFormat style)
            {
                var visualization = value as VisualizationData;
                if (visualization == null || visualization.Value.ValueType != ValueType.Object)
                    return;
                var data = ((IReadonlyPrimitiveValue)visualization.Value).GetObject(null, true) as CascadeData;
                if (data == null || !data.Layout())
                    return;
                bool vertical = data.IsVertical;
                double left = bounds.X, top = bounds.Y, width = bounds.Width, height = bounds.Height;
                // the value axis runs along the plot's width, or upward from its bottom when vertical
                double axisStart, axisLength, crossStart, crossLength;
                if (vertical)
                {
                    axisStart = top + height - Padding; axisLength = height - 2 * Padding;
                    crossStart = left + Padding; crossLength = width - 2 * Padding;
                }
                else
                {
                    axisStart = left + Padding; axisLength = width - 2 * Padding;
                    crossStart = top + Padding; crossLength = height - 2 * Padding;
                }
                int direction = vertical ? -1 : 1;
                double scale = axisLength / data.AxisRange;
                double barStart = axisStart + direction * (data.BarStart + data.BaseOffset) * scale;
                double barLength = data.BarLength * scale;
                int barIndex = data.PointIndex, count = data.Values.Length;
                double current = data.BarValue;

                // totals take the total colour if given; the first bar and totals the full colours, the others lighter ones
                System.Drawing.Color barColor;
                if (data.TotalColor != null && data.IsTotal)
                    barColor = context.ToGdiColor(data.TotalColor.Value);
                else
                {
                    barColor = context.ToGdiColor(current >= 0 ? data.PositiveColor : data.NegativeColor);
                    if (barIndex != 1 && !data.IsTotal)
                    {
                        var hsl = GrapeCity.Spreadsheet.Imaging.HslColor.FromRGB(barColor.ToArgb());
                        hsl.Luminosity = Math.Min(1f, hsl.Luminosity * 1.3f);
                        barColor = hsl.ToArgbColor();
                    }
                }

                System.Drawing.Graphics graphics = context.Graphics;
                System.Drawing.Region clip = graphics.Clip;
                graphics.SetClip(new System.Drawing.RectangleF((float)left + Padding, (float)top + Padding, (float)width - 2 * Padding, (float)height - 2 * Padding), System.Drawing.Drawing2D.CombineMode.Intersect);
                using (var brush = new System.Drawing.SolidBrush(barColor))
                {
                    if (vertical)
                        graphics.FillRectangle(brush, (float)crossStart, (float)(barStart - barLength), (float)crossLength, (float)barLength);
                    else
                        graphics.FillRectangle(brush, (float)barStart, (float)crossStart, (float)barLength, (float)crossLength);
                }
                graphics.Clip = clip;

                using (var pen = new System.Drawing.Pen(ConnectorColor))
                {
                    // the connector on the leading side at the previous total; the last bar marks the final running total
                    if (vertical)
                    {
                        if (barIndex != 1)
                        {
                            if (barIndex != count)
                                Line(graphics, pen, current > 0, left, barStart, crossStart + crossLength, barStart, left, barStart - barLength, crossStart + crossLength, barStart - barLength);
                            else
                            {
                                double total = axisStart - (data.RunningTotal + data.BaseOffset) * scale;
                                Line(graphics, pen, true, left, total, crossStart + crossLength, total, 0, 0, 0, 0);
                            }
                        }
                        if (barIndex != count)
                            Line(graphics, pen, current > 0, crossStart, barStart - barLength, left + width, barStart - barLength, crossStart, barStart, left + width, barStart);
                    }
                    else
                    {
                        if (barIndex != 1)
                        {
                            if (barIndex != count)
                                Line(graphics, pen, current > 0, barStart, top, barStart, crossStart + crossLength, barStart + barLength, top, barStart + barLength, crossStart + crossLength);
                            else
                            {
                                double total = axisStart + (data.RunningTotal + data.BaseOffset) * scale;
                                Line(graphics, pen, true, total, top, total, crossStart + crossLength, 0, 0, 0, 0);
                            }
                        }
                        if (barIndex != count)
                            Line(graphics, pen, current > 0, barStart + barLength, crossStart, barStart + barLength, top + height, barStart, crossStart, barStart, top + height);
                    }
                }

                string[] labels = data.Labels;
                if (labels != null && barIndex <= labels.Length && !string.IsNullOrEmpty(labels[barIndex - 1]))
                    DrawLabel(context, ref style, labels[barIndex - 1], left, top, width, height, vertical, current > 0, barStart, barLength);

                // the zero line, across the value axis
                double zero = axisStart + direction * data.BaseOffset * scale;
                Line(graphics, System.Drawing.Pens.Black, vertical, left, zero, left + width, zero, zero, top, zero, top + height);
            }

            // one line: the first points when useFirst, else the second
            private static void Line(System.Drawing.Graphics graphics, System.Drawing.Pen pen, bool useFirst, double x1, double y1, double x2, double y2, double altX1, double altY1, double altX2, double altY2)
            {
                if (useFirst)
                    graphics.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
                else
                    graphics.DrawLine(pen, (float)altX1, (float)altY1, (float)altX2, (float)altY2);
            }

            // inside the bar against its far end when it does not fit beyond the bar and the room there is smaller than the bar,
            // else beyond the bar's end
            private static void DrawLabel(FarPoint.Win.Spread.CellType.IPaintingContext context, ref StyleFormat style, string text, double left, double top, double width, double height, bool vertical, bool positive, double barStart, double barLength)
            {
                const double gap = 1;
                GrapeCity.Spreadsheet.Font font = style.Font;
                font.Size = LabelFontSize / 96d * 72d;
                System.Drawing.Graphics graphics = context.Graphics;
                using (System.Drawing.Font gdiFont = context.ToGdiFont(font, true))
                using (var format = new System.Drawing.StringFormat())
                {
                    System.Drawing.SizeF size = graphics.MeasureString(text, gdiFont);
                    System.Drawing.RectangleF box;
                    if (vertical)
                    {
                        format.Alignment = System.Drawing.StringAlignment.Center;
                        bool inside = positive
                            ? size.Height + barLength - (barStart - top) > 0 && barStart - barLength - top < barLength
                            : size.Height - (top + height - barStart) > 0 && top + height - barStart < barLength;
                        if (positive)
                            box = inside ? Box(left, barStart - barLength + gap, width, barLength - gap) : Box(left, top, width, barStart - barLength - gap);
                        else
                            box = inside ? Box(left, barStart - barLength, width, barLength - gap) : Box(left, barStart + gap, width, top + height - barStart - gap);
                        format.LineAlignment = positive == inside ? System.Drawing.StringAlignment.Near : System.Drawing.StringAlignment.Far;
                    }
                    else
                    {
                        format.LineAlignment = System.Drawing.StringAlignment.Center;
                        bool inside = positive
                            ? size.Width + barLength - (left + width - barStart) > 0 && left + width - (barStart + barLength) < barLength
                            : size.Width - (barStart - left) > 0 && barStart - left < barLength;
                        if (positive)
                            box = inside ? Box(barStart, top, barLength - gap, height) : Box(barStart + barLength + gap, top, left + width - barStart - barLength - gap, height);
                        else
                            box = inside ? Box(barStart + gap, top, barLength - gap, height) : Box(left, top, barStart - left - gap, height);
                        format.Alignment = positive == inside ? System.Drawing.StringAlignment.Far : System.Drawing.StringAlignment.Near;
                    }
                    graphics.DrawString(text, gdiFont, System.Drawing.Brushes.Black, box, format);
                }
            }

            private static System.Drawing.RectangleF Box(double x, double y, double width, double height)
            {
                return new System.Drawing.RectangleF((float)x, (float)y, (float)width, (float)height);
            }
        }
    }
}
