/*
 * A modal settings dialog for the HISTOGRAMSPARKLINE cell formula, with up to nine arguments at
 * indexes 0 to 8. When the form loads, InitializeSettings fills the controls in one of two ways.
 * If the active cell already holds a HISTOGRAMSPARKLINE formula, it parses and evaluates each
 * argument. Otherwise it proposes the current selection as the data range. Control changes are
 * recorded by the base class in ModifyFlags, one bit per argument index. GetParameter then
 * rebuilds the argument text: a modified slot is rebuilt from its control, and an untouched slot
 * reuses the text kept from the original formula. IsValidFormula checks the data range and the
 * scale before the formula is accepted.
 */
namespace GrapeCity.Spreadsheet.DataVisualization
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    /// <summary>
    /// Hidden from editor IntelliSense. The form supplies the HISTOGRAMSPARKLINE argument layout to
    /// the InputFormulaForm base, which assembles the final formula from FunctionName, MaxArgs and
    /// GetParameter.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HistogramSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Set only by the spread constructor. InitializeSettings and GetParameter dereference it,
        /// so the parameterless constructor is only good for designer use.
        /// </summary>
        private Workbook workbook;
        /// <summary>
        /// The workbook's normal-style font. It is the default label font shown in the dialog, and
        /// GetParameter leaves the font name out of argument 6 when the name still matches it.
        /// </summary>
        private GrapeCity.Spreadsheet.Font normalFont;
        /// <summary>
        /// The unparsed text of each argument of the existing formula, indexed 0 to 8. It stays
        /// null when the cell had no HISTOGRAMSPARKLINE formula, and then unmodified slots yield an
        /// empty string.
        /// </summary>
        private string[] parameters;
        private IContainer components;
        private CheckBox paintLabelCheckBox;
        private Label barColorLabel;
        private Label dataRangeLabel;
        private CheckBox continuousCheckBox;
        private FarPoint.Win.Spread.ModelessTextBox dataRangeTextBox;
        private TableLayoutPanel mainTable;
        private ComboBox fontSizeComboBox;
        private FarPoint.Win.Spread.QuickColor barColorPicker;
        private FarPoint.Win.Spread.QuickColor edgeColorPicker;
        private Label labelFontStyleLabel;
        private TextBox scaleTextBox;
        private Label scaleLabel;
        private Label edgeColorLabel;
        private NumericUpDownEx barWidthNumeric;
        private ComboBox fontNameComboBox;
        private ToggleButton boldButton;
        private ToggleButton italicButton;
        private Panel labelFontPanel;
        private Label barWidthLabel;
        private Panel labelStylePanel;
        private Panel linePanel;
        private Label labelStyleLabel;
        private FarPoint.Win.Spread.QuickColor labelColorPicker;

        protected override string FunctionName
        {
            get
            {
                return "HISTOGRAMSPARKLINE";
            }
        }

        public HistogramSparklineSettingForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Keeps the workbook and its normal font for later use by InitializeSettings and
        /// GetParameter.
        /// </summary>
        public HistogramSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread) : base(spread)
        {
            this.InitializeComponent();
            this.workbook = (Workbook) spread.AsWorkbook();
            this.normalFont = this.workbook.Styles.NormalStyle.Font;
        }

        /// <summary>
        /// Loads text, then control values, and attaches change handlers last. This way the values
        /// loaded from the formula are already in place before any change handler is attached.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            this.LoadLocalizedText();
            this.InitializeSettings();
            this.AttachValueChangedEvents();
            this.dataRangeTextBox.Focus();
        }

        /// <summary>
        /// Replaces the designer's default captions with localized strings looked up by key from
        /// this form's resources.
        /// </summary>
        private void LoadLocalizedText()
        {
            FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(HistogramSparklineSettingForm));
            this.Text = resources.GetString("this.Text");
            this.dataRangeLabel.Text = resources.GetString("lblDataRange");
            this.continuousCheckBox.Text = resources.GetString("lblContinuous");
            this.paintLabelCheckBox.Text = resources.GetString("lblPaintLabel");
            this.scaleLabel.Text = resources.GetString("lblScale");
            this.barWidthLabel.Text = resources.GetString("lblBarWidth");
            this.barColorLabel.Text = resources.GetString("lblBarColor");
            this.edgeColorLabel.Text = resources.GetString("lblEdgeColor");
            this.labelStyleLabel.Text = resources.GetString("lblLabelStyle");
            this.labelFontStyleLabel.Text = resources.GetString("lblLabelFontStyle");
        }

        /// <summary>
        /// Fills the controls from the active cell. First the color pickers get their defaults. An
        /// existing HISTOGRAMSPARKLINE formula in the cell then overrides them argument by
        /// argument. Finally the font, size and colors are applied to the controls.
        /// </summary>
        private void InitializeSettings()
        {
            Worksheet activeSheet = this.workbook.ActiveSheet;
            this.barColorPicker.AttachWorkbook(this.workbook);
            this.edgeColorPicker.AttachWorkbook(this.workbook);
            this.labelColorPicker.AttachWorkbook(this.workbook);
            // Sets up the base class's formula and sparkline checkbox state for this dialog.
            base.SetIsFormulaSparklineCheckBox(false, false, false);
            this.LoadFontFamilies();
            // Default colors used when the formula supplies none for bars, edges or labels.
            GrapeCity.Spreadsheet.Color barColor = GrapeCity.Spreadsheet.Color.FromArgb(-10773547);
            GrapeCity.Spreadsheet.Color edgeColor = GrapeCity.Spreadsheet.Color.FromArgb(-4144960);
            GrapeCity.Spreadsheet.Color labelColor = GrapeCity.Spreadsheet.Color.FromArgb(-16777216);
            GrapeCity.Drawing.TextFormat format = null;
            IEvaluationContext evaluationContext = activeSheet.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange activeCell = activeSheet.ActiveCell;
            if (activeCell != null)
            {
                int row;
                int column;
                activeSheet.View.GetActiveCell(out row, out column);
                // Argument evaluation happens relative to the active cell, so the context is
                // entered here. The finally block exits it even on the early return below.
                evaluationContext.EnterContext(activeSheet, row, column);
                try
                {
                    base.TargetCell = new GrapeCity.Spreadsheet.CellReference(activeCell.Row, activeCell.Column);
                    bool? hasFormula = activeCell.HasFormula;
                    bool a1 = base.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    string formula = a1 ? activeCell.Formula : activeCell.FormulaR1C1;
                    // Only a formula that starts with the function name is parsed. Any other
                    // formula, or an empty cell, falls to the else branch and gets the selection
                    // as the data range.
                    if (((hasFormula.HasValue && hasFormula.Value) && !string.IsNullOrEmpty(formula)) && formula.StartsWith("HISTOGRAMSPARKLINE"))
                    {
                        Expression expression = activeSheet.ParseFormula(formula, row, column, new bool?(a1));
                        // More than nine argument nodes does not fit the nine-slot layout, so
                        // loading stops and the controls keep their defaults.
                        if ((expression == null) || (expression.NodeCount == 0) || ((expression.NodeCount - 1) > 8))
                        {
                            return;
                        }
                        int nodeCount = expression.NodeCount;
                        this.parameters = new string[9];
                        // Walks the arguments from last to first. This way the explicit label
                        // color (index 7) is set before the text format (index 6) is read. The
                        // format's fill color only replaces the label color while that color is
                        // still the default.
                        for (int index = nodeCount - 1; index >= 0; index--)
                        {
                            // Each argument is handled on its own. An exception in one leaves that
                            // control at its default and moves on to the next index.
                            try
                            {
                                IValue value;
                                Expression node = expression.GetNode(index);
                                this.parameters[index] = activeSheet.UnparseFormula(node, row, column, new bool?(a1));
                                switch (index)
                                {
                                    case 0:
                                        this.dataRangeTextBox.Text = this.parameters[index] ?? "";
                                        break;

                                    case 1:
                                        activeSheet.Evaluate(row, column, node, out value, false);
                                        // An empty continuous argument counts as true, matching
                                        // the checkbox's designer default of checked.
                                        this.continuousCheckBox.Checked = (value.ValueType == GrapeCity.CalcEngine.ValueType.Empty) || ((IReadonlyPrimitiveValue) value).GetLogical(evaluationContext, true);
                                        break;

                                    case 2:
                                        activeSheet.Evaluate(row, column, node, out value, false);
                                        // An empty paint-label argument counts as false.
                                        this.paintLabelCheckBox.Checked = (value.ValueType != GrapeCity.CalcEngine.ValueType.Empty) && ((IReadonlyPrimitiveValue) value).GetLogical(evaluationContext, true);
                                        break;

                                    case 3:
                                        activeSheet.Evaluate(row, column, node, out value, false);
                                        if (value.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                                        {
                                            this.scaleTextBox.Text = ((IReadonlyPrimitiveValue) value).GetText(evaluationContext, true);
                                        }
                                        break;

                                    case 4:
                                        activeSheet.Evaluate(row, column, node, out value, false);
                                        if (value.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                                        {
                                            double number = ((IReadonlyPrimitiveValue) value).GetNumber(evaluationContext, true);
                                            // The bar width is stored as a fraction and accepted
                                            // only in (0, 1]. For example, 0.6 shows as 60 in the
                                            // numeric box; 0 or 1.5 leave it unchanged.
                                            if ((number > 0.0) && (number <= 1.0))
                                            {
                                                base.SetNumericUpDownValue(this.barWidthNumeric, number * 100.0);
                                            }
                                        }
                                        break;

                                    // Indexes 5, 7 and 8 are all colors: 5 is the bar color, 7 the
                                    // label color and 8 the edge color. A color that is not
                                    // defined keeps the matching default.
                                    case 5:
                                    case 7:
                                    case 8:
                                        {
                                            GrapeCity.Spreadsheet.Color color = base.ColorConvert(this.workbook, activeCell, node, evaluationContext);
                                            if (!color.IsNoDefinedColor())
                                            {
                                                if (index == 5)
                                                {
                                                    barColor = color;
                                                }
                                                else if (index == 8)
                                                {
                                                    edgeColor = color;
                                                }
                                                else
                                                {
                                                    labelColor = color;
                                                }
                                            }
                                            break;
                                        }

                                    case 6:
                                        activeSheet.Evaluate(row, column, node, out value, false);
                                        if (value.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                                        {
                                            // Parses the text-format argument. Its font settings
                                            // are applied after the loop, and its solid fill can
                                            // supply the label color.
                                            format = SparklineFunction.ParseTextFormat(evaluationContext, value);
                                            GrapeCity.Drawing.SolidColorBrush fill = format.Fill as GrapeCity.Drawing.SolidColorBrush;
                                            if (fill != null)
                                            {
                                                GrapeCity.Spreadsheet.Color argbColor = base.spread.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor(base.spread.AsWorkbook(), fill.Color);
                                                if (labelColor.Equals(GrapeCity.Spreadsheet.Color.FromArgb(-16777216)))
                                                {
                                                    labelColor = argbColor;
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // With no existing formula, the last selection becomes the data range. It
                        // is written as a relative (head and tail) or an all-absolute reference,
                        // depending on the text box setting.
                        this.dataRangeTextBox.Text = this.GetSelectionReference(activeSheet, this.dataRangeTextBox.FormulaAsRelative ? CellRelation.HeadAndTail : CellRelation.AllAbsolute);
                    }
                }
                finally
                {
                    evaluationContext.ExitContext();
                }
            }
            // The default label size is 9. GetParameter uses the same 9 to leave the size out of
            // argument 6.
            double fontSize = 9.0;
            string fontFamilyName = this.normalFont.Name;
            if (format != null)
            {
                if (!string.IsNullOrEmpty(format.FontName))
                {
                    fontFamilyName = format.FontName;
                }
                if (format.FontSize > 0.0)
                {
                    fontSize = format.FontSize;
                }
                this.boldButton.Checked = format.Bold;
                this.italicButton.Checked = format.Italic;
            }
            // Selects the matching list item when there is one. Setting Text afterwards still
            // shows names or sizes that are not in the list.
            int itemIndex = this.fontNameComboBox.Items.IndexOf(fontFamilyName);
            if (itemIndex > -1)
            {
                this.fontNameComboBox.SelectedIndex = itemIndex;
            }
            this.fontNameComboBox.Text = fontFamilyName;
            // Uses the current-culture conversion, so 9.0 gives "9", which matches the size list's
            // item text.
            string fontSizeText = fontSize.ToString();
            itemIndex = this.fontSizeComboBox.Items.IndexOf(fontSizeText);
            if (itemIndex > -1)
            {
                this.fontSizeComboBox.SelectedIndex = itemIndex;
            }
            this.fontSizeComboBox.Text = fontSizeText;
            this.barColorPicker.Color = barColor;
            this.edgeColorPicker.Color = edgeColor;
            this.labelColorPicker.Color = labelColor;
            // Matches the nine slots of parameters and the indexes 0 to 8 handled in GetParameter.
            base.MaxArgs = 9;
        }

        /// <summary>
        /// Builds a reference to the last selection range, or to the active cell when nothing is
        /// selected. The reference is written in the calculation engine's A1 or R1C1 style. A
        /// one-cell range is written as a single cell, for example B2 rather than B2:B2.
        /// </summary>
        private string GetSelectionReference(Worksheet sheet, CellRelation relation)
        {
            GrapeCity.Spreadsheet.Reference[] selections = sheet.View.GetSelections();
            bool flag = ((WorkbookBase) sheet.Workbook).WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
            RangeReference rangeReference;
            int count = selections.Length;
            if (count == 0)
            {
                IRange activeCell = sheet.ActiveCell;
                rangeReference = new RangeReference(activeCell.Row, activeCell.Column, activeCell.Row, activeCell.Column);
            }
            else
            {
                rangeReference = new RangeReference(selections[count - 1].Row, selections[count - 1].Column, selections[count - 1].Row2, selections[count - 1].Column2);
            }
            // Applies the requested relative or absolute form before unparsing.
            rangeReference.SwitchReferenceType(relation);
            if (rangeReference.IsOneCell())
            {
                if (!flag)
                {
                    return FormulaEngine.UnparseR1C1Reference(rangeReference.TopLeft);
                }
                return FormulaEngine.UnparseA1Reference(rangeReference.TopLeft);
            }
            if (!flag)
            {
                return FormulaEngine.UnparseR1C1Reference(rangeReference);
            }
            return FormulaEngine.UnparseA1Reference(rangeReference);
        }

        /// <summary>
        /// Replaces the font list with the installed system font family names and preselects the
        /// first. InitializeSettings then selects the real font.
        /// </summary>
        private void LoadFontFamilies()
        {
            this.fontNameComboBox.Items.Clear();
            foreach (System.Drawing.FontFamily family in System.Drawing.FontFamily.Families)
            {
                this.fontNameComboBox.Items.Add(family.Name);
            }
            this.fontNameComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Accepts the dialog at once when nothing was modified. Otherwise the data range must be
        /// non-empty and valid as a value array at the active cell. A modified scale must parse as
        /// a number. Each failure shows a warning and returns false.
        /// </summary>
        public override bool IsValidFormula()
        {
            if (base.ModifyFlags == 0)
            {
                return true;
            }
            string text = this.dataRangeTextBox.Text.Trim();
            bool flag = !string.IsNullOrEmpty(text);
            if (flag)
            {
                IWorksheet worksheet = base.spread.AsWorkbook().ActiveSheet;
                IRange activeCell = worksheet.ActiveCell;
                flag = base.IsValidValueArrayFormula(text, activeCell.Row, activeCell.Column);
            }
            if (!flag)
            {
                MessageBox.Show(this, base.ResourceManager.GetString("InvalidRange"), base.SpreadResource.GetString("RalraNo.FarpointSpread"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.dataRangeTextBox.Focus();
                return false;
            }
            double num;
            // Bit 3 (value 8) of ModifyFlags is the scale argument, index 3.
            if (((base.ModifyFlags & 8) != 0) && !double.TryParse(this.scaleTextBox.Text, out num))
            {
                MessageBox.Show(this, base.SpreadResource.GetString("OnlyNumbersWarning"), base.SpreadResource.GetString("RalraNo.FarpointSpread"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hooks the base class's focus handlers on the data range text box. Outside compact mode
        /// it activates range picking with the box's text, with any '=' removed from its ends.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.dataRangeTextBox.Enter += new EventHandler(base.ModelessTextBox_Enter);
            this.dataRangeTextBox.Leave += new EventHandler(base.ModelessTextBox_Leave);
            if ((base.spread != null) && !base.CompactMode)
            {
                this.OnActivatingTextBoxEnter(this.dataRangeTextBox.Text.Trim(new char[] { '=' }));
            }
        }

        /// <summary>
        /// Removes the handlers added in OnShown. Removal with new delegate instances works because
        /// delegates compare by target and method.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.dataRangeTextBox.Enter -= new EventHandler(base.ModelessTextBox_Enter);
            this.dataRangeTextBox.Leave -= new EventHandler(base.ModelessTextBox_Leave);
        }

        /// <summary>
        /// Registers every editable control for change tracking. The four font controls share Tag
        /// 6, the label-style argument that GetParameter builds from all of them. The label and
        /// edge pickers get 7 and 8, their argument indexes.
        /// </summary>
        private void AttachValueChangedEvents()
        {
            base.AttachValueChangedEvent(new Control[] { this.dataRangeTextBox, this.continuousCheckBox, this.paintLabelCheckBox, this.scaleTextBox, this.barWidthNumeric, this.barColorPicker, this.fontNameComboBox, this.fontSizeComboBox, this.boldButton, this.italicButton, this.labelColorPicker, this.edgeColorPicker });
            this.fontNameComboBox.Tag = 6;
            this.fontSizeComboBox.Tag = 6;
            this.boldButton.Tag = 6;
            this.italicButton.Tag = 6;
            this.labelColorPicker.Tag = 7;
            this.edgeColorPicker.Tag = 8;
        }

        /// <summary>
        /// Returns the text for one argument. A slot whose ModifyFlags bit (1 &lt;&lt; index) is
        /// clear reuses the original text. A set bit rebuilds it from the control. The result is
        /// false when the text is empty, which lets the base class treat the argument as omitted.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = (this.parameters == null) ? "" : this.parameters[index];
            if ((base.ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0:
                        param = base.GetRangeAsText(this.dataRangeTextBox);
                        break;

                    case 1:
                        param = base.GetParamTextByCheckState(this.continuousCheckBox.CheckState);
                        break;

                    case 2:
                        param = base.GetParamTextByCheckState(this.paintLabelCheckBox.CheckState);
                        break;

                    case 3:
                        param = this.scaleTextBox.Text;
                        break;

                    case 4:
                    {
                        double num;
                        // Converts the percentage back to a fraction written with the invariant
                        // culture. For example, 60 gives "0.6". Zero gives an empty string, so the
                        // argument is left out.
                        if (((this.barWidthNumeric.Value > decimal.Zero) && (this.barWidthNumeric.Value <= 100M)))
                        {
                            num = ((double) this.barWidthNumeric.Value) / 100.0;
                        }
                        else
                        {
                            num = 0.0;
                        }
                        param = (num == 0.0) ? "" : num.ToString(CultureInfo.InvariantCulture);
                        break;
                    }
                    case 5:
                        param = base.ColorConvertBack(this.workbook, this.barColorPicker.Color);
                        break;

                    case 6:
                    {
                        // Builds a quoted, space-separated font description that holds only the
                        // settings that differ from the defaults. For example, Times New Roman at
                        // size 12 in bold gives "Times-New-Roman 12 Bold". The normal font at size
                        // 9 without styles gives "", which is still non-empty as text.
                        StringBuilder builder = new StringBuilder();
                        if (this.fontNameComboBox.Text.Trim() != this.normalFont.Name)
                        {
                            string str = (this.fontNameComboBox.SelectedIndex != -1) ? ((string) this.fontNameComboBox.SelectedItem) : this.fontNameComboBox.Text.Trim();
                            // Spaces inside the font name become hyphens, because spaces separate
                            // the parts of the description.
                            builder.Append(str.Replace(' ', '-'));
                        }
                        string text = this.fontSizeComboBox.Text;
                        if (string.IsNullOrEmpty(text) && (this.fontSizeComboBox.SelectedIndex != -1))
                        {
                            text = this.fontSizeComboBox.SelectedItem.ToString();
                        }
                        double num2;
                        if (double.TryParse(text, out num2) && ((num2 > 0.0) && (num2 != 9.0)))
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append(' ');
                            }
                            builder.Append(num2.ToString(CultureInfo.InvariantCulture));
                        }
                        if (this.boldButton.Checked)
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append(' ');
                            }
                            builder.Append("Bold");
                        }
                        if (this.italicButton.Checked)
                        {
                            if (builder.Length > 0)
                            {
                                builder.Append(' ');
                            }
                            builder.Append("Italic");
                        }
                        param = string.Format("\"{0}\"", builder.ToString());
                        break;
                    }
                    case 7:
                        param = base.ColorConvertBack(this.workbook, this.labelColorPicker.Color);
                        break;

                    case 8:
                        param = base.ColorConvertBack(this.workbook, this.edgeColorPicker.Color);
                        break;
                }
            }
            return !string.IsNullOrEmpty(param);
        }

        /// <summary>
        /// Standard WinForms disposal of the designer component container before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Designer layout: a docked 4-column, 6-row table. The rows hold the data range, then the
        /// two checkboxes, then scale and bar width, then bar and edge colors, then a "Label style"
        /// heading with a separator line, then the font panel and label color. The bar width starts
        /// at 100 through the decimal bits constructor, where bits[0] = 100.
        /// </summary>
        private void InitializeComponent()
        {
            this.paintLabelCheckBox = new CheckBox();
            this.barColorLabel = new Label();
            this.dataRangeLabel = new Label();
            this.continuousCheckBox = new CheckBox();
            this.mainTable = new TableLayoutPanel();
            this.labelColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
            this.labelFontStyleLabel = new Label();
            this.barColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
            this.edgeColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
            this.scaleTextBox = new TextBox();
            this.dataRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.scaleLabel = new Label();
            this.edgeColorLabel = new Label();
            this.barWidthNumeric = new NumericUpDownEx();
            this.labelFontPanel = new Panel();
            this.fontNameComboBox = new ComboBox();
            this.fontSizeComboBox = new ComboBox();
            this.boldButton = new ToggleButton();
            this.italicButton = new ToggleButton();
            this.barWidthLabel = new Label();
            this.labelStylePanel = new Panel();
            this.labelStyleLabel = new Label();
            this.linePanel = new Panel();
            this.mainTable.SuspendLayout();
            ((ISupportInitialize) this.barWidthNumeric).BeginInit();
            this.labelFontPanel.SuspendLayout();
            this.labelStylePanel.SuspendLayout();
            base.SuspendLayout();

            this.paintLabelCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.paintLabelCheckBox.AutoSize = true;
            this.mainTable.SetColumnSpan(this.paintLabelCheckBox, 2);
            this.paintLabelCheckBox.Location = new Point(0xe3, 0x20);
            this.paintLabelCheckBox.Margin = new Padding(6, 0, 0, 0);
            this.paintLabelCheckBox.Name = "chkPaintLabel";
            this.paintLabelCheckBox.Size = new Size(0x4b, 0x1d);
            this.paintLabelCheckBox.TabIndex = 6;
            this.paintLabelCheckBox.Text = "&Paint label";
            this.paintLabelCheckBox.UseVisualStyleBackColor = true;

            this.barColorLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.barColorLabel.AutoSize = true;
            this.barColorLabel.Location = new Point(3, 90);
            this.barColorLabel.Name = "lblBarColor";
            this.barColorLabel.Size = new Size(0x34, 0x1d);
            this.barColorLabel.TabIndex = 11;
            this.barColorLabel.Text = "Bar &color:";
            this.barColorLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.dataRangeLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.dataRangeLabel.AutoSize = true;
            this.dataRangeLabel.Location = new Point(3, 0);
            this.dataRangeLabel.Name = "lblDataRange";
            this.dataRangeLabel.Size = new Size(0x3f, 0x20);
            this.dataRangeLabel.TabIndex = 1;
            this.dataRangeLabel.Text = "&Data range:";
            this.dataRangeLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.continuousCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.continuousCheckBox.AutoSize = true;
            this.continuousCheckBox.Checked = true;
            this.mainTable.SetColumnSpan(this.continuousCheckBox, 2);
            this.continuousCheckBox.Location = new Point(6, 0x20);
            this.continuousCheckBox.Margin = new Padding(6, 0, 0, 0);
            this.continuousCheckBox.Name = "chkContinuous";
            this.continuousCheckBox.Size = new Size(0x4f, 0x1d);
            this.continuousCheckBox.TabIndex = 4;
            this.continuousCheckBox.Text = "Continu&ous";
            this.continuousCheckBox.UseVisualStyleBackColor = true;

            this.mainTable.ColumnCount = 4;
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.mainTable.Controls.Add(this.labelColorPicker, 3, 5);
            this.mainTable.Controls.Add(this.labelFontStyleLabel, 0, 5);
            this.mainTable.Controls.Add(this.barColorPicker, 1, 3);
            this.mainTable.Controls.Add(this.edgeColorPicker, 3, 3);
            this.mainTable.Controls.Add(this.barColorLabel, 0, 3);
            this.mainTable.Controls.Add(this.scaleTextBox, 1, 2);
            this.mainTable.Controls.Add(this.dataRangeTextBox, 1, 0);
            this.mainTable.Controls.Add(this.dataRangeLabel, 0, 0);
            this.mainTable.Controls.Add(this.scaleLabel, 0, 2);
            this.mainTable.Controls.Add(this.edgeColorLabel, 2, 3);
            this.mainTable.Controls.Add(this.barWidthNumeric, 3, 2);
            this.mainTable.Controls.Add(this.labelFontPanel, 1, 5);
            this.mainTable.Controls.Add(this.barWidthLabel, 2, 2);
            this.mainTable.Controls.Add(this.labelStylePanel, 0, 4);
            this.mainTable.Controls.Add(this.continuousCheckBox, 0, 1);
            this.mainTable.Controls.Add(this.paintLabelCheckBox, 2, 1);
            this.mainTable.Dock = DockStyle.Top;
            this.mainTable.Location = new Point(6, 3);
            this.mainTable.Margin = new Padding(0);
            this.mainTable.Name = "tblMain";
            this.mainTable.RowCount = 6;
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 32f));
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 26.06882f));
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 26.06882f));
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 26.06882f));
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 21.79353f));
            this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 38f));
            this.mainTable.Size = new Size(0x1b1, 0xc1);
            this.mainTable.TabIndex = 0;

            this.labelColorPicker.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ((FarPoint.Win.Spread.DropDownControl) this.labelColorPicker).AnchorSize = new Size(0x79, 0x15);
            this.labelColorPicker.BackColor = System.Drawing.Color.White;
            ((FarPoint.Win.Spread.DropDownControl) this.labelColorPicker).DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Bottom;
            this.labelColorPicker.Location = new Point(0x135, 0x98);
            this.labelColorPicker.Name = "cboLabelColor";
            this.labelColorPicker.Size = new Size(0x79, 0x15);
            this.labelColorPicker.TabIndex = 0x11;

            this.labelFontStyleLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.labelFontStyleLabel.AutoSize = true;
            this.labelFontStyleLabel.Location = new Point(3, 0x8f);
            this.labelFontStyleLabel.Margin = new Padding(3, 0, 0, 0);
            this.labelFontStyleLabel.Name = "lblLabelFontStyle";
            this.labelFontStyleLabel.Size = new Size(0x51, 40);
            this.labelFontStyleLabel.TabIndex = 15;
            this.labelFontStyleLabel.Text = "Label &font style:";
            this.labelFontStyleLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.barColorPicker.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ((FarPoint.Win.Spread.DropDownControl) this.barColorPicker).AnchorSize = new Size(0x77, 0x15);
            this.barColorPicker.BackColor = System.Drawing.Color.White;
            ((FarPoint.Win.Spread.DropDownControl) this.barColorPicker).DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Bottom;
            this.barColorPicker.Location = new Point(0x63, 0x5e);
            this.barColorPicker.Name = "cboBarColor";
            this.barColorPicker.Size = new Size(0x77, 0x15);
            this.barColorPicker.TabIndex = 12;

            this.edgeColorPicker.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            ((FarPoint.Win.Spread.DropDownControl) this.edgeColorPicker).AnchorSize = new Size(0x79, 0x15);
            this.edgeColorPicker.BackColor = System.Drawing.Color.White;
            ((FarPoint.Win.Spread.DropDownControl) this.edgeColorPicker).DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Bottom;
            this.edgeColorPicker.Location = new Point(0x135, 0x5e);
            this.edgeColorPicker.Name = "cboEdgeColor";
            this.edgeColorPicker.Size = new Size(0x79, 0x15);
            this.edgeColorPicker.TabIndex = 14;

            this.scaleTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.scaleTextBox.Location = new Point(0x63, 0x41);
            this.scaleTextBox.Name = "numScale";
            this.scaleTextBox.Size = new Size(0x77, 0x14);
            this.scaleTextBox.TabIndex = 8;

            this.dataRangeTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.dataRangeTextBox.AutoExcludeSheetName = true;
            this.dataRangeTextBox.DisableText = "";
            this.dataRangeTextBox.FormulaAsRelative = true;
            this.dataRangeTextBox.IsCompact = false;
            this.dataRangeTextBox.LastText = "";
            this.dataRangeTextBox.Location = new Point(0x63, 3);
            this.dataRangeTextBox.Name = "txtDataRange";
            this.dataRangeTextBox.Size = new Size(0x77, 0x1a);
            this.dataRangeTextBox.TabIndex = 2;

            this.scaleLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.scaleLabel.AutoSize = true;
            this.scaleLabel.Location = new Point(3, 0x3d);
            this.scaleLabel.Name = "lblScale";
            this.scaleLabel.Size = new Size(0x25, 0x1d);
            this.scaleLabel.TabIndex = 7;
            this.scaleLabel.Text = "&Scale:";
            this.scaleLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.edgeColorLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.edgeColorLabel.AutoSize = true;
            this.edgeColorLabel.Location = new Point(0xe0, 90);
            this.edgeColorLabel.Name = "lblEdgeColor";
            this.edgeColorLabel.Size = new Size(0x3d, 0x1d);
            this.edgeColorLabel.TabIndex = 13;
            this.edgeColorLabel.Text = "&Edge color:";
            this.edgeColorLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.barWidthNumeric.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.barWidthNumeric.Location = new Point(0x135, 0x41);
            NumericUpDown updown = this.barWidthNumeric;
            int[] bits = new int[4];
            bits[0] = 100;
            updown.Value = new decimal(bits);
            this.barWidthNumeric.Name = "numBarWidth";
            this.barWidthNumeric.Size = new Size(0x79, 20);
            this.barWidthNumeric.TabIndex = 10;

            this.mainTable.SetColumnSpan(this.labelFontPanel, 2);
            this.labelFontPanel.Controls.Add(this.fontNameComboBox);
            this.labelFontPanel.Controls.Add(this.fontSizeComboBox);
            this.labelFontPanel.Controls.Add(this.boldButton);
            this.labelFontPanel.Controls.Add(this.italicButton);
            this.labelFontPanel.Dock = DockStyle.Fill;
            this.labelFontPanel.Location = new Point(0x63, 0x8f);
            this.labelFontPanel.Margin = new Padding(3, 0, 0, 0);
            this.labelFontPanel.Name = "pnlLabelFont";
            this.labelFontPanel.Size = new Size(0xcf, 40);
            this.labelFontPanel.TabIndex = 0x10;

            this.fontNameComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.fontNameComboBox.FormattingEnabled = true;
            this.fontNameComboBox.Items.AddRange(new object[] { "Stacked", "Spread", "Jitter", "Poles", "StackedDots", "Stripe" });
            this.fontNameComboBox.Location = new Point(0, 8);
            this.fontNameComboBox.Margin = new Padding(0);
            this.fontNameComboBox.Name = "cboFontName";
            this.fontNameComboBox.Size = new Size(0x67, 0x15);
            this.fontNameComboBox.TabIndex = 1;

            this.fontSizeComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.fontSizeComboBox.FormattingEnabled = true;
            this.fontSizeComboBox.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
            this.fontSizeComboBox.Location = new Point(0x6d, 8);
            this.fontSizeComboBox.Name = "cboFontSize";
            this.fontSizeComboBox.Size = new Size(40, 0x15);
            this.fontSizeComboBox.TabIndex = 2;
            this.fontSizeComboBox.Text = "8";

            this.boldButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.boldButton.Checked = false;
            this.boldButton.FlatStyle = FlatStyle.Flat;
            this.boldButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.boldButton.Location = new Point(0x98, 6);
            this.boldButton.Margin = new Padding(0);
            this.boldButton.Name = "btnBold";
            this.boldButton.Size = new Size(0x19, 0x19);
            this.boldButton.TabIndex = 3;
            this.boldButton.Text = "&B";
            this.boldButton.UseVisualStyleBackColor = true;

            this.italicButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.italicButton.Checked = false;
            this.italicButton.FlatStyle = FlatStyle.Flat;
            this.italicButton.Font = new System.Drawing.Font("Times New Roman", 10f, FontStyle.Italic, GraphicsUnit.Point, 0);
            this.italicButton.Location = new Point(0xb3, 6);
            this.italicButton.Margin = new Padding(0);
            this.italicButton.Name = "btnItatic";
            this.italicButton.Size = new Size(0x19, 0x19);
            this.italicButton.TabIndex = 4;
            this.italicButton.Text = "&I";
            this.italicButton.UseVisualStyleBackColor = true;

            this.barWidthLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.barWidthLabel.AutoSize = true;
            this.barWidthLabel.Location = new Point(0xe0, 0x3d);
            this.barWidthLabel.Name = "lblBarWidth";
            this.barWidthLabel.Size = new Size(0x36, 0x1d);
            this.barWidthLabel.TabIndex = 9;
            this.barWidthLabel.Text = "Bar &width:";
            this.barWidthLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.mainTable.SetColumnSpan(this.labelStylePanel, 4);
            this.labelStylePanel.Controls.Add(this.labelStyleLabel);
            this.labelStylePanel.Controls.Add(this.linePanel);
            this.labelStylePanel.Dock = DockStyle.Fill;
            this.labelStylePanel.Location = new Point(3, 0x7a);
            this.labelStylePanel.Name = "pnlLabelStyle";
            this.labelStylePanel.Size = new Size(0x1ab, 0x12);
            this.labelStylePanel.TabIndex = 0x16;

            this.labelStyleLabel.Anchor = AnchorStyles.Left;
            this.labelStyleLabel.AutoSize = true;
            this.labelStyleLabel.Location = new Point(0, 3);
            this.labelStyleLabel.Name = "lblLabelStyle";
            this.labelStyleLabel.Size = new Size(0x39, 13);
            this.labelStyleLabel.TabIndex = 0;
            this.labelStyleLabel.Text = "Label style";
            this.labelStyleLabel.TextAlign = ContentAlignment.MiddleLeft;

            this.linePanel.BackColor = SystemColors.ButtonShadow;
            this.linePanel.Enabled = false;
            this.linePanel.Location = new Point(0x38, 13);
            this.linePanel.Name = "pnlLine";
            this.linePanel.Size = new Size(0x16d, 1);
            this.linePanel.TabIndex = 0;

            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(0x1bd, 240);
            base.Controls.Add(this.mainTable);
            base.Name = "HistogramSparklineSettingForm";
            base.Padding = new Padding(6, 3, 6, 6);
            this.Text = "Histogram Sparkline Setting";
            base.Load += new EventHandler(this.OnFormLoad);
            base.Controls.SetChildIndex(this.mainTable, 0);
            this.mainTable.ResumeLayout(false);
            this.mainTable.PerformLayout();
            ((ISupportInitialize) this.barWidthNumeric).EndInit();
            this.labelFontPanel.ResumeLayout(false);
            this.labelStylePanel.ResumeLayout(false);
            this.labelStylePanel.PerformLayout();
            base.ResumeLayout(false);
        }

        #endregion
    }
}
