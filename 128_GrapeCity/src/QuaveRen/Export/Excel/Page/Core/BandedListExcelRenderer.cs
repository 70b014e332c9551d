/*
 * Fills a template of rendering areas with the content of a banded list, emitting the list header,
 * then its groups or detail bands, then the footer. Areas are found by dotted names built from the
 * list's name, such as "<list>.Header", "<list>.<group>.Header" and "<list>.Detail". Groups and
 * details are handled by a recursive walk: RenderGroupInstance calls back into RenderGroups for
 * subgroups, with the group's own area as the new parent. Where a collection holds several
 * entries, the area found for the first is copied below itself once per extra entry, so each entry
 * gets its own stacked area. Every private method depends on the context stored by Render.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
    /// <summary>
    /// Renders IBandedList instances.
    /// </summary>
    internal sealed class BandedListExcelRenderer : ReportItemExcelRenderer
    {
        #region Fields (1)

        /// <summary>
        /// Set at the start of each Render call and read by every private method, so those methods
        /// only work inside a Render call.
        /// </summary>
        private ExcelRenderingContext _renderingContext;

        #endregion

        #region Methods (7)

        // Public Methods (1) 

        public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea,
            IReportItem reportItem)
        {
            _renderingContext = context;
            // Items that are not banded lists are ignored without output.
            if (!(reportItem is IBandedList bandedList))
                return;

            RenderBand(bandedList.Header, componentRenderingArea, $"{context.GetName(reportItem)}.Header");
            // Groups take precedence: when at least one group exists, the list-level details are
            // not rendered here.
            if (bandedList.Groups != null && bandedList.Groups.Count > 0)
            {
                RenderGroups(bandedList.Groups, componentRenderingArea, reportItem);
            }
            else if (bandedList.Details != null)
            {
                RenderDetails(bandedList.Details, componentRenderingArea, reportItem);
            }

            RenderBand(bandedList.Footer, componentRenderingArea, $"{context.GetName(reportItem)}.Footer");
        }
        // Private Methods (6) 

        #region Rendering groups

        private void RenderGroups(IItemCollection<IBandedListGroup> groups, ComponentRenderingArea componentRenderingArea,
            IReportItem bandedList)
        {
            if (groups == null || groups.Count < 1)
                return;

            // The area is looked up by the first group's name only; the later groups reuse it
            // through the siblings created in the loop below.
            var groupArea = ExcelRenderingContext.FindChildRenderingArea(
                $"{_renderingContext.GetName(bandedList)}.{groups[0].Name}", componentRenderingArea);

            if (groupArea == null)
                return;

            if (!(groupArea is ContainerRenderingArea renderingArea))
                return;

            // With three groups and starting area A: i=0 creates B below A, renders into A and
            // moves to B; i=1 creates C, renders into B and moves to C; i=2 creates nothing and
            // renders into C.
            for (var i = 0; i < groups.Count; i++)
            {
                var group = groups[i];
                if (i < groups.Count - 1)
                {
                    renderingArea.CreateSiblingBelow(_renderingContext);
                }
                RenderGroupInstance(group, renderingArea, bandedList);

                renderingArea = renderingArea.NextSibling;
            }
        }

        private void RenderGroupInstance(IBandedListGroup group, ComponentRenderingArea area, IReportItem bandedList)
        {
            if (group == null)
                return;
            // A hidden group renders nothing, but its area has already been created by the
            // caller's loop and stays in place.
            if (group.Hidden)
                return;

            RenderBand(group.GroupHeader, area, $"{_renderingContext.GetName(bandedList)}.{group.Name}.Header");

            if (group.SubGroups != null && group.SubGroups.Count > 0)
            {
                // Subgroup areas are searched inside this group's area, which nests the naming
                // lookup one level deeper per group level.
                RenderGroups(group.SubGroups, area, bandedList);
            }
            else if (group.Details != null)
            {
                RenderDetails(group.Details, area, bandedList);
            }
            RenderBand(group.GroupFooter, area, $"{_renderingContext.GetName(bandedList)}.{group.Name}.Footer");
        }

        private void RenderDetails(IItemCollection<IBand> details, ComponentRenderingArea componentRenderingArea,
            IReportItem bandedList)
        {
            var detailArea =
                ExcelRenderingContext.FindChildRenderingArea($"{_renderingContext.GetName(bandedList)}.Detail",
                    componentRenderingArea);

            if (detailArea != null)
                RenderDetailsContent(details, detailArea);
        }

        private void RenderDetailsContent(IItemCollection<IBand> details, ComponentRenderingArea detailArea)
        {
            if (!(detailArea is ContainerRenderingArea renderingArea))
                return;

            var detailCount = details.Count;
            // An empty detail collection clears the template area instead of leaving its
            // placeholder content.
            if (detailCount == 0)
            {
                renderingArea.Clear();
                return;
            }

            // Uses the same sibling scheme as RenderGroups: one extra area below the current one
            // for every detail band except the last.
            for (var i = 0; i < details.Count; i++)
            {
                var detail = details[i];
                if (i < details.Count - 1)
                {
                    renderingArea.CreateSiblingBelow(_renderingContext);
                }

                RenderReportItemContainer(detail, renderingArea);

                renderingArea = renderingArea.NextSibling;
            }
        }

        #endregion Rendering groups

        private void RenderBand(IReportItemContainer band, ComponentRenderingArea componentRenderingArea, string name)
        {
            if (band != null)
            {
                // The area may still be null here; RenderReportItemContainer returns early in that
                // case.
                if (band.ReportItems != null)
                {
                    var area = ExcelRenderingContext.FindChildRenderingArea(name, componentRenderingArea);
                    RenderReportItemContainer(band, area);
                }
            }
        }

        private void RenderReportItemContainer(IReportItemContainer reportItemContainer,
            ComponentRenderingArea componentRenderingArea)
        {
            if (reportItemContainer == null || componentRenderingArea == null)
                return;

            foreach (var rpt in reportItemContainer.ReportItems)
            {
                if (rpt == null)
                    continue;
               // Each item is matched to a child area by its context name; items with no matching
               // area are skipped rather than failing the band.
               var area = ExcelRenderingContext.FindChildRenderingArea(_renderingContext.GetName(rpt), componentRenderingArea);
                if(area != null)
                    _renderingContext.RenderReportItem(rpt, area);
            }
        }

        #endregion Methods
    }
}
