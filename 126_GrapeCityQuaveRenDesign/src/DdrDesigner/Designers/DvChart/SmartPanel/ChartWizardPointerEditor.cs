/*
 * Shows a smart-panel section for a gauge chart's pointer: a heading label above a typed value
 * editor bound to the End property of the selected plot's first pointer. If the plot has no
 * pointer, a default one is created. The constructor resolves the pointer before
 * InitializeComponent builds the editor, and RebuildLayout replaces the panel's controls with the
 * label and the editor. When the panel gets a parent, it attaches to that DesignerActionPage's
 * IsActiveChanged event, and it detaches when its handle is destroyed. Resizes reposition both
 * controls and fit the panel height to them.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using GrapeCity.QuaveRen.Design.Controls;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
    using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
    using GrapeCity.QuaveRen.Design.Resources;

    internal class ChartWizardPointerEditor : ChartWizardFieldEditorBase
    {
        /// <summary>
        /// True while AsDesignerActionPage_IsActiveChanged is attached to the parent page; it
        /// prevents attaching twice or detaching a handler that was never attached.
        /// </summary>
        private bool _subscribedOnIsActive;
        /// <summary>
        /// The pointer whose End value is edited, taken from the first entry of the selected plot's
        /// pointer list.
        /// </summary>
        private PointerDesigner _pointer;
        protected ControlGroupHeadingLabel _label;
        protected TypedValueEditor _fieldValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartWizardPointerEditor"/> class.
        /// </summary>
        /// <param name="provider">Service provider.</param>
        /// <param name="chartDesigner">D4V Designer.</param>
        public ChartWizardPointerEditor(IServiceProvider provider, DvChartDesigner chartDesigner)
            : base(provider, chartDesigner)
        {
            _pointer = this.ChartDesigner?.SelectedPlot?.Config.Pointers.FirstOrDefault();
            _label = new ControlGroupHeadingLabel(this.ServiceProvider) { Text = DvChartSmartPanel.GaugePointerLabel };

            // A gauge without a pointer gets a default one.
            if (this._pointer == null)
            {
                this.ChartDesigner.AddPointerToPlot("0");
            }

            // Read again so _pointer refers to the pointer just added instead of staying null.
            this._pointer = this.ChartDesigner?.SelectedPlot?.Config.Pointers.FirstOrDefault();

            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.AccessibleName = "PointerPanel";

            _fieldValue = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ExpressionLabel, _pointer, "End") { AccessibleName = "FieldValuePanel" };

            this.RebuildLayout();
        }

        private void UnsubscribeOnIsActive()
        {
            if (!_subscribedOnIsActive)
            {
                return;
            }

            // Detaches only when the current parent is a DesignerActionPage; otherwise the flag is
            // left unchanged.
            if (this.Parent is DesignerActionPage page)
            {
                page.IsActiveChanged -= this.AsDesignerActionPage_IsActiveChanged;
                _subscribedOnIsActive = false;
            }
        }

        private void SubscribeOnIsActive()
        {
            // Detaching first keeps a single subscription even if OnParentChanged fires repeatedly
            // for the same page.
            this.UnsubscribeOnIsActive();

            if (this.Parent is DesignerActionPage page && !_subscribedOnIsActive)
            {
                page.IsActiveChanged += this.AsDesignerActionPage_IsActiveChanged;
                _subscribedOnIsActive = true;
            }
        }

        /// <inheritdoc />
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            this.SubscribeOnIsActive();
        }

        /// <inheritdoc />
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            this.UnsubscribeOnIsActive();
        }

        /// <summary>
        /// Arranges GaugePointer panel controls relative to each other.
        /// </summary>
        protected virtual void ArrangeItems()
        {
            if (_fieldValue == null)
            {
                return;
            }

            // The label's indent is also the left margin of both controls, so they line up.
            int marginCol = LayoutUtils.GetIndention(this.ControlRendering, _label);
            _label.Top = 0;
            _label.Width = this.Width;
            _label.Left = marginCol;
            _fieldValue.Top = _label.Bottom;

            // The editor takes half the panel width less half the indent; for example, Width 300
            // and indent 20 give 150 - 10 = 140.
            _fieldValue.Width = (this.Width / 2) - (marginCol / 2);
            _fieldValue.Left = marginCol;

            // The panel height follows its content. Setting it raises OnResize again, but that
            // pass computes the same values, so the cycle stops.
            this.Height = _fieldValue.Bottom;
        }

        /// <inheritdoc />
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.ArrangeItems();
        }

        private void AsDesignerActionPage_IsActiveChanged(object sender, EventArgs e)
        {
            // Deactivation is ignored; processing continues only on activation or when the parent
            // is not a page.
            if (this.Parent is DesignerActionPage page && !page.IsActive)
            {
                return;
            }

            // If a pointer is already held, the existing editor stays, so the editor is rebuilt
            // only while _pointer is null.
            if (_pointer != null)
            {
                return;
            }

            this.RecreateFieldValue();

            this.RebuildLayout();
        }

        private void RecreateFieldValue()
        {
            _fieldValue = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ExpressionLabel, this._pointer, "End");
        }

        private void RebuildLayout()
        {
            using (new SuspendLayoutTransaction(this, true))
            {
                // Clearing and re-adding leaves exactly the label and the current _fieldValue in
                // the panel, dropping any earlier editor instance.
                this.Controls.Clear();
                this.Controls.Add(_label);
                this.Controls.Add(_fieldValue);
            }
        }
    }
}
