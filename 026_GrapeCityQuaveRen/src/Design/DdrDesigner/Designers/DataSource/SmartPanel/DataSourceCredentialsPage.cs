/*
 * Builds a smart-panel page that edits a data source's credentials through four radio options and
 * keeps the page in step with the data source's connection string. Picking an option goes through
 * OnRadioButtonCheckedChanged, which enables the matching text boxes with SetEnabledState and then
 * writes connection-string keys and the Prompt property through UpdateLogonInfo; a validated text
 * box writes its single value. In the other direction, change events from the active
 * ConnectionBuilder call UpdateUI, which refills the boxes and picks a radio button. The shared
 * _suppressUIUpdate flag stops UpdateUI while the page is writing, so the page's own writes don't
 * echo back into the controls. DoLayout stacks the controls vertically and caches the resulting
 * size for ILayoutElement.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using System.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// Implements ILayoutElement so a host can ask for the page's laid-out size through
	/// GetDesiredSize.
	/// </summary>
	internal sealed class DataSourceCredentialsPage : DataSourcePageBase, ILayoutElement
	{
		private RadioButtonEx _radioButtonIntegratedSecurity;
		private RadioButtonEx _radioButtonUserNameAndPassword;
		private RadioButtonEx _radioButtonPrompt;
		private RadioButtonEx _radioButtonNoCredentials;

		private TextBoxEx _textBoxUserName;
		private Label _labelUserName;
		private TextBoxEx _textBoxPassword;
		private Label _labelPassword;
		private TextBoxEx _textBoxPrompt;
		private LabelEx _labelPrompt;
		private AssociatedControlGroup _promptControlGroup;

		/// <summary>
		/// Stays false until InitializeComponents has created and added every control; while it is
		/// false, DoLayout positions nothing and returns Size.Empty.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// Set while the page writes to the ConnectionBuilder or the data source, so change events
		/// raised by those writes don't run UpdateUI and overwrite the boxes and radio buttons
		/// mid-edit.
		/// </summary>
		private bool _suppressUIUpdate;
		/// <summary>
		/// Keeps a second Dispose(true) from unhooking the event handlers again.
		/// </summary>
		private bool _disposed;

		private readonly DataSourceSmartPanelMode _smartPanelMode;

		/// <summary>
		/// Holds the size DoLayout last computed; Size.Empty marks it stale, and OnLayout resets it
		/// so the next DoLayout recomputes.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;

		/// <summary>
		/// Each value corresponds to one of the four radio buttons; SetEnabledState and
		/// UpdateLogonInfo both switch on it.
		/// </summary>
		private enum CredentialOption
		{
			IntegratedSecurity = 1,
			UserNameAndPassword = 2,
			Prompt = 3,
			NoConredentials = 4
		}

		/// <summary>
		/// Keys read and written through the ConnectionBuilder indexer; UpdateUI reads the
		/// integrated-security key and acts on True, SSPI, False or an empty value.
		/// </summary>
		private const string SqlServerIntegratedSecurityAuthentication = "Integrated Security";
		private const string SqlServerUserId = "User Id";
		private const string SqlServerPassword = "Password";
		private const string SqlServerPersistSecurityInfo = "Persist Security Info";

		public DataSourceCredentialsPage(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, DataSourceSmartPanelMode smartPanelMode)
			: base(serviceProvider, dataSource, "Credentials_Panel")
		{
			_smartPanelMode = smartPanelMode;
			// Controls must exist before the builder is attached, because UpdateUI below and the
			// builder's change events write into them.
			InitializeComponents();
			SetActiveConnectionBuilder();
			AttachConnectionBuilderEvents();
			// Lets OnConnectionBuilderChanged move the handlers onto a new builder when the active
			// one is replaced.
			ConnectionBuilderManager.ConnectionBuilderChanged += OnConnectionBuilderChanged;

			// With a non-constant connection string the controls keep their defaults: user name
			// and password selected, fields empty, and the prompt box disabled.
			if (ConnectionBuilder.ConnectionString.IsConstant)
				UpdateUI();
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
                return;

            try
            {
                // Unsubscribing drops the references the manager and the builder hold to this
                // page's handlers; when disposing is false nothing is unhooked and _disposed stays
                // false.
                if (disposing)
                {
					ConnectionBuilderManager.ConnectionBuilderChanged -= OnConnectionBuilderChanged;
					DetachConnectionBuilderEvents();

					// _disposed should be true on at least the end of first call with disposing true
					_disposed = true;
				}
            }
            finally
            {
                // Always call base class
                base.Dispose(disposing);
            }
		}

		private void InitializeComponents()
		{
			_isInitialized = false;
			
			this._radioButtonIntegratedSecurity = new RadioButtonEx(ServiceProvider);
			this._radioButtonUserNameAndPassword = new RadioButtonEx(ServiceProvider);
			this._radioButtonPrompt = new RadioButtonEx(ServiceProvider);			
			this._radioButtonNoCredentials  = new RadioButtonEx(ServiceProvider);

			this._textBoxUserName = new TextBoxEx(ServiceProvider, null);
			this._labelUserName = new Label();

			this._textBoxPassword = new TextBoxEx(ServiceProvider, null);
			this._labelPassword = new Label();

			this._textBoxPrompt = new TextBoxEx(ServiceProvider, null);
			this._labelPrompt = new LabelEx(ServiceProvider, null);

			this.SuspendLayout();

			//
			// _radioButtonIntegratedSecurity
			//
			_radioButtonIntegratedSecurity.Text = Resources.DataSourceSmartPanel.UseWindowsAuthentication;
			_radioButtonIntegratedSecurity.CheckedChanged += OnRadioButtonCheckedChanged;
			
			//
			// _radioButtonUserNameAndPassword
			//
			_radioButtonUserNameAndPassword.Text = Resources.DataSourceSmartPanel.UseUserNameAndPassword;
			// Checked is set before the handler is attached, so this default selection runs no
			// UpdateLogonInfo and writes nothing to the connection string.
			_radioButtonUserNameAndPassword.Checked = true;
			_radioButtonUserNameAndPassword.CheckedChanged += OnRadioButtonCheckedChanged;

			//
			// _labelUserName
			// 
			_labelUserName.Text = Resources.DataSourceSmartPanel.UserName;
			_labelUserName.AutoSize = true;

			//
			// _textBoxUserName
			//
			_textBoxUserName.Validated += OnControlValidated;

			//
			// _labelPassword
			//
			_labelPassword.Text = Resources.DataSourceSmartPanel.Password;
			_labelPassword.AutoSize = true;

			//
			// _textBoxPassword
			//
			_textBoxPassword.Validated += OnControlValidated;
			_textBoxPassword.PasswordChar = '*';

			//
			// _radioButtonPrompt
			//
			_radioButtonPrompt.Text = Resources.DataSourceSmartPanel.PromptForCredentials;
			_radioButtonPrompt.CheckedChanged += OnRadioButtonCheckedChanged;

			//
			// _labelPrompt
			// 
			_labelPrompt.Text = Resources.DataSourceSmartPanel.CredentialsPromptLabel;
			_labelPrompt.AutoSize = true;

			//
			// _textBoxPrompt
			//
			_textBoxPrompt.Height = _textBoxPrompt.Font.Height * 6;
            _textBoxPrompt.Multiline = true;
            _textBoxPrompt.ScrollBars = ScrollBars.Both;
			// Starts disabled to match the default user-name-and-password selection, the same
			// state SetEnabledState gives that option.
			_textBoxPrompt.Enabled = false;
			_textBoxPrompt.Validated += OnControlValidated;

			// Pairs the prompt label with its text box, indented one level, so DoLayout can place
			// the pair as a single block under the prompt radio button.
			_promptControlGroup = new AssociatedControlGroup(_labelPrompt, _textBoxPrompt, ServiceProvider);
			_promptControlGroup.Indentions = 1;
			
			//
            // _radioButtonNoCredentials
            //
			_radioButtonNoCredentials.Text = Resources.DataSourceSmartPanel.NoCredentials;
			_radioButtonNoCredentials.CheckedChanged += OnRadioButtonCheckedChanged;

            this.Controls.Add(_radioButtonIntegratedSecurity);
			this.Controls.Add(_radioButtonUserNameAndPassword);
			this.Controls.Add(_labelUserName);
			this.Controls.Add(_textBoxUserName);
			this.Controls.Add(_labelPassword);
			this.Controls.Add(_textBoxPassword);
			this.Controls.Add(_radioButtonPrompt);
			this.Controls.Add(_promptControlGroup);
			this.Controls.Add(_radioButtonNoCredentials);
            // Passing false defers layout, so positions are computed later when OnLayout runs with
            // _isInitialized already true.
            this.ResumeLayout(false);
			
			_isInitialized = true;
		}

		private void OnRadioButtonCheckedChanged(object sender, System.EventArgs e)
		{
			// All four radio buttons share this handler; each branch acts only when its own button
			// is now checked, so a button losing its check does nothing.
			if (sender.Equals(_radioButtonUserNameAndPassword))
			{
				if (_radioButtonUserNameAndPassword.Checked)
				{
					// The enabled state is set first, and UpdateLogonInfo then reads the current
					// text box values for this option.
					SetEnabledState(CredentialOption.UserNameAndPassword);
					UpdateLogonInfo(CredentialOption.UserNameAndPassword);
				}
			}
			else if (sender.Equals(_radioButtonIntegratedSecurity))
			{
				if (_radioButtonIntegratedSecurity.Checked)
				{
					SetEnabledState(CredentialOption.IntegratedSecurity);
					UpdateLogonInfo(CredentialOption.IntegratedSecurity);
				}
			}
			else if (sender.Equals(_radioButtonPrompt))
			{
				if (_radioButtonPrompt.Checked)
				{
					SetEnabledState(CredentialOption.Prompt);
					UpdateLogonInfo(CredentialOption.Prompt);
				}
			}
			else if (sender.Equals(_radioButtonNoCredentials))
			{
				if (_radioButtonNoCredentials.Checked)
				{
					SetEnabledState(CredentialOption.NoConredentials);
					UpdateLogonInfo(CredentialOption.NoConredentials);
				}
			}
		}

		private void OnControlValidated(object sender, System.EventArgs e)
		{
			try
			{
				// Raised before any write so the builder's change events can't refill the boxes
				// while this value is stored; the finally clears it on every path, including the
				// early return.
				_suppressUIUpdate = true;
				if (sender.Equals(_textBoxPrompt))
				{
					// Compared with the stored prompt without regard to case; when they match, no
					// ComponentUpdate scope is opened and nothing is written.
					if (string.Compare(_textBoxPrompt.Text, DataSource.ConnectionProperties.Prompt, true, CultureInfo.InvariantCulture) == 0)
						return;

					using (new ComponentUpdate(Report, DataSourcesDescriptor))
					{
						DataSource.ConnectionProperties.Prompt = _textBoxPrompt.Text;
					}
				}
				else if (sender.Equals(_textBoxUserName))
				{
					// User name and password go straight into the connection string under the User
					// Id and Password keys.
					ConnectionBuilder[SqlServerUserId] = _textBoxUserName.Text;
				}
				else if (sender.Equals(_textBoxPassword))
				{
					ConnectionBuilder[SqlServerPassword] = _textBoxPassword.Text;
				}
			}
			finally
			{
				_suppressUIUpdate = false;
			}
		}

		private void OnConnectionStringChanged(object sender, System.EventArgs e)
		{
			// Uses the same constant check as the constructor, so a non-constant string leaves the
			// controls as they are.
			if (ConnectionBuilder.ConnectionString.IsConstant)
				UpdateUI();
		}

		private void OnConnectionPropertyChanged(object sender, System.EventArgs e)
		{
			// Property changes refresh the page without the constant check.
			UpdateUI();
		}

		private ConnectionBuilder ConnectionBuilder
		{
			get
			{
				// Creates the builder on first access if none is active yet.
				if (_activeConnectionBuilder == null)
					SetActiveConnectionBuilder();

				return _activeConnectionBuilder;
			}
		}

		private ConnectionBuilder _activeConnectionBuilder;

		private void SetActiveConnectionBuilder()
		{
			// The manager is built from the data source's current connect string and provider, so
			// the builder reflects the values stored at the moment of this call.
			ConnectionBuilderManager connectionBuilderManager = ConnectionBuilderManager.Create(ServiceProvider, DataSource.ConnectionProperties.ConnectString, DataSource.ConnectionProperties.DataProvider);
			_activeConnectionBuilder = connectionBuilderManager.ConnectionBuilder;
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
			if (_activeConnectionBuilder != null)
			{
				_activeConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
				_activeConnectionBuilder.ConnectionPropertyChanged += OnConnectionPropertyChanged;
			}
		}

		private void OnConnectionBuilderChanged(object sender, System.EventArgs e)
		{
			// Handlers come off the old builder before it is replaced; otherwise the old builder
			// would keep calling UpdateUI after the swap.
			DetachConnectionBuilderEvents();
			SetActiveConnectionBuilder();
			AttachConnectionBuilderEvents();
		}

		private void UpdateUI()
		{
			// Skips the refresh while the page itself is writing.
			if (_suppressUIUpdate)
				return;

			// An empty prompt shows the default prompt text from resources, but the selection
			// logic below still reads the empty stored prompt and does not choose the prompt
			// option.
			string promptText = string.IsNullOrEmpty(DataSource.ConnectionProperties.Prompt) ? Resources.CommonSmartPanel.DefaultCredentialsPrompt : DataSource.ConnectionProperties.Prompt;
			_textBoxPrompt.Text = promptText;

			// show clear text password in the UI or blank password depending on whether password persistence is turned on
			_textBoxPassword.Text = ConnectionBuilder.SavePassword ? ConnectionBuilder[SqlServerPassword] : string.Empty;
			_textBoxUserName.Text = ConnectionBuilder[SqlServerUserId];

			// Options are chosen in priority order: a non-empty prompt, then the data source's
			// IntegratedSecurity flag, then the Integrated Security key. Checking a radio button
			// here runs OnRadioButtonCheckedChanged, whose UpdateLogonInfo writes the chosen
			// option back to the connection string.
			if (DataSource.ConnectionProperties.Prompt.Length > 0)
			{
				//show Prompt user for user name and password
				_radioButtonPrompt.Checked = true;
			}
			else if (DataSource.ConnectionProperties.IntegratedSecurity)
			{
				// show "use integrated security"
				_radioButtonIntegratedSecurity.Checked = true;
			}
			else
			{
				string integratedSecurity = ConnectionBuilder[SqlServerIntegratedSecurityAuthentication];

				// Compared without regard to case, so values such as true or sspi also select
				// integrated security.
				if (string.Compare(integratedSecurity, "True", true, CultureInfo.InvariantCulture) == 0 || string.Compare(integratedSecurity, "SSPI", true, CultureInfo.InvariantCulture) == 0)
				{
					// show "use integrated security"
					_radioButtonIntegratedSecurity.Checked = true;
				}
				else if (string.IsNullOrEmpty(integratedSecurity) || string.Compare(integratedSecurity, "False", true, CultureInfo.InvariantCulture) == 0)
				{
                    if (!_radioButtonUserNameAndPassword.Checked)
                        _radioButtonUserNameAndPassword.Checked = true;
				}
			}
		}

		/// <summary>
		/// Enables only the text boxes the option uses; IntegratedSecurity and NoConredentials
		/// share one branch that disables all three.
		/// </summary>
		private void SetEnabledState(CredentialOption credentialOption)
		{
			switch (credentialOption)
			{
				case CredentialOption.IntegratedSecurity:
				case CredentialOption.NoConredentials:
                    _textBoxPassword.Enabled = false;
					_textBoxPrompt.Enabled = false;
					_textBoxUserName.Enabled = false;
					break;
				case CredentialOption.UserNameAndPassword:
					_textBoxPassword.Enabled = true;
					_textBoxPrompt.Enabled = false;
					_textBoxUserName.Enabled = true;
					break;
				case CredentialOption.Prompt:
					_textBoxPassword.Enabled = false;
					_textBoxPrompt.Enabled = true;
					_textBoxUserName.Enabled = false;
					break;
			}

		}

		private void UpdateLogonInfo(CredentialOption credentialOption)
		{
			// Held for the whole switch because each assignment may raise builder events that
			// would otherwise rerun UpdateUI and re-select a radio button partway through.
			_suppressUIUpdate = true;

			try
			{
				switch (credentialOption)
				{
					// Prompt keeps the prompt text and blanks all four credential keys, so the
					// prompt is the only credential setting left.
					case CredentialOption.Prompt:

						DataSource.ConnectionProperties.Prompt = _textBoxPrompt.Text;
						ConnectionBuilder[SqlServerIntegratedSecurityAuthentication] = string.Empty;
						ConnectionBuilder[SqlServerPersistSecurityInfo] = string.Empty;
						ConnectionBuilder[SqlServerUserId] = string.Empty;
						ConnectionBuilder[SqlServerPassword] = string.Empty;
						break;

					// NoConredentials blanks the same four keys and also clears the prompt.
					case CredentialOption.NoConredentials:

						ConnectionBuilder[SqlServerIntegratedSecurityAuthentication] = string.Empty;
						ConnectionBuilder[SqlServerPersistSecurityInfo] = string.Empty;
						ConnectionBuilder[SqlServerUserId] = string.Empty;
						ConnectionBuilder[SqlServerPassword] = string.Empty;
						DataSource.ConnectionProperties.Prompt = string.Empty;
						break;

					case CredentialOption.IntegratedSecurity:

						// SSPI is one of the values UpdateUI reads back as integrated security;
						// Persist Security Info is set to False, and user, password and prompt are
						// cleared.
						ConnectionBuilder[SqlServerIntegratedSecurityAuthentication] = "SSPI";
						ConnectionBuilder[SqlServerPersistSecurityInfo] = "False";
						ConnectionBuilder[SqlServerUserId] = string.Empty;
						ConnectionBuilder[SqlServerPassword] = string.Empty;
						DataSource.ConnectionProperties.Prompt = string.Empty;
						break;

					case CredentialOption.UserNameAndPassword:

						// Copies both text boxes into the connection string; Persist Security Info
						// is left as it was.
						ConnectionBuilder[SqlServerIntegratedSecurityAuthentication] = string.Empty;
						ConnectionBuilder[SqlServerUserId] = _textBoxUserName.Text;
						ConnectionBuilder[SqlServerPassword] = _textBoxPassword.Text;
						DataSource.ConnectionProperties.Prompt = string.Empty;
						break;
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
			// Clearing the cache forces DoLayout to recompute positions for the new client size.
			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}
		
		#region Layout

		/// <summary>
		/// Places each row below the previous control's bottom plus the gap LayoutUtils gives for
		/// that pair, starting at the indention LayoutUtils gives for its left edge. Returns the
		/// cached size when it isn't empty.
		/// </summary>
		private System.Drawing.Size DoLayout()
		{
			this.SuspendLayout();
			
			if (_isInitialized && _cachedLayoutSize.IsEmpty)
			{
				int top = 0;
				int left = LayoutUtils.GetIndention(ControlRendering,_radioButtonIntegratedSecurity);
				int width = this.ClientSize.Width - left;

				_radioButtonIntegratedSecurity.SetBounds(left, top, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				int verticalSpacing = LayoutUtils.GetGap(ControlRendering, _radioButtonIntegratedSecurity, _radioButtonUserNameAndPassword);
				top = _radioButtonIntegratedSecurity.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering,_radioButtonIntegratedSecurity);
				width = this.ClientSize.Width - left;

				_radioButtonUserNameAndPassword.SetBounds(left, top, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				verticalSpacing = LayoutUtils.GetGap(ControlRendering,_radioButtonUserNameAndPassword, _labelUserName);
				top = _radioButtonUserNameAndPassword.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering,_labelUserName);
				int gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
				// The label gets a quarter of the row minus a quarter of the gutter; for example,
				// width 200, left 0 and gutter 8 give 50 - 2 = 48, so the text box starts at 56
				// and is 144 wide.
				int labelWidth = (this.ClientSize.Width - left) / 4 - gutter / 4;

				// Offsetting by the height difference lines up the label's bottom with the text
				// box's bottom; a 20-pixel box and a 13-pixel label put the label 7 pixels lower.
				_labelUserName.SetBounds(left, top + (_textBoxUserName.Height - _labelUserName.Height), labelWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
				_textBoxUserName.SetBounds(_labelUserName.Right + gutter, top, this.ClientSize.Width - (_labelUserName.Right + gutter), 0, BoundsSpecified.Location | BoundsSpecified.Width);

				verticalSpacing = LayoutUtils.GetGap(ControlRendering, _labelUserName, _labelPassword);
				top = _textBoxUserName.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering,_labelUserName);
				gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
				labelWidth = (this.ClientSize.Width - left) / 4 - gutter / 4;

				_labelPassword.SetBounds(left, top + (_textBoxPassword.Height - _labelPassword.Height), labelWidth, 0, BoundsSpecified.Location | BoundsSpecified.Width);
				// The password box is placed from the user-name label's right edge, so both text
				// boxes share one left edge.
				_textBoxPassword.SetBounds(_labelUserName.Right + gutter, top, this.ClientSize.Width - (_labelUserName.Right + gutter), 0, BoundsSpecified.Location | BoundsSpecified.Width);

				verticalSpacing = LayoutUtils.GetGap(ControlRendering, _labelPassword, _radioButtonPrompt);
				top = _textBoxPassword.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering, _radioButtonPrompt);

				_radioButtonPrompt.SetBounds(left, top, this.ClientSize.Width - left, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				verticalSpacing = LayoutUtils.GetGap(ControlRendering, _radioButtonPrompt, _promptControlGroup);
				top = _radioButtonPrompt.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering, _promptControlGroup);

				_promptControlGroup.SetBounds(left, top, this.ClientSize.Width - left, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				verticalSpacing = LayoutUtils.GetGap(ControlRendering, _promptControlGroup, _radioButtonNoCredentials);
				top = _promptControlGroup.Bottom + verticalSpacing;
				left = LayoutUtils.GetIndention(ControlRendering, _radioButtonNoCredentials);

				_radioButtonNoCredentials.SetBounds(left, top, this.ClientSize.Width - left, _radioButtonNoCredentials.Height, BoundsSpecified.Location | BoundsSpecified.Width);

				// The last gap, the one between the prompt group and the final radio button, is
				// reused as bottom padding.
				top = _radioButtonNoCredentials.Bottom + verticalSpacing;

				// Width is the page's current Width; only the height comes from the layout.
				_cachedLayoutSize = new Size(Width, top);
			}

			this.ResumeLayout(false);

			return _cachedLayoutSize;
		}

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			// availableSize is ignored; the result depends on the page's current ClientSize and
			// the cache.
			return DoLayout();
		}

		#endregion

		#region UserContext
		public override Guid UserContext
        {
            get
            {
				// Returns the help context for the panel mode; any other mode yields Guid.Empty.
				switch (_smartPanelMode)
				{
					case DataSourceSmartPanelMode.DataSource:
						return SmartPanelHelpConstants.ReportDataSourceSPCredentialsContext;
                    case DataSourceSmartPanelMode.SharedDataSource:
						return SmartPanelHelpConstants.SharedDataSourcesSPCredentialsContext;
                }
				return Guid.Empty;
            }
        }
        #endregion
	}
}
