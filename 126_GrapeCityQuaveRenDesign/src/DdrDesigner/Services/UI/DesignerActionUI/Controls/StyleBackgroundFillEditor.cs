/*
 * Builds a smart-panel section that edits a style's background fill: a heading, a color editor,
 * and editors for gradient type and end color. The gradient editors are created only when the
 * style exposes those properties, and are added to the panel only when showGradient is set. Every
 * editor's ValueChanged goes to one callback, which reports a change on the owning report item
 * through IComponentChangeService. RebindStyle points the section at another style and rebuilds
 * its child controls.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Controls.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.ReportItemSmartPanel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class StyleBackgroundFillEditor : DesignerActionContainer
    {
        private ControlGroupHeadingLabel _fillLabel;
        private TypedValueEditor _fillColor;
        private TypedValueEditor _fillGradient;
        private TypedValueEditor _fillGradientEndColor;

        private readonly IServiceProvider _serviceProvider;
        private StyleDesigner _styleDesigner;
        private readonly ReportItem _owner;

        /// <summary>
        /// Set at the end of the first InitializeComponent run and never cleared, so later rebuilds
        /// do not reset it.
        /// </summary>
        private bool _isInitialized = false;
        private readonly bool _handleComponentChanged;
        private readonly bool _showGradient;

        /// <summary>
        /// Enables both change notification and the gradient editors.
        /// </summary>
        public StyleBackgroundFillEditor(
            IServiceProvider serviceProvider,
            StyleDesigner styleDesigner,
            ReportItem owner)
            : this(serviceProvider, styleDesigner, owner, true, true)
        {
        }

        public StyleBackgroundFillEditor(
            IServiceProvider serviceProvider,
            StyleDesigner styleDesigner,
            ReportItem owner,
            bool handleComponentChanged,
            bool showGradient)
            :base(serviceProvider)
        {
            _showGradient = showGradient;
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            if (styleDesigner == null)
            {
                throw new ArgumentNullException("style");
            }

            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _serviceProvider = serviceProvider;

            _styleDesigner = styleDesigner;
            _owner = owner;
            _handleComponentChanged = handleComponentChanged;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _fillLabel = new ControlGroupHeadingLabel(_serviceProvider);
            _fillColor = new TypedValueEditor(_serviceProvider, ReportItemSmartPanel.LayoutStyle.LabelAbove, ChartDataSmartPanel.BackgroundFillLabel, _styleDesigner, "BackgroundColor");

            _fillGradient = null;
            _fillGradientEndColor = null;
            var gradientBackground = _styleDesigner.GetProperties().Find("BackgroundGradientType", true);
            if (gradientBackground != null)
            {
                _fillGradient = new TypedValueEditor(_serviceProvider, ReportItemSmartPanel.LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundFillGradientLabel, _styleDesigner, "BackgroundGradientType");
            }

            var gradientEndColor = _styleDesigner.GetProperties().Find("BackgroundGradientEndColor", true);
            if (gradientEndColor != null)
            {
                _fillGradientEndColor = new TypedValueEditor(_serviceProvider, ReportItemSmartPanel.LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundFillGradientEndColorLabel, _styleDesigner, "BackgroundGradientEndColor");
            }

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                _fillLabel.Dock = DockStyle.Top;
                _fillLabel.Text = CommonSmartPanel.BackgroundFillColorCaption;

                _fillColor.ValueChanged += OnExpressionEditorChangedCallback;
                _fillColor.Indentions = 1;

                if (_fillGradient != null)
                {
                    _fillGradient.ValueChanged += OnExpressionEditorChangedCallback;
                    _fillGradient.Indentions = 1;
                }

                if (_fillGradientEndColor != null)
                {
                    _fillGradientEndColor.ValueChanged += OnExpressionEditorChangedCallback;
                    _fillGradientEndColor.Indentions = 1;
                }

                Controls.Add(_fillLabel);
                Controls.Add(_fillColor);
                if (_showGradient)
                {
                    Controls.Add(_fillGradient);
                    Controls.Add(_fillGradientEndColor);
                }

                _isInitialized = true;
            }
        }

        private void RaiseComponentChanged()
        {
            // With no site or no change service the notification is skipped; null member and
            // values report a change to the component as a whole.
            if (_owner?.Site?.GetService(typeof(IComponentChangeService)) is IComponentChangeService componentChangeService)
            {
                componentChangeService.OnComponentChanged(_owner, null, null, null);
            }
        }

        public void RebindStyle(StyleDesigner styleDesigner)
        {
            _styleDesigner = styleDesigner;
            // Rerunning setup clears Controls and creates new editors bound to the new style.
            InitializeComponent();
        }

        void OnExpressionEditorChangedCallback(object sender, EventArgs e)
        {
            // Drops changes raised before the first setup finishes, and all changes when
            // handleComponentChanged was false.
            if (!_isInitialized || !_handleComponentChanged)
            {
                return;
            }
            RaiseComponentChanged();
        }
        
    }
}
