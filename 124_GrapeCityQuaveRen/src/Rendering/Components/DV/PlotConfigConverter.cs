/*
 * Converts a report plot's configuration into the DataVisualization option objects that the chart
 * renderer reads. GetPlotConfigOptions is the entry point: it maps each plot setting, passes
 * styles to StyleConverter and rules to RuleConverter, then builds the overlay list and may append
 * a bar-line overlay at the end. Overlays come from the config's Overlays in order; when the
 * config is IPlotConfig3, custom labels and pointers follow them. Most enums cross between the two
 * models by member name, through ToString and parsing, so both enums need matching names. The only
 * static state is the predefined token array, which is only read.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Stateless converter with only static members, so calls from any render pass do not affect
    /// each other.
    /// </summary>
    internal static class PlotConfigConverter
    {
        /// <summary>
        /// Requires plot.Config and its Bar, Text, ConnectingLine, Tooltip and Rules to be
        /// non-null, because all of them are dereferenced directly. Returns a new option object on
        /// each call.
        /// </summary>
        public static _PlotConfigOption GetPlotConfigOptions(IPlot plot)
        {
            // Clipping is forced to None for Pie3D, Cylinder, Cone, 3D column, 3D bar and Polar3D,
            // and other types take the config's mode by name. Below this, startAngle is shifted by
            // -90, so a config angle of 90 becomes 0. symbols is false for Line, true for
            // LineWithMarkers, and the config flag otherwise. Each bar measure passes through
            // unless it holds NaN, which becomes null: Width = NaN is sent as unset, while Width =
            // 0.5 stays 0.5.
            var result = new _PlotConfigOption
            {
                clippingMode = plot.PlotChartType == PlotChartType.Pie3D ||
                               plot.PlotChartType == PlotChartType.Cylinder ||
                               plot.PlotChartType == PlotChartType.Cone ||
                               plot.PlotChartType == PlotChartType.CHART_COLUMN3D ||
                               plot.PlotChartType == PlotChartType.CHART_BAR3D ||
                               plot.PlotChartType == PlotChartType.Polar3D ?
                    ClippingMode.None :
                    DV.ParseEnum<ClippingMode>(plot.Config.ClippingMode.ToString()),
                offset = new List<IValueOption> {
                    new _ValueOption
                    {
                        // The offset is wrapped in a string-typed value option. CylinderFullStack,
                        // ConeFullStack and CylinderStack always send 0 and ignore the configured
                        // offset.
                        type = ValueOptionType.@string,
                        value = plot.PlotChartType == PlotChartType.CylinderFullStack ||
                                plot.PlotChartType == PlotChartType.ConeFullStack ||
                                plot.PlotChartType == PlotChartType.CylinderStack ?
                        0 : plot.Config.Offset /* plots should care offset*/
                    }
                },
                axisMode = DV.ParseEnum<AxisMode>(plot.Config.AxisMode.ToString()),
                innerRadius = plot.Config.InnerRadius,
                lineAspect = DV.ParseEnum<LineAspect>(plot.Config.LineAspect.ToString()),
                showNulls = DV.ParseEnum<ShowNulls>(plot.Config.ShowNulls.ToString()),
                startAngle = plot.Config.StartAngle - 90,
                style = StyleConverter.GetDataPointStyle(plot.Config.Style, plot.Config.SymbolStyle, plot.Config.SymbolShape, plot.Config.Opacity, plot.Config.SymbolOpacity),
                swapAxes = plot.Config.SwapAxes,
                sweep = plot.Config.Sweep,
                symbols = plot.Type == ChartType.Line ? false :
                          plot.Type == ChartType.LineWithMarkers ? true :
                          plot.Config.Symbols,
                bar = new _PlotBarOption
                {
                    bottomWidth = (!plot.Config.Bar.BottomWidth.HasValue || !double.IsNaN(plot.Config.Bar.BottomWidth.Value)) ? plot.Config.Bar?.BottomWidth : null,
                    neckHeight = (!plot.Config.Bar.NeckHeight.HasValue || !double.IsNaN(plot.Config.Bar.NeckHeight.Value)) ? plot.Config.Bar?.NeckHeight : null,
                    topWidth = (!plot.Config.Bar.TopWidth.HasValue || !double.IsNaN(plot.Config.Bar.TopWidth.Value))? plot.Config.Bar?.TopWidth : null,
                    width = (!plot.Config.Bar.Width.HasValue || !double.IsNaN(plot.Config.Bar.Width.Value))? plot.Config.Bar?.Width : null,
                    overlap = (!plot.Config.Bar.Overlap.HasValue || !double.IsNaN(plot.Config.Bar.Overlap.Value))? plot.Config.Bar?.Overlap : null,
                },
                text = InitTextOption(plot.Config.Text),
                tooltip = new List<IPlotConfigTooltipOption> {
                    new _PlotConfigTooltipOption
                    {
                        // Only the template reaches the tooltip option, wrapped in a one-element
                        // list.
                        template = plot.Config.Tooltip.Template
                    }
                },
                rules = RuleConverter.GetRuleOptions(plot.Config.Rules.ToList()),
            };
            // Overlays are built before the bar-line check, so any bar-line overlay ends up last
            // in the list.
            result.overlays = GetOverlayOptions(plot.Config);
            // When BarLines is set, exactly one extra overlay is added.
            if (plot.Config.BarLines)
            {
                var style = new _LineStyleOption();
                // A config that implements IPlotConfig2 supplies the line style. Stroke stays null
                // when the border color is empty, and opacity follows the plot's opacity rather
                // than the line style.
                if (plot.Config is IPlotConfig2 ipc2)
                {
                    style.strokeWidth = StyleConverter.GetStrokeWidth(ipc2.BarLineStyle);
                    style.stroke = !string.IsNullOrEmpty(ipc2.BarLineStyle.DefaultBorderColor) ? new _CssColorOption { color = ipc2.BarLineStyle.DefaultBorderColor } : null;
                    style.strokeDasharray = StyleConverter.GetDashArray(ipc2.BarLineStyle);
                    style.strokeOpacity = plot.Config.Opacity;
                }
                else
                {
                    // Stroke width is given in pixels here, the same unit the style branch above
                    // gets from StyleConverter.
                    style.strokeWidth = new Length("1pt").ToTwips() / InteractivityMap.TwipsPerPx;
                    // Without IPlotConfig2, the line is a fixed black, fully opaque line with dash
                    // array "1".
                    style.stroke = new _CssColorOption { color = "Black" };
                    style.strokeDasharray = "1";
                    style.strokeOpacity = 1.0;
                }
                var overlay = new _BarLineOverlayOption
                {
                    style = style,
                };
                // The type string names the overlay kind, as "Text", "Ellipse" and "Needle" do for
                // the other overlays built here.
                overlay.type = "BarLine";
                result.overlays.Add(overlay);
            }
            return result;
        }
        
        /// <summary>
        /// Builds the plot's text (data label) option from the text config. The connecting-line
        /// color is normalized through ToColor().ToRgbString() only when it is non-empty; otherwise
        /// stroke is null. Double quotes are trimmed from the dash array. Angle is fixed at 0, and
        /// the element style and the text style both come from the same Style.
        /// </summary>
        static List<IPlotConfigTextOption> InitTextOption(ITextConfig textConfig)
        {
            var text = new _PlotConfigTextOption
            {
                position = Convert(textConfig.TextPosition),
                offset = textConfig.Offset,
                linePosition = ConvertLp(textConfig.LinePosition),
                connectingLine = new _LineStyleOption
                {
                    stroke = !string.IsNullOrEmpty(textConfig.ConnectingLine.DefaultBorderColor) ? new _CssColorOption { color = textConfig.ConnectingLine.DefaultBorderColor.ToColor().ToRgbString() } : null,
                    strokeDasharray = StyleConverter.GetDashArray(textConfig.ConnectingLine).Trim('"'),
                    strokeWidth = StyleConverter.GetStrokeWidth(textConfig.ConnectingLine)
                },
                angle = 0,
                overlappingLabels = DV.ParseEnum<OverlappingLabels>(textConfig.OverlappingLabels.ToString()),
                style = StyleConverter.GetElementStyle(textConfig.Style),
                textStyle = StyleConverter.GetTextStyle(textConfig.Style),
                template = textConfig.Template,
            };
            // The result always holds exactly one entry.
            return new System.Collections.Generic.List<IPlotConfigTextOption> { text };
        }

        /// <summary>
        /// Any value other than Horizontal, including values added later, maps to Vertical.
        /// </summary>
        static LinePosition ConvertLp(GrapeCity.QuaveRen.PageReportModel.DV.LinePosition linePosition)
        {
            return linePosition == GrapeCity.QuaveRen.PageReportModel.DV.LinePosition.Horizontal ? LinePosition.Horizontal : LinePosition.Vertical;
        }
        /// <summary>
        /// Maps Inside to Center and Outside to Outside. The model's End maps to Beginning and its
        /// Start maps to End. Every other value maps to None, so the method never returns null
        /// despite its nullable type.
        /// </summary>
        static TextPosition? Convert(GrapeCity.QuaveRen.PageReportModel.DV.TextPosition textPosition)
        {
            switch (textPosition)
            {
                case GrapeCity.QuaveRen.PageReportModel.DV.TextPosition.Inside: //Center
                    return TextPosition.Center;
                case GrapeCity.QuaveRen.PageReportModel.DV.TextPosition.Outside:
                    return TextPosition.Outside;
                case GrapeCity.QuaveRen.PageReportModel.DV.TextPosition.End:
                    return TextPosition.Beginning;
                case GrapeCity.QuaveRen.PageReportModel.DV.TextPosition.Start:
                    return TextPosition.End;
                default:
                    return TextPosition.None;
            }
        }

        /// <summary>
        /// Field names that match one of these tokens exactly are sent lower-cased instead of being
        /// parsed as expressions. The match is case-sensitive, so "High" becomes "high", while
        /// "high" goes through expression parsing.
        /// </summary>
        static string[] overlayPredefinedTokens = new string[] { "High", "Low", "Open", "Close", "Upper", "Lower" };

        #region Overlays
        /// <summary>
        /// Display is parsed by name. An Axis of Value maps to Value and any other axis maps to
        /// Category. Start and End are copied unchanged.
        /// </summary>
        static IOverlayOption GetReferenceBandOverlayOption(IOverlay overlay)
        {
            return new _ReferenceBandOverlayOption
            {
                display = (OverlayDisplay)Enum.Parse(typeof(OverlayDisplay), overlay.Display.ToString()),
                axis = (overlay.Axis == AxisType.Value) ? DataVisualization.Options.AxisType.Value : DataVisualization.Options.AxisType.Category,
                style = GetOverlayDataPointStyle(overlay),
                start = overlay.Start,
                end = overlay.End
            };
        }

        /// <summary>
        /// Turns a custom label into a text overlay anchored at the center point. Its offset is the
        /// string "x,y" built from OffsetX and OffsetY in points; for example, 5 and -3 points give
        /// "5,-3".
        /// </summary>
        static IOverlayOption GetTextOverlayOption(ICustomLabel label)
        {
            return new _TextGroupOverlayOption()
            {
                type = "Text",
                display = OverlayDisplay.enabled,
                angle = 0,
                pointPath = "center",
                position = AnnotationPosition.center,
                text = label.Text,
                offset = $"{label.OffsetX.ToPoints()},{label.OffsetY.ToPoints()}",
                textStyle = StyleConverter.GetTextStyle(label.Style)
            };
        }

        /// <summary>
        /// Each pointer yields two overlays in a fixed order: first a square ellipse pin whose
        /// width and height are both NeedlePinWidth, then a needle drawn from the center to
        /// "0,End". Both shapes fill and stroke with the pointer's background color, and each gets
        /// its own style object.
        /// </summary>
        static List<IOverlayOption> GetNeedleOverlayOption(IPointer pointer)
        {
            var list = new List<IOverlayOption>();
            var ellipse = new _EllipseOverlayOption
            {
                type = "Ellipse",
                style = new _OverlayStyleOption(),
                pointPath = "center",
                position = AnnotationPosition.center,
                width = pointer.NeedlePinWidth.ToPoints(),
                height = pointer.NeedlePinWidth.ToPoints(),
                display = OverlayDisplay.enabled
            };
            ellipse.style.fill = new _CssColorOption { color = pointer.Style.BackgroundColor };
            ellipse.style.stroke = new _CssColorOption { color = pointer.Style.BackgroundColor };
            list.Add(ellipse);

            var needle = new _NeedleOverlayOption
            {
                type = "Needle",
                style = new _OverlayStyleOption(),
                display = OverlayDisplay.enabled,
                width = pointer.NeedleWidth.ToPoints(),
                start = "center",
                end = $"0,{pointer.End.ToString()}"
                
            };
            needle.style.fill = new _CssColorOption { color = pointer.Style.BackgroundColor };
            needle.style.stroke = new _CssColorOption { color = pointer.Style.BackgroundColor };
            list.Add(needle);

            return list;
        }

        /// <summary>
        /// Display, aggregate and detail level are each parsed by name, so an unmatched name makes
        /// Enum.Parse throw. When Field is empty, field is null; otherwise it is a one-element list
        /// resolved through GetTrendlineField.
        /// </summary>
        static IOverlayOption GetReferenceLineOverlayOptions(IOverlay overlay)
        {
            return new _ReferenceLineOverlayOption
            {
                style = GetOverlayDataPointStyle(overlay),
                display = (OverlayDisplay)Enum.Parse(typeof(OverlayDisplay), overlay.Display.ToString()),
                axis = (overlay.Axis == AxisType.Value) ? DataVisualization.Options.AxisType.Value : DataVisualization.Options.AxisType.Category,
                aggregate = (ReferenceLineAggregate)Enum.Parse(typeof(ReferenceLineAggregate),overlay.AggregateType.ToString()),
                detailLevel =(DetailLevel)Enum.Parse(typeof(DetailLevel),overlay.DetailLevel.ToString()),
                legendText = overlay.LegendLabel,
                field = string.IsNullOrEmpty(overlay.Field) ? null : new List<string> { GetTrendlineField(overlay) },
                value = overlay.Value
            };
        }
        /// <summary>
        /// Starts from the base trend-line option, which is kept when the overlay type matches no
        /// case. The forecast object is created up front but attached only for Fourier, Polynomial,
        /// Linear, Exponential, Power and Logarithmic. The moving averages and MovingAnnualTotal
        /// take Period, Fourier and Polynomial take Order, and Polynomial, Linear and Exponential
        /// take Intercept.
        /// </summary>
        static IOverlayOption GetTrendLineOverlayOptions(IOverlay overlay)
        {
            var option = new _TrendlineOverlayOption();
            var forecast = new _TrendlineForecastOption
            {
                backwardPeriod = overlay.BackwardForecastPeriod,
                forwardPeriod = overlay.ForwardForecastPeriod
            };
            switch (overlay.Type)
            {
                case OverlayType.SimpleMovingAverage:
                    option = new _SimpleMovingAverageTrendlineOverlayOption
                    {
                        period = overlay.Period,
                    };
                    break;
                case OverlayType.CumulativeMovingAverage:
                    option = new _CumulativeMovingAverageTrendlineOverlayOption
                    {
                        period = overlay.Period,
                    };
                    break;
                case OverlayType.ExponentialMovingAverage:
                    option = new _ExponentialMovingAverageTrendlineOverlayOption
                    {
                        period = overlay.Period,
                    };
                    break;
                case OverlayType.WeightedMovingAverage:
                    option = new _WeightedMovingAverageTrendlineOverlayOption
                    {
                        period = overlay.Period,
                    };
                    break;
                case OverlayType.MovingAnnualTotal:
                    option = new _MovingAnnualTotalTrendlineOverlayOption
                    {
                        period = overlay.Period,
                    };
                    break;
                case OverlayType.Fourier:
                    option = new _FourierTrendlineOverlayOption
                    {
                        order = overlay.Order,
                        forecast = forecast,
                    };
                    break;
                case OverlayType.Polynomial:
                    option = new _PolynomialTrendlineOverlayOption
                    {
                        order = overlay.Order,
                        intercept = overlay.Intercept,
                        forecast = forecast,
                    };
                    break;
                case OverlayType.Linear:
                    option = new _LinearTrendlineOverlayOption
                    {
                        intercept = overlay.Intercept,
                        forecast = forecast,
                    };
                    break;
                case OverlayType.Exponential:
                    option = new _ExponentialTrendlineOverlayOption
                    {
                        intercept = overlay.Intercept,
                        forecast = forecast,
                    };
                    break;
                case OverlayType.Power:
                    option = new _PowerTrendlineOverlayOption
                    {
                        forecast = forecast,
                    };
                    break;
                case OverlayType.Logarithmic:
                    option = new _LogarithmicTrendlineOverlayOption
                    {
                        forecast = forecast,
                    };
                    break;
            }

            // These shared fields are set after the switch, so they apply to whichever subtype was
            // chosen.
            option.style = GetOverlayDataPointStyle(overlay);
            option.display = (OverlayDisplay)Enum.Parse(typeof(OverlayDisplay), overlay.Display.ToString());
            option.detailLevel = (DetailLevel)Enum.Parse(typeof(DetailLevel), overlay.DetailLevel.ToString());
            option.label = overlay.LegendLabel;
            option.field = string.IsNullOrEmpty(overlay.Field) ? null : new List<string> { GetTrendlineField(overlay) };
            return option;
        }

        /// <summary>
        /// A predefined token is lower-cased. Any other field is parsed as an expression and
        /// replaced by its display name.
        /// </summary>
        static string GetTrendlineField(IOverlay overlay)
        {
            return overlayPredefinedTokens.Contains(overlay.Field) ? overlay.Field.ToLower() : ExpressionInfo.Parse(overlay.Field).GetDisplayName();
        }

        /// <summary>
        /// Order in the result is the config's overlays first, then the custom labels, then two
        /// entries per pointer. Overlays whose type is neither ReferenceLine nor ReferenceBand all
        /// go to the trend-line builder. With nothing configured, the result is an empty list,
        /// which the caller may still append to.
        /// </summary>
        static List<IOverlayOption> GetOverlayOptions(IPlotConfig config)
        {
            var list = new List<IOverlayOption>();
            foreach (var overlay in config.Overlays)
            {
                switch (overlay.Type)
                {
                    case OverlayType.ReferenceLine:
                        list.Add(GetReferenceLineOverlayOptions(overlay));
                        break;
                    case OverlayType.ReferenceBand:
                        list.Add(GetReferenceBandOverlayOption(overlay));
                        break;
                    default:
                        list.Add(GetTrendLineOverlayOptions(overlay));
                        break;
                }
            }

            // Only IPlotConfig3 carries custom labels and pointers; other configs contribute just
            // their Overlays.
            if (config is IPlotConfig3 ipc)
            {
                foreach (var label in ipc.CustomLabels)
                {
                    list.Add(GetTextOverlayOption(label));
                }

                foreach (var pointer in ipc.Pointers)
                {
                    list.AddRange(GetNeedleOverlayOption(pointer));
                }
            }
            return list;
        }
        
        /// <summary>
        /// The fill object is always created, and its color is null when the background is empty.
        /// The stroke object itself is null when the border color is empty.
        /// </summary>
        static _DataPointStyleOption GetOverlayDataPointStyle(IOverlay overlay)
        {
            return new _DataPointStyleOption
            {
                fill = new _CssColorOption { color = string.IsNullOrEmpty(overlay.Style.BackgroundColor) ? null : overlay.Style.BackgroundColor },
                stroke = !string.IsNullOrEmpty(overlay.Style.DefaultBorderColor) ? new _CssColorOption { color = overlay.Style.DefaultBorderColor } : null,
                strokeWidth = StyleConverter.GetStrokeWidthOption(overlay.Style),
                strokeDasharray = StyleConverter.GetDashArray(overlay.Style)
            };
        }
        #endregion
    }

}
