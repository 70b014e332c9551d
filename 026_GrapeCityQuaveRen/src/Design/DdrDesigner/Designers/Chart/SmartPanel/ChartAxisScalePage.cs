/*
 * Builds the axis Scale panel. It shows a heading and editors bound to the selected axis's Min,
 * Max and LogScale properties, plus a Scalar editor that appears only for the category axis. When
 * the selected axis changes, the Min, Max and LogScale editors are pointed at the new axis.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartAxisScalePage : ChartAxisPageBase
	{
		private TypedValueEditor _typedValueMinimum;
		private TypedValueEditor _typedValueMaximum;
		private TypedValueEditor _typedValueLogarithmic;
		private TypedValueEditor _typedValueNumeric;
		private ChildPanelHeadingLabel _headingLabel;

		/// <summary>
		/// Without the flag, the page edits the value axis.
		/// </summary>
		public ChartAxisScalePage(ChartDesigner chartDesigner) : this(chartDesigner, false)
		{

		}

		public ChartAxisScalePage(ChartDesigner chartDesigner, bool isCategoryAxis) :
			base(chartDesigner, isCategoryAxis, "Scale_Panel")
		{
			InitializeComponent();
		}

		/// <summary>
		/// The Scalar editor is created only for the X axis, so it is added under the same test.
		/// Clearing and adding the controls happens inside one layout transaction.
		/// </summary>
		private void InitializeComponent()
		{
			_typedValueMinimum = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisScaleMinimumLabel, SelectedAxis, "Min");
			_typedValueMaximum = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartAxesSmartPanel.ChartAxisScaleMaximumLabel, SelectedAxis, "Max");
			_typedValueLogarithmic = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisScaleLogarithmicLabel, SelectedAxis, "LogScale");
			if (IsXAxis)
			{
				_typedValueNumeric = new TypedValueEditor(
					ServiceProvider, LayoutStyle.NoLabel, ChartAxesSmartPanel.ChartAxisScaleNumericOrTimeLabel, SelectedAxis, "Scalar");
			}

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				_headingLabel.Text = ChartAxesSmartPanel.AxisScaleTitle;
				Controls.Add(_headingLabel);
				Controls.Add(_typedValueMinimum);
				Controls.Add(_typedValueMaximum);
				Controls.Add(_typedValueLogarithmic);
				if (IsXAxis)
				{
					Controls.Add(_typedValueNumeric);
				}
			}
		}

		public override System.Guid UserContext
		{
			get { return IsXAxis ? SmartPanelHelpConstants.ChartXAxisSPScaleContext : SmartPanelHelpConstants.ChartYAxisSPScaleContext; }
		}

		protected override void OnSelectedAxisChanged()
		{
			_typedValueMinimum.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Min");
			_typedValueMaximum.ComponentProperty = ComponentProperty.Create(SelectedAxis, "Max");
			_typedValueLogarithmic.ComponentProperty = ComponentProperty.Create(SelectedAxis, "LogScale");
		}
	}
}
