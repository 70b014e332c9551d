using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICartesianMirrorGroupDataModel : ICartesianGroupDataModel
    {
        bool _isForwardDirection();
        IDetailValue _mirrorDimension();
        ICartesianMirrorGroupDataModel _mirrorGroup { get; set; }
    }
}
