/*
 * Start and end expressions bounding one bucket of an appearance rule.
 */
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapBucket
    {
        public ExpressionInfo StartValue { get; set; }

        public ExpressionInfo EndValue { get; set; }
    }
}
