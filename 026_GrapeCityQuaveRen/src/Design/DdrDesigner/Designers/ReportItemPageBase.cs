/*
 * Gives a report item's designer action page shared access to its designer, the designer's report
 * item and a property provider created from that item. Subclasses read all three through protected
 * getters. By default the page also gets a vertical stack layout manager, which is added to
 * ComponentsToDispose.
 */
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ReportItemPageBase : DesignerActionPage
	{
		#region Fields

		private readonly ReportItemDesigner designer;
		private readonly ReportItem reportItem;
		private readonly PropertyItemProvider _properties;

		#endregion

		#region c-tor

		protected ReportItemPageBase(ReportItemDesigner designer, string panelName)
			: this(designer, true, panelName)
		{
		}

		/// <summary>
		/// Passing false skips the stack layout manager entirely, so the subclass must position its
		/// own controls.
		/// </summary>
		protected ReportItemPageBase(ReportItemDesigner designer, bool useStackLayoutManager, string panelName)
			: base(designer.ReportItem.Site, panelName)
		{
			this.designer = designer;
			this.reportItem = designer.ReportItem;
			// The provider is created once from the report item captured above and is shared
			// through the Properties getter.
			_properties = PropertyItemProvider.Create(reportItem);
			if(!useStackLayoutManager)
				return;
			StackLayoutManager stackLayoutManager = new StackLayoutManager(this, this.ServiceProvider)
			{
				Direction = StackLayoutDirection.Vertical,
			};
			// The manager is otherwise referenced only by this local variable, so adding it here
			// keeps it with the page.
			ComponentsToDispose.Add(stackLayoutManager);
		}

		#endregion

		#region Properties

		protected ReportItem ReportItem
		{
			get { return this.reportItem; }
		}

		protected ReportItemDesigner Designer
		{
			get { return designer; }
		}

		protected PropertyItemProvider Properties
		{
			get { return _properties; }
		}
		
		#endregion
	}
}
