/*
 * Implements the general page of a chart wizard, where the user picks the chart's data set and its
 * template type. The constructor builds the controls. If the chart has no data set name, it takes
 * the report's first data set. It then resolves the current template from the selected plot and
 * that plot's Y axes, and applies that template to the designer before creating the selector. A
 * data set change updates the shared wizard context, clears encodings and the category sorting
 * field, and resets the X and Y axis titles. A template change is applied to the designer only
 * when it differs from the last applied template.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
    using GrapeCity.QuaveRen.Design.Resources;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.QuaveRen.PageReportModel.DV;
    using GrapeCity.Enterprise.Data.Expressions;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using Report = GrapeCity.QuaveRen.PageReportModel.Report;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

    internal class ChartWizardGeneralPage : ChartPageBase, GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.IChartWizardPage
    {
        /// <summary>
        /// Wizard state shared with the other pages; it receives the chosen data set name.
        /// </summary>
        private ChartWizardContext _context;
        private ControlGroupHeadingLabel _chartTypeEditorLabel;
        private ControlGroupHeadingLabel _dataSetNameEditorLabel;
        private TypedValueEditor _dataSetName;
        private TemplateTypeSelector _templateTypes;
        /// <summary>
        /// The template last applied to the designer, compared against new selections to avoid
        /// reapplying the same one.
        /// </summary>
        private DvChartTemplateType _currentTemplateType;

        public ChartWizardGeneralPage(ChartWizardContext context)
            : base(context.ChartDesigner, "ChartWizard_GeneralPanel")
        {
            this._context = context;
            this.AutoScroll = true;
            this.InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the wizard leaves this page, whether stepping back or forward.
        /// </summary>
        public void SelectedStepChanging(DesignerActionPage oldPage, bool stepBack)
        {
        }

        private void InitializeComponent()
        {
            _chartTypeEditorLabel = new ControlGroupHeadingLabel(this.ServiceProvider)
            {
                Text = DvChartSmartPanel.ChartWizardChartTypeGroupLabel
            };

            _dataSetNameEditorLabel = new ControlGroupHeadingLabel(this.ServiceProvider)
            {
                Text = DvChartSmartPanel.ChartWizardDataSetNameGroupLabel
            };

            var report = ReportFactory.GetReportFromServiceProvider(this.ServiceProvider);
            if (string.IsNullOrEmpty(this.Chart.DataSetName)
                && report.DataSets.Count > 0)
            {
                this.Chart.DataSetName = report.DataSets[0].Name;
            }

            _dataSetName = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, DataSetSmartPanel.DataSetNameLabelText, this.Chart, nameof(DvChart.DataSetName));
            _dataSetName.ValueChanged += DataSetName_ValueChanged;

            _currentTemplateType = this.ResolveCurrentTemplateType();
            this.ChartDesigner.SetTemplate(_currentTemplateType);
            _templateTypes = new TemplateTypeSelector(this.ServiceProvider, _currentTemplateType);
            _templateTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _templateTypes.Width = ClientSize.Width;
            _templateTypes.TabStop = false;

            _templateTypes.ChartPlotTemplateChanged += OnChartPlotTemplateChanged;

            using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this))
            {
                this.Controls.Clear();
                this.Controls.Add(_dataSetNameEditorLabel);
                this.Controls.Add(_dataSetName);
                this.Controls.Add(_chartTypeEditorLabel);
                this.Controls.Add(_templateTypes);
            }
        }

        private void DataSetName_ValueChanged(object sender, EventArgs e)
        {
            _context.DataSetName = (string)_dataSetName.Value;
            // Encodings are cleared right after the new name is stored, before the sorting field
            // and axis titles are reset.
            _context.ClearEncoding();

            var category = ChartDesigner.SelectedPlot.Encodings.Category;
            if (category != null)
            {
                ComponentProperty.Create(category, "SortingField").SetValue(ExpressionInfo.EmptyString);
            }

            // Only the first X axis listing the selected plot's name gets the new title; if none
            // matches, no title changes.
            var axis = this.Chart.PlotArea.Axes.FirstOrDefault(x => x.Type == AxisType.X && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
            if (axis != null)
            {
                axis.Title = ExpressionInfo.FromString("Category");
            }

            axis = this.Chart.PlotArea.Axes.FirstOrDefault(x => x.Type == AxisType.Y && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
            if (axis != null)
            {
                axis.Title = ExpressionInfo.FromString("Value");
            }
        }

        private void OnChartPlotTemplateChanged(object sender, EventArgs e)
        {
            // These four types are not applied directly: the selector is switched to the same name
            // plus "Stacked", e.g. Funnel becomes FunnelStacked when that enum member exists.
            if (this._templateTypes.PlotTemplate == DvChartTemplateType.CircularGauge
                || this._templateTypes.PlotTemplate == DvChartTemplateType.LinearGauge
                || this._templateTypes.PlotTemplate == DvChartTemplateType.Funnel
                || this._templateTypes.PlotTemplate == DvChartTemplateType.Pyramid)
            {
                var gaugeTemplateName = this._templateTypes.PlotTemplate.ToString() + "Stacked";
                // If no such member exists, the selector keeps the plain type and the designer
                // template stays as it was.
                if (Enum.TryParse(gaugeTemplateName, out DvChartTemplateType templateType))
                {
                    this._templateTypes.PlotTemplate = templateType;
                }

                // Returning here leaves _currentTemplateType unchanged for these four types.
                return;
            }

            // Skips SetTemplate when the selection equals the template already applied, such as
            // reselecting the current type.
            if (_currentTemplateType != _templateTypes.PlotTemplate)
            {
                this.ChartDesigner.SetTemplate(_templateTypes.PlotTemplate);
            }

            _currentTemplateType = _templateTypes.PlotTemplate;
        }

        private DvChartTemplateType ResolveCurrentTemplateType()
        {
            // The plot may be null; then no axis matches in the Where filter below.
            var plot = this.ChartDesigner.SelectedPlot?.Component;
            // Only Y axes listing the plot are passed; a null plot yields an empty sequence.
            var axes = this.ChartDesigner.PlotArea.Axes
                .Where(axis => plot != null && axis.Component.Plots.Contains(plot.Name) && axis.Component.Type == AxisType.Y)
                .Select(x => x.Component);
            return TemplateManager.ResolveTemplateType(plot, axes);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Layout can be requested before InitializeComponent has created the controls, since
            // AutoScroll is set first; a null label marks that case.
            if (_dataSetNameEditorLabel == null)
                return;

            this.DoLayout();
        }

        private void DoLayout()
        {
            using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this, true))
            {
                // Each control sits 6 pixels below the bottom of the one above, e.g. a label
                // ending at y 20 puts the editor at y 26.
                var spacing = 6;
                _dataSetNameEditorLabel.Location = new Point(0, 0);
                _dataSetName.Location = new Point(0, _dataSetNameEditorLabel.Bottom + spacing);
                _chartTypeEditorLabel.Location = new Point(0, _dataSetName.Bottom + spacing);
                _templateTypes.Location = new Point(0, _chartTypeEditorLabel.Bottom + spacing);
            }
        }

        public override Guid UserContext => GuidProvider.ChartWizardGeneralContext;
    }
}
