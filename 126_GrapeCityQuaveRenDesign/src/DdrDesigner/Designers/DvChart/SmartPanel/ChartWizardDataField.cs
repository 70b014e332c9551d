/*
 * Builds the chart wizard's data-field panels for the selected plot. The base editor makes sure
 * the plot has at least one value encoding, adding a blank one when there is none, and keeps the
 * first encoding as the current data field. The candlestick editor binds four labeled expression
 * editors to that field's high, low, open and close subfields, lays them out as a two-by-two grid,
 * and lays them out again on each resize. Applying properties removes the plot's value encodings
 * when every subfield expression is empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal class ChartWizardDataFieldCandleStickEditor : ChartWizardDataFieldEditorBase
	{
		private TypedValueEditor _highFieldName;

		private TypedValueEditor _lowFieldName;

		private TypedValueEditor _openFieldName;

		private TypedValueEditor _closeFieldName;

		public ChartWizardDataFieldCandleStickEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
			: base(provider, chartDesigner)
		{
			base.AccessibleName = "DataFieldCandleStickPanel";
			// All four subfields must be present. If any is missing, no editors are created, the
			// fields stay null, and ArrangeItems returns at once, leaving the panel empty.
			if (!_currentDataField.Subfields.Any((DictionaryWrapperDesigner wrapper) => wrapper.Key == "high") || !_currentDataField.Subfields.Any((DictionaryWrapperDesigner wrapper) => wrapper.Key == "low") || !_currentDataField.Subfields.Any((DictionaryWrapperDesigner wrapper) => wrapper.Key == "open") || !_currentDataField.Subfields.Any((DictionaryWrapperDesigner wrapper) => wrapper.Key == "close"))
			{
				return;
			}
			ComponentProperty property = ComponentProperty.Create(_currentDataField.Subfields.First((DictionaryWrapperDesigner wrapper) => wrapper.Key == "high"), ExpressionPropertyName);
			_highFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.DvChartSmartPanel.ChartWizardFieldHighLabel, property)
			{
				AccessibleName = "HighNamePanel"
			};
			ComponentProperty property2 = ComponentProperty.Create(_currentDataField.Subfields.First((DictionaryWrapperDesigner wrapper) => wrapper.Key == "low"), ExpressionPropertyName);
			_lowFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.DvChartSmartPanel.ChartWizardFieldLowLabel, property2)
			{
				AccessibleName = "LowNamePanel"
			};
			ComponentProperty property3 = ComponentProperty.Create(_currentDataField.Subfields.First((DictionaryWrapperDesigner wrapper) => wrapper.Key == "open"), ExpressionPropertyName);
			_openFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.DvChartSmartPanel.ChartWizardFieldOpenLabel, property3)
			{
				AccessibleName = "OpenNamePanel"
			};
			ComponentProperty property4 = ComponentProperty.Create(_currentDataField.Subfields.First((DictionaryWrapperDesigner wrapper) => wrapper.Key == "close"), ExpressionPropertyName);
			_closeFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.DvChartSmartPanel.ChartWizardFieldCloseLabel, property4)
			{
				AccessibleName = "CloseNamePanel"
			};
			Controls.Add(_highFieldName);
			Controls.Add(_lowFieldName);
			Controls.Add(_openFieldName);
			Controls.Add(_closeFieldName);
			ArrangeItems();
		}

		public override void ApplyProperties()
		{
			// All returns true for an empty Subfields collection, so a field with no subfields
			// also clears the encodings.
			if (_currentDataField.Subfields.All((DictionaryWrapperDesigner x) => x.Expression == Enterprise.Data.Expressions.ExpressionInfo.EmptyString))
			{
				ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
			}
		}

		private void ArrangeItems()
		{
			// Checking only the high editor is enough, because the constructor creates all four
			// editors or none of them.
			if (_highFieldName == null)
			{
				return;
			}
			// The gutter is the spacing between the high and low editors, and it is used for both
			// rows.
			int gutter = GrapeCity.QuaveRen.Design.Controls.LayoutUtils.GetGutter(ControlRendering, _highFieldName, _lowFieldName);
			// Each column takes half the width less half the gutter. For a width of 300 and a
			// gutter of 10, each column is 145 wide and the right column starts at 155, ending at
			// 300.
			int width = Width / 2 - gutter / 2;
			_highFieldName.Top = 0;
			_highFieldName.Width = width;
			_highFieldName.Height = _highFieldName.GetDesiredSize(Size).Height;
			_lowFieldName.Top = _highFieldName.Top;
			_lowFieldName.Left = width + gutter;
			_lowFieldName.Width = width;
			_lowFieldName.Height = _lowFieldName.GetDesiredSize(Size).Height;
			// Open and close form the second row, placed below the high editor's bottom edge.
			_openFieldName.Top = _highFieldName.Bottom;
			_openFieldName.Width = width;
			_openFieldName.Height = _openFieldName.GetDesiredSize(Size).Height;
			_closeFieldName.Top = _openFieldName.Top;
			_closeFieldName.Left = _lowFieldName.Left;
			_closeFieldName.Width = width;
			_closeFieldName.Height = _closeFieldName.GetDesiredSize(Size).Height;
			// The panel's height is taken from the bottom of the left editor in the second row.
			Height = _openFieldName.Bottom;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ArrangeItems();
		}
	}
	internal class ChartWizardDataFieldEditorBase : ChartWizardFieldEditorBase
	{
		/// <summary>
		/// Set in the constructor to the first value encoding of the selected plot.
		/// </summary>
		protected ValueAggregateEncodingDesigner _currentDataField;

		/// <summary>
		/// Returns null if the designer, plot or encodings are missing along the chain.
		/// </summary>
		protected ValueAggregateEncodingCollection Values => ChartDesigner?.SelectedPlot?.Encodings?.Values;

		public ChartWizardDataFieldEditorBase(IServiceProvider provider, DvChartDesigner chartDesigner)
			: base(provider, chartDesigner)
		{
			// Null Encodings or Values count as zero, so a plot without value encodings gets one
			// here.
			if ((chartDesigner.SelectedPlot.Encodings?.Values?.Count ?? 0) == 0)
			{
				chartDesigner.AddValueToPlot(Enterprise.Data.Expressions.ExpressionInfo.EmptyString);
				// The new encoding's value expressions and subfields are blanked so the field
				// starts with no data bound.
				DesignExpressionCollection values = ChartDesigner.SelectedPlot.Encodings.Values[0].Value;
				if (values != null)
				{
					CollectionUtils.ForEach(values, delegate(ExpressionDesigner x)
					{
						x.Expression = Enterprise.Data.Expressions.ExpressionInfo.EmptyString;
					});
				}
				DesignDictionaryCollection subfields = ChartDesigner.SelectedPlot.Encodings.Values[0].Subfields;
				if (subfields != null)
				{
					CollectionUtils.ForEach(subfields, delegate(DictionaryWrapperDesigner x)
					{
						x.Expression = Enterprise.Data.Expressions.ExpressionInfo.EmptyString;
					});
				}
			}
			// Always index 0, even when the plot already has several value encodings.
			_currentDataField = ChartDesigner.SelectedPlot.Encodings.Values[0];
		}
	}
}
