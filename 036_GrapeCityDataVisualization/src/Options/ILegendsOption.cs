/*
 * Group-level legend placement: padding, position, alignments, orientation and optional left and
 * top coordinates. It does not extend IOption, and ILegendOption inherits every member.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ILegendsOption
    {
        IPaddingOption groupPadding { get; set; }

        LegendPosition? position { get; set; }

        HAlign? groupHAlign { get; set; }

        VAlign? groupVAlign { get; set; }

        double? left { get; set; }

        double? top { get; set; }

        GrapeCity.DataVisualization.Chart.Orientation? groupOrientation { get; set; }
    }
}
