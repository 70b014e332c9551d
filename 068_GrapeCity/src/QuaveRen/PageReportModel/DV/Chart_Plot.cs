/*
 * Models one chart plot: its name, chart types, data encodings and a configuration object holding
 * appearance, tooltip, label text and action settings. Plot.SetDefault delegates to
 * PlotConfig.SetDefault. That method sets the chart default font size on the plot and symbol
 * styles, then calls the tooltip and text SetDefault methods. Each SetDefault returns its own
 * instance for chaining. PlotConfig checks Offset and InnerRadius against the range 0 to 1
 * whenever they are assigned.
 */
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Rdl;
using System;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    public class Plot
    {
        public string Name { get; set; } = "";

        public PlotChartType PlotChartType { get; set; }

        public PlotChartSubtype PlotChartSubtype { get; set; }

        public ChartType Type { get; set; }

        public PlotEncodings Encodings { get; set; } = new PlotEncodings();

        public PlotConfig Config { get; set; } = new PlotConfig();

        /// <summary>
        /// Encodings are left as they are; only the configuration receives defaults.
        /// </summary>
        public Plot SetDefault()
        {
            Config.SetDefault();
            return this;
        }
    }

    public class PlotConfig
    {
        /// <summary>
        /// The backing fields let the setters validate before storing, and their initial value 0 is
        /// already inside the allowed range.
        /// </summary>
        private double _offset;

        private double _innerRadius;

        public double Opacity { get; set; } = 1;

        public ClippingMode ClippingMode { get; set; }

        /// <summary>
        /// The attribute only records 0 as the default for serializers and designers; the actual
        /// starting value comes from the backing field.
        /// </summary>
        [System.ComponentModel.DefaultValue(0d)]
        public double Offset
        {
            get => _offset;
            set
            {
                // Both bounds are inclusive: 0 and 1 are accepted, while -0.1 or 1.2 throws, with
                // the message built from a resource format filled with 0 and 1. NaN fails both
                // comparisons and is stored.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ValueRangeChartNumberFormatException, 0, 1));

                _offset = value;
            }
        }

        public int StartAngle { get; set; }

        public double InnerRadius
        {
            get => _innerRadius;
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ValueRangeChartNumberFormatException, 0, 1));

                _innerRadius = value;
            }
        }

        public bool Symbols { get; set; }

        public SymbolShape SymbolShape { get; set; }

        public double SymbolOpacity { get; set; } = 1;

        public bool BarLines { get; set; }

        /// <summary>
        /// All five bar sizing values start explicitly as null.
        /// </summary>
        public BarOption Bar { get; set; } = new BarOption
        {
            TopWidth = null,
            BottomWidth = null,
            NeckHeight = null,
            Overlap = null,
            Width = null
        };

        public ShowNulls ShowNulls { get; set; } = ShowNulls.Gaps;

        public LineAspect LineAspect { get; set; }

        public bool SwapAxes { get; set; }

        public bool Radial { get; set; }

        /// <summary>
        /// With StartAngle at 0 and Sweep at 360, a radial plot starts out covering the full
        /// circle.
        /// </summary>
        public int Sweep { get; set; } = 360;

        public Style Style { get; set; } = new Style();

        public Style SymbolStyle { get; set; } = new Style();

        public TooltipConfig Tooltip { get; set; } = new TooltipConfig();

        public Action Action { get; set; } = new Action();

        public TextConfig Text { get; set; } = new TextConfig();

        /// <summary>
        /// Only font sizes are set here; Opacity, Sweep, ShowNulls and the other values keep their
        /// initializers.
        /// </summary>
        public PlotConfig SetDefault()
        {
            Style.FontSize = Chart.DefaultFontSize;
            SymbolStyle.FontSize = Chart.DefaultFontSize;
            Tooltip.SetDefault();
            Text.SetDefault();
            return this;
        }
    }

    public class TextConfig
    {
        public LinePosition LinePosition { get; set; }

        /// <summary>
        /// Unlike PlotConfig.Offset, this Offset has no range check.
        /// </summary>
        [System.ComponentModel.DefaultValue(0d)]
        public double Offset { get; set; }

        public OverlappingLabels OverlappingLabels { get; set; }

        public TextPosition TextPosition { get; set; }

        public Style ConnectingLine { get; set; } = new Style();

        public string Template { get; set; } = string.Empty;

        public Style Style { get; set; } = new Style();

        public TextConfig SetDefault()
        {
            Style.FontSize = Chart.DefaultFontSize;
            ConnectingLine.FontSize = Chart.DefaultFontSize;
            return this;
        }
    }

    public class TooltipConfig
    {
        public string Template { get; set; } = string.Empty;

        /// <summary>
        /// This returns the instance unchanged, which lets PlotConfig.SetDefault treat the tooltip
        /// like the other sub-configs.
        /// </summary>
        public TooltipConfig SetDefault()
        {
            return this;
        }
    }
}
