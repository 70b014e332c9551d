/*
 * Edits an OLE DB connection string in a designer smart panel by binding WinForms controls to an
 * OleDbConnectionBuilder and to the data source's connection properties. Edits flow from
 * OnControlValidated and the logon and password handlers into UpdatePropertyValue, which writes,
 * removes or, when saving is off, only stores a key's value on the builder. Builder change events
 * flow back through UpdateUI, which refills the controls. The _suppressUIUpdate flag is raised
 * around the editor's own writes so that UpdateUI returns early meanwhile. Layout is manual:
 * DoLayout stacks the controls top to bottom inside one inner panel and runs on that panel's
 * Layout event and on width changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders;
using GrapeCity.QuaveRen.PageReportModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// The constructor subscribes to the builder's two change events and Dispose unsubscribes them,
	/// so the builder must be the same instance for the editor's whole life.
	/// </summary>
	internal sealed class OleDbConnectionEditor : DesignerActionContainer
	{
		/// <summary>
		/// Also handed to the catalog combo box, so both read the same connection values.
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
		private OpenFileDialog _openDialog;
		/// <summary>
		/// Its ConnectionProperties.IntegratedSecurity flag takes precedence over the connection
		/// string when UpdateUI picks the logon radio button.
		/// </summary>
		private DataSource _dataSource;
		/// <summary>
		/// Stays false while InitializeComponents runs, so the PerformLayout call made there
		/// reaches DoLayout but places nothing.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// Raised inside try/finally by every handler that writes to the builder and lowered again
		/// in finally, so a thrown exception cannot leave UpdateUI disabled.
		/// </summary>
		private bool _suppressUIUpdate;
		private string _passwordKey = "Password";
		/// <summary>
		/// Holds every control. DoLayout sets its height to the bottom of the last row, and the
		/// editor's AutoScroll scrolls it when it is taller than the client area.
		/// </summary>
		private Panel _layout;
		public OleDbConnectionEditor(IServiceProvider serviceProvider, OleDbConnectionBuilder oleDbConnectionBuilder, DataSource dataSource)
			: base(serviceProvider, false)
		{
			// The null check comes before the event subscriptions, so a null builder throws before
			// anything is attached.
			_oleDbConnectionBuilder = oleDbConnectionBuilder ?? throw new ArgumentNullException("oleDbConnectionBuilder");
			_oleDbConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
			_oleDbConnectionBuilder.ConnectionPropertyChanged += OnConnectionPropertyChanged;
			_dataSource = dataSource ?? throw new ArgumentNullException("dataSource");
			InitializeComponents();

			// Controls are filled only for a constant connection string; otherwise they keep their
			// defaults, with the user name and password radio button checked.
			if (_oleDbConnectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
				// Must follow UpdateUI because it reads the password box that UpdateUI has just
				// filled.
				SetInitialSavePasswordState();
			}
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				// Detaches the handlers so that later builder events no longer call into a
				// disposed editor.
				_oleDbConnectionBuilder.ConnectionStringChanged -= OnConnectionStringChanged;
				_oleDbConnectionBuilder.ConnectionPropertyChanged -= OnConnectionPropertyChanged;
			}
			base.Dispose(isDisposing);
		}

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
			_initialCatalogComboBox = new InitialCatalogComboBox(ServiceProvider, _oleDbConnectionBuilder);

			// Layout stays suspended while the controls are configured, so no layout pass runs
			// until the transaction ends.
			using (new SuspendLayoutTransaction(this))
			{
				AutoScroll = true;
				Controls.Clear();

				_openDialog.CheckFileExists = true;
				_openDialog.RestoreDirectory = true;
				_openDialog.Title = Resources.DataSourceSmartPanel.AccessDatabaseFileDialogTitle;

				_labelOleDbProvider.Text = Resources.DataSourceSmartPanel.OleDbProvider;
				_oleDbProviderComboBox.Validated += OnControlValidated;
				_oleDbProviderComboBox.TextChanged += OnDbProviderChanged;
				_oleDbProviderControlGroup = new AssociatedControlGroup(_labelOleDbProvider, _oleDbProviderComboBox, ServiceProvider);

				_labelServerFileNameCaption.Text = Resources.DataSourceSmartPanel.EnterServerOrFileNameHeading;
				_textBoxServerFileName.Validated += OnControlValidated;
				_buttonFileName.Text = "...";
				// Shown only when the provider text equals one of the two provider names tested in
				// OnDbProviderChanged.
				_buttonFileName.Visible = false;
				// Setting Text in code does not raise Validated, so the handler is called directly
				// to push the chosen file into the "Data Source" key.
				_buttonFileName.Click += (a, b) =>
				{
					if (_openDialog.ShowDialog(this) != DialogResult.OK)
						return;
					_textBoxServerFileName.Text = _openDialog.FileName;
					OnControlValidated(_textBoxServerFileName, EventArgs.Empty);
				};

				_labelServerFileName.Text = Resources.DataSourceSmartPanel.ServerOrFileName;
				_labelServerFileName.AutoSize = true;
				_labelServerFileName.Indentions = 1;
				_labelServerFileName.TextAlign = ContentAlignment.MiddleRight;

				_labelLocation.Text = Resources.DataSourceSmartPanel.ServerLocation;
				_labelLocation.AutoSize = true;
				_labelLocation.Indentions = 1;
				_labelLocation.TextAlign = ContentAlignment.MiddleRight;
				_textBoxLocation.Validated += OnControlValidated;

				_labelLogonCaption.Text = Resources.DataSourceSmartPanel.LogonToServer;

				_radioButtonIntegratedSecurity.Text = Resources.DataSourceSmartPanel.UseNTIntegratedSecurity;
				_radioButtonIntegratedSecurity.CheckedChanged += OnRadioButtonCheckedChanged;
				_radioButtonIntegratedSecurity.Indentions = 1;

				_radioButtonUseUserNameAndPassword.Text = Resources.DataSourceSmartPanel.UseUserNameAndPassword;
				// Checked before CheckedChanged is subscribed, so this default raises no handler
				// and writes nothing to the builder.
				_radioButtonUseUserNameAndPassword.Checked = true;
				_radioButtonUseUserNameAndPassword.CheckedChanged += OnRadioButtonCheckedChanged;
				_radioButtonUseUserNameAndPassword.Indentions = 1;

				_labelUserName.Text = Resources.DataSourceSmartPanel.UserName;
				_labelUserName.AutoSize = true;
				_labelUserName.Indentions = 1;
				_textBoxUserName.Validated += OnControlValidated;

				_labelPassword.Text = Resources.DataSourceSmartPanel.Password;
				_labelPassword.AutoSize = true;
				_labelPassword.Indentions = 1;

				_textBoxPassword.PasswordChar = '*';
				_textBoxPassword.Validated += OnControlValidated;
				// Fires on every keystroke and also when UpdateUI or the blank-password box sets
				// the text, so the builder's stored password follows the box continuously.
				_textBoxPassword.TextChanged += OnTextBoxPassword_TextChanged;

				_checkBoxBlankPassword.Text = Resources.DataSourceSmartPanel.BlankPassword;
				_checkBoxBlankPassword.CheckedChanged += OnBlankPasswordCheckedChanged;

				_checkBoxAllowSavingPassword.Text = Resources.DataSourceSmartPanel.AllowSavingPassword;
				_checkBoxAllowSavingPassword.CheckedChanged += OnAllowSavingPasswordCheckedChanged;

				_labelInitialCatalog.Text = Resources.DataSourceSmartPanel.InitialCatalog;
				_initialCatalogComboBox.Validated += OnControlValidated;
				_initialCatalogComboBox.Indentions = 1;
				_initialCatalogControlGroup = new AssociatedControlGroup(_labelInitialCatalog, _initialCatalogComboBox, ServiceProvider);

				_layout = new Panel()
				{
					Margin = Padding.Empty,
					Padding = Padding.Empty,
					Controls =
					{
						_oleDbProviderControlGroup,
						_labelServerFileNameCaption,
						_labelServerFileName,
						_textBoxServerFileName,
						_buttonFileName,
						_labelLocation,
						_textBoxLocation,
						_labelLogonCaption,
						_radioButtonIntegratedSecurity,
						_radioButtonUseUserNameAndPassword,
						_labelUserName,
						_textBoxUserName,
						_labelPassword,
						_textBoxPassword,
						_checkBoxBlankPassword,
						_checkBoxAllowSavingPassword,
						_initialCatalogControlGroup
					}
				};
				// Every layout pass of the inner panel recomputes all bounds.
				_layout.Layout += (_, _) => DoLayout();
				_layout.PerformLayout();
				Controls.Add(_layout);
			}

			_isInitialized = true;
		}

		private void OnTextBoxPassword_TextChanged(object sender, EventArgs e)
		{
			// StorePassword runs first. UpdatePropertyValue then writes the key only when saving
			// is on and the value has changed.
			_oleDbConnectionBuilder.StorePassword(_textBoxPassword.Text);
			// Uses the same provider-specific key that Validated writes.
			UpdatePropertyValue(_textBoxPassword.Text, _oleDbConnectionBuilder.GetPasswordKey());
		}

		/// <summary>
		/// Runs on every text change of the provider box, including the one UpdateUI makes. The
		/// first provider name gets a file button, the matching file filter and no integrated
		/// security. The second gets a file button and its own filter. Any other provider hides the
		/// button.
		/// </summary>
		private void OnDbProviderChanged(object sender, EventArgs e)
		{
			var isJet = _oleDbProviderComboBox.Text == "Microsoft.Jet.OLEDB.4.0";
			var isAce = _oleDbProviderComboBox.Text == "Microsoft.ACE.OLEDB.12.0";

			// For either of the two names the "Password" key is removed; for any other provider
			// the "Jet OLEDB:Database Password" key is removed.
			_oleDbConnectionBuilder.Remove((isJet || isAce) ? "Password" : "Jet OLEDB:Database Password");

			// Re-enabled first, so leaving the first provider makes the radio usable again, though
			// it is not re-checked.
			_radioButtonIntegratedSecurity.Enabled = true;
			_buttonFileName.Visible = false;
			if (isJet)
			{
				_buttonFileName.Visible = true;
				_openDialog.Filter = Resources.DataSourceSmartPanel.MdbFileDialogFilter;
				DisableIntegratedSecurity();
			}
			else if (isAce)
			{
				_buttonFileName.Visible = true;
				_openDialog.Filter = Resources.DataSourceSmartPanel.AceFileDialogFilter;
			}
		}

		/// <summary>
		/// Checking the user name radio raises its CheckedChanged handler when the state actually
		/// changes. UpdateLogonInfo is also called directly, so the builder is updated even when
		/// that radio was already checked and no event fires.
		/// </summary>
		private void DisableIntegratedSecurity()
		{
			_radioButtonIntegratedSecurity.Enabled = false;
			_radioButtonIntegratedSecurity.Checked = false;
			_radioButtonUseUserNameAndPassword.Checked = true;
			_dataSource.ConnectionProperties.IntegratedSecurity = false;
			UpdateLogonInfo(LogonSecurityOption.UserNameAndPassword);
		}

		/// <summary>
		/// A switch raises CheckedChanged on both radios, once for the one unchecked and once for
		/// the one checked. Only the event of the newly checked radio acts. Clicking integrated
		/// security therefore ignores the user name radio's event, then disables the credential
		/// controls and rewrites the logon keys once.
		/// </summary>
		private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			if ((sender.Equals(_radioButtonUseUserNameAndPassword) && _radioButtonUseUserNameAndPassword.Checked) ||
				(sender.Equals(_radioButtonIntegratedSecurity) && _radioButtonIntegratedSecurity.Checked))
			{
				SetDisabledStates((sender.Equals(_radioButtonIntegratedSecurity)) ? LogonSecurityOption.IntegratedSecurity : LogonSecurityOption.UserNameAndPassword);
				UpdateLogonInfo((sender.Equals(_radioButtonIntegratedSecurity)) ? LogonSecurityOption.IntegratedSecurity : LogonSecurityOption.UserNameAndPassword);
			}
		}

		/// <summary>
		/// Maps the sender to its connection string key; a sender not listed writes nothing. The
		/// user name and password keys come from the builder instead of fixed strings.
		/// </summary>
		private void OnControlValidated(object sender, EventArgs e)
		{
			try
			{
				_suppressUIUpdate = true;

				if (sender.Equals(_oleDbProviderComboBox))
				{
					UpdatePropertyValue(_oleDbProviderComboBox.Text, "Provider");
				}
				else if (sender.Equals(_textBoxServerFileName))
				{
					UpdatePropertyValue(_textBoxServerFileName.Text, "Data Source");
				}
				else if (sender.Equals(_textBoxLocation))
				{
					UpdatePropertyValue(_textBoxLocation.Text, "Location");
				}
				else if (sender.Equals(_textBoxUserName))
				{
					UpdatePropertyValue(_textBoxUserName.Text, _oleDbConnectionBuilder.GetUsernameKey());
				}
				else if (sender.Equals(_textBoxPassword))
				{
					UpdatePropertyValue(_textBoxPassword.Text, _oleDbConnectionBuilder.GetPasswordKey());
				}
				else if (sender.Equals(_initialCatalogComboBox))
				{
					UpdatePropertyValue(_initialCatalogComboBox.Text, "Initial Catalog");
				}
			}
			finally
			{
				_suppressUIUpdate = false;
			}
		}

		/// <summary>
		/// When checked, the password kept by the builder is copied into the password key and
		/// "Persist Security Info" is set to "True". When unchecked, both keys are removed. Update
		/// runs in finally after the flag is lowered, so any change event it raises can reach
		/// UpdateUI.
		/// </summary>
		private void OnAllowSavingPasswordCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				_suppressUIUpdate = true;
				if (_checkBoxAllowSavingPassword.Checked)
				{
					_oleDbConnectionBuilder[_oleDbConnectionBuilder.GetPasswordKey()] = _oleDbConnectionBuilder.GetPassword();
					_oleDbConnectionBuilder["Persist Security Info"] = "True";
				}
				else
				{
					_oleDbConnectionBuilder.Remove(_oleDbConnectionBuilder.GetPasswordKey());
					_oleDbConnectionBuilder.Remove("Persist Security Info");
				}
				_oleDbConnectionBuilder.SavePassword = _checkBoxAllowSavingPassword.Checked;
			}
			finally
			{
				_suppressUIUpdate = false;
				_oleDbConnectionBuilder.Update();
			}
		}

		private void OnBlankPasswordCheckedChanged(object sender, EventArgs e)
		{
			try
			{
				_suppressUIUpdate = true;
				// Unchecking only re-enables the box; the password stays empty until the user
				// types one.
				_textBoxPassword.Enabled = _checkBoxBlankPassword.Checked == false;
				if (_checkBoxBlankPassword.Checked)
				{
					// Clearing the box raises its TextChanged handler, which stores the empty
					// password. The key is then written as empty even when saving is off.
					_textBoxPassword.Text = string.Empty;
					_oleDbConnectionBuilder[_oleDbConnectionBuilder.GetPasswordKey()] = string.Empty;
				}
			}
			finally
			{
				_suppressUIUpdate = false;
			}
		}

		/// <summary>
		/// A non-constant connection string leaves the controls untouched. Property changes,
		/// handled next, always attempt a refresh.
		/// </summary>
		private void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_oleDbConnectionBuilder.ConnectionString.IsConstant)
				UpdateUI();
		}

		private void OnConnectionPropertyChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Setting these controls raises their own handlers: password TextChanged stores the text,
		/// radio changes rewrite the logon keys, the save box adds or removes the password keys,
		/// and the provider text change removes a password key and toggles the file button. The
		/// provider is set last.
		/// </summary>
		private void UpdateUI()
		{
			if (_suppressUIUpdate)
				return;

			_textBoxServerFileName.Text = _oleDbConnectionBuilder["Data Source"];
			_textBoxLocation.Text = _oleDbConnectionBuilder["Location"];
			_textBoxUserName.Text = _oleDbConnectionBuilder[_oleDbConnectionBuilder.GetUsernameKey()];
			_textBoxPassword.Text = _oleDbConnectionBuilder.GetPassword();
			if (_dataSource.ConnectionProperties.IntegratedSecurity)
			{
				_radioButtonIntegratedSecurity.Checked = true;
			}
			else
			{
				// Compared case-insensitively: "True" or "SSPI" selects integrated security, and
				// an empty value or "False" selects user name and password. Any other value leaves
				// the radios as they are.
				var securityInfo = _oleDbConnectionBuilder["Integrated Security"];
				if (string.Compare(securityInfo, "True", true, CultureInfo.InvariantCulture) == 0 ||
					string.Compare(securityInfo, "SSPI", true, CultureInfo.InvariantCulture) == 0)
					_radioButtonIntegratedSecurity.Checked = true;
				else if (securityInfo.Length == 0 ||
					string.Compare(securityInfo, "False", true, CultureInfo.InvariantCulture) == 0)
				{
					if (!_radioButtonUseUserNameAndPassword.Checked)
						_radioButtonUseUserNameAndPassword.Checked = true;
				}
			}
			_initialCatalogComboBox.Text = _oleDbConnectionBuilder["Initial Catalog"];
			// The check box follows the builder's SavePassword flag. Its handler runs only when
			// the state actually changes.
			if (_oleDbConnectionBuilder.SavePassword)
			{
				if (!_checkBoxAllowSavingPassword.Checked)
					_checkBoxAllowSavingPassword.Checked = true;
			}
			else
			{
				if (_checkBoxAllowSavingPassword.Checked)
					_checkBoxAllowSavingPassword.Checked = false;
			}

			_oleDbProviderComboBox.Text = _oleDbConnectionBuilder["Provider"];
		}

		/// <summary>
		/// Checks the save box only when the password box holds text, for example a loaded password
		/// "x". That raises the save handler, which writes the password key and "Persist Security
		/// Info". An empty box leaves it unchecked.
		/// </summary>
		public void SetInitialSavePasswordState()
		{
			_checkBoxAllowSavingPassword.Checked = _textBoxPassword.Text.Length > 0;
		}

		/// <summary>
		/// Worked cases: the password key with saving off only updates the builder's stored
		/// password and leaves the connection string alone. The password key with saving on is
		/// written even when empty. Any other key given an empty value is removed, so clearing
		/// Location from "srv" to "" deletes the key and then calls Update.
		/// </summary>
		private void UpdatePropertyValue(string newValue, string key)
		{
			var oldValue = _oleDbConnectionBuilder[key];
			// A value equal to the stored one is not written; a change of letter case, for example a
			// password "abc" to "ABC", is written.
			if (string.Equals(newValue, oldValue, StringComparison.Ordinal))
				return;

			var isPasswordKey = key == _oleDbConnectionBuilder.GetPasswordKey();
			if (isPasswordKey && !_oleDbConnectionBuilder.SavePassword)
			{
				_oleDbConnectionBuilder.StorePassword(newValue);
				return;
			}

			if (isPasswordKey || newValue != string.Empty)
				_oleDbConnectionBuilder[key] = newValue;
			else
			{
				_oleDbConnectionBuilder.Remove(key);
				_oleDbConnectionBuilder.Update();
			}
		}

		/// <summary>
		/// Integrated security disables the user name box, the password box and both password check
		/// boxes; user name and password re-enables all four.
		/// </summary>
		private void SetDisabledStates(LogonSecurityOption logonSecurityOption)
		{
			var isUserNameAndPassword = logonSecurityOption == LogonSecurityOption.UserNameAndPassword;
			_textBoxUserName.Enabled = _textBoxPassword.Enabled = _checkBoxBlankPassword.Enabled = _checkBoxAllowSavingPassword.Enabled = isUserNameAndPassword;
		}

		/// <summary>
		/// With user name and password, both boxes are written and "Integrated Security" is removed
		/// through an empty value. With integrated security, the user name key is removed, the
		/// password is emptied (written or only stored, depending on SavePassword), "Integrated
		/// Security" becomes "SSPI" and "Persist Security Info" becomes "False".
		/// </summary>
		private void UpdateLogonInfo(LogonSecurityOption logonSecurityOption)
		{
			try
			{
				_suppressUIUpdate = true;
				switch (logonSecurityOption)
				{
					case LogonSecurityOption.UserNameAndPassword:
						UpdatePropertyValue(_textBoxUserName.Text, _oleDbConnectionBuilder.GetUsernameKey());
						UpdatePropertyValue(_textBoxPassword.Text, _oleDbConnectionBuilder.GetPasswordKey());
						UpdatePropertyValue(string.Empty, "Integrated Security");
						break;
					case LogonSecurityOption.IntegratedSecurity:
						UpdatePropertyValue(string.Empty, _oleDbConnectionBuilder.GetUsernameKey());
						UpdatePropertyValue(string.Empty, _oleDbConnectionBuilder.GetPasswordKey());
						UpdatePropertyValue("SSPI", "Integrated Security");
						UpdatePropertyValue("False", "Persist Security Info");
						break;
				}
			}
			finally
			{
				_suppressUIUpdate = false;
			}
		}

		protected override void OnResize(EventArgs eventargs)
		{
			// Relayout runs only when the client width differs from the panel's width. Height is
			// set by the content and scrolled by AutoScroll.
			var cachedWidth = _layout.Width;
			if (cachedWidth != ClientSize.Width)
				_layout.PerformLayout();
			base.OnResize(eventargs);
		}

		private void DoLayout()
		{
			if (!_isInitialized)
				return;

			using (new SuspendLayoutTransaction(_layout, true))
			{
				// The panel width is fixed first so that children are placed against the current
				// client width.
				_layout.SetBounds(0, 0, ClientSize.Width, 0, BoundsSpecified.Width);

				const BoundsSpecified controlBounds = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;

				int top = 0;
				int indent = LayoutUtils.GetIndention(ControlRendering, _oleDbProviderControlGroup);
				int width = ClientSize.Width;

				_oleDbProviderControlGroup.SetBounds(indent, top, width - indent, _oleDbProviderControlGroup.GetDesiredSize(Size).Height, controlBounds | BoundsSpecified.Height);

				var gap = LayoutUtils.GetGap(ControlRendering, _oleDbProviderControlGroup, _labelServerFileNameCaption);
				top = _oleDbProviderControlGroup.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelServerFileNameCaption);

				_labelServerFileNameCaption.SetBounds(indent, top, width - indent, 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelServerFileNameCaption, _labelServerFileName);
				top = _labelServerFileNameCaption.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelServerFileName);
				int gutter = LayoutUtils.GetGutter(ControlRendering, _labelServerFileName, _textBoxServerFileName);
				// Labels take about a quarter of the row. With width 400, indent 16 and gutter 8,
				// the label is 384/4 - 8/4 = 94 wide. The text box then starts at 16 + 94 + 8 =
				// 118 and is 282 wide, or 248 when the 30-pixel button and a 4-pixel half gutter
				// are shown.
				int labelFileNameWidth = (ClientSize.Width - indent) / 4 - gutter / 4;
				_labelServerFileName.SetBounds(indent, top, labelFileNameWidth, 0, controlBounds);

				const int btnWidth = 30;
				_buttonFileName.Height = _textBoxServerFileName.Height;
				// The button is right-aligned at x = width - 30. Its height was just set to the
				// text box's height, so the vertical offset is zero.
				_buttonFileName.SetBounds(width - btnWidth, top + (_textBoxServerFileName.Height - _buttonFileName.Height) / 2, btnWidth, _textBoxServerFileName.Height, controlBounds);
				_textBoxServerFileName.SetBounds(_labelServerFileName.Right + gutter, top, width - (_labelServerFileName.Right + gutter) - (!_buttonFileName.Visible ? 0 : gutter / 2 + _buttonFileName.Width), 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelServerFileName, _labelLocation);
				top = _textBoxServerFileName.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelLocation);
				gutter = LayoutUtils.GetGutter(ControlRendering, _labelLocation, _textBoxLocation);
				int labelLocationWidth = (ClientSize.Width - indent) / 4 - gutter / 4;
				_labelLocation.SetBounds(indent, top, labelLocationWidth, 0, controlBounds);
				// Aligned to the server label's right edge, so both text boxes share one left
				// edge.
				_textBoxLocation.SetBounds(_labelServerFileName.Right + gutter, top, width - (_labelServerFileName.Right + gutter), 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelLocation, _labelLogonCaption);
				top = _textBoxLocation.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelLogonCaption);
				_labelLogonCaption.SetBounds(indent, top, width, 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelLogonCaption, _radioButtonIntegratedSecurity);
				top = _labelLogonCaption.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _radioButtonIntegratedSecurity);
				_radioButtonIntegratedSecurity.SetBounds(indent, top, width, 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _radioButtonIntegratedSecurity, _radioButtonUseUserNameAndPassword);
				top = _radioButtonIntegratedSecurity.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _radioButtonUseUserNameAndPassword);
				_radioButtonUseUserNameAndPassword.SetBounds(indent, top, width, 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _radioButtonUseUserNameAndPassword, _labelUserName);
				top = _radioButtonUseUserNameAndPassword.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
				gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
				int labelUserWidth = (ClientSize.Width - indent) / 4 - gutter / 4;
				// Shifted down by the height difference, so the label's bottom lines up with the
				// text box's bottom.
				_labelUserName.SetBounds(indent, top + (_textBoxUserName.Height - _labelUserName.Height), labelUserWidth, 0, controlBounds);
				_textBoxUserName.SetBounds(_labelUserName.Right + gutter, top, width - (_labelUserName.Right + gutter), 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelUserName, _labelPassword);
				top = _textBoxUserName.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _labelUserName);
				gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
				int labelPasswordWidth = (ClientSize.Width - indent) / 4 - gutter / 4;
				_labelPassword.SetBounds(indent, top + (_textBoxPassword.Height - _labelPassword.Height), labelPasswordWidth, 0, controlBounds);
				// Measured from the user name label, so the password box lines up with the user
				// name box.
				_textBoxPassword.SetBounds(_labelUserName.Right + gutter, top, width - (_labelUserName.Right + gutter), 0, controlBounds);

				gap = LayoutUtils.GetGap(ControlRendering, _labelPassword, _checkBoxBlankPassword);
				top = _textBoxPassword.Bottom + gap;
				var preferredSizeBlank = _checkBoxBlankPassword.GetPreferredSize(new Size(int.MaxValue, 0));
				var preferredSizeSaving = _checkBoxAllowSavingPassword.GetPreferredSize(new Size(int.MaxValue, 0));
				gutter = LayoutUtils.GetGutter(ControlRendering, _checkBoxBlankPassword, _checkBoxAllowSavingPassword);
				_checkBoxBlankPassword.SetBounds(_textBoxPassword.Left, top, preferredSizeBlank.Width + 4, 0, controlBounds);


				// The save box sits beside the blank box when the rest of the row fits its
				// preferred width. With width 400, the blank box ending at 200 and gutter 8, 192
				// pixels remain, enough for a box 150 wide. Otherwise both boxes are stacked at
				// full width.
				if (width - (_checkBoxBlankPassword.Right + gutter) >= preferredSizeSaving.Width)
				{
					_checkBoxAllowSavingPassword.SetBounds(_checkBoxBlankPassword.Right + gutter, top, width - (_checkBoxBlankPassword.Right + gutter), 0, controlBounds);
				}
				else
				{
					_checkBoxBlankPassword.SetBounds(_textBoxPassword.Left, top, width, 0, controlBounds);
					gap = LayoutUtils.GetGap(ControlRendering, _textBoxPassword, _checkBoxBlankPassword);
					top = _checkBoxBlankPassword.Bottom + gap;
					_checkBoxAllowSavingPassword.SetBounds(_textBoxPassword.Left, top, width, 0, controlBounds);
				}

				gap = LayoutUtils.GetGap(ControlRendering, _checkBoxAllowSavingPassword, _checkBoxBlankPassword);
				top = _checkBoxAllowSavingPassword.Bottom + gap;
				indent = LayoutUtils.GetIndention(ControlRendering, _initialCatalogControlGroup);
				_initialCatalogControlGroup.SetBounds(indent, top, width, _initialCatalogControlGroup.GetDesiredSize(Size).Height, controlBounds | BoundsSpecified.Height);

				top = _initialCatalogControlGroup.Bottom;
				// The panel's height becomes the bottom of the last group, which gives AutoScroll
				// its scroll extent.
				_layout.SetBounds(0, 0, 0, top, BoundsSpecified.Height);
				// If the client width no longer matches the panel width after the children are
				// placed, the panel width is set again.
				if (_layout.Width != ClientSize.Width)
					_layout.SetBounds(0, 0, ClientSize.Width, 0, BoundsSpecified.Width);
			}
		}
	}
}
