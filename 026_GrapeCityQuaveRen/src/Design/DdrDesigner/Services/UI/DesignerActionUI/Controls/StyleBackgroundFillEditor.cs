/*
 * Edits a style's fill: background color, gradient type and gradient end color, each a
 * TypedValueEditor bound directly to a StyleDesigner property. Their shared handler writes nothing
 * itself. It only tells IComponentChangeService that the owner changed, and only after the first
 * build and when _handleComponentChanged is set.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    class StyleBackgroundFillEditor : DesignerActionContainer
    {
        private ControlGroupHeadingLabel _fillLabel;
        private TypedValueEditor _fillColor;
        private TypedValueEditor _fillGradient;
        private TypedValueEditor _fillGradientEndColor;
        private readonly IServiceProvider _serviceProvider;
        private StyleDesigner _styleDesigner;
        private readonly ReportItem _owner;
        private bool _isInitialized;
        private readonly bool _handleComponentChanged;

        /// <summary>
        /// Delegates with handleComponentChanged set to true, so every edit is reported.
        /// </summary>
        public StyleBackgroundFillEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
            : this(serviceProvider, styleDesigner, owner, true)
        {
        }

        public StyleBackgroundFillEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged)
            : base(serviceProvider)
        {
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

        /// <summary>
        /// Recreates the three editors on each call, so RebindStyle binds fresh ones to the new
        /// style; _isInitialized is only ever set to true here and never cleared.
        /// </summary>
        private void InitializeComponent()
        {
            _fillLabel = new ControlGroupHeadingLabel(_serviceProvider);
            _fillColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, ChartDataSmartPanel.BackgroundFillLabel,
                                      _styleDesigner, "BackgroundColor");
            _fillGradient = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundFillGradientLabel,
                                      _styleDesigner, "BackgroundGradientType");
            _fillGradientEndColor = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.BackgroundFillGradientEndColorLabel,
                                      _styleDesigner, "BackgroundGradientEndColor");

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                _fillLabel.Dock = DockStyle.Top;
                _fillLabel.Text = CommonSmartPanel.BackgroundFillColorCaption;
                _fillColor.ValueChanged += OnExpressionEditorChangedCallback;
                _fillColor.Indentions = 1;
                _fillGradient.ValueChanged += OnExpressionEditorChangedCallback;
                _fillGradient.Indentions = 1;
                _fillGradientEndColor.ValueChanged += OnExpressionEditorChangedCallback;
                _fillGradientEndColor.Indentions = 1;
                Controls.Add(_fillLabel);
                Controls.Add(_fillColor);
                Controls.Add(_fillGradient);
                Controls.Add(_fillGradientEndColor);
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Returns silently if the owner is unsited or lacks the change service; the member, old
        /// value and new value are all passed as null.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner != null && _owner.Site != null)
            {
                var service = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
                if (service == null)
                {
                    return;
                }
                service.OnComponentChanged(_owner, null, null, null);
            }
        }

        public void RebindStyle(StyleDesigner styleDesigner)
        {
            _styleDesigner = styleDesigner;
            InitializeComponent();
        }

        /// <summary>
        /// Ignored until the first build finishes, and always ignored when the editor was created
        /// with handleComponentChanged false.
        /// </summary>
        private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
        {
            if (!_isInitialized)
            {
                return;
            }
            if (!_handleComponentChanged)
            {
                return;
            }
            RaiseComponentChanged();
        }
    }
}
