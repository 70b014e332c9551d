/*
 * Provides a chart wizard panel with two side-by-side editors for the expressions of a data
 * field's "lower" and "upper" subfields, labelled as start and end. The constructor builds and
 * lays out the editors only when both subfields exist, and each resize runs the layout again.
 * Applying properties clears the plot's value encodings when every subfield expression is empty.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal class ChartWizardDataFieldGanttEditor : ChartWizardDataFieldEditorBase
	{
		TypedValueEditor _startFieldName;
		TypedValueEditor _endFieldName;

		public ChartWizardDataFieldGanttEditor(IServiceProvider provider, DvChartDesigner chartDesigner) : base(provider, chartDesigner)
		{
			// Both subfields must exist; otherwise no editors are created, both fields stay null
			// and ArrangeItems does nothing.
			if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "lower"))
			{
				if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "upper"))
				{
					var startProperty = ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "lower"), ExpressionPropertyName);
					_startFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldStartLabel, startProperty);

					var endProperty = ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "upper"), ExpressionPropertyName);
					_endFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldEndLabel, endProperty);

					Controls.Add(_startFieldName);
					Controls.Add(_endFieldName);
					ArrangeItems();
				}
			}
		}

		public override void ApplyProperties()
		{
			if (_currentDataField.Subfields.All(x => x.Expression == ExpressionInfo.EmptyString))
			{
				ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
			}
		}

		void ArrangeItems()
		{
			if (_startFieldName != null)
			{
				var gutter = LayoutUtils.GetGutter(ControlRendering, _startFieldName, _endFieldName);
				// Splits the width evenly around the gutter, using integer division: a Width of
				// 300 with a gutter of 10 gives two 145-wide editors, with the second at left 155.
				var width = ((Width / 2) - (gutter / 2));

				_startFieldName.Top = 0;
				_startFieldName.Width = width;
				_startFieldName.Height = _startFieldName.GetDesiredSize(Size).Height;

				_endFieldName.Top = _startFieldName.Top;
				_endFieldName.Left = width + gutter;
				_endFieldName.Width = width;
				_endFieldName.Height = _endFieldName.GetDesiredSize(Size).Height;

				// The panel height comes from the start editor's bottom only.
				Height = _startFieldName.Bottom;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}
	}
}
