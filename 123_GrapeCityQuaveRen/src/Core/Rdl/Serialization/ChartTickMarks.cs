/*
 * Holds a set of tick marks' enabled flag, interval, type, length and style. The expressions start
 * null.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartTickMarks
    {
        public ExpressionInfo Enabled;
        public ExpressionInfo Interval;
        public ExpressionInfo Type;
        public ExpressionInfo Length;
        public Style Style = new Style();
    }
}
