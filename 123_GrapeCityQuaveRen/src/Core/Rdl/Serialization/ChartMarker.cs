/*
 * Holds a marker's type, size and style; by default the type is None and the size is 4pt.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ChartMarker
    {
        public ExpressionInfo Type = ExpressionInfo.Parse("None");

        public ExpressionInfo Size = ExpressionInfo.Parse("4pt");

        public Style Style = new Style();
    }
}
