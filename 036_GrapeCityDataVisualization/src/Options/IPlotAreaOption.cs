/*
 * One plot area's settings: its grid cell, axes, legends, styles, padding, plugins, margin between
 * plots and minimum inner size.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPlotAreaOption : IOption
    {
        /// <summary>
        /// Row and column are nullable, so a plot area may leave its grid cell null.
        /// </summary>
        int? row { get; set; }
        int? column { get; set; }

        List<IAxisOption> axes { get; set; }

        /// <summary>
        /// Holds both a single global legend and a list of per-area legends.
        /// </summary>
        IGlobalLegendOption legend { get; set; }

        List<ILegendOption> legends { get; set; }

        IStyleOption plotAreaStyle { get; set; }

        IStyleOption innerPlotAreaStyle { get; set; }

        IPaddingOption padding { get; set; }

       IStyleOption style { get; set; }

       ITextStyleOption textStyle { get; set; }

        List<IConfigPluginOption> plugins { get; set; }

        IMarginOption plotsMargin { get; set; }

        ISizeOption innerMinSize { get; set; }
    }
}
