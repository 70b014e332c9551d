/*
 * Keeps a user name box, a password box and a save-password check box in step with a
 * ConnectionBuilder's "User Id", "Password" and "Persist Security Info" entries. Changes from the
 * builder come in through UpdateUI. Edits go out when a text box is validated or the check box
 * changes. While writing to the builder, the control sets _suppressUIUpdate, so change events the
 * builder raises in response do not rewrite the boxes mid-edit. Builder events are subscribed in
 * the constructor and removed in Dispose. Layout is computed in DoLayout and cached until the next
 * OnLayout.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  using System;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;
  using DdrDesigner.ReportViewerWinForms.UI.Controls;
  using Services.UI.DesignerActionUI.Controls;
  using Resources;

  internal sealed class GeneralUserNamePasswordEditor : DesignerActionContainer
  {
    // Member variables
    private readonly ConnectionBuilder _connectionBuilder;

    // Controls
    private ControlGroupHeadingLabel _labelLogonCaption;
    private LabelEx _labelUserName;
    private TextBoxEx _textBoxUserName;
    private LabelEx _labelPassword;
    private TextBoxEx _textBoxPassword;
    private CheckBoxEx _checkBoxSaveMyPassword;

    /// <summary>
    /// Guards DoLayout so that no size is cached before InitializeComponents has added and
    /// configured the controls.
    /// </summary>
    private bool _isInitialized;

    // This is to suppress changes to the shared data when the edit control updates it.  This prevents weird feedback loops.
    public bool _suppressUIUpdate;


    // Layout information
    private Size _cachedLayoutSize = Size.Empty;

    public GeneralUserNamePasswordEditor(IServiceProvider serviceProvider, ConnectionBuilder connectionBuilder) : base(serviceProvider, false)
    {
      if (connectionBuilder == null)
      {
        throw new ArgumentNullException("connectionBuilder");
      }

      this._connectionBuilder = connectionBuilder;
      this._connectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
      this._connectionBuilder.ConnectionPropertyChanged += OnConnectionPropertyChanged;

      InitializeComponents();

      // The fields are filled only when the connection string is a constant; otherwise they start
      // empty.
      if (this._connectionBuilder.ConnectionString.IsConstant)
      {
        UpdateUI();
        // Runs after UpdateUI and overrides the check box state UpdateUI set. The box ends checked
        // only when both user name and password are non-empty. For example, "sa" with an empty
        // password leaves it unchecked even if Persist Security Info is True.
        SetInitialSavePasswordState();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this._connectionBuilder != null)
      {
        this._connectionBuilder.ConnectionStringChanged -= OnConnectionStringChanged;
        this._connectionBuilder.ConnectionPropertyChanged -= OnConnectionPropertyChanged;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Clears any existing controls, then adds the heading, the user name row, the password row and
    /// the check box. Their positions are set later by DoLayout.
    /// </summary>
    private void InitializeComponents()
    {
      _isInitialized = false;

      _labelLogonCaption = new ControlGroupHeadingLabel(this.ServiceProvider);
      _textBoxUserName = new TextBoxEx(this.ServiceProvider, null);
      _labelUserName = new LabelEx(this.ServiceProvider, null);
      _textBoxPassword = new TextBoxEx(this.ServiceProvider, null);
      _labelPassword = new LabelEx(this.ServiceProvider, null);
      _checkBoxSaveMyPassword = new CheckBoxEx(this.ServiceProvider);

      using (new Design.Controls.SuspendLayoutTransaction(this))
      {
        this.Controls.Clear();

        _labelLogonCaption.Dock = DockStyle.Top;
        _labelLogonCaption.Text = DataSourceSmartPanel.LogonToServer;
        _labelUserName.Text = DataSourceSmartPanel.UserName;
        _labelUserName.AutoSize = true;
        _labelUserName.TextAlign = ContentAlignment.MiddleRight;
        _labelUserName.Indentions = 1;
        // Validated fires after focus leaves a box and validation succeeds, so the builder is
        // updated when editing ends rather than on each keystroke.
        _textBoxUserName.Validated += OnControlValidated;

        _labelPassword.Text = DataSourceSmartPanel.Password;
        _labelPassword.AutoSize = true;
        _labelPassword.TextAlign = ContentAlignment.MiddleRight;
        _labelPassword.Indentions = 1;
        _textBoxPassword.PasswordChar = '*';
        _textBoxPassword.Validated += OnControlValidated;

        _checkBoxSaveMyPassword.Text = DataSourceSmartPanel.SaveMyPassword;
        _checkBoxSaveMyPassword.CheckedChanged += OnCheckboxCheckedChanged;

        this.Controls.Add(_labelLogonCaption);
        this.Controls.Add(_labelUserName);
        this.Controls.Add(_textBoxUserName);
        this.Controls.Add(_labelPassword);
        this.Controls.Add(_textBoxPassword);
        this.Controls.Add(_checkBoxSaveMyPassword);
      }
      _isInitialized = true;
    }

    private void OnControlValidated(object sender, EventArgs e)
    {
      this.UpdateLogonInfo();
    }

    /// <summary>
    /// Ignores non-constant connection strings, whereas OnConnectionPropertyChanged always
    /// refreshes.
    /// </summary>
    private void OnConnectionStringChanged(object sender, EventArgs e)
    {
      if (this._connectionBuilder.ConnectionString.IsConstant)
      {
        this.UpdateUI();
      }
    }

    private void OnConnectionPropertyChanged(object sender, EventArgs e)
    {
      this.UpdateUI();
    }

    /// <summary>
    /// Also runs when UpdateUI or SetInitialSavePasswordState changes Checked, so loading values
    /// into the box can write SavePassword back to the builder.
    /// </summary>
    private void OnCheckboxCheckedChanged(object sender, EventArgs e)
    {
      try
      {
        this._suppressUIUpdate = true;
        this._connectionBuilder.SavePassword = _checkBoxSaveMyPassword.Checked;
      }
      finally
      {
        this._suppressUIUpdate = false;
      }
    }

    /// <summary>
    /// Returns at once while the control itself is writing to the builder. Persist Security Info is
    /// compared case-insensitively in the invariant culture: "true" or "TRUE" checks the box, and
    /// any other value unchecks it.
    /// </summary>
    private void UpdateUI()
    {
      if (this._suppressUIUpdate) return;

      this._textBoxUserName.Text = this._connectionBuilder["User Id"];
      this._textBoxPassword.Text = this._connectionBuilder["Password"];

      if (string.Compare(this._connectionBuilder["Persist Security Info"], "True", true, CultureInfo.InvariantCulture) == 0)
      {
        this._checkBoxSaveMyPassword.Checked = true;
      }
      else
      {
        this._checkBoxSaveMyPassword.Checked = false;
      }
    }

    private void SetInitialSavePasswordState()
    {
      if (this._suppressUIUpdate) return;
      if (_textBoxPassword.Text.Length > 0 && _textBoxUserName.Text.Length > 0)
      {
        this._checkBoxSaveMyPassword.Checked = true;
      }
      else
      {
        this._checkBoxSaveMyPassword.Checked = false;
      }
    }

    /// <summary>
    /// Writes both entries, whichever box was validated. The finally block clears the suppression
    /// flag even if a write throws.
    /// </summary>
    private void UpdateLogonInfo()
    {
      try
      {
        this._suppressUIUpdate = true;

        this._connectionBuilder["User Id"] = this._textBoxUserName.Text;
        this._connectionBuilder["Password"] = this._textBoxPassword.Text;
      }
      finally
      {
        this._suppressUIUpdate = false;
      }
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);

      this._cachedLayoutSize = System.Drawing.Size.Empty;
      this.DoLayout();
    }

    /// <summary>
    /// Runs inside SuspendLayout and ResumeLayout(false). When nothing is cached, it stacks the
    /// rows top to bottom, each placed one gap below the previous one. Height is never set, so each
    /// control keeps its own height.
    /// </summary>
    private Size DoLayout()
    {
      this.SuspendLayout();

      if (_isInitialized && _cachedLayoutSize.IsEmpty)
      {
        using (new Design.Controls.SuspendLayoutTransaction(this, true))
        {
          int x = 0;
          int y = 0;
          const BoundsSpecified toSet = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;

          // Layout the label
          int indention = Design.Controls.LayoutUtils.GetIndention(this.ControlRendering, _labelLogonCaption);
          int labelWidth = this.ClientSize.Width;
          _labelLogonCaption.SetBounds(indention, y, labelWidth - indention, 0, toSet);

          // Layout the username
          y = _labelLogonCaption.Bottom + Design.Controls.LayoutUtils.GetGap(this.ControlRendering, _labelLogonCaption, _labelUserName);
          x = Design.Controls.LayoutUtils.GetIndention(this.ControlRendering, _labelUserName);
          int gutter = Design.Controls.LayoutUtils.GetGutter(this.ControlRendering, _labelUserName, _textBoxUserName);
          // The label column takes a quarter of the width after the indention, less a quarter of
          // the gutter. With integer division, width 400, indention 10 and gutter 8 give 390/4 -
          // 8/4 = 97 - 2 = 95.
          int gwidth = (this.ClientSize.Width - x) / 4 - gutter / 4;
          this._labelUserName.SetBounds(x, y, gwidth, 0, toSet);
          // The text box starts one gutter past the label and runs to the client width. Continuing
          // the example, it starts at 10+95+8 = 113 and is 400-113 = 287 wide.
          this._textBoxUserName.SetBounds(_labelUserName.Right + gutter, y, labelWidth - (_labelUserName.Right + gutter), 0, toSet);

          // Layout the password
          y = _textBoxUserName.Bottom + Design.Controls.LayoutUtils.GetGap(this.ControlRendering, _labelUserName, _labelPassword);
          x = Design.Controls.LayoutUtils.GetIndention(this.ControlRendering, _labelUserName);
          gutter = Design.Controls.LayoutUtils.GetGutter(this.ControlRendering, _labelUserName, _textBoxUserName);
          gwidth = (this.ClientSize.Width - x) / 4 - gutter / 4;
          this._labelPassword.SetBounds(x, y, gwidth, this._labelPassword.Height, toSet);
          // Positioned from _labelUserName's right edge, so both text boxes line up in one column.
          this._textBoxPassword.SetBounds(_labelUserName.Right + gutter, y, labelWidth - (_labelUserName.Right + gutter), 0, toSet);

          // Remember my password
          y = _textBoxPassword.Bottom + Design.Controls.LayoutUtils.GetGap(this.ControlRendering, _labelPassword, _checkBoxSaveMyPassword);
          // Lines up with the password box rather than with the labels.
          this._checkBoxSaveMyPassword.SetBounds(_textBoxPassword.Left, y, labelWidth - _textBoxPassword.Left, 0, toSet);
          y = _checkBoxSaveMyPassword.Bottom;

          // The cached height is the check box's bottom edge.
          this._cachedLayoutSize = new Size(this.Width, y);
        }
      }

      this.ResumeLayout(false);
      return this._cachedLayoutSize;
    }

    /// <summary>
    /// Returns the cached size unless an OnLayout has cleared it since the last computation.
    /// </summary>
    public override Size GetDesiredSize(Size availableSize)
    {
      return DoLayout();
    }
  }
}
