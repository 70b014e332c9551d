/*
 * Shows a tabbed settings form for the active sheet of the spread object it is given. It loads the
 * sheet's values into the controls when the form loads and writes them back on OK or Apply.
 * SyncSettings carries values both ways: with false it fills the controls from the sheet, and with
 * true it copies the controls to the sheet. Colour and font pickers keep the chosen value in a
 * PictureBox BackColor or a preview Label Font. Ten unset flags record which sheet colours and
 * fonts were empty on load, so applying leaves those empty unless the user picked one. The Corner
 * counts mirror the header counts through one ValueChanged handler that uses the form's Tag as a
 * re-entry guard, and controls are built in a fixed order: InitializeComponent, then the Corner
 * page, then InitializeFontsAndNullColors.
 */
using FarPoint.Win.Spread;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// Holds no sheet data of its own: every pending value lives in a control or an unset flag until
/// SyncSettings(true) copies it to the sheet.
/// </summary>
internal class SheetSettingsDialog : Form {
    /// <summary>
    /// Only its ActiveSheet is used, and it is looked up afresh at the start of every SyncSettings
    /// call.
    /// </summary>
    private RalraNo spread;
    /// <summary>
    /// Each of these ten flags is set to true during loading when the matching sheet colour is
    /// Color.Empty or the font is null. It is cleared when the user picks a value in a dialog.
    /// While a flag is true, SyncSettings(true) skips that property, so the sheet keeps its empty
    /// value instead of getting the white placeholder or default font shown in the control.
    /// </summary>
    private bool grayAreaBackColorUnset;
    private bool lockForeColorUnset;
    private bool lockBackColorUnset;
    private bool selectionForeColorUnset;
    private bool nullBackColorUnset;
    private bool nullForeColorUnset;
    private bool nullFontUnset;
    private bool lockFontUnset;
    private bool selectionFontUnset;
    private bool selectionBackColorUnset;
    /// <summary>
    /// Disposed in Dispose only when disposing is true.
    /// </summary>
    private IContainer components;
    internal TabPage CornerTab;
    internal NumericUpDown CornerColumnCount;
    internal Label CornerColumnCountLabel;
    internal Label CornerRowCountLabel;
    internal NumericUpDown CornerRowCount;
    internal CheckBox AllowTableCornerBox;
    internal TabPage FontsTab;
    internal Button NullBackColorSelectButton;
    internal Button NullForeColorSelectButton;
    internal PictureBox NullBackColorBox;
    internal PictureBox NullForeColorBox;
    internal Label NullBackColorLabel;
    internal Label NullForeColorLabel;
    internal Label SelectionFontLabel;
    internal Label LockFontLabel;
    internal Label NullFontLabel;
    internal Label NullFontPreview;
    internal Label SelectionFontPreview;
    internal Label LockFontPreview;
    internal Button SelectionFontSelectButton;
    internal Button LockFontSelectButton;
    internal Button NullFontSelectButton;
    /// <summary>
    /// One dialog is shared by every colour button, and each click seeds it with the current colour
    /// of the box it edits before showing it.
    /// </summary>
    internal ColorDialog colorDialog;
    /// <summary>
    /// Holds the main pages in the same order as the SettingsTab values, so casting one of those
    /// values to int gives a valid SelectedIndex.
    /// </summary>
    internal TabControl MainTabs;
    /// <summary>
    /// Holds the Column and Row pages from InitializeComponent, plus the Corner page that the
    /// constructor adds third.
    /// </summary>
    internal TabControl HeaderTabs;
    internal TabControl GridLineTabs;
    internal Button ApplyButton;
    internal Button CancelDialogButton;
    internal Button OkButton;
    internal TabPage GeneralTab;
    internal GroupBox OperationModeGroup;
    internal RadioButton ExtendedSelectRadio;
    internal RadioButton MultiSelectRadio;
    internal RadioButton SingleSelectRadio;
    internal RadioButton RowModeRadio;
    internal RadioButton ReadOnlyRadio;
    internal RadioButton NormalRadio;
    internal CheckBox ProtectCheck;
    internal NumericUpDown FrozenRowCount;
    internal NumericUpDown FrozenColumnCount;
    internal Label FrozenRowCountLabel;
    internal Label FrozenColumnCountLabel;
    internal CheckBox RestrictRowsCheck;
    internal CheckBox RestrictColumnsCheck;
    internal NumericUpDown RowCount;
    internal NumericUpDown ColumnCount;
    internal Label RowCountLabel;
    internal Label ColumnCountLabel;
    internal TabPage HeadersTab;
    internal TabPage ColumnHeaderTab;
    internal RadioButton ColumnHeaderNumbersRadio;
    internal RadioButton ColumnHeaderBlankRadio;
    internal NumericUpDown ColumnHeaderRowCount;
    internal TabPage RowHeaderTab;
    internal TabPage GridLinesTab;
    internal TabPage ColorsTab;
    internal RadioButton ColumnHeaderLettersRadio;
    internal NumericUpDown ColumnStartingNumber;
    internal NumericUpDown ColumnHeaderAutoIndex;
    internal RadioButton RowHeaderLettersRadio;
    internal RadioButton RowHeaderNumbersRadio;
    internal RadioButton RowHeaderBlankRadio;
    internal CheckBox RowHeaderVisibleCheck;
    internal NumericUpDown RowStartingNumber;
    internal Label ColumnStartingNumberLabel;
    internal Label ColumnHeaderAutoIndexLabel;
    internal Label ColumnHeaderAutoTextLabel;
    internal Label ColumnHeaderRowCountLabel;
    internal Label RowStartingNumberLabel;
    internal Label RowHeaderAutoIndexLabel;
    internal Label RowHeaderAutoTextLabel;
    internal Label RowHeaderColumnCountLabel;
    internal NumericUpDown RowHeaderAutoIndex;
    internal NumericUpDown RowHeaderColumnCount;
    internal CheckBox ColumnHeaderVisibleCheck;
    /// <summary>
    /// Each colour box stores its pending colour in BackColor, and SyncSettings reads BackColor
    /// back when applying, so the box is the only place that value is kept.
    /// </summary>
    internal PictureBox GrayAreaBackColorBox;
    internal Label LockForeColorLabel;
    internal Label LockBackColorLabel;
    internal Label GrayAreaColorLabel;
    internal Button LockBackColorSelectButton;
    internal Button GrayAreaBackColorSelectButton;
    internal PictureBox LockForeColorBox;
    internal PictureBox LockBackColorBox;
    internal Button SelForeColorSelectButton;
    internal Button SelBackColorSelectButton;
    internal Button LockForeColorSelectButton;
    internal PictureBox SelForeColorBox;
    internal PictureBox SelBackColorBox;
    internal Label SelForeColorLabel;
    internal Label SelBackColorLabel;
    internal NumericUpDown HorizontalGridLineWidth;
    internal RadioButton HorizontalRaisedRadio;
    internal RadioButton HorizontalLoweredRadio;
    internal RadioButton HorizontalFlatRadio;
    internal RadioButton HorizontalNoneRadio;
    internal Label HorizontalWidthLabel;
    internal Label HorizontalTypeLabel;
    internal Button HorizontalShadowColorSelectButton;
    internal Button HorizontalHighlightColorSelectButton;
    internal Button HorizontalColorSelectButton;
    internal PictureBox HorizontalShadowColorBox;
    internal PictureBox HorizontalHighlightColorBox;
    internal PictureBox HorizontalColorBox;
    internal Label HorizontalShadowColorLabel;
    internal Label HorizontalHighlightColorLabel;
    internal Label HorizontalColorLabel;
    internal Label VerticalWidthLabel;
    internal Label VerticalTypeLabel;
    internal Button VerticalHighlightColorSelectButton;
    internal Button VerticalColorSelectButton;
    internal PictureBox VerticalHighlightColorBox;
    internal PictureBox VerticalColorBox;
    internal Label VerticalShadowColorLabel;
    internal Label VerticalHighlightColorLabel;
    internal Label VerticalColorLabel;
    internal NumericUpDown VerticalGridLineWidth;
    internal RadioButton VerticalRaisedRadio;
    internal RadioButton VerticalLoweredRadio;
    internal RadioButton VerticalFlatRadio;
    internal RadioButton VerticalNoneRadio;
    internal Button VerticalShadowColorSelectButton;
    internal PictureBox VerticalShadowColorBox;
    internal TabPage HorizontalGridLineTab;
    internal TabPage VerticalGridLineTab;
    internal Label TrailingFrozenRowCountLabel;
    internal Label TrailingFrozenColumnCountLabel;
    internal NumericUpDown TrailingFrozenRowCount;
    internal NumericUpDown TrailingFrozenColumnCount;
    internal NumericUpDown ColumnAutoFilterIndex;
    internal Label ColumnAutoFilterIndexLabel;
    internal NumericUpDown ColumnAutoSortIndex;
    internal Label ColumnAutoSortIndexLabel;
    /// <summary>
    /// One font dialog is shared by the three font buttons, and each click seeds it with its
    /// preview label's current font.
    /// </summary>
    internal FontDialog fontDialog;

    /// <summary>
    /// initialTab picks the main page shown first, and its int value is used directly as the tab
    /// index.
    /// </summary>
    public SheetSettingsDialog(RalraNo spread, SheetSettingsDialog.SettingsTab initialTab = SheetSettingsDialog.SettingsTab.General) {
        this.spread = spread;
        // Must run first, because the code below adds to HeaderTabs and
        // InitializeFontsAndNullColors adds to MainTabs and ColorsTab, all of which are created
        // there.
        this.InitializeComponent();
        this.CornerTab = new TabPage();
        this.CornerRowCount = new NumericUpDown();
        // The Corner counts share the handler with ColumnHeaderRowCount and RowHeaderColumnCount,
        // so the two pairs keep each other in step. The Corner counts never read the sheet
        // themselves. They get their values when loading sets the header counts and this handler
        // copies them across.
        this.CornerRowCount.ValueChanged += new EventHandler(this.HeaderCount_ValueChanged);
        // Shares the same handler, so a change here is copied into RowHeaderColumnCount.
        this.CornerColumnCount = new NumericUpDown();
        this.CornerColumnCount.ValueChanged += new EventHandler(this.HeaderCount_ValueChanged);
        this.CornerColumnCountLabel = new Label();
        this.CornerRowCountLabel = new Label();
        this.AllowTableCornerBox = new CheckBox();
        // Layout and initialisation are suspended while the Corner controls are configured, and
        // resumed together at the end of this block.
        this.CornerTab.SuspendLayout();
        this.CornerRowCount.BeginInit();
        this.CornerColumnCount.BeginInit();
        // Added after the Column and Row pages, so the Corner page becomes the third header
        // subtab, which matches its TabIndex of 2.
        this.HeaderTabs.Controls.Add((Control)this.CornerTab);
        this.CornerTab.BackColor = Color.WhiteSmoke;
        this.CornerTab.Controls.Add((Control)this.AllowTableCornerBox);
        this.CornerTab.Controls.Add((Control)this.CornerRowCount);
        this.CornerTab.Controls.Add((Control)this.CornerColumnCount);
        this.CornerTab.Controls.Add((Control)this.CornerColumnCountLabel);
        this.CornerTab.Controls.Add((Control)this.CornerRowCountLabel);
        this.CornerTab.Location = new Point(4, 25);
        this.CornerTab.Name = "sht_TabCornerHdr";
        this.CornerTab.Size = new Size(376, 235);
        this.CornerTab.TabIndex = 2;
        this.CornerTab.Text = "Corner";
        this.CornerRowCount.Location = new Point(241, 15);
        this.CornerRowCount.Name = "sht_hdr_Corner_CornerRowCount";
        this.CornerRowCount.Size = new Size(78, 20);
        this.CornerRowCount.TabIndex = 4;
        // The 0 to 256 range matches the range SyncSettings gives the two header counts. A value
        // copied from a header control therefore always fits here, since NumericUpDown throws
        // ArgumentOutOfRangeException for a Value outside its bounds.
        this.CornerRowCount.Maximum = new Decimal(256);
        this.CornerRowCount.Minimum = new Decimal(0);
        this.CornerColumnCount.Location = new Point(241, 41);
        this.CornerColumnCount.Name = "sht_hdr_Corner_CornerColumnCount";
        this.CornerColumnCount.Size = new Size(78, 20);
        this.CornerColumnCount.TabIndex = 6;
        // Same bounds as CornerRowCount, for the same reason, paired with RowHeaderColumnCount.
        this.CornerColumnCount.Maximum = new Decimal(256);
        this.CornerColumnCount.Minimum = new Decimal(0);
        this.CornerColumnCountLabel.ImeMode = ImeMode.NoControl;
        this.CornerColumnCountLabel.Location = new Point(7, 45);
        this.CornerColumnCountLabel.Name = "sht_hdr_CornerColumnCnt";
        this.CornerColumnCountLabel.Size = new Size(217, 22);
        this.CornerColumnCountLabel.TabIndex = 5;
        this.CornerColumnCountLabel.Text = "CornerColumnCount:";
        this.CornerRowCountLabel.ImeMode = ImeMode.NoControl;
        this.CornerRowCountLabel.Location = new Point(7, 15);
        this.CornerRowCountLabel.Name = "sht_hdr_CornerRowCnt";
        this.CornerRowCountLabel.Size = new Size(217, 22);
        this.CornerRowCountLabel.TabIndex = 3;
        this.CornerRowCountLabel.Text = "CornerRowCount:";
        // AutoSize lets the check box widen to fit its text, including text that resources later
        // applied to the form might change.
        this.AllowTableCornerBox.AutoSize = true;
        this.AllowTableCornerBox.Location = new Point(10, 79);
        this.AllowTableCornerBox.Name = "sht_hdr_Corner_AllowTableCorner";
        this.AllowTableCornerBox.Size = new Size(109, 17);
        this.AllowTableCornerBox.TabIndex = 16;
        this.AllowTableCornerBox.Text = "AllowTableCorner";
        // Layout is resumed without an immediate pass, and PerformLayout then lays out the Corner
        // page once with all its controls in place.
        this.CornerTab.ResumeLayout(false);
        this.CornerTab.PerformLayout();
        this.CornerRowCount.EndInit();
        this.CornerColumnCount.EndInit();
        // Must come after InitializeComponent, because it adds the Fonts page to MainTabs, adds
        // null-colour rows to ColorsTab, and moves Colors page controls that were created there.
        this.InitializeFontsAndNullColors();
        // Runs only after every page, including the Corner and Fonts pages, has been added, so the
        // resources applied to the form's control tree reach them as well.
        new ControlResourceManager(typeof(SheetSettingsDialog)).ApplyFormResources((Control)this, (CultureInfo)null);
        // Set last, once the Fonts page exists. SettingsTab.Fonts is 4, and before
        // InitializeFontsAndNullColors runs MainTabs has only indices 0 to 3.
        this.MainTabs.SelectedIndex = (int)initialTab;
    }

    /// <summary>
    /// Adds the Fonts page and two null-colour rows, and repacks the five older colour rows so that
    /// seven fit on the Colors page. Rows are 39 pixels apart: buttons sit at y 11, 50, 89, 128 and
    /// 167, then the new rows at 206 and 245, with each box one pixel above its button, at 10, 49
    /// and so on up to 244.
    /// </summary>
    private void InitializeFontsAndNullColors() {
        // Created here, together with the Fonts page, before any font button can be clicked.
        this.fontDialog = new FontDialog();
        this.FontsTab = new TabPage();
        this.SelectionFontSelectButton = new Button();
        // FontSelectButton_Click chooses a target by the sender's Name, so the three sht_font Name
        // strings set below must stay equal to the strings it compares.
        this.SelectionFontSelectButton.Click += new EventHandler(this.FontSelectButton_Click);
        this.LockFontSelectButton = new Button();
        this.LockFontSelectButton.Click += new EventHandler(this.FontSelectButton_Click);
        this.NullFontSelectButton = new Button();
        this.NullFontSelectButton.Click += new EventHandler(this.FontSelectButton_Click);
        this.SelectionFontPreview = new Label();
        this.LockFontPreview = new Label();
        this.NullFontPreview = new Label();
        this.SelectionFontLabel = new Label();
        this.LockFontLabel = new Label();
        this.NullFontLabel = new Label();
        this.NullForeColorLabel = new Label();
        this.NullBackColorLabel = new Label();
        this.NullBackColorSelectButton = new Button();
        // ColorSelectButton_Click also chooses a target by Name, so the
        // sht_clr_NullBackColorSelect and sht_clr_NullForeColorSelect names below must match its
        // strings.
        this.NullBackColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.NullForeColorSelectButton = new Button();
        this.NullForeColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.NullBackColorBox = new PictureBox();
        this.NullForeColorBox = new PictureBox();
        this.FontsTab.SuspendLayout();
        // ColorsTab was created in InitializeComponent. Its layout is suspended while rows are
        // added and moved, and resumed near the end of this method.
        this.ColorsTab.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.NullBackColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.NullForeColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.SelForeColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.SelBackColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.LockForeColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.LockBackColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.GrayAreaBackColorBox).BeginInit();
        // Added after the four pages from InitializeComponent, so the Fonts page is index 4 in
        // MainTabs, the value of SettingsTab.Fonts.
        this.MainTabs.Controls.Add((Control)this.FontsTab);
        this.FontsTab.Controls.Add((Control)this.SelectionFontSelectButton);
        this.FontsTab.Controls.Add((Control)this.LockFontSelectButton);
        this.FontsTab.Controls.Add((Control)this.NullFontSelectButton);
        this.FontsTab.Controls.Add((Control)this.SelectionFontPreview);
        this.FontsTab.Controls.Add((Control)this.LockFontPreview);
        this.FontsTab.Controls.Add((Control)this.NullFontPreview);
        this.FontsTab.Controls.Add((Control)this.SelectionFontLabel);
        this.FontsTab.Controls.Add((Control)this.LockFontLabel);
        this.FontsTab.Controls.Add((Control)this.NullFontLabel);
        this.FontsTab.Location = new Point(4, 22);
        this.FontsTab.Name = "sht_TabFonts";
        this.FontsTab.Size = new Size(432, 287);
        this.FontsTab.TabIndex = 5;
        this.FontsTab.Text = "Fonts";
        // Non-selected pages start hidden, and the TabControl shows whichever page is selected.
        this.FontsTab.Visible = false;
        this.FontsTab.BackColor = Color.WhiteSmoke;
        this.SelectionFontSelectButton.ImeMode = ImeMode.NoControl;
        this.SelectionFontSelectButton.Location = new Point(363, 161);
        this.SelectionFontSelectButton.Name = "sht_font_SelFontSelect";
        this.SelectionFontSelectButton.Size = new Size(34, 38);
        this.SelectionFontSelectButton.TabIndex = 8;
        this.SelectionFontSelectButton.Text = "...";
        this.SelectionFontSelectButton.AutoSize = true;
        this.LockFontSelectButton.ImeMode = ImeMode.NoControl;
        this.LockFontSelectButton.Location = new Point(365, 89);
        this.LockFontSelectButton.Name = "sht_font_LockFontSelect";
        this.LockFontSelectButton.Size = new Size(34, 38);
        this.LockFontSelectButton.TabIndex = 5;
        this.LockFontSelectButton.Text = "...";
        this.LockFontSelectButton.AutoSize = true;
        this.NullFontSelectButton.ImeMode = ImeMode.NoControl;
        this.NullFontSelectButton.Location = new Point(365, 17);
        this.NullFontSelectButton.Name = "sht_font_NullFontSelect";
        this.NullFontSelectButton.Size = new Size(34, 38);
        this.NullFontSelectButton.TabIndex = 2;
        this.NullFontSelectButton.Text = "...";
        this.NullFontSelectButton.AutoSize = true;
        // Each preview shows sample text in its Font. That Font is what SyncSettings applies, and
        // it stays the label's default font when the sheet had none on load.
        this.SelectionFontPreview.Text = "AaBbYyZz";
        this.SelectionFontPreview.TextAlign = ContentAlignment.MiddleCenter;
        this.SelectionFontPreview.BackColor = Color.White;
        this.SelectionFontPreview.BorderStyle = BorderStyle.Fixed3D;
        this.SelectionFontPreview.Location = new Point(193, 157);
        this.SelectionFontPreview.Name = "sht_font_SelFontPreview";
        this.SelectionFontPreview.Size = new Size(164, 46);
        this.SelectionFontPreview.TabIndex = 7;
        this.SelectionFontPreview.TabStop = false;
        this.LockFontPreview.Text = "AaBbYyZz";
        this.LockFontPreview.TextAlign = ContentAlignment.MiddleCenter;
        this.LockFontPreview.BackColor = Color.White;
        this.LockFontPreview.BorderStyle = BorderStyle.Fixed3D;
        this.LockFontPreview.Location = new Point(193, 85);
        this.LockFontPreview.Name = "sht_font_LockFontPreview";
        this.LockFontPreview.Size = new Size(164, 46);
        this.LockFontPreview.TabIndex = 4;
        this.LockFontPreview.TabStop = false;
        this.NullFontPreview.Text = "AaBbYyZz";
        this.NullFontPreview.TextAlign = ContentAlignment.MiddleCenter;
        this.NullFontPreview.BackColor = Color.White;
        this.NullFontPreview.BorderStyle = BorderStyle.Fixed3D;
        this.NullFontPreview.Location = new Point(193, 13);
        this.NullFontPreview.Name = "sht_font_NullFontPreview";
        this.NullFontPreview.Size = new Size(164, 46);
        this.NullFontPreview.TabIndex = 1;
        this.NullFontPreview.TabStop = false;
        this.SelectionFontLabel.Location = new Point(15, 170);
        this.SelectionFontLabel.Name = "sht_font_SelFontLabel";
        this.SelectionFontLabel.Size = new Size(100, 23);
        this.SelectionFontLabel.TabIndex = 6;
        this.SelectionFontLabel.Text = "SelectionFont:";
        this.LockFontLabel.Location = new Point(15, 98);
        this.LockFontLabel.Name = "sht_font_LockFontLabel";
        this.LockFontLabel.Size = new Size(100, 23);
        this.LockFontLabel.TabIndex = 3;
        this.LockFontLabel.Text = "LockFont:";
        this.NullFontLabel.Location = new Point(15, 26);
        this.NullFontLabel.Name = "sht_font_NullFontLabel";
        this.NullFontLabel.Size = new Size(119, 23);
        this.NullFontLabel.TabIndex = 0;
        this.NullFontLabel.Text = "NullFont:";
        this.ColorsTab.Controls.Add((Control)this.NullForeColorLabel);
        this.ColorsTab.Controls.Add((Control)this.NullBackColorLabel);
        this.ColorsTab.Controls.Add((Control)this.NullBackColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.NullForeColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.NullBackColorBox);
        this.ColorsTab.Controls.Add((Control)this.NullForeColorBox);
        this.NullForeColorLabel.Location = new Point(15, 251);
        this.NullForeColorLabel.Name = "sht_clr_NullFore";
        this.NullForeColorLabel.Size = new Size(171, 23);
        this.NullForeColorLabel.TabIndex = 13;
        this.NullForeColorLabel.Text = "NullForeColor:";
        this.NullBackColorLabel.Location = new Point(15, 212);
        this.NullBackColorLabel.Name = "sht_clr_NullBack";
        this.NullBackColorLabel.Size = new Size(171, 23);
        this.NullBackColorLabel.TabIndex = 10;
        this.NullBackColorLabel.Text = "NullBackColor:";
        this.NullBackColorSelectButton.ImeMode = ImeMode.NoControl;
        this.NullBackColorSelectButton.Location = new Point(331, 206);
        this.NullBackColorSelectButton.Name = "sht_clr_NullBackColorSelect";
        this.NullBackColorSelectButton.Size = new Size(28, 28);
        this.NullBackColorSelectButton.TabIndex = 12;
        this.NullBackColorSelectButton.Text = "...";
        this.NullBackColorSelectButton.AutoSize = true;
        this.NullForeColorSelectButton.ImeMode = ImeMode.NoControl;
        this.NullForeColorSelectButton.Location = new Point(331, 245);
        this.NullForeColorSelectButton.Name = "sht_clr_NullForeColorSelect";
        this.NullForeColorSelectButton.Size = new Size(28, 28);
        this.NullForeColorSelectButton.TabIndex = 15;
        this.NullForeColorSelectButton.Text = "...";
        this.NullForeColorSelectButton.AutoSize = true;
        // White is only a placeholder. Loading replaces it only when the sheet's NullBackColor is
        // not empty, and the unset flag keeps the placeholder from being applied.
        this.NullBackColorBox.BackColor = Color.White;
        this.NullBackColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.NullBackColorBox.ImeMode = ImeMode.NoControl;
        this.NullBackColorBox.Location = new Point(195, 205);
        this.NullBackColorBox.Name = "sht_clr_NullBackColor";
        this.NullBackColorBox.Size = new Size(132, 30);
        this.NullBackColorBox.TabIndex = 11;
        this.NullBackColorBox.TabStop = false;
        // Same placeholder rule as NullBackColorBox, here for NullForeColor.
        this.NullForeColorBox.BackColor = Color.White;
        this.NullForeColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.NullForeColorBox.ImeMode = ImeMode.NoControl;
        this.NullForeColorBox.Location = new Point(195, 244);
        this.NullForeColorBox.Name = "sht_clr_NullForeColor";
        this.NullForeColorBox.Size = new Size(132, 30);
        this.NullForeColorBox.TabIndex = 14;
        this.NullForeColorBox.TabStop = false;
        // Moves and shrinks the older colour buttons from 35x38 to 28x28, overriding the values
        // set in InitializeComponent so the rows fit the 39-pixel spacing.
        this.SelForeColorSelectButton.Location = new Point(331, 167);
        this.SelForeColorSelectButton.Size = new Size(28, 28);
        this.SelBackColorSelectButton.Location = new Point(331, 128);
        this.SelBackColorSelectButton.Size = new Size(28, 28);
        this.LockForeColorSelectButton.Location = new Point(331, 89);
        this.LockForeColorSelectButton.Size = new Size(28, 28);
        this.LockBackColorSelectButton.Location = new Point(331, 50);
        this.LockBackColorSelectButton.Size = new Size(28, 28);
        this.GrayAreaBackColorSelectButton.Location = new Point(331, 11);
        this.GrayAreaBackColorSelectButton.Size = new Size(28, 28);
        // The older colour boxes are also cut from 42 or 41 pixels high to 30, keeping their
        // 132-pixel width.
        this.SelForeColorBox.Location = new Point(195, 166);
        this.SelForeColorBox.Size = new Size(132, 30);
        this.SelBackColorBox.Location = new Point(195, 127);
        this.SelBackColorBox.Size = new Size(132, 30);
        this.LockForeColorBox.Location = new Point(195, 88);
        this.LockForeColorBox.Size = new Size(132, 30);
        this.LockBackColorBox.Location = new Point(195, 49);
        this.LockBackColorBox.Size = new Size(132, 30);
        this.GrayAreaBackColorBox.Location = new Point(195, 10);
        this.GrayAreaBackColorBox.Size = new Size(132, 30);
        // The labels move up to stay level with their repacked rows.
        this.SelForeColorLabel.Location = new Point(15, 174);
        this.SelForeColorLabel.Size = new Size(175, 22);
        this.SelBackColorLabel.Location = new Point(15, 135);
        this.SelBackColorLabel.Size = new Size(175, 22);
        this.LockForeColorLabel.Location = new Point(15, 96);
        this.LockForeColorLabel.Size = new Size(175, 22);
        this.LockBackColorLabel.Location = new Point(15, 57);
        this.LockBackColorLabel.Size = new Size(175, 22);
        this.GrayAreaColorLabel.Location = new Point(15, 18);
        this.GrayAreaColorLabel.Size = new Size(175, 22);
        // Resumes both pages without a forced layout pass, then ends initialisation of the
        // PictureBoxes that were begun above.
        this.FontsTab.ResumeLayout(false);
        this.ColorsTab.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.NullBackColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.NullForeColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.SelForeColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.SelBackColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.LockForeColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.LockBackColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.GrayAreaBackColorBox).EndInit();
    }

    /// <summary>
    /// Runs when the form is first shown, after the constructor, so every control, including those
    /// on the Corner and Fonts pages, exists before SyncSettings(false) fills them.
    /// </summary>
    private void SheetSettingsDialog_Load(object sender, EventArgs e) {
        // The four trailing frozen controls are explicitly made visible before loading.
        this.TrailingFrozenColumnCountLabel.Visible = true;
        this.TrailingFrozenRowCountLabel.Visible = true;
        this.TrailingFrozenColumnCount.Visible = true;
        this.TrailingFrozenRowCount.Visible = true;
        // Loads the sheet into the controls and sets the unset flags. This is the only call with
        // false in the form.
        this.SyncSettings(false);
        // Owner is set only when the form is shown with an owner. Otherwise the form keeps its own
        // icon.
        if (this.Owner != null) {
            this.Icon = this.Owner.Icon;
        }
    }

    /// <summary>
    /// With apply true, copies every control value to the active sheet. With false, reads the sheet
    /// into the controls and sets the unset flags for empty colours and null fonts. The false
    /// branch also sets each control's Minimum and Maximum before its Value, which later edits rely
    /// on to keep values within int range.
    /// </summary>
    private void SyncSettings(bool apply) {
        // Read on every call, so loading and applying each act on whichever sheet is active at
        // that moment.
        SheetView activeSheet = this.spread.ActiveSheet;
        if (apply) {
            // The Decimal is cast to int. The bounds set on load, at most 2147483646, keep the
            // value inside int.
            activeSheet.ColumnCount = (int)this.ColumnCount.Value;
            activeSheet.RowCount = (int)this.RowCount.Value;
            activeSheet.RestrictColumns = this.RestrictColumnsCheck.Checked;
            activeSheet.RestrictRows = this.RestrictRowsCheck.Checked;
            activeSheet.Protect = this.ProtectCheck.Checked;
            activeSheet.FrozenColumnCount = (int)this.FrozenColumnCount.Value;
            activeSheet.FrozenRowCount = (int)this.FrozenRowCount.Value;
            activeSheet.FrozenTrailingColumnCount = (int)this.TrailingFrozenColumnCount.Value;
            activeSheet.FrozenTrailingRowCount = (int)this.TrailingFrozenRowCount.Value;
            // OperationMode is written only when the checked radio's mode differs from the sheet's
            // current mode, so an unchanged mode is not reassigned. If no radio is checked, as
            // after loading a mode outside these six, the sheet's mode stays as it was.
            if (this.NormalRadio.Checked && activeSheet.OperationMode != OperationMode.Normal)
                activeSheet.OperationMode = OperationMode.Normal;
            else if (this.ReadOnlyRadio.Checked && activeSheet.OperationMode != OperationMode.ReadOnly)
                activeSheet.OperationMode = OperationMode.ReadOnly;
            else if (this.RowModeRadio.Checked && activeSheet.OperationMode != OperationMode.RowMode)
                activeSheet.OperationMode = OperationMode.RowMode;
            else if (this.SingleSelectRadio.Checked && activeSheet.OperationMode != OperationMode.SingleSelect)
                activeSheet.OperationMode = OperationMode.SingleSelect;
            else if (this.MultiSelectRadio.Checked && activeSheet.OperationMode != OperationMode.MultiSelect)
                activeSheet.OperationMode = OperationMode.MultiSelect;
            else if (this.ExtendedSelectRadio.Checked && activeSheet.OperationMode != OperationMode.ExtendedSelect)
                activeSheet.OperationMode = OperationMode.ExtendedSelect;
            // Written after OperationMode and before the header counts, which the Corner page
            // edits through the header controls.
            activeSheet.AllowTableCorner = this.AllowTableCornerBox.Checked;
            // On OK the two header counts were just made equal to the Corner counts. During
            // editing, HeaderCount_ValueChanged keeps them equal. The Corner tab's values
            // therefore reach the sheet through this line and RowHeaderColumnCount below.
            activeSheet.ColumnHeaderRowCount = (int)this.ColumnHeaderRowCount.Value;
            // If none of the three radios is checked, ColumnHeaderAutoText keeps its current
            // value.
            if (this.ColumnHeaderBlankRadio.Checked)
                activeSheet.ColumnHeaderAutoText = HeaderAutoText.Blank;
            else if (this.ColumnHeaderLettersRadio.Checked)
                activeSheet.ColumnHeaderAutoText = HeaderAutoText.Letters;
            else if (this.ColumnHeaderNumbersRadio.Checked)
                activeSheet.ColumnHeaderAutoText = HeaderAutoText.Numbers;
            // Paired with CornerColumnCount in the same way that ColumnHeaderRowCount is paired
            // with CornerRowCount.
            activeSheet.RowHeaderColumnCount = (int)this.RowHeaderColumnCount.Value;
            // As for columns, if no radio is checked the row header AutoText is left unchanged.
            if (this.RowHeaderBlankRadio.Checked)
                activeSheet.RowHeaderAutoText = HeaderAutoText.Blank;
            else if (this.RowHeaderLettersRadio.Checked)
                activeSheet.RowHeaderAutoText = HeaderAutoText.Letters;
            else if (this.RowHeaderNumbersRadio.Checked)
                activeSheet.RowHeaderAutoText = HeaderAutoText.Numbers;
            // These index and starting-number values are cast to int, and the bounds set on load
            // keep them within int.
            activeSheet.ColumnHeaderAutoSortIndex = (int)this.ColumnAutoSortIndex.Value;
            activeSheet.ColumnHeaderAutoFilterIndex = (int)this.ColumnAutoFilterIndex.Value;
            activeSheet.ColumnHeaderAutoTextIndex = (int)this.ColumnHeaderAutoIndex.Value;
            activeSheet.StartingColumnNumber = (int)this.ColumnStartingNumber.Value;
            activeSheet.RowHeaderAutoTextIndex = (int)this.RowHeaderAutoIndex.Value;
            activeSheet.StartingRowNumber = (int)this.RowStartingNumber.Value;
            activeSheet.ColumnHeaderVisible = this.ColumnHeaderVisibleCheck.Checked;
            activeSheet.RowHeaderVisible = this.RowHeaderVisibleCheck.Checked;
            // The type starts as None and takes the first checked horizontal radio. The GridLine
            // is then built from that type, the colour, highlight and shadow boxes' BackColor, and
            // the width.
            GridLineType type = GridLineType.None;
            if (this.HorizontalNoneRadio.Checked)
                type = GridLineType.None;
            else if (this.HorizontalFlatRadio.Checked)
                type = GridLineType.Flat;
            else if (this.HorizontalLoweredRadio.Checked)
                type = GridLineType.Lowered;
            else if (this.HorizontalRaisedRadio.Checked)
                type = GridLineType.Raised;
            // A new GridLine object is assigned on every apply, built entirely from the control
            // values.
            activeSheet.HorizontalGridLine = new GridLine(type, this.HorizontalColorBox.BackColor, this.HorizontalHighlightColorBox.BackColor, this.HorizontalShadowColorBox.BackColor, (int)this.HorizontalGridLineWidth.Value);
            // The type is set again from the vertical radios before the vertical GridLine is
            // built.
            if (this.VerticalNoneRadio.Checked)
                type = GridLineType.None;
            else if (this.VerticalFlatRadio.Checked)
                type = GridLineType.Flat;
            else if (this.VerticalLoweredRadio.Checked)
                type = GridLineType.Lowered;
            else if (this.VerticalRaisedRadio.Checked)
                type = GridLineType.Raised;
            activeSheet.VerticalGridLine = new GridLine(type, this.VerticalColorBox.BackColor, this.VerticalHighlightColorBox.BackColor, this.VerticalShadowColorBox.BackColor, (int)this.VerticalGridLineWidth.Value);
            // Skipped while the flag is set, so a colour that was empty on load stays empty unless
            // the user picked one in the colour dialog.
            if (!this.grayAreaBackColorUnset)
                activeSheet.GrayAreaBackColor = this.GrayAreaBackColorBox.BackColor;
            if (!this.lockBackColorUnset)
                activeSheet.LockBackColor = this.LockBackColorBox.BackColor;
            if (!this.lockForeColorUnset)
                activeSheet.LockForeColor = this.LockForeColorBox.BackColor;
            if (!this.selectionBackColorUnset)
                activeSheet.SelectionBackColor = this.SelBackColorBox.BackColor;
            if (!this.selectionForeColorUnset)
                activeSheet.SelectionForeColor = this.SelForeColorBox.BackColor;
            // Same rule for the two null colours added in InitializeFontsAndNullColors.
            if (!this.nullBackColorUnset)
                activeSheet.NullBackColor = this.NullBackColorBox.BackColor;
            if (!this.nullForeColorUnset)
                activeSheet.NullForeColor = this.NullForeColorBox.BackColor;
            // Fonts follow the colour rule: a font that was null on load is not replaced by the
            // preview label's default font.
            if (!this.nullFontUnset)
                activeSheet.NullFont = this.NullFontPreview.Font;
            if (!this.lockFontUnset)
                activeSheet.LockFont = this.LockFontPreview.Font;
            // This early return is the last step, so it only skips the SelectionFont assignment.
            if (this.selectionFontUnset)
                return;
            activeSheet.SelectionFont = this.SelectionFontPreview.Font;
        }
        else {
            // Minimum and Maximum are set before Value because NumericUpDown throws
            // ArgumentOutOfRangeException for a Value outside its bounds, and the default range is
            // 0 to 100. For example, a sheet with 500 columns would throw if the bounds were left
            // at their defaults.
            this.ColumnCount.Minimum = new Decimal(0);
            // The upper bound is one below int.MaxValue, and the same bounds are used for all six
            // size and frozen-count controls.
            this.ColumnCount.Maximum = new Decimal(2147483646);
            this.ColumnCount.Value = (Decimal)activeSheet.ColumnCount;
            this.RowCount.Minimum = new Decimal(0);
            this.RowCount.Maximum = new Decimal(2147483646);
            this.RowCount.Value = (Decimal)activeSheet.RowCount;
            this.RestrictColumnsCheck.Checked = activeSheet.RestrictColumns;
            this.RestrictRowsCheck.Checked = activeSheet.RestrictRows;
            this.ProtectCheck.Checked = activeSheet.Protect;
            this.FrozenColumnCount.Minimum = new Decimal(0);
            this.FrozenColumnCount.Maximum = new Decimal(2147483646);
            this.FrozenColumnCount.Value = (Decimal)activeSheet.FrozenColumnCount;
            this.FrozenRowCount.Minimum = new Decimal(0);
            this.FrozenRowCount.Maximum = new Decimal(2147483646);
            this.FrozenRowCount.Value = (Decimal)activeSheet.FrozenRowCount;
            this.TrailingFrozenColumnCount.Minimum = new Decimal(0);
            this.TrailingFrozenColumnCount.Maximum = new Decimal(2147483646);
            this.TrailingFrozenColumnCount.Value = (Decimal)activeSheet.FrozenTrailingColumnCount;
            this.TrailingFrozenRowCount.Minimum = new Decimal(0);
            this.TrailingFrozenRowCount.Maximum = new Decimal(2147483646);
            this.TrailingFrozenRowCount.Value = (Decimal)activeSheet.FrozenTrailingRowCount;
            // Checking one radio unchecks the others in OperationModeGroup. A mode outside these
            // six leaves the group with no radio checked.
            if (activeSheet.OperationMode == OperationMode.Normal)
                this.NormalRadio.Checked = true;
            else if (activeSheet.OperationMode == OperationMode.ReadOnly)
                this.ReadOnlyRadio.Checked = true;
            else if (activeSheet.OperationMode == OperationMode.RowMode)
                this.RowModeRadio.Checked = true;
            else if (activeSheet.OperationMode == OperationMode.SingleSelect)
                this.SingleSelectRadio.Checked = true;
            else if (activeSheet.OperationMode == OperationMode.MultiSelect)
                this.MultiSelectRadio.Checked = true;
            else if (activeSheet.OperationMode == OperationMode.ExtendedSelect)
                this.ExtendedSelectRadio.Checked = true;
            // The Corner tab's check box reads the sheet directly, unlike the Corner counts.
            this.AllowTableCornerBox.Checked = activeSheet.AllowTableCorner;
            // Setting ColumnHeaderRowCount.Value raises ValueChanged when the value changes, and
            // HeaderCount_ValueChanged copies it into CornerRowCount. For example, a sheet value
            // of 2 moves the control from 0 to 2 and the Corner control follows. A sheet value of
            // 0 raises no event, and both controls stay at their default 0.
            this.ColumnHeaderRowCount.Minimum = new Decimal(0);
            this.ColumnHeaderRowCount.Maximum = new Decimal(256);
            this.ColumnHeaderRowCount.Value = (Decimal)activeSheet.ColumnHeaderRowCount;
            // The same path fills CornerColumnCount from RowHeaderColumnCount.
            this.RowHeaderColumnCount.Minimum = new Decimal(0);
            this.RowHeaderColumnCount.Maximum = new Decimal(256);
            this.RowHeaderColumnCount.Value = (Decimal)activeSheet.RowHeaderColumnCount;
            // A value other than Blank, Letters or Numbers leaves all three radios unchecked, and
            // apply then leaves the sheet's value unchanged.
            if (activeSheet.ColumnHeaderAutoText == HeaderAutoText.Blank)
                this.ColumnHeaderBlankRadio.Checked = true;
            else if (activeSheet.ColumnHeaderAutoText == HeaderAutoText.Letters)
                this.ColumnHeaderLettersRadio.Checked = true;
            else if (activeSheet.ColumnHeaderAutoText == HeaderAutoText.Numbers)
                this.ColumnHeaderNumbersRadio.Checked = true;
            if (activeSheet.RowHeaderAutoText == HeaderAutoText.Blank)
                this.RowHeaderBlankRadio.Checked = true;
            else if (activeSheet.RowHeaderAutoText == HeaderAutoText.Letters)
                this.RowHeaderLettersRadio.Checked = true;
            else if (activeSheet.RowHeaderAutoText == HeaderAutoText.Numbers)
                this.RowHeaderNumbersRadio.Checked = true;
            // A lower bound of -1 lets a sheet value of -1 load without exceeding the bounds,
            // which would throw.
            this.ColumnAutoSortIndex.Minimum = new Decimal(-1);
            this.ColumnAutoSortIndex.Maximum = new Decimal(int.MaxValue);
            this.ColumnAutoSortIndex.Value = (Decimal)activeSheet.ColumnHeaderAutoSortIndex;
            this.ColumnAutoFilterIndex.Minimum = new Decimal(-1);
            this.ColumnAutoFilterIndex.Maximum = new Decimal(int.MaxValue);
            this.ColumnAutoFilterIndex.Value = (Decimal)activeSheet.ColumnHeaderAutoFilterIndex;
            this.ColumnHeaderAutoIndex.Minimum = new Decimal(-1);
            this.ColumnHeaderAutoIndex.Maximum = new Decimal(int.MaxValue);
            this.ColumnHeaderAutoIndex.Value = (Decimal)activeSheet.ColumnHeaderAutoTextIndex;
            // The full int range lets any starting number load, including negative ones.
            this.ColumnStartingNumber.Minimum = new Decimal(int.MinValue);
            this.ColumnStartingNumber.Maximum = new Decimal(int.MaxValue);
            this.ColumnStartingNumber.Value = (Decimal)activeSheet.StartingColumnNumber;
            this.RowHeaderAutoIndex.Minimum = new Decimal(-1);
            this.RowHeaderAutoIndex.Maximum = new Decimal(int.MaxValue);
            this.RowHeaderAutoIndex.Value = (Decimal)activeSheet.RowHeaderAutoTextIndex;
            this.RowStartingNumber.Minimum = new Decimal(int.MinValue);
            this.RowStartingNumber.Maximum = new Decimal(int.MaxValue);
            this.RowStartingNumber.Value = (Decimal)activeSheet.StartingRowNumber;
            this.ColumnHeaderVisibleCheck.Checked = activeSheet.ColumnHeaderVisible;
            this.RowHeaderVisibleCheck.Checked = activeSheet.RowHeaderVisible;
            // Grid line colours are copied straight into the boxes with no unset flag, and apply
            // always writes them back inside a new GridLine.
            this.HorizontalColorBox.BackColor = activeSheet.HorizontalGridLine.Color;
            this.HorizontalHighlightColorBox.BackColor = activeSheet.HorizontalGridLine.HighlightColor;
            this.HorizontalShadowColorBox.BackColor = activeSheet.HorizontalGridLine.ShadowColor;
            // As with the index fields, -1 is the smallest width that loads.
            this.HorizontalGridLineWidth.Minimum = new Decimal(-1);
            this.HorizontalGridLineWidth.Maximum = new Decimal(int.MaxValue);
            this.HorizontalGridLineWidth.Value = (Decimal)activeSheet.HorizontalGridLine.Width;
            // A grid line type other than these four leaves the type radios unchecked.
            if (activeSheet.HorizontalGridLine.Type == GridLineType.None)
                this.HorizontalNoneRadio.Checked = true;
            else if (activeSheet.HorizontalGridLine.Type == GridLineType.Flat)
                this.HorizontalFlatRadio.Checked = true;
            else if (activeSheet.HorizontalGridLine.Type == GridLineType.Lowered)
                this.HorizontalLoweredRadio.Checked = true;
            else if (activeSheet.HorizontalGridLine.Type == GridLineType.Raised)
                this.HorizontalRaisedRadio.Checked = true;
            this.VerticalColorBox.BackColor = activeSheet.VerticalGridLine.Color;
            this.VerticalHighlightColorBox.BackColor = activeSheet.VerticalGridLine.HighlightColor;
            this.VerticalShadowColorBox.BackColor = activeSheet.VerticalGridLine.ShadowColor;
            this.VerticalGridLineWidth.Minimum = new Decimal(-1);
            this.VerticalGridLineWidth.Maximum = new Decimal(int.MaxValue);
            this.VerticalGridLineWidth.Value = (Decimal)activeSheet.VerticalGridLine.Width;
            if (activeSheet.VerticalGridLine.Type == GridLineType.None)
                this.VerticalNoneRadio.Checked = true;
            else if (activeSheet.VerticalGridLine.Type == GridLineType.Flat)
                this.VerticalFlatRadio.Checked = true;
            else if (activeSheet.VerticalGridLine.Type == GridLineType.Lowered)
                this.VerticalLoweredRadio.Checked = true;
            else if (activeSheet.VerticalGridLine.Type == GridLineType.Raised)
                this.VerticalRaisedRadio.Checked = true;
            // An empty colour sets the flag and leaves the box at its white placeholder. Any other
            // colour is shown in the box, and apply writes it back.
            if (activeSheet.GrayAreaBackColor.IsEmpty)
                this.grayAreaBackColorUnset = true;
            else
                this.GrayAreaBackColorBox.BackColor = activeSheet.GrayAreaBackColor;
            if (activeSheet.LockBackColor.IsEmpty)
                this.lockBackColorUnset = true;
            else
                this.LockBackColorBox.BackColor = activeSheet.LockBackColor;
            if (activeSheet.LockForeColor.IsEmpty)
                this.lockForeColorUnset = true;
            else
                this.LockForeColorBox.BackColor = activeSheet.LockForeColor;
            if (activeSheet.SelectionBackColor.IsEmpty)
                this.selectionBackColorUnset = true;
            else
                this.SelBackColorBox.BackColor = activeSheet.SelectionBackColor;
            if (activeSheet.SelectionForeColor.IsEmpty)
                this.selectionForeColorUnset = true;
            else
                this.SelForeColorBox.BackColor = activeSheet.SelectionForeColor;
            if (activeSheet.NullBackColor.IsEmpty)
                this.nullBackColorUnset = true;
            else
                this.NullBackColorBox.BackColor = activeSheet.NullBackColor;
            if (activeSheet.NullForeColor.IsEmpty)
                this.nullForeColorUnset = true;
            else
                this.NullForeColorBox.BackColor = activeSheet.NullForeColor;
            // A null font sets the flag and leaves the preview with its default font. Otherwise
            // the preview takes the sheet font.
            if (activeSheet.NullFont == null)
                this.nullFontUnset = true;
            else
                this.NullFontPreview.Font = activeSheet.NullFont;
            if (activeSheet.LockFont == null)
                this.lockFontUnset = true;
            else
                this.LockFontPreview.Font = activeSheet.LockFont;
            if (activeSheet.SelectionFont == null)
                this.selectionFontUnset = true;
            else
                this.SelectionFontPreview.Font = activeSheet.SelectionFont;
        }
    }

    /// <summary>
    /// Copies the Corner counts into the header counts, applies everything to the sheet, then
    /// closes the form.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e) {
        // A null Tag means HeaderCount_ValueChanged is not running. Setting Tag next makes that
        // handler return at once for the four assignments below, so they do not bounce between the
        // pairs.
        if (this.Tag == null) {
            this.Tag = (object)"OnCornerCountChanging";
            // Corner values are pushed into the header controls and then copied back, so each pair
            // ends equal with the Corner value winning. For example, Corner 3 and header 1 both
            // become 3.
            this.ColumnHeaderRowCount.Value = this.CornerRowCount.Value;
            this.RowHeaderColumnCount.Value = this.CornerColumnCount.Value;
            this.CornerRowCount.Value = this.ColumnHeaderRowCount.Value;
            this.CornerColumnCount.Value = this.RowHeaderColumnCount.Value;
            // Clearing Tag lets later edits sync again, for instance if the form stays open.
            this.Tag = (object)null;
        }
        // Applies the settings, then closes. Because OkButton.DialogResult is OK, the form reports
        // OK to a ShowDialog caller.
        this.SyncSettings(true);
        this.Close();
    }

    /// <summary>
    /// Closes without writing anything. Values already written by an earlier Apply stay on the
    /// sheet.
    /// </summary>
    private void CancelDialogButton_Click(object sender, EventArgs e) {
        this.Close();
    }

    /// <summary>
    /// Writes to the sheet without closing. The button is created hidden in InitializeComponent.
    /// </summary>
    private void ApplyButton_Click(object sender, EventArgs e) {
        this.SyncSettings(true);
    }

    /// <summary>
    /// Shared by every colour button. It chooses the box by the sender's Name, so renaming a button
    /// without changing the matching string here makes its click show the dialog with nothing read
    /// or written.
    /// </summary>
    private void ColorSelectButton_Click(object sender, EventArgs e) {
        // Full open with solid colours only, so a colour picked here can be shown in a box's
        // BackColor.
        this.colorDialog.AllowFullOpen = true;
        this.colorDialog.SolidColorOnly = true;
        this.colorDialog.FullOpen = true;
        // Seeds the dialog with the box's current colour. An unknown name leaves the dialog's
        // colour from the previous use.
        if (((Control)sender).Name == "sht_clr_GrayAreaBackColorSelect")
            this.colorDialog.Color = this.GrayAreaBackColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_LockBackColorSelect")
            this.colorDialog.Color = this.LockBackColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_LockForeColorSelect")
            this.colorDialog.Color = this.LockForeColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_SelBackColorSelect")
            this.colorDialog.Color = this.SelBackColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_SelForeColorSelect")
            this.colorDialog.Color = this.SelForeColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_NullBackColorSelect")
            this.colorDialog.Color = this.NullBackColorBox.BackColor;
        else if (((Control)sender).Name == "sht_clr_NullForeColorSelect")
            this.colorDialog.Color = this.NullForeColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Horz_ColorSelect")
            this.colorDialog.Color = this.HorizontalColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Horz_HighlightColorSelect")
            this.colorDialog.Color = this.HorizontalHighlightColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Horz_ShadowColorSelect")
            this.colorDialog.Color = this.HorizontalShadowColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Vert_ColorSelect")
            this.colorDialog.Color = this.VerticalColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Vert_HighlightColorSelect")
            this.colorDialog.Color = this.VerticalHighlightColorBox.BackColor;
        else if (((Control)sender).Name == "sht_grd_Vert_ShadowColorSelect")
            this.colorDialog.Color = this.VerticalShadowColorBox.BackColor;
        // Cancelling the dialog leaves the box and its unset flag unchanged.
        if (this.colorDialog.ShowDialog((IWin32Window)this) != DialogResult.OK)
            return;
        // The picked colour goes into the same box that seeded the dialog.
        if (((Control)sender).Name == "sht_clr_GrayAreaBackColorSelect") {
            this.GrayAreaBackColorBox.BackColor = this.colorDialog.Color;
            // Clearing the flag makes SyncSettings(true) write this colour, even if the sheet had
            // none on load.
            this.grayAreaBackColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_LockBackColorSelect") {
            this.LockBackColorBox.BackColor = this.colorDialog.Color;
            this.lockBackColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_LockForeColorSelect") {
            this.LockForeColorBox.BackColor = this.colorDialog.Color;
            this.lockForeColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_SelBackColorSelect") {
            this.SelBackColorBox.BackColor = this.colorDialog.Color;
            this.selectionBackColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_SelForeColorSelect") {
            this.SelForeColorBox.BackColor = this.colorDialog.Color;
            this.selectionForeColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_NullBackColorSelect") {
            this.NullBackColorBox.BackColor = this.colorDialog.Color;
            this.nullBackColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_clr_NullForeColorSelect") {
            this.NullForeColorBox.BackColor = this.colorDialog.Color;
            this.nullForeColorUnset = false;
        }
        else if (((Control)sender).Name == "sht_grd_Horz_ColorSelect")
            this.HorizontalColorBox.BackColor = this.colorDialog.Color;
        else if (((Control)sender).Name == "sht_grd_Horz_HighlightColorSelect")
            this.HorizontalHighlightColorBox.BackColor = this.colorDialog.Color;
        else if (((Control)sender).Name == "sht_grd_Horz_ShadowColorSelect")
            this.HorizontalShadowColorBox.BackColor = this.colorDialog.Color;
        else if (((Control)sender).Name == "sht_grd_Vert_ColorSelect")
            this.VerticalColorBox.BackColor = this.colorDialog.Color;
        else if (((Control)sender).Name == "sht_grd_Vert_HighlightColorSelect")
            this.VerticalHighlightColorBox.BackColor = this.colorDialog.Color;
        else if (((Control)sender).Name == "sht_grd_Vert_ShadowColorSelect")
            this.VerticalShadowColorBox.BackColor = this.colorDialog.Color;
    }

    /// <summary>
    /// Shared by the two Corner counts and the two header counts. Setting a partner's Value raises
    /// this handler again, and the non-null Tag makes that nested call return, so each change is
    /// copied across once. For example, setting CornerRowCount to 4 sets ColumnHeaderRowCount to 4,
    /// the nested call returns, and Tag is then cleared.
    /// </summary>
    private void HeaderCount_ValueChanged(object sender, EventArgs e) {
        // Any other code that leaves the form's Tag non-null would stop the pairs from syncing
        // until Tag is cleared.
        if (this.Tag != null)
            return;
        // Set before any partner Value changes, because that assignment raises ValueChanged
        // synchronously.
        this.Tag = (object)"OnCornerCountChanging";
        // Exactly one of these four tests matches the sender, so only one copy is made per call.
        if (sender.Equals((object)this.CornerRowCount))
            this.ColumnHeaderRowCount.Value = this.CornerRowCount.Value;
        if (sender.Equals((object)this.CornerColumnCount))
            this.RowHeaderColumnCount.Value = this.CornerColumnCount.Value;
        if (sender.Equals((object)this.ColumnHeaderRowCount))
            this.CornerRowCount.Value = this.ColumnHeaderRowCount.Value;
        if (sender.Equals((object)this.RowHeaderColumnCount))
            this.CornerColumnCount.Value = this.RowHeaderColumnCount.Value;
        // Cleared on every path after the copy, so the next user edit is handled.
        this.Tag = (object)null;
    }

    /// <summary>
    /// Shared by the three font buttons, and it chooses the preview by the sender's Name, as the
    /// colour handler does.
    /// </summary>
    private void FontSelectButton_Click(object sender, EventArgs e) {
        if (((Control)sender).Name == "sht_font_NullFontSelect")
            this.fontDialog.Font = this.NullFontPreview.Font;
        else if (((Control)sender).Name == "sht_font_LockFontSelect")
            this.fontDialog.Font = this.LockFontPreview.Font;
        else if (((Control)sender).Name == "sht_font_SelFontSelect")
            this.fontDialog.Font = this.SelectionFontPreview.Font;
        // Cancelling leaves the preview font and its unset flag unchanged.
        if (this.fontDialog.ShowDialog((IWin32Window)this) != DialogResult.OK)
            return;
        if (((Control)sender).Name == "sht_font_NullFontSelect") {
            // The preview label now holds the pending font, and clearing the flag makes apply
            // write it.
            this.NullFontPreview.Font = this.fontDialog.Font;
            this.nullFontUnset = false;
        }
        else if (((Control)sender).Name == "sht_font_LockFontSelect") {
            this.LockFontPreview.Font = this.fontDialog.Font;
            this.lockFontUnset = false;
        }
        else {
            // A sender with none of the three names returns here without changing anything.
            if (!(((Control)sender).Name == "sht_font_SelFontSelect"))
                return;
            this.SelectionFontPreview.Font = this.fontDialog.Font;
            this.selectionFontUnset = false;
        }
    }

    /// <summary>
    /// Disposes the component container only when called with disposing true, then lets Form
    /// release the controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the General, Colors, Headers and Grid Lines pages in that order and wires the click
    /// and ValueChanged handlers. It also sets OK and Cancel as the form's accept and cancel
    /// buttons, so Enter and Esc trigger them. The constructor and InitializeFontsAndNullColors
    /// later add to, move and resize controls made here.
    /// </summary>
    private void InitializeComponent() {
        this.ApplyButton = new Button();
        this.ApplyButton.Click += new EventHandler(this.ApplyButton_Click);
        this.CancelDialogButton = new Button();
        this.CancelDialogButton.Click += new EventHandler(this.CancelDialogButton_Click);
        this.colorDialog = new ColorDialog();
        this.OkButton = new Button();
        this.OkButton.Click += new EventHandler(this.OkButton_Click);
        this.MainTabs = new TabControl();
        this.GeneralTab = new TabPage();
        this.TrailingFrozenRowCount = new NumericUpDown();
        this.TrailingFrozenColumnCount = new NumericUpDown();
        this.TrailingFrozenRowCountLabel = new Label();
        this.TrailingFrozenColumnCountLabel = new Label();
        this.OperationModeGroup = new GroupBox();
        this.ExtendedSelectRadio = new RadioButton();
        this.MultiSelectRadio = new RadioButton();
        this.SingleSelectRadio = new RadioButton();
        this.RowModeRadio = new RadioButton();
        this.ReadOnlyRadio = new RadioButton();
        this.NormalRadio = new RadioButton();
        this.ProtectCheck = new CheckBox();
        this.FrozenRowCount = new NumericUpDown();
        this.FrozenColumnCount = new NumericUpDown();
        this.FrozenRowCountLabel = new Label();
        this.FrozenColumnCountLabel = new Label();
        this.RestrictRowsCheck = new CheckBox();
        this.RestrictColumnsCheck = new CheckBox();
        this.RowCount = new NumericUpDown();
        this.ColumnCount = new NumericUpDown();
        this.RowCountLabel = new Label();
        this.ColumnCountLabel = new Label();
        this.ColorsTab = new TabPage();
        this.SelForeColorSelectButton = new Button();
        this.SelForeColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.SelBackColorSelectButton = new Button();
        this.SelBackColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.LockForeColorSelectButton = new Button();
        this.LockForeColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.LockBackColorSelectButton = new Button();
        this.LockBackColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.GrayAreaBackColorSelectButton = new Button();
        this.GrayAreaBackColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.SelForeColorBox = new PictureBox();
        this.SelBackColorBox = new PictureBox();
        this.LockForeColorBox = new PictureBox();
        this.LockBackColorBox = new PictureBox();
        this.GrayAreaBackColorBox = new PictureBox();
        this.SelForeColorLabel = new Label();
        this.SelBackColorLabel = new Label();
        this.LockForeColorLabel = new Label();
        this.LockBackColorLabel = new Label();
        this.GrayAreaColorLabel = new Label();
        this.HeadersTab = new TabPage();
        this.HeaderTabs = new TabControl();
        this.ColumnHeaderTab = new TabPage();
        this.ColumnAutoFilterIndex = new NumericUpDown();
        this.ColumnAutoFilterIndexLabel = new Label();
        this.ColumnAutoSortIndex = new NumericUpDown();
        this.ColumnAutoSortIndexLabel = new Label();
        this.ColumnHeaderLettersRadio = new RadioButton();
        this.ColumnHeaderNumbersRadio = new RadioButton();
        this.ColumnHeaderBlankRadio = new RadioButton();
        this.ColumnHeaderVisibleCheck = new CheckBox();
        this.ColumnStartingNumber = new NumericUpDown();
        this.ColumnStartingNumberLabel = new Label();
        this.ColumnHeaderAutoIndex = new NumericUpDown();
        this.ColumnHeaderAutoIndexLabel = new Label();
        this.ColumnHeaderAutoTextLabel = new Label();
        this.ColumnHeaderRowCount = new NumericUpDown();
        this.ColumnHeaderRowCount.ValueChanged += new EventHandler(this.HeaderCount_ValueChanged);
        this.ColumnHeaderRowCountLabel = new Label();
        this.RowHeaderTab = new TabPage();
        this.RowHeaderLettersRadio = new RadioButton();
        this.RowHeaderNumbersRadio = new RadioButton();
        this.RowHeaderBlankRadio = new RadioButton();
        this.RowHeaderVisibleCheck = new CheckBox();
        this.RowStartingNumber = new NumericUpDown();
        this.RowStartingNumberLabel = new Label();
        this.RowHeaderAutoIndex = new NumericUpDown();
        this.RowHeaderAutoIndexLabel = new Label();
        this.RowHeaderAutoTextLabel = new Label();
        this.RowHeaderColumnCount = new NumericUpDown();
        this.RowHeaderColumnCount.ValueChanged += new EventHandler(this.HeaderCount_ValueChanged);
        this.RowHeaderColumnCountLabel = new Label();
        this.GridLinesTab = new TabPage();
        this.GridLineTabs = new TabControl();
        this.HorizontalGridLineTab = new TabPage();
        this.HorizontalGridLineWidth = new NumericUpDown();
        this.HorizontalRaisedRadio = new RadioButton();
        this.HorizontalLoweredRadio = new RadioButton();
        this.HorizontalFlatRadio = new RadioButton();
        this.HorizontalNoneRadio = new RadioButton();
        this.HorizontalWidthLabel = new Label();
        this.HorizontalTypeLabel = new Label();
        this.HorizontalShadowColorSelectButton = new Button();
        this.HorizontalShadowColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.HorizontalHighlightColorSelectButton = new Button();
        this.HorizontalHighlightColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.HorizontalColorSelectButton = new Button();
        this.HorizontalColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.HorizontalShadowColorBox = new PictureBox();
        this.HorizontalHighlightColorBox = new PictureBox();
        this.HorizontalColorBox = new PictureBox();
        this.HorizontalShadowColorLabel = new Label();
        this.HorizontalHighlightColorLabel = new Label();
        this.HorizontalColorLabel = new Label();
        this.VerticalGridLineTab = new TabPage();
        this.VerticalGridLineWidth = new NumericUpDown();
        this.VerticalRaisedRadio = new RadioButton();
        this.VerticalLoweredRadio = new RadioButton();
        this.VerticalFlatRadio = new RadioButton();
        this.VerticalNoneRadio = new RadioButton();
        this.VerticalWidthLabel = new Label();
        this.VerticalTypeLabel = new Label();
        this.VerticalShadowColorSelectButton = new Button();
        this.VerticalShadowColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.VerticalHighlightColorSelectButton = new Button();
        this.VerticalHighlightColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.VerticalColorSelectButton = new Button();
        this.VerticalColorSelectButton.Click += new EventHandler(this.ColorSelectButton_Click);
        this.VerticalShadowColorBox = new PictureBox();
        this.VerticalHighlightColorBox = new PictureBox();
        this.VerticalColorBox = new PictureBox();
        this.VerticalShadowColorLabel = new Label();
        this.VerticalHighlightColorLabel = new Label();
        this.VerticalColorLabel = new Label();
        this.MainTabs.SuspendLayout();
        this.GeneralTab.SuspendLayout();
        this.TrailingFrozenRowCount.BeginInit();
        this.TrailingFrozenColumnCount.BeginInit();
        this.OperationModeGroup.SuspendLayout();
        this.FrozenRowCount.BeginInit();
        this.FrozenColumnCount.BeginInit();
        this.RowCount.BeginInit();
        this.ColumnCount.BeginInit();
        this.ColorsTab.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)this.SelForeColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.SelBackColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.LockForeColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.LockBackColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.GrayAreaBackColorBox).BeginInit();
        this.HeadersTab.SuspendLayout();
        this.HeaderTabs.SuspendLayout();
        this.ColumnHeaderTab.SuspendLayout();
        this.ColumnAutoFilterIndex.BeginInit();
        this.ColumnAutoSortIndex.BeginInit();
        this.ColumnStartingNumber.BeginInit();
        this.ColumnHeaderAutoIndex.BeginInit();
        this.ColumnHeaderRowCount.BeginInit();
        this.RowHeaderTab.SuspendLayout();
        this.RowStartingNumber.BeginInit();
        this.RowHeaderAutoIndex.BeginInit();
        this.RowHeaderColumnCount.BeginInit();
        this.GridLinesTab.SuspendLayout();
        this.GridLineTabs.SuspendLayout();
        this.HorizontalGridLineTab.SuspendLayout();
        this.HorizontalGridLineWidth.BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalShadowColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalHighlightColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalColorBox).BeginInit();
        this.VerticalGridLineTab.SuspendLayout();
        this.VerticalGridLineWidth.BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalShadowColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalHighlightColorBox).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalColorBox).BeginInit();
        this.SuspendLayout();
        this.ApplyButton.ImeMode = ImeMode.NoControl;
        this.ApplyButton.Location = new Point(15, 330);
        this.ApplyButton.Name = "sht_btn_Apply";
        this.ApplyButton.Size = new Size(80, 24);
        this.ApplyButton.TabIndex = 7;
        this.ApplyButton.Text = "Apply";
        this.ApplyButton.Visible = false;
        this.CancelDialogButton.DialogResult = DialogResult.Cancel;
        this.CancelDialogButton.ImeMode = ImeMode.NoControl;
        this.CancelDialogButton.Location = new Point(375, 331);
        this.CancelDialogButton.Name = "sht_btn_Cancel";
        this.CancelDialogButton.Size = new Size(80, 24);
        this.CancelDialogButton.TabIndex = 6;
        this.CancelDialogButton.Text = "Cancel";
        this.OkButton.DialogResult = DialogResult.OK;
        this.OkButton.ImeMode = ImeMode.NoControl;
        this.OkButton.Location = new Point(289, 331);
        this.OkButton.Name = "sht_btn_OK";
        this.OkButton.Size = new Size(80, 24);
        this.OkButton.TabIndex = 5;
        this.OkButton.Text = "OK";
        this.MainTabs.Controls.Add((Control)this.GeneralTab);
        this.MainTabs.Controls.Add((Control)this.ColorsTab);
        this.MainTabs.Controls.Add((Control)this.HeadersTab);
        this.MainTabs.Controls.Add((Control)this.GridLinesTab);
        this.MainTabs.ItemSize = new Size(49, 18);
        this.MainTabs.Location = new Point(15, 15);
        this.MainTabs.Name = "tabControl1";
        this.MainTabs.SelectedIndex = 0;
        this.MainTabs.Size = new Size(440, 313);
        this.MainTabs.TabIndex = 4;
        this.GeneralTab.BackColor = Color.WhiteSmoke;
        this.GeneralTab.Controls.Add((Control)this.TrailingFrozenRowCount);
        this.GeneralTab.Controls.Add((Control)this.TrailingFrozenColumnCount);
        this.GeneralTab.Controls.Add((Control)this.TrailingFrozenRowCountLabel);
        this.GeneralTab.Controls.Add((Control)this.TrailingFrozenColumnCountLabel);
        this.GeneralTab.Controls.Add((Control)this.OperationModeGroup);
        this.GeneralTab.Controls.Add((Control)this.ProtectCheck);
        this.GeneralTab.Controls.Add((Control)this.FrozenRowCount);
        this.GeneralTab.Controls.Add((Control)this.FrozenColumnCount);
        this.GeneralTab.Controls.Add((Control)this.FrozenRowCountLabel);
        this.GeneralTab.Controls.Add((Control)this.FrozenColumnCountLabel);
        this.GeneralTab.Controls.Add((Control)this.RestrictRowsCheck);
        this.GeneralTab.Controls.Add((Control)this.RestrictColumnsCheck);
        this.GeneralTab.Controls.Add((Control)this.RowCount);
        this.GeneralTab.Controls.Add((Control)this.ColumnCount);
        this.GeneralTab.Controls.Add((Control)this.RowCountLabel);
        this.GeneralTab.Controls.Add((Control)this.ColumnCountLabel);
        this.GeneralTab.Location = new Point(4, 22);
        this.GeneralTab.Name = "sht_TabGeneral";
        this.GeneralTab.Size = new Size(432, 287);
        this.GeneralTab.TabIndex = 0;
        this.GeneralTab.Text = "General";
        this.TrailingFrozenRowCount.Location = new Point(192, 222);
        this.TrailingFrozenRowCount.Name = "sht_gen_TrailingFrozenRowCount";
        this.TrailingFrozenRowCount.Size = new Size(64, 20);
        this.TrailingFrozenRowCount.TabIndex = 13;
        this.TrailingFrozenColumnCount.Location = new Point(192, 190);
        this.TrailingFrozenColumnCount.Name = "sht_gen_TrailingFrozenColumnCount";
        this.TrailingFrozenColumnCount.Size = new Size(64, 20);
        this.TrailingFrozenColumnCount.TabIndex = 11;
        this.TrailingFrozenRowCountLabel.ImeMode = ImeMode.NoControl;
        this.TrailingFrozenRowCountLabel.Location = new Point(15, 222);
        this.TrailingFrozenRowCountLabel.Name = "sht_gen_TrailingFrozenRowCnt";
        this.TrailingFrozenRowCountLabel.Size = new Size(169, 22);
        this.TrailingFrozenRowCountLabel.TabIndex = 12;
        this.TrailingFrozenRowCountLabel.Text = "Trailing Frozen Row Count:";
        this.TrailingFrozenColumnCountLabel.ImeMode = ImeMode.NoControl;
        this.TrailingFrozenColumnCountLabel.Location = new Point(15, 190);
        this.TrailingFrozenColumnCountLabel.Name = "sht_gen_TrailingFrozenColumnCnt";
        this.TrailingFrozenColumnCountLabel.Size = new Size(169, 22);
        this.TrailingFrozenColumnCountLabel.TabIndex = 10;
        this.TrailingFrozenColumnCountLabel.Text = "Trailing Frozen Column Count:";
        this.OperationModeGroup.Controls.Add((Control)this.ExtendedSelectRadio);
        this.OperationModeGroup.Controls.Add((Control)this.MultiSelectRadio);
        this.OperationModeGroup.Controls.Add((Control)this.SingleSelectRadio);
        this.OperationModeGroup.Controls.Add((Control)this.RowModeRadio);
        this.OperationModeGroup.Controls.Add((Control)this.ReadOnlyRadio);
        this.OperationModeGroup.Controls.Add((Control)this.NormalRadio);
        this.OperationModeGroup.Location = new Point(267, 15);
        this.OperationModeGroup.Name = "sht_gen_OperationMode";
        this.OperationModeGroup.Size = new Size(160, 212);
        this.OperationModeGroup.TabIndex = 15;
        this.OperationModeGroup.TabStop = false;
        this.OperationModeGroup.Text = "Operation Mode";
        this.ExtendedSelectRadio.ImeMode = ImeMode.NoControl;
        this.ExtendedSelectRadio.Location = new Point(15, 174);
        this.ExtendedSelectRadio.Name = "sht_gen_OpMode_ExtendedSelect";
        this.ExtendedSelectRadio.Size = new Size(131, 22);
        this.ExtendedSelectRadio.TabIndex = 5;
        this.ExtendedSelectRadio.Text = "Extended Select";
        this.MultiSelectRadio.ImeMode = ImeMode.NoControl;
        this.MultiSelectRadio.Location = new Point(15, 144);
        this.MultiSelectRadio.Name = "sht_gen_OpMode_MultiSelect";
        this.MultiSelectRadio.Size = new Size(131, 22);
        this.MultiSelectRadio.TabIndex = 4;
        this.MultiSelectRadio.Text = "Multi Select";
        this.SingleSelectRadio.ImeMode = ImeMode.NoControl;
        this.SingleSelectRadio.Location = new Point(15, 114);
        this.SingleSelectRadio.Name = "sht_gen_OpMode_SingleSelect";
        this.SingleSelectRadio.Size = new Size(131, 21);
        this.SingleSelectRadio.TabIndex = 3;
        this.SingleSelectRadio.Text = "Single Select";
        this.RowModeRadio.ImeMode = ImeMode.NoControl;
        this.RowModeRadio.Location = new Point(15, 83);
        this.RowModeRadio.Name = "sht_gen_OpMode_RowMode";
        this.RowModeRadio.Size = new Size(131, 22);
        this.RowModeRadio.TabIndex = 2;
        this.RowModeRadio.Text = "Row Mode";
        this.ReadOnlyRadio.ImeMode = ImeMode.NoControl;
        this.ReadOnlyRadio.Location = new Point(15, 53);
        this.ReadOnlyRadio.Name = "sht_gen_OpMode_ReadOnly";
        this.ReadOnlyRadio.Size = new Size(131, 22);
        this.ReadOnlyRadio.TabIndex = 1;
        this.ReadOnlyRadio.Text = "Read Only";
        this.NormalRadio.ImeMode = ImeMode.NoControl;
        this.NormalRadio.Location = new Point(15, 23);
        this.NormalRadio.Name = "sht_gen_OpMode_Normal";
        this.NormalRadio.Size = new Size(131, 21);
        this.NormalRadio.TabIndex = 0;
        this.NormalRadio.Text = "Normal";
        this.ProtectCheck.ImeMode = ImeMode.NoControl;
        this.ProtectCheck.Location = new Point(15, 252);
        this.ProtectCheck.Name = "sht_gen_Protect";
        this.ProtectCheck.Size = new Size(233, 22);
        this.ProtectCheck.TabIndex = 14;
        this.ProtectCheck.Text = "Protect";
        this.FrozenRowCount.Location = new Point(192, 159);
        this.FrozenRowCount.Name = "sht_gen_FrozenRowCount";
        this.FrozenRowCount.Size = new Size(64, 20);
        this.FrozenRowCount.TabIndex = 9;
        this.FrozenColumnCount.Location = new Point(192, 129);
        this.FrozenColumnCount.Name = "sht_gen_FrozenColumnCount";
        this.FrozenColumnCount.Size = new Size(64, 20);
        this.FrozenColumnCount.TabIndex = 7;
        this.FrozenRowCountLabel.ImeMode = ImeMode.NoControl;
        this.FrozenRowCountLabel.Location = new Point(15, 159);
        this.FrozenRowCountLabel.Name = "sht_gen_FrozenRowCnt";
        this.FrozenRowCountLabel.Size = new Size(169, 22);
        this.FrozenRowCountLabel.TabIndex = 8;
        this.FrozenRowCountLabel.Text = "Frozen Row Count:";
        this.FrozenColumnCountLabel.ImeMode = ImeMode.NoControl;
        this.FrozenColumnCountLabel.Location = new Point(15, 129);
        this.FrozenColumnCountLabel.Name = "sht_gen_FrozenColCnt";
        this.FrozenColumnCountLabel.Size = new Size(169, 22);
        this.FrozenColumnCountLabel.TabIndex = 6;
        this.FrozenColumnCountLabel.Text = "Frozen Column Count:";
        this.RestrictRowsCheck.ImeMode = ImeMode.NoControl;
        this.RestrictRowsCheck.Location = new Point(15, 98);
        this.RestrictRowsCheck.Name = "sht_gen_RestrictRows";
        this.RestrictRowsCheck.Size = new Size(197, 22);
        this.RestrictRowsCheck.TabIndex = 5;
        this.RestrictRowsCheck.Text = "Restrict Rows";
        this.RestrictColumnsCheck.ImeMode = ImeMode.NoControl;
        this.RestrictColumnsCheck.Location = new Point(15, 76);
        this.RestrictColumnsCheck.Name = "sht_gen_RestrictColumns";
        this.RestrictColumnsCheck.Size = new Size(197, 22);
        this.RestrictColumnsCheck.TabIndex = 4;
        this.RestrictColumnsCheck.Text = "Restrict Columns";
        this.RowCount.Location = new Point(168, 45);
        this.RowCount.Name = "sht_gen_RowCount";
        this.RowCount.Size = new Size(88, 20);
        this.RowCount.TabIndex = 3;
        this.ColumnCount.Location = new Point(168, 15);
        this.ColumnCount.Name = "sht_gen_ColumnCount";
        this.ColumnCount.Size = new Size(88, 20);
        this.ColumnCount.TabIndex = 1;
        this.RowCountLabel.ImeMode = ImeMode.NoControl;
        this.RowCountLabel.Location = new Point(15, 45);
        this.RowCountLabel.Name = "sht_gen_RowCnt";
        this.RowCountLabel.Size = new Size(153, 22);
        this.RowCountLabel.TabIndex = 2;
        this.RowCountLabel.Text = "Row Count:";
        this.ColumnCountLabel.ImeMode = ImeMode.NoControl;
        this.ColumnCountLabel.Location = new Point(15, 15);
        this.ColumnCountLabel.Name = "sht_gen_ColCnt";
        this.ColumnCountLabel.Size = new Size(153, 22);
        this.ColumnCountLabel.TabIndex = 0;
        this.ColumnCountLabel.Text = "Column Count:";
        this.ColorsTab.BackColor = Color.WhiteSmoke;
        this.ColorsTab.Controls.Add((Control)this.SelForeColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.SelBackColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.LockForeColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.LockBackColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.GrayAreaBackColorSelectButton);
        this.ColorsTab.Controls.Add((Control)this.SelForeColorBox);
        this.ColorsTab.Controls.Add((Control)this.SelBackColorBox);
        this.ColorsTab.Controls.Add((Control)this.LockForeColorBox);
        this.ColorsTab.Controls.Add((Control)this.LockBackColorBox);
        this.ColorsTab.Controls.Add((Control)this.GrayAreaBackColorBox);
        this.ColorsTab.Controls.Add((Control)this.SelForeColorLabel);
        this.ColorsTab.Controls.Add((Control)this.SelBackColorLabel);
        this.ColorsTab.Controls.Add((Control)this.LockForeColorLabel);
        this.ColorsTab.Controls.Add((Control)this.LockBackColorLabel);
        this.ColorsTab.Controls.Add((Control)this.GrayAreaColorLabel);
        this.ColorsTab.Location = new Point(4, 22);
        this.ColorsTab.Name = "sht_TabColors";
        this.ColorsTab.Size = new Size(432, 287);
        this.ColorsTab.TabIndex = 3;
        this.ColorsTab.Text = "Colors";
        this.ColorsTab.Visible = false;
        this.SelForeColorSelectButton.ImeMode = ImeMode.NoControl;
        this.SelForeColorSelectButton.Location = new Point(331, 191);
        this.SelForeColorSelectButton.Name = "sht_clr_SelForeColorSelect";
        this.SelForeColorSelectButton.Size = new Size(35, 38);
        this.SelForeColorSelectButton.TabIndex = 9;
        this.SelForeColorSelectButton.Text = "...";
        this.SelForeColorSelectButton.AutoSize = true;
        this.SelBackColorSelectButton.ImeMode = ImeMode.NoControl;
        this.SelBackColorSelectButton.Location = new Point(331, 146);
        this.SelBackColorSelectButton.Name = "sht_clr_SelBackColorSelect";
        this.SelBackColorSelectButton.Size = new Size(35, 38);
        this.SelBackColorSelectButton.TabIndex = 7;
        this.SelBackColorSelectButton.Text = "...";
        this.SelBackColorSelectButton.AutoSize = true;
        this.LockForeColorSelectButton.ImeMode = ImeMode.NoControl;
        this.LockForeColorSelectButton.Location = new Point(331, 100);
        this.LockForeColorSelectButton.Name = "sht_clr_LockForeColorSelect";
        this.LockForeColorSelectButton.Size = new Size(35, 38);
        this.LockForeColorSelectButton.TabIndex = 5;
        this.LockForeColorSelectButton.Text = "...";
        this.LockForeColorSelectButton.AutoSize = true;
        this.LockBackColorSelectButton.ImeMode = ImeMode.NoControl;
        this.LockBackColorSelectButton.Location = new Point(331, 55);
        this.LockBackColorSelectButton.Name = "sht_clr_LockBackColorSelect";
        this.LockBackColorSelectButton.Size = new Size(35, 38);
        this.LockBackColorSelectButton.TabIndex = 3;
        this.LockBackColorSelectButton.Text = "...";
        this.LockBackColorSelectButton.AutoSize = true;
        this.GrayAreaBackColorSelectButton.ImeMode = ImeMode.NoControl;
        this.GrayAreaBackColorSelectButton.Location = new Point(331, 9);
        this.GrayAreaBackColorSelectButton.Name = "sht_clr_GrayAreaBackColorSelect";
        this.GrayAreaBackColorSelectButton.Size = new Size(35, 38);
        this.GrayAreaBackColorSelectButton.TabIndex = 1;
        this.GrayAreaBackColorSelectButton.Text = "...";
        this.GrayAreaBackColorSelectButton.AutoSize = true;
        this.SelForeColorBox.BackColor = Color.White;
        this.SelForeColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.SelForeColorBox.ImeMode = ImeMode.NoControl;
        this.SelForeColorBox.Location = new Point(195, 189);
        this.SelForeColorBox.Name = "sht_clr_SelForeColor";
        this.SelForeColorBox.Size = new Size(132, 42);
        this.SelForeColorBox.TabIndex = 9;
        this.SelForeColorBox.TabStop = false;
        this.SelBackColorBox.BackColor = Color.White;
        this.SelBackColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.SelBackColorBox.ImeMode = ImeMode.NoControl;
        this.SelBackColorBox.Location = new Point(195, 144);
        this.SelBackColorBox.Name = "sht_clr_SelBackColor";
        this.SelBackColorBox.Size = new Size(132, 42);
        this.SelBackColorBox.TabIndex = 8;
        this.SelBackColorBox.TabStop = false;
        this.LockForeColorBox.BackColor = Color.White;
        this.LockForeColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.LockForeColorBox.ImeMode = ImeMode.NoControl;
        this.LockForeColorBox.Location = new Point(195, 98);
        this.LockForeColorBox.Name = "sht_clr_LockForeColor";
        this.LockForeColorBox.Size = new Size(132, 42);
        this.LockForeColorBox.TabIndex = 7;
        this.LockForeColorBox.TabStop = false;
        this.LockBackColorBox.BackColor = Color.White;
        this.LockBackColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.LockBackColorBox.ImeMode = ImeMode.NoControl;
        this.LockBackColorBox.Location = new Point(195, 53);
        this.LockBackColorBox.Name = "sht_clr_LockBackColor";
        this.LockBackColorBox.Size = new Size(132, 42);
        this.LockBackColorBox.TabIndex = 6;
        this.LockBackColorBox.TabStop = false;
        this.GrayAreaBackColorBox.BackColor = Color.White;
        this.GrayAreaBackColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.GrayAreaBackColorBox.ImeMode = ImeMode.NoControl;
        this.GrayAreaBackColorBox.Location = new Point(195, 8);
        this.GrayAreaBackColorBox.Name = "sht_clr_GrayAreaBackColor";
        this.GrayAreaBackColorBox.Size = new Size(132, 41);
        this.GrayAreaBackColorBox.TabIndex = 5;
        this.GrayAreaBackColorBox.TabStop = false;
        this.SelForeColorLabel.ImeMode = ImeMode.NoControl;
        this.SelForeColorLabel.Location = new Point(15, 200);
        this.SelForeColorLabel.Name = "sht_clr_SelFore";
        this.SelForeColorLabel.Size = new Size(175, 22);
        this.SelForeColorLabel.TabIndex = 8;
        this.SelForeColorLabel.Text = "SelectionForeColor:";
        this.SelBackColorLabel.ImeMode = ImeMode.NoControl;
        this.SelBackColorLabel.Location = new Point(15, 154);
        this.SelBackColorLabel.Name = "sht_clr_SelBack";
        this.SelBackColorLabel.Size = new Size(175, 22);
        this.SelBackColorLabel.TabIndex = 6;
        this.SelBackColorLabel.Text = "SelectionBackColor:";
        this.LockForeColorLabel.ImeMode = ImeMode.NoControl;
        this.LockForeColorLabel.Location = new Point(15, 109);
        this.LockForeColorLabel.Name = "sht_clr_LockFore";
        this.LockForeColorLabel.Size = new Size(175, 22);
        this.LockForeColorLabel.TabIndex = 4;
        this.LockForeColorLabel.Text = "LockForeColor:";
        this.LockBackColorLabel.ImeMode = ImeMode.NoControl;
        this.LockBackColorLabel.Location = new Point(15, 63);
        this.LockBackColorLabel.Name = "sht_clr_LockBack";
        this.LockBackColorLabel.Size = new Size(175, 22);
        this.LockBackColorLabel.TabIndex = 2;
        this.LockBackColorLabel.Text = "LockBackColor:";
        this.GrayAreaColorLabel.ImeMode = ImeMode.NoControl;
        this.GrayAreaColorLabel.Location = new Point(15, 18);
        this.GrayAreaColorLabel.Name = "sht_clr_GrayAreaColor";
        this.GrayAreaColorLabel.Size = new Size(175, 22);
        this.GrayAreaColorLabel.TabIndex = 0;
        this.GrayAreaColorLabel.Text = "GrayAreaBackColor:";
        this.HeadersTab.BackColor = Color.WhiteSmoke;
        this.HeadersTab.Controls.Add((Control)this.HeaderTabs);
        this.HeadersTab.Location = new Point(4, 22);
        this.HeadersTab.Name = "sht_TabHeaders";
        this.HeadersTab.Size = new Size(432, 287);
        this.HeadersTab.TabIndex = 1;
        this.HeadersTab.Text = "Headers";
        this.HeadersTab.Visible = false;
        this.HeaderTabs.Controls.Add((Control)this.ColumnHeaderTab);
        this.HeaderTabs.Controls.Add((Control)this.RowHeaderTab);
        this.HeaderTabs.ItemSize = new Size(57, 21);
        this.HeaderTabs.Location = new Point(15, 11);
        this.HeaderTabs.Name = "tabControl2";
        this.HeaderTabs.SelectedIndex = 0;
        this.HeaderTabs.Size = new Size(384, 264);
        this.HeaderTabs.TabIndex = 0;
        this.ColumnHeaderTab.BackColor = Color.WhiteSmoke;
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnAutoFilterIndex);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnAutoFilterIndexLabel);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnAutoSortIndex);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnAutoSortIndexLabel);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderLettersRadio);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderNumbersRadio);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderBlankRadio);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderVisibleCheck);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnStartingNumber);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnStartingNumberLabel);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderAutoIndex);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderAutoIndexLabel);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderAutoTextLabel);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderRowCount);
        this.ColumnHeaderTab.Controls.Add((Control)this.ColumnHeaderRowCountLabel);
        this.ColumnHeaderTab.Location = new Point(4, 25);
        this.ColumnHeaderTab.Name = "sht_TabColHdr";
        this.ColumnHeaderTab.Size = new Size(376, 235);
        this.ColumnHeaderTab.TabIndex = 0;
        this.ColumnHeaderTab.Text = "Column";
        this.ColumnAutoFilterIndex.Location = new Point(241, 199);
        this.ColumnAutoFilterIndex.Name = "sht_hdr_Column_AutoFilterIndex_Control";
        this.ColumnAutoFilterIndex.Size = new Size(78, 20);
        this.ColumnAutoFilterIndex.TabIndex = 15;
        this.ColumnAutoFilterIndexLabel.ImeMode = ImeMode.NoControl;
        this.ColumnAutoFilterIndexLabel.Location = new Point(7, 199);
        this.ColumnAutoFilterIndexLabel.Name = "sht_hdr_Column_AutoFilterIndex";
        this.ColumnAutoFilterIndexLabel.Size = new Size(217, 22);
        this.ColumnAutoFilterIndexLabel.TabIndex = 14;
        this.ColumnAutoFilterIndexLabel.Text = "AutoFilterIndex:";
        this.ColumnAutoSortIndex.Location = new Point(241, 173);
        this.ColumnAutoSortIndex.Name = "sht_hdr_Column_AutoSortIndex_Control";
        this.ColumnAutoSortIndex.Size = new Size(78, 20);
        this.ColumnAutoSortIndex.TabIndex = 13;
        this.ColumnAutoSortIndexLabel.ImeMode = ImeMode.NoControl;
        this.ColumnAutoSortIndexLabel.Location = new Point(7, 173);
        this.ColumnAutoSortIndexLabel.Name = "sht_hdr_Column_AutoSortIndex";
        this.ColumnAutoSortIndexLabel.Size = new Size(217, 22);
        this.ColumnAutoSortIndexLabel.TabIndex = 12;
        this.ColumnAutoSortIndexLabel.Text = "AutoSortIndex:";
        this.ColumnHeaderLettersRadio.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderLettersRadio.Location = new Point(241, 65);
        this.ColumnHeaderLettersRadio.Name = "sht_hdr_Column_HeaderAutoText_Letters";
        this.ColumnHeaderLettersRadio.Size = new Size(80, 22);
        this.ColumnHeaderLettersRadio.TabIndex = 6;
        this.ColumnHeaderLettersRadio.Text = "Letters";
        this.ColumnHeaderNumbersRadio.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderNumbersRadio.Location = new Point(146, 65);
        this.ColumnHeaderNumbersRadio.Name = "sht_hdr_Column_HeaderAutoText_Numbers";
        this.ColumnHeaderNumbersRadio.Size = new Size(88, 22);
        this.ColumnHeaderNumbersRadio.TabIndex = 5;
        this.ColumnHeaderNumbersRadio.Text = "Numbers";
        this.ColumnHeaderBlankRadio.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderBlankRadio.Location = new Point(51, 65);
        this.ColumnHeaderBlankRadio.Name = "sht_hdr_Column_HeaderAutoText_Blank";
        this.ColumnHeaderBlankRadio.Size = new Size(88, 22);
        this.ColumnHeaderBlankRadio.TabIndex = 4;
        this.ColumnHeaderBlankRadio.Text = "Blank";
        this.ColumnHeaderVisibleCheck.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderVisibleCheck.Location = new Point(7, 145);
        this.ColumnHeaderVisibleCheck.Name = "sht_hdr_Column_HeaderVisible";
        this.ColumnHeaderVisibleCheck.Size = new Size(189, 22);
        this.ColumnHeaderVisibleCheck.TabIndex = 11;
        this.ColumnHeaderVisibleCheck.Text = "ColumnHeaderVisible";
        this.ColumnStartingNumber.Location = new Point(241, 120);
        this.ColumnStartingNumber.Name = "sht_hdr_Column_HeaderStartColumnNumber";
        this.ColumnStartingNumber.Size = new Size(78, 20);
        this.ColumnStartingNumber.TabIndex = 10;
        this.ColumnStartingNumberLabel.ImeMode = ImeMode.NoControl;
        this.ColumnStartingNumberLabel.Location = new Point(7, 120);
        this.ColumnStartingNumberLabel.Name = "sht_hdr_ColStartingNumber";
        this.ColumnStartingNumberLabel.Size = new Size(217, 22);
        this.ColumnStartingNumberLabel.TabIndex = 9;
        this.ColumnStartingNumberLabel.Text = "StartingColumnNumber:";
        this.ColumnHeaderAutoIndex.Location = new Point(241, 94);
        this.ColumnHeaderAutoIndex.Name = "sht_hdr_Column_HeaderAutoIndex";
        this.ColumnHeaderAutoIndex.Size = new Size(78, 20);
        this.ColumnHeaderAutoIndex.TabIndex = 8;
        this.ColumnHeaderAutoIndexLabel.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderAutoIndexLabel.Location = new Point(7, 95);
        this.ColumnHeaderAutoIndexLabel.Name = "sht_hdr_ColAutoIndex";
        this.ColumnHeaderAutoIndexLabel.Size = new Size(217, 22);
        this.ColumnHeaderAutoIndexLabel.TabIndex = 7;
        this.ColumnHeaderAutoIndexLabel.Text = "ColumnHeaderAutoIndex:";
        this.ColumnHeaderAutoTextLabel.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderAutoTextLabel.Location = new Point(7, 40);
        this.ColumnHeaderAutoTextLabel.Name = "sht_hdr_ColAutoText";
        this.ColumnHeaderAutoTextLabel.Size = new Size(217, 22);
        this.ColumnHeaderAutoTextLabel.TabIndex = 3;
        this.ColumnHeaderAutoTextLabel.Text = "ColumnHeaderAutoText:";
        this.ColumnHeaderRowCount.Location = new Point(241, 15);
        this.ColumnHeaderRowCount.Name = "sht_hdr_Column_HeaderRowCount";
        this.ColumnHeaderRowCount.Size = new Size(78, 20);
        this.ColumnHeaderRowCount.TabIndex = 2;
        this.ColumnHeaderRowCountLabel.ImeMode = ImeMode.NoControl;
        this.ColumnHeaderRowCountLabel.Location = new Point(7, 15);
        this.ColumnHeaderRowCountLabel.Name = "sht_hdr_ColRowCount";
        this.ColumnHeaderRowCountLabel.Size = new Size(217, 22);
        this.ColumnHeaderRowCountLabel.TabIndex = 1;
        this.ColumnHeaderRowCountLabel.Text = "ColumnHeaderRowCount:";
        this.RowHeaderTab.BackColor = Color.WhiteSmoke;
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderLettersRadio);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderNumbersRadio);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderBlankRadio);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderVisibleCheck);
        this.RowHeaderTab.Controls.Add((Control)this.RowStartingNumber);
        this.RowHeaderTab.Controls.Add((Control)this.RowStartingNumberLabel);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderAutoIndex);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderAutoIndexLabel);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderAutoTextLabel);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderColumnCount);
        this.RowHeaderTab.Controls.Add((Control)this.RowHeaderColumnCountLabel);
        this.RowHeaderTab.Location = new Point(4, 25);
        this.RowHeaderTab.Name = "sht_TabRowHdr";
        this.RowHeaderTab.Size = new Size(376, 235);
        this.RowHeaderTab.TabIndex = 1;
        this.RowHeaderTab.Text = "Row";
        this.RowHeaderTab.Visible = false;
        this.RowHeaderLettersRadio.ImeMode = ImeMode.NoControl;
        this.RowHeaderLettersRadio.Location = new Point(241, 76);
        this.RowHeaderLettersRadio.Name = "sht_hdr_Row_HeaderAutoText_Letters";
        this.RowHeaderLettersRadio.Size = new Size(80, 22);
        this.RowHeaderLettersRadio.TabIndex = 18;
        this.RowHeaderLettersRadio.Text = "Letters";
        this.RowHeaderNumbersRadio.ImeMode = ImeMode.NoControl;
        this.RowHeaderNumbersRadio.Location = new Point(146, 76);
        this.RowHeaderNumbersRadio.Name = "sht_hdr_Row_HeaderAutoText_Numbers";
        this.RowHeaderNumbersRadio.Size = new Size(88, 22);
        this.RowHeaderNumbersRadio.TabIndex = 17;
        this.RowHeaderNumbersRadio.Text = "Numbers";
        this.RowHeaderBlankRadio.ImeMode = ImeMode.NoControl;
        this.RowHeaderBlankRadio.Location = new Point(51, 76);
        this.RowHeaderBlankRadio.Name = "sht_hdr_Row_HeaderAutoText_Blank";
        this.RowHeaderBlankRadio.Size = new Size(88, 22);
        this.RowHeaderBlankRadio.TabIndex = 16;
        this.RowHeaderBlankRadio.Text = "Blank";
        this.RowHeaderVisibleCheck.ImeMode = ImeMode.NoControl;
        this.RowHeaderVisibleCheck.Location = new Point(7, 167);
        this.RowHeaderVisibleCheck.Name = "sht_hdr_Row_HeaderVisible";
        this.RowHeaderVisibleCheck.Size = new Size(189, 21);
        this.RowHeaderVisibleCheck.TabIndex = 23;
        this.RowHeaderVisibleCheck.Text = "RowHeaderVisible";
        this.RowStartingNumber.Location = new Point(241, 136);
        this.RowStartingNumber.Name = "sht_hdr_Row_HeaderStartRowNumber";
        this.RowStartingNumber.Size = new Size(78, 20);
        this.RowStartingNumber.TabIndex = 22;
        this.RowStartingNumberLabel.ImeMode = ImeMode.NoControl;
        this.RowStartingNumberLabel.Location = new Point(7, 136);
        this.RowStartingNumberLabel.Name = "sht_hdr_RowStartingNumber";
        this.RowStartingNumberLabel.Size = new Size(217, 22);
        this.RowStartingNumberLabel.TabIndex = 21;
        this.RowStartingNumberLabel.Text = "StartingRowNumber:";
        this.RowHeaderAutoIndex.Location = new Point(241, 106);
        this.RowHeaderAutoIndex.Name = "sht_hdr_Row_HeaderAutoIndex";
        this.RowHeaderAutoIndex.Size = new Size(78, 20);
        this.RowHeaderAutoIndex.TabIndex = 20;
        this.RowHeaderAutoIndexLabel.ImeMode = ImeMode.NoControl;
        this.RowHeaderAutoIndexLabel.Location = new Point(7, 106);
        this.RowHeaderAutoIndexLabel.Name = "sht_hdr_RowAutoIndex";
        this.RowHeaderAutoIndexLabel.Size = new Size(217, 22);
        this.RowHeaderAutoIndexLabel.TabIndex = 19;
        this.RowHeaderAutoIndexLabel.Text = "RowHeaderAutoIndex:";
        this.RowHeaderAutoTextLabel.ImeMode = ImeMode.NoControl;
        this.RowHeaderAutoTextLabel.Location = new Point(7, 45);
        this.RowHeaderAutoTextLabel.Name = "sht_hdr_RowAutoText";
        this.RowHeaderAutoTextLabel.Size = new Size(217, 22);
        this.RowHeaderAutoTextLabel.TabIndex = 15;
        this.RowHeaderAutoTextLabel.Text = "RowHeaderAutoText:";
        this.RowHeaderColumnCount.Location = new Point(241, 15);
        this.RowHeaderColumnCount.Name = "sht_hdr_Row_HeaderColumnCount";
        this.RowHeaderColumnCount.Size = new Size(78, 20);
        this.RowHeaderColumnCount.TabIndex = 14;
        this.RowHeaderColumnCountLabel.ImeMode = ImeMode.NoControl;
        this.RowHeaderColumnCountLabel.Location = new Point(7, 15);
        this.RowHeaderColumnCountLabel.Name = "sht_hdr_RowColCnt";
        this.RowHeaderColumnCountLabel.Size = new Size(217, 22);
        this.RowHeaderColumnCountLabel.TabIndex = 13;
        this.RowHeaderColumnCountLabel.Text = "RowHeaderColumnCount:";
        this.GridLinesTab.BackColor = Color.WhiteSmoke;
        this.GridLinesTab.Controls.Add((Control)this.GridLineTabs);
        this.GridLinesTab.Location = new Point(4, 22);
        this.GridLinesTab.Name = "sht_TabGridLines";
        this.GridLinesTab.Size = new Size(432, 287);
        this.GridLinesTab.TabIndex = 2;
        this.GridLinesTab.Text = "Grid Lines";
        this.GridLinesTab.Visible = false;
        this.GridLineTabs.Controls.Add((Control)this.HorizontalGridLineTab);
        this.GridLineTabs.Controls.Add((Control)this.VerticalGridLineTab);
        this.GridLineTabs.ItemSize = new Size(72, 21);
        this.GridLineTabs.Location = new Point(15, 15);
        this.GridLineTabs.Name = "tabControl3";
        this.GridLineTabs.SelectedIndex = 0;
        this.GridLineTabs.Size = new Size(380, 258);
        this.GridLineTabs.TabIndex = 0;
        this.HorizontalGridLineTab.BackColor = Color.WhiteSmoke;
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalGridLineWidth);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalRaisedRadio);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalLoweredRadio);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalFlatRadio);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalNoneRadio);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalWidthLabel);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalTypeLabel);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalShadowColorSelectButton);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalHighlightColorSelectButton);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalColorSelectButton);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalShadowColorBox);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalHighlightColorBox);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalColorBox);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalShadowColorLabel);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalHighlightColorLabel);
        this.HorizontalGridLineTab.Controls.Add((Control)this.HorizontalColorLabel);
        this.HorizontalGridLineTab.Location = new Point(4, 25);
        this.HorizontalGridLineTab.Name = "sht_grd_TabHorz";
        this.HorizontalGridLineTab.Size = new Size(372, 229);
        this.HorizontalGridLineTab.TabIndex = 0;
        this.HorizontalGridLineTab.Text = "Horizontal";
        this.HorizontalGridLineWidth.Location = new Point(37, 184);
        this.HorizontalGridLineWidth.Name = "sht_grd_Horz_Width";
        this.HorizontalGridLineWidth.Size = new Size(89, 20);
        this.HorizontalGridLineWidth.TabIndex = 8;
        this.HorizontalRaisedRadio.ImeMode = ImeMode.NoControl;
        this.HorizontalRaisedRadio.Location = new Point(259, 205);
        this.HorizontalRaisedRadio.Name = "sht_grd_Horz_Type_Raised";
        this.HorizontalRaisedRadio.Size = new Size(95, 22);
        this.HorizontalRaisedRadio.TabIndex = 13;
        this.HorizontalRaisedRadio.Text = "Raised";
        this.HorizontalLoweredRadio.ImeMode = ImeMode.NoControl;
        this.HorizontalLoweredRadio.Location = new Point(259, 176);
        this.HorizontalLoweredRadio.Name = "sht_grd_Horz_Type_Lowered";
        this.HorizontalLoweredRadio.Size = new Size(95, 22);
        this.HorizontalLoweredRadio.TabIndex = 11;
        this.HorizontalLoweredRadio.Text = "Lowered";
        this.HorizontalFlatRadio.ImeMode = ImeMode.NoControl;
        this.HorizontalFlatRadio.Location = new Point(164, 205);
        this.HorizontalFlatRadio.Name = "sht_grd_Horz_Type_Flat";
        this.HorizontalFlatRadio.Size = new Size(88, 22);
        this.HorizontalFlatRadio.TabIndex = 12;
        this.HorizontalFlatRadio.Text = "Flat";
        this.HorizontalNoneRadio.ImeMode = ImeMode.NoControl;
        this.HorizontalNoneRadio.Location = new Point(164, 176);
        this.HorizontalNoneRadio.Name = "sht_grd_Horz_Type_None";
        this.HorizontalNoneRadio.Size = new Size(88, 22);
        this.HorizontalNoneRadio.TabIndex = 10;
        this.HorizontalNoneRadio.Text = "None";
        this.HorizontalWidthLabel.ImeMode = ImeMode.NoControl;
        this.HorizontalWidthLabel.Location = new Point(15, 148);
        this.HorizontalWidthLabel.Name = "sht_grd_HorzWidth";
        this.HorizontalWidthLabel.Size = new Size(127, 21);
        this.HorizontalWidthLabel.TabIndex = 7;
        this.HorizontalWidthLabel.Text = "Width:";
        this.HorizontalTypeLabel.ImeMode = ImeMode.NoControl;
        this.HorizontalTypeLabel.Location = new Point(163, 148);
        this.HorizontalTypeLabel.Name = "sht_grd_HorzType";
        this.HorizontalTypeLabel.Size = new Size(128, 21);
        this.HorizontalTypeLabel.TabIndex = 9;
        this.HorizontalTypeLabel.Text = "Type:";
        this.HorizontalShadowColorSelectButton.ImeMode = ImeMode.NoControl;
        this.HorizontalShadowColorSelectButton.Location = new Point(318, 102);
        this.HorizontalShadowColorSelectButton.Name = "sht_grd_Horz_ShadowColorSelect";
        this.HorizontalShadowColorSelectButton.Size = new Size(34, 38);
        this.HorizontalShadowColorSelectButton.TabIndex = 6;
        this.HorizontalShadowColorSelectButton.Text = "...";
        this.HorizontalShadowColorSelectButton.AutoSize = true;
        this.HorizontalHighlightColorSelectButton.ImeMode = ImeMode.NoControl;
        this.HorizontalHighlightColorSelectButton.Location = new Point(318, 57);
        this.HorizontalHighlightColorSelectButton.Name = "sht_grd_Horz_HighlightColorSelect";
        this.HorizontalHighlightColorSelectButton.Size = new Size(34, 38);
        this.HorizontalHighlightColorSelectButton.TabIndex = 4;
        this.HorizontalHighlightColorSelectButton.Text = "...";
        this.HorizontalHighlightColorSelectButton.AutoSize = true;
        this.HorizontalColorSelectButton.ImeMode = ImeMode.NoControl;
        this.HorizontalColorSelectButton.Location = new Point(318, 11);
        this.HorizontalColorSelectButton.Name = "sht_grd_Horz_ColorSelect";
        this.HorizontalColorSelectButton.Size = new Size(34, 38);
        this.HorizontalColorSelectButton.TabIndex = 2;
        this.HorizontalColorSelectButton.Text = "...";
        this.HorizontalColorSelectButton.AutoSize = true;
        this.HorizontalShadowColorBox.BackColor = Color.White;
        this.HorizontalShadowColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.HorizontalShadowColorBox.ImeMode = ImeMode.NoControl;
        this.HorizontalShadowColorBox.Location = new Point(183, 100);
        this.HorizontalShadowColorBox.Name = "sht_grd_Horz_ShadowColor";
        this.HorizontalShadowColorBox.Size = new Size(131, 42);
        this.HorizontalShadowColorBox.TabIndex = 18;
        this.HorizontalShadowColorBox.TabStop = false;
        this.HorizontalHighlightColorBox.BackColor = Color.White;
        this.HorizontalHighlightColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.HorizontalHighlightColorBox.ImeMode = ImeMode.NoControl;
        this.HorizontalHighlightColorBox.Location = new Point(183, 55);
        this.HorizontalHighlightColorBox.Name = "sht_grd_Horz_HighlightColor";
        this.HorizontalHighlightColorBox.Size = new Size(131, 42);
        this.HorizontalHighlightColorBox.TabIndex = 17;
        this.HorizontalHighlightColorBox.TabStop = false;
        this.HorizontalColorBox.BackColor = Color.White;
        this.HorizontalColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.HorizontalColorBox.ImeMode = ImeMode.NoControl;
        this.HorizontalColorBox.Location = new Point(183, 9);
        this.HorizontalColorBox.Name = "sht_grd_Horz_Color";
        this.HorizontalColorBox.Size = new Size(131, 42);
        this.HorizontalColorBox.TabIndex = 16;
        this.HorizontalColorBox.TabStop = false;
        this.HorizontalShadowColorLabel.ImeMode = ImeMode.NoControl;
        this.HorizontalShadowColorLabel.Location = new Point(15, 111);
        this.HorizontalShadowColorLabel.Name = "sht_grd_HorzShadowColor";
        this.HorizontalShadowColorLabel.Size = new Size(146, 22);
        this.HorizontalShadowColorLabel.TabIndex = 5;
        this.HorizontalShadowColorLabel.Text = "ShadowColor:";
        this.HorizontalHighlightColorLabel.ImeMode = ImeMode.NoControl;
        this.HorizontalHighlightColorLabel.Location = new Point(15, 65);
        this.HorizontalHighlightColorLabel.Name = "sht_grd_HorzHighlightColor";
        this.HorizontalHighlightColorLabel.Size = new Size(146, 22);
        this.HorizontalHighlightColorLabel.TabIndex = 3;
        this.HorizontalHighlightColorLabel.Text = "HighlightColor:";
        this.HorizontalColorLabel.ImeMode = ImeMode.NoControl;
        this.HorizontalColorLabel.Location = new Point(15, 20);
        this.HorizontalColorLabel.Name = "sht_grd_HorzColor";
        this.HorizontalColorLabel.Size = new Size(146, 22);
        this.HorizontalColorLabel.TabIndex = 1;
        this.HorizontalColorLabel.Text = "Color:";
        this.VerticalGridLineTab.BackColor = Color.WhiteSmoke;
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalGridLineWidth);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalRaisedRadio);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalLoweredRadio);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalFlatRadio);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalNoneRadio);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalWidthLabel);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalTypeLabel);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalShadowColorSelectButton);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalHighlightColorSelectButton);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalColorSelectButton);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalShadowColorBox);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalHighlightColorBox);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalColorBox);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalShadowColorLabel);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalHighlightColorLabel);
        this.VerticalGridLineTab.Controls.Add((Control)this.VerticalColorLabel);
        this.VerticalGridLineTab.Location = new Point(4, 25);
        this.VerticalGridLineTab.Name = "sht_grd_TabVert";
        this.VerticalGridLineTab.Size = new Size(372, 229);
        this.VerticalGridLineTab.TabIndex = 1;
        this.VerticalGridLineTab.Text = "Vertical";
        this.VerticalGridLineTab.Visible = false;
        this.VerticalGridLineWidth.Location = new Point(37, 184);
        this.VerticalGridLineWidth.Name = "sht_grd_Vert_Width";
        this.VerticalGridLineWidth.Size = new Size(89, 20);
        this.VerticalGridLineWidth.TabIndex = 21;
        this.VerticalRaisedRadio.ImeMode = ImeMode.NoControl;
        this.VerticalRaisedRadio.Location = new Point(259, 205);
        this.VerticalRaisedRadio.Name = "sht_grd_Vert_Type_Raised";
        this.VerticalRaisedRadio.Size = new Size(95, 22);
        this.VerticalRaisedRadio.TabIndex = 26;
        this.VerticalRaisedRadio.Text = "Raised";
        this.VerticalLoweredRadio.ImeMode = ImeMode.NoControl;
        this.VerticalLoweredRadio.Location = new Point(259, 176);
        this.VerticalLoweredRadio.Name = "sht_grd_Vert_Type_Lowered";
        this.VerticalLoweredRadio.Size = new Size(95, 22);
        this.VerticalLoweredRadio.TabIndex = 24;
        this.VerticalLoweredRadio.Text = "Lowered";
        this.VerticalFlatRadio.ImeMode = ImeMode.NoControl;
        this.VerticalFlatRadio.Location = new Point(164, 205);
        this.VerticalFlatRadio.Name = "sht_grd_Vert_Type_Flat";
        this.VerticalFlatRadio.Size = new Size(88, 22);
        this.VerticalFlatRadio.TabIndex = 25;
        this.VerticalFlatRadio.Text = "Flat";
        this.VerticalNoneRadio.ImeMode = ImeMode.NoControl;
        this.VerticalNoneRadio.Location = new Point(164, 176);
        this.VerticalNoneRadio.Name = "sht_grd_Vert_Type_None";
        this.VerticalNoneRadio.Size = new Size(88, 22);
        this.VerticalNoneRadio.TabIndex = 23;
        this.VerticalNoneRadio.Text = "None";
        this.VerticalWidthLabel.ImeMode = ImeMode.NoControl;
        this.VerticalWidthLabel.Location = new Point(15, 148);
        this.VerticalWidthLabel.Name = "sht_grd_VertWidth";
        this.VerticalWidthLabel.Size = new Size(127, 21);
        this.VerticalWidthLabel.TabIndex = 20;
        this.VerticalWidthLabel.Text = "Width:";
        this.VerticalTypeLabel.ImeMode = ImeMode.NoControl;
        this.VerticalTypeLabel.Location = new Point(163, 148);
        this.VerticalTypeLabel.Name = "sht_grd_VertType";
        this.VerticalTypeLabel.Size = new Size(128, 21);
        this.VerticalTypeLabel.TabIndex = 22;
        this.VerticalTypeLabel.Text = "Type:";
        this.VerticalShadowColorSelectButton.ImeMode = ImeMode.NoControl;
        this.VerticalShadowColorSelectButton.Location = new Point(318, 102);
        this.VerticalShadowColorSelectButton.Name = "sht_grd_Vert_ShadowColorSelect";
        this.VerticalShadowColorSelectButton.Size = new Size(34, 38);
        this.VerticalShadowColorSelectButton.TabIndex = 19;
        this.VerticalShadowColorSelectButton.Text = "...";
        this.VerticalShadowColorSelectButton.AutoSize = true;
        this.VerticalHighlightColorSelectButton.ImeMode = ImeMode.NoControl;
        this.VerticalHighlightColorSelectButton.Location = new Point(318, 57);
        this.VerticalHighlightColorSelectButton.Name = "sht_grd_Vert_HighlightColorSelect";
        this.VerticalHighlightColorSelectButton.Size = new Size(34, 38);
        this.VerticalHighlightColorSelectButton.TabIndex = 17;
        this.VerticalHighlightColorSelectButton.Text = "...";
        this.VerticalHighlightColorSelectButton.AutoSize = true;
        this.VerticalColorSelectButton.ImeMode = ImeMode.NoControl;
        this.VerticalColorSelectButton.Location = new Point(318, 11);
        this.VerticalColorSelectButton.Name = "sht_grd_Vert_ColorSelect";
        this.VerticalColorSelectButton.Size = new Size(34, 38);
        this.VerticalColorSelectButton.TabIndex = 15;
        this.VerticalColorSelectButton.Text = "...";
        this.VerticalColorSelectButton.AutoSize = true;
        this.VerticalShadowColorBox.BackColor = Color.White;
        this.VerticalShadowColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.VerticalShadowColorBox.ImeMode = ImeMode.NoControl;
        this.VerticalShadowColorBox.Location = new Point(183, 100);
        this.VerticalShadowColorBox.Name = "sht_grd_Vert_ShadowColor";
        this.VerticalShadowColorBox.Size = new Size(131, 42);
        this.VerticalShadowColorBox.TabIndex = 34;
        this.VerticalShadowColorBox.TabStop = false;
        this.VerticalHighlightColorBox.BackColor = Color.White;
        this.VerticalHighlightColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.VerticalHighlightColorBox.ImeMode = ImeMode.NoControl;
        this.VerticalHighlightColorBox.Location = new Point(183, 55);
        this.VerticalHighlightColorBox.Name = "sht_grd_Vert_HighlightColor";
        this.VerticalHighlightColorBox.Size = new Size(131, 42);
        this.VerticalHighlightColorBox.TabIndex = 33;
        this.VerticalHighlightColorBox.TabStop = false;
        this.VerticalColorBox.BackColor = Color.White;
        this.VerticalColorBox.BorderStyle = BorderStyle.Fixed3D;
        this.VerticalColorBox.ImeMode = ImeMode.NoControl;
        this.VerticalColorBox.Location = new Point(183, 9);
        this.VerticalColorBox.Name = "sht_grd_Vert_Color";
        this.VerticalColorBox.Size = new Size(131, 42);
        this.VerticalColorBox.TabIndex = 32;
        this.VerticalColorBox.TabStop = false;
        this.VerticalShadowColorLabel.ImeMode = ImeMode.NoControl;
        this.VerticalShadowColorLabel.Location = new Point(15, 111);
        this.VerticalShadowColorLabel.Name = "sht_grd_VertShadowColor";
        this.VerticalShadowColorLabel.Size = new Size(146, 22);
        this.VerticalShadowColorLabel.TabIndex = 18;
        this.VerticalShadowColorLabel.Text = "ShadowColor:";
        this.VerticalHighlightColorLabel.ImeMode = ImeMode.NoControl;
        this.VerticalHighlightColorLabel.Location = new Point(15, 65);
        this.VerticalHighlightColorLabel.Name = "sht_grd_VertHighlightColor";
        this.VerticalHighlightColorLabel.Size = new Size(146, 22);
        this.VerticalHighlightColorLabel.TabIndex = 16;
        this.VerticalHighlightColorLabel.Text = "HighlightColor:";
        this.VerticalColorLabel.ImeMode = ImeMode.NoControl;
        this.VerticalColorLabel.Location = new Point(15, 20);
        this.VerticalColorLabel.Name = "sht_grd_VertColor";
        this.VerticalColorLabel.Size = new Size(146, 22);
        this.VerticalColorLabel.TabIndex = 14;
        this.VerticalColorLabel.Text = "Color:";
        this.AcceptButton = (IButtonControl)this.OkButton;
        this.AutoScaleBaseSize = new Size(5, 13);
        this.CancelButton = (IButtonControl)this.CancelDialogButton;
        this.ClientSize = new Size(469, 367);
        this.Controls.Add((Control)this.CancelDialogButton);
        this.Controls.Add((Control)this.OkButton);
        this.Controls.Add((Control)this.MainTabs);
        this.Controls.Add((Control)this.ApplyButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SheetSettingsDialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Sheet Settings";
        this.Load += new EventHandler(this.SheetSettingsDialog_Load);
        this.MainTabs.ResumeLayout(false);
        this.GeneralTab.ResumeLayout(false);
        this.TrailingFrozenRowCount.EndInit();
        this.TrailingFrozenColumnCount.EndInit();
        this.OperationModeGroup.ResumeLayout(false);
        this.FrozenRowCount.EndInit();
        this.FrozenColumnCount.EndInit();
        this.RowCount.EndInit();
        this.ColumnCount.EndInit();
        this.ColorsTab.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)this.SelForeColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.SelBackColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.LockForeColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.LockBackColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.GrayAreaBackColorBox).EndInit();
        this.HeadersTab.ResumeLayout(false);
        this.HeaderTabs.ResumeLayout(false);
        this.ColumnHeaderTab.ResumeLayout(false);
        this.ColumnAutoFilterIndex.EndInit();
        this.ColumnAutoSortIndex.EndInit();
        this.ColumnStartingNumber.EndInit();
        this.ColumnHeaderAutoIndex.EndInit();
        this.ColumnHeaderRowCount.EndInit();
        this.RowHeaderTab.ResumeLayout(false);
        this.RowStartingNumber.EndInit();
        this.RowHeaderAutoIndex.EndInit();
        this.RowHeaderColumnCount.EndInit();
        this.GridLinesTab.ResumeLayout(false);
        this.GridLineTabs.ResumeLayout(false);
        this.HorizontalGridLineTab.ResumeLayout(false);
        this.HorizontalGridLineWidth.EndInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalShadowColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalHighlightColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.HorizontalColorBox).EndInit();
        this.VerticalGridLineTab.ResumeLayout(false);
        this.VerticalGridLineWidth.EndInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalShadowColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalHighlightColorBox).EndInit();
        ((System.ComponentModel.ISupportInitialize)this.VerticalColorBox).EndInit();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Each value is the index of a MainTabs page, in the order the pages are added: four in
    /// InitializeComponent, then Fonts in InitializeFontsAndNullColors. Adding or reordering pages
    /// needs a matching change here.
    /// </summary>
    internal enum SettingsTab {
        General,
        Colors,
        Headers,
        GridLines,
        Fonts,
    }
}
