/*
 * Resolves the section surface the user is working in from the designer's primary selection. A
 * selected Section maps directly to its surface, and a selected ARControl maps through its parent
 * section. Anything else gives null.
 */
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	internal static class ReportDesignerHelper
	{
		internal static SectionSurface GetActiveSectionSurface(ReportDesigner reportDesigner)
		{
			ISelectionService selectionService = reportDesigner.SelectionSevice;
			DesignSurfaceView designSurfaceView = reportDesigner.DesignerSurfaceView;
			// Without both services no surface can be looked up, so null is returned.
			if (selectionService == null || designSurfaceView == null)
				return null;
			if (selectionService.PrimarySelection is Section)
				return designSurfaceView.GetSectionSurface((Section)selectionService.PrimarySelection);
			if (selectionService.PrimarySelection is ARControl)
			{
				// A control whose parent is not a Section gives null.
				Section section = ((ARControl)selectionService.PrimarySelection).Parent as Section;
				if (section == null)
					return null;
				return designSurfaceView.GetSectionSurface(section);
			}
			return null;
		}
	}
}
