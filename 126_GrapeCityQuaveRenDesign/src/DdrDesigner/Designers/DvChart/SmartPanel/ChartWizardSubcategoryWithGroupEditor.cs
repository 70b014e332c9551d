/*
 * Builds the same label-plus-three-editors row for bar, line, area, cylinder and pyramid charts,
 * with a third group choice, Percentage. DisplayGroup is seeded from the current template, and the
 * group editor is bound to it. A change in the editor rewrites the detail's group type, the
 * selected plot's subtype and the scale of the first numeric axis tied to that plot.
 * ApplyProperties then sets that one axis's number format from the group editor's value, so scale
 * and format are kept by separate methods.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.PageReportModel.DV;
using PlotChartSubtype = GrapeCity.QuaveRen.PageReportModel.DV.PlotChartSubtype;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardSubcategoryWithGroupEditor : ChartWizardSubcategoryEditor
    {
        internal enum DisplayGroupType
        {
            Cluster,
            Stacked,
            Percentage
        }

        private TypedValueEditor _group;
        private const string groupPropertyName = "DisplayGroup";

        public DisplayGroupType DisplayGroup { get; set; }

        public ChartWizardSubcategoryWithGroupEditor(IServiceProvider provider, DvChartDesigner chartDesigner, string label) : base(provider, chartDesigner, label)
        {
        }

        /// <summary>
        /// LineStackedChart is seeded through BarStackedChart; both names contain "Stacked", so the
        /// outcome is the same.
        /// </summary>
        protected override void InitializeComponent()
        {
            AccessibleName = "SubcategoryWithGroupPanel";

            var templateType =
                Designers.DvChart.UI.TemplateManager.ResolveCurrentTemplateType(ChartDesigner);
            switch (templateType)
            {
                case DvChartTemplateType.BarStackedChart:
                case DvChartTemplateType.LineStackedChart:
                    SetDisplayGroup(DvChartTemplateType.BarStackedChart);
                    break;
                case DvChartTemplateType.AreaStackedChart:
                    SetDisplayGroup(DvChartTemplateType.AreaStackedChart);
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
            // "Stacked" is tested first, so a name holding both words yields Stacked. Every
            // template passed in from InitializeComponent holds "Stacked", so Percentage can only
            // be chosen through the group editor.
            if (template.ToString().Contains("Stacked"))
            {
                DisplayGroup = DisplayGroupType.Stacked;
                return;
            }
            if (template.ToString().Contains("Percent"))
            {
                DisplayGroup = DisplayGroupType.Percentage;
                return;
            }
            DisplayGroup = DisplayGroupType.Cluster;
        }

        private void GroupValueChanged(object sender, EventArgs e)
        {
            switch (DisplayGroup)
            {
                case DisplayGroupType.Cluster:
                    _currentDetail.Component.Group = ValueAggregateEncoding.DetailEncoding.GroupType.NoBlank;
                    ChartDesigner.SelectedPlot.Component.PlotChartSubtype = PlotChartSubtype.Normal;
                    break;
                case DisplayGroupType.Stacked:
                // Percentage shares Stacked's model settings, and the two differ only in the axis
                // scale and format set elsewhere.
                case DisplayGroupType.Percentage:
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
        /// Only the first numeric axis listing the selected plot is changed, and nothing happens
        /// when there is none. Stacked, like Cluster, gets a Linear scale here; only Percentage
        /// gets StackedPercent.
        /// </summary>
        void SetAxisScale()
        {
            var axis = Chart.PlotArea.Axes.FirstOrDefault(
                x => x.Type == AxisType.Numeric
                && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
            if (axis != null)
            {
                if (DisplayGroup == DisplayGroupType.Percentage)
                    axis.Scale = ValueScaleType.StackedPercent;
                else
                    axis.Scale = ValueScaleType.Linear;
            }
        }

        protected override void ArrangeItems()
        {
            TypedValueEditor control = _fieldValue;
            if (control != null)
            {
                int indention = LayoutUtils.GetIndention(ControlRendering, _fieldValue);
                int gutter = LayoutUtils.GetGutter(ControlRendering, _fieldValue, _sort);
                _label.Top = 0;
                _label.Width = Width;
                _label.Left = indention;
                _fieldValue.Top = _label.Bottom;
                // Same three-column split as the pie editor: with Width 300, gutter 6 and
                // indention 9, each column is 95 wide.
                _fieldValue.Width = Width / 3 - gutter / 3 - indention / 3;
                _fieldValue.Left = indention;
                _group.Top = _label.Bottom;
                _group.Width = Width / 3 - gutter / 3 - indention / 3;
                _group.Left = Width / 3 + gutter / 3 + indention / 3;
                _sort.Top = _label.Bottom;
                _sort.Width = Width / 3 - gutter / 3 - indention / 3;
                _sort.Left = 2 * (Width / 3) + gutter / 3 + indention / 3;
                Height = _group.Bottom + 5;
            }
        }

        public override void ApplyProperties()
        {
            base.ApplyProperties();
            // The group editor's value as text decides the format of the numeric axis below.
            var groupProperty = _group.ComponentProperty.GetValue().ToString();
            var axis = Chart.PlotArea.Axes.FirstOrDefault(
                x => x.Type == AxisType.Numeric
                && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
            if (axis != null)
            {
                // "Percent" matches the Percentage name, so Percentage sets the "p0" percent
                // format while Stacked and Cluster clear it.
                if (groupProperty.Contains("Percent"))
                {
                    axis.Format = "p0";
                }
                else
                {
                    axis.Format = string.Empty;
                }
            }
        }
    }
}
