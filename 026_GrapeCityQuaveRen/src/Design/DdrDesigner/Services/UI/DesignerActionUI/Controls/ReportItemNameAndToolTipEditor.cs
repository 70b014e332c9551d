/*
 * Groups a report item name editor with a label-above tool tip editor bound to the component's
 * "ToolTip" property. The base constructor calls InitializeComponent, so this override runs before
 * this class's constructor body.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using DataGridEx = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx;
using DesignParameterCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies.DesignParameterCollection;
using EventArgs = System.EventArgs;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    /// <summary>
    /// Editor for a <see cref="QuaveRen.PageReportModel.ReportItem"/> Name field and tool tip.
    /// </summary>
    internal class ReportItemNameAndToolTipEditor : SmartPanelControlGroupingBase
	{
		private ReportItemNameEditor _nameEditor;
		private TypedValueEditor _toolTipEditor;

		public ReportItemNameAndToolTipEditor(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.ReportItem component)
			: base(serviceProvider, component)
		{
		}

		/// <summary>
		/// Calls base first so old children are cleared before the editors are added. The name
		/// editor is created only when the component is a ReportItem.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			if (_component is GrapeCity.QuaveRen.PageReportModel.ReportItem)
			{
				_nameEditor = new ReportItemNameEditor(ServiceProvider, (GrapeCity.QuaveRen.PageReportModel.ReportItem)_component);
			}

			_toolTipEditor = new TypedValueEditor(
				ServiceProvider,
				LayoutStyle.LabelAbove,
				CommonSmartPanel.ToolTip, _component, "ToolTip");

			Controls.Add(_nameEditor);
			Controls.Add(_toolTipEditor);
		}
	}
}
