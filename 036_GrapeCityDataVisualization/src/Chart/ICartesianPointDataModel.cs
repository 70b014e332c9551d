using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianPointDataModel : IPointDataModel
    {
        IDetailValue _detailValue();
        ICartesianPlotDataModel _plot();
        ICartesianSeriesDataModel _getSeries();
        List<IDimensionValue> _yValues();
        ICartesianGroupDataModel _group();
        void _setSeries(ICartesianSeriesDataModel value);
        double? _value();
        IDimensionValue _xValue();
    }
}
