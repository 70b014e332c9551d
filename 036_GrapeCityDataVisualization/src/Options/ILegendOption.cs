/*
 * Declares one legend's settings and two small types it uses: a titled range with a nullable upper
 * bound, and a legend style that adds an icon color. ILegendOption also inherits the group-level
 * placement settings of ILegendsOption, so a single legend carries groupPadding, position, group
 * alignments, left, top and group orientation as well.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface ILegendOption : IOption , ILegendsOption
    {
        LegendType? type { get; set; }
        GrapeCity.DataVisualization.Chart.Orientation? orientation { get; set; }
        string title { get; set; }

        Position? titlePosition { get; set; }
        ILegendStyleOption style { set; get; }
        ITextStyleOption textStyle { set; get; }
        ITextStyleOption titleStyle { set; get; }
        ITextStyleOption hoverStyle { get; set; }
        List<ILegendRangeOption> ranges { get; set; }
        ILegendGradientOption gradient { get; set; }

        IPaddingOption padding { get; set; }

        IPaddingOption itemPadding { get; set; }

        /// <summary>
        /// Item spacing, width, height and their maximums use IValueOption rather than doubles, so
        /// each takes whatever value form that interface allows.
        /// </summary>
        IValueOption itemSpace { get; set; }

        IValueOption width { get; set; }

        IValueOption height { get; set; }

        IValueOption maxWidth { get; set; }

        IValueOption maxHeight { get; set; }

        /// <summary>
        /// Sort order is a non-nullable enum, so it always has a value, unlike type, orientation
        /// and the alignments.
        /// </summary>
        SortOrder sortOrder { get; set; }

        List<ILegendItemOption> items { get; set; }

        string template { get; set; }

        HAlign? hAlign { get; set; }

        VAlign? vAlign { get; set; }


        Position? labelPosition { get; set; }
        List<IMergeLegendTypeOption> merge { get; set; }

        IMarginOption margin { get; set; }

    }

    public interface ILegendRangeOption
        : IOption
    {
        string title { get; set; }
        /// <summary>
        /// A nullable upper bound, so a range may leave its end null.
        /// </summary>
        double? to { get; set; }
    }


    public interface ILegendStyleOption
        : IStyleOption, IOption
    {
        IColorOption iconColor { get; set; }
    }
}
