/*
 * Decides whether a snapshot's result tree holds data by walking its data regions recursively.
 * Values of the root scope are ignored, and only lists and tablixes can count as having data.
 */
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;
using PureReportDataSnapshot = GrapeCity.QuaveRen.Core.Rendering.Data.ReportDataSnapshot;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal static class ReportDataSnapshotExtensions
    {
        public static bool HasData(this PureReportDataSnapshot data)
        {
            return HasData(data.ResultTree.Data);
        }

        private static bool HasData(Scope data, bool checkValue = false)
        {
            return data.Regions.Any(x => HasData(x, checkValue)) || (checkValue && data.Values.Length > 0);
        }

        private static bool HasData(DataRegion x, bool checkValue)
        {
            if (x is List list)
            {
                // With exactly one group, that group's scope is searched with checkValue on, so
                // its own values count; with several groups, any group is enough.
                if (list.Groups.Count == 1)
                    return HasData(x.Scope, checkValue) || HasData(list.Groups.FirstOrDefault(), true);
                else
                    return HasData(x.Scope, checkValue) || list.Groups.Count > 0;
            } else if (x is Tablix tablix)
            {
                // A single body row with no cells counts as empty.
                if (tablix.Body.Count == 1 && tablix.Body[0].Cells.Length == 0)
                    return false;
                return tablix.Body != null && tablix.Body.Count > 0;
            }
            return false;
        }
    }
}
