/*
 * Smart-panel section with label-above editors for an ARControl's LineStyle, LineWeight and
 * LineColor properties, added in that order to a base panel constructed with the value 2.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	using System;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.SectionReportModel;

	internal class LineSettingEditor : SmartPanelControlWithColumn
	{
		private TypedValueEditor _lineColorEditor;
		private TypedValueEditor _lineWeightEditor;
		private TypedValueEditor _lineStyleEditor;

		public LineSettingEditor(IServiceProvider serviceProvider, ARControl component)
			: base(serviceProvider, component, 2)
		{
		}

		/// <summary>
		/// The base initialization runs first; the editors are then added in style, weight, colour
		/// order.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();

			_lineStyleEditor =
				new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					CommonSmartPanel.LineStyle,
					Component,
					"LineStyle"
					);
			this.Controls.Add(_lineStyleEditor);

			_lineWeightEditor =
				new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					CommonSmartPanel.LineWeight,
					Component,
					"LineWeight"
					);
			this.Controls.Add(_lineWeightEditor);

			_lineColorEditor =
				new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					CommonSmartPanel.LineColor,
					Component,
					"LineColor"
					);
			this.Controls.Add(_lineColorEditor);
		}
	}
}
