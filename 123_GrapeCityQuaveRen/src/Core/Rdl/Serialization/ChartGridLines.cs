/*
 * Holds whether a set of grid lines is enabled, their interval and their style.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartGridLines
    {
        public ExpressionInfo Enabled;
        public ExpressionInfo Interval;
        public Style Style = new Style();
    }
}
