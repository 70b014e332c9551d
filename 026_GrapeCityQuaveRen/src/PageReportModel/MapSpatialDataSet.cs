using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapSpatialDataSet : MapSpatialData
    {
        readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();
        public MapSpatialDataSet()
        {
        }
        
#if PageReportModel
        [Rdl.ExpressionBaseType(typeof(string))]
#endif
        public ExpressionInfo DataSetName { get; set; }
        
        
#if PageReportModel
        [Rdl.ExpressionBaseType(typeof(string))]
#endif
        public ExpressionInfo SpatialField { get; set; }

        public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return DataSetName;

            yield return SpatialField;

            foreach (var expression in _mapFieldNames)
            {
                yield return expression;
            }
        }
    }
}
