using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapSpatialDataRegion : MapSpatialData
    {
        public MapSpatialDataRegion()
        {
        }


#if PageReportModel
        [Rdl.ExpressionBaseType(typeof(string))]
#endif
        public ExpressionInfo VectorData { get; set; }

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return VectorData;
        }
    }
}
