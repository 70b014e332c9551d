/*
 * Builds, once at construction, one SpatialData entry with boundary checking for each row of a
 * data scope, using the shape an expression evaluates to on that row. A result that is not a
 * GeoShape gives a null shape, and every row must implement IExpressionEvaluatorService, since it
 * is cast directly.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using SP = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    internal class DataRegionSpatialData : ISpatialDataProvider
    {
        public DataRegionSpatialData(IDataScopeInternal data, ExpressionInfo dataExp)
        {
            Data = AnalyticalData.GetMembers(data)
                .Select(member => new { member, shape = member.Evaluate(dataExp) as SP.GeoShape })
                .Select(x => new SpatialData(x.shape, (IExpressionEvaluatorService)x.member, checkBoundaries: true))
                .ToArray();
        }

        public IEnumerable<SpatialData> Data { get; private set; }
    }
}
