/*
 * Edits the Text expression of the selected plot's first custom label, under a group heading. If
 * the plot has no custom label, one named "Label" is added through the designer first. The panel
 * subscribes to IsActiveChanged on its parent DesignerActionPage so it can rebuild the editor when
 * the page becomes active. It unsubscribes when its handle is destroyed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardGaugeLabelEditor : ChartWizardFieldEditorBase
    {
        private bool _subscribedOnIsActive;
        private CustomLabelDesigner _gaugeLabel;

        protected ControlGroupHeadingLabel _label;
        protected TypedValueEditor _fieldValue;

        public ChartWizardGaugeLabelEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner)
        {
            // The null-conditionals make _gaugeLabel null, rather than throwing, when there is no
            // designer or selected plot.
            _gaugeLabel = ChartDesigner?.SelectedPlot?.Config.CustomLabels.FirstOrDefault();
            _label = new ControlGroupHeadingLabel(ServiceProvider) { Text = DvChartSmartPanel.GaugeLabelLabel };
            if (_gaugeLabel == null)
            {
                ChartDesigner.AddCustomLabelToPlot("Label");

                // Re-reads the label list after the designer adds the label.
                _gaugeLabel = ChartDesigner?.SelectedPlot?.Config.CustomLabels.FirstOrDefault();
            }
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.AccessibleName = "LabelPanel";
            _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ExpressionLabel,
                _gaugeLabel,
                "Text");

            _fieldValue.AccessibleName = "FieldValuePanel";

            RebuildLayout();
        }
        private void UnsubscribeOnIsActive()
        {
            // Only detaches when the current parent is a page, and clears the flag so a later
            // subscribe can attach again.
            if (_subscribedOnIsActive && Parent is DesignerActionPage page)
            {
                page.IsActiveChanged -= AsDesignerActionPage_IsActiveChanged;
                _subscribedOnIsActive = false;
            }
        }
        private void SubscribeOnIsActive()
        {
            // Detaching first keeps the handler from being attached twice when the parent-changed
            // event fires more than once.
            UnsubscribeOnIsActive();
            if (!_subscribedOnIsActive && Parent is DesignerActionPage page)
            {
                page.IsActiveChanged += AsDesignerActionPage_IsActiveChanged;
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
        protected virtual void ArrangeItems()
        {
            if (_fieldValue != null)
            {
                // The heading and the editor share the same left indent.
                var indent = ControlRendering.GetIndention(_label);
                _label.Top = 0;
                _label.Width = Width;
                _label.Left = indent;

                _fieldValue.Top = _label.Bottom;
                // For example, Width 400 and indent 20 give an editor width of 190, about half the
                // panel.
                _fieldValue.Width = Width / 2 - indent / 2;
                _fieldValue.Left = indent;

                // The panel grows to end just below the editor.
                Height = _fieldValue.Bottom;
            }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
        private void AsDesignerActionPage_IsActiveChanged(object sender, EventArgs e)
        {
            // Nothing happens while the page is inactive.
            if (Parent is DesignerActionPage page && !page.IsActive)
                return;

            // The editor is rebuilt only when no label was found.
            if (_gaugeLabel != null)
                return;

            RecreateFieldValue();
            RebuildLayout();
        }
        private void RecreateFieldValue()
        {
                _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.ExpressionLabel, _gaugeLabel, "Text");
        }
        private void RebuildLayout()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                // Clearing and re-adding puts the current _fieldValue instance on the panel in
                // place of the old one. Positions are set later by ArrangeItems on resize.
                Controls.Clear();
                Controls.Add(_label);
                Controls.Add(_fieldValue);
            }
        }
    }
}
