/*
 * Shows three expression editors for the high, low and close subfields of the current data field,
 * with high and low side by side and close below high. The editors are built only when all three
 * keys exist among the subfields; otherwise the panel stays empty and ArrangeItems does nothing.
 * ApplyProperties clears the selected plot's value encodings when every subfield expression is
 * empty.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardDataFieldHLCEditor : ChartWizardDataFieldEditorBase
    {
        #region Controls

        private TypedValueEditor? _highFieldName;
        private TypedValueEditor? _lowFieldName;
        private TypedValueEditor? _closeFieldName;

        #endregion Controls

        public ChartWizardDataFieldHLCEditor(IServiceProvider provider, DvChartDesigner chartDesigner) : base(provider, chartDesigner)
        {
            AccessibleName = "DataFieldHLCPanel";
            // All three keys must be present before anything is built, so the First calls below
            // always find a match.
            if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "high"))
            {
                if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "low"))
                {
                    if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "close"))
                    {
                        var highNameProperty = ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "high"), ExpressionPropertyName);
                        _highFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldHighLabel, highNameProperty)
                        {
                            AccessibleName = "HighNamePanel"
                        };
                        var lowNameProperty = ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "low"), ExpressionPropertyName);
                        _lowFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldLowLabel, lowNameProperty)
                        {
                            AccessibleName = "LowNamePanel"
                        };
                        var closeNameProperty = ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "close"), ExpressionPropertyName);
                        _closeFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldCloseLabel, closeNameProperty)
                        {
                            AccessibleName = "CloseNamePanel"
                        };
                        Controls.Add(_highFieldName);
                        Controls.Add(_lowFieldName);
                        Controls.Add(_closeFieldName);
                        ArrangeItems();
                    }
                }
            }
        }

        public override void ApplyProperties()
        {
            // All returns true on an empty subfield list, so a field with no subfields also clears
            // the whole Values collection, with notification.
            if (_currentDataField.Subfields.All(x => x.Expression == ExpressionInfo.EmptyString))
            {
                ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
            }
        }

        private void ArrangeItems()
        {
            // The three editors are created together, so checking _highFieldName stands in for all
            // of them.
            if (_highFieldName != null)
            {
                // For example, with a Width of 300 and a gutter of 8, itemWidth is 146. High spans
                // 0 to 146, low starts at 154, and close sits under high at Left 0.
                int gutter = LayoutUtils.GetGutter(ControlRendering, _highFieldName, _lowFieldName);
                int itemWidth = Width / 2 - gutter / 2;

                _highFieldName.Top = 0;
                _highFieldName.Width = itemWidth;
                _highFieldName.Height = _highFieldName.GetDesiredSize(Size).Height;

                _lowFieldName.Top = _highFieldName.Top;
                _lowFieldName.Left = itemWidth + gutter;
                _lowFieldName.Width = itemWidth;
                _lowFieldName.Height = _lowFieldName.GetDesiredSize(Size).Height;

                _closeFieldName.Top = _highFieldName.Bottom;
                _closeFieldName.Width = itemWidth;
                _closeFieldName.Height = _closeFieldName.GetDesiredSize(Size).Height;

                // The panel height follows the close editor, which is the lowest of the three.
                Height = _closeFieldName.Bottom;
            }
        }

        /// <summary>
        /// Re-running the layout on every resize keeps the half-width columns in step with the
        /// panel width.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
    }
}
