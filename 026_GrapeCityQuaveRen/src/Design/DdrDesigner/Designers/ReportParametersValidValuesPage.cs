/*
 * Edits where a report parameter's valid values come from: a fixed list or a dataset query. The
 * page listens for selection changes on the parameter list page. It enables its editor only for a
 * selected parameter that is not read-only, then pushes the selection down into a nested editor.
 * That editor uses two radio buttons to pick between a non-queried values editor and a from-query
 * editor. Leaving a mode by hand erases that mode's stored values, but a switch caused by loading
 * a parameter does not. The from-query editor writes dataset, value field and label field choices
 * into the parameter's dataset reference, each inside a ComponentUpdate scope on the report's
 * ReportParameters property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using ARSR = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// Holds a heading plus the available-values editor and keeps no parameter state of its own;
    /// the list owner supplies the current selection.
    /// </summary>
    internal class ReportParametersValidValuesPage : ReportPageBase
    {
        ChildPanelHeadingLabel _headingLabel;
        AvailableValuesEditor _availableValuesEditor;
        /// <summary>
        /// Supplies the selected parameter and the selection-changed event, and is also passed to
        /// the nested editor as its owner page.
        /// </summary>
        readonly ReportParametersListPage _listOwner;

        public ReportParametersValidValuesPage(ReportParametersListPage listOwner, ReportDesigner reportDesigner)
            : base(reportDesigner)
        {
            _listOwner = listOwner;
            InitializeComponent();
        }

        /// <summary>
        /// Clears any existing controls, creates the heading and editor, and subscribes to
        /// selection changes. It then loads the current parameter once, so the editor matches the
        /// selection before any change event arrives.
        /// </summary>
        private void InitializeComponent()
        {
            Controls.Clear();
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _availableValuesEditor = new AvailableValuesEditor(_listOwner);

            using (new SuspendLayoutTransaction(this))
            {
                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = ARSR.CommonSmartPanel.AvailableValues;

                Controls.Add(_headingLabel);
                Controls.Add(_availableValuesEditor);
                _listOwner.SelectedReportParameterChanged += OnSelectedReportParameterChanged;
            }

            _availableValuesEditor.SetSelectedReportParameter();
        }

        /// <summary>
        /// Re-reads the selected parameter whenever the active state changes, before the base
        /// handling runs.
        /// </summary>
        protected override void OnIsActiveChanged()
        {
            _availableValuesEditor.SetSelectedReportParameter();
            base.OnIsActiveChanged();
        }

        private void OnSelectedReportParameterChanged(object sender, EventArgs e)
        {
            // The editor is disabled when nothing is selected or the parameter is read-only.
            // Enabled is set before reloading, so the enabled state and the content both follow
            // the new selection.
            _availableValuesEditor.Enabled = _listOwner.SelectedReportParameter != null && !_listOwner.SelectedReportParameter.IsReadonly;
            _availableValuesEditor.SetSelectedReportParameter();
        }

        /// <summary>
        /// Switches between the two value-source editors with a pair of radio buttons and stacks
        /// them under the buttons.
        /// </summary>
        private sealed class AvailableValuesEditor : DesignerActionContainer
        {
            RadioButtonEx _radiobuttonNonQueried;
            RadioButtonEx _radiobuttonFromQuery;
            NonQueriedValuesEditor _nonQueriedValuesValuesEditor;
            AvailableValuesFromQueryEditor _fromQueryValuesEditor;
            /// <summary>
            /// Stays false until every child exists, so layout events raised during construction
            /// make DoLayout return the current Size without touching unset fields.
            /// </summary>
            bool _isInitialized;

            private readonly ReportParametersPageBase _ownerPage;
            /// <summary>
            /// True only while SetSelectedReportParameter runs. Radio changes caused by loading a
            /// parameter then toggle visibility without clearing stored values.
            /// </summary>
            private bool _changingParameters;

            public AvailableValuesEditor(ReportParametersPageBase ownerPage)
                : base(ownerPage.ServiceProvider)
            {
                _ownerPage = ownerPage;
                InitializeComponent();
            }

            private void InitializeComponent()
            {
                _nonQueriedValuesValuesEditor = new NonQueriedValuesEditor(_ownerPage, NonQueriedValuesEditorMode.ValidValues);
                _fromQueryValuesEditor = new AvailableValuesFromQueryEditor(_ownerPage);

                using (new SuspendLayoutTransaction(this))
                {
                    _radiobuttonNonQueried = new RadioButtonEx(_ownerPage.ServiceProvider);
                    _radiobuttonNonQueried.Text = ARSR.CommonSmartPanel.NonQueried;
                    _radiobuttonNonQueried.Height = 32;
                    _radiobuttonNonQueried.Checked = true;
                    _radiobuttonNonQueried.CheckedChanged += OnUIControlChangedCallback;
                    _radiobuttonNonQueried.TabIndex = 1;
                    _radiobuttonNonQueried.Indentions = 1;

                    _radiobuttonFromQuery = new RadioButtonEx(_ownerPage.ServiceProvider);
                    _radiobuttonFromQuery.Text = ARSR.CommonSmartPanel.FromQuery;
                    _radiobuttonFromQuery.Height = 32;
                    _radiobuttonFromQuery.CheckedChanged += OnUIControlChangedCallback;
                    _radiobuttonFromQuery.TabIndex = 2;

                    _nonQueriedValuesValuesEditor.Visible = true;
                    _nonQueriedValuesValuesEditor.TabIndex = 3;

                    _fromQueryValuesEditor.Visible = false;
                    _fromQueryValuesEditor.TabIndex = 4;

                    Controls.Add(_radiobuttonNonQueried);
                    Controls.Add(_radiobuttonFromQuery);
                    Controls.Add(_nonQueriedValuesValuesEditor);
                    Controls.Add(_fromQueryValuesEditor);

                    _ownerPage.GetComponentsToDispose().Add(new StackLayoutManager(this, _ownerPage.ServiceProvider));
                }

                _isInitialized = true;
            }

            /// <summary>
            /// Shared CheckedChanged handler; each radio button fires both when it gains and when
            /// it loses the check. Example: the user moves from non-queried to from-query. The
            /// non-queried editor is hidden and its values are cleared, and the from-query editor
            /// becomes visible.
            /// </summary>
            private void OnUIControlChangedCallback(object sender, EventArgs e)
            {
                if (sender == _radiobuttonNonQueried)
                {
                    bool isChecked = _radiobuttonNonQueried.Checked;
                    _nonQueriedValuesValuesEditor.Visible = isChecked;
                    if(!isChecked && !_changingParameters)
                        _nonQueriedValuesValuesEditor.ClearParameterValues();
                }

                if (sender == _radiobuttonFromQuery)
                {
                    bool isChecked = _radiobuttonFromQuery.Checked;
                    _fromQueryValuesEditor.Visible = isChecked;
                    if (!isChecked && !_changingParameters)
                        _fromQueryValuesEditor.ClearReportParameterValues();
                }
            }

            public void SetSelectedReportParameter()
            {
                // The flag is raised before the radio state is set, so the checked change it
                // causes does not erase the data being loaded; each child editor then loads the
                // parameter.
                _changingParameters = true;
                SetRadiobuttonState();
                _nonQueriedValuesValuesEditor.SetSelectedReportParameter();
                _fromQueryValuesEditor.SetSelectedReportParameter();
                _changingParameters = false;
            }

            /// <summary>
            /// A parameter with any non-empty dataset name, label field or value field is treated
            /// as queried. An empty reference, a missing parameter or missing valid values fall
            /// back to non-queried.
            /// </summary>
            private void SetRadiobuttonState()
            {
                var reportParameter = _ownerPage.SelectedReportParameter;

                if (reportParameter == null || reportParameter.ValidValues == null)
                {
                    _radiobuttonNonQueried.Checked = true;
                    return;
                }

                var validValues = reportParameter.ValidValues;

                if (validValues.DataSetReference.DataSetName != string.Empty ||
                    validValues.DataSetReference.LabelField != string.Empty ||
                    validValues.DataSetReference.ValueField != string.Empty)
                {
                    _radiobuttonFromQuery.Checked = true;
                    return;
                }

                _radiobuttonNonQueried.Checked = true;
            }

            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                DoLayout();
            }

            /// <summary>
            /// Positions the children and returns the size used, so it serves both OnLayout and
            /// GetDesiredSize. The radio buttons share one row: each is (ClientWidth - indention) /
            /// 2 - gutter / 2 wide. Example: with width 400, indention 20 and gutter 10, each is
            /// 185 wide and the second starts at 20 + 185 + 10 = 215.
            /// </summary>
            private Size DoLayout()
            {
                if (_isInitialized)
                {
                    using (new SuspendLayoutTransaction(this, true))
                    {
                        int y = 0;
                        int indention = LayoutUtils.GetIndention(ControlRendering, _radiobuttonNonQueried);
                        int gutter = LayoutUtils.GetGutter(ControlRendering, _radiobuttonNonQueried, _radiobuttonFromQuery);
                        int width = (ClientSize.Width - indention) / 2 - gutter / 2;

                        _radiobuttonNonQueried.SetBounds(indention, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                        _radiobuttonFromQuery.SetBounds(_radiobuttonNonQueried.Right + gutter, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                        int gap = LayoutUtils.GetGap(ControlRendering, _radiobuttonNonQueried, _nonQueriedValuesValuesEditor);

                        y = _radiobuttonNonQueried.Bottom + gap;

                        width = ClientSize.Width;
                        Size availableSize = _nonQueriedValuesValuesEditor.GetDesiredSize(Size);
                        Size availableFromQuerySize = _fromQueryValuesEditor.GetDesiredSize(Size);

                        // The taller of the two desired heights is reserved for whichever editor
                        // is visible, so the container's height does not jump when the mode
                        // switches.
                        int editorHeight = Math.Max(availableSize.Height, availableFromQuerySize.Height);

                        if (_nonQueriedValuesValuesEditor.Visible)
                        {
                            indention = LayoutUtils.GetIndention(ControlRendering, _radiobuttonNonQueried);

                            width -= indention;
                            _nonQueriedValuesValuesEditor.Height = editorHeight;
                            _nonQueriedValuesValuesEditor.SetBounds(indention, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                            y += editorHeight;
                        }

                        if (_fromQueryValuesEditor.Visible)
                        {
                            indention = LayoutUtils.GetIndention(ControlRendering, _radiobuttonNonQueried);

                            width -= indention;
                            _fromQueryValuesEditor.SetBounds(indention, y, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                            y += editorHeight;
                        }

                        // The width stays the current Width; the height is the radio row, the gap,
                        // and editorHeight for each visible editor.
                        return new Size(Width, y);
                    }
                }
                // Before initialization the current size is reported unchanged.
                return Size;
            }

            public override Size GetDesiredSize(Size availableSize)
            {
                return DoLayout();
            }

            /// <summary>
            /// Three label and combo pairs for the dataset, value field and label field. Choosing a
            /// dataset refills both field lists from that dataset's fields.
            /// </summary>
            private sealed class AvailableValuesFromQueryEditor : DesignerActionContainer
            {
                LabelEx _labelDataset;
                LabelEx _labelValueField;
                LabelEx _labelLabelField;
                ComboBoxEx _comboboxDataset;
                ComboBoxEx _comboboxValueField;
                ComboBoxEx _comboboxLabelField;
                AssociatedControlGroup _dataSetControlGroup;
                AssociatedControlGroup _valueControlGroup;
                AssociatedControlGroup _labelControlGroup;

                /// <summary>
                /// False while values are loaded in code, so combo selection changes do not write
                /// back into the parameter.
                /// </summary>
                bool _isInitialized;
                /// <summary>
                /// The parameter the combos edit; captured in SetInitialValues and null when
                /// nothing is selected.
                /// </summary>
                DesignReportParameter _activeReportParameter;
                readonly ReportParametersPageBase _ownerPage;

                public AvailableValuesFromQueryEditor(ReportParametersPageBase ownerPage) : base(ownerPage.ServiceProvider)
                {
                    _ownerPage = ownerPage;
                    InitializeComponent();
                    SetInitialValues();
                    _isInitialized = true;
                }

                private void InitializeComponent()
                {
                    _labelDataset = new LabelEx(_ownerPage.ServiceProvider, null);
                    _labelValueField = new LabelEx(_ownerPage.ServiceProvider, null);
                    _labelLabelField = new LabelEx(_ownerPage.ServiceProvider, null);
                    _comboboxDataset = new ComboBoxEx(_ownerPage.ServiceProvider, null);
                    _comboboxValueField = new ComboBoxEx(_ownerPage.ServiceProvider, null);
                    _comboboxLabelField = new ComboBoxEx(_ownerPage.ServiceProvider, null);

                    using (new SuspendLayoutTransaction(this, true))
                    {
                        _labelDataset.Text = ARSR.DataSetSmartPanel.Dataset;
                        _labelDataset.TabIndex = 0;
                        _labelDataset.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

                        _comboboxDataset.Text = string.Empty;
                        _comboboxDataset.TabIndex = 1;
                        _comboboxDataset.DropDownStyle = ComboBoxStyle.DropDownList;
                        _comboboxDataset.SelectedIndexChanged += OnUIControlChangedCallback;

                        _dataSetControlGroup = new AssociatedControlGroup(_labelDataset, _comboboxDataset, ServiceProvider);
                        _dataSetControlGroup.Indentions = 0;

                        _labelValueField.Text = ARSR.CommonSmartPanel.ValueField;
                        _labelValueField.TabIndex = 0;
                        _labelValueField.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

                        _comboboxValueField.Text = string.Empty;
                        _comboboxValueField.TabIndex = 2;
                        _comboboxValueField.SelectedIndexChanged += OnUIControlChangedCallback;
                        _comboboxValueField.DropDownStyle = ComboBoxStyle.DropDownList;

                        _valueControlGroup = new AssociatedControlGroup(_labelValueField, _comboboxValueField, ServiceProvider);
                        _valueControlGroup.Indentions = 0;

                        _labelLabelField.Text = ARSR.CommonSmartPanel.LabelField;
                        _labelLabelField.TabIndex = 0;
                        _labelLabelField.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

                        _comboboxLabelField.Text = string.Empty;
                        _comboboxLabelField.TabIndex = 3;
                        _comboboxLabelField.SelectedIndexChanged += OnUIControlChangedCallback;
                        _comboboxLabelField.DropDownStyle = ComboBoxStyle.DropDownList;

                        _labelControlGroup = new AssociatedControlGroup(_labelLabelField, _comboboxLabelField, ServiceProvider);
                        _labelControlGroup.Indentions = 0;

                        Controls.Add(_dataSetControlGroup);
                        Controls.Add(_valueControlGroup);
                        Controls.Add(_labelControlGroup);

                        VisibleChanged += AvailableValuesFromQueryEditor_VisibleChanged;
                        Size = new System.Drawing.Size(315, 150);

                        _ownerPage.GetComponentsToDispose().Add(new StackLayoutManager(this, _ownerPage.ServiceProvider));
                    }

                }

                /// <summary>
                /// The field lists are refilled even before initialization, so loading a dataset
                /// name also loads its fields. The selected index indexes the report's DataSets
                /// directly, so the combo's item order must match that collection. Writing back
                /// happens only after initialization and only with an active parameter.
                /// </summary>
                private void OnUIControlChangedCallback(object sender, EventArgs e)
                {
                    if (sender == _comboboxDataset && _comboboxDataset.SelectedIndex > -1)
                    {
                        _comboboxValueField.Items.Clear();
                        _comboboxLabelField.Items.Clear();
                        foreach (Field field in _ownerPage.Report.DataSets[_comboboxDataset.SelectedIndex].Fields)
                        {
                            string fieldName = field.Name;
                            _comboboxValueField.Items.Add(fieldName);
                            _comboboxLabelField.Items.Add(fieldName);
                        }
                    }

                    if (!_isInitialized)
                        return;

                    if (_activeReportParameter == null)
                        return;

                    if (sender == _comboboxDataset)
                    {
                        // Each combo writes only its own field, inside its own ComponentUpdate
                        // scope for the ReportParameters property.
                        using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
                        {
                            _activeReportParameter.ValidValues.DataSetReference.DataSetName = _comboboxDataset.Text;
                        }
                    }

                    else if (sender == _comboboxValueField)
                    {
                        using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
                        {
                            _activeReportParameter.ValidValues.DataSetReference.ValueField = _comboboxValueField.Text;
                        }
                    }

                    else if (sender == _comboboxLabelField)
                    {
                        using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
                        {
                            _activeReportParameter.ValidValues.DataSetReference.LabelField = _comboboxLabelField.Text;
                        }
                    }
                }

                /// <summary>
                /// On becoming visible, the current combo texts are copied into the parameter. The
                /// finally block restores the flag even if the write throws.
                /// </summary>
                private void AvailableValuesFromQueryEditor_VisibleChanged(object sender, EventArgs e)
                {
                    _isInitialized = false;
                    try
                    {
                        if (Visible)
                            SetReportParameterValues();
                    }
                    finally
                    {
                        _isInitialized = true;
                    }
                }

                /// <summary>
                /// The combo selections are cleared first so no stale text from the previous
                /// parameter survives, then values are reloaded with write-back suppressed.
                /// </summary>
                public void SetSelectedReportParameter()
                {
                    _isInitialized = false;
                    ClearControlText();
                    SetInitialValues();
                    _isInitialized = true;
                }

                /// <summary>
                /// The dataset list is refilled before any text is set. On a DropDownList combo,
                /// setting Text selects the matching item, which raises SelectedIndexChanged and
                /// fills the field lists. The value and label field texts therefore need to be set
                /// after the dataset.
                /// </summary>
                private void SetInitialValues()
                {
                    _activeReportParameter = _ownerPage.SelectedReportParameter;
                    _ownerPage.PopulateDatasetLists(_comboboxDataset);
                    EnableControls();
                    if (_activeReportParameter == null)
                    {
                        ClearControlText();
                        return;
                    }

                    var validValues = _activeReportParameter.ValidValues;
                    _comboboxDataset.Text = validValues.DataSetReference.DataSetName;
                    _comboboxValueField.Text = validValues.DataSetReference.ValueField;
                    _comboboxLabelField.Text = validValues.DataSetReference.LabelField;
                }
                private void EnableControls()
                {
                    bool enabled = _activeReportParameter != null;
                    _comboboxDataset.Enabled = enabled;
                    _comboboxValueField.Enabled = enabled;
                    _comboboxLabelField.Enabled = enabled;
                }

                /// <summary>
                /// Writes all three combo texts into the dataset reference within one
                /// ComponentUpdate scope.
                /// </summary>
                private void SetReportParameterValues()
                {
                    if (_activeReportParameter == null)
                        return;
                    using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
                    {
                        _activeReportParameter.ValidValues.DataSetReference.DataSetName = _comboboxDataset.Text;
                        _activeReportParameter.ValidValues.DataSetReference.LabelField = _comboboxLabelField.Text;
                        _activeReportParameter.ValidValues.DataSetReference.ValueField = _comboboxValueField.Text;
                    }
                }

                /// <summary>
                /// Emptying all three reference fields leaves the state that SetRadiobuttonState
                /// reads as non-queried; the combos are then reset to match.
                /// </summary>
                public void ClearReportParameterValues()
                {
                    if (_activeReportParameter == null)
                        return;
                    using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
                    {
                        _activeReportParameter.ValidValues.DataSetReference.DataSetName = string.Empty;
                        _activeReportParameter.ValidValues.DataSetReference.LabelField = string.Empty;
                        _activeReportParameter.ValidValues.DataSetReference.ValueField = string.Empty;
                    }
                    ClearControlText();
                }

                /// <summary>
                /// An index of -1 blanks each combo. For the dataset combo it also skips the
                /// field-list refill in the callback, so the field lists keep their previous items.
                /// </summary>
                private void ClearControlText()
                {
                    _comboboxDataset.SelectedIndex = -1;
                    _comboboxValueField.SelectedIndex = -1;
                    _comboboxLabelField.SelectedIndex = -1;
                }
            }
        }
    }
}
