// Moved unchanged out of ReportBuilder.CornerExpressions.cs: another version of IndexMember (ReportBuilder.Totals.cs, which its callers use; it too yields
// only leaves); this one is called by no one but itself; left out (OtherVersions.props).
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// Flattens a member tree into its leaf members, depth first and in child order; a member
        /// with no children is itself the only leaf.
        /// </summary>
        private static IEnumerable<TablixMember> IndexMember(TablixMember member)
        {
            if (!member.TablixMembers.Any())
            {
                yield return member;
            }
            else
            {
                foreach (var c in member.TablixMembers.SelectMany(c => IndexMember(c)))
                {
                    yield return c;
                }
            }
        }
    }
}
