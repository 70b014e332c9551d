/*
 * Base page for section smart-panel wizards: it keeps the section designer, exposes the designer's
 * component as a Section, and by default stacks child controls vertically with a
 * StackLayoutManager.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog
{
	class ReportSectionPageBase : DesignerActionPage
	{
		readonly ReportSectionDesigner _designer;
		readonly SectionReportModel.Section _section;
		protected ReportSectionPageBase(ReportSectionDesigner designer) : this(designer, true) { }
		protected ReportSectionPageBase(ReportSectionDesigner designer, bool useStackLayoutManager) : base(designer.Component.Site, "")
		{
			_designer = designer;
			// The as cast leaves Section null when the component is not a Section; when
			// useStackLayoutManager is false, no layout manager is created.
			_section = designer.Component as SectionReportModel.Section;
			if (useStackLayoutManager)
			{
				var stackLayoutManager = new StackLayoutManager(this, ServiceProvider);
				stackLayoutManager.Direction = StackLayoutDirection.Vertical;
				ComponentsToDispose.Add(stackLayoutManager as IComponent);
			}
		}
        protected SectionReportModel.Section Section => _section;
		protected SectionReportComponentDesigner Designer => _designer;
	}
}
