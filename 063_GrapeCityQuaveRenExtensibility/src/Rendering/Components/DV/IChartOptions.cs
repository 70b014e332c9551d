using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV
{
    /// <summary>Bar geometry of a data visualization chart; a null size is left to the chart engine.</summary>
    public interface IBarOption
    {
        double? BottomWidth { get; }
        double? NeckHeight { get; }
        double Overlap { get; }
        double? TopWidth { get; }
        double? Width { get; }
    }

    /// <summary>Chart header or footer.</summary>
    public interface IHeaderFooterOption
    {
        string Title { get; }
        /// <summary>Gets the height as a part of the chart height, or null for automatic.</summary>
        double? Height { get; }
        HAlign HAlign { get; }
        VAlign VAlign { get; }
        IStyle TextStyle { get; }
        IStyle Style { get; }
    }

    /// <summary>Options shared by all legends of a chart.</summary>
    public interface IGlobalLegendOption
    {
        bool Hidden { get; }
        Orientation Orientation { get; }
        GrapeCity.QuaveRen.PageReportModel.Position Position { get; }
        IStyle Style { get; }
        IStyle TextStyle { get; }
        IStyle TitleStyle { get; }
        bool Wrapping { get; }
    }

    /// <summary>A legend of the plot area.</summary>
    public interface ILegendOption
    {
        bool Hidden { get; }
        Orientation Orientation { get; }
        GrapeCity.QuaveRen.PageReportModel.Position Position { get; }
        IStyle Style { get; }
        IStyle TextStyle { get; }
        string Title { get; }
        IStyle TitleStyle { get; }
        LegendType Type { get; }
    }

    /// <summary>The plot area with its axes and legends.</summary>
    public interface IPlotArea
    {
        IItemCollection<IAxis> Axes { get; }
        IItemCollection<ILegendOption> Legends { get; }
        IStyle Style { get; }
    }

    /// <summary>An axis of the plot area; Min, Max, units and origin are evaluated numbers or null.</summary>
    public interface IAxis
    {
        bool AxisLine { get; }
        string Format { get; }
        int LabelAngle { get; }
        IStyle LabelStyle { get; }
        bool Labels { get; }
        IStyle LineStyle { get; }
        double LogBase { get; }
        bool MajorGrid { get; }
        IStyle MajorGridStyle { get; }
        Length MajorTickSize { get; }
        IStyle MajorTickStyle { get; }
        TickMark MajorTicks { get; }
        object MajorUnit { get; }
        object Max { get; }
        object Min { get; }
        bool MinorGrid { get; }
        IStyle MinorGridStyle { get; }
        Length MinorTickSize { get; }
        IStyle MinorTickStyle { get; }
        TickMark MinorTicks { get; }
        object MinorUnit { get; }
        object Origin { get; }
        AxisOverlappingLabels OverlappingLabels { get; }
        IEnumerable<string> Plots { get; }
        AxisPosition Position { get; }
        bool Reversed { get; }
        ValueScaleType Scale { get; }
        IStyle TextStyle { get; }
        string Title { get; }
        IStyle TitleStyle { get; }
        AxisType Type { get; }
    }

    /// <summary>A plot: its type, name, data encodings and configuration.</summary>
    public interface IPlot
    {
        ChartType Type { get; }
        string Name { get; }
        PlotEncodings Encodings { get; }
        IPlotConfig Config { get; }
    }

    /// <summary>The configuration of a plot.</summary>
    public interface IPlotConfig
    {
        GrapeCity.QuaveRen.PageReportModel.Action Action { get; }
        bool BarLines { get; }
        ClippingMode ClippingMode { get; }
        double Offset { get; }
        double Opacity { get; }
        double SymbolOpacity { get; }
        ShowNulls ShowNulls { get; }
        bool Radial { get; }
        int StartAngle { get; }
        int Sweep { get; }
        double InnerRadius { get; }
        IStyle Style { get; }
        IStyle SymbolStyle { get; }
        SymbolShape SymbolShape { get; }
        bool SwapAxes { get; }
        bool Symbols { get; }
        LineAspect LineAspect { get; }
        ITextConfig Text { get; }
        ITooltipConfig Tooltip { get; }
    }

    /// <summary>The data labels of a plot.</summary>
    public interface ITextConfig
    {
        IStyle ConnectingLine { get; }
        LinePosition LinePosition { get; }
        double Offset { get; }
        OverlappingLabels OverlappingLabels { get; }
        TextPosition TextPosition { get; }
        string Template { get; }
        IStyle Style { get; }
    }

    /// <summary>The tooltips of a plot.</summary>
    public interface ITooltipConfig
    {
        string Template { get; }
    }
}
