/*
 * Provides a tabbed settings dialog for a spreadsheet control held in a RalraNo field. On load it
 * copies that control's settings and its calculation engine's settings into check boxes, radio
 * buttons, text boxes and number boxes, and on OK it copies them back. One routine,
 * ExchangeSettings, does both directions, driven by a load flag and by small helpers that each
 * move one bool, string or integer code between a setting and its controls. Integer settings are
 * mapped through control-and-number pairs, where radio groups pick a single value and check boxes
 * combine bits. Check-box handlers keep the Always button mode exclusive of the others, and
 * section labels paint an etched rule after their text.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using ImeMode = System.Windows.Forms.ImeMode;

internal class SpreadOptionsForm : Form
{
	/// <summary>
	/// Values are used directly as the tab index, so their order must match the order tabs are
	/// added: the six designer tabs first, then Titles, added by InitializeTitlesTab.
	/// </summary>
	public enum OptionsTab
	{
		Edit2,
		ScrollBars,
		General,
		SplitBox,
		View,
		Calculation,
		Titles
	}

	/// <summary>
	/// The spreadsheet control whose settings are read on load and written on OK; every exchange
	/// dereferences it, so the Load handler needs it non-null.
	/// </summary>
	private RalraNo spread;

	private string firstText;

	private string secondText;

	private IContainer components;

	protected internal TabControl OptionsTabs;

	protected internal Panel ClipOptionsPanel;

	protected internal Panel HorizontalScrollPanel;

	protected internal Panel VerticalScrollPanel;

	protected internal Panel ColumnAlignPanel;

	protected internal Panel ColumnDisplayPanel;

	protected internal Panel RowAlignPanel;

	protected internal Panel RowDisplayPanel;

	internal TabPage EditTab;

	protected CheckBox MoveActiveOnFocusCheck;

	protected CheckBox ReplaceExistingTextCheck;

	protected CheckBox AlwaysInEditModeCheck;

	internal CheckBox EditOverflowCheck;

	protected Label EditSettingsLabel;

	protected TabPage ScrollBarsTab;

	protected RadioButton VerticalScrollAlwaysRadio;

	protected RadioButton VerticalScrollNeverRadio;

	protected RadioButton VerticalScrollAsNeededRadio;

	internal Label VerticalScrollLabel;

	protected RadioButton HorizontalScrollAlwaysRadio;

	protected RadioButton HorizontalScrollNeverRadio;

	protected RadioButton HorizontalScrollAsNeededRadio;

	protected Label HorizontalScrollLabel;

	protected CheckBox HorizontalScrollTipCheck;

	protected CheckBox VerticalScrollTipCheck;

	internal Label ScrollTipLabel;

	protected CheckBox HorizontalTrackCheck;

	protected CheckBox VerticalTrackCheck;

	internal Label ScrollTrackingLabel;

	internal Label ScrollBarSettingsLabel;

	protected CheckBox ScrollBoxReflectsMaxCheck;

	protected CheckBox AlignAtLastRowCheck;

	protected TabPage GeneralTab;

	protected RadioButton CopyRowHeadersRadio;

	protected RadioButton NoHeadersRadio;

	protected RadioButton CopyColumnHeadersRadio;

	protected Label ClipOptionsLabel;

	protected RadioButton CopyAllHeadersRadio;

	protected NumericUpDown TabStripRatioBox;

	protected Label TabStripRatioLabel;

	protected RadioButton TabStripAsNeededRadio;

	protected RadioButton TabStripNeverRadio;

	protected RadioButton TabStripAlwaysRadio;

	protected Label TabStripLabel;

	protected Label GeneralSettingsLabel;

	internal CheckBox AutoClipboardCheck;

	internal CheckBox AllowUserFormulasCheck;

	protected CheckBox AllowDragFillCheck;

	protected CheckBox AllowDragDropCheck;

	protected TabPage SplitBoxTab;

	protected RadioButton RowTrailingRadio;

	protected Label RowAlignLabel;

	protected RadioButton RowLeadingRadio;

	protected Label ColumnDisplayLabel;

	protected RadioButton ColumnAlwaysRadio;

	protected RadioButton ColumnNeverRadio;

	protected RadioButton ColumnAsNeededRadio;

	protected Label ColumnAlignLabel;

	protected RadioButton ColumnLeadingRadio;

	protected RadioButton ColumnTrailingRadio;

	protected TabPage ViewTab;

	protected Button CancelActionButton;

	protected Button ConfirmButton;

	protected Label RowDisplayLabel;

	protected RadioButton RowAlwaysRadio;

	protected RadioButton RowNeverRadio;

	protected RadioButton RowAsNeededRadio;

	internal GroupBox SelectableItemsGroup;

	protected CheckBox SelectSheetCheck;

	protected CheckBox SelectColumnsCheck;

	protected CheckBox SelectRowsCheck;

	protected CheckBox SelectCellsCheck;

	protected CheckBox AlwaysSecondaryButtonCheck;

	protected CheckBox AlwaysPrimaryButtonCheck;

	protected CheckBox CurrentRowCheck;

	protected CheckBox CurrentColumnCheck;

	protected CheckBox CurrentCellCheck;

	protected CheckBox AlwaysButtonCheck;

	protected Label BlockModeLabel;

	protected Label CellButtonsLabel;

	protected CheckBox RetainSelectionBlockCheck;

	protected CheckBox NoteIndicatorCheck;

	protected CheckBox CellOverflowCheck;

	protected Label ViewSettingsLabel;

	protected TabPage TitlesTab;

	private GroupBox SubtitleGroup;

	private TextBox SubtitleTextBox;

	private Label SubtitleTextLabel;

	protected CheckBox ShowSubtitleCheck;

	private GroupBox TitleGroup;

	private TextBox TitleTextBox;

	private Label TitleTextLabel;

	protected CheckBox ShowTitleCheck;

	protected CheckBox AlwaysEditButtonCheck;

	protected CheckBox AllowPasteSkipCheck;

	protected CheckBox AllowCopySkipCheck;

	protected TabPage CalculationTab;

	protected NumericUpDown MaxIterationsBox;

	protected NumericUpDown MaxChangeBox;

	protected RadioButton ReferenceStyleR1C1Radio;

	protected RadioButton ReferenceStyleA1Radio;

	protected Label ReferenceStyleLabel;

	protected Label MaxIterationsLabel;

	protected Label MaxChangeLabel;

	protected CheckBox IterationCheck;

	protected CheckBox AutoCalculationCheck;

	/// <summary>
	/// Builds only the designer controls, with no spread, no Titles tab, no edit-button check box
	/// and no Load handler attached.
	/// </summary>
	public SpreadOptionsForm()
		: this(null, null, null)
	{
	}

	/// <summary>
	/// Stores the arguments and builds the designer controls; every other constructor chains here,
	/// so InitializeComponent runs before any extra control is added.
	/// </summary>
	public SpreadOptionsForm(RalraNo spread, string firstText, string secondText)
	{
		this.spread = spread;
		this.firstText = firstText;
		this.secondText = secondText;
		InitializeComponent();
	}

	/// <summary>
	/// Adds the Titles tab and the edit-button check box after InitializeComponent, which they need
	/// because they attach to OptionsTabs and ViewTab.
	/// </summary>
	public SpreadOptionsForm(RalraNo spread)
		: this(spread, null, null)
	{
		InitializeTitlesTab();
		InitializeAlwaysEditButton();
		ControlResourceManager resourceManager = new ControlResourceManager(typeof(SpreadOptionsForm));
		resourceManager.ApplyFormResources(this, null);
		// Controls are filled in Form_Load rather than here, so they pick up the spread's values
		// as they stand when the dialog is about to be shown.
		Load += Form_Load;
	}

	public SpreadOptionsForm(RalraNo spread, OptionsTab tab)
		: this(spread)
	{
		// This relies on enum order matching tab order; for example, OptionsTab.View is 4 and
		// ViewTab is the fifth tab added.
		OptionsTabs.SelectedIndex = (int)tab;
	}

	/// <summary>
	/// Builds the Titles tab by hand as a Title group and a Subtitle group, each with a show check
	/// box and a text box; ExchangeSettings binds them to the spread's title and to the active
	/// sheet's title.
	/// </summary>
	private void InitializeTitlesTab()
	{
		TitlesTab = new TabPage();
		SubtitleGroup = new GroupBox();
		SubtitleTextBox = new TextBox();
		SubtitleTextLabel = new Label();
		ShowSubtitleCheck = new CheckBox();
		TitleGroup = new GroupBox();
		TitleTextBox = new TextBox();
		TitleTextLabel = new Label();
		ShowTitleCheck = new CheckBox();
		TitlesTab.SuspendLayout();
		SubtitleGroup.SuspendLayout();
		TitleGroup.SuspendLayout();
		// Added after the six designer tabs, so it becomes index 6, which matches
		// OptionsTab.Titles.
		OptionsTabs.Controls.Add(TitlesTab);
		TitlesTab.Controls.Add(SubtitleGroup);
		TitlesTab.Controls.Add(TitleGroup);
		TitlesTab.Location = new Point(4, 22);
		TitlesTab.Name = "spOpt_TabTitle";
		TitlesTab.Padding = new Padding(3);
		TitlesTab.Size = new Size(556, 330);
		TitlesTab.TabIndex = 5;
		TitlesTab.Text = "Titles";
		TitlesTab.UseVisualStyleBackColor = true;
		SubtitleGroup.Controls.Add(SubtitleTextBox);
		SubtitleGroup.Controls.Add(SubtitleTextLabel);
		SubtitleGroup.Controls.Add(ShowSubtitleCheck);
		SubtitleGroup.Location = new Point(14, 117);
		SubtitleGroup.Name = "spOpt_TabTitle_Subtitle";
		SubtitleGroup.Padding = new Padding(10);
		SubtitleGroup.Size = new Size(528, 83);
		SubtitleGroup.TabIndex = 3;
		SubtitleGroup.TabStop = false;
		SubtitleGroup.Text = "Subtitle";
		SubtitleTextBox.Location = new Point(68, 47);
		SubtitleTextBox.Name = "txtSubtitleText";
		SubtitleTextBox.Size = new Size(412, 20);
		SubtitleTextBox.TabIndex = 2;
		SubtitleTextLabel.AutoSize = true;
		SubtitleTextLabel.Location = new Point(13, 50);
		SubtitleTextLabel.Name = "spOpt_TabTitle_Label_Subtitle";
		SubtitleTextLabel.Size = new Size(28, 13);
		SubtitleTextLabel.TabIndex = 1;
		SubtitleTextLabel.Text = "T&ext";
		ShowSubtitleCheck.AutoSize = true;
		ShowSubtitleCheck.Location = new Point(13, 26);
		ShowSubtitleCheck.Name = "spOpt_TabTitle_ShowSubtitle";
		ShowSubtitleCheck.Size = new Size(91, 17);
		ShowSubtitleCheck.TabIndex = 0;
		ShowSubtitleCheck.Text = "S&how Subtitle";
		ShowSubtitleCheck.UseVisualStyleBackColor = true;
		TitleGroup.Controls.Add(TitleTextBox);
		TitleGroup.Controls.Add(TitleTextLabel);
		TitleGroup.Controls.Add(ShowTitleCheck);
		TitleGroup.Location = new Point(14, 14);
		TitleGroup.Name = "spOpt_TabTitle_Title";
		TitleGroup.Padding = new Padding(10);
		TitleGroup.Size = new Size(528, 83);
		TitleGroup.TabIndex = 2;
		TitleGroup.TabStop = false;
		TitleGroup.Text = "Title";
		TitleTextBox.Location = new Point(68, 47);
		TitleTextBox.Name = "txtTitleText";
		TitleTextBox.Size = new Size(412, 20);
		TitleTextBox.TabIndex = 2;
		TitleTextLabel.AutoSize = true;
		TitleTextLabel.Location = new Point(13, 50);
		TitleTextLabel.Name = "spOpt_TabTitle_Label_Title";
		TitleTextLabel.Size = new Size(38, 13);
		TitleTextLabel.TabIndex = 1;
		TitleTextLabel.Text = "&Text";
		ShowTitleCheck.AutoSize = true;
		ShowTitleCheck.Location = new Point(13, 26);
		ShowTitleCheck.Name = "spOpt_TabTitle_ShowTitle";
		ShowTitleCheck.Size = new Size(76, 17);
		ShowTitleCheck.TabIndex = 0;
		ShowTitleCheck.Text = "&Show Title";
		ShowTitleCheck.UseVisualStyleBackColor = true;
		TitlesTab.ResumeLayout(false);
		SubtitleGroup.ResumeLayout(false);
		SubtitleGroup.PerformLayout();
		TitleGroup.ResumeLayout(false);
		TitleGroup.PerformLayout();
		ResumeLayout(false);
	}

	/// <summary>
	/// Creates the check box that contributes code 32 to ButtonDrawMode; its handler clears Always,
	/// like the other button-mode boxes do.
	/// </summary>
	private void InitializeAlwaysEditButton()
	{
		AlwaysEditButtonCheck = new CheckBox();
		AlwaysEditButtonCheck.CheckedChanged += AlwaysEditButtonCheck_CheckedChanged;
		AlwaysEditButtonCheck.ImeMode = ImeMode.NoControl;
		AlwaysEditButtonCheck.Location = new Point(292, 210);
		AlwaysEditButtonCheck.Name = "spOpt_View_ButtonDrawMode_AlwaysEditButton";
		AlwaysEditButtonCheck.Size = new Size(239, 22);
		AlwaysEditButtonCheck.TabIndex = 11;
		AlwaysEditButtonCheck.Text = "Always E&dit Button";
		ViewTab.Controls.Add(AlwaysEditButtonCheck);
	}

	/// <summary>
	/// Moves every setting in one direction: with load true it copies spread values into controls,
	/// and with load false it reads the controls back. Each block reads the current spread value
	/// into a local, lets a helper either fill the control or overwrite the local, and on save
	/// compares the local with the spread before assigning, so changed ends true if any compared
	/// setting differed.
	/// </summary>
	private void ExchangeSettings(bool load, out bool changed)
	{
		changed = false;
		bool value = spread.AllowEditOverflow;
		ExchangeCheck(load, ref value, EditOverflowCheck);
		bool value2 = spread.EditModePermanent;
		ExchangeCheck(load, ref value2, AlwaysInEditModeCheck);
		bool value3 = spread.EditModeReplace;
		ExchangeCheck(load, ref value3, ReplaceExistingTextCheck);
		bool value4 = spread.MoveActiveOnFocus;
		ExchangeCheck(load, ref value4, MoveActiveOnFocusCheck);
		// Comparison must come before assignment; assigning first would make every comparison
		// equal and leave changed false.
		if (!load)
		{
			changed |= !(spread.AllowEditOverflow == value);
			changed |= !(spread.EditModePermanent == value2);
			changed |= !(spread.EditModeReplace == value3);
			changed |= !(spread.MoveActiveOnFocus == value4);
			spread.AllowEditOverflow = value;
			spread.EditModePermanent = value2;
			spread.EditModeReplace = value3;
			spread.MoveActiveOnFocus = value4;
		}
		bool value5 = spread.AllowDragDrop;
		ExchangeCheck(load, ref value5, AllowDragDropCheck);
		bool value6 = spread.AllowDragFill;
		ExchangeCheck(load, ref value6, AllowDragFillCheck);
		bool value7 = spread.AllowUserFormulas;
		ExchangeCheck(load, ref value7, AllowUserFormulasCheck);
		bool value8 = spread.AutoClipboard;
		ExchangeCheck(load, ref value8, AutoClipboardCheck);
		bool value9 = spread.AsWorkbook().Features.PasteSkipInvisibleRange;
		ExchangeCheck(load, ref value9, AllowPasteSkipCheck);
		bool value10 = spread.AsWorkbook().Features.CopySkipInvisibleRange;
		ExchangeCheck(load, ref value10, AllowCopySkipCheck);
		// The clipboard header option is one value picked from four radio buttons with codes 0 to
		// 3; if none is checked, the saved code becomes 0.
		int b2 = (int)spread.ClipboardOptions;
		ExchangeFlags(load, ref b2, NoHeadersRadio, 0, CopyRowHeadersRadio, 1, CopyColumnHeadersRadio, 2, CopyAllHeadersRadio, 3);
		int b3 = (int)spread.TabStripPolicy;
		ExchangeFlags(load, ref b3, TabStripAlwaysRadio, 0, TabStripNeverRadio, 1, TabStripAsNeededRadio, 2);
		if (load)
		{
			// The ratio is held as a fraction but shown as a percentage: 0.5 shows as 50, and 50
			// saves back as 0.5. The tab-strip controls are hidden in Form_Load but are still
			// exchanged.
			TabStripRatioBox.Value = (decimal)(spread.TabStripRatio * 100.0);
		}
		else
		{
			changed |= !(spread.TabStripRatio == (double)(TabStripRatioBox.Value / 100m));
			changed |= !(spread.AllowDragDrop == value5);
			changed |= !(spread.AllowDragFill == value6);
			changed |= !(spread.AllowUserFormulas == value7);
			changed |= !(spread.AutoClipboard == value8);
			changed |= !(spread.AsWorkbook().Features.PasteSkipInvisibleRange == value9);
			changed |= !(spread.AsWorkbook().Features.CopySkipInvisibleRange == value10);
			changed |= !((int)spread.ClipboardOptions == b2);
			changed |= !((int)spread.TabStripPolicy == b3);
			spread.TabStripRatio = (double)(TabStripRatioBox.Value / 100m);
			spread.AllowDragDrop = value5;
			spread.AllowDragFill = value6;
			spread.AllowUserFormulas = value7;
			spread.AutoClipboard = value8;
			spread.AsWorkbook().Features.PasteSkipInvisibleRange = value9;
			spread.AsWorkbook().Features.CopySkipInvisibleRange = value10;
			spread.ClipboardOptions = (FarPoint.Win.Spread.ClipboardOptions)b2;
			spread.TabStripPolicy = (FarPoint.Win.Spread.TabStripPolicy)b3;
		}
		bool value11 = spread.ScrollBarMaxAlign;
		ExchangeCheck(load, ref value11, AlignAtLastRowCheck);
		bool value12 = spread.ScrollBarShowMax;
		ExchangeCheck(load, ref value12, ScrollBoxReflectsMaxCheck);
		int b4 = (int)spread.HorizontalScrollBarPolicy;
		// As Needed maps to code 0 here, so a group with no radio checked saves the same value as
		// As Needed.
		ExchangeFlags(load, ref b4, HorizontalScrollAlwaysRadio, 1, HorizontalScrollNeverRadio, 2, HorizontalScrollAsNeededRadio, 0);
		int b5 = (int)spread.VerticalScrollBarPolicy;
		ExchangeFlags(load, ref b5, VerticalScrollAlwaysRadio, 1, VerticalScrollNeverRadio, 2, VerticalScrollAsNeededRadio, 0);
		int b6 = (int)spread.ScrollBarTrackPolicy;
		// Track and tip policies combine bits: vertical is 1 and horizontal is 2, so both checked
		// gives 3 and neither gives 0.
		ExchangeFlags(load, ref b6, VerticalTrackCheck, 1, HorizontalTrackCheck, 2);
		int b7 = (int)spread.ScrollTipPolicy;
		ExchangeFlags(load, ref b7, VerticalScrollTipCheck, 1, HorizontalScrollTipCheck, 2);
		if (!load)
		{
			changed |= !(spread.ScrollBarMaxAlign == value11);
			changed |= !(spread.ScrollBarShowMax == value12);
			changed |= !((int)spread.HorizontalScrollBarPolicy == b4);
			changed |= !((int)spread.VerticalScrollBarPolicy == b5);
			changed |= !((int)spread.ScrollBarTrackPolicy == b6);
			changed |= !((int)spread.ScrollTipPolicy == b7);
			spread.ScrollBarMaxAlign = value11;
			spread.ScrollBarShowMax = value12;
			spread.HorizontalScrollBarPolicy = (FarPoint.Win.Spread.ScrollBarPolicy)b4;
			spread.VerticalScrollBarPolicy = (FarPoint.Win.Spread.ScrollBarPolicy)b5;
			spread.ScrollBarTrackPolicy = (FarPoint.Win.Spread.ScrollBarTrackPolicy)b6;
			spread.ScrollTipPolicy = (FarPoint.Win.Spread.ScrollTipPolicy)b7;
		}
		int b8 = (int)spread.ColumnSplitBoxAlignment;
		ExchangeFlags(load, ref b8, ColumnLeadingRadio, 0, ColumnTrailingRadio, 1);
		int b9 = (int)spread.ColumnSplitBoxPolicy;
		// Codes are not in visual order: Never is 1 and As Needed is 2.
		ExchangeFlags(load, ref b9, ColumnAlwaysRadio, 0, ColumnAsNeededRadio, 2, ColumnNeverRadio, 1);
		int b10 = (int)spread.RowSplitBoxAlignment;
		ExchangeFlags(load, ref b10, RowLeadingRadio, 0, RowTrailingRadio, 1);
		int b11 = (int)spread.RowSplitBoxPolicy;
		ExchangeFlags(load, ref b11, RowAlwaysRadio, 0, RowAsNeededRadio, 2, RowNeverRadio, 1);
		if (!load)
		{
			changed |= !((int)spread.ColumnSplitBoxAlignment == b8);
			changed |= !((int)spread.ColumnSplitBoxPolicy == b9);
			changed |= !((int)spread.RowSplitBoxAlignment == b10);
			changed |= !((int)spread.RowSplitBoxPolicy == b11);
			spread.ColumnSplitBoxAlignment = (FarPoint.Win.Spread.SplitBoxAlignment)b8;
			spread.ColumnSplitBoxPolicy = (FarPoint.Win.Spread.SplitBoxPolicy)b9;
			spread.RowSplitBoxAlignment = (FarPoint.Win.Spread.SplitBoxAlignment)b10;
			spread.RowSplitBoxPolicy = (FarPoint.Win.Spread.SplitBoxPolicy)b11;
		}
		bool value13 = spread.AllowCellOverflow;
		ExchangeCheck(load, ref value13, CellOverflowCheck);
		bool value14 = spread.CellNoteIndicatorVisible;
		ExchangeCheck(load, ref value14, NoteIndicatorCheck);
		bool value15 = spread.RetainSelectionBlock;
		ExchangeCheck(load, ref value15, RetainSelectionBlockCheck);
		int b12 = (int)spread.ButtonDrawMode;
		// Button draw mode is a bit set in which Always has code 0, so on load Always is checked
		// only when the value is 0, and on save it adds nothing. For example, Current Cell plus
		// Current Row saves 1|4 = 5, and loading 5 checks those two and clears Always.
		ExchangeFlags(load, ref b12, AlwaysButtonCheck, 0, CurrentCellCheck, 1, CurrentColumnCheck, 2, CurrentRowCheck, 4, AlwaysPrimaryButtonCheck, 8, AlwaysSecondaryButtonCheck, 16, AlwaysEditButtonCheck, 32);
		int b13 = (int)spread.SelectionBlockOptions;
		// Selectable items use bits 1, 2, 4 and 8; all four checked gives 15.
		ExchangeFlags(load, ref b13, SelectCellsCheck, 1, SelectRowsCheck, 2, SelectColumnsCheck, 4, SelectSheetCheck, 8);
		if (!load)
		{
			changed |= !(spread.AllowCellOverflow == value13);
			changed |= !(spread.CellNoteIndicatorVisible == value14);
			changed |= !(spread.RetainSelectionBlock == value15);
			changed |= !((int)spread.ButtonDrawMode == b12);
			changed |= !((int)spread.SelectionBlockOptions == b13);
			spread.AllowCellOverflow = value13;
			spread.CellNoteIndicatorVisible = value14;
			spread.RetainSelectionBlock = value15;
			spread.ButtonDrawMode = (FarPoint.Win.Spread.ButtonDrawModes)b12;
			spread.SelectionBlockOptions = (FarPoint.Win.Spread.SelectionBlockOptions)b13;
		}
		bool value16 = spread.TitleInfo.Visible;
		ExchangeCheck(load, ref value16, ShowTitleCheck);
		string b14 = spread.TitleInfo.Text;
		ExchangeText(load, ref b14, TitleTextBox);
		if (!load)
		{
			changed |= !(spread.TitleInfo.Visible == value16);
			changed |= spread.TitleInfo.Text != b14;
			spread.TitleInfo.Visible = value16;
			spread.TitleInfo.Text = b14;
		}
		// The subtitle belongs to the active sheet; with no active sheet, its controls are neither
		// filled nor saved.
		if (spread.ActiveSheet != null)
		{
			bool value17 = spread.ActiveSheet.TitleInfo.Visible;
			ExchangeCheck(load, ref value17, ShowSubtitleCheck);
			string b15 = spread.ActiveSheet.TitleInfo.Text;
			ExchangeText(load, ref b15, SubtitleTextBox);
			if (!load)
			{
				changed |= !(spread.ActiveSheet.TitleInfo.Visible == value17);
				changed |= spread.ActiveSheet.TitleInfo.Text != b15;
				spread.ActiveSheet.TitleInfo.Visible = value17;
				spread.ActiveSheet.TitleInfo.Text = b15;
			}
		}
		// Calculation settings come from the workbook set's calculation engine and are handled
		// inline, because loading them needs range setup on the number boxes.
		GrapeCity.Spreadsheet.CalculationEngine calculationEngine = spread.AsWorkbook().WorkbookSet.CalculationEngine;
		if (!load)
		{
			calculationEngine.MaximumIterations = (int)MaxIterationsBox.Value;
			calculationEngine.MaximumChange = (double)MaxChangeBox.Value;
			// Only A1 and R1C1 are offered, so any state other than A1 checked saves R1C1.
			if (ReferenceStyleA1Radio.Checked)
			{
				changed |= calculationEngine.ReferenceStyle != GrapeCity.Spreadsheet.ReferenceStyle.A1;
				calculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.A1;
			}
			else
			{
				changed |= !(calculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
				calculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
			}
			changed |= !(calculationEngine.Iterative == IterationCheck.Checked);
			changed |= !((int)calculationEngine.Calculation == (AutoCalculationCheck.Checked ? 1 : 0));
			calculationEngine.Iterative = IterationCheck.Checked;
			calculationEngine.Calculation = (AutoCalculationCheck.Checked ? GrapeCity.Spreadsheet.Calculation.Automatic : GrapeCity.Spreadsheet.Calculation.Manual);
		}
		else
		{
			// Limits are set before Value because NumericUpDown rejects a Value outside Minimum
			// and Maximum; the engine's iteration count must lie in 1 to 32767, or the assignment
			// throws.
			MaxIterationsBox.Minimum = 1m;
			MaxIterationsBox.Maximum = 32767m;
			MaxIterationsBox.Value = calculationEngine.MaximumIterations;
			MaxChangeBox.Minimum = 0m;
			MaxChangeBox.Maximum = decimal.MaxValue;
			// The largest double, or infinity, cannot be converted to decimal without an
			// OverflowException, so such a value is shown as decimal.MaxValue instead.
			if (calculationEngine.MaximumChange >= double.MaxValue)
			{
				MaxChangeBox.Value = decimal.MaxValue;
			}
			else
			{
				MaxChangeBox.Value = (decimal)calculationEngine.MaximumChange;
			}
			// Any reference style other than A1 is shown as R1C1.
			if (calculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1)
			{
				ReferenceStyleA1Radio.Checked = true;
			}
			else
			{
				ReferenceStyleR1C1Radio.Checked = true;
			}
			IterationCheck.Checked = calculationEngine.Iterative;
			// Any calculation mode other than Manual shows as checked.
			AutoCalculationCheck.Checked = (calculationEngine.Calculation != GrapeCity.Spreadsheet.Calculation.Manual);
		}
	}

	/// <summary>
	/// Works like ExchangeCheck but for text: load pushes the string into the box, and save
	/// replaces the string with the box's text.
	/// </summary>
	private void ExchangeText(bool load, ref string value, TextBox textBox)
	{
		if (load)
		{
			textBox.Text = value;
		}
		else
		{
			value = Convert.ToString(textBox.Text);
		}
	}

	/// <summary>
	/// Wired to the Paint event of each section heading label so it draws its separator rule.
	/// </summary>
	private void SeparatorLabel_Paint(object sender, PaintEventArgs e)
	{
		DrawSeparatorLine(sender, e);
	}

	/// <summary>
	/// Draws an etched rule from just past the label's text to its right edge: a dark line with a
	/// white line one pixel below. The text is measured including trailing spaces, and the rule
	/// starts 13 pixels after the text, halfway down its height. A width of 40.4 and a height of 13
	/// give x = 53 and y = 6, because Convert.ToInt32 rounds 6.5 to the even 6.
	/// </summary>
	public void DrawSeparatorLine(object sender, PaintEventArgs e)
	{
		Pen pen = new Pen(SystemColors.ControlDark);
		Pen pen2 = new Pen(Color.White);
		int x = 0;
		int num = 0;
		StringFormat stringFormat = new StringFormat();
		stringFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
		Control control = sender as Control;
		SizeF sizeF;
		// A sender that is not a Control gets an empty size, and nothing is drawn.
		if (control != null)
		{
			sizeF = e.Graphics.MeasureString(Convert.ToString(control.Text), control.Font, e.ClipRectangle.Width, stringFormat);
		}
		else
		{
			sizeF = System.Drawing.SizeF.Empty;
		}
		x = Convert.ToInt32(sizeF.Width + 13f);
		x = Convert.ToInt32(sizeF.Width + 13f);
		num = Convert.ToInt32(sizeF.Height / 2f);
		if (control != null)
		{
			e.Graphics.DrawLine(pen, x, num, control.Width, num);
			e.Graphics.DrawLine(pen2, x, num + 1, control.Width, num + 1);
		}
		pen.Dispose();
		pen2.Dispose();
	}

	/// <summary>
	/// Load writes the bool into the check box; save overwrites the bool from it.
	/// </summary>
	private void ExchangeCheck(bool load, ref bool value, CheckBox checkBox)
	{
		if (load)
		{
			checkBox.Checked = value;
		}
		else
		{
			value = checkBox.Checked;
		}
	}

	/// <summary>
	/// Pairs alternate a control and its int code, so an odd count reads past the end. On load, a
	/// radio button is checked when the value equals its code, a check box with code 0 when the
	/// value is 0, and any other check box when all bits of its code are set. On save, the value
	/// restarts at 0 and each checked control ORs in its code.
	/// </summary>
	private void ExchangeFlags(bool load, ref int value, params object[] pairs)
	{
		if (load)
		{
			for (int i = 0; i < pairs.Length; i += 2)
			{
				object obj = pairs[i];
				// Codes must be boxed ints; the unboxing cast throws for any other type.
				int num = (int)pairs[i + 1];
				if (obj is RadioButton)
				{
					((RadioButton)obj).Checked = (value == num);
					continue;
				}
				// Anything that is not a radio button is cast to CheckBox, so on load any other
				// control type throws here.
				CheckBox checkBox = (CheckBox)obj;
				if (num == 0)
				{
					checkBox.Checked = (value == 0);
				}
				else
				{
					checkBox.Checked = ((value & num) == num);
				}
			}
			return;
		}
		// Starts from zero so that bits from the old value do not survive for controls left
		// unchecked.
		value = 0;
		for (int i2 = 0; i2 <= pairs.Length - 1; i2 += 2)
		{
			CheckBox checkBox;
			RadioButton radioButton;
			if (pairs[i2] is CheckBox)
			{
				checkBox = (CheckBox)pairs[i2];
				if (!checkBox.Checked)
				{
					continue;
				}
			}
			else
			{
				// On save, a control that is neither a check box nor a radio button is skipped.
				radioButton = pairs[i2] as RadioButton;
				if (radioButton == null || !radioButton.Checked)
				{
					continue;
				}
			}
			value |= (int)pairs[i2 + 1];
		}
	}

	/// <summary>
	/// Hides the sheet-tab display controls, fills every control from the spread, then takes the
	/// owner's icon when the dialog has an owner.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		TabStripRatioLabel.Visible = false;
		TabStripAsNeededRadio.Visible = false;
		TabStripNeverRadio.Visible = false;
		TabStripAlwaysRadio.Visible = false;
		TabStripLabel.Visible = false;
		TabStripRatioBox.Visible = false;
		// The changed flag means nothing when loading, so it is discarded.
		ExchangeSettings(true, out var _);
		if (base.Owner != null)
		{
			base.Icon = base.Owner.Icon;
		}
	}

	private void ConfirmButton_Click(object sender, EventArgs e)
	{
		// Writes all settings back, then reports OK only if some compared setting differed; with
		// no difference, the dialog closes with Cancel even though the values were written.
		ExchangeSettings(false, out var flag);
		base.DialogResult = ((!flag) ? DialogResult.Cancel : DialogResult.OK);
	}

	private void CancelActionButton_Click(object sender, EventArgs e)
	{
		// Setting DialogResult on a modal form closes it, the same outcome the button's own
		// DialogResult gives.
		base.DialogResult = DialogResult.Cancel;
	}

	/// <summary>
	/// Always excludes every other button mode, so checking it clears the others. Clearing them
	/// fires ButtonModeCheck_CheckedChanged, which acts only when a box becomes checked, so the two
	/// handlers do not loop.
	/// </summary>
	private void AlwaysButtonCheck_CheckedChanged(object sender, EventArgs e)
	{
		if (AlwaysButtonCheck.Checked)
		{
			AlwaysPrimaryButtonCheck.Checked = false;
			AlwaysSecondaryButtonCheck.Checked = false;
			AlwaysEditButtonCheck.Checked = false;
			CurrentRowCheck.Checked = false;
			CurrentColumnCheck.Checked = false;
			CurrentCellCheck.Checked = false;
		}
	}

	/// <summary>
	/// Shared by the current cell, row and column boxes and the primary and secondary boxes:
	/// choosing any specific mode clears Always, because Always has code 0 and cannot combine with
	/// other bits.
	/// </summary>
	private void ButtonModeCheck_CheckedChanged(object sender, EventArgs e)
	{
		if (((CheckBox)sender).Checked)
		{
			AlwaysButtonCheck.Checked = false;
		}
	}

	/// <summary>
	/// Applies the same rule to the edit-button box, which is wired separately in
	/// InitializeAlwaysEditButton.
	/// </summary>
	private void AlwaysEditButtonCheck_CheckedChanged(object sender, EventArgs e)
	{
		if (((CheckBox)sender).Checked)
		{
			AlwaysButtonCheck.Checked = false;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the six designer tabs plus the OK and Cancel buttons; OK is the form's AcceptButton,
	/// Cancel is its CancelButton, and each section heading label hooks SeparatorLabel_Paint to
	/// draw its rule.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
		OptionsTabs = new TabControl();
		EditTab = new TabPage();
		MoveActiveOnFocusCheck = new CheckBox();
		ReplaceExistingTextCheck = new CheckBox();
		AlwaysInEditModeCheck = new CheckBox();
		EditOverflowCheck = new CheckBox();
		EditSettingsLabel = new Label();
		ScrollBarsTab = new TabPage();
		VerticalScrollPanel = new Panel();
		VerticalScrollAlwaysRadio = new RadioButton();
		VerticalScrollNeverRadio = new RadioButton();
		VerticalScrollAsNeededRadio = new RadioButton();
		VerticalScrollLabel = new Label();
		HorizontalScrollPanel = new Panel();
		HorizontalScrollAlwaysRadio = new RadioButton();
		HorizontalScrollNeverRadio = new RadioButton();
		HorizontalScrollAsNeededRadio = new RadioButton();
		HorizontalScrollLabel = new Label();
		HorizontalScrollTipCheck = new CheckBox();
		VerticalScrollTipCheck = new CheckBox();
		ScrollTipLabel = new Label();
		HorizontalTrackCheck = new CheckBox();
		VerticalTrackCheck = new CheckBox();
		ScrollTrackingLabel = new Label();
		ScrollBarSettingsLabel = new Label();
		ScrollBoxReflectsMaxCheck = new CheckBox();
		AlignAtLastRowCheck = new CheckBox();
		GeneralTab = new TabPage();
		AllowPasteSkipCheck = new CheckBox();
		AllowCopySkipCheck = new CheckBox();
		ClipOptionsPanel = new Panel();
		CopyRowHeadersRadio = new RadioButton();
		NoHeadersRadio = new RadioButton();
		CopyColumnHeadersRadio = new RadioButton();
		ClipOptionsLabel = new Label();
		CopyAllHeadersRadio = new RadioButton();
		TabStripRatioBox = new NumericUpDown();
		TabStripRatioLabel = new Label();
		TabStripAsNeededRadio = new RadioButton();
		TabStripNeverRadio = new RadioButton();
		TabStripAlwaysRadio = new RadioButton();
		TabStripLabel = new Label();
		GeneralSettingsLabel = new Label();
		AutoClipboardCheck = new CheckBox();
		AllowUserFormulasCheck = new CheckBox();
		AllowDragFillCheck = new CheckBox();
		AllowDragDropCheck = new CheckBox();
		SplitBoxTab = new TabPage();
		RowDisplayPanel = new Panel();
		RowDisplayLabel = new Label();
		RowAlwaysRadio = new RadioButton();
		RowNeverRadio = new RadioButton();
		RowAsNeededRadio = new RadioButton();
		RowAlignPanel = new Panel();
		RowTrailingRadio = new RadioButton();
		RowAlignLabel = new Label();
		RowLeadingRadio = new RadioButton();
		ColumnDisplayPanel = new Panel();
		ColumnDisplayLabel = new Label();
		ColumnAlwaysRadio = new RadioButton();
		ColumnNeverRadio = new RadioButton();
		ColumnAsNeededRadio = new RadioButton();
		ColumnAlignPanel = new Panel();
		ColumnAlignLabel = new Label();
		ColumnLeadingRadio = new RadioButton();
		ColumnTrailingRadio = new RadioButton();
		ViewTab = new TabPage();
		SelectableItemsGroup = new GroupBox();
		SelectSheetCheck = new CheckBox();
		SelectColumnsCheck = new CheckBox();
		SelectRowsCheck = new CheckBox();
		SelectCellsCheck = new CheckBox();
		AlwaysSecondaryButtonCheck = new CheckBox();
		AlwaysPrimaryButtonCheck = new CheckBox();
		CurrentRowCheck = new CheckBox();
		CurrentColumnCheck = new CheckBox();
		CurrentCellCheck = new CheckBox();
		AlwaysButtonCheck = new CheckBox();
		BlockModeLabel = new Label();
		CellButtonsLabel = new Label();
		RetainSelectionBlockCheck = new CheckBox();
		NoteIndicatorCheck = new CheckBox();
		CellOverflowCheck = new CheckBox();
		ViewSettingsLabel = new Label();
		CancelActionButton = new Button();
		ConfirmButton = new Button();
		CalculationTab = new TabPage();
		MaxIterationsBox = new NumericUpDown();
		MaxChangeBox = new NumericUpDown();
		ReferenceStyleR1C1Radio = new RadioButton();
		ReferenceStyleA1Radio = new RadioButton();
		ReferenceStyleLabel = new Label();
		MaxIterationsLabel = new Label();
		MaxChangeLabel = new Label();
		IterationCheck = new CheckBox();
		AutoCalculationCheck = new CheckBox();
		OptionsTabs.SuspendLayout();
		EditTab.SuspendLayout();
		ScrollBarsTab.SuspendLayout();
		VerticalScrollPanel.SuspendLayout();
		HorizontalScrollPanel.SuspendLayout();
		GeneralTab.SuspendLayout();
		ClipOptionsPanel.SuspendLayout();
		TabStripRatioBox.BeginInit();
		SplitBoxTab.SuspendLayout();
		RowDisplayPanel.SuspendLayout();
		RowAlignPanel.SuspendLayout();
		ColumnDisplayPanel.SuspendLayout();
		ColumnAlignPanel.SuspendLayout();
		ViewTab.SuspendLayout();
		SelectableItemsGroup.SuspendLayout();
		CalculationTab.SuspendLayout();
		MaxIterationsBox.BeginInit();
		MaxChangeBox.BeginInit();
		SuspendLayout();
		OptionsTabs.Controls.Add(EditTab);
		OptionsTabs.Controls.Add(ScrollBarsTab);
		OptionsTabs.Controls.Add(GeneralTab);
		OptionsTabs.Controls.Add(SplitBoxTab);
		OptionsTabs.Controls.Add(ViewTab);
		OptionsTabs.Controls.Add(CalculationTab);
		OptionsTabs.Location = new Point(7, 8);
		OptionsTabs.Name = "TabControl1";
		OptionsTabs.SelectedIndex = 0;
		OptionsTabs.Size = new Size(564, 356);
		OptionsTabs.TabIndex = 0;
		EditTab.BackColor = Color.WhiteSmoke;
        EditTab.Controls.Add(MoveActiveOnFocusCheck);
        EditTab.Controls.Add(ReplaceExistingTextCheck);
        EditTab.Controls.Add(AlwaysInEditModeCheck);
        EditTab.Controls.Add(EditOverflowCheck);
        EditTab.Controls.Add(EditSettingsLabel);
        EditTab.Location = new Point(4, 22);
        EditTab.Name = "spOpt_TabEdit";
        EditTab.Size = new Size(556, 330);
        EditTab.TabIndex = 0;
		EditTab.Text = "Edit";
		MoveActiveOnFocusCheck.ImeMode = ImeMode.NoControl;
		MoveActiveOnFocusCheck.Location = new Point(33, 131);
		MoveActiveOnFocusCheck.Name = "spOpt_Edit_MoveActiveOnFocus";
		MoveActiveOnFocusCheck.Size = new Size(362, 21);
		MoveActiveOnFocusCheck.TabIndex = 4;
		MoveActiveOnFocusCheck.Text = "On &Focus Set Cell to Pointer";
		ReplaceExistingTextCheck.ImeMode = ImeMode.NoControl;
		ReplaceExistingTextCheck.Location = new Point(33, 101);
		ReplaceExistingTextCheck.Name = "spOpt_Edit_EditModeReplace";
		ReplaceExistingTextCheck.Size = new Size(362, 22);
		ReplaceExistingTextCheck.TabIndex = 3;
		ReplaceExistingTextCheck.Text = "Editing &Replaces Existing Text";
		AlwaysInEditModeCheck.ImeMode = ImeMode.NoControl;
		AlwaysInEditModeCheck.Location = new Point(33, 72);
		AlwaysInEditModeCheck.Name = "spOpt_Edit_EditModePermanent";
		AlwaysInEditModeCheck.Size = new Size(362, 22);
		AlwaysInEditModeCheck.TabIndex = 2;
		AlwaysInEditModeCheck.Text = "Cells Always in &Edit Mode";
		EditOverflowCheck.ImeMode = ImeMode.NoControl;
		EditOverflowCheck.Location = new Point(33, 43);
		EditOverflowCheck.Name = "spOpt_Edit_AllowEditOverflow";
		EditOverflowCheck.Size = new Size(362, 21);
		EditOverflowCheck.TabIndex = 1;
		EditOverflowCheck.Text = "Editing Text Can &Overflow";
		EditSettingsLabel.ImeMode = ImeMode.NoControl;
		EditSettingsLabel.Location = new Point(15, 15);
		EditSettingsLabel.Name = "spOpt_EditSettings";
		EditSettingsLabel.Size = new Size(526, 22);
		EditSettingsLabel.TabIndex = 0;
		EditSettingsLabel.Text = "Settings";
		EditSettingsLabel.Paint += SeparatorLabel_Paint;
		ScrollBarsTab.BackColor = Color.WhiteSmoke;
        ScrollBarsTab.Controls.Add(VerticalScrollPanel);
        ScrollBarsTab.Controls.Add(HorizontalScrollPanel);
        ScrollBarsTab.Controls.Add(HorizontalScrollTipCheck);
        ScrollBarsTab.Controls.Add(VerticalScrollTipCheck);
        ScrollBarsTab.Controls.Add(ScrollTipLabel);
        ScrollBarsTab.Controls.Add(HorizontalTrackCheck);
        ScrollBarsTab.Controls.Add(VerticalTrackCheck);
        ScrollBarsTab.Controls.Add(ScrollTrackingLabel);
        ScrollBarsTab.Controls.Add(ScrollBarSettingsLabel);
        ScrollBarsTab.Controls.Add(ScrollBoxReflectsMaxCheck);
        ScrollBarsTab.Controls.Add(AlignAtLastRowCheck);
        ScrollBarsTab.Location = new Point(4, 22);
        ScrollBarsTab.Name = "spOpt_TabScrollBars";
        ScrollBarsTab.Size = new Size(556, 330);
        ScrollBarsTab.TabIndex = 1;
		ScrollBarsTab.Text = "Scroll Bars";
        VerticalScrollPanel.Controls.Add(VerticalScrollAlwaysRadio);
        VerticalScrollPanel.Controls.Add(VerticalScrollNeverRadio);
        VerticalScrollPanel.Controls.Add(VerticalScrollAsNeededRadio);
        VerticalScrollPanel.Controls.Add(VerticalScrollLabel);
        VerticalScrollPanel.Location = new Point(0, 149);
        VerticalScrollPanel.Name = "Panel3";
        VerticalScrollPanel.Size = new Size(548, 66);
        VerticalScrollPanel.TabIndex = 8;
		VerticalScrollAlwaysRadio.ImeMode = ImeMode.NoControl;
		VerticalScrollAlwaysRadio.Location = new Point(18, 37);
		VerticalScrollAlwaysRadio.Name = "spOpt_SB_VSB_Always";
		VerticalScrollAlwaysRadio.Size = new Size(145, 19);
		VerticalScrollAlwaysRadio.TabIndex = 10;
		VerticalScrollAlwaysRadio.Text = "Al&ways";
		VerticalScrollNeverRadio.ImeMode = ImeMode.NoControl;
		VerticalScrollNeverRadio.Location = new Point(187, 37);
		VerticalScrollNeverRadio.Name = "spOpt_SB_VSB_Never";
		VerticalScrollNeverRadio.Size = new Size(142, 19);
		VerticalScrollNeverRadio.TabIndex = 11;
		VerticalScrollNeverRadio.Text = "N&ever";
		VerticalScrollAsNeededRadio.ImeMode = ImeMode.NoControl;
		VerticalScrollAsNeededRadio.Location = new Point(346, 37);
		VerticalScrollAsNeededRadio.Name = "spOpt_SB_VSB_AsNeeded";
		VerticalScrollAsNeededRadio.Size = new Size(142, 19);
		VerticalScrollAsNeededRadio.TabIndex = 12;
		VerticalScrollAsNeededRadio.Text = "As Nee&ded";
		VerticalScrollLabel.ImeMode = ImeMode.NoControl;
		VerticalScrollLabel.Location = new Point(11, 7);
		VerticalScrollLabel.Name = "spOpt_SB_VertScrollBar";
		VerticalScrollLabel.Size = new Size(526, 21);
		VerticalScrollLabel.TabIndex = 9;
		VerticalScrollLabel.Text = "Vertical Scroll Bar Display";
		VerticalScrollLabel.Paint += SeparatorLabel_Paint;
        HorizontalScrollPanel.Controls.Add(HorizontalScrollAlwaysRadio);
        HorizontalScrollPanel.Controls.Add(HorizontalScrollNeverRadio);
        HorizontalScrollPanel.Controls.Add(HorizontalScrollAsNeededRadio);
        HorizontalScrollPanel.Controls.Add(HorizontalScrollLabel);
        HorizontalScrollPanel.Location = new Point(0, 76);
        HorizontalScrollPanel.Name = "Panel2";
        HorizontalScrollPanel.Size = new Size(548, 65);
        HorizontalScrollPanel.TabIndex = 3;
		HorizontalScrollAlwaysRadio.ImeMode = ImeMode.NoControl;
		HorizontalScrollAlwaysRadio.Location = new Point(21, 37);
		HorizontalScrollAlwaysRadio.Name = "spOpt_SB_HSB_Always";
		HorizontalScrollAlwaysRadio.Size = new Size(143, 19);
		HorizontalScrollAlwaysRadio.TabIndex = 5;
		HorizontalScrollAlwaysRadio.Text = "&Always";
		HorizontalScrollNeverRadio.ImeMode = ImeMode.NoControl;
		HorizontalScrollNeverRadio.Location = new Point(186, 37);
		HorizontalScrollNeverRadio.Name = "spOpt_SB_HSB_Never";
		HorizontalScrollNeverRadio.Size = new Size(141, 19);
		HorizontalScrollNeverRadio.TabIndex = 6;
		HorizontalScrollNeverRadio.Text = "&Never";
		HorizontalScrollAsNeededRadio.ImeMode = ImeMode.NoControl;
		HorizontalScrollAsNeededRadio.Location = new Point(351, 37);
		HorizontalScrollAsNeededRadio.Name = "spOpt_SB_HSB_AsNeeded";
		HorizontalScrollAsNeededRadio.Size = new Size(141, 19);
		HorizontalScrollAsNeededRadio.TabIndex = 7;
		HorizontalScrollAsNeededRadio.Text = "A&s Needed";
		HorizontalScrollLabel.ImeMode = ImeMode.NoControl;
		HorizontalScrollLabel.Location = new Point(11, 8);
		HorizontalScrollLabel.Name = "spOpt_SB_HorzScrollBar";
		HorizontalScrollLabel.Size = new Size(526, 21);
		HorizontalScrollLabel.TabIndex = 4;
		HorizontalScrollLabel.Text = "Horizontal Scroll Bar Display";
		HorizontalScrollLabel.Paint += SeparatorLabel_Paint;
		HorizontalScrollTipCheck.ImeMode = ImeMode.NoControl;
		HorizontalScrollTipCheck.Location = new Point(196, 304);
		HorizontalScrollTipCheck.Name = "spOpt_SB_ScrollTip_Horizontal";
		HorizontalScrollTipCheck.Size = new Size(143, 22);
		HorizontalScrollTipCheck.TabIndex = 18;
		HorizontalScrollTipCheck.Text = "Hori&zontal";
		VerticalScrollTipCheck.ImeMode = ImeMode.NoControl;
		VerticalScrollTipCheck.Location = new Point(33, 304);
		VerticalScrollTipCheck.Name = "spOpt_SB_ScrollTip_Vertical";
		VerticalScrollTipCheck.Size = new Size(142, 22);
		VerticalScrollTipCheck.TabIndex = 17;
		VerticalScrollTipCheck.Text = "Ve&rtical";
		ScrollTipLabel.ImeMode = ImeMode.NoControl;
		ScrollTipLabel.Location = new Point(11, 275);
		ScrollTipLabel.Name = "spOpt_SB_ScrollTip";
		ScrollTipLabel.Size = new Size(526, 21);
		ScrollTipLabel.TabIndex = 16;
		ScrollTipLabel.Text = "Scroll Tip Display";
		ScrollTipLabel.Paint += SeparatorLabel_Paint;
		HorizontalTrackCheck.ImeMode = ImeMode.NoControl;
		HorizontalTrackCheck.Location = new Point(196, 246);
		HorizontalTrackCheck.Name = "spOpt_SB_SBTrack_Horizontal";
		HorizontalTrackCheck.Size = new Size(143, 22);
		HorizontalTrackCheck.TabIndex = 15;
		HorizontalTrackCheck.Text = "&Horizontal";
		VerticalTrackCheck.ImeMode = ImeMode.NoControl;
		VerticalTrackCheck.Location = new Point(33, 246);
		VerticalTrackCheck.Name = "spOpt_SB_SBTrack_Vertical";
		VerticalTrackCheck.Size = new Size(142, 22);
		VerticalTrackCheck.TabIndex = 14;
		VerticalTrackCheck.Text = "&Vertical";
		ScrollTrackingLabel.ImeMode = ImeMode.NoControl;
		ScrollTrackingLabel.Location = new Point(11, 219);
		ScrollTrackingLabel.Name = "spOpt_SB_Tracking";
		ScrollTrackingLabel.Size = new Size(526, 21);
		ScrollTrackingLabel.TabIndex = 13;
		ScrollTrackingLabel.Text = "Scroll Box Tracking";
		ScrollTrackingLabel.Paint += SeparatorLabel_Paint;
		ScrollBarSettingsLabel.ImeMode = ImeMode.NoControl;
		ScrollBarSettingsLabel.Location = new Point(15, 15);
		ScrollBarSettingsLabel.Name = "spOpt_SB_Settings";
		ScrollBarSettingsLabel.Size = new Size(526, 22);
		ScrollBarSettingsLabel.TabIndex = 0;
		ScrollBarSettingsLabel.Text = "Settings";
		ScrollBarSettingsLabel.Paint += SeparatorLabel_Paint;
		ScrollBoxReflectsMaxCheck.ImeMode = ImeMode.NoControl;
		ScrollBoxReflectsMaxCheck.Location = new Point(279, 40);
		ScrollBoxReflectsMaxCheck.Name = "spOpt_SB_ScrollBarShowMax";
		ScrollBoxReflectsMaxCheck.Size = new Size(262, 22);
		ScrollBoxReflectsMaxCheck.TabIndex = 2;
		ScrollBoxReflectsMaxCheck.Text = "Scroll Box Reflects &Maximum Rows";
		AlignAtLastRowCheck.ImeMode = ImeMode.NoControl;
		AlignAtLastRowCheck.Location = new Point(26, 40);
		AlignAtLastRowCheck.Name = "spOpt_SB_ScrollBarMaxAlign";
		AlignAtLastRowCheck.Size = new Size(244, 22);
		AlignAtLastRowCheck.TabIndex = 1;
		AlignAtLastRowCheck.Text = "Align at &Last Row and Column";
		GeneralTab.BackColor = Color.WhiteSmoke;
        GeneralTab.Controls.Add(AllowPasteSkipCheck);
        GeneralTab.Controls.Add(AllowCopySkipCheck);
        GeneralTab.Controls.Add(ClipOptionsPanel);
        GeneralTab.Controls.Add(TabStripRatioBox);
        GeneralTab.Controls.Add(TabStripRatioLabel);
        GeneralTab.Controls.Add(TabStripAsNeededRadio);
        GeneralTab.Controls.Add(TabStripNeverRadio);
        GeneralTab.Controls.Add(TabStripAlwaysRadio);
        GeneralTab.Controls.Add(TabStripLabel);
        GeneralTab.Controls.Add(GeneralSettingsLabel);
        GeneralTab.Controls.Add(AutoClipboardCheck);
        GeneralTab.Controls.Add(AllowUserFormulasCheck);
        GeneralTab.Controls.Add(AllowDragFillCheck);
        GeneralTab.Controls.Add(AllowDragDropCheck);
        GeneralTab.Location = new Point(4, 22);
        GeneralTab.Name = "spOpt_TabGeneral";
        GeneralTab.Size = new Size(556, 330);
        GeneralTab.TabIndex = 3;
		GeneralTab.Text = "General";
		AllowPasteSkipCheck.ImeMode = ImeMode.NoControl;
		AllowPasteSkipCheck.Location = new Point(30, 97);
		AllowPasteSkipCheck.Name = "spOpt_Gen_PasteSkipInvisibleRange";
		AllowPasteSkipCheck.Size = new Size(251, 22);
		AllowPasteSkipCheck.TabIndex = 5;
		AllowPasteSkipCheck.Text = "Allow Paste &Skip Invisible Range";
		AllowCopySkipCheck.ImeMode = ImeMode.NoControl;
		AllowCopySkipCheck.Location = new Point(290, 97);
		AllowCopySkipCheck.Name = "spOpt_Gen_CopySkipInvisibleRange";
		AllowCopySkipCheck.Size = new Size(251, 22);
		AllowCopySkipCheck.TabIndex = 5;
		AllowCopySkipCheck.Text = "Allow Copy Ski&p Invisible Range";
        ClipOptionsPanel.Controls.Add(CopyRowHeadersRadio);
        ClipOptionsPanel.Controls.Add(NoHeadersRadio);
        ClipOptionsPanel.Controls.Add(CopyColumnHeadersRadio);
        ClipOptionsPanel.Controls.Add(ClipOptionsLabel);
        ClipOptionsPanel.Controls.Add(CopyAllHeadersRadio);
        ClipOptionsPanel.Location = new Point(0, 124);
        ClipOptionsPanel.Name = "Panel1";
        ClipOptionsPanel.Size = new Size(548, 98);
        ClipOptionsPanel.TabIndex = 5;
		CopyRowHeadersRadio.ImeMode = ImeMode.NoControl;
		CopyRowHeadersRadio.Location = new Point(33, 63);
		CopyRowHeadersRadio.Name = "spOpt_Gen_RowHeaders";
		CopyRowHeadersRadio.Size = new Size(251, 22);
		CopyRowHeadersRadio.TabIndex = 8;
		CopyRowHeadersRadio.Text = "Copy/Paste &Row Headers";
		NoHeadersRadio.ImeMode = ImeMode.NoControl;
		NoHeadersRadio.Location = new Point(33, 33);
		NoHeadersRadio.Name = "spOpt_Gen_NoHeaders";
		NoHeadersRadio.Size = new Size(251, 22);
		NoHeadersRadio.TabIndex = 6;
		NoHeadersRadio.Text = "&None";
		CopyColumnHeadersRadio.ImeMode = ImeMode.NoControl;
		CopyColumnHeadersRadio.Location = new Point(290, 33);
		CopyColumnHeadersRadio.Name = "spOpt_Gen_ColumnHeaders";
		CopyColumnHeadersRadio.Size = new Size(251, 22);
		CopyColumnHeadersRadio.TabIndex = 7;
		CopyColumnHeadersRadio.Text = "Copy/Paste &Column Headers";
		ClipOptionsLabel.ImeMode = ImeMode.NoControl;
		ClipOptionsLabel.Location = new Point(11, 10);
		ClipOptionsLabel.Name = "spOpt_Gen_ClipOptions";
		ClipOptionsLabel.Size = new Size(522, 22);
		ClipOptionsLabel.TabIndex = 6;
		ClipOptionsLabel.Text = "Clipboard Options for Headers";
		ClipOptionsLabel.Paint += SeparatorLabel_Paint;
		CopyAllHeadersRadio.ImeMode = ImeMode.NoControl;
		CopyAllHeadersRadio.Location = new Point(290, 63);
		CopyAllHeadersRadio.Name = "spOpt_Gen_AllHeaders";
		CopyAllHeadersRadio.Size = new Size(251, 22);
		CopyAllHeadersRadio.TabIndex = 9;
		CopyAllHeadersRadio.Text = "Copy/Paste &All Headers";
		TabStripRatioBox.Location = new Point(248, 297);
		TabStripRatioBox.Name = "spOpt_Gen_TabStripRatio";
		TabStripRatioBox.Size = new Size(65, 20);
		TabStripRatioBox.TabIndex = 16;
		TabStripRatioLabel.ImeMode = ImeMode.NoControl;
		TabStripRatioLabel.Location = new Point(29, 297);
		TabStripRatioLabel.Name = "spOpt_Gen_TabStripRatioLabel";
		TabStripRatioLabel.Size = new Size(197, 23);
		TabStripRatioLabel.TabIndex = 15;
		TabStripRatioLabel.Text = "Sheet Tab &Percentage";
		TabStripAsNeededRadio.ImeMode = ImeMode.NoControl;
		TabStripAsNeededRadio.Location = new Point(347, 252);
		TabStripAsNeededRadio.Name = "spOpt_Gen_TabStrip_AsNeeded";
		TabStripAsNeededRadio.Size = new Size(189, 31);
		TabStripAsNeededRadio.TabIndex = 14;
		TabStripAsNeededRadio.Text = "As N&eeded";
		TabStripNeverRadio.ImeMode = ImeMode.NoControl;
		TabStripNeverRadio.Location = new Point(201, 252);
		TabStripNeverRadio.Name = "spOpt_Gen_TabStrip_Never";
		TabStripNeverRadio.Size = new Size(127, 31);
		TabStripNeverRadio.TabIndex = 13;
		TabStripNeverRadio.Text = "Ne&ver";
		TabStripAlwaysRadio.ImeMode = ImeMode.NoControl;
		TabStripAlwaysRadio.Location = new Point(29, 252);
		TabStripAlwaysRadio.Name = "spOpt_Gen_TabStrip_Always";
		TabStripAlwaysRadio.Size = new Size(143, 31);
		TabStripAlwaysRadio.TabIndex = 12;
		TabStripAlwaysRadio.Text = "Al&ways";
		TabStripLabel.ImeMode = ImeMode.NoControl;
		TabStripLabel.Location = new Point(11, 229);
		TabStripLabel.Name = "spOpt_Gen_TabStrip";
		TabStripLabel.Size = new Size(522, 23);
		TabStripLabel.TabIndex = 11;
		TabStripLabel.Text = "Sheet Tab Display";
		TabStripLabel.Paint += SeparatorLabel_Paint;
		GeneralSettingsLabel.ImeMode = ImeMode.NoControl;
		GeneralSettingsLabel.Location = new Point(11, 10);
		GeneralSettingsLabel.Name = "spOpt_Gen_Settings";
		GeneralSettingsLabel.Size = new Size(522, 23);
		GeneralSettingsLabel.TabIndex = 0;
		GeneralSettingsLabel.Text = "Settings";
		GeneralSettingsLabel.Paint += SeparatorLabel_Paint;
		AutoClipboardCheck.ImeMode = ImeMode.NoControl;
		AutoClipboardCheck.Location = new Point(290, 65);
		AutoClipboardCheck.Name = "spOpt_Gen_AutoClipboard";
		AutoClipboardCheck.Size = new Size(251, 22);
		AutoClipboardCheck.TabIndex = 4;
		AutoClipboardCheck.Text = "&Handle Clipboard Keys (AutoClipboard)";
		AllowUserFormulasCheck.ImeMode = ImeMode.NoControl;
		AllowUserFormulasCheck.Location = new Point(290, 33);
		AllowUserFormulasCheck.Name = "spOpt_Gen_AllowUserFormulas";
		AllowUserFormulasCheck.Size = new Size(251, 22);
		AllowUserFormulasCheck.TabIndex = 2;
		AllowUserFormulasCheck.Text = "Allow &Users to Enter Formulas";
		AllowDragFillCheck.ImeMode = ImeMode.NoControl;
		AllowDragFillCheck.Location = new Point(30, 65);
		AllowDragFillCheck.Name = "spOpt_Gen_AllowDragFill";
		AllowDragFillCheck.Size = new Size(251, 22);
		AllowDragFillCheck.TabIndex = 3;
		AllowDragFillCheck.Text = "Allow Drag and &Fill";
		AllowDragDropCheck.ImeMode = ImeMode.NoControl;
		AllowDragDropCheck.Location = new Point(30, 33);
		AllowDragDropCheck.Name = "spOpt_Gen_AllowDragDrop";
		AllowDragDropCheck.Size = new Size(251, 22);
		AllowDragDropCheck.TabIndex = 1;
		AllowDragDropCheck.Text = "Allow &Drag and Drop";
		SplitBoxTab.BackColor = Color.WhiteSmoke;
        SplitBoxTab.Controls.Add(RowDisplayPanel);
        SplitBoxTab.Controls.Add(RowAlignPanel);
        SplitBoxTab.Controls.Add(ColumnDisplayPanel);
        SplitBoxTab.Controls.Add(ColumnAlignPanel);
        SplitBoxTab.Location = new Point(4, 22);
        SplitBoxTab.Name = "spOpt_TabSplitBox";
        SplitBoxTab.Size = new Size(556, 330);
        SplitBoxTab.TabIndex = 4;
		SplitBoxTab.Text = "Split Box";
        RowDisplayPanel.Controls.Add(RowDisplayLabel);
        RowDisplayPanel.Controls.Add(RowAlwaysRadio);
        RowDisplayPanel.Controls.Add(RowNeverRadio);
        RowDisplayPanel.Controls.Add(RowAsNeededRadio);
        RowDisplayPanel.Location = new Point(0, 246);
        RowDisplayPanel.Name = "Panel7";
        RowDisplayPanel.Size = new Size(548, 65);
        RowDisplayPanel.TabIndex = 13;
		RowDisplayLabel.ImeMode = ImeMode.NoControl;
		RowDisplayLabel.Location = new Point(5, 8);
		RowDisplayLabel.Name = "spOpt_SplitBox_RowDisplay";
		RowDisplayLabel.Size = new Size(523, 21);
		RowDisplayLabel.TabIndex = 14;
		RowDisplayLabel.Text = "Row Split Box Display";
		RowDisplayLabel.Paint += SeparatorLabel_Paint;
		RowAlwaysRadio.ImeMode = ImeMode.NoControl;
		RowAlwaysRadio.Location = new Point(21, 32);
		RowAlwaysRadio.Name = "spOpt_SplitBox_Row_Always";
		RowAlwaysRadio.Size = new Size(143, 22);
		RowAlwaysRadio.TabIndex = 15;
		RowAlwaysRadio.Text = "Al&ways";
		RowNeverRadio.ImeMode = ImeMode.NoControl;
		RowNeverRadio.Location = new Point(200, 32);
		RowNeverRadio.Name = "spOpt_SplitBox_Row_Never";
		RowNeverRadio.Size = new Size(144, 22);
		RowNeverRadio.TabIndex = 16;
		RowNeverRadio.Text = "Ne&ver";
		RowAsNeededRadio.ImeMode = ImeMode.NoControl;
		RowAsNeededRadio.Location = new Point(368, 32);
		RowAsNeededRadio.Name = "spOpt_SplitBox_Row_AsNeeded";
		RowAsNeededRadio.Size = new Size(168, 22);
		RowAsNeededRadio.TabIndex = 17;
		RowAsNeededRadio.Text = "As Nee&ded";
        RowAlignPanel.Controls.Add(RowTrailingRadio);
        RowAlignPanel.Controls.Add(RowAlignLabel);
        RowAlignPanel.Controls.Add(RowLeadingRadio);
        RowAlignPanel.Location = new Point(0, 166);
        RowAlignPanel.Name = "Panel6";
        RowAlignPanel.Size = new Size(548, 65);
        RowAlignPanel.TabIndex = 9;
		RowTrailingRadio.ImeMode = ImeMode.NoControl;
		RowTrailingRadio.Location = new Point(200, 32);
		RowTrailingRadio.Name = "spOpt_SplitBox_Row_Trailing";
		RowTrailingRadio.Size = new Size(144, 22);
		RowTrailingRadio.TabIndex = 12;
		RowTrailingRadio.Text = "T&railing";
		RowAlignLabel.ImeMode = ImeMode.NoControl;
		RowAlignLabel.Location = new Point(5, 8);
		RowAlignLabel.Name = "spOpt_SplitBox_RowAlign";
		RowAlignLabel.Size = new Size(523, 21);
		RowAlignLabel.TabIndex = 10;
		RowAlignLabel.Text = "Row Split Box Alignment";
		RowAlignLabel.Paint += SeparatorLabel_Paint;
		RowLeadingRadio.ImeMode = ImeMode.NoControl;
		RowLeadingRadio.Location = new Point(21, 32);
		RowLeadingRadio.Name = "spOpt_SplitBox_Row_Leading";
		RowLeadingRadio.Size = new Size(143, 22);
		RowLeadingRadio.TabIndex = 11;
		RowLeadingRadio.Text = "L&eading";
        ColumnDisplayPanel.Controls.Add(ColumnDisplayLabel);
        ColumnDisplayPanel.Controls.Add(ColumnAlwaysRadio);
        ColumnDisplayPanel.Controls.Add(ColumnNeverRadio);
        ColumnDisplayPanel.Controls.Add(ColumnAsNeededRadio);
        ColumnDisplayPanel.Location = new Point(0, 87);
        ColumnDisplayPanel.Name = "Panel5";
        ColumnDisplayPanel.Size = new Size(548, 64);
        ColumnDisplayPanel.TabIndex = 4;
		ColumnDisplayLabel.ImeMode = ImeMode.NoControl;
		ColumnDisplayLabel.Location = new Point(5, 9);
		ColumnDisplayLabel.Name = "spOpt_SplitBox_ColDisplay";
		ColumnDisplayLabel.Size = new Size(523, 21);
		ColumnDisplayLabel.TabIndex = 5;
		ColumnDisplayLabel.Text = "Column Split Box Display";
		ColumnDisplayLabel.Paint += SeparatorLabel_Paint;
		ColumnAlwaysRadio.ImeMode = ImeMode.NoControl;
		ColumnAlwaysRadio.Location = new Point(21, 31);
		ColumnAlwaysRadio.Name = "spOpt_SplitBox_Col_Always";
		ColumnAlwaysRadio.Size = new Size(143, 22);
		ColumnAlwaysRadio.TabIndex = 6;
		ColumnAlwaysRadio.Text = "&Always";
		ColumnNeverRadio.ImeMode = ImeMode.NoControl;
		ColumnNeverRadio.Location = new Point(200, 31);
		ColumnNeverRadio.Name = "spOpt_SplitBox_Col_Never";
		ColumnNeverRadio.Size = new Size(144, 22);
		ColumnNeverRadio.TabIndex = 7;
		ColumnNeverRadio.Text = "&Never";
		ColumnAsNeededRadio.ImeMode = ImeMode.NoControl;
		ColumnAsNeededRadio.Location = new Point(368, 32);
		ColumnAsNeededRadio.Name = "spOpt_SplitBox_Col_AsNeeded";
		ColumnAsNeededRadio.Size = new Size(168, 22);
		ColumnAsNeededRadio.TabIndex = 8;
		ColumnAsNeededRadio.Text = "A&s Needed";
        ColumnAlignPanel.Controls.Add(ColumnAlignLabel);
        ColumnAlignPanel.Controls.Add(ColumnLeadingRadio);
        ColumnAlignPanel.Controls.Add(ColumnTrailingRadio);
        ColumnAlignPanel.Location = new Point(0, 10);
        ColumnAlignPanel.Name = "Panel4";
        ColumnAlignPanel.Size = new Size(548, 66);
        ColumnAlignPanel.TabIndex = 0;
		ColumnAlignLabel.ImeMode = ImeMode.NoControl;
		ColumnAlignLabel.Location = new Point(5, 9);
		ColumnAlignLabel.Name = "spOpt_SplitBox_ColAlign";
		ColumnAlignLabel.Size = new Size(523, 21);
		ColumnAlignLabel.TabIndex = 1;
		ColumnAlignLabel.Text = "Column Split Box Alignment";
		ColumnAlignLabel.Paint += SeparatorLabel_Paint;
		ColumnLeadingRadio.ImeMode = ImeMode.NoControl;
		ColumnLeadingRadio.Location = new Point(21, 36);
		ColumnLeadingRadio.Name = "spOpt_SplitBox_Col_Leading";
		ColumnLeadingRadio.Size = new Size(143, 22);
		ColumnLeadingRadio.TabIndex = 2;
		ColumnLeadingRadio.Text = "&Leading";
		ColumnTrailingRadio.ImeMode = ImeMode.NoControl;
		ColumnTrailingRadio.Location = new Point(200, 36);
		ColumnTrailingRadio.Name = "spOpt_SplitBox_Col_Trailing";
		ColumnTrailingRadio.Size = new Size(144, 22);
		ColumnTrailingRadio.TabIndex = 3;
		ColumnTrailingRadio.Text = "&Trailing";
		ViewTab.BackColor = Color.WhiteSmoke;
        ViewTab.Controls.Add(SelectableItemsGroup);
        ViewTab.Controls.Add(AlwaysSecondaryButtonCheck);
        ViewTab.Controls.Add(AlwaysPrimaryButtonCheck);
        ViewTab.Controls.Add(CurrentRowCheck);
        ViewTab.Controls.Add(CurrentColumnCheck);
        ViewTab.Controls.Add(CurrentCellCheck);
        ViewTab.Controls.Add(AlwaysButtonCheck);
        ViewTab.Controls.Add(BlockModeLabel);
        ViewTab.Controls.Add(CellButtonsLabel);
        ViewTab.Controls.Add(RetainSelectionBlockCheck);
        ViewTab.Controls.Add(NoteIndicatorCheck);
        ViewTab.Controls.Add(CellOverflowCheck);
        ViewTab.Controls.Add(ViewSettingsLabel);
        ViewTab.Location = new Point(4, 22);
        ViewTab.Name = "spOpt_TabView";
        ViewTab.Size = new Size(556, 330);
        ViewTab.TabIndex = 2;
		ViewTab.Text = "View";
        SelectableItemsGroup.Controls.Add(SelectSheetCheck);
        SelectableItemsGroup.Controls.Add(SelectColumnsCheck);
        SelectableItemsGroup.Controls.Add(SelectRowsCheck);
        SelectableItemsGroup.Controls.Add(SelectCellsCheck);
        SelectableItemsGroup.Location = new Point(21, 255);
        SelectableItemsGroup.Name = "spOpt_View_GroupBox1";
        SelectableItemsGroup.Size = new Size(520, 63);
        SelectableItemsGroup.TabIndex = 12;
        SelectableItemsGroup.TabStop = false;
		SelectableItemsGroup.Text = "User Can Select";
		SelectSheetCheck.ImeMode = ImeMode.NoControl;
		SelectSheetCheck.Location = new Point(390, 26);
		SelectSheetCheck.Name = "spOpt_View_SelectBlockOptions_Sheet";
		SelectSheetCheck.Size = new Size(111, 21);
		SelectSheetCheck.TabIndex = 16;
		SelectSheetCheck.Text = "Shee&t";
		SelectColumnsCheck.ImeMode = ImeMode.NoControl;
		SelectColumnsCheck.Location = new Point(139, 26);
		SelectColumnsCheck.Name = "spOpt_View_SelectBlockOptions_Columns";
		SelectColumnsCheck.Size = new Size(110, 21);
		SelectColumnsCheck.TabIndex = 14;
		SelectColumnsCheck.Text = "Colu&mns";
		SelectRowsCheck.ImeMode = ImeMode.NoControl;
		SelectRowsCheck.Location = new Point(265, 26);
		SelectRowsCheck.Name = "spOpt_View_SelectBlockOptions_Rows";
		SelectRowsCheck.Size = new Size(110, 21);
		SelectRowsCheck.TabIndex = 15;
		SelectRowsCheck.Text = "Ro&ws";
		SelectCellsCheck.ImeMode = ImeMode.NoControl;
		SelectCellsCheck.Location = new Point(16, 26);
		SelectCellsCheck.Name = "spOpt_View_SelectBlockOptions_Cells";
		SelectCellsCheck.Size = new Size(110, 21);
		SelectCellsCheck.TabIndex = 13;
		SelectCellsCheck.Text = "Ce&lls";
		AlwaysSecondaryButtonCheck.ImeMode = ImeMode.NoControl;
		AlwaysSecondaryButtonCheck.Location = new Point(292, 181);
		AlwaysSecondaryButtonCheck.Name = "spOpt_View_ButtonDrawMode_AlwaysSecondary";
		AlwaysSecondaryButtonCheck.Size = new Size(239, 22);
		AlwaysSecondaryButtonCheck.TabIndex = 10;
		AlwaysSecondaryButtonCheck.Text = "Always &Secondary Button";
		AlwaysSecondaryButtonCheck.CheckedChanged += ButtonModeCheck_CheckedChanged;
		AlwaysPrimaryButtonCheck.ImeMode = ImeMode.NoControl;
		AlwaysPrimaryButtonCheck.Location = new Point(292, 153);
		AlwaysPrimaryButtonCheck.Name = "spOpt_View_ButtonDrawMode_AlwaysPrimary";
		AlwaysPrimaryButtonCheck.Size = new Size(239, 22);
		AlwaysPrimaryButtonCheck.TabIndex = 8;
		AlwaysPrimaryButtonCheck.Text = "Always &Primary Button";
		AlwaysPrimaryButtonCheck.CheckedChanged += ButtonModeCheck_CheckedChanged;
		CurrentRowCheck.ImeMode = ImeMode.NoControl;
		CurrentRowCheck.Location = new Point(292, 124);
		CurrentRowCheck.Name = "spOpt_View_ButtonDrawMode_CurrentRow";
		CurrentRowCheck.Size = new Size(239, 22);
		CurrentRowCheck.TabIndex = 6;
		CurrentRowCheck.Text = "Current &Row";
		CurrentRowCheck.CheckedChanged += ButtonModeCheck_CheckedChanged;
		CurrentColumnCheck.ImeMode = ImeMode.NoControl;
		CurrentColumnCheck.Location = new Point(33, 181);
		CurrentColumnCheck.Name = "spOpt_View_ButtonDrawMode_CurrentColumn";
		CurrentColumnCheck.Size = new Size(239, 22);
		CurrentColumnCheck.TabIndex = 9;
		CurrentColumnCheck.Text = "Current &Column";
		CurrentColumnCheck.CheckedChanged += ButtonModeCheck_CheckedChanged;
		CurrentCellCheck.ImeMode = ImeMode.NoControl;
		CurrentCellCheck.Location = new Point(33, 153);
		CurrentCellCheck.Name = "spOpt_View_ButtonDrawMode_CurrentCell";
		CurrentCellCheck.Size = new Size(239, 22);
		CurrentCellCheck.TabIndex = 7;
		CurrentCellCheck.Text = "Current C&ell";
		CurrentCellCheck.CheckedChanged += ButtonModeCheck_CheckedChanged;
		AlwaysButtonCheck.ImeMode = ImeMode.NoControl;
		AlwaysButtonCheck.Location = new Point(33, 124);
		AlwaysButtonCheck.Name = "spOpt_View_ButtonDrawMode_Always";
		AlwaysButtonCheck.Size = new Size(239, 22);
		AlwaysButtonCheck.TabIndex = 5;
		AlwaysButtonCheck.Text = "&Always";
		AlwaysButtonCheck.CheckedChanged += AlwaysButtonCheck_CheckedChanged;
		BlockModeLabel.ImeMode = ImeMode.NoControl;
		BlockModeLabel.Location = new Point(15, 235);
		BlockModeLabel.Name = "spOpt_View_BlockMode";
		BlockModeLabel.Size = new Size(526, 22);
		BlockModeLabel.TabIndex = 11;
		BlockModeLabel.Text = "Block Mode";
		BlockModeLabel.Paint += SeparatorLabel_Paint;
		CellButtonsLabel.ImeMode = ImeMode.NoControl;
		CellButtonsLabel.Location = new Point(15, 98);
		CellButtonsLabel.Name = "spOpt_View_CellButtons";
		CellButtonsLabel.Size = new Size(526, 22);
		CellButtonsLabel.TabIndex = 4;
		CellButtonsLabel.Text = "Cell Buttons Display";
		CellButtonsLabel.Paint += SeparatorLabel_Paint;
		RetainSelectionBlockCheck.ImeMode = ImeMode.NoControl;
		RetainSelectionBlockCheck.Location = new Point(292, 42);
		RetainSelectionBlockCheck.Name = "spOpt_View_RetainSelectionBlock";
		RetainSelectionBlockCheck.Size = new Size(234, 21);
		RetainSelectionBlockCheck.TabIndex = 2;
		RetainSelectionBlockCheck.Text = "Retain Selected &Block";
		NoteIndicatorCheck.ImeMode = ImeMode.NoControl;
		NoteIndicatorCheck.Location = new Point(29, 69);
		NoteIndicatorCheck.Name = "spOpt_View_CellNoteIndicatorVisible";
		NoteIndicatorCheck.Size = new Size(234, 22);
		NoteIndicatorCheck.TabIndex = 3;
		NoteIndicatorCheck.Text = "Display &Note Indicator";
		CellOverflowCheck.ImeMode = ImeMode.NoControl;
		CellOverflowCheck.Location = new Point(29, 42);
		CellOverflowCheck.Name = "spOpt_View_AllowCellOverflow";
		CellOverflowCheck.Size = new Size(234, 21);
		CellOverflowCheck.TabIndex = 1;
		CellOverflowCheck.Text = "Cell Contents Can &Overflow";
		ViewSettingsLabel.ImeMode = ImeMode.NoControl;
		ViewSettingsLabel.Location = new Point(15, 15);
		ViewSettingsLabel.Name = "spOpt_View_Settings";
		ViewSettingsLabel.Size = new Size(526, 22);
		ViewSettingsLabel.TabIndex = 0;
		ViewSettingsLabel.Text = "Settings";
		ViewSettingsLabel.Paint += SeparatorLabel_Paint;
		CancelActionButton.DialogResult = DialogResult.Cancel;
		CancelActionButton.ImeMode = ImeMode.NoControl;
		CancelActionButton.Location = new Point(491, 371);
		CancelActionButton.Name = "spOpt_Cancel";
		CancelActionButton.Size = new Size(80, 24);
		CancelActionButton.TabIndex = 2;
		CancelActionButton.Text = "Cancel";
		CancelActionButton.Click += CancelActionButton_Click;
		ConfirmButton.ImeMode = ImeMode.NoControl;
		ConfirmButton.Location = new Point(405, 371);
		ConfirmButton.Name = "spOpt_OK";
		ConfirmButton.Size = new Size(80, 24);
		ConfirmButton.TabIndex = 1;
		ConfirmButton.Text = "OK";
		ConfirmButton.Click += ConfirmButton_Click;
		CalculationTab.BackColor = Color.WhiteSmoke;
        CalculationTab.Controls.Add(MaxIterationsBox);
        CalculationTab.Controls.Add(MaxChangeBox);
        CalculationTab.Controls.Add(ReferenceStyleR1C1Radio);
        CalculationTab.Controls.Add(ReferenceStyleA1Radio);
        CalculationTab.Controls.Add(ReferenceStyleLabel);
        CalculationTab.Controls.Add(MaxIterationsLabel);
        CalculationTab.Controls.Add(MaxChangeLabel);
        CalculationTab.Controls.Add(IterationCheck);
        CalculationTab.Controls.Add(AutoCalculationCheck);
        CalculationTab.Location = new Point(4, 22);
        CalculationTab.Name = "sht_TabCalc";
        CalculationTab.Size = new Size(432, 287);
        CalculationTab.TabIndex = 4;
		CalculationTab.Text = "Calculation";
		CalculationTab.Visible = false;
		MaxIterationsBox.Location = new Point(212, 114);
		MaxIterationsBox.Name = "sht_cal_MaximumIterations";
		MaxIterationsBox.Size = new Size(134, 20);
		MaxIterationsBox.TabIndex = 5;
		MaxChangeBox.DecimalPlaces = 3;
		MaxChangeBox.Increment = new decimal(new int[4] { 1, 0, 0, 196608 });
		MaxChangeBox.Location = new Point(212, 83);
		MaxChangeBox.Name = "sht_cal_MaximumChange";
		MaxChangeBox.Size = new Size(134, 20);
		MaxChangeBox.TabIndex = 3;
		ReferenceStyleR1C1Radio.ImeMode = ImeMode.NoControl;
		ReferenceStyleR1C1Radio.Location = new Point(58, 204);
		ReferenceStyleR1C1Radio.Name = "sht_cal_RefStyle_R1C1";
		ReferenceStyleR1C1Radio.Size = new Size(138, 22);
		ReferenceStyleR1C1Radio.TabIndex = 8;
		ReferenceStyleR1C1Radio.Text = "R1C1";
		ReferenceStyleA1Radio.ImeMode = ImeMode.NoControl;
		ReferenceStyleA1Radio.Location = new Point(58, 174);
		ReferenceStyleA1Radio.Name = "sht_cal_RefStyle_A1";
		ReferenceStyleA1Radio.Size = new Size(134, 22);
		ReferenceStyleA1Radio.TabIndex = 7;
		ReferenceStyleA1Radio.Text = "A1";
		ReferenceStyleLabel.ImeMode = ImeMode.NoControl;
		ReferenceStyleLabel.Location = new Point(15, 144);
		ReferenceStyleLabel.Name = "sht_cal_RefStyle";
		ReferenceStyleLabel.Size = new Size(178, 22);
		ReferenceStyleLabel.TabIndex = 6;
		ReferenceStyleLabel.Text = "ReferenceStyle:";
		MaxIterationsLabel.ImeMode = ImeMode.NoControl;
		MaxIterationsLabel.Location = new Point(15, 114);
		MaxIterationsLabel.Name = "sht_cal_MaxIterations";
		MaxIterationsLabel.Size = new Size(190, 21);
		MaxIterationsLabel.TabIndex = 4;
		MaxIterationsLabel.Text = "MaximumIterations:";
		MaxChangeLabel.ImeMode = ImeMode.NoControl;
		MaxChangeLabel.Location = new Point(15, 83);
		MaxChangeLabel.Name = "sht_cal_MaxChange";
		MaxChangeLabel.Size = new Size(190, 22);
		MaxChangeLabel.TabIndex = 2;
		MaxChangeLabel.Text = "MaximumChange:";
		IterationCheck.ImeMode = ImeMode.NoControl;
		IterationCheck.Location = new Point(15, 45);
		IterationCheck.Name = "sht_cal_Iteration";
		IterationCheck.Size = new Size(255, 22);
		IterationCheck.TabIndex = 1;
		IterationCheck.Text = "Iteration";
		AutoCalculationCheck.ImeMode = ImeMode.NoControl;
		AutoCalculationCheck.Location = new Point(15, 15);
		AutoCalculationCheck.Name = "sht_cal_AutoCalc";
		AutoCalculationCheck.Size = new Size(255, 22);
		AutoCalculationCheck.TabIndex = 0;
		AutoCalculationCheck.Text = "AutoCalculation";
		AcceptButton = ConfirmButton;
		base.AutoScaleBaseSize = new Size(5, 13);
		base.CancelButton = CancelActionButton;
		base.ClientSize = new Size(579, 401);
		base.Controls.Add(ConfirmButton);
		base.Controls.Add(CancelActionButton);
		base.Controls.Add(OptionsTabs);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.KeyPreview = true;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "SpreadOptionsDialog";
		base.StartPosition = FormStartPosition.CenterScreen;
		Text = "Spread Settings";
		OptionsTabs.ResumeLayout(false);
		EditTab.ResumeLayout(false);
		ScrollBarsTab.ResumeLayout(false);
		VerticalScrollPanel.ResumeLayout(false);
		HorizontalScrollPanel.ResumeLayout(false);
		GeneralTab.ResumeLayout(false);
		ClipOptionsPanel.ResumeLayout(false);
		TabStripRatioBox.EndInit();
		SplitBoxTab.ResumeLayout(false);
		RowDisplayPanel.ResumeLayout(false);
		RowAlignPanel.ResumeLayout(false);
		ColumnDisplayPanel.ResumeLayout(false);
		ColumnAlignPanel.ResumeLayout(false);
		ViewTab.ResumeLayout(false);
		SelectableItemsGroup.ResumeLayout(false);
		CalculationTab.ResumeLayout(false);
		MaxIterationsBox.EndInit();
		MaxChangeBox.EndInit();
		ResumeLayout(false);
	}
}
