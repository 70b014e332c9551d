/*
 * Holds one node of a chart hierarchy: its grouping, sort expressions, label and data output
 * settings.
 */
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartMember
    {
        public string DataElementName;

        public DataElementOutput DataElementOutput;

        public Grouping Grouping = new Grouping();

        public Collection<ChartSortExpression> SortExpressions = new Collection<ChartSortExpression>();

        /// <summary>
        /// Child members nest here, so a hierarchy can form a tree of any depth.
        /// </summary>
        public Collection<ChartMember> ChartMembers = new Collection<ChartMember>();

        public ExpressionInfo Label = ExpressionInfo.EmptyString;
    }
}
