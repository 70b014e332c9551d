/*
 * Walks a report component tree depth-first, calling the action on each component before visiting
 * its children. Null components are skipped, and a null action still walks the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportsCore.Tools.ReportUpgrade
{
    internal static class ReportComponentTraversal
    {
        public static void Traverse(IReportComponent component, Action<IReportComponent> Action)
        {
            if (component == null) return;
            Action?.Invoke(component);
            if (!(component is IReportComponentContainer c)) return;
            // A Tablix is walked through its corner, column hierarchy, row hierarchy and body, in
            // that order, instead of through its Components list.
            IEnumerable<IReportComponent> cc = c is Tablix ttt
                ? new IReportComponent[] { ttt.TablixCorner, ttt.TablixColumnHierarchy, ttt.TablixRowHierarchy, ttt.TablixBody }
                : c.Components;
            (cc ?? Enumerable.Empty<IReportComponent>()).ForEach(child => Traverse(child, Action));
        }
    }
}
