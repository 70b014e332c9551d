/*
 * Edits the category encoding of the chart's selected plot in the data wizard, using a field
 * expression editor bound to the first category value and a sort direction editor bound to the
 * category itself. A category value is added at construction when none exist, so the field editor
 * has something to bind to. When the hosting designer action page becomes active again after the
 * values were cleared, an empty value is added and the field editor is rebuilt. ApplyProperties
 * writes the wizard choices back by either updating the axis title and sort field or clearing the
 * category values.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using System;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardCategoryEditor : ChartWizardCategoryEditorBase
    {
        private CategoryEncodingDesigner category;
        /// <summary>
        /// Records whether the IsActiveChanged handler is attached, so that subscribing on each
        /// parent change does not add it twice.
        /// </summary>
        private bool _subscribedOnIsActive;

        public ChartWizardCategoryEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner, DvChartSmartPanel.ChartWizardDataCategoriesGroupLabel)
        {
            category = ChartDesigner?.SelectedPlot?.Encodings?.Category;
            // An empty value is added up front because InitializeComponent binds the field editor
            // to Values[0].
            if (category.Values.Count == 0)
            {
                ChartDesigner.AddCategoryValueToPlot(ExpressionInfo.EmptyString);
            }
            InitializeComponent();
        }

        void InitializeComponent()
        {
            AccessibleName = "CategoryPanel";

            _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardFieldLabel, category.Values[0],
                ExpressionPropertyName);

            _fieldValue.AccessibleName = "FieldValuePanel";

            _sort = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardSortDirectionLabel, category,
                SortDirectionPropertyName);
            _sort.AccessibleName = "SortPanel";

            RebuildLayout();
        }

        private void UnsubscribeOnIsActive()
        {
            if (Parent is DesignerActionPage AsDesignerActionPage && _subscribedOnIsActive)
            {
                AsDesignerActionPage.IsActiveChanged -= AsDesignerActionPage_IsActiveChanged;
                _subscribedOnIsActive = false;
            }
        }
        private void SubscribeOnIsActive()
        {
            // Detaches first so that setting the parent repeatedly leaves the handler attached
            // once rather than stacking copies.
            UnsubscribeOnIsActive();
            if (Parent is DesignerActionPage AsDesignerActionPage && !_subscribedOnIsActive)
            {
                AsDesignerActionPage.IsActiveChanged += AsDesignerActionPage_IsActiveChanged;
                _subscribedOnIsActive = true;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            SubscribeOnIsActive();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            UnsubscribeOnIsActive();
        }

        private void AsDesignerActionPage_IsActiveChanged(object sender, EventArgs e)
        {
            if (!(Parent is DesignerActionPage page) || !page.IsActive)
                return;
            // ApplyProperties empties the values when the field is blank; re-adding one and
            // recreating the editor binds the editor to the new Values[0] instead of the removed
            // object.
            if (category.Values.Count == 0)
            {
                ChartDesigner.AddCategoryValueToPlot(ExpressionInfo.EmptyString);
                RecreateFieldValue();
                RebuildLayout();
            }
        }
        private void RecreateFieldValue()
        {
            _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardFieldLabel, category.Values[0],
                ExpressionPropertyName);
        }

        private void RebuildLayout()
        {
            // Clears and re-adds the controls in a fixed order under suspended layout so that a
            // recreated field editor takes the old one's place.
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                Controls.Add(_label);
                Controls.Add(_fieldValue);
                Controls.Add(_sort);
            }
        }

        public override void ApplyProperties()
        {
            if (!_fieldValue.ValueAsExpression.IsEmptyString)
            {
                var categorySortDirectionComponentProperty =
                    ComponentProperty.Create(category, SortingFieldPropertyName);
                var innerFieldName = category.Values[0].Component.Value.GetDisplayName();
                var categoryAxis =
                    Chart.PlotArea.Axes.FirstOrDefault(x =>
                        x.Type == AxisType.Category && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));

                // Only a title that still reads "Category" is replaced by the field's display
                // name, so a title the user has written is kept.
                if (categoryAxis != null && categoryAxis.Title == "Category")
                {
                    categoryAxis.Title = ExpressionInfo.FromString(innerFieldName);
                }

                var fieldValue = _fieldValue.ComponentProperty.GetValue();
                // The field expression is also copied into the sort field property, so sorting
                // follows the chosen category field.
                categorySortDirectionComponentProperty.SetValue(fieldValue);
            }
            else
            {
                // A blank field removes every category value; the IsActiveChanged handler restores
                // an empty one the next time the page becomes active.
                ChartDesigner.SelectedPlot.Encodings.Category.Values.ClearWithNotify();
            }
        }
    }
}
