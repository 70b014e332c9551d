using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IColorIterator
    {
        bool _equalsWith(IColorIterator iterator);
        IColor _next(bool take = default);
    }
}
