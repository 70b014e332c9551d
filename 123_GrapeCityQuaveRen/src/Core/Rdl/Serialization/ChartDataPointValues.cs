/*
 * Holds the value expressions of one data point: X, Y, high, low, size, start, end, mean and
 * median. All of them start null.
 */
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartDataPointValues
    {
        public ExpressionInfo X;

        public ExpressionInfo Y;

        public ExpressionInfo High;

        public ExpressionInfo Low;

        public ExpressionInfo Size;

        public ExpressionInfo Start;

        public ExpressionInfo End;

        public ExpressionInfo Mean;

        public ExpressionInfo Median;
    }
}
