/*
 * Shows a pair of side-by-side editors for the lower and upper bound expressions of a range data
 * field, and clears the plot's value encodings when both are left empty. The constructor builds
 * the two editors only when the field has subfields keyed "lower" and "upper". ArrangeItems lays
 * them out, and it runs again on every resize.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardDataFieldRangeEditor : ChartWizardDataFieldEditorBase
    {
        private TypedValueEditor _startFieldName;
        private TypedValueEditor _endFieldName;

        public ChartWizardDataFieldRangeEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner)
        {
            AccessibleName = "DataFieldGanttPanel";
            // Both keys must be present, because the First calls below have no fallback. If either
            // key is missing, no editors are created and the panel stays empty.
            if (_currentDataField.Subfields.Any(wrapper => wrapper.Key == "lower")
                && _currentDataField.Subfields.Any(wrapper => wrapper.Key == "upper"))
            {
                // Binds the editor to the Expression property of the "lower" subfield, so edits go
                // straight into that subfield.
                var startProperty =
                    ComponentProperty.Create(_currentDataField.Subfields.First(wrapper => wrapper.Key == "lower"),
                        ExpressionPropertyName);

                _startFieldName =
                    new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(
                        ServiceProvider,
                        LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldStartLabel, startProperty);
                _startFieldName.AccessibleName = "LowerNamePanel";

                var endProperty = ComponentProperty.Create(
                    _currentDataField.Subfields.First(wrapper => wrapper.Key == "upper"), ExpressionPropertyName);

                _endFieldName =
                    new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.TypedValueEditor(
                        ServiceProvider,
                        LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldEndLabel, endProperty);
                _endFieldName.AccessibleName = "UpperNamePanel";

                this.Controls.Add(_startFieldName);
                this.Controls.Add(_endFieldName);

                ArrangeItems();
            }
        }

        public override void ApplyProperties()
        {
            // All is true for an empty Subfields list, so in that case the values are cleared too.
            if (_currentDataField.Subfields.All(x => x.Expression == ExpressionInfo.EmptyString))
                ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
        }

        private void ArrangeItems()
        {
            // The fields stay null when the constructor skipped the editors, and a resize can run
            // this before they are assigned.
            if (_startFieldName != null)
            {
                var fieldsGutter = ControlRendering.GetGutter(_startFieldName, _endFieldName);
                // Splits the width into two equal columns around the gutter. For example, Width
                // 300 and gutter 10 give two columns of 145, and the end editor starts at 155.
                var fieldsIndent = (Width / 2) - (fieldsGutter / 2);

                _startFieldName.Top = 0;
                _startFieldName.Width = fieldsIndent;
                _startFieldName.Height = _startFieldName.GetDesiredSize(Size).Height;

                _endFieldName.Top = _startFieldName.Top;
                _endFieldName.Left = fieldsIndent + fieldsGutter;
                _endFieldName.Width = fieldsIndent;
                _endFieldName.Height = _endFieldName.GetDesiredSize(Size).Height;

                // The panel height follows the start editor only, since both editors share the
                // same top.
                Height = _startFieldName.Bottom;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Re-lays out the columns so they keep filling the new width.
            ArrangeItems();
        }
    }
}
