/*
 * Two-way editor for the logon part of a SQL Server connection: radio buttons choose Windows or
 * SQL authentication, text boxes hold the user name and password, and a check box sets whether the
 * password is saved. User edits are written into SqlConnectionBuilder keys, and the builder's
 * change events call UpdateUI to refresh the controls. _suppressUIUpdate is set around each write,
 * so change notifications raised by the panel's own writes do not overwrite the controls mid-edit.
 * Layout is computed in DoLayout and cached until OnLayout clears the cache.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using IControlRendering = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.IControlRendering;
using SR = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  internal sealed class SqlServerLogonEditor : DesignerActionContainer
  {
    /// <summary>
    /// Source and target of every logon value; the panel subscribes to its events in the
    /// constructor and unsubscribes in Dispose.
    /// </summary>
    private SqlConnectionBuilder _sqlConnectionBuilder = null;

    /// <summary>
    /// Empty means the layout must be recomputed; DoLayout fills it and OnLayout clears it.
    /// </summary>
    private Size _cachedLayoutSize = Size.Empty;

    private ControlGroupHeadingLabel _labelLogonCaption;
    private RadioButtonEx _radioButtonUseWindowsAuthentication;
    private RadioButtonEx _radioButtonUseSQLAuthentication;
    private LabelEx _labelUserName;
    private TextBoxEx _textBoxUserName;
    private LabelEx _labelPassword;
    private TextBoxEx _textBoxPassword;
    private CheckBoxEx _checkBoxSaveMyPassword;

    private GrapeCity.QuaveRen.PageReportModel.DataSource _dataSource;

    /// <summary>
    /// Keeps DoLayout from positioning controls before InitializeComponents has created and added
    /// them.
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// True while the panel writes to the builder, making UpdateUI return at once.
    /// </summary>
    private bool _suppressUIUpdate = false;

    #region Construction and Disposal

    public SqlServerLogonEditor(IServiceProvider serviceProvider, SqlConnectionBuilder sqlConnectionBuilder, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
      : base(serviceProvider, false)
    {
      if (sqlConnectionBuilder == null)
      {
        throw new ArgumentNullException("sqlConnectionBuilder");
      }
      if (dataSource == null)
      {
        throw new ArgumentNullException("dataSource");
      }

      _sqlConnectionBuilder = sqlConnectionBuilder;
      _sqlConnectionBuilder.ConnectionStringChanged += this.OnConnectionStringChanged;
      _sqlConnectionBuilder.ConnectionPropertyChanged += this.OnConnectionPropertyChanged;
      _dataSource = dataSource;
      this.InitializeComponents();
      // The controls are filled from the builder only when its connection string IsConstant;
      // otherwise they keep their defaults.
      if (_sqlConnectionBuilder.ConnectionString.IsConstant)
      {
        this.UpdateUI();
        // Runs after UpdateUI and overrides the check box state it set: the box ends up checked
        // exactly when a password was loaded.
        this.SetInitialSavePasswordState();
      }
      return;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Detaching both handlers stops the builder from calling UpdateUI on a disposed panel.
        if (_sqlConnectionBuilder != null)
        {
          _sqlConnectionBuilder.ConnectionStringChanged -= this.OnConnectionStringChanged;
          _sqlConnectionBuilder.ConnectionPropertyChanged -= this.OnConnectionPropertyChanged;
        }
      }

      base.Dispose(disposing);
    }

    #endregion

    #region Layout

    private void InitializeComponents()
    {
      // Cleared so a layout pass triggered while controls are being added does not run DoLayout on
      // half-built state.
      _isInitialized = false;

      _labelLogonCaption = new ControlGroupHeadingLabel(this.ServiceProvider);
      _radioButtonUseWindowsAuthentication = new RadioButtonEx(this.ServiceProvider);
      _radioButtonUseSQLAuthentication = new RadioButtonEx(this.ServiceProvider);
      _labelUserName = new LabelEx(this.ServiceProvider, null);
      _textBoxUserName = new TextBoxEx(this.ServiceProvider, null);
      _labelPassword = new LabelEx(this.ServiceProvider, null);
      _textBoxPassword = new TextBoxEx(this.ServiceProvider, null);
      _checkBoxSaveMyPassword = new CheckBoxEx(this.ServiceProvider);

      using (new Controls.SuspendLayoutTransaction(this))
      {
        this.Controls.Clear();

        // ControlGroupHeadingLabel
        _labelLogonCaption.Text = SR.DataSourceSmartPanel.LogonToServer;

        // Radio Button: Use windows authentication
        _radioButtonUseWindowsAuthentication.Text = SR.DataSourceSmartPanel.UseWindowsAuthentication;
        _radioButtonUseWindowsAuthentication.CheckedChanged += this.OnRadioButtonCheckedChanged;
        _radioButtonUseWindowsAuthentication.Indentions = 1;
        // Radio Button: Use SQL authentication
        _radioButtonUseSQLAuthentication.Text = SR.DataSourceSmartPanel.UseSqlAuthentication;
        // SQL authentication is the default; it is set before its CheckedChanged handler is
        // attached, so no builder write happens here.
        _radioButtonUseSQLAuthentication.Checked = true;
        _radioButtonUseSQLAuthentication.CheckedChanged += this.OnRadioButtonCheckedChanged;
        _radioButtonUseSQLAuthentication.Indentions = 1;


        // Label: Username
        _labelUserName.Text = SR.DataSourceSmartPanel.UserName;
        _labelUserName.AutoSize = true;
        _labelUserName.TextAlign = ContentAlignment.MiddleRight;
        _labelUserName.Indentions = 2;


        // TextBox: Username
        _textBoxUserName.Validated += this.OnControlValidated;

        // Label: Password
        _labelPassword.Text = SR.DataSourceSmartPanel.Password;
        _labelPassword.AutoSize = true;
        _labelPassword.TextAlign = ContentAlignment.MiddleRight;
        _labelPassword.Indentions = 2;

        // TextBox: Password
        _textBoxPassword.PasswordChar = '*';
        _textBoxPassword.Validated += this.OnControlValidated;

        // CheckBox: Save my password
        _checkBoxSaveMyPassword.Text = SR.DataSourceSmartPanel.SaveMyPassword;
        _checkBoxSaveMyPassword.CheckedChanged += this.OnCheckboxCheckedChanged;

        this.Controls.Add(_labelLogonCaption);
        this.Controls.Add(_radioButtonUseWindowsAuthentication);
        this.Controls.Add(_radioButtonUseSQLAuthentication);
        this.Controls.Add(_labelUserName);
        this.Controls.Add(_textBoxUserName);
        this.Controls.Add(_labelPassword);
        this.Controls.Add(_textBoxPassword);
        this.Controls.Add(_checkBoxSaveMyPassword);
      }

      _isInitialized = true;
    }


    #endregion

    #region Events
    // Hadling of internal "events"
    // This section handles events generated by UI controls
    // It updates the form to reflect view of the connection string that exists in the Data Connection dialog
    #region User Interface Event Handling

    private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
    {
      // Unchecking the other radio also raises CheckedChanged; the Checked tests ignore that
      // event, so each switch updates the builder once.
      if (sender.Equals(_radioButtonUseSQLAuthentication) && _radioButtonUseSQLAuthentication.Checked && _radioButtonUseSQLAuthentication.Checked)
      {
        this.SetDisabledStates(LogonSecurityOption.UserNameAndPassword);
        this.UpdateLogonInfo(LogonSecurityOption.UserNameAndPassword);
        return;
      }

      if (sender.Equals(_radioButtonUseWindowsAuthentication) && _radioButtonUseWindowsAuthentication.Checked && _radioButtonUseWindowsAuthentication.Checked)
      {
        this.SetDisabledStates(LogonSecurityOption.IntegratedSecurity);
        this.UpdateLogonInfo(LogonSecurityOption.IntegratedSecurity);
        return;
      }

      return;
    }

    /// <summary>
    /// On leaving a text box, writes only that box's key, leaving the other logon keys untouched.
    /// </summary>
    private void OnControlValidated(object sender, EventArgs e)
    {
      try
      {
        _suppressUIUpdate = true;

        if (sender.Equals(_textBoxUserName))
        {
          this.UpdatePropertyValue(_textBoxUserName.Text, "User Id");
          return;
        }

        if (sender.Equals(_textBoxPassword))
        {
          this.UpdatePropertyValue(_textBoxPassword.Text, "Password");
          return;
        }
      }
      finally
      {
        _suppressUIUpdate = false;
      }

      return;
    }

    private void OnCheckboxCheckedChanged(object sender, EventArgs e)
    {
      try
      {
        _suppressUIUpdate = true;

        // Only the builder's SavePassword flag changes here; Persist Security Info is written only
        // when the authentication radio changes.
        _sqlConnectionBuilder.SavePassword = _checkBoxSaveMyPassword.Checked; 
      }
      finally
      {
        _suppressUIUpdate = false;
      } 
    }

    #endregion

    #region Connection String Event Handling

    private void OnConnectionStringChanged(object sender, EventArgs e)
    {
      // Non-constant connection strings are not reflected in the controls.
      if (_sqlConnectionBuilder.ConnectionString.IsConstant)
      {
        this.UpdateUI();
      }

      return;
    }

    /// <summary>
    /// Unlike a connection string change, a property change refreshes the controls without the
    /// IsConstant check.
    /// </summary>
    private void OnConnectionPropertyChanged(object sender, EventArgs e)
    {
      this.UpdateUI();
      return;
    }

    #endregion
    #endregion

    #region User Interface Update and Update Command Processing

    public void UpdateUI()
    {
      // Prevents builder events caused by the panel's own writes from resetting the controls.
      if (_suppressUIUpdate)
      {
        return;
      }
      // update the user name and password display field
      _textBoxUserName.Text = _sqlConnectionBuilder["User Id"];
      _textBoxPassword.Text = _sqlConnectionBuilder["Password"];

      // Either source checks the box; the key comparison ignores case, so "true" or "TRUE" also
      // count.
      if (_sqlConnectionBuilder.SavePassword == true || string.Compare(_sqlConnectionBuilder["Persist Security Info"], "True", true, CultureInfo.InvariantCulture) == 0)
      {
        _checkBoxSaveMyPassword.Checked = true;
      }
      else
      {
        _checkBoxSaveMyPassword.Checked = false;
      }

      // The data source's IntegratedSecurity flag takes precedence over the builder's key.
      if (_dataSource.ConnectionProperties.IntegratedSecurity)
      {
        _radioButtonUseWindowsAuthentication.Checked = true;
        return;
      }

      string integratedSecurity = _sqlConnectionBuilder["Integrated Security"];
      // "True" and "SSPI" in any letter case both select Windows authentication.
      if (string.Compare(integratedSecurity, "True", true, CultureInfo.InvariantCulture) == 0
          || string.Compare(integratedSecurity, "SSPI", true, CultureInfo.InvariantCulture) == 0)
      {
      _radioButtonUseWindowsAuthentication.Checked = true;
        return;
      }

      // An empty value or "False" selects SQL authentication; any other value leaves the radios as
      // they are.
      if ((integratedSecurity.Length == 0) || (string.Compare(integratedSecurity, "False", true, CultureInfo.InvariantCulture) == 0))
      {
        if (!_radioButtonUseSQLAuthentication.Checked)
        {
          _radioButtonUseSQLAuthentication.Checked = true;
        }

        return;
      }

      return;
    }

    public void SetInitialSavePasswordState()
    {
      // For example, a loaded password "x" checks the box and an empty password clears it.
      _checkBoxSaveMyPassword.Checked = (_textBoxPassword.Text.Length > 0);
    }


    #endregion

    #region Support Methods imported from DataConnectionDialog

    /// <summary>
    /// Skipping an equal value avoids setting the key, and any change notification that setting it
    /// would raise, when nothing changed.
    /// </summary>
    private void UpdatePropertyValue(string newValue, string key)
    {
      string connectionStringValue = _sqlConnectionBuilder[key];
      // A value equal to the stored one is not written back; a change of letter case is written.
      if (string.Equals(newValue, connectionStringValue, StringComparison.Ordinal))
      {
        return;
      }

      _sqlConnectionBuilder[key] = newValue;
      return;
    }

    private void UpdateLogonInfo(LogonSecurityOption radioOption)
    {
      try
      {
        _suppressUIUpdate = true;

        // Windows authentication clears the credentials and writes SSPI with Persist Security Info
        // "False".
        if (radioOption == LogonSecurityOption.IntegratedSecurity)
        {
          this.UpdatePropertyValue(string.Empty, "User Id");
          this.UpdatePropertyValue(string.Empty, "Password");
          this.UpdatePropertyValue("SSPI", "Integrated Security");
          this.UpdatePropertyValue("False", "Persist Security Info");
          return;
        }

        if (radioOption == LogonSecurityOption.UserNameAndPassword)
        {
          this.UpdatePropertyValue(_textBoxUserName.Text, "User Id");
          this.UpdatePropertyValue(_textBoxPassword.Text, "Password");
          this.UpdatePropertyValue(string.Empty, "Integrated Security");
          // For example, an unchecked box with user "sa" writes "False", while an unchecked box
          // with both fields empty writes an empty string instead.
          string savePasswordValue = _checkBoxSaveMyPassword.Checked ? "True" : "False";
          if (!_checkBoxSaveMyPassword.Checked && _textBoxUserName.Text.Length == 0 && _textBoxPassword.Text.Length == 0)
          {
            savePasswordValue = string.Empty;
          }
          this.UpdatePropertyValue(savePasswordValue, "Persist Security Info");
          return;
        }
      }
      finally
      {
        _suppressUIUpdate = false;
      }

      return;
    }

    /// <summary>
    /// Credentials and the save option are editable only under SQL authentication.
    /// </summary>
    private void SetDisabledStates(LogonSecurityOption logonSecurityOption)
    {
      bool enabled = (logonSecurityOption == LogonSecurityOption.UserNameAndPassword);

      _textBoxUserName.Enabled = enabled;
      _textBoxPassword.Enabled = enabled;
      _checkBoxSaveMyPassword.Enabled = enabled;

      return;
    }

    #endregion

    #region Automatic Layout

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);

      // Clearing the cache makes the following DoLayout call recompute positions.
      _cachedLayoutSize = Size.Empty; // force GetDesiredSize to recompute
      this.DoLayout(); // recompute control sizes and positions
    }

    private Size DoLayout()
    {
      // Returns the cached size without moving controls when the cache is filled or the controls
      // are not yet built.
      if (_isInitialized && _cachedLayoutSize.IsEmpty)
      {
        using (new Controls.SuspendLayoutTransaction(this, true))
        {
          // Height is left out, so each control keeps its own height and the 0 passed as height is
          // ignored.
          BoundsSpecified specified = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;
          int y = 0;

          // Label: Logon Caption - this control needs to have enough room to display its long label on one line, so we need to set the width accordingly
          int x = LayoutUtils.GetIndention(this.ControlRendering, _labelLogonCaption);
          int desiredWidth = this.ClientSize.Width;
          _labelLogonCaption.SetBounds(x, y, desiredWidth - x, 0, specified);

          // RadioButton: Use Windows Authentication
          int gap = LayoutUtils.GetGap(this.ControlRendering, _labelLogonCaption, _radioButtonUseWindowsAuthentication);
          y = _labelLogonCaption.Bottom + gap;
          x = LayoutUtils.GetIndention(this.ControlRendering, _radioButtonUseWindowsAuthentication);
          int gutter = LayoutUtils.GetGutter(ControlRendering, _radioButtonUseWindowsAuthentication, _radioButtonUseSQLAuthentication);
          // Splits the row between the two radios; for example, a width of 400, an indent of 20
          // and a gutter of 10 give (380 / 2) - 5 = 185 each.
          int controlwidth = ((this.ClientSize.Width - x) / 2) - (gutter / 2);
          _radioButtonUseWindowsAuthentication.SetBounds(x, y, controlwidth, 0, specified);

          // RadioButton: Use SQL Server Authentication
          _radioButtonUseSQLAuthentication.SetBounds(_radioButtonUseWindowsAuthentication.Right + gutter, y, controlwidth, 0, specified);

          // Label: User Name
          gap = LayoutUtils.GetGap(this.ControlRendering, _radioButtonUseSQLAuthentication, _labelUserName);
          y = _radioButtonUseSQLAuthentication.Bottom + gap;
          x = LayoutUtils.GetIndention(this.ControlRendering, _labelUserName);
          gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
          // Labels get about a quarter of the row; with the same numbers, 380 / 4 - 10 / 4 = 95 -
          // 2 = 93, using integer division.
          controlwidth = ((this.ClientSize.Width - x) / 4) - (gutter / 4);
          _labelUserName.SetBounds(x, y, controlwidth, 0, specified);

          // TextBox: User Name
          _textBoxUserName.SetBounds(_labelUserName.Right + gutter, y, desiredWidth - (_labelUserName.Right + gutter), 0, specified);

          // Label: Password
          gap = LayoutUtils.GetGap(this.ControlRendering, _labelUserName, _labelPassword);
          y = _textBoxUserName.Bottom + gap;
          // Reuses the user name label's indent and gutter so the password row lines up with the
          // row above.
          x = LayoutUtils.GetIndention(this.ControlRendering, _labelUserName);
          gutter = LayoutUtils.GetGutter(ControlRendering, _labelUserName, _textBoxUserName);
          controlwidth = ((this.ClientSize.Width - x) / 4) - (gutter / 4);
          _labelPassword.SetBounds(x, y, controlwidth, _labelPassword.Height, specified);

          // TextBox: Password
          _textBoxPassword.SetBounds(_labelUserName.Right + gutter, y, desiredWidth - (_labelUserName.Right + gutter), 0, specified);

          // CheckBox: Save my password
          gap = LayoutUtils.GetGap(this.ControlRendering, _labelPassword, _checkBoxSaveMyPassword);
          y = _textBoxPassword.Bottom + gap;
          // Aligned with the text boxes' left edge rather than the labels.
          _checkBoxSaveMyPassword.SetBounds(_textBoxPassword.Left, y, desiredWidth - _textBoxPassword.Left, 0, specified);

          // determine our total desired size
          y = _checkBoxSaveMyPassword.Bottom;
          // Width is the panel's current width; height is the bottom of the last control.
          _cachedLayoutSize = new Size(this.Width, y);
        }
      }

      return _cachedLayoutSize;
    }

    /// <summary>
    /// Gets the desired width and height of the control.
    /// </summary>
    public override Size GetDesiredSize(Size availableSize)
    {
      // availableSize is not used; the size comes from the cached or freshly computed layout.
      return this.DoLayout();
    }

    #endregion

  } // class SqlServerLogonEditor
} // namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
