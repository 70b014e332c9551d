/*
 * A smart-panel page that lets the user choose how a data source authenticates: integrated
 * security, a user name and password, a credentials prompt, or no credentials. It keeps those
 * radio buttons and text boxes in step with the data source's connection string, in both
 * directions. Radio-button changes and text-box validation write keys into the active advanced
 * connection builder and into the data source's Prompt property. The builder's change events call
 * UpdateUI, which reads those values back into the controls. While a write is in progress,
 * _suppressUIUpdate blocks that read-back; the builder is created lazily and is rebuilt and
 * re-hooked whenever the connection builder manager reports a change.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    /// <summary>
    /// Also serves as an ILayoutElement, so a host can ask for the page's stacked height through
    /// GetDesiredSize.
    /// </summary>
    internal sealed class DataSourceCredentialsPage : DataSourcePageBase, ILayoutElement
    {
        /// <summary>
        /// Values start at 1, and each maps to one radio button. SetEnabledState and
        /// UpdateLogonInfo switch on these values and do nothing for any other value.
        /// </summary>
        enum CredentialOption
        {
            IntegratedSecurity = 1,
            UserNameAndPassword,
            Prompt,
            NoConredentials,
        }

        private RadioButtonEx _radioButtonIntegratedSecurity, _radioButtonUserNameAndPassword, _radioButtonPrompt, _radioButtonNoCredentials;
        private TextBoxEx _textBoxUserName;
        private Label _labelUserName;
        private TextBoxEx _textBoxPassword;
        private Label _labelPassword;
        private TextBoxEx _textBoxPrompt;
        private LabelEx _labelPrompt;
        private AssociatedControlGroup _promptControlGroup;
        /// <summary>
        /// Size.Empty marks the layout as stale. DoLayout recomputes positions only while it is
        /// empty, and OnLayout resets it on every layout pass.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;
        /// <summary>
        /// Starts true, so a connection string with no user name and no password opens on the
        /// no-credentials option. Choosing user name and password clears it, so later empty fields
        /// keep that option selected rather than switching to no credentials.
        /// </summary>
        private bool _useNoCredentials = true;
        /// <summary>
        /// Stays false while InitializeComponents builds the controls; during that time DoLayout
        /// returns the cached size without placing anything.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// True while this page is writing into the builder. UpdateUI returns at once while it is
        /// set, so the builder's change events cannot overwrite the text that is being committed.
        /// </summary>
        private bool _suppressUIUpdate;
        private bool _disposed;
        /// <summary>
        /// Selects the help context that UserContext returns.
        /// </summary>
        private readonly DataSourceSmartPanelMode _smartPanelMode;
        /// <summary>
        /// Filled lazily through the AdvancedConnectionBuilder property. It stays null when the
        /// manager's builder does not implement IAdvancedConnectionBuilder.
        /// </summary>
        private IAdvancedConnectionBuilder _activeConnectionBuilder;

        /// <summary>
        /// The controls must exist before the builder events are hooked, because the handlers read
        /// and write them. The controls are loaded from the builder only when the connection string
        /// is constant; otherwise they keep their defaults, with user name and password checked.
        /// </summary>
        public DataSourceCredentialsPage(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource, DataSourceSmartPanelMode smartPanelMode)
            : base(serviceProvider, dataSource, "Credentials_Panel")
        {
            _smartPanelMode = smartPanelMode;
            InitializeComponents();
            AttachConnectionBuilderEvents();
            // Removed again in Dispose; otherwise the page would keep reacting to builder changes
            // after it is gone.
            ConnectionBuilderManager.ConnectionBuilderChanged += OnConnectionBuilderChanged;
            if (AdvancedConnectionBuilder != null && AdvancedConnectionBuilder.ConnectionString.IsConstant)
                UpdateUI();
        }

        #region Dispose

        /// <summary>
        /// Unhooks the manager and builder events only when disposing is true, and marks the page
        /// disposed only on that path. base.Dispose runs in every case through the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            try
            {
                if (disposing)
                {
                    ConnectionBuilderManager.ConnectionBuilderChanged -= OnConnectionBuilderChanged;
                    DetachConnectionBuilderEvents();
                    _disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        private void InitializeComponents()
        {
            _isInitialized = false;

            _radioButtonIntegratedSecurity = new RadioButtonEx(ServiceProvider);
            _radioButtonUserNameAndPassword = new RadioButtonEx(ServiceProvider);
            _radioButtonPrompt = new RadioButtonEx(ServiceProvider);
            _radioButtonNoCredentials = new RadioButtonEx(ServiceProvider);

            _textBoxUserName = new TextBoxEx(ServiceProvider, null);
            _labelUserName = new LabelEx(ServiceProvider, null);
            _textBoxPassword = new TextBoxEx(ServiceProvider, null);
            _labelPassword = new LabelEx(ServiceProvider, null);
            _textBoxPrompt = new TextBoxEx(ServiceProvider, null);
            _labelPrompt = new LabelEx(ServiceProvider, null);

            SuspendLayout();

            _radioButtonIntegratedSecurity.Text = DataSourceSmartPanel.UseWindowsAuthentication;
            _radioButtonIntegratedSecurity.CheckedChanged += OnRadioButtonCheckedChanged;

            _radioButtonUserNameAndPassword.Text = DataSourceSmartPanel.UseUserNameAndPassword;
            // Checked is set before the CheckedChanged handler is attached, so this default does
            // not write anything into the connection builder during construction.
            _radioButtonUserNameAndPassword.Checked = true;
            _radioButtonUserNameAndPassword.CheckedChanged += OnRadioButtonCheckedChanged;

            _labelUserName.Text = DataSourceSmartPanel.UserName;
            _labelUserName.AutoSize = true;
            _textBoxUserName.Validated += OnControlValidated;

            _labelPassword.Text = DataSourceSmartPanel.Password;
            _labelPassword.AutoSize = true;
            _textBoxPassword.Validated += OnControlValidated;
            _textBoxPassword.PasswordChar = '*';

            _radioButtonPrompt.Text = DataSourceSmartPanel.PromptForCredentials;
            _radioButtonPrompt.CheckedChanged += OnRadioButtonCheckedChanged;

            _labelPrompt.Text = DataSourceSmartPanel.CredentialsPromptLabel;
            _labelPrompt.AutoSize = true;

            // Gives the multiline prompt box room for about six lines of its own font.
            _textBoxPrompt.Height = _textBoxPrompt.Font.Height*6;
            _textBoxPrompt.Multiline = true;
            _textBoxPrompt.ScrollBars = ScrollBars.Both;
            _textBoxPrompt.Enabled = false;
            _textBoxPrompt.Validated += OnControlValidated;

            // Pairs the prompt label with its text box and indents the pair one level under the
            // prompt radio button.
            _promptControlGroup = new AssociatedControlGroup(_labelPrompt, _textBoxPrompt, ServiceProvider);
            _promptControlGroup.Indentions = 1;

            _radioButtonNoCredentials.Text = DataSourceSmartPanel.NoCredentials;
            _radioButtonNoCredentials.CheckedChanged += OnRadioButtonCheckedChanged;

            Controls.Add(_radioButtonIntegratedSecurity);
            Controls.Add(_radioButtonUserNameAndPassword);
            Controls.Add(_labelUserName);
            Controls.Add(_textBoxUserName);
            Controls.Add(_labelPassword);
            Controls.Add(_textBoxPassword);
            Controls.Add(_radioButtonPrompt);
            Controls.Add(_promptControlGroup);
            Controls.Add(_radioButtonNoCredentials);

            ResumeLayout(false);

            _isInitialized = true;
        }

        #region Event handling

        /// <summary>
        /// CheckedChanged fires both for the button being cleared and for the one being selected.
        /// Each branch acts only when its sender is now checked, so a single selection runs one
        /// branch. Only the user-name and no-credentials branches change _useNoCredentials; the
        /// integrated and prompt branches leave it as it was.
        /// </summary>
        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (sender.Equals(_radioButtonUserNameAndPassword) && _radioButtonUserNameAndPassword.Checked)
            {
                _useNoCredentials = false;
                SetEnabledState(CredentialOption.UserNameAndPassword);
                UpdateLogonInfo(CredentialOption.UserNameAndPassword);
            }
            else if (sender.Equals(_radioButtonIntegratedSecurity) && _radioButtonIntegratedSecurity.Checked)
            {
                SetEnabledState(CredentialOption.IntegratedSecurity);
                UpdateLogonInfo(CredentialOption.IntegratedSecurity);
            }
            else if (sender.Equals(_radioButtonPrompt) && _radioButtonPrompt.Checked)
            {
                SetEnabledState(CredentialOption.Prompt);
                UpdateLogonInfo(CredentialOption.Prompt);
            }
            else if (sender.Equals(_radioButtonNoCredentials) && _radioButtonNoCredentials.Checked)
            {
                _useNoCredentials = true;
                SetEnabledState(CredentialOption.NoConredentials);
                UpdateLogonInfo(CredentialOption.NoConredentials);
            }
        }

        /// <summary>
        /// Commits a text box's value to the model when the user leaves it.
        /// </summary>
        private void OnControlValidated(object sender, EventArgs e)
        {
            try
            {
                _suppressUIUpdate = true;
                if (sender.Equals(_textBoxPrompt))
                {
                    // The comparison ignores case, so changing only the letter case of the prompt
                    // is not written back. For example, "Enter login" changed to "enter login"
                    // compares equal and is skipped. A real change is written inside a
                    // ComponentUpdate scope for the report and the data-sources descriptor.
                    if (string.Compare(_textBoxPrompt.Text, DataSource.ConnectionProperties.Prompt, true, CultureInfo.InvariantCulture) != 0)
                        using (new ComponentUpdate(Report, DataSourcesDescriptor))
                            DataSource.ConnectionProperties.Prompt = _textBoxPrompt.Text;
                }

                if (sender.Equals(_textBoxUserName))
                {
                    // An empty user name removes the key instead of storing an empty value.
                    if (_textBoxUserName.Text == string.Empty)
                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetUsernameKey());
                    else
                        AdvancedConnectionBuilder[AdvancedConnectionBuilder.GetUsernameKey()] = _textBoxUserName.Text;
                }

                if (sender.Equals(_textBoxPassword))
                {
                    // The password is stored first. An empty password then removes the key and
                    // turns SavePassword off; a non-empty one turns SavePassword on and
                    // SetPassword writes it.
                    AdvancedConnectionBuilder.StorePassword(_textBoxPassword.Text);
                    if (_textBoxPassword.Text == string.Empty)
                    {
                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetPasswordKey());
                        AdvancedConnectionBuilder.SavePassword = false;
                    }
                    else
                    {
                        AdvancedConnectionBuilder.SavePassword = true;
                        AdvancedConnectionBuilder.SetPassword();
                    }
                }
            }
            finally
            {
                // The flag is cleared before Update runs, so the change events that Update raises
                // reach UpdateUI and re-sync the controls.
                _suppressUIUpdate = false;
                AdvancedConnectionBuilder.Update();
            }
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            // An expression-based connection string is not parsed into the controls.
            if (AdvancedConnectionBuilder.ConnectionString.IsConstant)
                UpdateUI();
        }

        private void OnConnectionPropertyChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        #endregion

        #region Logic for syncing UI with connction string

        /// <summary>
        /// Creates the builder on first use, and tries again on any later access while it is still
        /// null.
        /// </summary>
        private IAdvancedConnectionBuilder AdvancedConnectionBuilder
        {
            get
            {
                if (_activeConnectionBuilder == null)
                    SetActiveConnectionBuilder();
                return _activeConnectionBuilder;
            }
        }

        private void SetActiveConnectionBuilder()
        {
            // Builds a manager from the data source's current connect string and provider. The
            // cast leaves the field null when the resulting builder is not an advanced builder.
            ConnectionBuilderManager connBuilderManager = ConnectionBuilderManager.Create(ServiceProvider, DataSource.ConnectionProperties.ConnectString, DataSource.ConnectionProperties.DataProvider);
            _activeConnectionBuilder = connBuilderManager.ConnectionBuilder as IAdvancedConnectionBuilder;
        }

        private void DetachConnectionBuilderEvents()
        {
            if (_activeConnectionBuilder != null)
            {
                _activeConnectionBuilder.ConnectionStringChanged -= OnConnectionStringChanged;
                _activeConnectionBuilder.ConnectionPropertyChanged -= OnConnectionPropertyChanged;
            }
        }

        private void AttachConnectionBuilderEvents()
        {
            if (_activeConnectionBuilder == null)
                SetActiveConnectionBuilder();

            if (_activeConnectionBuilder != null)
            {
                _activeConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
                _activeConnectionBuilder.ConnectionPropertyChanged += OnConnectionPropertyChanged;
            }
        }

        /// <summary>
        /// Handlers are removed from the old builder before it is replaced; otherwise the old
        /// builder's events would keep calling into this page. The new builder is then built from
        /// the current connection properties and hooked.
        /// </summary>
        private void OnConnectionBuilderChanged(object sender, EventArgs e)
        {
            DetachConnectionBuilderEvents();
            SetActiveConnectionBuilder();
            AttachConnectionBuilderEvents();
        }

        /// <summary>
        /// Reads the builder and the data source into the controls.
        /// </summary>
        private void UpdateUI()
        {
            if (_suppressUIUpdate)
                return;

            // An empty stored prompt shows the default prompt text, but the default is not written
            // back to the data source here.
            string prompt = string.IsNullOrEmpty(DataSource.ConnectionProperties.Prompt) ? CommonSmartPanel.DefaultCredentialsPrompt : DataSource.ConnectionProperties.Prompt;
            _textBoxPrompt.Text = prompt;

            string secure = AdvancedConnectionBuilder[AdvancedConnectionBuilder.GetPasswordKey()];
            string username = AdvancedConnectionBuilder[AdvancedConnectionBuilder.GetUsernameKey()];

            // The password text box is filled only when the builder is set to save the password.
            if (AdvancedConnectionBuilder.SavePassword)
                _textBoxPassword.Text = secure;
            else
                _textBoxPassword.Text = string.Empty;

            _textBoxUserName.Text = username;

            // A non-empty stored prompt takes precedence over every other option: the prompt
            // option is selected and the rest is skipped.
            if (DataSource.ConnectionProperties.Prompt.Length > 0)
            {
                _radioButtonPrompt.Checked = true;
                return;
            }

            string currentValue = AdvancedConnectionBuilder["Integrated Security"];

            //The OLE db as URL doesn't have the integrated security property and the different providers may define 
            //valid values for it differently which will only be known when the connection is instantiated,
            //So just check the "AllowIntegratedSecurity" flag.
            if (AdvancedConnectionBuilder is OleDbConnectionBuilder connBuilder)
                _radioButtonIntegratedSecurity.Enabled = connBuilder.AllowIntegratedSecurity;

            //FieldsAvailable frequently return values of True/False/SSPI where SSPI is equivalent of True - see "SSPI (Security Support Provider Interface)" on http://www.connectionstrings.com/
            if ((string.Compare(currentValue, "True", true, CultureInfo.InvariantCulture) == 0 || string.Compare(currentValue, "SSPI", true, CultureInfo.InvariantCulture) == 0)
                && DataSource.ConnectionProperties.IntegratedSecurity)
            {
                _radioButtonIntegratedSecurity.Checked = true;
            }
            else if (string.IsNullOrEmpty(currentValue) || string.Compare(currentValue, "False", true, CultureInfo.InvariantCulture) == 0)
            {
                if (_useNoCredentials && string.IsNullOrEmpty(username) && (string.IsNullOrEmpty(secure)))///Use this if no username and password provided
                {
                    if (!_radioButtonNoCredentials.Checked)
                        _radioButtonNoCredentials.Checked = true;
                }
                else if (!_radioButtonUserNameAndPassword.Checked)
                    _radioButtonUserNameAndPassword.Checked = true;
            }
        }

        /// <summary>
        /// Enables only the text boxes that belong to the chosen option. The integrated and
        /// no-credentials options disable all three text boxes, and the radio buttons themselves
        /// are left alone.
        /// </summary>
        private void SetEnabledState(CredentialOption credentialOption)
        {
            switch (credentialOption)
            {
                case CredentialOption.IntegratedSecurity:
                case CredentialOption.NoConredentials:
                    _textBoxUserName.Enabled = false;
                    _textBoxPassword.Enabled = false;
                    _textBoxPrompt.Enabled = false;
                    break;
                case CredentialOption.UserNameAndPassword:
                    _textBoxUserName.Enabled = true;
                    _textBoxPassword.Enabled = true;
                    _textBoxPrompt.Enabled = false;
                    break;
                case CredentialOption.Prompt:
                    _textBoxUserName.Enabled = false;
                    _textBoxPassword.Enabled = false;
                    _textBoxPrompt.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rewrites the builder keys and the data source prompt to match one option.
        /// _suppressUIUpdate is held for the whole switch so that intermediate change events do not
        /// reload the controls.
        /// </summary>
        private void UpdateLogonInfo(CredentialOption credentialOption)
        {
            _suppressUIUpdate = true;
            try
            {
                switch (credentialOption)
                {
                    case CredentialOption.IntegratedSecurity:
                        DataSource.ConnectionProperties.Prompt = string.Empty;
                        AdvancedConnectionBuilder.SavePassword = false;
                        AdvancedConnectionBuilder.StorePassword(string.Empty);

                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetUsernameKey());
                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetPasswordKey());

                        // Uses "True" unless an OleDb builder already holds a different non-blank
                        // value, in which case it uses "SSPI". For example, an existing "true"
                        // fails the case-sensitive comparison with "True" and becomes "SSPI",
                        // while a blank value gives "True".
                        string integratedSecValue = "True";
                        if (AdvancedConnectionBuilder is OleDbConnectionBuilder connBuilder)
                        {
                            string val = connBuilder["Integrated Security"];
                            integratedSecValue = !string.IsNullOrWhiteSpace(val) && val != integratedSecValue ? "SSPI" : integratedSecValue;
                        }
                        AdvancedConnectionBuilder["Integrated Security"] = integratedSecValue;
                        AdvancedConnectionBuilder["Persist Security Info"] = "False";
                        break;
                    // The no-credentials and prompt options clear all four credential keys and the
                    // saved password; the prompt option also copies the prompt text box into the
                    // data source.
                    case CredentialOption.NoConredentials:
                        DataSource.ConnectionProperties.Prompt = string.Empty;
                        AdvancedConnectionBuilder.SavePassword = false;
                        AdvancedConnectionBuilder.StorePassword(string.Empty);

                        AdvancedConnectionBuilder.Remove("Integrated Security");
                        AdvancedConnectionBuilder.Remove("Persist Security Info");

                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetUsernameKey());
                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetPasswordKey());
                        break;
                    // Writes the current text-box values. The "Persist Security Info" key and the
                    // SavePassword setting are kept as they were.
                    case CredentialOption.UserNameAndPassword:
                        DataSource.ConnectionProperties.Prompt = string.Empty;
                        AdvancedConnectionBuilder.Remove("Integrated Security");
                        if (string.IsNullOrEmpty(_textBoxUserName.Text))
                            AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetUsernameKey());
                        else
                            AdvancedConnectionBuilder[AdvancedConnectionBuilder.GetUsernameKey()] = _textBoxUserName.Text;

                        AdvancedConnectionBuilder.StorePassword(_textBoxPassword.Text);
                        AdvancedConnectionBuilder.SetPassword();
                        break;
                    case CredentialOption.Prompt:
                        DataSource.ConnectionProperties.Prompt = _textBoxPrompt.Text;
                        AdvancedConnectionBuilder.SavePassword = false;
                        AdvancedConnectionBuilder.StorePassword(string.Empty);

                        AdvancedConnectionBuilder.Remove("Integrated Security");
                        AdvancedConnectionBuilder.Remove("Persist Security Info");

                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetUsernameKey());
                        AdvancedConnectionBuilder.Remove(AdvancedConnectionBuilder.GetPasswordKey());
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                // Cleared before Update for the same reason as in OnControlValidated: the events
                // that Update raises then refresh the controls.
                _suppressUIUpdate = false;
                AdvancedConnectionBuilder.Update();
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// Clears the cache so that each layout pass recomputes positions for the current width.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Stacks the rows top to bottom; each row starts at the previous row's Bottom plus a gap
        /// from LayoutUtils. Because BoundsSpecified omits Height, every control keeps its own
        /// height and only X, Y and Width are set. Nothing is recomputed while the cache is filled.
        /// </summary>
        private Size DoLayout()
        {
            SuspendLayout();
            if (!_isInitialized)
            {
                ResumeLayout(false);
                return _cachedLayoutSize;
            }

            if (_cachedLayoutSize.IsEmpty)
            {
                int top = 0, left = LayoutUtils.GetIndention(ControlRendering, _radioButtonIntegratedSecurity);
                int width = ClientSize.Width;
                _radioButtonIntegratedSecurity.SetBounds(left, top, width - left, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                int gap = LayoutUtils.GetGap(ControlRendering, _radioButtonIntegratedSecurity, _radioButtonUserNameAndPassword);
                top = _radioButtonIntegratedSecurity.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _radioButtonIntegratedSecurity);
                _radioButtonUserNameAndPassword.SetBounds(left, top, width - left, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                gap = LayoutUtils.GetGap(ControlRendering, _radioButtonUserNameAndPassword, _labelUserName);
                top = _radioButtonUserNameAndPassword.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
                int gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
                // The label column takes a quarter of the space right of the indent, less a
                // quarter of the gutter. For example, a width of 400, an indent of 20 and a gutter
                // of 8 give 380 / 4 − 8 / 4 = 93.
                int holdSecondColumn = (ClientSize.Width - left) / 4 - gutter / 4;
                // The Y offset by the height difference bottom-aligns the label with its text box.
                _labelUserName.SetBounds(left, top + (_textBoxUserName.Height - _labelUserName.Height), holdSecondColumn, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                _textBoxUserName.SetBounds(_labelUserName.Right + gutter, top, width - (_labelUserName.Right + gutter), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                gap = LayoutUtils.GetGap(ControlRendering, _labelUserName, _labelPassword);
                top = _textBoxUserName.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
                gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
                holdSecondColumn = (ClientSize.Width - left) / 4 - gutter / 4;
                _labelPassword.SetBounds(left, top + (_textBoxPassword.Height - _labelPassword.Height), holdSecondColumn, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                // The password box is placed from the user-name label's Right edge, so both text
                // boxes share one left edge and one width.
                _textBoxPassword.SetBounds(_labelUserName.Right + gutter, top, width - (_labelUserName.Right + gutter), 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                gap = LayoutUtils.GetGap(ControlRendering, _labelPassword, _radioButtonPrompt);
                top = _textBoxPassword.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _radioButtonPrompt);
                _radioButtonPrompt.SetBounds(left, top, width - left, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                gap = LayoutUtils.GetGap(ControlRendering, _radioButtonPrompt, _promptControlGroup);
                top = _radioButtonPrompt.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _promptControlGroup);
                _promptControlGroup.SetBounds(left, top, width - left, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                gap = LayoutUtils.GetGap(ControlRendering, _promptControlGroup, _radioButtonNoCredentials);
                top = _promptControlGroup.Bottom + gap;
                left = LayoutUtils.GetIndention(ControlRendering, _radioButtonNoCredentials);
                // The height passed here is ignored, because Height is not among the specified
                // bounds.
                _radioButtonNoCredentials.SetBounds(left, top, width - left, _radioButtonNoCredentials.Height, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                top = _radioButtonNoCredentials.Bottom + gap;
                // The desired size is the page width by the last row's bottom plus one more gap.
                _cachedLayoutSize = new Size(Width, top);
            }
            ResumeLayout(false);
            return _cachedLayoutSize;
        }

        /// <summary>
        /// availableSize is not used; the method returns the cached stacked size and lays the page
        /// out first if the cache is stale.
        /// </summary>
        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }

        #endregion

        #region IReportContextProvider overrides

        /// <summary>
        /// Returns the help context for the current panel mode, or Guid.Empty for any mode other
        /// than the two listed.
        /// </summary>
        public override Guid UserContext
        {
            get
            {
                switch (_smartPanelMode)
                {
                    case DataSourceSmartPanelMode.DataSource:
                        return BarcodeContexts.ReportDataSourceSPCredentialsContext;

                    case DataSourceSmartPanelMode.SharedDataSource:
                        return BarcodeContexts.SharedDataSourcesSPCredentialsContext;

                    default:
                        return Guid.Empty;
                }
            }
        }
        #endregion
    }
}
