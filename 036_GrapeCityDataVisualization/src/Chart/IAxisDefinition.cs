/*
 * Queryable axis definition that holds the axis option, its plugin collection and its orientation,
 * plus default paddings for the title and the labels.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
   */
    public interface IAxisDefinition: IQueryInterface
    {
        IAxisOption _option { get; }

        PluginCollection _pluginCollection { get; }

        Orientation _orientation { get; }

        double _getDefaultTitlePadding();

        double _getDefaultLabelPadding();
    }
}
