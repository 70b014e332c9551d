// Moved unchanged out of ReportBuilder.Map.cs: another version of Map.BuildMember (ReportBuilder.Map.SpatialData.cs), reading MapMember.MemberKind/Members/Name,
// which the built 123 MapMember (Group, ChildMember) does not have; left out (OtherVersions.props).
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        private static partial class Map
        {
            /// <summary>
            /// Yields nothing for a null member. A data member yields its grouping directly. Any
            /// other member kind is wrapped in a named member, and the regions built from its child
            /// members are attached beneath it, recursively.
            /// </summary>
            private static IEnumerable<Region> BuildMember(Context ctx, MapMember member, ExpressionInfo[] fields)
            {
                if (member == null) yield break;
                var result = new CategoryMemberGrouping(BuildCategories(ctx, member), fields);
                if (member.MemberKind == PageReportModel.MapMemberKind.DataMember)
                {
                    yield return result;
                }
                else
                {
                    // Every level shares the same field array, so each grouping sees all fields of
                    // the layer group.
                    var region = new CategoryMemberGroupingMember(member.Name, null, result);
                    yield return region;
                    foreach (var memberItem in member.Members)
                    {
                        foreach (var r in BuildMember(ctx, memberItem, fields))
                        {
                            region.AddChild(r);
                        }
                    }
                }
            }
        }
    }
}
