/*
 * Edits the name and value of whichever mail-merge field is selected in an owning
 * MailMergeFieldsListPage. The page listens to the owner's ItemChanged event. On each change it
 * rebinds two TypedValueEditors to the selected field's Name and Value. When nothing is selected,
 * it disables itself and points both editors at its own ActiveFieldName. Name edits are checked on
 * Validating against a reserved name and against the owner's entries, and the result is reported
 * through the IUserMessageProvider taken from the service provider. Layout stacks the heading,
 * name editor and value editor, then caches the resulting size until the next OnLayout.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    internal sealed class MailMergeFieldPropertiesPage : DesignerActionPage, ILayoutElement
    {
        /// <summary>
        /// Supplies the selected field through SelectedProperty and the collection used for
        /// duplicate-name checks through GetEntries.
        /// </summary>
        private readonly MailMergeFieldsListPage _owner;
        private TypedValueEditor _nameEditor;
        private TypedValueEditor _valueEditor;
        private ChildPanelHeadingLabel _headingLabel;
        /// <summary>
        /// Set at the end of InitializeComponents; DoLayout returns without placing controls until
        /// it is true.
        /// </summary>
        private bool _isInitialized;
        private DesignMailMergeField _activeField;
        /// <summary>
        /// Size.Empty marks the layout as stale. OnLayout resets the cache, and DoLayout recomputes
        /// only while it is empty.
        /// </summary>
        private System.Drawing.Size _cachedLayoutSize = System.Drawing.Size.Empty;
        private readonly IUserMessageProvider _userMessageProvider;

        public MailMergeFieldPropertiesPage(System.IServiceProvider serviceProvider, MailMergeFieldsListPage owner)
            : base(serviceProvider, String.Empty)
        {
            
            _owner = owner;
            // The owner raises ItemChanged from BindListBox at the end of its own constructor,
            // after this page is created, so the first UpdateUI call comes from that binding.
            _owner.ItemChanged += OnOwnerSelectedItemChanged;
            // CustomPropertyNameValid calls SetMessage on this provider every time a name is
            // validated.
            _userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
            InitializeComponents();
        }

        private void OnOwnerSelectedItemChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void InitializeComponents()
        {
            Controls.Clear();
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            // Both editors start bound to fresh CustomPropertyWrapper instances. UpdateUI or
            // ClearControls later replace these bindings with ComponentProperty objects.
            _nameEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                FormattedTextSmartPanel.MailMergeField, new CustomPropertyWrapper(), "Name");
            _valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                ChartDataSmartPanel.Value, new CustomPropertyWrapper(), "Value");
            using (new SuspendLayoutTransaction(this))
            {
                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = FormattedTextSmartPanel.MailMergeFieldSmartPanelTitle;
                Controls.Add(_headingLabel);

                // Only the name editor is validated; value edits are not checked here.
                _nameEditor.Validating += OnNameValidating;
                Controls.Add(_nameEditor);

                Controls.Add(_valueEditor);
            }

            _isInitialized = true;
        }

        /// <summary>
        /// Returns false for the reserved name "html" in any letter case, for example "HTML", or
        /// for a name the owner's collection reports as existing. The finally block runs on every
        /// return path, so a message is always sent. A rejected name sends an error with formatted
        /// text; an accepted name sends MessageKind.None with an empty message.
        /// </summary>
        private bool CustomPropertyNameValid
        {
            get
            {
                MessageKind kind = MessageKind.None;
                string message = string.Empty;
                var fieldName = _nameEditor.Value.ToString();
                
                try
                {
                    if (string.Compare(fieldName,"html",StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        kind = MessageKind.Error;
                        message = string.Format(CommonResources.ErrorReservedMailMergeFieldName, fieldName);
                        return false;
                    }

                    // The entries are cast back to DesignMailMergeFields so that NameExist can be
                    // called on them.
                    var collection = _owner.GetEntries() as  DesignMailMergeFields;
                    if (collection.NameExist(fieldName))
                    {
                        kind = MessageKind.Error;
                        message = string.Format(CommonResources.ErrorDuplicateMailMergeName, fieldName);
                        return false;
                    }

                    return true;
                }
                finally
                {
                    var userMessage = new UserMessage(kind, message, _nameEditor, true);
                    _userMessageProvider.SetMessage(userMessage);
                }
            }
        }

        private void OnNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Setting Cancel on a WinForms Validating event keeps focus in the name editor while
            // the name is rejected.
            e.Cancel = !CustomPropertyNameValid;
        }

        private void UpdateUI()
        {
            // SelectedProperty falls back to the first field when the list has no selection, so
            // this is null only when there are no fields.
            _activeField = _owner.SelectedProperty;
            if (_activeField == null)
            {
                ClearControls();
                Enabled = false;
                return;
            }
            Enabled = true;
            // ResumeLayout(false) rebinds both editors without forcing an immediate layout pass.
            SuspendLayout();
            _nameEditor.ComponentProperty = ComponentProperty.Create(_activeField, "Name");
            _valueEditor.ComponentProperty = ComponentProperty.Create(_activeField, "Value");
            ResumeLayout(false);
        }

        /// <summary>
        /// Serves as the binding target in ClearControls and yields an empty string when no field
        /// is active.
        /// </summary>
        public string ActiveFieldName
        {
            get
            {
                if(_activeField != null)
                    return _activeField.Name;
                return string.Empty;
            }
        }

        private void ClearControls()
        {
            SuspendLayout();
            // Both editors are bound to ActiveFieldName, so neither one keeps showing the previous
            // field's data.
            _nameEditor.ComponentProperty = ComponentProperty.Create(this, nameof(ActiveFieldName));
            _valueEditor.ComponentProperty = ComponentProperty.Create(this, nameof(ActiveFieldName));
            // Unlike UpdateUI, this parameterless ResumeLayout performs any pending layout.
            ResumeLayout();
        }

        /// <summary>
        /// Update the layout of the object contained by this panel.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Clearing the cache makes DoLayout recompute positions on every layout event.
            _cachedLayoutSize = System.Drawing.Size.Empty;
            DoLayout();
        }

        private System.Drawing.Size DoLayout()
        {
            // Returns Size.Empty before initialization. Once a size is cached, it returns that
            // size without moving controls, so GetDesiredSize is cheap between layouts.
            if (!_isInitialized || !_cachedLayoutSize.IsEmpty)
                return _cachedLayoutSize;

            using (new SuspendLayoutTransaction(this, true))
            {
                //Name
                var gap = LayoutUtils.GetGap(ControlRendering, _headingLabel, _nameEditor);
                // Each editor goes below the previous control's Bottom plus a rendering-dependent
                // gap. For example, a heading Bottom of 20 and a gap of 6 give the name editor y =
                // 26. Height is not included in BoundsSpecified, so each editor keeps its own
                // height.
                var y = _headingLabel.Bottom + gap;
                var indention = LayoutUtils.GetIndention(ControlRendering, _nameEditor);
                var width = ClientSize.Width - indention;
                _nameEditor.SetBounds(indention, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                //Value
                gap = LayoutUtils.GetGap(ControlRendering, _nameEditor, _valueEditor);
                y = _nameEditor.Bottom + gap;
                indention = LayoutUtils.GetIndention(ControlRendering, _valueEditor);
                // The width is the client width minus the indent. For example, a client width of
                // 300 and an indent of 10 make the editor 290 wide.
                width = ClientSize.Width - indention;
                _valueEditor.SetBounds(indention, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                // The height reported is the value editor's bottom.
                _cachedLayoutSize = new System.Drawing.Size(Width, _valueEditor.Bottom);
            }

            return _cachedLayoutSize;
        }
        
        /// <summary>
        /// Ignores availableSize and returns the cached size, or lays out once if the cache is
        /// empty.
        /// </summary>
        public System.Drawing.Size GetDesiredSize(System.Drawing.Size availableSize)
        {
            return DoLayout();
        }

    }
}
