/*
 * Edits the first detail encoding of the chart's selected plot as a subcategory. On construction
 * it adds an empty detail when none exist, then binds a field editor to that detail's first value
 * and a sort editor to its sort direction. ApplyProperties either clears the details or moves the
 * field expression into the plot's color values, and it mirrors the field into the detail's
 * sorting field.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardSubcategoryEditor : ChartWizardCategoryEditorBase
    {
        protected DetailEncodingDesigner _currentDetail;

        protected DetailEncodingCollection _details;

        public ChartWizardSubcategoryEditor(IServiceProvider provider, DvChartDesigner chartDesigner, string label):base(provider, chartDesigner, label)
        {
            _details = chartDesigner?.SelectedPlot?.Encodings?.Details;
            // Ensures an entry exists for the _details[0] read that follows.
            if (_details.Count == 0)
            {
                chartDesigner.AddDetailsToPlot(ExpressionInfo.EmptyString);
            }
            _currentDetail = _details[0];
            InitializeComponent();
        }

        protected virtual void InitializeComponent()
        {
            AccessibleName = "SubcategoryPanel";
            _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldLabel, _currentDetail.Values[0], ExpressionPropertyName)
            {
                AccessibleName = "FieldValuePanel"
            };
            _sort = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardSortDirectionLabel, _currentDetail, SortDirectionPropertyName)
            {
                AccessibleName = "SortPanel"
            };
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                Controls.Add(_label);
                Controls.Add(_fieldValue);
                Controls.Add(_sort);
            }
        }

        /// <summary>
        /// With an empty field, the details are cleared and the sorting field is blanked. Otherwise
        /// the color values are replaced by the field expression and the sorting field copies the
        /// field value.
        /// </summary>
        public override void ApplyProperties()
        {
            var prop = ComponentProperty.Create(_currentDetail, SortingFieldPropertyName);
            if (_fieldValue.ValueAsExpression.IsEmptyString)
            {
                ChartDesigner.SelectedPlot.Encodings.Details.ClearWithNotify();
                prop.SetValue(ExpressionInfo.EmptyString);
            }
            else
            {
                ChartDesigner.SelectedPlot.Encodings.Color.Values.ClearWithNotify();
                ChartDesigner.AddColorValueToPlot(_fieldValue.ValueAsExpression);
                prop.SetValue(_fieldValue.ComponentProperty.GetValue());
            }
        }
    }
}
