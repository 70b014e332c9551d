/*
 * Draws the sparkline belonging to a cell into a container the size of the cell. RenderSparkline
 * dispatches on the sparkline kind. Cascade sparklines are drawn here from filled rectangles,
 * connector lines, a text label and a zero-axis line. Line, column and win/loss kinds are turned
 * into a SparklineStyle, with hidden rows or columns optionally filtered out, and passed to
 * DrawSparkline. For a cascade, every bar of the whole series is laid out so that all cells share
 * one scale, but only the bar at the cell's own 1-based position is drawn. The connector lines
 * reach the cell edges so that they can meet the lines drawn by neighbouring cells.
 */
using GrapeCity.Documents.Excel.AutoIo.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SparklineRenderer : CellRenderer
    {
        private const string MinusSign = "-";
        private const string PlusSign = "+";
        private const string EqualsSign = "=";
        /// <summary>
        /// Light grey used for the connector lines between cascade bars.
        /// </summary>
        private Color2 connectorColor = Color2.FromRgb(220, 220, 220);
        /// <summary>One cascade bar: where it starts on the value axis, its length, signed value and 1-based position.</summary>
        private struct BarInfo
        {
            public double Start;
            public double Length;
            public double Value;
            public int Index;
        }
        public SparklineRenderer(PrintSheetPage page, Excel.PageSettings settings) : base(page, settings) { }
        protected override void OnUpdateLayout()
        {
            Content = CreateElement();
        }
        internal DrawingElement CreateElement()
        {
            DrawingContainer container = new DrawingContainer();
            DoubleRect bounds = new DoubleRect(0.0, 0.0, Width, Height);
            // The explicit cast throws for a value of another type; a null value passes through,
            // and RenderSparkline then draws nothing.
            SparklineExValueInfo info = ((SparklineExValueInfo)((CellRenderBase)this).Visible2);
            RenderSparkline(container, bounds, info);
            return container;
        }
        private void RenderSparkline(DrawingContainer container, DoubleRect bounds, SparklineExValueInfo info)
        {
            if (info == null)
            {
                return;
            }

            SparklineStyle style;
            // Any kind not listed in the switch leaves the container empty.
            switch (info.Owner)
            {
                case SparklineType.CASCADESPARKLINE:
                    DrawCascade(container, bounds, (CascadeSparkline)info);
                    return;
                case SparklineType.LINESPARKLINE:
                case SparklineType.COLUMNSPARKLINE:
                case SparklineType.WINLOSSSPARKLINE:
                    style = CreateSparklineStyle((Sparkline3)info);
                    DrawSparkline(container, bounds, style);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Removes, in place, the entries whose source column or row is hidden, and returns the
        /// same list. An index is the offset within the range, so the list is assumed to line up
        /// one to one with the range's cells.
        /// </summary>
        private List<object> RemoveHiddenValues(List<object> values, CellRange2 range, Orientation2 orientation)
        {
            if (values == null || range == null) return values;
            List<int> hiddenIndexes = new List<int>();
            if (orientation == Orientation2.Horizontal)
            {
                // ignore hidden columns
                for (int firstColumn = range.Column, column = range.Column + range.ColumnCount - 1; column >= firstColumn; column--)
                {
                    if (Workbook.Columns[column].Hidden)
                    {
                        hiddenIndexes.Add(column - firstColumn);
                    }
                }
            }
            else{
                // ignore hidden rows
                for (int firstRow = range.Row, row = range.Row + range.RowCount - 1; row >= firstRow; row--)
                {
                    if (Workbook.Rows[row].Hidden)
                    {
                        hiddenIndexes.Add(row - firstRow);
                    }
                }
            }
            foreach (int index in hiddenIndexes)
            {
                values.RemoveAt(index);
            }

            return values;
        }
        /// <summary>
        /// Returns (max, min) over the boxed doubles only; other items, boxed ints included, are
        /// skipped. With no doubles, the result stays (double.MinValue, double.MaxValue).
        /// </summary>
        private static Tuple<double, double> GetMaxMin(List<object> values)
        {
            double max = double.MinValue;
            double min = double.MaxValue;
            foreach (object item in values)
            {
                if (item is double)
                {
                    double number = (double)item;
                    max = Math.Max(max, number);
                    min = Math.Min(min, number);
                }
            }

            return new Tuple<double, double>(max, min);
        }
        private SparklineStyle CreateSparklineStyle(Sparkline3 sparkline)
        {
            SparklineStyle style = new SparklineStyle();
            style.Tags = sparkline.GetValues();
            style.Annotations = sparkline.GetDateValues();
            SparklineSettings settings = sparkline.Setting;
            // When hidden data is not shown, values and dates from hidden cells are dropped before
            // the extremes are taken, so hidden cells do not stretch the scale.
            if (!settings.DisplayHidden)
            {
                style.Tags = RemoveHiddenValues(style.Tags, sparkline.Data, sparkline.DataOrientation);
                style.Annotations = RemoveHiddenValues(style.Annotations, sparkline.DateAxisData, sparkline.DateAxisOrientation);
            }
            Tuple<double, double> extremes = GetMaxMin(style.Tags);
            if (settings.MaxAxisType == SparkScale.SparkScaleCustom)
            {
                style.MinValue = settings.ManualMax;
            }
            else
            {
                style.MinValue = extremes.Item1;
            }

            if (settings.MinAxisType == SparkScale.SparkScaleCustom)
            {
                style.MaxValue = settings.ManualMin;
            }
            else
            {
                style.MaxValue = extremes.Item2;
            }

            style.SparkType = sparkline.SparklineType;
            style.LineColor = ExcelColor.FromString(settings.SeriesColor);
            style.MarkerColor = ExcelColor.FromString(settings.NegativeColor);
            style.HighColor = ExcelColor.FromString(settings.AxisColor);
            style.LowColor = ExcelColor.FromString(settings.MarkersColor);
            style.FirstColor = ExcelColor.FromString(settings.FirstMarkerColor);
            style.LastColor = ExcelColor.FromString(settings.LastMarkerColor);
            style.NegativeColor = ExcelColor.FromString(settings.HighMarkerColor);
            style.MarkersColor = ExcelColor.FromString(settings.LowMarkerColor);
            // A non-positive line weight falls back to 1 point before it is converted to pixels.
            style.LineWeight = FormulaUtil.PointsToPixels(settings.LineWeight > 0 ? settings.LineWeight : 1, -1);
            style.ShowFirst = settings.ShowMarkers;
            style.ShowLast = settings.ShowHigh;
            style.ShowHigh = settings.ShowLow;
            style.ShowLow = settings.ShowFirst;
            style.ShowNegative = settings.ShowLast;
            style.ShowMarkers = settings.ShowNegative;
            style.DateAxis = settings.RightToLeft;
            style.DisplayBlanks = settings.DisplayEmptyCellsAs;
            style.ShowHiddenData = settings.DisplayHidden;
            style.ShowAxis = settings.HasExtraSettings;
            return style;
        }
        /// <summary>
        /// Lays out every bar of the series, fixes the value-axis range and offset, and then draws
        /// only bar number StartValue, together with its connectors, its label and the zero line.
        /// With values 5, 3, 0 and signs "+", "-", "=": bar 1 spans 0..5, bar 2 spans 2..5 because
        /// negative bars start at the new total, and bar 3 is a total of 2 drawn from 0.
        /// </summary>
        private void DrawCascade(DrawingContainer container, DoubleRect bounds, CascadeSparkline cascade)
        {
            double padding = 3;
            double labelFontSize = 11;
            double left = bounds.X;
            double top = bounds.Y;
            double width = bounds.Width;
            double height = bounds.Height;
            double[] values = cascade.Values;
            // 1-based index of the bar this cell shows; the cast truncates, and an index outside
            // 1..Length draws nothing.
            int barIndex = (int)cascade.StartValue;
            if (barIndex < 1 || barIndex > values.Length)
            {
                return;
            }

            string[] labels = cascade.Owner;
            double? minValue = cascade.ExtensionName;
            double? maxValue = cascade.MinValue;
            Color2 positiveColor = Workbook.Book.GetFontInfo(ExcelColor.FromString(cascade.PositiveColor));
            Color2 negativeColor = Workbook.Book.GetFontInfo(ExcelColor.FromString(cascade.NegativeColor));
            bool isVertical = cascade.IncludeTotal;
            string[] signs = cascade.DataLabels;
            string totalColor = cascade.LabelFormat;
            Color2 firstPositiveColor = positiveColor;
            HslColor hsl = new HslColor(positiveColor);
            // The first bar and total bars use the base colours; every other bar uses these
            // lightened variants.
            Color2 lightPositiveColor = hsl.Lighten(1.3f);
            Color2 firstNegativeColor = negativeColor;
            hsl = new HslColor(negativeColor);
            Color2 lightNegativeColor = hsl.Lighten(1.3f);
            int position = 1;
            // runningTotal sums the signed values but is reset or reused at an "=" bar, while
            // cumulative is the start point of the next bar.
            double runningTotal = 0;
            double cumulative = 0;
            double lowest = 0;
            double highest = 0;
            double baseOffset = 0;
            double value = 0;
            string sign = null;
            int count = values.Length;
            int barCount = count;
            BarInfo[] bars = new BarInfo[barCount];
            bool hasSign = false;
            for (int n = 0; n < barCount; n++)
            {
                value = values[n];
                bool isEqualSign = false;
                var isFirst = position == 1;
                sign = null;
                // A sign applies only when the signs array reaches this position. "+" forces the
                // value positive, "-" forces it negative, "=" makes a total bar, and any other
                // string counts as unsigned.
                hasSign = signs != null && signs.Length > n;
                if (hasSign)
                {
                    sign = signs[n];
                    if ("+".Equals(sign))
                    {
                        value = Math.Abs(value);
                    }
                    else if ("-".Equals(sign))
                    {
                        value = -Math.Abs(value);
                    }
                    else if ("=".Equals(sign))
                    {
                        isEqualSign = true;
                        // An "=" on the first bar seeds the running total with its own value; any
                        // later "=" bar shows the running total in place of its own value.
                        if (isFirst)
                        {
                            runningTotal = value;
                        }
                        else
                        {
                            value = runningTotal;
                        }
                    }
                    else
                    {
                        hasSign = false;
                    }
                }

                BarInfo bar = default(BarInfo);
                bar.Length = Math.Abs(value);
                runningTotal = isEqualSign ? runningTotal : value + runningTotal;
                // Positive bars grow from the previous cumulative point; negative bars start at
                // the new, lower total, so they span from the new total up to the old one.
                bar.Start = value > 0 ? cumulative : runningTotal;
                bar.Value = value;
                bar.Index = position;
                // The extremes track the cumulative point before this bar is added, so the final
                // total enters them only through the isLast-and-signed branch below.
                lowest = Math.Min(cumulative, lowest);
                highest = Math.Max(cumulative, highest);
                var isLast = position == count;
                // A total bar, which is either an "=" bar or an unsigned last bar, is anchored at
                // 0 rather than floating on the cumulative line. The `|` operator evaluates both
                // sides.
                if ((isLast && !hasSign) | isEqualSign)
                {
                    baseOffset = lowest < 0 ? -lowest : 0;
                    bar.Start = value > 0 ? 0 : value;
                }

                bars[position - 1] = bar;
                // After an "=" bar other than the first, cumulative is left unchanged.
                if ((!hasSign || !isEqualSign) | isFirst)
                {
                    cumulative = value + cumulative;
                    if (isLast & hasSign)
                    {
                        lowest = Math.Min(cumulative, lowest);
                        highest = Math.Max(cumulative, highest);
                    }
                }

                position++;
            }

            // sign and value still hold the last bar's data after the loop.
            bool invalidSign = false;
            if (!string.IsNullOrEmpty(sign))
            {
                invalidSign = !IsSignMarker(sign);
            }

            // When the last bar is unsigned or its sign is unrecognised, that bar is a total, so
            // its value is taken back out and runningTotal becomes the level before it. For values
            // 5, -3, 2 with no signs, 4 - 2 = 2. This level is where the last bar's connector is
            // drawn.
            if (string.IsNullOrEmpty(sign) | invalidSign)
            {
                runningTotal -= value;
            }

            double axisMin;
            // A supplied minimum is ignored when it is positive or would cut off the lowest
            // cumulative point. baseOffset shifts values so that axisMin maps to axisStart; for
            // example, lowest -4 gives an offset of 4, and -4 lands at the start of the axis.
            if (minValue == null || minValue.Value > 0 || minValue.Value > lowest)
            {
                axisMin = lowest;
                minValue = lowest;
                baseOffset = -lowest;
            }
            else
            {
                axisMin = minValue.Value;
                baseOffset = -minValue.Value;
            }

            double axisMax;
            if (maxValue == null || maxValue.Value < 0 || maxValue.Value < highest)
            {
                axisMax = highest;
            }
            else
            {
                axisMax = maxValue.Value;
                baseOffset = -minValue.Value;
            }

            // For vertical bars the rectangle is rotated: X and Width become the bottom edge and
            // the usable height, and Y and Height the horizontal span. direction -1 then makes
            // larger values move upward.
            bounds = GetPlotBounds(bounds, padding, isVertical);
            double axisStart = bounds.Left;
            double axisLength = bounds.Width;
            double crossStart = bounds.Top;
            double crossLength = bounds.Height;
            int direction = isVertical ? -1 : 1;
            double range = axisMax - axisMin;
            if (range == 0)
            {
                // Start + Length covers total bars anchored at 0 as well as floating ones.
                foreach (BarInfo b in bars)
                {
                    axisMax = Math.Max(axisMax, b.Start + b.Length);
                    axisMin = Math.Min(axisMin, b.Start);
                }

                baseOffset = -axisMin;
                range = axisMax - axisMin;
            }

            // The clip is the padded cell rectangle in screen coordinates, the same for either
            // orientation.
            DoubleRect clip = new DoubleRect(left + padding, top + padding, width - 2 * padding, height - 2 * padding);
            // When every cumulative point is 0 the range is widened to the bars; if still zero the scale is 0.
            double scale = range > 0 ? axisLength / range : 0;
            BarInfo current = bars[barIndex - 1];
            double currentValue = current.Value;
            // Maps the bar start onto the axis. With axisStart 3, an axis length of 100 and a
            // range of 5, the scale is 20, so a bar starting at 2 with length 3 spans 43..103
            // horizontally.
            double barStart = axisStart + direction * (current.Start + baseOffset) * scale;
            double barLength = current.Length * scale;
            Color2 barColor = Color2.Empty;
            bool isEqual = false;
            // The current bar has a sign only when the signs array has at least barIndex entries.
            hasSign = signs != null && !(signs.Length < barIndex);
            string currentSign = null;
            if (hasSign)
            {
                currentSign = signs[barIndex - 1];
                isEqual = "=".Equals(currentSign);
            }

            // `|` binds tighter than `&&`, so this reads: (empty sign or invalid last sign) and
            // last bar, or else an "=" bar. invalidSign was computed from the final bar's sign,
            // which matters only when barIndex equals count.
            bool isTotal = (string.IsNullOrEmpty(currentSign) | invalidSign && barIndex == count) | isEqual;
            if (!string.IsNullOrEmpty(totalColor) & isTotal)
            {
                barColor = Workbook.Book.GetFontInfo(ExcelColor.FromString(totalColor));
            }
            else if (barIndex == 1 | isTotal)
            {
                barColor = currentValue >= 0 ? firstPositiveColor : firstNegativeColor;
            }
            else
            {
                barColor = currentValue >= 0 ? lightPositiveColor : lightNegativeColor;
            }

            if (isVertical)
            {
                // In vertical mode, barStart is the bar's lower screen edge, so the rectangle's
                // top is barStart - barLength.
                container.Elements.Add(new BackgroundFill(new DoubleRect(crossStart, barStart - barLength, crossLength, barLength), barColor, clip));
            }
            else
            {
                container.Elements.Add(new BackgroundFill(new DoubleRect(barStart, crossStart, barLength, crossLength), barColor, clip));
            }

            if (isVertical)
            {
                // Bars after the first draw an incoming connector at their base edge, reaching
                // from the cell's leading edge. A positive bar's base is barStart; a negative
                // bar's base is its other end.
                if (barIndex != 1)
                {
                    if (barIndex != count)
                    {
                        AddEitherLine(container, currentValue > 0, connectorColor, left, barStart, crossStart + crossLength, barStart, left, barStart - barLength, crossStart + crossLength, barStart - barLength);
                    }
                    else
                    {
                        // The last bar's incoming connector sits at the pre-total level computed
                        // after the loop, not at the bar's own edge.
                        double totalLine = axisStart - (runningTotal + baseOffset) * scale;
                        AddLine(container, true, connectorColor, left, totalLine, crossStart + crossLength, totalLine);
                    }
                }

                // Bars before the last draw an outgoing connector at the level the next bar starts
                // from, reaching to the cell's trailing edge so that it meets the next cell's
                // incoming line.
                if (barIndex != count)
                {
                    AddEitherLine(container, currentValue > 0, connectorColor, crossStart, barStart - barLength, left + width, barStart - barLength, crossStart, barStart, left + width, barStart);
                }
            }
            else
            {
                if (barIndex != 1)
                {
                    if (barIndex != count)
                    {
                        AddEitherLine(container, currentValue > 0, connectorColor, barStart, top, barStart, crossStart + crossLength, barStart + barLength, top, barStart + barLength, crossStart + crossLength);
                    }
                    else
                    {
                        double totalLine = axisStart + (runningTotal + baseOffset) * scale;
                        AddLine(container, true, connectorColor, totalLine, top, totalLine, crossStart + crossLength);
                    }
                }

                if (barIndex != count)
                {
                    AddEitherLine(container, currentValue > 0, connectorColor, barStart + barLength, crossStart, barStart + barLength, top + height, barStart, crossStart, barStart, top + height);
                }
            }

            if (labels != null && barIndex <= labels.Length)
            {
                string label = labels[barIndex - 1];
                if (!string.IsNullOrEmpty(label))
                {
                    AddLabel(container, left, top, width, height, label, isVertical, currentValue > 0, labelFontSize, barStart, barLength, barColor);
                }
            }

            // Value 0 maps to axisStart + direction × baseOffset × scale; the zero line is drawn
            // at that point across the full cell.
            AddEitherLine(container, isVertical, Color2.Black, left, axisStart - baseOffset * scale, left + width, axisStart - baseOffset * scale, axisStart + baseOffset * scale, top, axisStart + baseOffset * scale, top + height);
        }
        private bool IsSignMarker(string sign)
        {
            if ("+".Equals(sign) || "-".Equals(sign) || "=".Equals(sign))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Insets the rectangle by the padding on every side and, for vertical bars, swaps the axes
        /// as described at the call site.
        /// </summary>
        private DoubleRect GetPlotBounds(DoubleRect rect, double inset, bool vertical)
        {
            double x, y, w, h;
            if (vertical)
            {
                x = rect.Y + rect.Height - inset;
                w = rect.Height - 2 * inset;
                y = rect.X + inset;
                h = rect.Width - 2 * inset;
            }
            else
            {
                x = rect.X + inset;
                w = rect.Width - 2 * inset;
                y = rect.Y + inset;
                h = rect.Height - 2 * inset;
            }

            return new DoubleRect(x, y, w, h);
        }
        private void AddLine(DrawingContainer container, bool useFirst, Color2 color, double x1, double y1, double x2, double y2)
        {
            AddEitherLine(container, useFirst, color, x1, y1, x2, y2, 0, 0, 0, 0);
        }
        /// <summary>
        /// Adds exactly one line: the first coordinate set when useFirst is true, otherwise the
        /// alternate set.
        /// </summary>
        private void AddEitherLine(DrawingContainer container, bool useFirst, Color2 color, double x1, double y1, double x2, double y2, double altX1, double altY1, double altX2, double altY2)
        {
            if (useFirst)
            {
                container.Elements.Add(new LineShape(x1, y1, x2, y2, color));
            }
            else
            {
                container.Elements.Add(new LineShape(altX1, altY1, altX2, altY2, color));
            }
        }
        /// <summary>
        /// Places the label at the bar's outer end. It goes inside the bar, aligned to that end,
        /// only when the free space beyond the bar is too small for the measured text and also
        /// smaller than the bar; otherwise it goes in the free space beyond the bar. The text is
        /// always black, and the chosen bounds also serve as its clip.
        /// </summary>
        private void AddLabel(DrawingContainer container, double left, double top, double width, double height, string text, bool vertical, bool positive, double fontSize, double barStart, double barLength, Color2 color)
        {
            double gap = 1;
            Color2 textColor = Color2.Black;
            DoubleRect bounds = new DoubleRect(left, top, width, height);
            TextElement element = new TextElement();
            FontStyle2 font = new FontStyle2();
            // Uses a clone of the first defined style's font at the given size, so the workbook's
            // own style is not changed.
            font = Workbook.Book.GetDefinedStyle(0).Font.Clone();
            font.Size = fontSize;
            FontStyleKey fontKey = new FontStyleKey();
            fontKey.FontName = font.Name;
            HorizontalAlignment horizontal = HorizontalAlignment.Left;
            VerticalAlignment verticalAlignment = VerticalAlignment.Top;
            DoubleSize size = TextMeasurer.Instance.CreateTypedValue(text, font, null, false, 0);
            if (vertical)
            {
                horizontal = HorizontalAlignment.Center;
                if (positive)
                {
                    // Positive vertical bar: the room above the bar is barStart - barLength - top.
                    // The label goes inside the top of the bar when that room is shorter than both
                    // the text height and the bar; otherwise it goes above the bar.
                    if (size.Height + barLength - (barStart - top) > 0 && barStart - barLength - top < barLength)
                    {
                        verticalAlignment = VerticalAlignment.Top;
                        bounds = new DoubleRect(left, barStart - barLength + gap, width, barLength - gap);
                    }
                    else
                    {
                        verticalAlignment = VerticalAlignment.Bottom;
                        bounds = new DoubleRect(left, top, width, barStart - barLength - gap);
                    }
                }
                else
                {
                    // Negative vertical bar: the room below the bar is top + height - barStart,
                    // and the same test is applied downward.
                    if (size.Height - (top + height - barStart) > 0 && top + height - barStart < barLength)
                    {
                        verticalAlignment = VerticalAlignment.Bottom;
                        bounds = new DoubleRect(left, barStart - barLength, width, barLength - gap);
                    }
                    else
                    {
                        verticalAlignment = VerticalAlignment.Top;
                        bounds = new DoubleRect(left, barStart + gap, width, top + height - barStart - gap);
                    }
                }
            }
            else
            {
                verticalAlignment = VerticalAlignment.Center;
                if (positive)
                {
                    // Positive horizontal bar: the room to the right is left + width - barStart -
                    // barLength. When it is too narrow, the label is right-aligned inside the bar.
                    if (size.Width + barLength - (left + width - barStart) > 0 && left + width - (barStart + barLength) < barLength)
                    {
                        bounds = new DoubleRect(barStart, top, barLength - gap, height);
                        horizontal = HorizontalAlignment.Right;
                    }
                    else
                    {
                        horizontal = HorizontalAlignment.Left;
                        bounds = new DoubleRect(barStart + barLength + gap, top, left + width - barStart - barLength - gap, height);
                    }
                }
                else
                {
                    // Negative horizontal bar: the room to the left is barStart - left. When it is
                    // too narrow, the label is left-aligned inside the bar.
                    if (size.Width - (barStart - left) > 0 && barStart - left < barLength)
                    {
                        horizontal = HorizontalAlignment.Left;
                        bounds = new DoubleRect(barStart + gap, top, barLength - gap, height);
                    }
                    else
                    {
                        horizontal = HorizontalAlignment.Right;
                        bounds = new DoubleRect(left, top, barStart - left - gap, height);
                    }
                }
            }

            element.FontSize = fontSize;
            element.Foreground = textColor;
            element.Text = text;
            element.Format = fontKey;
            element.TextBounds = bounds;
            element.HorizontalAlign = horizontal;
            element.VerticalAlign = verticalAlignment;
            element.ClipBounds = bounds;
            container.Elements.Add(element);
        }
    }
}
