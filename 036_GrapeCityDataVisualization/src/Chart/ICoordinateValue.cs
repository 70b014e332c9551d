using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ICoordinateValue : IQueryInterface
    {
        bool _center();
        ICoordinateValue _clone();
        string _toString();
        double x { get; set; }
        double y { get; set; }
    }
}
