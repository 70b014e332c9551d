using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPlotDataModel : IPlotDataModel
    {
        ICartesianPlotDefinition _cartesianPlotDefinition();
        List<ICartesianGroupDataModel> _groups();
        List<ICartesianSeriesDataModel> _seriesList();
        double _totalValue(ICartesianPointDataModel point);
        double _totalValueByDetailsValue(ICartesianPointDataModel point);
        double _totalValueByCategoryValue(ICartesianPointDataModel point);
    }
}
