using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianSeriesDataModel : ISeriesDataModel
    {
        DataValueType _detail();
        IDetailValue _detailValue();
        ILinearGradientColorScale _getGradientColorScale();
        ICartesianGroupDataModel _group();
        int _index();
        bool _isNulls();
        ISeriesStyleOption _seriesStyle();
        IValueEncodingDefinition _valueDefinition();
        List<ICartesianPointDataModel> points();
        void _setGradientColorScale(ILinearGradientColorScale value);
        bool? _symbols();
    }
}
