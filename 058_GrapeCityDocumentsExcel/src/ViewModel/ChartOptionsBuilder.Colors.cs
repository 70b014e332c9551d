/*
 * Turns Excel chart formatting into chart option objects: plot padding, bar geometry, legend
 * orientation, text styles and fill colors. Fills branch by fill type into solid, gradient,
 * pattern or fixed colors, and gradients are built as ordered color-stop lists through a shared
 * insertion-index search. Text styles with a positive size are also recorded in the builder's
 * textStyles list, so building a style has that side effect besides returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.Documents.Excel.Drawing;
using Orientation = GrapeCity.DataVisualization.Chart.Orientation;
using FontStyle = GrapeCity.DataVisualization.Chart.FontStyle;
using ChartType = GrapeCity.Documents.Excel.Drawing.ChartType;
using AxisType = GrapeCity.Documents.Excel.Drawing.AxisType;
using AxisGroup = GrapeCity.Documents.Excel.Drawing.AxisGroup;
using LegendPosition = GrapeCity.Documents.Excel.Drawing.LegendPosition;
using Legend = GrapeCity.Documents.Excel.Drawing.Legend;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal partial class ChartOptionsBuilder
    {
        #region 实现方法
        /// <summary>
        /// Works out left, right and top pixel padding for the plot area; c and b (the built axis
        /// options) only affect the top value.
        /// </summary>
        private IPaddingOption GetPlotPadding(ChartObject a, List<IAxisOption> b, bool c)
		{
            int num = 0;
            int num2 = 0;
            ChartType type = a.ChartKind;
            Legend legend = a.Legend;
            bool flag = legend != null && a.HasLegend && legend.Position == LegendPosition.Left;
            bool flag2 = legend != null && a.HasLegend && legend.Position == LegendPosition.Right;
            bool flag3 = ChartTypeHelper.IsCircularType(type) || ChartTypeHelper.IsRadarType(type);
            bool flag4 = ChartTypeHelper.IsHierarchical(type);
            _PaddingOption _PaddingOption = new _PaddingOption();
            // The branches are checked in order and only the first match sets padding; e.g. a
            // column chart with a primary value axis but no secondary one gets left 0 and right
            // 20, passed through ScaleStrokeWidth(20, 1.0).
            if (flag3)
            {
                // A legend on a side takes that side's padding to zero, so the legend spacing is
                // not doubled with plot padding.
                num = (flag ? 0 : 8);
                num2 = (flag2 ? 0 : 8);
            }
            else if (flag4 || ChartTypeHelper.IsFunnel(type))
            {
                num = (flag ? 0 : 5);
                num2 = (flag2 ? 0 : 5);
            }
            else if (ChartTypeHelper.IsColumnType(type))
            {
                // Side padding is only added where no value axis exists on that side, because an
                // axis already reserves space there.
                bool flag5 = a.Axes.GetAxis(AxisType.Value, AxisGroup.Primary) != null;
                bool flag6 = a.Axes.GetAxis(AxisType.Value, AxisGroup.Secondary) != null;
                num = (flag5 ? 0 : 20);
                num2 = (flag6 ? 0 : 20);
            }
            else if (ChartTypeHelper.IsAreaType(type) || ChartTypeHelper.IsScatterType(type))
            {
                AxisCollection groups = a.Axes;
                bool flag7 = groups.GetAxis(AxisType.Value, AxisGroup.Primary) != null;
                bool flag8 = groups.GetAxis(AxisType.Value, AxisGroup.Secondary) != null;
                num = (flag7 ? 0 : 10);
                num2 = (flag8 ? 0 : 10);
            }
            else if (this.IsPercentChart(a))
            {
                bool flag9 = a.Axes.GetAxis(AxisType.Value, AxisGroup.Secondary) != null;
                num2 = (flag9 ? 0 : 10);
            }
            // Zero values are never written, which leaves that side of the padding unset rather
            // than an explicit 0 pixels.
            if (num2 != 0)
            {
                _PaddingOption.right = new _ValueOption
                {
                    type = ValueOptionType.Pixel,
                    value = this.ScaleStrokeWidth(num2, 1.0)
                };
            }
            if (num != 0)
            {
                _PaddingOption.left = new _ValueOption
                {
                    type = ValueOptionType.Pixel,
                    value = this.ScaleStrokeWidth(num, 1.0)
                };
            }
            // Hierarchical, circular and radar charts get no top padding; funnel charts are not in
            // this test, so they do get it.
            if (!c && !flag4 && !flag3)
            {
                double value = 10.0;
                IAxisOption axisOption = (b != null && b.Count > 0) ? b[0] : null;
                IAxisOption axisOption2 = (b != null && b.Count > 2) ? b[2] : null;
                // Top padding drops from 10 to 0 when b[0] is at the Far position, or when b holds
                // a third axis whose position is not Far; b with fewer than three entries only
                // checks b[0].
                if ((axisOption != null && axisOption.position == AxisPosition.Far) || (axisOption2 != null && axisOption2.position != AxisPosition.Far))
                {
                    value = 0.0;
                }
                _PaddingOption.top = new _ValueOption
                {
                    type = ValueOptionType.Pixel,
                    value = value
                };
            }
            return _PaddingOption;
        }
        /// <summary>
        /// Maps the group's overlap and gap width to the bar option's fractional values; returns
        /// null for a null group.
        /// </summary>
        private IBarOption CreateBarOption(ChartGroup a)
		{
            if (a != null)
            {
                IBarOption _BarOption = new _BarOption();
                IEnumerable<ChartSeries> source = a.GetSeries();
                int num = a.SeriesCount;
                int num2 = a.Overlap;
                int num3 = a.GapWidth;
                // Stacked series share one bar slot, so the count becomes 1. The group needs at
                // least one series, or the [0] index throws.
                num = (ChartTypeHelper.IsStackedType(source.ToList<ChartSeries>()[0].ChartType) ? 1 : num);
                // Overlap is stored as a percent, e.g. 100 becomes 1.0 and -50 becomes -0.5.
                _BarOption.overlap = new double?((double)num2 / 100.0);
                // Width is n / (n + gap/100): 3 clustered series with gap 150 give 3/4.5 ≈ 0.667;
                // a stacked group with gap 150 gives 1/2.5 = 0.4.
                _BarOption.width = new double?((double)num / ((double)num + (double)num3 / 100.0));
                return _BarOption;
            }
            return null;
        }

        /// <summary>
        /// True when the chart kind is a line type, or when a Combo chart has at least one
        /// line-type series; every other chart returns false.
        /// </summary>
        private bool IsPercentChart(ChartObject a)
		{
            if (ChartTypeHelper.IsLineType(a.ChartKind))
            {
                return true;
            }
            if (a.ChartKind == ChartType.Combo)
            {
                List<ChartSeries> hd_ = a.SeriesCollection.SeriesItems;
                for (int i = 0; i < hd_.Count; i++)
                {
                    if (ChartTypeHelper.IsLineType(hd_[i].ChartType))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same calculation as CreateBarOption, applied to the group found by GetFirstSeriesRange;
        /// returns null when no group is found.
        /// </summary>
        private IBarOption CreateBarOptionFromChart(ChartObject a)
		{
            ChartGroup elr = ChartTypeHelper.GetFirstSeriesRange(a);
            if (elr != null)
            {
                IBarOption _BarOption = new _BarOption();
                IEnumerable<ChartSeries> source = elr.GetSeries();
                int num = elr.SeriesCount;
                int num2 = elr.Overlap;
                int num3 = elr.GapWidth;
                num = (ChartTypeHelper.IsStackedType(source.ToList<ChartSeries>()[0].ChartType) ? 1 : num);
                _BarOption.overlap = new double?((double)num2 / 100.0);
                _BarOption.width = new double?((double)num / ((double)num + (double)num3 / 100.0));
                return _BarOption;
            }
            return null;
        }

        /// <summary>
        /// Top and Bottom legends lay out horizontally; every other position, including corners,
        /// lays out vertically.
        /// </summary>
        private Orientation GetOrientation(LegendPosition a)
		{
            Orientation result = Orientation.vertical;
            if (a == LegendPosition.Top || a == LegendPosition.Bottom)
            {
                result = Orientation.horizontal;
            }
            return result;
        }
        /// <summary>
        /// b multiplies the font size; a size of 0 is treated as 10 points before scaling.
        /// </summary>
        private ITextStyleOption CreateTextStyle(IFontFormat a, int b)
        {
            ITextStyleOption _TextStyleOption = new _LabelStyleOption();
            string text = ChartTypeHelper.ToCssColor(a.Color, false, true, false);
            string name = a.Name;
            double num = (double)((a.Size == 0.0) ? 10f : a.Size);
            // Empty color or font name leaves the option's property unset so the renderer default
            // applies.
            if (!string.IsNullOrEmpty(text))
            {
                _TextStyleOption.color = text;
            }
            if (!string.IsNullOrEmpty(name))
            {
                _TextStyleOption.fontFamily = name;
            }
            // Only one of fontWeight or fontStyle is set per branch; bold and italic together set
            // only the bold weight.
            if (a.Bold && a.Italic)
            {
                _TextStyleOption.fontWeight = "Bold";
            }
            else if (!a.Bold && a.Italic)
            {
                _TextStyleOption.fontStyle = new FontStyle?(FontStyle.Italic);
            }
            else if (a.Bold && !a.Italic)
            {
                _TextStyleOption.fontWeight = "Bold";
            }
            else
            {
                _TextStyleOption.fontStyle = new FontStyle?(FontStyle.Normal);
            }
            // Only positive sizes produce fontSize and register the style in textStyles; e.g. size
            // 11 with b = 2 gives "22".
            if (num > 0.0)
            {
                _TextStyleOption.fontSize = (num * b).ToString(System.Globalization.CultureInfo.InvariantCulture) + "";
                this.textStyles.Add(_TextStyleOption);
            }
            return _TextStyleOption;
        }
        /// <summary>
        /// Picks a color option by fill type; any type not handled below, such as no fill, becomes
        /// "transparent".
        /// </summary>
        private IColorOption CreateFillColor(IFillFormat a, bool b, bool c = false, bool d = false, bool e = false)
		{
            if (a.Type == FillType.Solid)
            {
                string text = null;
                // e selects ChartTypeHelper.ToCssColor with all flags; otherwise this class's
                // ToCssColor is used with d forced to false.
                if (e)
                {
                    text = ChartTypeHelper.ToCssColor(a.Color, b, c, d);
                }
                else
                {
                    text = ToCssColor(a.Color, b, c, false);
                }
                return new _CssColorOption
                {
                    color = text
                };
            }
            if (a.Type == FillType.Gradient)
            {
                return this.CreateGradientColor(a, b, c, d);
            }
            // Picture and textured fills are not reproduced; they are drawn as plain white.
            if (a.Type == FillType.Picture || a.Type == FillType.Textured)
            {
                return new _CssColorOption
                {
                    color = "#ffffff"
                };
            }
            if (a.Type == FillType.Patterned)
            {
                return this.CreatePatternColor(a, b, c, d);
            }
            return new _CssColorOption
            {
                color = "transparent"
            };
        }

        /// <summary>
        /// Builds a single-path pattern whose content is the pattern enum's name, filled with
        /// PatternColor over a background of the fill's main Color.
        /// </summary>
        private _PatternOption CreatePatternColor(IFillFormat a, bool b, bool c = false, bool d = false)
		{
            _CssColorOption _CssColorOption = new _CssColorOption
            {
                color = ChartTypeHelper.ToCssColor(a.PatternColor, b, c, d)
            };
            _StyleOption _StyleOption = new _StyleOption
            {
                fill = _CssColorOption
            };
            _PathWithStyleOption item = new _PathWithStyleOption
            {
                content = a.Pattern.ToString(),
                style = _StyleOption
            };
            return new _PatternOption
            {
                pattern = new List<IPathWithStyleOption>
                {
                    item
                },
                color = new _CssColorOption
                {
                    color = ChartTypeHelper.ToCssColor(a.Color, b, c, d)
                }
            };
        }

        /// <summary>
        /// a must be a FillFormat, since both checks cast to it. Locked color count gives a linear
        /// gradient at GradientAngle; otherwise a circle path shape gives a radial one.
        /// </summary>
        private IColorOption CreateGradientColor(IFillFormat a, bool b, bool c = false, bool d = false)
		{
            IColorOption colorOption = null;
            if (((FillFormat)a).ColorCountLocked)
            {
                colorOption = this.CreateLinearGradient(a.GradientAngle, a.GradientStops);
            }
            else if (((FillFormat)a).PathShape == GrapeCity.Documents.Excel.Drawing.OOModels.ImageClipShape.circle)
            {
                colorOption = this.CreateRadialGradient(a.GradientStyle, a.GradientStops);
            }
            // Any other gradient falls back to a solid color from the fill's main Color, with d
            // forced to false.
            if (colorOption == null)
            {
                colorOption = new _CssColorOption
                {
                    color = ChartTypeHelper.ToCssColor(a.Color, b, c, false)
                };
            }
            return colorOption;
        }

        /// <summary>
        /// Builds radial color stops in ascending position order; the radial option's colorStops
        /// list is used as created by its constructor.
        /// </summary>
        private IColorOption CreateRadialGradient(GradientStyle a, IGradientStops b)
		{
            IRadialGradientOption radialGradientOption = new _RadialGradientOption();
            IColorStopOption colorStopOption = null;
            foreach (IGradientStop current in b)
            {
                // A stop at the same position as the previous one only replaces that stop's color
                // instead of adding a second stop at the same point.
                if (colorStopOption != null && colorStopOption.stop == current.Position)
                {
                    colorStopOption.color = ChartTypeHelper.ToCssColor(current.Color, false, true, false);
                }
                else
                {
                    _ColorStopOption item = new _ColorStopOption
                    {
                        color = ChartTypeHelper.ToCssColor(current.Color, false, true, false),
                        stop = new double?(current.Position)
                    };
                    int num = this.FindStopInsertIndex(radialGradientOption.colorStops, current.Position);
                    if (num == -1)
                    {
                        radialGradientOption.colorStops.Add(item);
                    }
                    else
                    {
                        radialGradientOption.colorStops.Insert(num, item);
                    }
                    colorStopOption = item;
                }
            }
            return radialGradientOption;
        }

        /// <summary>
        /// Unlike the radial case, stops at equal positions are all kept, each inserted after the
        /// existing equal ones.
        /// </summary>
        private ILinearGradientOption CreateLinearGradient(double a, IGradientStops b)
		{
            _LinearGradientOption _LinearGradientOption = new _LinearGradientOption();
            _LinearGradientOption.angle = a;
            _LinearGradientOption.colorStops = new List<IColorStopOption>();
            foreach (IGradientStop current in b)
            {
                _ColorStopOption item = new _ColorStopOption
                {
                    color = ChartTypeHelper.ToCssColor(current.Color, false, true, false),
                    stop = new double?(current.Position)
                };
                int num = this.FindStopInsertIndex(_LinearGradientOption.colorStops, current.Position);
                if (num == -1)
                {
                    _LinearGradientOption.colorStops.Add(item);
                }
                else
                {
                    _LinearGradientOption.colorStops.Insert(num, item);
                }
            }
            return _LinearGradientOption;
        }

        /// <summary>
        /// Returns the index of the first stop whose position is strictly greater than b, or -1 to
        /// append. Example: stops [0, 0.5, 1] with b = 0.5 give index 2, so equal positions keep
        /// input order. Stops with a null position compare false and are skipped.
        /// </summary>
        private int FindStopInsertIndex(List<IColorStopOption> a, double b)
		{
            int num = -1;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i].stop > b)
                {
                    num = i;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// Returns "" for a null or empty stop collection and null otherwise; the per-stop percent
        /// text and CSS color are computed but not kept.
        /// </summary>
        private string BuildGradientStopsText(IGradientStops a)
		{
            if (a != null && a.Count != 0)
            {
                IGradientStop iGradientStop = null;
                for (int i = 0; i < a.Count; i++)
                {
                    iGradientStop = a[i];
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, " {0}%", new object[]
                    {
                        iGradientStop.Position * 100.0
                    });
                    ChartTypeHelper.ToCssColor(iGradientStop.Color, false, true, false);
                }
                return null;
            }
            return "";
        }
        #endregion
    }
}
