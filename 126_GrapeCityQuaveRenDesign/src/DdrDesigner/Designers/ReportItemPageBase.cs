/*
 * Base for designer action pages of a report item. It captures the item's designer, the item
 * itself and a property provider built from that item. By default it lays out child controls with
 * a vertical stack layout manager and enables scrolling.
 */
using GrapeCity.QuaveRen.Customization;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.PropertyInfos;
using GrapeCity.QuaveRen.PageReportModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ReportItemPageBase : DesignerActionPage
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.ReportItem reportItem;
		private readonly ReportItemDesigner designer;
		private readonly PropertyItemProvider _properties;

		/// <summary>
		/// The two-argument constructor always turns the stack layout on.
		/// </summary>
		protected ReportItemPageBase(ReportItemDesigner designer, string panelName) : this(designer, true, panelName) { }
		protected ReportItemPageBase(ReportItemDesigner designer, bool useStackLayoutManager, string panelName) : base(designer.ReportItem.Site, panelName)
		{
			this.designer = designer;
			this.reportItem = designer.ReportItem;
			_properties = PropertyItemProvider.Create(reportItem);
			// The layout manager is added to ComponentsToDispose so it is disposed together with
			// the page; turning the layout off also leaves AutoScroll unchanged.
			if (useStackLayoutManager)
			{
				var stackLayoutManager = new StackLayoutManager(this, ServiceProvider);
				stackLayoutManager.Direction = StackLayoutDirection.Vertical;
				ComponentsToDispose.Add(stackLayoutManager);
				this.AutoScroll = true;
			}
		}

		protected GrapeCity.QuaveRen.PageReportModel.ReportItem ReportItem => reportItem;
		protected ReportItemDesigner Designer => designer;
		protected PropertyItemProvider Properties => _properties;
	}
}
