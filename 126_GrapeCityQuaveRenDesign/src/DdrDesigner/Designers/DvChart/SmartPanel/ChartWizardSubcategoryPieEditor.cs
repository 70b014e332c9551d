/*
 * Builds a smart-panel row for pie, cylinder and pyramid subcategories: a label above three
 * side-by-side editors for the field expression, the display group and the sort direction.
 * InitializeComponent seeds DisplayGroup from the current chart template and then binds the group
 * editor to that property on this object. A change in the group editor makes GroupValueChanged
 * write a group type and plot subtype to the model, and SetAxisScale then rescales every axis that
 * lists the selected plot. ApplyProperties reads the group editor's value again and sets both
 * scale and numeric format on those axes.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.PageReportModel.DV;
using System.Linq;
using PlotChartSubtype = GrapeCity.QuaveRen.PageReportModel.DV.PlotChartSubtype;
using System.Text.RegularExpressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardSubcategoryPieEditor : ChartWizardSubcategoryEditor
    {
        /// <summary>
        /// Cluster is the first member, so DisplayGroup holds Cluster unless a stacked template
        /// sets it.
        /// </summary>
        internal enum DisplayGroupType
        {
            Cluster,
            Stacked
        }

        private TypedValueEditor _group;
        private const string groupPropertyName = "DisplayGroup";

        public DisplayGroupType DisplayGroup { get; set; }

        public ChartWizardSubcategoryPieEditor(IServiceProvider provider, DvChartDesigner chartDesigner, string label) : base(provider, chartDesigner, label)
        { }

        /// <summary>
        /// Only the three stacked templates change DisplayGroup here; any other template leaves it
        /// at its current value. Seeding happens before the group editor is built, so the editor is
        /// bound after DisplayGroup has its starting value.
        /// </summary>
        protected override void InitializeComponent()
        {
            AccessibleName = "SubcategoryPiePanel";

            var templateType =
                Designers.DvChart.UI.TemplateManager.ResolveCurrentTemplateType(ChartDesigner);
            switch (templateType)
            {
                case DvChartTemplateType.PieStackedChart:
                    SetDisplayGroup(DvChartTemplateType.PieStackedChart);
                    break;
                case DvChartTemplateType.CylinderStackedChart:
                    SetDisplayGroup(DvChartTemplateType.CylinderStackedChart);
                    break;
                case DvChartTemplateType.PyramidStackedChart:
                    SetDisplayGroup(DvChartTemplateType.PyramidStackedChart);
                    break;
            }
            
            _fieldValue =
                new DesignerActionUI.Controls.TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    DvChartSmartPanel.ChartWizardFieldLabel, _currentDetail.Values.First(), ExpressionPropertyName);
            _fieldValue.AccessibleName = "FieldValuePanel";

            _group = new DesignerActionUI.Controls.TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ChartWizardGroupLabel, this, groupPropertyName);
            _group.AccessibleName = "GroupPanel";
            _group.ValueChanged += GroupValueChanged;

            _sort =
                new DesignerActionUI.Controls.TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                    DvChartSmartPanel.ChartWizardSortDirectionLabel, _currentDetail, SortDirectionPropertyName);
            _sort.AccessibleName = "SortPanel";

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                Controls.Add(_label);
                Controls.Add(_fieldValue);
                Controls.Add(_group);
                Controls.Add(_sort);
            }
        }

        private void SetDisplayGroup(DvChartTemplateType template)
        {
            // Matches on the enum member's name, so PieStackedChart gives Stacked.
            if (template.ToString().Contains("Stacked"))
            {
                DisplayGroup = DisplayGroupType.Stacked;
                return;
            }
            DisplayGroup = DisplayGroupType.Cluster;
        }

        /// <summary>
        /// Cluster maps to a NoBlank group with a Normal subtype, and Stacked maps to a Blank group
        /// with a Percentage subtype. Any other value falls through to None and Normal.
        /// </summary>
        private void GroupValueChanged(object sender, EventArgs e)
        {
            switch (DisplayGroup)
            {
                case DisplayGroupType.Cluster:
                    _currentDetail.Component.Group = ValueAggregateEncoding.DetailEncoding.GroupType.NoBlank;
                    ChartDesigner.SelectedPlot.Component.PlotChartSubtype = PlotChartSubtype.Normal;
                    break;
                case DisplayGroupType.Stacked:
                    _currentDetail.Component.Group = ValueAggregateEncoding.DetailEncoding.GroupType.Blank;
                    ChartDesigner.SelectedPlot.Component.PlotChartSubtype = PlotChartSubtype.Percentage;
                    break;
                default:
                    _currentDetail.Component.Group = ValueAggregateEncoding.DetailEncoding.GroupType.None;
                    ChartDesigner.SelectedPlot.Component.PlotChartSubtype = PlotChartSubtype.Normal;
                    break;
            }
            SetAxisScale();
        }

        /// <summary>
        /// Sets only Scale, not Format, and does so for every axis listing the selected plot's
        /// name, whether or not the axis is numeric.
        /// </summary>
        void SetAxisScale()
        {
            foreach (var axis in Chart.PlotArea.Axes.Where(
                x => x.Plots.Contains(ChartDesigner.SelectedPlot.Name)))
            {
                if (DisplayGroup == DisplayGroupType.Stacked)
                    axis.Scale = ValueScaleType.StackedPercent;
                else
                    axis.Scale = ValueScaleType.Linear;
            }
        }

        protected override void ArrangeItems()
        {
            TypedValueEditor control = _fieldValue;
            // Layout can be requested before InitializeComponent has built the editors, and this
            // check skips it then.
            if (control != null)
            {
                int indention = LayoutUtils.GetIndention(ControlRendering, _fieldValue);
                int gutter = LayoutUtils.GetGutter(ControlRendering, _fieldValue, _sort);
                _label.Top = 0;
                _label.Width = Width;
                _label.Left = indention;
                _fieldValue.Top = _label.Bottom;
                // Each third is computed term by term with integer division. For Width 300, gutter
                // 6 and indention 9, each width is 100 - 2 - 3 = 95, and the columns start at 9,
                // 105 and 205.
                _fieldValue.Width = Width / 3 - gutter / 3 - indention / 3;
                _fieldValue.Left = indention;
                _group.Top = _label.Bottom;
                _group.Width = Width / 3 - gutter / 3 - indention / 3;
                _group.Left = Width / 3 + gutter / 3 + indention / 3;
                _sort.Top = _label.Bottom;
                _sort.Width = Width / 3 - gutter / 3 - indention / 3;
                _sort.Left = 2 * (Width / 3) + gutter / 3 + indention / 3;
                // All three editors share one top, so the group editor's bottom marks the end of
                // the row, with 5 pixels added below.
                Height = _group.Bottom + 5;
            }
        }

        public override void ApplyProperties()
        {
            base.ApplyProperties();
            // The group editor's value as text, such as "Stacked" or "Cluster", decides how the
            // axes below are set.
            string groupProperty = _group.ComponentProperty.GetValue().ToString();

            if (Chart.PlotArea.Axes.Any())
            {
                foreach (var axis in Chart.PlotArea.Axes.Where(
                    x => x.Plots.Contains(ChartDesigner.SelectedPlot.Name)))
                {
                    if (groupProperty.Contains("Stacked"))
                    {
                        if (axis.Type == AxisType.Numeric)
                        {
                            // "p0" is the standard .NET percent format with no decimals, so 0.25
                            // shows as 25 with a percent sign.
                            axis.Format = "p0";
                        }
                        axis.Scale = ValueScaleType.StackedPercent;
                    }
                    else
                    {
                        if (axis.Type == AxisType.Numeric)
                        {
                            // Clearing the format removes the percent display when the group is
                            // not Stacked.
                            axis.Format = string.Empty;
                        }
                        axis.Scale = ValueScaleType.Linear;
                    }
                }
            }
        }
    }
}
