/*
 * Holds a legend entry's text and hidden flag, both starting null.
 */
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartLegendItem
    {
        public ExpressionInfo LegendText;

        public ExpressionInfo Hidden;
    }
}
