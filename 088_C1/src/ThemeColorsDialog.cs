/*
 * Shows a dialog for creating or editing a spreadsheet theme color scheme. The dialog edits a
 * cloned working scheme, so the scheme it started from is left as it was. Each color picker's Tag
 * holds the ThemeColors entry it edits. Choosing a color writes into the working copy, enables
 * Reset and repaints the nested preview control, which reads the dialog's workbook and working
 * scheme on every paint. Reset replaces the working copy with a fresh clone of the starting
 * scheme. Save copies the typed name into the working copy and closes with OK, after which callers
 * read it through ColorScheme.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Core;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using GrapeCity.Spreadsheet.WinForms.Ribbon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Color = GrapeCity.Spreadsheet.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

internal class ThemeColorsDialog : Form
{
  /// <summary>
  /// Baseline for Reset: either the scheme passed to the constructor or the workbook theme's
  /// current scheme; only cloned here, never written to.
  /// </summary>
  private ThemeColorScheme originalScheme;
  /// <summary>
  /// Provides the workbook used for the theme lookup, color conversion and preview painting.
  /// </summary>
  private RalraNo spread;
  /// <summary>
  /// Working copy edited by the pickers and painted by the preview; Reset swaps in a new clone
  /// rather than changing this object.
  /// </summary>
  private ThemeColorScheme scheme;
  private IContainer components;
  private GroupBox themeColorGroup;
  private Panel contentPanel;
  private TableLayoutPanel colorTable;
  private ColorPicker colorPickerDark1;
  private ColorPicker colorPickerLight1;
  private ColorPicker colorPickerDark2;
  private ColorPicker colorPickerLight2;
  private ColorPicker colorPickerAccent1;
  private ColorPicker colorPickerAccent2;
  private ColorPicker colorPickerAccent3;
  private ColorPicker colorPickerAccent4;
  private ColorPicker colorPickerAccent5;
  private ColorPicker colorPickerAccent6;
  private ColorPicker colorPickerHyperlink;
  private ColorPicker colorPickerFollowedHyperlink;
  private Label labelDark1;
  private Label labelLight1;
  private Label labelDark2;
  private Label labelLight2;
  private Label labelAccent1;
  private Label labelAccent2;
  private Label labelAccent3;
  private Label labelAccent4;
  private Label labelAccent5;
  private Label labelAccent6;
  private Label labelHyperlink;
  private Label labelFollowedHyperlink;
  private TextBox nameTextBox;
  private Label nameLabel;
  private GroupBox sampleGroup;
  private Button resetButton;
  private Button saveButton;
  private Button cancelButton;
  private ThemeColorsDialog.SamplePreview samplePreview;

  /// <summary>
  /// Layout adjustments run after localized resources are applied, so positions follow the final
  /// sizes of the localized controls rather than the designer values.
  /// </summary>
  public ThemeColorsDialog(RalraNo spread, ThemeColorScheme colorScheme)
  {
    this.spread = spread;
    this.InitializeComponent();
    this.AcceptButton = (IButtonControl) this.saveButton;
    this.CancelButton = (IButtonControl) this.cancelButton;
    ControlResourceManager appSr = new ControlResourceManager(typeof (ThemeColorsDialog));
    appSr.ApplyFormResources((Control) this, (CultureInfo) null);
    // A supplied scheme means editing: the title switches to the edit text and the name is kept.
    // Without one, the workbook's current theme scheme is cloned and given a fresh numbered name.
    if (colorScheme != null)
    {
      this.Text = appSr.GetString("ThemeColorsDialog.EditText");
      this.scheme = colorScheme.Clone();
    }
    else
    {
      colorScheme = this.spread.AsWorkbook().Theme.ColorScheme;
      this.scheme = colorScheme.Clone();
      string str = appSr.GetString("tbName.Text") + " ";
      this.scheme.Name = ThemeColorsDialog.MakeUniqueSchemeName(str, out _);
    }
    // The color table auto-sizes to its localized labels, so the group box is fitted to it and the
    // name row is moved below it.
    this.themeColorGroup.Height = this.colorTable.Bottom + 5;
    this.nameTextBox.Top = this.themeColorGroup.Bottom + 5;
    // Centers the label on the text box; e.g. a box 20 high and a label 13 high give an offset of
    // (20 - 13) / 2 = 3 by integer division.
    this.nameLabel.Top = this.nameTextBox.Top + (this.nameTextBox.Height - this.nameLabel.Height) / 2;
    int buttonTop = this.contentPanel.Bottom + 5;
    this.cancelButton.Top = buttonTop;
    this.saveButton.Top = buttonTop;
    this.resetButton.Top = buttonTop;
    // In the new-scheme case this is the workbook's theme scheme, so Reset returns to the theme's
    // colors and not to the generated name.
    this.originalScheme = colorScheme;
    this.nameTextBox.Text = this.scheme.Name;
    this.InitializeColorPickers();
  }

  /// <summary>
  /// Appends 1, 2, 3… to the prefix until no custom scheme has exactly that name. With schemes "X
  /// 1" and "X 2", "X 1" matches, the scan restarts with "X 2", matches again, and "X 3" is
  /// returned. While scanning, index is set to one past the position of the most recent scheme
  /// whose name sorts before the candidate, ignoring case; the name match itself is case-sensitive.
  /// </summary>
  internal static string MakeUniqueSchemeName(string prefix, out int index)
  {
    index = 0;
    // With no custom scheme list the first candidate is returned directly and index stays 0.
    if (RibbonBar.CustomColorSchemes == null)
      return prefix + 1.ToString();
    int suffix = 1;
    string str = prefix + suffix;
    bool nameTaken = true;
    // A match breaks out of the foreach and rescans the whole list with the next suffix, because
    // an earlier entry might equal the new candidate.
    while (nameTaken)
    {
      nameTaken = false;
      int schemePosition = 0;
      foreach (ThemeColorScheme customColorScheme in RibbonBar.CustomColorSchemes)
      {
        if (customColorScheme.Name == str)
        {
          ++suffix;
          str = prefix + suffix;
          nameTaken = true;
          break;
        }
        if (string.Compare(customColorScheme.Name, str, StringComparison.OrdinalIgnoreCase) < 0)
          index = schemePosition + 1;
        ++schemePosition;
      }
    }
    return str;
  }

  /// <summary>
  /// Only ColorPicker children are handled, so the labels in the same table are skipped. Each
  /// picker's Tag must hold a ThemeColors value or the cast throws.
  /// </summary>
  private void InitializeColorPickers()
  {
    IWorkbook workbook = this.spread.AsWorkbook();
    ColorManager colorManager = workbook.WorkbookSet.ColorManager;
    foreach (Control control in this.colorTable.Controls)
    {
      if (control is ColorPicker colorPicker)
      {
        colorPicker.ColorSelected += new QueryValueHandler(this.OnColorSelected);
        colorPicker.Attach(workbook);
        colorPicker.GenerateStandardItems(ColorPicker.StandardColorSet.StandardColors1);
        // Scheme entries are theme-relative colors, so they are converted to ARGB through the
        // workbook's color manager before display.
        colorPicker.Color = colorManager.ToArgbColor(workbook, this.scheme[(ThemeColors) control.Tag]);
      }
    }
  }

  /// <summary>
  /// Reverses the conversion used at start-up: the picked ARGB value is turned back into a scheme
  /// color before it is stored under the picker's Tag entry.
  /// </summary>
  private void OnColorSelected(object sender, QueryValueEventArgs e)
  {
    ColorPicker colorPicker = (ColorPicker) sender;
    IWorkbook workbook = this.spread.AsWorkbook();
    ColorManager colorManager = workbook.WorkbookSet.ColorManager;
    Color result = (Color) e.Result;
    colorPicker.Color = result;
    this.scheme[(ThemeColors) colorPicker.Tag] = colorManager.ToSchemeColor(workbook, result);
    // Invalidating is enough because the preview reads the working scheme directly when it paints.
    this.samplePreview.Invalidate();
    this.resetButton.Enabled = true;
  }

  /// <summary>
  /// Replacing the reference, rather than copying values back, keeps originalScheme unchanged so
  /// Reset can be used any number of times.
  /// </summary>
  private void OnResetClick(object sender, EventArgs e)
  {
    this.scheme = this.originalScheme.Clone();
    this.resetButton.Enabled = false;
    IWorkbook workbook = this.spread.AsWorkbook();
    ColorManager colorManager = workbook.WorkbookSet.ColorManager;
    foreach (Control control in this.colorTable.Controls)
    {
      if (control is ColorPicker colorPicker)
        colorPicker.Color = colorManager.ToArgbColor(workbook, this.scheme[(ThemeColors) control.Tag]);
    }
    this.samplePreview.Invalidate();
  }

  /// <summary>
  /// The name is taken from the text box as typed. Setting DialogResult closes a modally shown form
  /// with OK.
  /// </summary>
  private void OnSaveClick(object sender, EventArgs e)
  {
    this.scheme.Name = this.nameTextBox.Text;
    this.DialogResult = DialogResult.OK;
  }

  /// <summary>
  /// Focus alone does nothing; the drop-down opens only when Ctrl is held as the picker gains
  /// focus.
  /// </summary>
  private void OnColorPickerGotFocus(object sender, EventArgs e)
  {
    if ((Control.ModifierKeys & Keys.Control) == Keys.None)
      return;
    ((ColorPicker) sender).ShowDropDown();
  }

  /// <summary>
  /// Returns the working copy however the dialog was closed, so callers should check the dialog
  /// result first.
  /// </summary>
  public ThemeColorScheme ColorScheme => this.scheme;

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Builds a twelve-row, two-column table with labels in column 0 and pickers in column 1. Each
  /// picker's Tag is set to its ThemeColors entry, which the event handlers depend on. Resource
  /// application after each default can override text, position and size.
  /// </summary>
  private void InitializeComponent()
  {
    this.themeColorGroup = new GroupBox();
    this.colorTable = new TableLayoutPanel();
    this.colorPickerDark1 = new ColorPicker();
    this.colorPickerLight1 = new ColorPicker();
    this.colorPickerDark2 = new ColorPicker();
    this.colorPickerLight2 = new ColorPicker();
    this.colorPickerAccent1 = new ColorPicker();
    this.colorPickerAccent2 = new ColorPicker();
    this.colorPickerAccent3 = new ColorPicker();
    this.colorPickerAccent4 = new ColorPicker();
    this.colorPickerAccent5 = new ColorPicker();
    this.colorPickerAccent6 = new ColorPicker();
    this.colorPickerHyperlink = new ColorPicker();
    this.colorPickerFollowedHyperlink = new ColorPicker();
    this.labelDark1 = new Label();
    this.labelLight1 = new Label();
    this.labelDark2 = new Label();
    this.labelLight2 = new Label();
    this.labelAccent1 = new Label();
    this.labelAccent2 = new Label();
    this.labelAccent3 = new Label();
    this.labelAccent4 = new Label();
    this.labelAccent5 = new Label();
    this.labelAccent6 = new Label();
    this.labelHyperlink = new Label();
    this.labelFollowedHyperlink = new Label();
    this.contentPanel = new Panel();
    this.sampleGroup = new GroupBox();
    this.nameTextBox = new TextBox();
    this.nameLabel = new Label();
    this.resetButton = new Button();
    this.saveButton = new Button();
    this.cancelButton = new Button();
    this.samplePreview = new ThemeColorsDialog.SamplePreview(this);
    ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (ThemeColorsDialog));
    this.themeColorGroup.SuspendLayout();
    this.colorTable.SuspendLayout();
    this.contentPanel.SuspendLayout();
    this.sampleGroup.SuspendLayout();
    this.SuspendLayout();
    this.themeColorGroup.Controls.Add((Control) this.colorTable);
    this.themeColorGroup.Location = new Point(3, 3);
    this.themeColorGroup.Name = "gbThemeColor";
    this.themeColorGroup.Size = new Size(241, 329);
    this.themeColorGroup.TabIndex = 0;
    this.themeColorGroup.TabStop = false;
    this.themeColorGroup.Text = "Theme colors";
    componentResourceManager.ApplyResources((object) this.themeColorGroup, "gbThemeColor");
    this.colorTable.ColumnCount = 2;
    this.colorTable.AutoSize = true;
    this.colorTable.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.colorTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
    this.colorTable.ColumnStyles.Add(new ColumnStyle());
    this.colorTable.Controls.Add((Control) this.colorPickerDark1, 1, 0);
    this.colorTable.Controls.Add((Control) this.colorPickerLight1, 1, 1);
    this.colorTable.Controls.Add((Control) this.colorPickerDark2, 1, 2);
    this.colorTable.Controls.Add((Control) this.colorPickerLight2, 1, 3);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent1, 1, 4);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent2, 1, 5);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent3, 1, 6);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent4, 1, 7);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent5, 1, 8);
    this.colorTable.Controls.Add((Control) this.colorPickerAccent6, 1, 9);
    this.colorTable.Controls.Add((Control) this.colorPickerHyperlink, 1, 10);
    this.colorTable.Controls.Add((Control) this.colorPickerFollowedHyperlink, 1, 11);
    this.colorTable.Controls.Add((Control) this.labelDark1, 0, 0);
    this.colorTable.Controls.Add((Control) this.labelLight1, 0, 1);
    this.colorTable.Controls.Add((Control) this.labelDark2, 0, 2);
    this.colorTable.Controls.Add((Control) this.labelLight2, 0, 3);
    this.colorTable.Controls.Add((Control) this.labelAccent1, 0, 4);
    this.colorTable.Controls.Add((Control) this.labelAccent2, 0, 5);
    this.colorTable.Controls.Add((Control) this.labelAccent3, 0, 6);
    this.colorTable.Controls.Add((Control) this.labelAccent4, 0, 7);
    this.colorTable.Controls.Add((Control) this.labelAccent5, 0, 8);
    this.colorTable.Controls.Add((Control) this.labelAccent6, 0, 9);
    this.colorTable.Controls.Add((Control) this.labelHyperlink, 0, 10);
    this.colorTable.Controls.Add((Control) this.labelFollowedHyperlink, 0, 11);
    this.colorTable.Location = new Point(3, 19);
    this.colorTable.Name = "tableLayoutPanel1";
    this.colorTable.RowCount = 12;
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.RowStyles.Add(new RowStyle());
    this.colorTable.MinimumSize = new Size(232, 0);
    this.colorTable.TabIndex = 0;
    this.colorPickerDark1.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerDark1.DropDownOnButton = false;
    this.colorPickerDark1.Location = new Point(183, 3);
    this.colorPickerDark1.Name = "colorPickerDark1";
    this.colorPickerDark1.RecentColors = (Color[]) null;
    this.colorPickerDark1.ShowFocusCuesOnDropDown = false;
    this.colorPickerDark1.Size = new Size(46, 19);
    this.colorPickerDark1.TabIndex = 1;
    this.colorPickerDark1.Tag = (object) ThemeColors.Dark1;
    this.colorPickerDark1.Text = "colorPicker1";
    this.colorPickerDark1.Value = (object) null;
    this.colorPickerDark1.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerLight1.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerLight1.DropDownOnButton = false;
    this.colorPickerLight1.Location = new Point(183, 28);
    this.colorPickerLight1.Name = "colorPickerLight1";
    this.colorPickerLight1.RecentColors = (Color[]) null;
    this.colorPickerLight1.ShowFocusCuesOnDropDown = false;
    this.colorPickerLight1.Size = new Size(46, 19);
    this.colorPickerLight1.TabIndex = 3;
    this.colorPickerLight1.Tag = (object) ThemeColors.Light1;
    this.colorPickerLight1.Text = "colorPicker2";
    this.colorPickerLight1.Value = (object) null;
    this.colorPickerLight1.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerDark2.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerDark2.DropDownOnButton = false;
    this.colorPickerDark2.Location = new Point(183, 53);
    this.colorPickerDark2.Name = "colorPickerDark2";
    this.colorPickerDark2.RecentColors = (Color[]) null;
    this.colorPickerDark2.ShowFocusCuesOnDropDown = false;
    this.colorPickerDark2.Size = new Size(46, 19);
    this.colorPickerDark2.TabIndex = 5;
    this.colorPickerDark2.Tag = (object) ThemeColors.Dark2;
    this.colorPickerDark2.Text = "colorPicker3";
    this.colorPickerDark2.Value = (object) null;
    this.colorPickerDark2.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerLight2.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerLight2.DropDownOnButton = false;
    this.colorPickerLight2.Location = new Point(183, 78);
    this.colorPickerLight2.Name = "colorPickerLight2";
    this.colorPickerLight2.RecentColors = (Color[]) null;
    this.colorPickerLight2.ShowFocusCuesOnDropDown = false;
    this.colorPickerLight2.Size = new Size(46, 19);
    this.colorPickerLight2.TabIndex = 7;
    this.colorPickerLight2.Tag = (object) ThemeColors.Light2;
    this.colorPickerLight2.Text = "colorPicker4";
    this.colorPickerLight2.Value = (object) null;
    this.colorPickerLight2.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent1.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent1.DropDownOnButton = false;
    this.colorPickerAccent1.Location = new Point(183, 103);
    this.colorPickerAccent1.Name = "colorPickerAccent1";
    this.colorPickerAccent1.RecentColors = (Color[]) null;
    this.colorPickerAccent1.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent1.Size = new Size(46, 19);
    this.colorPickerAccent1.TabIndex = 9;
    this.colorPickerAccent1.Tag = (object) ThemeColors.Accent1;
    this.colorPickerAccent1.Text = "colorPicker5";
    this.colorPickerAccent1.Value = (object) null;
    this.colorPickerAccent1.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent2.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent2.DropDownOnButton = false;
    this.colorPickerAccent2.Location = new Point(183, 128);
    this.colorPickerAccent2.Name = "colorPickerAccent2";
    this.colorPickerAccent2.RecentColors = (Color[]) null;
    this.colorPickerAccent2.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent2.Size = new Size(46, 19);
    this.colorPickerAccent2.TabIndex = 11;
    this.colorPickerAccent2.Tag = (object) ThemeColors.Accent2;
    this.colorPickerAccent2.Text = "colorPicker6";
    this.colorPickerAccent2.Value = (object) null;
    this.colorPickerAccent2.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent3.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent3.DropDownOnButton = false;
    this.colorPickerAccent3.Location = new Point(183, 153);
    this.colorPickerAccent3.Name = "colorPickerAccent3";
    this.colorPickerAccent3.RecentColors = (Color[]) null;
    this.colorPickerAccent3.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent3.Size = new Size(46, 19);
    this.colorPickerAccent3.TabIndex = 13;
    this.colorPickerAccent3.Tag = (object) ThemeColors.Accent3;
    this.colorPickerAccent3.Text = "colorPicker7";
    this.colorPickerAccent3.Value = (object) null;
    this.colorPickerAccent3.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent4.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent4.DropDownOnButton = false;
    this.colorPickerAccent4.Location = new Point(183, 178);
    this.colorPickerAccent4.Name = "colorPickerAccent4";
    this.colorPickerAccent4.RecentColors = (Color[]) null;
    this.colorPickerAccent4.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent4.Size = new Size(46, 19);
    this.colorPickerAccent4.TabIndex = 15;
    this.colorPickerAccent4.Tag = (object) ThemeColors.Accent4;
    this.colorPickerAccent4.Text = "colorPicker8";
    this.colorPickerAccent4.Value = (object) null;
    this.colorPickerAccent4.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent5.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent5.DropDownOnButton = false;
    this.colorPickerAccent5.Location = new Point(183, 203);
    this.colorPickerAccent5.Name = "colorPickerAccent5";
    this.colorPickerAccent5.RecentColors = (Color[]) null;
    this.colorPickerAccent5.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent5.Size = new Size(46, 19);
    this.colorPickerAccent5.TabIndex = 17;
    this.colorPickerAccent5.Tag = (object) ThemeColors.Accent5;
    this.colorPickerAccent5.Text = "colorPicker9";
    this.colorPickerAccent5.Value = (object) null;
    this.colorPickerAccent5.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerAccent6.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerAccent6.DropDownOnButton = false;
    this.colorPickerAccent6.Location = new Point(183, 228);
    this.colorPickerAccent6.Name = "colorPickerAccent6";
    this.colorPickerAccent6.RecentColors = (Color[]) null;
    this.colorPickerAccent6.ShowFocusCuesOnDropDown = false;
    this.colorPickerAccent6.Size = new Size(46, 19);
    this.colorPickerAccent6.TabIndex = 19;
    this.colorPickerAccent6.Tag = (object) ThemeColors.Accent6;
    this.colorPickerAccent6.Text = "colorPicker10";
    this.colorPickerAccent6.Value = (object) null;
    this.colorPickerAccent6.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerHyperlink.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerHyperlink.DropDownOnButton = false;
    this.colorPickerHyperlink.Location = new Point(183, 253);
    this.colorPickerHyperlink.Name = "colorPickerHyperlink";
    this.colorPickerHyperlink.RecentColors = (Color[]) null;
    this.colorPickerHyperlink.ShowFocusCuesOnDropDown = false;
    this.colorPickerHyperlink.Size = new Size(46, 19);
    this.colorPickerHyperlink.TabIndex = 21;
    this.colorPickerHyperlink.Tag = (object) ThemeColors.Hyperlink;
    this.colorPickerHyperlink.Text = "colorPicker11";
    this.colorPickerHyperlink.Value = (object) null;
    this.colorPickerHyperlink.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.colorPickerFollowedHyperlink.CaptionFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
    this.colorPickerFollowedHyperlink.DropDownOnButton = false;
    this.colorPickerFollowedHyperlink.Location = new Point(183, 278);
    this.colorPickerFollowedHyperlink.Name = "colorPickerFollowedHyperlink";
    this.colorPickerFollowedHyperlink.RecentColors = (Color[]) null;
    this.colorPickerFollowedHyperlink.ShowFocusCuesOnDropDown = false;
    this.colorPickerFollowedHyperlink.Size = new Size(46, 19);
    this.colorPickerFollowedHyperlink.TabIndex = 23;
    this.colorPickerFollowedHyperlink.Tag = (object) ThemeColors.FollowedHyperlink;
    this.colorPickerFollowedHyperlink.Text = "colorPicker12";
    this.colorPickerFollowedHyperlink.Value = (object) null;
    this.colorPickerFollowedHyperlink.GotFocus += new EventHandler(this.OnColorPickerGotFocus);
    this.labelDark1.AutoSize = true;
    this.labelDark1.Location = new Point(9, 6);
    this.labelDark1.Margin = new Padding(9, 6, 3, 0);
    this.labelDark1.Name = "lbDark1";
    this.labelDark1.Size = new Size(132, 13);
    this.labelDark1.TabIndex = 0;
    this.labelDark1.Text = "Text/Background - Dark 1";
    componentResourceManager.ApplyResources((object) this.labelDark1, "lbDark1");
    this.labelLight1.AutoSize = true;
    this.labelLight1.Location = new Point(9, 31);
    this.labelLight1.Margin = new Padding(9, 6, 3, 0);
    this.labelLight1.Name = "lbLight1";
    this.labelLight1.Size = new Size(132, 13);
    this.labelLight1.TabIndex = 2;
    this.labelLight1.Text = "Text/Background - Light 1";
    componentResourceManager.ApplyResources((object) this.labelLight1, "lbLight1");
    this.labelDark2.AutoSize = true;
    this.labelDark2.Location = new Point(9, 56);
    this.labelDark2.Margin = new Padding(9, 6, 3, 0);
    this.labelDark2.Name = "lbDark2";
    this.labelDark2.Size = new Size(132, 13);
    this.labelDark2.TabIndex = 4;
    this.labelDark2.Text = "Text/Background - Dark 2";
    componentResourceManager.ApplyResources((object) this.labelDark2, "lbDark2");
    this.labelLight2.AutoSize = true;
    this.labelLight2.Location = new Point(9, 81);
    this.labelLight2.Margin = new Padding(9, 6, 3, 0);
    this.labelLight2.Name = "lbLight2";
    this.labelLight2.Size = new Size(132, 13);
    this.labelLight2.TabIndex = 6;
    this.labelLight2.Text = "Text/Background - Light 2";
    componentResourceManager.ApplyResources((object) this.labelLight2, "lbLight2");
    this.labelAccent1.AutoSize = true;
    this.labelAccent1.Location = new Point(9, 106);
    this.labelAccent1.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent1.Name = "lbAccent1";
    this.labelAccent1.Size = new Size(50, 13);
    this.labelAccent1.TabIndex = 8;
    this.labelAccent1.Text = "Accent 1";
    componentResourceManager.ApplyResources((object) this.labelAccent1, "lbAccent1");
    this.labelAccent2.AutoSize = true;
    this.labelAccent2.Location = new Point(9, 131);
    this.labelAccent2.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent2.Name = "lbAccent2";
    this.labelAccent2.Size = new Size(50, 13);
    this.labelAccent2.TabIndex = 10;
    this.labelAccent2.Text = "Accent 2";
    componentResourceManager.ApplyResources((object) this.labelAccent2, "lbAccent2");
    this.labelAccent3.AutoSize = true;
    this.labelAccent3.Location = new Point(9, 156);
    this.labelAccent3.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent3.Name = "lbAccent3";
    this.labelAccent3.Size = new Size(50, 13);
    this.labelAccent3.TabIndex = 12;
    this.labelAccent3.Text = "Accent 3";
    componentResourceManager.ApplyResources((object) this.labelAccent3, "lbAccent3");
    this.labelAccent4.AutoSize = true;
    this.labelAccent4.Location = new Point(9, 181);
    this.labelAccent4.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent4.Name = "lbAccent4";
    this.labelAccent4.Size = new Size(50, 13);
    this.labelAccent4.TabIndex = 14;
    this.labelAccent4.Text = "Accent 4";
    componentResourceManager.ApplyResources((object) this.labelAccent4, "lbAccent4");
    this.labelAccent5.AutoSize = true;
    this.labelAccent5.Location = new Point(9, 206);
    this.labelAccent5.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent5.Name = "lbAccent5";
    this.labelAccent5.Size = new Size(50, 13);
    this.labelAccent5.TabIndex = 16;
    this.labelAccent5.Text = "Accent 5";
    componentResourceManager.ApplyResources((object) this.labelAccent5, "lbAccent5");
    this.labelAccent6.AutoSize = true;
    this.labelAccent6.Location = new Point(9, 231);
    this.labelAccent6.Margin = new Padding(9, 6, 3, 0);
    this.labelAccent6.Name = "lbAccent6";
    this.labelAccent6.Size = new Size(50, 13);
    this.labelAccent6.TabIndex = 18;
    this.labelAccent6.Text = "Accent 6";
    componentResourceManager.ApplyResources((object) this.labelAccent6, "lbAccent6");
    this.labelHyperlink.AutoSize = true;
    this.labelHyperlink.Location = new Point(9, 256);
    this.labelHyperlink.Margin = new Padding(9, 6, 3, 0);
    this.labelHyperlink.Name = "lbHyperlink";
    this.labelHyperlink.Size = new Size(51, 13);
    this.labelHyperlink.TabIndex = 20;
    this.labelHyperlink.Text = "Hyperlink";
    componentResourceManager.ApplyResources((object) this.labelHyperlink, "lbHyperlink");
    this.labelFollowedHyperlink.AutoSize = true;
    this.labelFollowedHyperlink.Location = new Point(9, 281);
    this.labelFollowedHyperlink.Margin = new Padding(9, 6, 3, 0);
    this.labelFollowedHyperlink.Name = "lbFollowedHyperlink";
    this.labelFollowedHyperlink.Size = new Size(96, 13);
    this.labelFollowedHyperlink.TabIndex = 22;
    this.labelFollowedHyperlink.Text = "Followed Hyperlink";
    componentResourceManager.ApplyResources((object) this.labelFollowedHyperlink, "lbFollowedHyperlink");
    this.contentPanel.BackColor = System.Drawing.Color.White;
    this.contentPanel.AutoSize = true;
    this.contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.contentPanel.BorderStyle = BorderStyle.FixedSingle;
    this.contentPanel.Controls.Add((Control) this.sampleGroup);
    this.contentPanel.Controls.Add((Control) this.nameTextBox);
    this.contentPanel.Controls.Add((Control) this.nameLabel);
    this.contentPanel.Controls.Add((Control) this.themeColorGroup);
    this.contentPanel.Location = new Point(10, 10);
    this.contentPanel.Name = "panel1";
    this.contentPanel.MinimumSize = new Size(479, 0);
    this.contentPanel.TabIndex = 1;
    this.sampleGroup.Controls.Add((Control) this.samplePreview);
    this.sampleGroup.Location = new Point(250, 3);
    this.sampleGroup.Name = "gbSample";
    this.sampleGroup.Size = new Size(215, 232);
    this.sampleGroup.TabIndex = 3;
    this.sampleGroup.TabStop = false;
    this.sampleGroup.Text = "Sample";
    componentResourceManager.ApplyResources((object) this.sampleGroup, "gbSample");
    this.samplePreview.Location = new Point(14, 22);
    this.samplePreview.Size = new Size(185, 192);
    this.nameTextBox.Location = new Point(74, 337);
    this.nameTextBox.Name = "tbName";
    this.nameTextBox.Size = new Size(400, 20);
    this.nameTextBox.TabIndex = 2;
    componentResourceManager.ApplyResources((object) this.nameTextBox, "tbName");
    this.nameLabel.AutoSize = true;
    this.nameLabel.Location = new Point(23, 340);
    this.nameLabel.Name = "lbName";
    this.nameLabel.Size = new Size(38, 13);
    this.nameLabel.TabIndex = 1;
    this.nameLabel.Text = "Name:";
    componentResourceManager.ApplyResources((object) this.nameLabel, "lbName");
    this.resetButton.Enabled = false;
    this.resetButton.Location = new Point(10, 385);
    this.resetButton.Name = "btnReset";
    this.resetButton.Size = new Size(67, 25);
    this.resetButton.TabIndex = 2;
    this.resetButton.Text = "&Reset";
    this.resetButton.UseVisualStyleBackColor = true;
    this.resetButton.Enabled = false;
    this.resetButton.Click += new EventHandler(this.OnResetClick);
    componentResourceManager.ApplyResources((object) this.resetButton, "btnReset");
    this.saveButton.Location = new Point(355, 385);
    this.saveButton.Name = "btnSave";
    this.saveButton.Size = new Size(64, 25);
    this.saveButton.TabIndex = 3;
    this.saveButton.Text = "&Save";
    this.saveButton.UseVisualStyleBackColor = true;
    this.saveButton.Click += new EventHandler(this.OnSaveClick);
    componentResourceManager.ApplyResources((object) this.saveButton, "btnSave");
    this.cancelButton.DialogResult = DialogResult.Cancel;
    this.cancelButton.Location = new Point(424, 385);
    this.cancelButton.Name = "btnCancel";
    this.cancelButton.Size = new Size(64, 25);
    this.cancelButton.TabIndex = 4;
    this.cancelButton.Text = "Cancel";
    this.cancelButton.UseVisualStyleBackColor = true;
    componentResourceManager.ApplyResources((object) this.cancelButton, "btnCancel");
    this.AutoSize = true;
    this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
    this.AutoScaleDimensions = new SizeF(96f, 96f);
    this.AutoScaleMode = AutoScaleMode.Dpi;
    this.CancelButton = (IButtonControl) this.cancelButton;
    this.ClientSize = new Size(493, 420);
    this.Controls.Add((Control) this.cancelButton);
    this.Controls.Add((Control) this.saveButton);
    this.Controls.Add((Control) this.resetButton);
    this.Controls.Add((Control) this.contentPanel);
    this.Name = nameof (ThemeColorsDialog);
    this.SizeGripStyle = SizeGripStyle.Hide;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.FormBorderStyle = FormBorderStyle.FixedDialog;
    this.Text = componentResourceManager.GetString("DialogText");
    this.themeColorGroup.ResumeLayout(false);
    this.colorTable.ResumeLayout(false);
    this.colorTable.PerformLayout();
    this.contentPanel.ResumeLayout(false);
    this.contentPanel.PerformLayout();
    this.sampleGroup.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  /// <summary>
  /// Paints a two-pane sample of the working scheme. The left pane uses Dark 2 as background with
  /// Light 1 text, and the right pane uses Light 2 with Dark 1 text. Each pane shows a title, an
  /// Accent 1 gradient box with a circle, a six-bar chart in Accent 1–6, and the two hyperlink
  /// colors.
  /// </summary>
  internal class SamplePreview : Control
  {
    private ThemeColorsDialog dialog;

    internal SamplePreview(ThemeColorsDialog dialog) => this.dialog = dialog;

    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics graphics = e.Graphics;
      // Scale factor for design sizes laid out at 96 DPI; e.g. 144 DPI gives 1.5, so the 12-pixel
      // title offset becomes 18.
      float num1 = (float) graphics.DpiY / 96f;
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (ThemeColorsDialog));
      graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
      // Layout is based on the client rectangle, so a partial repaint lays the panes out across the
      // whole control.
      RectangleF clipRectangle = (RectangleF) this.ClientRectangle;
      Workbook workbook = (Workbook) this.dialog.spread.AsWorkbook();
      ThemeColorScheme themeColorScheme = this.dialog.scheme;
      System.Drawing.Color color1 = System.Drawing.Color.FromArgb(240, 240, 240);
      System.Drawing.Pen pen1 = new System.Drawing.Pen(color1);
      // Half the width, rounded up; for a 185-wide control both panes are 93 wide, and the right
      // pane begins at 93.
      int width = (int) Math.Ceiling((double) clipRectangle.Width / 2.0);
      System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle((int) Math.Ceiling((double) clipRectangle.X), (int) Math.Ceiling((double) clipRectangle.Y), width, (int) Math.Ceiling((double) clipRectangle.Height));
      System.Drawing.Brush brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Dark2].ToGdiColor((IWorkbook) workbook));
      graphics.FillRectangle(brush, rect1);
      graphics.DrawRectangle(pen1, rect1);
      brush.Dispose();
      System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(rect1.Right, rect1.Y, width, rect1.Height);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Light2].ToGdiColor((IWorkbook) workbook));
      graphics.FillRectangle(brush, rect2);
      graphics.DrawRectangle(pen1, rect2);
      brush.Dispose();
      pen1.Dispose();
      // Horizontal center of the left pane by integer division, e.g. 93 / 2 = 46.
      float num2 = (float) (width / 2);
      StringFormat stringFormat = new StringFormat();
      stringFormat.Alignment = StringAlignment.Center;
      // The text box spans one pane width with centered alignment; shifting X by width repeats an
      // item in the right pane.
      RectangleF layoutRectangle = new RectangleF(0.0f, 0.0f, (float) width, clipRectangle.Height);
      string str = componentResourceManager.GetString("sampleText");
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Light1].ToGdiColor((IWorkbook) workbook));
      System.Drawing.Font font = new System.Drawing.Font(this.Font.FontFamily, 12f, System.Drawing.FontStyle.Bold);
      layoutRectangle.Y = 12f * num1;
      graphics.DrawString(str, font, brush, layoutRectangle, stringFormat);
      brush.Dispose();
      layoutRectangle.X += (float) width;
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Dark1].ToGdiColor((IWorkbook) workbook));
      graphics.DrawString(str, font, brush, layoutRectangle, stringFormat);
      // Shifting back restores the left-pane position that later drawing steps start from.
      layoutRectangle.X -= (float) width;
      brush.Dispose();
      // At scale 1 the box is placed at x = 46 - 7 = 39, y = 42, size 32 by 24.
      int x = (int) Math.Round((double) num2 - 7.0 * (double) num1);
      int num3 = (int) Math.Round(42.0 * (double) num1);
      RectangleF rect3 = new RectangleF((float) x, (float) num3, 32f * num1, 24f * num1);
      System.Drawing.Color color2 = themeColorScheme[ThemeColors.Accent1].ToGdiColor((IWorkbook) workbook);
      System.Drawing.Pen pen2 = new System.Drawing.Pen(color2);
      // The gradient runs left to right from Accent 1 mostly blended with white to full Accent 1,
      // starting one pixel left of the box.
      brush = (System.Drawing.Brush) new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(rect3.X - 1f, rect3.Y), new System.Drawing.PointF(rect3.X + rect3.Width, rect3.Y), ThemeColorsDialog.SamplePreview.BlendWithWhite(color2, 20), color2);
      graphics.FillRectangle(brush, rect3);
      graphics.DrawRectangle(pen2, rect3.X, rect3.Y, rect3.Width, rect3.Height);
      brush.Dispose();
      rect3.X += (float) width;
      brush = (System.Drawing.Brush) new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.PointF(rect3.X - 1f, rect3.Y), new System.Drawing.PointF(rect3.X + rect3.Width, rect3.Y), ThemeColorsDialog.SamplePreview.BlendWithWhite(color2, 20), color2);
      graphics.FillRectangle(brush, rect3);
      graphics.DrawRectangle(pen2, rect3.X, rect3.Y, rect3.Width, rect3.Height);
      brush.Dispose();
      pen2.Dispose();
      // At scale 1 the circle is 26 wide with its left edge at 39 - 2 - 13 = 24, overlapping the
      // box's left edge. Its top is ceil((42 + 66) / 2) - 1 = 53.
      int num4 = (int) Math.Round(26.0 * (double) num1);
      int x1 = (int) Math.Round((double) x - 2.0 * (double) num1 - (double) (num4 / 2));
      int y1 = (int) Math.Ceiling(((double) rect3.Y + (double) rect3.Bottom) / 2.0) - 1;
      this.DrawCircle(graphics, x1, y1, num4);
      this.DrawCircle(graphics, x1 + width, y1, num4);
      int num5 = (int) Math.Round(8.0 * (double) num1);
      int num6 = (int) Math.Round(12.0 * (double) num1);
      int num7 = (int) Math.Round(32.0 * (double) num1);
      // Chart baseline below the circle: 53 + 26 + 32 + 12 = 123 at scale 1, leaving room for bars
      // up to 32 pixels high.
      int y2 = y1 + num4 + num7 + num6;
      System.Drawing.Pen pen3 = new System.Drawing.Pen(System.Drawing.Color.White);
      // Charts are inset 8 pixels on each side of their pane; bar outlines are white on the left
      // and dark gray on the right.
      this.DrawColumnChart(graphics, rect1.X + num5, y2, rect1.Right - num5, num7, pen3);
      pen3.Dispose();
      pen3 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(67, 73, 80));
      this.DrawColumnChart(graphics, rect2.X + num5, y2, rect2.Right - num5, num7, pen3);
      pen3.Dispose();
      float num8 = 22f * num1;
      string str1 = componentResourceManager.GetString("sampleHyperLink");
      // Link samples start 22 scaled pixels below the chart baseline. The followed-link line is
      // lower by the underlined font height times the scale factor.
      float num9 = (float) y2 + num8;
      layoutRectangle.Y = num9;
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Hyperlink].ToGdiColor((IWorkbook) workbook));
      System.Drawing.Font font1 = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Underline);
      graphics.DrawString(str1, font1, brush, layoutRectangle, stringFormat);
      layoutRectangle.X += (float) width;
      graphics.DrawString(str1, font1, brush, layoutRectangle, stringFormat);
      layoutRectangle.X -= (float) width;
      brush.Dispose();
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.FollowedHyperlink].ToGdiColor((IWorkbook) workbook));
      float num10 = num9 + (float) font1.Height * num1;
      layoutRectangle.Y = num10;
      graphics.DrawString(str1, font1, brush, layoutRectangle, stringFormat);
      layoutRectangle.X += (float) width;
      graphics.DrawString(str1, font1, brush, layoutRectangle, stringFormat);
      layoutRectangle.X -= (float) width;
      brush.Dispose();
    }

    /// <summary>
    /// Fills a circle with Light 1, outlines it in Accent 1 and draws a fixed-size zigzag through
    /// its center. With left 24, top 53 and size 26, the zigzag starts at (33, 66), alternates
    /// between rows 66 and 65, and ends at x 42.
    /// </summary>
    private void DrawCircle(Graphics g, int left, int top, int size)
    {
      Workbook workbook = (Workbook) this.dialog.spread.AsWorkbook();
      ThemeColorScheme themeColorScheme = this.dialog.scheme;
      System.Drawing.Pen pen1 = new System.Drawing.Pen(themeColorScheme[ThemeColors.Accent1].ToGdiColor((IWorkbook) workbook));
      System.Drawing.Rectangle rect = new System.Drawing.Rectangle(left, top, size, size);
      System.Drawing.Brush brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Light1].ToGdiColor((IWorkbook) workbook));
      g.FillEllipse(brush, rect);
      g.DrawEllipse(pen1, rect);
      int y = (int) Math.Ceiling((double) top + (double) size / 2.0);
      int x1 = (int) Math.Ceiling((double) left + (double) size / 2.0 - 4.0);
      System.Drawing.Point point1 = new System.Drawing.Point(x1, y);
      System.Drawing.Point point2 = new System.Drawing.Point(x1 + 1, y - 1);
      System.Drawing.Point point3 = new System.Drawing.Point(x1 + 2, y);
      // The jump from x1 + 3 to x1 + 5 leaves a wider step in the middle of the zigzag; these
      // offsets are not scaled by DPI.
      System.Drawing.Point point4 = new System.Drawing.Point(x1 + 3, y - 1);
      System.Drawing.Point point5 = new System.Drawing.Point(x1 + 5, y);
      System.Drawing.Point point6 = new System.Drawing.Point(x1 + 6, y - 1);
      System.Drawing.Point point7 = new System.Drawing.Point(x1 + 7, y);
      System.Drawing.Point point8 = new System.Drawing.Point(x1 + 8, y - 1);
      System.Drawing.Point point9 = new System.Drawing.Point(x1 + 9, y);
      g.DrawLines(pen1, new System.Drawing.Point[9]
      {
        point1,
        point2,
        point3,
        point4,
        point5,
        point6,
        point7,
        point8,
        point9
      });
      brush.Dispose();
      pen1.Dispose();
    }

    /// <summary>
    /// Draws a baseline from left to right and six adjacent bars filled with Accent 1 to Accent 6
    /// and outlined with the given pen. The bars rise by one step for three bars and then fall.
    /// </summary>
    private void DrawColumnChart(Graphics g, int left, int baseline, int right, int height, System.Drawing.Pen pen)
    {
      Workbook workbook = (Workbook) this.dialog.spread.AsWorkbook();
      ThemeColorScheme themeColorScheme = this.dialog.scheme;
      // With height 32, step is 11, giving bar heights of 11, 22 and 33.
      int step = (int) Math.Ceiling((double) height / 3.0);
      int barHeight1 = step;
      int innerWidth = right - left - 12;
      g.DrawLine(pen, new System.Drawing.Point(left, baseline), new System.Drawing.Point(right, baseline));
      int x1 = left + 6;
      // The bars share the width inside a 6-pixel margin on each side; for left 8 and right 85 the
      // inner width is 65 and each bar is ceil(65 / 6) = 11.
      int barWidth = (int) Math.Ceiling((double) innerWidth / 6.0);
      System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle(x1, baseline - barHeight1, barWidth, barHeight1);
      System.Drawing.Brush brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent1].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect1);
      g.DrawRectangle(pen, rect1);
      brush.Dispose();
      int x2 = x1 + barWidth;
      int barHeight2 = barHeight1 + step;
      System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle(x2, baseline - barHeight2, barWidth, barHeight2);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent2].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect2);
      g.DrawRectangle(pen, rect2);
      brush.Dispose();
      int x3 = x2 + barWidth;
      int barHeight3 = barHeight2 + step;
      System.Drawing.Rectangle rect3 = new System.Drawing.Rectangle(x3, baseline - barHeight3, barWidth, barHeight3);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent3].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect3);
      g.DrawRectangle(pen, rect3);
      brush.Dispose();
      // The fourth and fifth bars each drop by ceil(0.8 × step); with step 11 that is 9, giving
      // heights of 24 and 15.
      int fall = (int) Math.Ceiling((double) step * 0.8);
      int x4 = x3 + barWidth;
      int barHeight4 = barHeight3 - fall;
      System.Drawing.Rectangle rect4 = new System.Drawing.Rectangle(x4, baseline - barHeight4, barWidth, barHeight4);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent4].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect4);
      g.DrawRectangle(pen, rect4);
      brush.Dispose();
      int x5 = x4 + barWidth;
      int barHeight5 = barHeight4 - fall;
      System.Drawing.Rectangle rect5 = new System.Drawing.Rectangle(x5, baseline - barHeight5, barWidth, barHeight5);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent5].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect5);
      g.DrawRectangle(pen, rect5);
      brush.Dispose();
      // The last drop is ceil(0.8 × fall); with fall 9 it is 8, so the sixth bar is 7 high.
      int lastFall = (int) Math.Ceiling((double) fall * 0.8);
      int x6 = x5 + barWidth;
      int barHeight6 = barHeight5 - lastFall;
      System.Drawing.Rectangle rect6 = new System.Drawing.Rectangle(x6, baseline - barHeight6, barWidth, barHeight6);
      brush = (System.Drawing.Brush) new System.Drawing.SolidBrush(themeColorScheme[ThemeColors.Accent6].ToGdiColor((IWorkbook) workbook));
      g.FillRectangle(brush, rect6);
      g.DrawRectangle(pen, rect6);
      brush.Dispose();
    }

    /// <summary>
    /// Mixes each channel with white in integer arithmetic: channel × alpha / 255 + 255 × (255 -
    /// alpha) / 255. With alpha 20, black becomes 235 and 255 stays 255. An alpha within 0 to 255
    /// keeps channels in range, and the result is always opaque.
    /// </summary>
    public static System.Drawing.Color BlendWithWhite(System.Drawing.Color color, int alpha) => System.Drawing.Color.FromArgb((int) color.R * alpha / (int) byte.MaxValue + (int) byte.MaxValue * ((int) byte.MaxValue - alpha) / (int) byte.MaxValue, (int) color.G * alpha / (int) byte.MaxValue + (int) byte.MaxValue * ((int) byte.MaxValue - alpha) / (int) byte.MaxValue, (int) color.B * alpha / (int) byte.MaxValue + (int) byte.MaxValue * ((int) byte.MaxValue - alpha) / (int) byte.MaxValue);
  }
}
