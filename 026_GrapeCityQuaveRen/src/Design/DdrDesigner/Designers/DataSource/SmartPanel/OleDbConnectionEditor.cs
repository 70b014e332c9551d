/*
 * Binds a set of WinForms fields to the keys of an OLE DB connection builder, in both directions,
 * inside a smart panel. Edits flow out through Validated and CheckedChanged handlers into
 * UpdatePropertyValue, which writes one key at a time and skips values that are already bound.
 * Builder change events flow back through UpdateUI, which refills every field from the builder. A
 * shared _suppressUIUpdate flag is raised around each outbound write, so the resulting builder
 * events don't refill the fields mid-edit. The provider text controls a browse button and its file
 * filter, and for Jet providers it forces user name and password logon.
 */
using System;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    /// <summary>
    /// Control used for editing a OleDB connection inside of a
    /// DataSourceEditor.
    /// </summary>
    internal sealed class OleDbConnectionEditor : DesignerActionContainer
    {
        /// <summary>
        /// Bound builder, read by key in UpdateUI and written only through UpdatePropertyValue,
        /// apart from its SavePassword flag. Its two change events are subscribed in the
        /// constructor and removed in Dispose.
        /// </summary>
        private OleDbConnectionBuilder _oleDbConnectionBuilder;
        private LabelEx _labelOleDbProvider;
        private OleDbProviderComboBox _oleDbProviderComboBox;
        private ControlGroupHeadingLabel _labelServerFileNameCaption;
        private AssociatedControlGroup _oleDbProviderControlGroup;
        private LabelEx _labelServerFileName;
        private TextBoxEx _textBoxServerFileName;
        private ButtonEx _buttonFileName;
        private LabelEx _labelLocation;
        private TextBoxEx _textBoxLocation;
        private ControlGroupHeadingLabel _labelLogonCaption;
        private RadioButtonEx _radioButtonIntegratedSecurity;
        private RadioButtonEx _radioButtonUseUserNameAndPassword;
        private LabelEx _labelUserName;
        private TextBoxEx _textBoxUserName;
        private LabelEx _labelPassword;
        private TextBoxEx _textBoxPassword;
        private CheckBoxEx _checkBoxBlankPassword;
        private CheckBoxEx _checkBoxAllowSavingPassword;
        private LabelEx _labelInitialCatalog;
        private InitialCatalogComboBox _initialCatalogComboBox;
        private AssociatedControlGroup _initialCatalogControlGroup;
        /// <summary>
        /// Shared file picker for the browse button; OnDbProviderChanged replaces its Filter to
        /// match the chosen provider.
        /// </summary>
        private OpenFileDialog _openDialog;
        /// <summary>
        /// False while InitializeComponents builds the controls. DoLayout does nothing until it is
        /// true, so layout passes raised during construction are skipped.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Raised around every write this control makes to the builder, so the builder's change
        /// events don't run UpdateUI and overwrite the field being edited. Each method that sets it
        /// clears it again in a finally block.
        /// </summary>
        private bool _suppressUIUpdate;
        /// <summary>
        /// Only ConnectionProperties.IntegratedSecurity is used: UpdateUI checks it before the
        /// connection-string key, and DisableIntegratedSecurity clears it.
        /// </summary>
        private PageReportModel.DataSource _dataSource; // data source
        /// <summary>
        /// Size from the last full layout, with Size.Empty marking it stale. OnLayout clears it,
        /// and DoLayout recomputes only while it is empty.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;

        /// <summary>
        /// Initializes a new instance of the OleDbConnectionEditor class.
        /// </summary>
        /// <param name="serviceProvider">The service provider to use to use for locating services.</param>
        /// <param name="oleDbConnectionBuilder">OleDbConnectionBuilder to edit.</param>
        public OleDbConnectionEditor(IServiceProvider serviceProvider, OleDbConnectionBuilder oleDbConnectionBuilder, PageReportModel.DataSource dataSource) : base(serviceProvider, false)
        {
            // Both arguments are required. A null argument throws before any event is subscribed,
            // so no handler is left attached to the builder.
            if (oleDbConnectionBuilder == null)
                throw new ArgumentNullException("oleDbConnectionBuilder");
            if (dataSource == null)
                throw new ArgumentNullException("dataSource");
            _oleDbConnectionBuilder = oleDbConnectionBuilder;
            _oleDbConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
            _oleDbConnectionBuilder.ConnectionPropertyChanged += OnConnectionPropertyChanged;
            this._dataSource = dataSource;

            // The controls must exist before UpdateUI fills them, so they are built before any
            // field is loaded.
            InitializeComponents();
            // Fields are loaded here only when the connection string is constant. Otherwise they
            // keep their empty initial state until a builder property change reaches
            // OnConnectionPropertyChanged.
            if (_oleDbConnectionBuilder.ConnectionString.IsConstant)
            {
                UpdateUI();
                // Runs after UpdateUI so it reads the password just loaded. If this changes the
                // Allow Saving Password box, its CheckedChanged handler writes Persist Security
                // Info and SavePassword to the builder.
                SetInitialSavePasswordState();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the control and optionally releases the managed resources.
        /// </summary>
        /// <param name="isDisposing">Set to true to release both managed and unmanaged resources; false to release
        /// only unmanaged resources.</param>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Detaching both handlers stops the builder from calling UpdateUI on this control
                // after it is disposed. This runs only on managed disposal.
                _oleDbConnectionBuilder.ConnectionStringChanged -= OnConnectionStringChanged;
                _oleDbConnectionBuilder.ConnectionPropertyChanged -= OnConnectionPropertyChanged;
            }
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Create the different visual components in the control.
        /// </summary>
        private void InitializeComponents()
        {
            _isInitialized = false;

            _openDialog = new OpenFileDialog();

            _labelOleDbProvider = new LabelEx(ServiceProvider, null);
            _oleDbProviderComboBox = new OleDbProviderComboBox(ServiceProvider);
            _labelServerFileNameCaption = new ControlGroupHeadingLabel(ServiceProvider);
            _labelServerFileName = new LabelEx(ServiceProvider, null);
            _textBoxServerFileName = new TextBoxEx(ServiceProvider, null);
            _buttonFileName = new ButtonEx(ServiceProvider, null);
            _labelLocation = new LabelEx(ServiceProvider, null);
            _textBoxLocation = new TextBoxEx(ServiceProvider, null);
            _labelLogonCaption = new ControlGroupHeadingLabel(ServiceProvider);
            _radioButtonIntegratedSecurity = new RadioButtonEx(ServiceProvider);
            _radioButtonUseUserNameAndPassword = new RadioButtonEx(ServiceProvider);
            _labelUserName = new LabelEx(ServiceProvider, null);
            _textBoxUserName = new TextBoxEx(ServiceProvider, null);
            _labelPassword = new LabelEx(ServiceProvider, null);
            _textBoxPassword = new TextBoxEx(ServiceProvider, null);
            _checkBoxBlankPassword = new CheckBoxEx(ServiceProvider);
            _checkBoxAllowSavingPassword = new CheckBoxEx(ServiceProvider);
            _labelInitialCatalog = new LabelEx(ServiceProvider, null);
            // Unlike the other fields, the catalog combo box is handed the builder itself.
            _initialCatalogComboBox = new InitialCatalogComboBox(ServiceProvider, _oleDbConnectionBuilder);

            using (new SuspendLayoutTransaction(this))
            {
                // Starts from an empty control collection, so each row below is added exactly
                // once.
                Controls.Clear();

                _openDialog.CheckFileExists = true;
                _openDialog.RestoreDirectory = true;
                _openDialog.Title = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AccessDatabaseFileDialogTitle;

                _labelOleDbProvider.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.OleDbProvider;
                _oleDbProviderComboBox.Validated += OnControlValidated;
                // Reacts to every text change, not only to validation. The browse button and the
                // integrated-security state therefore follow the provider at once, including when
                // UpdateUI sets the text.
                _oleDbProviderComboBox.TextChanged += OnDbProviderChanged;
                // Pairs the label with the combo box, so DoLayout positions them as one group.
                _oleDbProviderControlGroup = new AssociatedControlGroup(_labelOleDbProvider, _oleDbProviderComboBox, ServiceProvider);

                _labelServerFileNameCaption.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.EnterServerOrFileNameHeading;
                _textBoxServerFileName.Validated += OnControlValidated;

                _buttonFileName.Text = "...";
                // Hidden until OnDbProviderChanged sees a Jet or ACE provider.
                _buttonFileName.Visible = false;
                _buttonFileName.Click += delegate(object b, EventArgs j)
                    {
                    if (_openDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        _textBoxServerFileName.Text = _openDialog.FileName;
                        // Routes through the Validated handler with the text box as sender, so the
                        // picked path is written to Data Source at once, without waiting for the
                        // box to lose focus.
                        OnControlValidated(_textBoxServerFileName, EventArgs.Empty);
                    }
                };

                _labelServerFileName.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.ServerOrFileName;
                _labelServerFileName.AutoSize = true;
                _labelServerFileName.Indentions = 1;
                _labelServerFileName.TextAlign = ContentAlignment.MiddleRight;

                _labelLocation.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.ServerLocation;
                _labelLocation.AutoSize = true;
                _labelLocation.Indentions = 1;
                _labelLocation.TextAlign = ContentAlignment.MiddleRight;

                _textBoxLocation.Validated += OnControlValidated;

                _labelLogonCaption.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.LogonToServer;

                _radioButtonIntegratedSecurity.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.UseNTIntegratedSecurity;
                _radioButtonIntegratedSecurity.CheckedChanged += OnRadioButtonCheckedChanged;
                _radioButtonIntegratedSecurity.Indentions = 1;

                _radioButtonUseUserNameAndPassword.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.UseUserNameAndPassword;
                // Set before its CheckedChanged handler is attached, so this default does not
                // write logon keys to the builder during construction.
                _radioButtonUseUserNameAndPassword.Checked = true;
                _radioButtonUseUserNameAndPassword.CheckedChanged += OnRadioButtonCheckedChanged;
                _radioButtonUseUserNameAndPassword.Indentions = 1;

                _labelUserName.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.UserName;
                _labelUserName.AutoSize = true;
                _labelUserName.Indentions = 1;
                _textBoxUserName.Validated += OnControlValidated;

                _labelPassword.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.Password;
                _labelPassword.AutoSize = true;
                _labelPassword.Indentions = 1;
                _textBoxPassword.PasswordChar = '*';
                _textBoxPassword.Validated += OnControlValidated;

                _checkBoxBlankPassword.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.BlankPassword;
                _checkBoxBlankPassword.CheckedChanged += OnCheckBoxCheckedChanged;

                _checkBoxAllowSavingPassword.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AllowSavingPassword;
                _checkBoxAllowSavingPassword.CheckedChanged += OnCheckBoxCheckedChanged;

                _labelInitialCatalog.Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.InitialCatalog;
                _initialCatalogComboBox.Validated += OnControlValidated;
                _initialCatalogComboBox.Indentions = 1;
                _initialCatalogControlGroup = new AssociatedControlGroup(_labelInitialCatalog, _initialCatalogComboBox, ServiceProvider);

                Controls.Add(_oleDbProviderControlGroup);
                Controls.Add(_labelServerFileNameCaption);
                Controls.Add(_labelServerFileName);
                Controls.Add(_textBoxServerFileName);
                Controls.Add(_buttonFileName);
                Controls.Add(_labelLocation);
                Controls.Add(_textBoxLocation);
                Controls.Add(_labelLogonCaption);
                Controls.Add(_radioButtonIntegratedSecurity);
                Controls.Add(_radioButtonUseUserNameAndPassword);
                Controls.Add(_labelUserName);
                Controls.Add(_textBoxUserName);
                Controls.Add(_labelPassword);
                Controls.Add(_textBoxPassword);
                Controls.Add(_checkBoxBlankPassword);
                Controls.Add(_checkBoxAllowSavingPassword);
                Controls.Add(_initialCatalogControlGroup);

                Dock = DockStyle.Fill;
            }

            _isInitialized = true;
        }

        private void OnDbProviderChanged(object sender, EventArgs e)
        {
            // Provider names are compared exactly and case-sensitively. Any other text, including
            // an empty one, leaves the button hidden and integrated security enabled.
            bool useAccessMdbFile = _oleDbProviderComboBox.Text == "Microsoft.Jet.OLEDB.4.0" || _oleDbProviderComboBox.Text == "Microsoft.Jet.OLEDB.3.51";
            bool useAceFile = _oleDbProviderComboBox.Text == "Microsoft.ACE.OLEDB.12.0";
            // Both settings are reset first, so switching away from a Jet provider re-enables
            // integrated security and hides the button before the branches decide.
            _radioButtonIntegratedSecurity.Enabled = true;
            _buttonFileName.Visible = false;
            if(useAccessMdbFile)
            {
                _buttonFileName.Visible = true;
                _openDialog.Filter = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.MdbFileDialogFilter;
                // Jet providers allow only user name and password logon, so integrated security is
                // switched off and the logon keys are rewritten.
                DisableIntegratedSecurity();
            }
            else if(useAceFile)
            {
                // ACE files can be browsed too, but integrated security stays available.
                _buttonFileName.Visible = true;
                _openDialog.Filter = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.AceFileDialogFilter;
            }
        }

        private void DisableIntegratedSecurity()
        {
            _radioButtonIntegratedSecurity.Enabled = false;
            _radioButtonIntegratedSecurity.Checked = false;
            // Checking this radio raises CheckedChanged, which updates the logon keys, but only
            // when the radio was not already checked.
            _radioButtonUseUserNameAndPassword.Checked = true;
            // Cleared as well, because UpdateUI checks this flag before the Integrated Security
            // key and would otherwise re-check the integrated radio.
            _dataSource.ConnectionProperties.IntegratedSecurity = false;
            // Called directly so the logon keys are rewritten even when no change event fired.
            // Values already bound are skipped by UpdatePropertyValue, so a second pass after the
            // event writes nothing new.
            UpdateLogonInfo(LogonSecurityOption.UserNameAndPassword);
        }

        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both for the button being cleared and for the one being set.
            // Only the newly checked button acts here, so each switch updates the state once.
            if (sender.Equals(_radioButtonUseUserNameAndPassword) &&
                _radioButtonUseUserNameAndPassword.Checked &&
                _radioButtonUseUserNameAndPassword.Checked)
            {
                SetDisabledStates(LogonSecurityOption.UserNameAndPassword);
                UpdateLogonInfo(LogonSecurityOption.UserNameAndPassword);
                return;
            }

            if (sender.Equals(_radioButtonIntegratedSecurity) &&
                _radioButtonIntegratedSecurity.Checked &&
                _radioButtonIntegratedSecurity.Checked)
            {
                SetDisabledStates(LogonSecurityOption.IntegratedSecurity);
                UpdateLogonInfo(LogonSecurityOption.IntegratedSecurity);
                return;
            }
        }

        private void OnControlValidated(object sender, EventArgs e)
        {
            try
            {
                // Set before the write, so the builder event that the write raises does not run
                // UpdateUI. The finally block clears the flag on every return path.
                _suppressUIUpdate = true;
                // Each field maps to one connection-string key. A sender that matches none of them
                // writes nothing.
                if (sender.Equals(_oleDbProviderComboBox))
                {
                    UpdatePropertyValue(_oleDbProviderComboBox.Text, "Provider");
                    return;
                }

                if (sender.Equals(_textBoxServerFileName))
                {
                    UpdatePropertyValue(_textBoxServerFileName.Text, "Data Source");
                    return;
                }

                if (sender.Equals(_textBoxLocation))
                {
                    UpdatePropertyValue(_textBoxLocation.Text, "Location");
                    return;
                }

                if (sender.Equals(_textBoxUserName))
                {
                    UpdatePropertyValue(_textBoxUserName.Text, "User Id");
                    return;
                }

                if (sender.Equals(_textBoxPassword))
                {
                    UpdatePropertyValue(_textBoxPassword.Text, "Password");
                    return;
                }

                if (sender.Equals(_initialCatalogComboBox))
                {
                    UpdatePropertyValue(_initialCatalogComboBox.Text, "Initial Catalog");
                }
            }
            finally
            {
                _suppressUIUpdate = false;
            }
        }

        private void OnCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                _suppressUIUpdate = true;
                if (sender.Equals(_checkBoxBlankPassword))
                {
                    // Checking Blank Password disables the box but keeps its text, so unchecking
                    // writes that text back. Example: with text "abc", checking sets Password to
                    // "" and unchecking restores "abc".
                    _textBoxPassword.Enabled = !_checkBoxBlankPassword.Checked;
                    string password = _textBoxPassword.Text;
                    if (_checkBoxBlankPassword.Checked)
                    {
                        password = string.Empty;
                    }
                    UpdatePropertyValue(password, "Password");
                    return;
                }

                if (sender.Equals(_checkBoxAllowSavingPassword))
                {
                    // Persist Security Info gets the literal "True" or "False", and the builder's
                    // SavePassword flag is set to match.
                    string persistSecurityInfo = _checkBoxAllowSavingPassword.Checked ? "True" : "False";
                    UpdatePropertyValue(persistSecurityInfo, "Persist Security Info");
                    _oleDbConnectionBuilder.SavePassword = _checkBoxAllowSavingPassword.Checked;
                }
            }
            finally
            {
                _suppressUIUpdate = false;
            }
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            // When the connection string is not constant, the fields are left untouched.
            if (_oleDbConnectionBuilder.ConnectionString.IsConstant)
            {
                UpdateUI();
            }
        }

        private void OnConnectionPropertyChanged(object sender, EventArgs e)
        {
            // Property changes refresh without the constant check. UpdateUI still returns early
            // while this control is writing.
            UpdateUI();
        }

        /// <summary>
        /// Update the UI with the value of the builder
        /// </summary>
        private void UpdateUI()
        {
            // Returns while this control is writing to the builder, so the field being edited is
            // not overwritten with a partly updated state.
            if (_suppressUIUpdate)
                return;

            // Text fields are filled before the radio buttons. Checking a radio writes User Id and
            // Password from these boxes, and because the boxes already hold the builder's values,
            // those writes are skipped.
            _textBoxServerFileName.Text = _oleDbConnectionBuilder["Data Source"];
            _textBoxLocation.Text = _oleDbConnectionBuilder["Location"];
            _textBoxUserName.Text = _oleDbConnectionBuilder["User Id"];
            _textBoxPassword.Text = _oleDbConnectionBuilder["Password"];

            // The data source flag takes priority over the Integrated Security key in the
            // connection string.
            if (_dataSource.ConnectionProperties.IntegratedSecurity)
            {
                _radioButtonIntegratedSecurity.Checked = true;
            }
            else
            {
                string integratedSecurity = _oleDbConnectionBuilder["Integrated Security"];
                // The comparison ignores case, so "true", "TRUE" and "sspi" all select integrated
                // security.
                if (string.Compare(integratedSecurity, "True", true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
                    string.Compare(integratedSecurity, "SSPI", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    _radioButtonIntegratedSecurity.Checked = true;
                }
                else if ((integratedSecurity.Length == 0) || (string.Compare(integratedSecurity, "False", true, System.Globalization.CultureInfo.InvariantCulture) == 0))
                {
                    // Reached for an empty or "False" value. Any other value leaves both radio
                    // buttons as they are.
                    if (!_radioButtonUseUserNameAndPassword.Checked)
                    {
                        _radioButtonUseUserNameAndPassword.Checked = true;
                    }
                }
            }

            _initialCatalogComboBox.Text = _oleDbConnectionBuilder["Initial Catalog"];

            // The checkbox follows Persist Security Info only for "True" or "False", ignoring
            // case; other values, including empty, leave it unchanged. A change raises
            // CheckedChanged, which writes the capitalised value and SavePassword back.
            if (string.Compare(_oleDbConnectionBuilder["Persist Security Info"], "True", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                if (!_checkBoxAllowSavingPassword.Checked)
                {
                    _checkBoxAllowSavingPassword.Checked = true;
                }
            }
            else if (string.Compare(_oleDbConnectionBuilder["Persist Security Info"], "False", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                if (_checkBoxAllowSavingPassword.Checked)
                {
                    _checkBoxAllowSavingPassword.Checked = false;
                }
            }

            // The provider is set last, because its change handler may rewrite the logon keys
            // from the fields filled above.
            _oleDbProviderComboBox.Text = _oleDbConnectionBuilder["Provider"];
        }

        /// <summary>
        /// Ticks Allow Saving Password exactly when the password box has text: "abc" ticks it and
        /// an empty box clears it. Any change then writes Persist Security Info and SavePassword
        /// through CheckedChanged.
        /// </summary>
        public void SetInitialSavePasswordState()
        {
            _checkBoxAllowSavingPassword.Checked = _textBoxPassword.Text.Length > 0;
        }

        /// <summary>
        /// Update the value of the builder
        /// </summary>
        private void UpdatePropertyValue(string newValue, string key)
        {
            // A value equal to the bound one is never written. This avoids raising a builder
            // change event, and a possible refresh, when nothing changed. For example, "SSPI"
            // over "SSPI" is skipped.
            string boundValue = _oleDbConnectionBuilder[key];
            // The comparison is ordinal and case-sensitive, so "true" over "True" is still
            // written.
            if (String.Equals(newValue, boundValue, StringComparison.Ordinal))
                return;

            // Writing through the indexer can raise the builder's change events. Callers hold
            // _suppressUIUpdate so those events don't refill the fields.
            _oleDbConnectionBuilder[key] = newValue;
        }

        private void SetDisabledStates(LogonSecurityOption logonSecurityOption)
        {
            // Only the user name and password option enables the credential controls; integrated
            // security disables all four.
            bool isSelected = (logonSecurityOption == LogonSecurityOption.UserNameAndPassword);
            _textBoxUserName.Enabled = isSelected;
            _textBoxPassword.Enabled = isSelected;
            _checkBoxBlankPassword.Enabled = isSelected;
            _checkBoxAllowSavingPassword.Enabled = isSelected;
        }

        private void UpdateLogonInfo(LogonSecurityOption logonSecurityOption)
        {
            try
            {
                _suppressUIUpdate = true;
                if (logonSecurityOption == LogonSecurityOption.IntegratedSecurity)
                {
                    // Integrated security clears both credentials, sets the key to "SSPI" and
                    // forces Persist Security Info to "False".
                    UpdatePropertyValue(string.Empty, "User Id");
                    UpdatePropertyValue(string.Empty, "Password");
                    UpdatePropertyValue("SSPI", "Integrated Security");
                    UpdatePropertyValue("False", "Persist Security Info");
                }
                else if (logonSecurityOption == LogonSecurityOption.UserNameAndPassword)
                {
                    // User name logon copies the current boxes and removes Integrated Security by
                    // writing an empty value.
                    UpdatePropertyValue(_textBoxUserName.Text, "User Id");
                    UpdatePropertyValue(_textBoxPassword.Text, "Password");
                    UpdatePropertyValue(string.Empty, "Integrated Security");

                    string persistSecurityInfo = _checkBoxAllowSavingPassword.Checked ? "True" : "False";

                    // if the option allow saving password is unselected and 
                    // both the username and password are blank clear the Persist Security Info keyword
                    if (!_checkBoxAllowSavingPassword.Checked && _textBoxUserName.Text.Length == 0 && _textBoxPassword.Text.Length == 0)
                    {
                        persistSecurityInfo = string.Empty;
                    }

                    // Example: with the box unchecked and user "sa", this writes "False".
                    // Unchecked with both boxes empty, it writes an empty value. Checked, it
                    // writes "True" whatever the boxes hold.
                    UpdatePropertyValue(persistSecurityInfo, "Persist Security Info");
                }
            }
            finally
            {
                _suppressUIUpdate = false;
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Every layout pass invalidates the cache first, so DoLayout recomputes positions for
            // the current client size.
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        private Size DoLayout()
        {
            // Layout is suspended around the work and resumed with false, so setting child bounds
            // here does not run OnLayout, which would clear the cache and lay out again.
            SuspendLayout();
            // Before initialization, or while the cache is valid, nothing moves and the cached
            // size is returned. Before the first full layout, that size is Size.Empty.
            if (_isInitialized && _cachedLayoutSize.IsEmpty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    // Leaving out Height keeps each control's own height, so the heights of 0
                    // passed below are ignored. Only the two control groups add Height, to take
                    // their desired height.
                    const BoundsSpecified suppressHeightBoundsSpecified = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;

                    // y runs down the panel. Each row starts at the previous row's Bottom plus the
                    // gap that LayoutUtils gives for that pair.
                    int y = 0;

                    // OleDB provider
                    int indention = LayoutUtils.GetIndention(ControlRendering, _oleDbProviderControlGroup);
                    int width = ClientSize.Width;
                    _oleDbProviderControlGroup.SetBounds(indention, y, width - indention, _oleDbProviderControlGroup.GetDesiredSize(Size).Height, suppressHeightBoundsSpecified | BoundsSpecified.Height);

                    // ServerOrFileName Caption
                    int gap = LayoutUtils.GetGap(ControlRendering, _oleDbProviderControlGroup, _labelServerFileNameCaption);
                    y = _oleDbProviderControlGroup.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelServerFileNameCaption);
                    _labelServerFileNameCaption.SetBounds(indention, y, width - indention, 0, suppressHeightBoundsSpecified);

                    // Server Name
                    gap = LayoutUtils.GetGap(ControlRendering, _labelServerFileNameCaption, _labelServerFileName);
                    y = _labelServerFileNameCaption.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelServerFileName);
                    int gutter = LayoutUtils.GetGutter(ControlRendering, _labelServerFileName, _textBoxServerFileName);
                    // The label takes a quarter of the indented width minus a quarter of the
                    // gutter, using integer division. Example: width 400, indention 10 and gutter
                    // 8 give 390 / 4 - 2 = 95.
                    int labelLocationWidth = (ClientSize.Width - indention) / 4 - gutter / 4;
                    _labelServerFileName.SetBounds(indention, y, labelLocationWidth, 0, suppressHeightBoundsSpecified);
                    int buttonW = 30;
                    // Matching the heights first makes the vertical offset below zero, so the
                    // button sits level with the text box.
                    _buttonFileName.Height = _textBoxServerFileName.Height;
                    // The button is a fixed 30 pixels wide and sits against the right edge.
                    _buttonFileName.SetBounds(width - buttonW, y + (_textBoxServerFileName.Height - _buttonFileName.Height) / 2, buttonW, _textBoxServerFileName.Height, suppressHeightBoundsSpecified);
                    // The text box fills from the label's right plus the gutter to the edge, less
                    // half a gutter and the button width when the button is visible. Example:
                    // width 400, label right 105, gutter 8 gives 400 - 113 - 34 = 253, or 287 when
                    // hidden.
                    _textBoxServerFileName.SetBounds(_labelServerFileName.Right + gutter, y, width - (_labelServerFileName.Right + gutter) - (!_buttonFileName.Visible ? 0 : gutter / 2 + _buttonFileName.Width), 0, suppressHeightBoundsSpecified);

                    // Location
                    gap = LayoutUtils.GetGap(ControlRendering, _labelServerFileName, _labelLocation);
                    y = _textBoxServerFileName.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelLocation);
                    gutter = LayoutUtils.GetGutter(ControlRendering, _labelLocation, _textBoxLocation);
                    labelLocationWidth = (ClientSize.Width - indention) / 4 - gutter / 4;
                    _labelLocation.SetBounds(indention, y, labelLocationWidth, 0, suppressHeightBoundsSpecified);
                    // Starts at the server label's right edge, not the location label's, so both
                    // text boxes share one left edge.
                    _textBoxLocation.SetBounds(_labelServerFileName.Right + gutter, y, width - (_labelServerFileName.Right + gutter), 0, suppressHeightBoundsSpecified);

                    // Logon Caption
                    gap = LayoutUtils.GetGap(ControlRendering, _labelLocation, _labelLogonCaption);
                    y = _textBoxLocation.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelLogonCaption);
                    _labelLogonCaption.SetBounds(indention, y, width, 0, suppressHeightBoundsSpecified);

                    // Radio button integrated security
                    gap = LayoutUtils.GetGap(ControlRendering, _labelLogonCaption, _radioButtonIntegratedSecurity);
                    y = _labelLogonCaption.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _radioButtonIntegratedSecurity);
                    _radioButtonIntegratedSecurity.SetBounds(indention, y, width, 0, suppressHeightBoundsSpecified);

                    // Radio button username and password
                    gap = LayoutUtils.GetGap(ControlRendering, _radioButtonIntegratedSecurity, _radioButtonUseUserNameAndPassword);
                    y = _radioButtonIntegratedSecurity.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _radioButtonUseUserNameAndPassword);
                    _radioButtonUseUserNameAndPassword.SetBounds(indention, y, width, 0, suppressHeightBoundsSpecified);

                    // User name
                    gap = LayoutUtils.GetGap(ControlRendering, _radioButtonUseUserNameAndPassword, _labelUserName);
                    y = _radioButtonUseUserNameAndPassword.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
                    gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
                    labelLocationWidth = (ClientSize.Width - indention) / 4 - gutter / 4;
                    // The label's top is offset by the height difference, which lines its bottom
                    // up with the text box bottom.
                    _labelUserName.SetBounds(indention, y + (_textBoxUserName.Height - _labelUserName.Height), labelLocationWidth, 0, suppressHeightBoundsSpecified);
                    _textBoxUserName.SetBounds(_labelUserName.Right + gutter, y, width - (_labelUserName.Right + gutter), 0, suppressHeightBoundsSpecified);

                    // Password
                    gap = LayoutUtils.GetGap(ControlRendering, _labelUserName, _labelPassword);
                    y = _textBoxUserName.Bottom + gap;
                    // The password row reuses the user-name row's indention, gutter and label
                    // edge, so its box lines up with the user-name box.
                    indention = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
                    gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
                    labelLocationWidth = (ClientSize.Width - indention) / 4 - gutter / 4;
                    _labelPassword.SetBounds(indention, y + (_textBoxPassword.Height - _labelPassword.Height), labelLocationWidth, 0, suppressHeightBoundsSpecified);
                    _textBoxPassword.SetBounds(_labelUserName.Right + gutter, y, width - (_labelUserName.Right + gutter), 0, suppressHeightBoundsSpecified);

                    // Checkbox Blank Password and Checkbox Allow Saving Password
                    gap = LayoutUtils.GetGap(ControlRendering, _labelPassword, _checkBoxBlankPassword);
                    y = _textBoxPassword.Bottom + gap;
                    // The checkbox row starts under the password box. Blank Password takes its
                    // preferred width plus 10 pixels, and Allow Saving Password takes the rest of
                    // the row.
                    _checkBoxBlankPassword.SetBounds(_textBoxPassword.Left, y, _checkBoxBlankPassword.GetPreferredSize(Size).Width + 10, 0, suppressHeightBoundsSpecified);

                    gutter = LayoutUtils.GetGutter(ControlRendering, _checkBoxBlankPassword, _checkBoxAllowSavingPassword);
                    _checkBoxAllowSavingPassword.SetBounds(_checkBoxBlankPassword.Right + gutter, y, width - (_checkBoxBlankPassword.Right + gutter), 0, suppressHeightBoundsSpecified);

                    // Initial Catalog
                    gap = LayoutUtils.GetGap(ControlRendering, _checkBoxAllowSavingPassword, _checkBoxBlankPassword);
                    y = _checkBoxAllowSavingPassword.Bottom + gap;
                    indention = LayoutUtils.GetIndention(ControlRendering, _initialCatalogControlGroup);
                    _initialCatalogControlGroup.SetBounds(indention, y, width, _initialCatalogControlGroup.GetDesiredSize(Size).Height, suppressHeightBoundsSpecified | BoundsSpecified.Height);
                    // y ends at the catalog group's bottom, which is the height of the panel's
                    // content.
                    y = _initialCatalogControlGroup.Bottom;

                    // Cached as the current control width and that content height; GetDesiredSize
                    // returns this value.
                    _cachedLayoutSize = new Size(Width, y);
                }
            }

            // Passing false resumes without running a pending layout, so this method never
            // re-enters OnLayout.
            ResumeLayout(false);
            return _cachedLayoutSize;
        }

        public override Size GetDesiredSize(Size availableSize)
        {
            // availableSize is not used. The result comes from the cache, or from a fresh layout
            // at the current width.
            return DoLayout();
        }
    }
}
