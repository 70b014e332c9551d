using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
#if DEBUG
    /// <exclude/>
#endif
    internal class SubreportRenderingArea : ContainerRenderingArea
    {
        private SubreportRenderingArea(string name, ExcelGenerator.Range range)
            : base(name, range)
        {
        }

        internal SubreportRenderingArea(Subreport subreport, ExcelRenderingContext context, ExcelGenerator.Range range)
            : base(context.GetName(subreport), range)
        {
            if (!context.SubreportDefinitionCache.TryGetValue(subreport, out var reportItemCollection))
            {
                return;
            }
            foreach (ReportItem reportItem in reportItemCollection)
            {
                if (reportItem == null)
                {
                    continue;
                }
                var subreportRenderingArea = context.CreateRenderingArea(reportItem, range);
                if (subreportRenderingArea != null)
                {
                    Children.Add(subreportRenderingArea);
                }
            }
        }

        internal override ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
        {
            return new SubreportRenderingArea(Name, range) {Parent = Parent};
        }

        internal override void PushDown(ComponentRenderingArea originRenderingArea, ExcelRenderingContext context, int distance)
        {
            base.PushDown(this, context, distance);
            // shift subreport's siblings
            Utils.ShiftRenderingAreasDown(originRenderingArea, Utils.GetRenderingAreaSiblings(this, originRenderingArea), distance);
        }
    }
}
