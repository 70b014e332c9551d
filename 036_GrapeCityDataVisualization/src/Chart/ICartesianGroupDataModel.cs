using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianGroupDataModel : IDataModel
    {
        IDataSlices _dataSlices { get; }
        List<ICartesianSeriesDataModel> _filteredSeriesList();
        List<ICartesianPointDataModel> _points();
        List<ICartesianSeriesDataModel> _seriesList();
        IDimension _x();
        IEncodingDefinition _xEncodingDefinition();
        IDimension _y();
        IValueEncodingDefinition _yValueDefinition();
    }
}
