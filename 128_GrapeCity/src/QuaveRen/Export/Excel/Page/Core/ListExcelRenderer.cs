/*
 * Renders a list report item into Excel by giving each list entry its own copy of the list's
 * content rendering area. For every entry but the last, it first creates a sibling area below the
 * current one, then renders the entry's child items into the current area and moves on to that
 * sibling. Context state is saved and restored around each step. An empty list clears both areas.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    internal sealed class ListExcelRenderer : ReportItemExcelRenderer
    {
        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
        {
            var listInstance = (IList)reportItem;
            if (componentRenderingArea is ListRenderingArea listRenderingArea)
            {
                if (listRenderingArea.ListContentRenderingArea == null)
                {
					// Without a content area there is nothing to render into, so the list area is
					// left unchanged.
					return;
                }
                var listInstances = listInstance.Contents.ToList();
                if (listInstances.Count == 0)
                {
                    // With no entries, both the content area and the list area are cleared.
                    listRenderingArea.ListContentRenderingArea.Clear();
                    listRenderingArea.Clear();
                    return;
                }
                var subChildRenderingArea = listRenderingArea.ListContentRenderingArea;
                int childEntryNumberInProcess = 0;
                while (childEntryNumberInProcess < listInstances.Count)
                {
                    var childListInstance = listInstances[childEntryNumberInProcess];
                    var backup4CreateSibling = context.SaveState(listRenderingArea.HasSubContainers);
                    // The last entry reuses the current area, so no extra sibling is created; for
                    // example, 3 entries use the original area plus 2 created siblings.
                    if (childEntryNumberInProcess < listInstances.Count - 1)
                        subChildRenderingArea.CreateSiblingBelow(context);
                    var backup4Content = context.SaveState(listRenderingArea.HasSubContainers);
                    // The entry is rendered with the state saved before the sibling was created;
                    // afterwards the state saved after creation is restored for the next
                    // iteration.
                    context.RestoreAndMark(backup4CreateSibling);
                    RenderListContent(subChildRenderingArea, context, childListInstance);
                    context.RestoreMarked(backup4Content);
                    subChildRenderingArea = subChildRenderingArea.NextSibling;
                    childEntryNumberInProcess++;
                }
            }
        }
        private static void RenderListContent(ComponentRenderingArea componentRenderingArea, ExcelRenderingContext context, IListContent listInstance)
        {
            foreach (var item in ((IReportItemContainer)listInstance).ReportItems)
            {
                if (item is IReportItem reportItemInstance)
                {
                    // Child areas are matched to items by name, and items without a matching area
                    // are skipped.
                    var childRenderingArea = ExcelRenderingContext.FindChildRenderingArea(context.GetName(reportItemInstance), componentRenderingArea);
                    if (childRenderingArea == null)
                        continue;
                    if (reportItemInstance.Hidden)
                    {
                        // A hidden item has its area deleted rather than rendered empty.
                        childRenderingArea.Delete(context, true);
                        continue;
                    }
                    context.RenderReportItem(reportItemInstance, childRenderingArea);
                }
            }
        }
    }
}
