/*
 * Builds the labels page, which hosts one editor for the bullet chart's labels. A show-labels
 * editor controls whether the label format and label text style editors are enabled. These two
 * follow it at construction time and again on every change to its value.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet
{
	using System;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.Resources.Dashboard;
	using GrapeCity.QuaveRen.Layout;
	using Controls;

	internal class ChartLabelsPage : ChartPageBase
	{
		public ChartLabelsPage(BulletChartDesigner designer)
			: base(designer, "Label_Panel")
		{
			InitializeComponent();
		}

		#region ControlsInitialization

		private void InitializeComponent()
		{
			using (new SuspendLayoutTransaction(this))
			{
				LabelsEditor editor = new LabelsEditor(ServiceProvider, Designer);
				Controls.Add(editor);
			}
		}

		#endregion

		private class LabelsEditor : VerticalPanel
		{
			private readonly IServiceProvider _serviceProvider;
			private readonly BulletChartDesigner _designer;
			private TypedValueEditor _labelsVisibilityEditor;
			private TypedValueEditor _labelFormatEditor;
			private DesignTextStyleEditor _labelFontEditor;

			public LabelsEditor(IServiceProvider serviceProvider, BulletChartDesigner designer)
			{
				if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");

				if (designer == null) throw new ArgumentNullException("designer");

				_serviceProvider = serviceProvider;
				_designer = designer;

				InitializeComponent();

				// Runs after InitializeComponent, because it reads the visibility editor and sets
				// the two editors that are created there.
				UpdateControlsVisibility();
			}

			/// <summary>
			/// The format editor and text style editor are indented one level under the show-labels
			/// editor. The text style editor is bound to the designer's LabelStyle custom property.
			/// </summary>
			private void InitializeComponent()
			{
				using (new SuspendLayoutTransaction(this))
				{
					AutoSize = true;

					_labelsVisibilityEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelDisplayLabelsCaption, _designer.ReportItem, "ShowLabels")
					{
						Margin = Padding.Empty
					};
					_labelsVisibilityEditor.ValueChanged += (sender, args) => UpdateControlsVisibility();
					Controls.Add(_labelsVisibilityEditor);

					_labelFormatEditor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, Resources.BulletChartSmartPanelLabelsFormatCaption, _designer.ReportItem, "LabelFormat");
					_labelFormatEditor.Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _labelFormatEditor.ControlInfo, 1);
					Controls.Add(_labelFormatEditor);

					var labelTextStyleProperty = _designer.DesignerCustomProperties["LabelStyle"];
					_labelFontEditor = new DesignTextStyleEditor(_serviceProvider, _designer.ReportItem, labelTextStyleProperty)
					{
						Margin = Tools.Utils.UpdateMarginByIndent(Padding.Empty, _serviceProvider, 1)
					};
					Controls.Add(_labelFontEditor);
				}
			}

			/// <summary>
			/// The visibility editor's value is cast directly to bool; when it is false, both
			/// dependent editors are disabled.
			/// </summary>
			private void UpdateControlsVisibility()
			{
				var showLabels = (bool)_labelsVisibilityEditor.Value;
				_labelFormatEditor.Enabled = showLabels;
				_labelFontEditor.Enabled = showLabels;
			}
		}
	}
}
