/*
 * Smart-panel group that shows the shared name, visibility and tag editor followed by a
 * label-above editor for the component's DataField property.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.SectionReportModel;

	internal sealed class NameVisibilityTagDataFieldEditor : SmartPanelControlGroupingBase
	{
		public NameVisibilityTagDataFieldEditor(IServiceProvider serviceProvider, IComponent component)
			: base(serviceProvider, component)
		{
		}

		/// <summary>
		/// Passes false as the shared editor's third argument and casts _component to IComponent
		/// for both editors.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();

			this.Controls.Add(
				new NameVisibilityTagEnabledEditor(
					ServiceProvider,
					_component as IComponent,
					false
					)
				);

			this.Controls.Add(
				new TypedValueEditor(
					ServiceProvider,
					LayoutStyle.LabelAbove,
					CommonSmartPanel.DataFieldLabel,
					_component as IComponent,
					"DataField"
					)
				);
		}
	}
}
