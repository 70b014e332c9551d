using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel.Errors;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Represents DV chart in report.
    /// </summary>
    [ResourceDisplayName("DvChartDisplayName")]
    [ToolboxItem(false)]
    public class Chart : DataRegion
    {
        /// <summary>
        /// Gets the default chart font size.
        /// </summary>
        public static readonly ExpressionInfo DefaultFontSize = ExpressionInfo.FromString("8pt");

        /// <summary>
        /// Gets the default chart padding.
        /// </summary>
        public static readonly int DefaultPadding = 2;

        /// <summary>
        /// Applies the 8pt font and 2-unit padding defaults to the chart, the plot area with its
        /// axes and legends, the header, the footer, the global legend and each plot. Returns this
        /// so it can be chained after construction.
        /// </summary>
        public Chart SetDefault()
        {
            Style.FontSize = DefaultFontSize;
            PlotArea.SetDefault();
            Header.SetHeaderDefault();
            Footer.SetFooterDefault();
            Legend.SetDefault();
            // A null Plots collection is skipped; a null plot inside it is not.
            Plots?.ForEach(x => x.SetDefault());
            return this;
        }

        /// <summary>
        /// Gets or sets whether chart type selector should be displayed.
        /// </summary>
        public bool DisplayTypeSelector { get; set; }

        /// <summary>
        /// Gets bar options.
        /// </summary>
        public BarOption Bar { get; set; } = new BarOption();

        /// <summary>
        /// Gets local scopes contained in this report item.
        /// </summary>
        public override IEnumerable ChildScopes => new IScopeDefinition[0];

        /// <summary>
        /// Gets chart footer options.
        /// </summary>
        public HeaderFooterOption Footer { get; set; } = new HeaderFooterOption();

        /// <summary>
        /// Gets chart header options.
        /// </summary>
        public HeaderFooterOption Header { get; set; } = new HeaderFooterOption();

        /// <summary>
        /// Gets legend options.
        /// </summary>
        public GlobalLegendOption Legend { get; set; } = new GlobalLegendOption();

        /// <summary>
        /// Gets report items in all scopes for this Chart.
        /// </summary>
        public override IEnumerable ReportItemsInScope => new ReportItem[0];

        /// <summary>
        /// Gets or sets the chart palette.
        /// </summary>
        public ChartPalette Palette { get; set; } = ChartPalette.Office;

        /// <summary>
        /// Gets a collection of expressions to be used as colors in plots.
        /// </summary>
        public ExpressionInfoCollection CustomPalette { get; set; } = new ExpressionInfoCollection();

        /// <summary>
        /// Gets plot area.
        /// </summary>
        public PlotArea PlotArea { get; set; } = new PlotArea();

        /// <summary>
        /// Gets the collection of plots.
        /// </summary>
        public Collection<Plot> Plots { get; set; } = new Collection<Plot>();

        /// <summary>
        /// If this <see cref="Chart"/> contains any <see cref="ExpressionInfo"/>s, returns them in array, otherwise returns empty array.
        /// </summary>
        /// <returns>
        /// Array of <see cref="ExpressionInfo"/>s.
        /// </returns>
        public override ExpressionInfo[] GetExpressions()
        {
            // Axis units, Min and Max have no initial value, so the result can contain null
            // entries when they are unset.
            List<ExpressionInfo> result = new List<ExpressionInfo>();
            result.AddRange(base.GetExpressions());
            
            // Only legends inside the plot area are read here; the global Legend is added near the
            // end.
            foreach (var legend in PlotArea.Legends)
            {
                extractExpressionForStyle(legend.Style, result);
                extractExpressionForStyle(legend.TextStyle, result);
                extractExpressionForStyle(legend.TitleStyle, result);
                result.Add(legend.Title);
            }

            // For each plot, reads the encoding expressions and the plot, symbol, text and
            // connecting-line styles. Any of these being null throws.
            foreach (var plot in Plots)
            {
                result.AddRange(plot.Encodings.GetExpressions());
                extractExpressionForStyle(plot.Config.Style, result);
                extractExpressionForStyle(plot.Config.SymbolStyle, result);
                extractExpressionForStyle(plot.Config.Text.Style, result);
                extractExpressionForStyle(plot.Config.Text.ConnectingLine, result);
            }

            foreach (var axis in PlotArea.Axes)
            {
                result.Add(axis.Format);
                result.Add(axis.MajorUnit);
                result.Add(axis.MinorUnit);
                result.Add(axis.Min);
                result.Add(axis.Max);
                result.Add(axis.Title);
                extractExpressionForStyle(axis.Style, result);
                extractExpressionForStyle(axis.LabelStyle, result);
                extractExpressionForStyle(axis.LineStyle, result);
                extractExpressionForStyle(axis.MajorGridStyle, result);
                extractExpressionForStyle(axis.MinorGridStyle, result);
                extractExpressionForStyle(axis.MajorTickStyle, result);
                extractExpressionForStyle(axis.MinorTickStyle, result);
                extractExpressionForStyle(axis.TextStyle, result);
                extractExpressionForStyle(axis.TitleStyle, result);
            }

            // Header and footer titles are added even when they are empty strings.
            result.Add(Header.Title);
            result.Add(Footer.Title);
            extractExpressionForStyle(Header.Style, result);
            extractExpressionForStyle(Header.TextStyle, result);
            extractExpressionForStyle(Footer.Style, result);            
            extractExpressionForStyle(Footer.TextStyle, result);

            extractExpressionForStyle(Legend.Style, result);
            extractExpressionForStyle(Legend.TextStyle, result);
            extractExpressionForStyle(Legend.TitleStyle, result);
            extractExpressionForStyle(PlotArea.Style, result);
            
            return result.ToArray();
        }

        private void extractExpressionForStyle(Style style, List<ExpressionInfo> result)
        {
            // The cast requires every Style to implement IExpressionSource; otherwise it throws
            // InvalidCastException.
            result.AddRange(((IExpressionSource)style).GetExpressions());
        }
    }

 }

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Represents an axis options.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// Gets whether the axis will be fully displayed in the chart.
        /// </summary>
        public bool AxisLine { get; set; } = true;

        /// <summary>
        /// Gets or sets the ExpressionInfo containing the display format of axis values.
        /// </summary>
        [DefaultValue(typeof(ExpressionInfo), "")]
        public ExpressionInfo Format { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Gets the angle of axis labels.
        /// </summary>
        public int LabelAngle{ get; set; }

        /// <summary>
        /// Get the axis labels style
        /// </summary>
        public Style LabelStyle { get; set; } = new Style();

        /// <summary>
        /// Gets whether axis should display labels.
        /// </summary>
        public bool Labels { get; set; } = true;

        /// <summary>
        /// Gets axis line style.
        /// </summary>
        public Style LineStyle { get; set; } = new Style();

        /// <summary>
        /// Gets the base for logarythmic axis.
        /// </summary>
        public double LogBase { get; set; } = 10;

        /// <summary>
        /// Gets whether the major grid should be visible.
        /// </summary>
        public bool MajorGrid { get; set; }

        /// <summary>
        /// Gets cross grid line style.
        /// </summary>
        public Style MajorGridStyle { get; set; } = new Style();

        /// <summary>
        /// Gets the ExpressionInfo containing the value used for the increment of division lines along this axis.
        /// </summary>
        public ExpressionInfo MajorUnit { get; set; }

        /// <summary>
        /// Gets the ExpressionInfo containing the length of tick, its the default length could be overridden in the MajorTickStyle.
        /// </summary>
        public ExpressionInfo MajorTickSize { get; set; } = (ExpressionInfo)"4pt";

        /// <summary>
        /// Gets major tick line style.
        /// </summary>
        public Style MajorTickStyle { get; set; } = new Style();

        /// <summary>
        /// Gets ticks position.
        /// </summary>
        public TickMark MajorTicks { get; set; } = TickMark.Outside;

        /// <summary>
        /// Gets the ExpressionInfo containing the maximum value for category axis.
        /// </summary>
        public ExpressionInfo Max { get; set; }

        /// <summary>
        /// Gets the ExpressionInfo containing the minimum value for category axis.
        /// </summary>
        public ExpressionInfo Min { get; set; }

        /// <summary>
        /// Gets whether the minor grid should be visible.
        /// </summary>
        public bool MinorGrid { get; set; }

        /// <summary>
        /// Gets cross grid minor style.
        /// </summary>
        public Style MinorGridStyle { get; set; } = new Style();

        /// <summary>
        /// Gets the ExpressionInfo containing the value used for the increment of grid lines along this axis.
        /// </summary>
        public ExpressionInfo MinorUnit { get; set; }

        /// <summary>
        /// Gets the ExpressionInfo containing the length of minor tick, its the default length could be overridden in the MinorTickStyle.
        /// </summary>
        public ExpressionInfo MinorTickSize { get; set; } = (ExpressionInfo)"2pt";

        /// <summary>
        /// Gets minor tick line style.
        /// </summary>
        public Style MinorTickStyle { get; set; } = new Style();

        /// <summary>
        /// Gets ticks position.
        /// </summary>
        public TickMark MinorTicks { get; set; } = TickMark.Outside;

        /// <summary>
        /// Gets the ExpressionInfo containing the value dividing category and value axes.
        /// </summary>
        public ExpressionInfo Origin { get; set; }

        /// <summary>
        /// Gets option for handling overlapping labels.
        /// </summary>
        public AxisOverlappingLabels OverlappingLabels { get; set; }

        /// <summary>
        /// Gets the collection of charting areas associated with this axis.
        /// </summary>
        public Collection<string> Plots { get; set; } = new Collection<string>();

        /// <summary>
        /// Gets axis position.
        /// </summary>
        public AxisPosition Position { get; set; } = AxisPosition.Near;

        /// <summary>
        /// Gets whether the axis is reverted.
        /// </summary>
        public bool Reversed { get; set; }

        /// <summary>
        /// Gets axis scale type.
        /// </summary>
        public ValueScaleType Scale { get; set; }

        /// <summary>
        /// Gets axis style.
        /// </summary>
        public Style Style { get; set; } = new Style();

        /// <summary>
        /// Gets text style.
        /// </summary>
        public Style TextStyle { get; set; } = new Style();

        /// <summary>
        /// Gets the ExpressionInfo containing the axis title.
        /// </summary>
        public ExpressionInfo Title { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Gets title style.
        /// </summary>
        public Style TitleStyle { get; set; } = new Style();

        /// <summary>
        /// Gets the type of axis.
        /// </summary>
        public AxisType Type { get; set; }

        /// <summary>
        /// Sets axis to default.
        /// </summary>
        /// <returns>This instance after modification.</returns>
        public Axis SetDefault() 
        {
            // Every axis style gets the chart font size. Only the title also gets the default
            // padding on all sides.
            LineStyle.FontSize = Chart.DefaultFontSize;
            LabelStyle.FontSize = Chart.DefaultFontSize;
            MajorGridStyle.FontSize = Chart.DefaultFontSize;
            MajorTickStyle.FontSize = Chart.DefaultFontSize;
            MinorGridStyle.FontSize = Chart.DefaultFontSize;
            MinorTickStyle.FontSize = Chart.DefaultFontSize;
            this.Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            TitleStyle.FontSize = Chart.DefaultFontSize;
            TitleStyle.SetPaddings(Chart.DefaultPadding);
            return this;
        }
    }
}

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
        /// <summary>
    /// Represents chart footer or header options.
    /// </summary>
    public class HeaderFooterOption
    {
        /// <summary>
        /// The header title defaults to "Chart title". The third padding value is doubled: 2, 2, 4,
        /// 2.
        /// </summary>
        public HeaderFooterOption SetHeaderDefault() 
        {
            Title = (ExpressionInfo)"Chart title";
            Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2, Chart.DefaultPadding);
            Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            return this;
        }

        /// <summary>
        /// The footer has no title by default. The fourth padding value is doubled: 2, 2, 2, 4.
        /// </summary>
        public HeaderFooterOption SetFooterDefault()
        {
            Title = (ExpressionInfo)string.Empty;
            Style.SetPaddings(Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding, Chart.DefaultPadding * 2);
            Style.FontSize = Chart.DefaultFontSize;
            TextStyle.FontSize = Chart.DefaultFontSize;
            return this;
        }

        private double? _height;

        /// <summary>
        /// Gets or sets the height of header or footer in percent of bounds. Set to null if height should be determined by its contents.
        /// </summary>
        public double? Height
        {
            get => _height;
            set
            {
                // Accepts null or a fraction from 0 to 1 inclusive, for example 0.25 for a quarter
                // of the bounds. The message names an integer range, but fractional values pass.
                if ((value < 0 || value > 1) && value != null)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, 0, 1));
                _height = value;
            }
        }

        /// <summary>
        /// Gets horizontal alignment.
        /// </summary>
        public HAlign HAlign { get; set; }

        /// <summary>
        /// Gets text.
        /// </summary>
        public ExpressionInfo Title { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Gets vertical alignment.
        /// </summary>
        public VAlign VAlign { get; set; } = VAlign.Middle;

        /// <summary>
        /// Gets text style.
        /// </summary>
        public Style TextStyle { get; set; } = new Style();

        /// <summary>
        /// Gets header or footer style.
        /// </summary>
        public Style Style { get; set; } = new Style();

    }
}

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Represents the area where charts are rendered.
    /// </summary>
    public class PlotArea
    {
        /// <summary>
        /// Gets axes options.
        /// </summary>
        public Collection<Axis> Axes { get; set; } = new Collection<Axis>();

        /// <summary>
        /// Gets legends options.
        /// </summary>
        public Collection<LegendOption> Legends { get; set; } = new Collection<LegendOption>();

        /// <summary>
        /// Gets the plot area style.
        /// </summary>
        public Style Style { get; set; } = new Style();

        /// <summary>
        /// Null legends or axes are skipped, and so are null collections.
        /// </summary>
        public PlotArea SetDefault()
        {
            Style.SetPaddings(Chart.DefaultPadding);
            Style.FontSize = Chart.DefaultFontSize;
            Legends?.ForEach(x => x?.SetDefault());
            Axes?.ForEach(x => x?.SetDefault());
            return this;
        }
    }
}
namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Represents the options for bar plots.
    /// </summary>
    public class BarOption
    {
        /// <summary>
        /// Gets the width of the bottom line of funnel shape.
        /// </summary>
        [DefaultValue(.55)]
        public double? BottomWidth
        { 
            get => _bottomWidth;
            set
            {
                // Null or 0 to 1 inclusive. The .55 in DefaultValue must match the field
                // initializer, or designer serialization will treat the wrong value as the
                // default.
                if ((value < 0 || value > 1) && value != null)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, 0, 1));
                _bottomWidth = value;
            }
        }

        /// <summary>
        /// Gets the height of neck (bottom) part in funnel shape.
        /// </summary>
        [DefaultValue(1.0)]
        public double NeckHeight
        {
            get { return _neckHeight; }
            set
            {
                // Not nullable, so only 0 to 1 inclusive is allowed. The default of 1.0 is the
                // upper bound.
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, 0, 1));
                _neckHeight = value;
            }
        }

        /// <summary>
        /// Gets the amount of space between bars in terms of the width of the bar.
        /// </summary>
        [DefaultValue(0.0d)]
        public double Overlap
        {
            get { return _overlap; }
            set
            {
                // Unlike the width options, negative values down to -1 are allowed; for example
                // -0.5 and 0.5 are both valid.
                if (value < -1 || value > 1)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, -1, 1));
                _overlap = value;
            }
        }

        /// <summary>
        /// Gets the width of the upper line of funnel shape.
        /// </summary>
        [DefaultValue(.55)]
        public double? TopWidth
        {
            get => _topWidth;
            set
            {
                // Same rule as BottomWidth: null or 0 to 1 inclusive.
                if ((value < 0 || value > 1) && value != null)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, 0, 1));
                _topWidth = value;
            }
        }

        /// <summary>
        /// Gets the width of bars in terms of the category interval.
        /// </summary>
        [DefaultValue(.55)]
        public double? Width
        {
            get => _width;
            set
            {
                // Fraction of the category interval, for example .55 fills 55% of it. Null or 0 to
                // 1 inclusive.
                if ((value < 0 || value > 1) && value != null)
                    throw new ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.InvalidIntegerRange, 0, 1));
                _width = value;
            }
        }

        /// <summary>
        /// These initial values must stay equal to the DefaultValue attributes on the properties
        /// above.
        /// </summary>
        private double? _bottomWidth = .55;
        private double _overlap = 0.0d;
        private double _neckHeight = 1.0d;
        private double? _topWidth = .55;
        private double? _width = .55;
    }
}
