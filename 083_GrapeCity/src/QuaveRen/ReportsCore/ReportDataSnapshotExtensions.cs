/*
 * Decides whether a snapshot's result tree has data by walking the root scope's regions: lists
 * count through their scope or groups, tablixes through body rows, and any other region kind never
 * counts.
 */
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore
{
    public static class ReportDataSnapshotExtensions
    {
        public static bool HasData(this ReportDataSnapshot data) => HasData(data.ResultTree.Data);

        private static bool HasData(Enterprise.Data.DataEngine.DataTree<object>.Scope data, bool checkValue = false)
        {
            return data.Regions.Any(x => HasData(x, checkValue)) || (checkValue && data.Values.Length > 0);
        }

        private static bool HasData(Enterprise.Data.DataEngine.DataTree<object>.DataRegion x, bool checkValue)
        {
            switch (x)
            {
                case Enterprise.Data.DataEngine.DataTree<object>.List list:
                    // With exactly one group, that group is checked with checkValue true, so its
                    // own values also count.
                    if (list.Groups.Count == 1)
                        return HasData(x.Scope, checkValue) || HasData(list.Groups.FirstOrDefault(), true);
                    return HasData(x.Scope, checkValue) || list.Groups.Count > 0;
                case Enterprise.Data.DataEngine.DataTree<object>.Tablix tablix:
                    // One body row with zero cells counts as empty, but two or more rows count as
                    // data even without cells.
                    if (tablix.Body != null && tablix.Body.Count == 1 && tablix.Body[0].Cells.Length == 0) return false;
                    return tablix.Body != null && tablix.Body.Count > 0;
                default:
                    return false;
            }
        }
    }
}
