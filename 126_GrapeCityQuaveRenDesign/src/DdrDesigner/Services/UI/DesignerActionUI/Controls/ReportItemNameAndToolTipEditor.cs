/*
 * Builds a smart panel that pairs a name editor with an editor bound to the item's ToolTip
 * property.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal class ReportItemNameAndToolTipEditor : SmartPanelControlGroupingBase
	{
		private ReportItemNameEditor _nameEditor;
		private TypedValueEditor _toolTipEditor;

		public ReportItemNameAndToolTipEditor(IServiceProvider serviceProvider, ReportItem component)
			: base(serviceProvider, component)
		{
		}

		/// <summary>
		/// Called from the base constructor, so it runs before this class's constructor body.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			AccessibleName = "NameAndToolTipPanel";
			var reportItem = _component as ReportItem;
			if (reportItem != null)
			{
				_nameEditor = new ReportItemNameEditor(ServiceProvider, (ReportItem)_component);
				_nameEditor.AccessibleName = "NamePanel";
			}
			_toolTipEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ToolTip, _component, "ToolTip");
			_toolTipEditor.AccessibleName = "ToolTipPanel";

			base.Controls.Add(_nameEditor);
			base.Controls.Add(_toolTipEditor);

		}
	}
}
