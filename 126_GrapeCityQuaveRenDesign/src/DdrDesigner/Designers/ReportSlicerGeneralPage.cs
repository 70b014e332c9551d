/*
 * Builds a scrolling property page for a report slicer, with a heading, a name editor and a
 * multi-value checkbox stacked vertically. SetSlicer binds the two editors to the given slicer's
 * Name and MultiValue properties. When given null, it disables the editors and binds them to a
 * fresh empty parameter. Name edits are checked on the editor's Validating event. An invalid or
 * duplicate name cancels validation, posts an error through the user message provider, and passes
 * false to the EnableDisable callback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    class ReportSlicerGeneralPage : ReportPageBase
    {
        private ChildPanelHeadingLabel _headingLabel;
        private TypedValueEditor _typedValueName;
        private TypedValueEditor _typedValueMultiValue;
        private bool _isInitialized;
        private DesignReportSlicer _activeReportParameter;

        private Size _cachedLayoutSize = System.Drawing.Size.Empty;

        private readonly IUserMessageProvider _userMessageProvider;

        public ReportSlicerGeneralPage(ReportDesigner reportDesigner)
            : base(reportDesigner, false)
        {
            // The `as` cast leaves this null when the service is absent, and OnNameChanged then
            // skips posting messages.
            _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
            InitializeComponent();
        }

        private Control _layout;

        private void InitializeComponent()
        {
            this.AutoScroll = true;
            this.Controls.Clear();

            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _typedValueName = Editor(new DesignReportParameter(), "Name", CommonSmartPanel.Name);
            _typedValueMultiValue = CheckBox(new DesignReportParameter(), "MultiValue", CommonSmartPanel.Multivalue);

            var layoutControls = new Control[]
                    {
                        _headingLabel, 
                        _typedValueName, 
                        _typedValueMultiValue, 
                    };

            _layout = Stack(layoutControls);

            using (new SuspendLayoutTransaction(this))
            {
                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = CommonSmartPanel.General;

                _typedValueName.EditControl.Control.Validating += OnNameChanged;

                Controls.Add(_layout);

                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Tabs are re-enabled first, so an unchanged or accepted name lifts an earlier lock. An
        /// unchanged name returns before any message is posted.
        /// </summary>
        private void OnNameChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SetStateOfNonactiveTabs(true);
            MessageKind messageKind = MessageKind.None;
            var message = string.Empty;
            var newValue = _typedValueName.Value.ToString();
            var slicerDesigner = (DesignReportSlicer)_typedValueName.ComponentProperty.Component;
            if (slicerDesigner != null && newValue == slicerDesigner.Component.Name)
                return;
            var validationResult = slicerDesigner.ValidateName(newValue);
            if (validationResult == NameValidationResult.Invalid)
            {
                SetStateOfNonactiveTabs(false);
                messageKind = MessageKind.Error;
                message = CommonSmartPanel.InvalidReportSlicerNameMessage;
                e.Cancel = true;
            }
            else if (validationResult == NameValidationResult.NonUniq)
            {
                SetStateOfNonactiveTabs(false);
                messageKind = MessageKind.Error;
                message = CommonSmartPanel.NonUniqueReportSlicerNameMessage;
                e.Cancel = true;
            }
            // For an accepted name, a message of kind None with empty text is still posted, which
            // replaces any earlier error shown for this editor.
            if (_userMessageProvider == null)
                return;
            var messages = new UserMessage(messageKind, message, _typedValueName);
            _userMessageProvider.SetMessage(messages);
        }

        /// <summary>
        /// Receives true on every name validation and slicer change, and false when a name is
        /// rejected.
        /// </summary>
        public Action<bool> EnableDisable;

        private void SetStateOfNonactiveTabs(bool b)
        {
            EnableDisable?.Invoke(b);
        }

        private static bool IsValidName(string name)
        {
            return Win.Internal.IdentifierUtils.IsValidCLRIdentifier(name);
        }

        public void SetSlicer(DesignReportSlicer designSlicer)
        {
            _activeReportParameter = designSlicer;
            SetStateOfNonactiveTabs(true);
            if (_activeReportParameter == null) {
                SetEnabledState(false);
                ClearControls();
                return;
            }
            SetEnabledState(true);
            // Rebinding happens with layout suspended, and ResumeLayout(false) does not force an
            // immediate layout pass.
            SuspendLayout();
            _typedValueName.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "Name");
            _typedValueMultiValue.ComponentProperty = ComponentProperty.Create(_activeReportParameter, "MultiValue");
            ResumeLayout(false);
        }

        private void SetEnabledState(bool enabled)
        {
            _typedValueName.Enabled = enabled;
            _typedValueMultiValue.Enabled = enabled;
        }

        void ClearControls()
        {
            SuspendLayout();
            // A new parameter makes the editors show default values instead of the previous
            // slicer's values.
            DesignReportParameter emptyParameter = new DesignReportParameter();
            _typedValueName.ComponentProperty = ComponentProperty.Create(emptyParameter, "Name");
            _typedValueMultiValue.ComponentProperty = ComponentProperty.Create(emptyParameter, "MultiValue");
            ResumeLayout(false);
        }
    }
}
