/*
 * Extends the name and tooltip panel with a third editor bound to the item's DataSetName property,
 * placed after the inherited editors.
 */
using System;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Smart panel that composites properties for setting name, tooltip and dataset name
	/// </summary>
	internal sealed class ReportItemNameTooltipDataSetNameEditor : ReportItemNameAndToolTipEditor
	{
		private TypedValueEditor _dataSetName;

		public ReportItemNameTooltipDataSetNameEditor(IServiceProvider serviceProvider, ReportItem reportItem )
			: base( serviceProvider, reportItem )
		{
		}


		/// <summary>
		/// Calling base first means the dataset editor is added last in the control list.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();

			_dataSetName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DataSetSmartPanel.DataSetNameLabelText, _component, "DataSetName");
			base.Controls.Add(_dataSetName);
		}
	}
}
