/*
 * Holds one bucket's start and end expressions, both null until assigned.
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
