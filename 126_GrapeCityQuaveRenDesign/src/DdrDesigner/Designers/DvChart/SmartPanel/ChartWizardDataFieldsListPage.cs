/*
 * Shows the data field editors for the chart wizard, picking them by the selected plot's chart
 * type. When the wizard moves forward onto this page, SelectedStepChanging rebuilds the page: it
 * disposes the previous editors and asks three type switches for a values, categories and details
 * editor. Gauge plots get pointer and gauge label editors instead of the categories and details
 * editors. The editors are stacked under a heading label, and the stacked size is cached in
 * _cachedSize, which is cleared before each relayout. ApplyProperties pushes each editor's
 * settings into the plot and then adjusts the plot's detail encodings when it has several values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardDataFieldsListPage : ChartPageBase, IChartWizardPage
    {
        /// <summary>
        /// Wizard context. Its ChartDesigner is passed to the pointer and gauge label editors.
        /// </summary>
        private ChartWizardContext _context;
        /// <summary>
        /// A single label instance is reused across rebuilds. Only its text changes, between the
        /// gauge ranges and data values headings.
        /// </summary>
        private ControlGroupHeadingLabel _label;
        /// <summary>
        /// Values editor. After any rebuild it is non-null, because GetValuesEditor has a default
        /// branch. DoLayout does nothing while it is still null.
        /// </summary>
        private DesignerActionContainer _dateFieldEditor;
        private DesignerActionContainer _categoryEditor;
        private DesignerActionContainer _detailsEditor;
        private DesignerActionContainer _pointerEditor;
        /// <summary>
        /// Created only for the Gage chart type and kept after switching to another type.
        /// </summary>
        private DesignerActionContainer _gaugeLabeleEditor;
        /// <summary>
        /// Size.Empty means no layout has been computed yet.
        /// </summary>
        private Size _cachedSize = Size.Empty;


        public ChartWizardDataFieldsListPage(ChartWizardContext context) : base(context.ChartDesigner, "ChartWizard_DataFieldsPanel")
        {
            _context = context;
            _label = new ControlGroupHeadingLabel(ServiceProvider)
            {
                Text = DvChartSmartPanel.ChartWizardDataValuesGroupLabel
            };
            // Lets the stacked editors scroll when they are taller than the page.
            AutoScroll = true;
        }

        public void SelectedStepChanging(DesignerActionPage oldPage, bool stepBack)
        {
            // Going back keeps the existing editors and what the user entered in them. Editors are
            // rebuilt only on forward steps.
            if (stepBack)
                return;
            RefreshUIControls();
        }

        public void ApplyProperties()
        {
            // An editor is null when the chart type has no use for it. Each non-null editor is
            // cast to ChartWizardFieldEditorBase, so every editor the factory methods return has
            // to derive from it.
            if (_dateFieldEditor != null)
                ((ChartWizardFieldEditorBase)_dateFieldEditor).ApplyProperties();
            if (_categoryEditor != null)
                ((ChartWizardFieldEditorBase)_categoryEditor).ApplyProperties();
            if (_detailsEditor != null)
                ((ChartWizardFieldEditorBase)_detailsEditor).ApplyProperties();
            // Finds the first detail encoding that holds any value whose expression text is null,
            // empty or whitespace.
            var emptyDetail = ChartDesigner.SelectedPlot.Encodings.Details.FirstOrDefault(d => d.Values.Any(v => string.IsNullOrWhiteSpace(v.Expression.ToString())));
            bool needNewValue = ChartDesigner.SelectedPlot.Encodings.Details.Count == 0;
            // Examples: two values and one blank detail, so the blank detail is replaced by a
            // VALUESNAME color value. Two values and no details, so a color value is added. Two
            // values and a non-blank detail, so nothing changes. With one value, nothing changes
            // either.
            if (ChartDesigner.SelectedPlot.Encodings.Values.Count > 1)
            {
                if (emptyDetail != null)
                {
                    ChartDesigner.RemoveDetailFromPlot(emptyDetail);
                    ChartDesigner.AddColorValueToPlot((ExpressionInfo)"VALUESNAME");
                }
                else if (needNewValue)
                {
                    ChartDesigner.AddColorValueToPlot((ExpressionInfo)"VALUESNAME");
                }
            }
        }

        private void RefreshUIControls()
        {
            // Controls.Clear below only detaches controls and does not dispose them, so the
            // previous editors are disposed first.
            _dateFieldEditor?.Dispose();
            _categoryEditor?.Dispose();
            _detailsEditor?.Dispose();
            // The control set is swapped inside this transaction scope. DoLayout runs only after
            // the scope ends, on the final set of controls.
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                var type = ChartDesigner.SelectedPlot.Component.PlotChartType;
                _dateFieldEditor = GetValuesEditor(type);
                _categoryEditor = GetCategoriesEditor(type);
                _detailsEditor = GetDetailsEditor(type);
                // For Gage, GetCategoriesEditor and GetDetailsEditor already return null, so only
                // the values, pointer and gauge label editors are added.
                if (type == PlotChartType.Gage)
                {
                    _label.Text = DvChartSmartPanel.GaugeRanges;
                    _pointerEditor = new ChartWizardPointerEditor(ServiceProvider, _context.ChartDesigner);
                    _gaugeLabeleEditor = new ChartWizardGaugeLabelEditor(ServiceProvider, _context.ChartDesigner);
                    Controls.Add(_label);
                    Controls.Add(_dateFieldEditor);
                    Controls.Add(_pointerEditor);
                    Controls.Add(_gaugeLabeleEditor);
                }
                else
                {
                    _label.Text = DvChartSmartPanel.ChartWizardDataValuesGroupLabel;
                    Controls.Add(_label);
                    Controls.Add(_dateFieldEditor);
                    Controls.Add(_categoryEditor);
                    Controls.Add(_detailsEditor);
                }
            }
            // Clears the cache so that DoLayout recomputes positions for the new editors.
            _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Pie-like, scatter, bubble and gauge types get no categories editor. Every other type
        /// gets ChartWizardCategoryEditor.
        /// </summary>
        private DesignerActionContainer GetCategoriesEditor(PlotChartType type)
        {
            switch (type)
            {
                case PlotChartType.Pie:
                case PlotChartType.Doughnut:
                case PlotChartType.Sunburst:
                case PlotChartType.Scatter:
                case PlotChartType.Bubble:
                case PlotChartType.HorizontalBubble:
                case PlotChartType.HorizontalScatter:
                case PlotChartType.Gage:
                    return null;
                default:
                    return new ChartWizardCategoryEditor(ServiceProvider, _context.ChartDesigner);
            }
        }

        /// <summary>
        /// Financial types and gauges get no details editor. Line, area and bar types get the group
        /// variant, and pie-like types get the pie variant. The heading text comes from
        /// GetDetailsEditorLabel.
        /// </summary>
        private DesignerActionContainer GetDetailsEditor(PlotChartType type)
        {
            switch (type)
            {
                case PlotChartType.CandleStick:
                case PlotChartType.HiLoClose:
                case PlotChartType.HighLowOpenClose:
                case PlotChartType.Gage:
                    return null;
                case PlotChartType.Line:
                case PlotChartType.Area:
                case PlotChartType.Bar:
                case PlotChartType.StackedArea:
                case PlotChartType.StackedBar:
                    return new ChartWizardSubcategoryWithGroupEditor(ServiceProvider, ChartDesigner, GetDetailsEditorLabel(type));
                case PlotChartType.Pie:
                case PlotChartType.Doughnut:
                case PlotChartType.Sunburst:
                    return new ChartWizardSubcategoryPieEditor(ServiceProvider, ChartDesigner, GetDetailsEditorLabel(type));
                default:
                    return new ChartWizardSubcategoryEditor(ServiceProvider, ChartDesigner, GetDetailsEditorLabel(type));
            }
        }

        /// <summary>
        /// Example: Line maps to the subcategories heading. Pie, which has no categories editor,
        /// falls to the default and gets the categories heading.
        /// </summary>
        private string GetDetailsEditorLabel(PlotChartType type)
        {
            switch (type)
            {
                case PlotChartType.Line:
                case PlotChartType.Area:
                case PlotChartType.SymmetricBar:
                case PlotChartType.Bar:
                case PlotChartType.Range:
                case PlotChartType.StackedArea:
                case PlotChartType.StackedBar:
                case PlotChartType.HorizontalBar:
                case PlotChartType.HorizontalStackedBar:
                case PlotChartType.Funnel:
                case PlotChartType.FunnelSquare:
                case PlotChartType.FunnelFlipped:
                    return DvChartSmartPanel.ChartWizardDataSubcategoriesGroupLabel;
                default:
                    return DvChartSmartPanel.ChartWizardDataCategoriesGroupLabel;
            }
        }

        /// <summary>
        /// The default branch means every chart type gets some values editor.
        /// </summary>
        private DesignerActionContainer GetValuesEditor(PlotChartType type)
        {
            switch (type)
            {
                case PlotChartType.Scatter:
                case PlotChartType.HorizontalScatter:
                    return new ChartWizardDataFieldScatterEditor(ServiceProvider, ChartDesigner);
                case PlotChartType.Bubble:
                case PlotChartType.HorizontalBubble:
                    return new ChartWizardDataFieldBubbleEditor(ServiceProvider, ChartDesigner);
                case PlotChartType.Range:
                    return new ChartWizardDataFieldRangeEditor(ServiceProvider, ChartDesigner);
                case PlotChartType.Funnel:
                case PlotChartType.FunnelSquare:
                case PlotChartType.FunnelFlipped:
                    return new ChartWizardRangeDataFieldGeneralEditor(ServiceProvider, ChartDesigner);
                case PlotChartType.HiLoClose:
                    return new ChartWizardDataFieldHLCEditor(ServiceProvider, ChartDesigner);
                case PlotChartType.CandleStick:
                case PlotChartType.HighLowOpenClose:
                    return new ChartWizardDataFieldCandleStickEditor(ServiceProvider, ChartDesigner);
                default:
                    return new ChartWizardDataFieldGeneralEditor(ServiceProvider, ChartDesigner);
            }

        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Returns early when layout runs before the constructor has assigned _label.
            if (_label == null)
                return;
            _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Places the label, values, category, details, pointer and gauge label editors top to bottom
        /// with a 6 pixel gap and returns the stacked size. The result is cached until a caller clears _cachedSize.
        /// </summary>
        private Size DoLayout()
        {
            // Returns the cached size, or Size.Empty before the first rebuild.
            if (_cachedSize != Size.Empty || _dateFieldEditor == null)
                return _cachedSize;
            using (new SuspendLayoutTransaction(this, true))
            {
                int top = _label.Bottom + 6;
                // Height 0 is passed, and Bottom is read back right after. The stacking therefore
                // depends on the height each editor ends up with after SetBounds.
                _dateFieldEditor.SetBounds(0, top, ClientSize.Width, 0);
                top = _dateFieldEditor?.Bottom ?? 0;
                if (_categoryEditor != null)
                {
                    _categoryEditor.SetBounds(0, (_dateFieldEditor?.Bottom ?? 0) + 6, ClientSize.Width, 0);
                    top = _categoryEditor?.Bottom ?? 0;
                }
                if (_detailsEditor != null)
                {
                    // Placed 6 pixels below whichever of the values and categories editors ends
                    // lower.
                    _detailsEditor.SetBounds(0, Math.Max(_dateFieldEditor?.Bottom ?? 0, _categoryEditor?.Bottom ?? 0) + 6, ClientSize.Width, 0);
                    top = _detailsEditor?.Bottom ?? 0;
                }
                // After a switch away from Gage, the pointer and gauge label editors are still
                // referenced but were removed by Controls.Clear. The Parent test skips them in
                // that case.
                if (_pointerEditor != null && _pointerEditor.Parent == this)
                {
                    _pointerEditor.SetBounds(0, top + 6, ClientSize.Width, 0);
                    top = _pointerEditor.Bottom;
                }
                if (_gaugeLabeleEditor != null && _gaugeLabeleEditor.Parent == this)
                {
                    _gaugeLabeleEditor.SetBounds(0, top + 6, ClientSize.Width, 0);
                    top = _gaugeLabeleEditor.Bottom;
                }
                // Example: label bottom 20 and editor heights 100, 50 and 40. The values editor
                // spans 26 to 126, categories 132 to 182, and details 188 to 228, giving
                // Size(width, 228).
                _cachedSize = new Size(ClientSize.Width, top);
            }
            return _cachedSize;
        }

        public override Guid UserContext
        {
            get
            {
                return Win.Internal.UserContext.ChartWizardDataFieldsContext;
            }
        }

        protected override void Dispose(bool disposing)
        {
            _dateFieldEditor?.Dispose();
            _categoryEditor?.Dispose();
            _detailsEditor?.Dispose();
            // Nulling the fields lets a later call to this method or to RefreshUIControls skip
            // editors that are already disposed.
            _dateFieldEditor = null;
            _categoryEditor = null;
            _detailsEditor = null;
            base.Dispose(disposing);
        }
    }
}
