/*
 * Provides a modal dialog for editing the column, row and cell delimiters, header inclusion and
 * formatting flags of a custom text file. Its controls are internal, so other code in the assembly
 * can fill and read them around the dialog. On load, captions and list entries are replaced with
 * localized strings when a resource manager is available, and the delimiter texts present at that
 * moment become the defaults. The three apply buttons share one handler, which writes either a
 * special token such as <tab> or the remembered default into the text box picked by the button's
 * Tag.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;

#nullable disable
namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle
{
  using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
  using ImeMode = System.Windows.Forms.ImeMode;

  public class TextOptionsDlg : Form
  {
    private Container components;
    internal TextBox ColumnDelimTextBox;
    internal TextBox RowDelimTextBox;
    internal TextBox CellDelimTextBox;
    internal ListBox SpecialCharsListBox;
    internal Button CellApplyButton;
    internal Button ColumnApplyButton;
    internal Button RowApplyButton;
    internal CheckBox IncludeRowHeaderCheckBox;
    internal CheckBox IncludeColumnHeaderCheckBox;
    internal Label CellDelimiterLabel;
    internal Label ColumnDelimiterLabel;
    internal Label RowDelimiterLabel;
    internal GroupBox SpecialDelimitersGroupBox;
    internal GroupBox IncludeHeadersGroupBox;
    protected Button TextOptionsOKBtn;
    protected Button TextOptionsCancelBtn;
    internal CheckBox FormattedCheckBox;
    internal Label NoteAreaLabel;
    /// <summary>
    /// Delimiter texts captured in Load and written back when Default is chosen; they hold whatever
    /// was in the boxes when the dialog loaded, or an empty string.
    /// </summary>
    private string _origColumnDelim = "";
    private string _origRowDelim = "";
    private string _origCellDelim = "";

    public TextOptionsDlg() => this.InitializeComponent();

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// The apply buttons get the Tag strings Row, Column and Cell that ApplyToClick compares, and
    /// several Name values match the resource keys read on load. KeyPreview lets F1 reach the
    /// form's KeyDown handler even when a child control has focus.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
      ResourceManager resourceManager = new ResourceManager(typeof (GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.LegacyStyle.TextOptionsDlg));
      this.CellDelimiterLabel = new Label();
      this.Load += new EventHandler(this.TextOptionsDlg_Load);
      this.KeyDown += new KeyEventHandler(this.TextOptionsDlg_KeyDown);
      this.CellDelimTextBox = new TextBox();
      this.ColumnDelimTextBox = new TextBox();
      this.ColumnDelimiterLabel = new Label();
      this.RowDelimTextBox = new TextBox();
      this.RowDelimiterLabel = new Label();
      this.SpecialDelimitersGroupBox = new GroupBox();
      this.RowApplyButton = new Button();
      this.RowApplyButton.Click += new EventHandler(this.ApplyToClick);
      this.ColumnApplyButton = new Button();
      this.ColumnApplyButton.Click += new EventHandler(this.ApplyToClick);
      this.CellApplyButton = new Button();
      this.CellApplyButton.Click += new EventHandler(this.ApplyToClick);
      this.SpecialCharsListBox = new ListBox();
      this.IncludeHeadersGroupBox = new GroupBox();
      this.IncludeRowHeaderCheckBox = new CheckBox();
      this.IncludeColumnHeaderCheckBox = new CheckBox();
      this.TextOptionsOKBtn = new Button();
      this.TextOptionsOKBtn.Click += new EventHandler(this.TextOptionsOKBtn_Click);
      this.TextOptionsCancelBtn = new Button();
      this.TextOptionsCancelBtn.Click += new EventHandler(this.TextOptionsCancelBtn_Click);
      this.FormattedCheckBox = new CheckBox();
      this.NoteAreaLabel = new Label();
      this.SpecialDelimitersGroupBox.SuspendLayout();
      this.IncludeHeadersGroupBox.SuspendLayout();
      this.SuspendLayout();
      this.CellDelimiterLabel.ImeMode = ImeMode.NoControl;
      this.CellDelimiterLabel.Location = new Point(11, 95);
      this.CellDelimiterLabel.Name = "TextOptionsLabel1";
      this.CellDelimiterLabel.Size = new Size(144, 23);
      this.CellDelimiterLabel.TabIndex = 5;
      this.CellDelimiterLabel.Text = "C&ell Delimiter";
      this.CellDelimiterLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.CellDelimTextBox.Location = new Point(173, 95);
      this.CellDelimTextBox.Name = "CellDelim";
      this.CellDelimTextBox.Size = new Size(86, 20);
      this.CellDelimTextBox.TabIndex = 6;
      this.CellDelimTextBox.Text = "";
      this.ColumnDelimTextBox.Location = new Point(173, 22);
      this.ColumnDelimTextBox.Name = "ColumnDelim";
      this.ColumnDelimTextBox.Size = new Size(86, 20);
      this.ColumnDelimTextBox.TabIndex = 2;
      this.ColumnDelimTextBox.Text = "";
      this.ColumnDelimiterLabel.ImeMode = ImeMode.NoControl;
      this.ColumnDelimiterLabel.Location = new Point(11, 22);
      this.ColumnDelimiterLabel.Name = "TextOptionsLabel2";
      this.ColumnDelimiterLabel.Size = new Size(144, 23);
      this.ColumnDelimiterLabel.TabIndex = 1;
      this.ColumnDelimiterLabel.Text = "C&olumn Delimiter";
      this.ColumnDelimiterLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.RowDelimTextBox.Location = new Point(173, 59);
      this.RowDelimTextBox.Name = "RowDelim";
      this.RowDelimTextBox.Size = new Size(86, 20);
      this.RowDelimTextBox.TabIndex = 4;
      this.RowDelimTextBox.Text = "";
      this.RowDelimiterLabel.ImeMode = ImeMode.NoControl;
      this.RowDelimiterLabel.Location = new Point(11, 59);
      this.RowDelimiterLabel.Name = "TextOptionsLabel3";
      this.RowDelimiterLabel.Size = new Size(144, 22);
      this.RowDelimiterLabel.TabIndex = 3;
      this.RowDelimiterLabel.Text = "Ro&w Delimiter";
      this.RowDelimiterLabel.TextAlign = ContentAlignment.MiddleLeft;
      this.SpecialDelimitersGroupBox.BackColor = Color.WhiteSmoke;
      this.SpecialDelimitersGroupBox.Controls.Add((Control) this.RowApplyButton);
      this.SpecialDelimitersGroupBox.Controls.Add((Control) this.ColumnApplyButton);
      this.SpecialDelimitersGroupBox.Controls.Add((Control) this.CellApplyButton);
      this.SpecialDelimitersGroupBox.Controls.Add((Control) this.SpecialCharsListBox);
      this.SpecialDelimitersGroupBox.Location = new Point(269, 9);
      this.SpecialDelimitersGroupBox.Name = "TextOptionsGroupBox1";
      this.SpecialDelimitersGroupBox.Size = new Size(286, 131);
      this.SpecialDelimitersGroupBox.TabIndex = 7;
      this.SpecialDelimitersGroupBox.TabStop = false;
      this.SpecialDelimitersGroupBox.Text = "&Special Delimiters";
      this.RowApplyButton.ImeMode = ImeMode.NoControl;
      this.RowApplyButton.Location = new Point(189, 51);
      this.RowApplyButton.Name = "RowApply";
      this.RowApplyButton.Size = new Size(95, 24);
      this.RowApplyButton.TabIndex = 10;
      this.RowApplyButton.Tag = (object) "Row";
      this.RowApplyButton.Text = "App&ly to Row";
      this.ColumnApplyButton.ImeMode = ImeMode.NoControl;
      this.ColumnApplyButton.Location = new Point(189, 21);
      this.ColumnApplyButton.Name = "ColumnApply";
      this.ColumnApplyButton.Size = new Size(95, 24);
      this.ColumnApplyButton.TabIndex = 9;
      this.ColumnApplyButton.Tag = (object) "Column";
      this.ColumnApplyButton.Text = "Ap&ply to Column";
      this.CellApplyButton.ImeMode = ImeMode.NoControl;
      this.CellApplyButton.Location = new Point(189, 81);
      this.CellApplyButton.Name = "CellApply";
      this.CellApplyButton.Size = new Size(95, 24);
      this.CellApplyButton.TabIndex = 11;
      this.CellApplyButton.Tag = (object) "Cell";
      this.CellApplyButton.Text = "Appl&y to Cell";
      this.SpecialCharsListBox.HorizontalScrollbar = true;
      this.SpecialCharsListBox.Items.AddRange(new object[5]
      {
        (object) "Default",
        (object) "Tab <tab>",
        (object) "Carriage return <cr>",
        (object) "Line feed <lf>",
        (object) "Carriage return/Line Feed <cr><lf>"
      });
      this.SpecialCharsListBox.Location = new Point(11, 22);
      this.SpecialCharsListBox.Name = "SpecialChars";
      this.SpecialCharsListBox.Size = new Size(177, 82);
      this.SpecialCharsListBox.TabIndex = 8;
      this.IncludeHeadersGroupBox.BackColor = Color.WhiteSmoke;
      this.IncludeHeadersGroupBox.Controls.Add((Control) this.IncludeRowHeaderCheckBox);
      this.IncludeHeadersGroupBox.Controls.Add((Control) this.IncludeColumnHeaderCheckBox);
      this.IncludeHeadersGroupBox.Location = new Point(13, 136);
      this.IncludeHeadersGroupBox.Name = "TextOptionsGroupBox2";
      this.IncludeHeadersGroupBox.Size = new Size(251, 90);
      this.IncludeHeadersGroupBox.TabIndex = 12;
      this.IncludeHeadersGroupBox.TabStop = false;
      this.IncludeHeadersGroupBox.Text = "&Include Headers";
      this.IncludeRowHeaderCheckBox.ImeMode = ImeMode.NoControl;
      this.IncludeRowHeaderCheckBox.Location = new Point(13, 56);
      this.IncludeRowHeaderCheckBox.Name = "IncludeRowHdr";
      this.IncludeRowHeaderCheckBox.Size = new Size(163, 23);
      this.IncludeRowHeaderCheckBox.TabIndex = 14;
      this.IncludeRowHeaderCheckBox.Text = "&Row";
      this.IncludeColumnHeaderCheckBox.ImeMode = ImeMode.NoControl;
      this.IncludeColumnHeaderCheckBox.Location = new Point(13, 28);
      this.IncludeColumnHeaderCheckBox.Name = "IncludeColumnHdr";
      this.IncludeColumnHeaderCheckBox.Size = new Size(162, 22);
      this.IncludeColumnHeaderCheckBox.TabIndex = 13;
      this.IncludeColumnHeaderCheckBox.Text = "&Column";
      this.TextOptionsOKBtn.ImeMode = ImeMode.NoControl;
      this.TextOptionsOKBtn.Location = new Point(379, 254);
      this.TextOptionsOKBtn.Name = "TextOptionsOKBtn";
      this.TextOptionsOKBtn.Size = new Size(80, 24);
      this.TextOptionsOKBtn.TabIndex = 16;
      this.TextOptionsOKBtn.Text = "OK";
      this.TextOptionsCancelBtn.DialogResult = DialogResult.Cancel;
      this.TextOptionsCancelBtn.ImeMode = ImeMode.NoControl;
      this.TextOptionsCancelBtn.Location = new Point(465, 254);
      this.TextOptionsCancelBtn.Name = "TextOptionsCancelBtn";
      this.TextOptionsCancelBtn.Size = new Size(80, 24);
      this.TextOptionsCancelBtn.TabIndex = 17;
      this.TextOptionsCancelBtn.Text = "Cancel";
      this.FormattedCheckBox.ImeMode = ImeMode.NoControl;
      this.FormattedCheckBox.Location = new Point(280, 146);
      this.FormattedCheckBox.Name = "TextOptionsFormatted";
      this.FormattedCheckBox.Size = new Size(272, 22);
      this.FormattedCheckBox.TabIndex = 15;
      this.FormattedCheckBox.Text = "&Data contains formatting";
      this.NoteAreaLabel.FlatStyle = FlatStyle.Flat;
      this.NoteAreaLabel.ImeMode = ImeMode.NoControl;
      this.NoteAreaLabel.Location = new Point(1, 233);
      this.NoteAreaLabel.Name = "TextOptionsNoteArea";
      this.NoteAreaLabel.Size = new Size(320, 45);
      this.NoteAreaLabel.TabIndex = 18;
      this.AcceptButton = (IButtonControl) this.TextOptionsOKBtn;
      this.AutoScaleBaseSize = new Size(5, 13);
      this.BackColor = Color.WhiteSmoke;
      this.CancelButton = (IButtonControl) this.TextOptionsCancelBtn;
      this.ClientSize = new Size(557, 282);
      this.Controls.AddRange(new Control[10]
      {
        (Control) this.NoteAreaLabel,
        (Control) this.FormattedCheckBox,
        (Control) this.TextOptionsOKBtn,
        (Control) this.TextOptionsCancelBtn,
        (Control) this.IncludeHeadersGroupBox,
        (Control) this.SpecialDelimitersGroupBox,
        (Control) this.RowDelimTextBox,
        (Control) this.RowDelimiterLabel,
        (Control) this.ColumnDelimTextBox,
        (Control) this.ColumnDelimiterLabel
      });
      this.Controls.Add((Control) this.CellDelimTextBox);
      this.Controls.Add((Control) this.CellDelimiterLabel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = nameof (TextOptionsDlg);
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Custom File Options";
      this.SpecialDelimitersGroupBox.ResumeLayout(false);
      this.IncludeHeadersGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void TextOptionsCancelBtn_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Enter also ends up here because this button is the form's AcceptButton.
    /// </summary>
    private void TextOptionsOKBtn_Click(object sender, EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      this.Close();
    }

    private void TextOptionsDlg_Load(object sender, EventArgs e)
    {
      ResourceManager resmgr = RibbonBar.GetResourceManager();
      if (resmgr != null)
      {
        this.Text = resmgr.GetString("TextOptionsDlg");
        this.CellDelimiterLabel.Text = resmgr.GetString("TextOptionsLabel1");
        this.ColumnDelimiterLabel.Text = resmgr.GetString("TextOptionsLabel2");
        this.RowDelimiterLabel.Text = resmgr.GetString("TextOptionsLabel3");
        this.SpecialDelimitersGroupBox.Text = resmgr.GetString("TextOptionsGroupBox1");
        this.RowApplyButton.Text = resmgr.GetString("RowApply");
        this.ColumnApplyButton.Text = resmgr.GetString("ColumnApply");
        this.CellApplyButton.Text = resmgr.GetString("CellApply");
        this.IncludeHeadersGroupBox.Text = resmgr.GetString("TextOptionsGroupBox2");
        this.IncludeRowHeaderCheckBox.Text = resmgr.GetString("IncludeRowHdr");
        this.IncludeColumnHeaderCheckBox.Text = resmgr.GetString("IncludeColumnHdr");
        this.TextOptionsOKBtn.Text = resmgr.GetString("TextOptionsOKBtn");
        this.TextOptionsCancelBtn.Text = resmgr.GetString("TextOptionsCancelBtn");
        this.FormattedCheckBox.Text = resmgr.GetString("TextOptionsFormatted");
        // Localized entries are added in the built-in order because ApplyToClick maps indexes 0 to
        // 4 to fixed tokens, so any translation must keep that order.
        this.SpecialCharsListBox.Items.Clear();
        string s1 = resmgr.GetString("SpecialChars1");
        this.SpecialCharsListBox.Items.Add((object) s1);
        string s2 = resmgr.GetString("SpecialChars2");
        this.SpecialCharsListBox.Items.Add((object) s2);
        string s3 = resmgr.GetString("SpecialChars3");
        this.SpecialCharsListBox.Items.Add((object) s3);
        string s4 = resmgr.GetString("SpecialChars4");
        this.SpecialCharsListBox.Items.Add((object) s4);
        string s5 = resmgr.GetString("SpecialChars5");
        this.SpecialCharsListBox.Items.Add((object) s5);
      }
      // Default is selected on every load, so clicking an apply button straight away restores the
      // starting delimiter.
      this.SpecialCharsListBox.SelectedIndex = 0;
      // Captured here, not in the constructor, so text put into the boxes after construction but
      // before showing is what Default restores.
      this._origColumnDelim = this.ColumnDelimTextBox.Text;
      this._origRowDelim = this.RowDelimTextBox.Text;
      this._origCellDelim = this.CellDelimTextBox.Text;
      // The owner's icon is borrowed only when the dialog was shown with an owner.
      if ((Form) this.Owner == null)
        return;
      this.Icon = this.Owner.Icon;
    }

    /// <summary>
    /// With Tab &lt;tab&gt; selected (index 1) and the Row button clicked, RowDelimTextBox becomes
    /// "&lt;tab&gt;". With Default (index 0) and Cell clicked, CellDelimTextBox gets _origCellDelim
    /// back.
    /// </summary>
    private void ApplyToClick(object sender, EventArgs e)
    {
      string text;
      if (this.SpecialCharsListBox.SelectedIndex == 0)
      {
        if ((string) ((Control) (Button) sender).Tag == "Column")
          text = this._origColumnDelim;
        else if ((string) ((Control) (Button) sender).Tag == "Row")
          text = this._origRowDelim;
        else
          text = (string) ((Control) (Button) sender).Tag == "Cell" ? this._origCellDelim : (string) null;
      }
      else
        text = this.SpecialCharsListBox.SelectedIndex == 1 ? "<tab>" : (this.SpecialCharsListBox.SelectedIndex == 2 ? "<cr>" : (this.SpecialCharsListBox.SelectedIndex == 3 ? "<lf>" : (this.SpecialCharsListBox.SelectedIndex == 4 ? "<cr><lf>" : "")));
      // A sender whose Tag matches none of the three names leaves every text box unchanged.
      if ((string) ((Control) (Button) sender).Tag == "Column")
        this.ColumnDelimTextBox.Text = text;
      else if ((string) ((Control) (Button) sender).Tag == "Row")
        this.RowDelimTextBox.Text = text;
      else
      {
        if (!((string) ((Control) (Button) sender).Tag == "Cell"))
          return;
        this.CellDelimTextBox.Text = text;
      }
    }

    /// <summary>
    /// Only F1 is handled. It is marked handled so the focused control does not also act on it,
    /// then help is requested with this form and the custom file options topic key.
    /// </summary>
    private void TextOptionsDlg_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.F1)
        return;
      e.Handled = true;
      RalraNo.DisplayHelp((object) this, (string) null, "Help_Url_Suffix.SDCustomFileOptions", (string) null);
    }
  }
}
