using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapShapefile : MapSpatialData
    {
        private readonly IList<ExpressionInfo> _mapFieldNames = new List<ExpressionInfo>();

        public MapShapefile()
        {
        }

#if PageReportModel
        [Rdl.ExpressionBaseType(typeof(string))]
#endif
        public ExpressionInfo Source { get; set; }

        public IList<ExpressionInfo> MapFieldNames => _mapFieldNames;

        internal override IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return Source;

            foreach (var expression in MapFieldNames)
            {
                yield return expression;
            }
        }
    }
}
