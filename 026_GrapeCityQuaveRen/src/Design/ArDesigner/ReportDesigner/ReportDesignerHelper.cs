/*
 * Finds the design surface of the section the user is working in: a selected section maps straight
 * to its surface, a selected control maps through its parent section, and any other selection
 * yields null.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    internal static class ReportDesignerHelper
    {
        internal static SectionSurface GetActiveSectionSurface(ReportDesigner reportDesigner)
        {
            ISelectionService selService = reportDesigner.SelectionSevice;
            DesignSurfaceView surfaceView = reportDesigner.DesignerSurfaceView;
            // Without either service no lookup is possible, so the result is null rather than an
            // exception.
            if (selService == null || surfaceView == null)
            {
                return null;
            }
            var section = selService.PrimarySelection as Section;
            if (section != null)
            {
                return surfaceView.GetSectionSurface(section);
            }
            if (selService.PrimarySelection is ARControl)
            {
                // A control whose parent is not a Section falls through to null.
                section = ((ARControl) selService.PrimarySelection).Parent as Section;
                if (section != null)
                {
                    return surfaceView.GetSectionSurface(section);
                }
            }
            return null;
        }
    }
}
