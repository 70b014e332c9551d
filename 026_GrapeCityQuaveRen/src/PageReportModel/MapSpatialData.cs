/*
 * Abstract base for map spatial data sources; the shapefile, region and dataset variants each
 * yield their held expressions from GetExpressions.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public abstract class MapSpatialData
    {
        internal abstract IEnumerable<ExpressionInfo> GetExpressions();
    }
}
