using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IBoxTextSymbolTransformInfo : IAnchoredTransformInfo
    {
        ISize _getSymbolSize();
        string _getText();
        void _setSymbolSize(double width, double height);
        void _setText(string value);
    }
}
