/*
 * Provides a dialog for creating or editing a STACKEDSPARKLINE formula whose 14 arguments map to
 * the inputs laid out in a four-column table. On load, any formula in the active cell is parsed,
 * and each argument either fills its control as text or is evaluated to set a check box, combo box
 * or spin box. The argument texts are kept in _initialTexts. Value-changed handlers are attached
 * only after that fill. GetParameter then supplies each argument by index: the control's value
 * where its ModifyFlags bit is set, otherwise the original text, while IsValidFormula checks the
 * range boxes.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using FarPoint;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Controls;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.UI;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class StackedSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Concrete workbook taken from the spread in the constructor; used for the active sheet,
        /// the color picker setup and color conversion in both directions.
        /// </summary>
        private GrapeCity.Spreadsheet.Workbook _workbook;
        /// <summary>
        /// Unparsed argument texts of the existing formula, indexed by argument position (0 =
        /// points … 13 = minimum). It stays null when the cell has no usable formula, and slots
        /// past the formula's node count stay null.
        /// </summary>
        private string[] _initialTexts;
        private IContainer components;
        private TableLayoutPanel _tableMain;
        private Label _lblYellow;
        private Label _lblPoints;
        private Label _lblLabelRange;
        private Label _lblMaximum;
        private Label _lblTargetRed;
        private Label _lblTargetGreen;
        private Label _lblTargetBlue;
        private Label _lblColor;
        private Label _lblHighlightPosition;
        private Label _lblTextOrientation;
        private Label _lblTextSize;
        private CheckBox _chkVertical;
        private TextBox _txtHighlightPosition;
        private TextBox _txtTargetYellow;
        private TextBox _txtTargetBlue;
        private TextBox _txtTargetGreen;
        private TextBox _txtTargetRed;
        private TextBox _txtMaximum;
        private ColorPicker _cboColor;
        private ModelessTextBox _txtPoints;
        private ModelessTextBox _txtLabelRange;
        private ModelessTextBox _txtColorRange;
        private ComboBox _cboTextOrientation;
        private NumericUpDown _numTextSize;
        private Label _lblColorRange;
        private Panel _panel2;
        private Label _lblPixel;
        private Label _lblMinimum2;
        private TextBox _txtMinimum;

        protected override string FunctionName
        {
            get { return "STACKEDSPARKLINE"; }
        }

        /// <summary>
        /// The cast throws if AsWorkbook returns anything other than
        /// GrapeCity.Spreadsheet.Workbook, so every later use of _workbook can rely on the concrete
        /// type.
        /// </summary>
        public StackedSparklineSettingForm(RalraNo spread) : base(spread)
        {
            _workbook = (GrapeCity.Spreadsheet.Workbook)spread.AsWorkbook();
        }

        /// <summary>
        /// InitializeComponent must come first because InitializeResource writes into the controls
        /// it creates; the table holding all inputs becomes the form's main control.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            InitializeComponent();
            InitializeResource();
            return _tableMain;
        }

        /// <summary>
        /// The controls are filled from the existing formula before AttachValueChangedEvent runs,
        /// so none of those initial assignments reach the value-changed handlers.
        /// </summary>
        private void StackedSparklineSettingForm_Load(object sender, EventArgs e)
        {
            ProcessSetFormulaCase();
            AttachValueChangedEvent();
            _txtPoints.Focus();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // In non-compact UI, activate _txtPoints
            if (this.spread != null && !this.CompactMode)
            {
                // Passes the points text with leading and trailing '=' removed, e.g. "=A1:C1"
                // becomes "A1:C1".
                this.OnActivatingTextBoxEnter(_txtPoints.Text.Trim('='));
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CompactMode")
            {
                // Switching compact mode moves focus back to whichever range box is currently
                // active.
                this.ActiveTextBox.Focus();
            }
            base.OnPropertyChanged(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, ActiveControl))
            {
                Keys keyCode = keyData & Keys.KeyCode;
                switch (keyCode)
                {
                    // Only when NeedProcessKey accepts the key; O matches the &O mnemonic in the
                    // "C&olor:" label, which cannot move focus into the picker's drop-down by
                    // itself.
                    case Keys.O: // _cboColor
                        _cboColor.ShowDropDown();
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }


        /// <summary>
        /// Replaces the designer's English texts with localized ones. The orientation items are
        /// cleared and re-added in the order Horizontal, Vertical, which the index-based mapping in
        /// ProcessSetFormulaCase and GetParameter depends on.
        /// </summary>
        private void InitializeResource()
        {
            MultilingualResourcesManager resManager = new MultilingualResourcesManager(typeof(StackedSparklineSettingForm));

            this.Text = resManager.GetString("this.text");
            _lblPoints.Text = resManager.GetString("lblPoints");
            _lblColorRange.Text = resManager.GetString("lblColorRange");
            _lblLabelRange.Text = resManager.GetString("lblLabelRange");
            _lblMinimum2.Text = resManager.GetString("lblMinimum");
            _lblMaximum.Text = resManager.GetString("lblMaximum");
            _lblTargetRed.Text = resManager.GetString("lblTargetRed");
            _lblTargetGreen.Text = resManager.GetString("lblTargetGreen");
            _lblTargetBlue.Text = resManager.GetString("lblTargetBlue");
            _lblYellow.Text = resManager.GetString("lblTargetYellow");
            _lblColor.Text = resManager.GetString("lblColor");
            _lblHighlightPosition.Text = resManager.GetString("lblHighlightPosition");
            _lblTextOrientation.Text = resManager.GetString("lblTextOrientation");
            _lblTextSize.Text = resManager.GetString("lblTextSize");
            _chkVertical.Text = resManager.GetString("chkVertical");

            _cboTextOrientation.Items.Clear();
            _cboTextOrientation.Items.AddRange(new object[] {
                resManager.GetString("Horizontal.Text"),
                resManager.GetString("Vertical.Text")});
        }

        /// <summary>
        /// Sets the defaults first: the color picker, the sparkline check boxes, Horizontal
        /// orientation and a fixed default fill color. It then overwrites them from the active
        /// cell's formula. The evaluation context is entered for the active cell and left in the
        /// finally block, so it is exited even on the early returns. Those returns also skip the
        /// two assignments at the end of the method.
        /// </summary>
        private void ProcessSetFormulaCase()
        {
            GrapeCity.Spreadsheet.Worksheet sheet = _workbook.ActiveSheet;

            // Initializes all controls.
            // Processing at this timming, because attached events are separable.
            ScatterSparklineSettingForm.InitializeColorPicker(_cboColor, _workbook);
            this.SetIsFormulaSparklineCheckBox(false, false, false);
            _cboTextOrientation.SelectedIndex = 0;

            GrapeCity.Spreadsheet.Color fillColor = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF646464));
            IEvaluationContext context = sheet.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange activeCell = sheet.ActiveCell;
            if (activeCell != null)
            {
                int activeRow;
                int activeColumn;
                sheet.View.GetActiveCell(out activeRow, out activeColumn);

                context.EnterContext(sheet, activeRow, activeColumn);
                try
                {
                    this.TargetCell = new GrapeCity.Spreadsheet.CellReference(activeRow, activeColumn);
                    bool? hasFormula = activeCell.HasFormula;
                    // Chooses between the A1 text (Formula) and the R1C1 text (FormulaR1C1) of the
                    // cell by the sheet's reference style; the same flag is passed to ParseFormula
                    // and UnparseFormula so parsing and unparsing agree.
                    bool isR1C1 = (spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1);
                    string formula = isR1C1 ? activeCell.Formula : activeCell.FormulaR1C1;
                    if (hasFormula != null && (bool)hasFormula && !string.IsNullOrEmpty(formula))
                    {
                        // It has formula
                        Expression expr = sheet.ParseFormula(formula, activeRow, activeColumn, isR1C1, false);
                        bool isAvailable = (expr != null);
                        int nodeCount = 0;
                        if (isAvailable)
                        {
                            nodeCount = expr.NodeCount;
                            // A node count of 0, or one above 14, ends the method, so
                            // _initialTexts is never allocated larger than the 14 slots indexed
                            // below.
                            if (nodeCount == 0 || nodeCount /* parameter count*/ - 1 /* formula name */ > 13)
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }

                        // Fourteen slots, one per argument, so GetParameter can index any of 0–13
                        // even when the formula supplied fewer arguments.
                        _initialTexts = new string[14];
                        for (int index = nodeCount - 1; index >= 0; index--)
                        {
                            // Each argument is handled in its own try block, so a node that fails
                            // to unparse or evaluate leaves only its own control at the default.
                            try
                            {
                                Expression node = expr.GetNode(index) as Expression;
                                _initialTexts[index] = sheet.UnparseFormula(node, activeRow, activeColumn, isR1C1);

                                switch (index)
                                {
                                    case 0: // Points
                                    case 1: // ColorRange
                                    case 2: // LabelRange
                                        if (index == 0)
                                            _txtPoints.Text = _initialTexts[index] ?? string.Empty;
                                        else if (index == 1)
                                            _txtColorRange.Text = _initialTexts[index] ?? string.Empty;
                                        else
                                            _txtLabelRange.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 3: // Maximum
                                        _txtMaximum.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 4: // TargetRed
                                        _txtTargetRed.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 5: // TargetGreen
                                        _txtTargetGreen.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 6: // TargetBlue
                                        _txtTargetBlue.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 7: // TargetYellow
                                        _txtTargetYellow.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 8: // Color
                                        // The color argument goes through ColorConvert rather than
                                        // a text box; an undefined result keeps the default fill
                                        // color, which is applied to the picker after the loop.
                                        GrapeCity.Spreadsheet.Color optColor = this.ColorConvert(_workbook, activeCell, node, context);
                                        if (!optColor.IsNoDefinedColor())
                                        {
                                            fillColor = optColor;
                                        }
                                        break;
                                    case 9: // HighLightPosition
                                        _txtHighlightPosition.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                    case 10: // Vertical
                                        IValue verticalValue;
                                        // Vertical is evaluated rather than shown as text; an
                                        // empty value leaves the box unchecked, otherwise the
                                        // value's logical form decides.
                                        sheet.Evaluate(activeRow, activeColumn, expr.GetNode(index), out verticalValue, true);
                                        _chkVertical.Checked = (verticalValue.ValueType != GrapeCity.CalcEngine.ValueType.Empty) ? ((IReadonlyPrimitiveValue)verticalValue).GetLogical(context, false) : false;
                                        break;
                                    case 11: // TextOrientation
                                        IValue textOrientationValue;
                                        double firstOrDefaultNumber;
                                        sheet.Evaluate(activeRow, activeColumn, expr.GetNode(index), out textOrientationValue, true);
                                        if (textOrientationValue.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                                        {
                                            firstOrDefaultNumber = ((IReadonlyPrimitiveValue)textOrientationValue).GetNumber(context, false);
                                            // The number is truncated to an index, e.g. 1.7 → 1
                                            // selects Vertical; negative values or values of 2 and
                                            // above leave the Horizontal default.
                                            int orientaionIndex = (int)firstOrDefaultNumber;
                                            if (orientaionIndex > -1 && orientaionIndex < _cboTextOrientation.Items.Count)
                                            {
                                                _cboTextOrientation.SelectedIndex = orientaionIndex;
                                            }
                                        }
                                        break;
                                    case 12: // TextSize
                                        IValue textSizeValue;
                                        sheet.Evaluate(activeRow, activeColumn, expr.GetNode(index), out textSizeValue, true);
                                        if (textSizeValue.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                                        {
                                            // An empty result leaves the spin box unchanged;
                                            // otherwise SetNumericUpDownValue receives the
                                            // evaluated number.
                                            this.SetNumericUpDownValue(_numTextSize, ((IReadonlyPrimitiveValue)textSizeValue).GetNumber(context, false));
                                        }
                                        break;
                                    case 13: // Minimum
                                        _txtMinimum.Text = _initialTexts[index] ?? string.Empty;
                                        break;
                                }
                            }
                            catch
                            { }
                        }
                    }
                }
                finally
                {
                    context.ExitContext();
                }
            }
            _cboColor.Color = fillColor;
            // Set only on the path that reaches this line; it allows all 14 arguments.
            this.MaxArgs = 14;
        }

        /// <summary>
        /// The points range is always validated. The color and label ranges are checked only when
        /// non-empty, and only if every earlier check passed. target follows the last box checked,
        /// so on failure focus lands on the box that failed; for example, a bad label range with an
        /// empty color range focuses _txtLabelRange.
        /// </summary>
        public override bool IsValidFormula()
        {
            FarPoint.Win.Spread.ModelessTextBox target = _txtPoints;
            string text = _txtPoints.Text.Trim();
            IWorksheet sheet = (this.spread.AsWorkbook()).ActiveSheet;
            IRange activeCell = sheet.ActiveCell;
            int row = activeCell.Row;
            int column = activeCell.Column;
            bool flag = this.IsValidValueArrayFormula(text, row, column);
            if (flag)
            {
                text = _txtColorRange.Text.Trim();
                if (!string.IsNullOrEmpty(text))
                {
                    flag = this.IsValidValueArrayFormula(text, row, column);
                    target = _txtColorRange;
                }
                if (flag)
                {
                    text = _txtLabelRange.Text.Trim();
                    if (!string.IsNullOrEmpty(text))
                    {
                        flag = this.IsValidValueArrayFormula(text, row, column);
                        target = _txtLabelRange;
                    }
                }
            }
            if (!flag)
            {
                MessageBox.Show(this, this.ResourceManager.GetString("InvalidRange"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                target.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts from the original argument text, or "" when no formula was parsed, and replaces
        /// it with the control's value only when bit index of ModifyFlags is set. For example,
        /// index 3 (Maximum) uses mask 8. It returns false when the resulting text is null or
        /// empty, including unedited slots beyond the original formula's arguments.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = _initialTexts == null ? "" : _initialTexts[index];
            if ((this.ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0: // Points
                        param = this.GetRangeAsText(_txtPoints);
                        break;
                    case 1: // ColorRange
                        param = this.GetRangeAsText(_txtColorRange);
                        break;
                    case 2: // LabelRange
                        param = this.GetRangeAsText(_txtLabelRange);
                        break;
                    case 3: // Maximum
                        param = _txtMaximum.Text.Trim();
                        break;
                    case 4: // TargetRed
                        param = _txtTargetRed.Text.Trim();
                        break;
                    case 5: // TargetGreen
                        param = _txtTargetGreen.Text.Trim();
                        break;
                    case 6: // TargetBlue
                        param = _txtTargetBlue.Text.Trim();
                        break;
                    case 7: // TargetYellow
                        param = _txtTargetYellow.Text.Trim();
                        break;
                    case 8: // Color
                        // ColorConvertBack turns the picker's color into argument text, the
                        // reverse of the ColorConvert call used when loading.
                        param = this.ColorConvertBack(_workbook, _cboColor.Color);
                        break;
                    case 9: // HighLightPosition
                        param = _txtHighlightPosition.Text.Trim();
                        break;
                    case 10: // Vertical
                        param = this.GetParamTextByCheckState(_chkVertical.CheckState);
                        break;
                    case 11: // TextOrientation
                        // Index 1 is Vertical, so this relies on the item order set in
                        // InitializeResource; any other selection, including none, writes "0".
                        param = (_cboTextOrientation.SelectedIndex == 1) ? "1" : "0";
                        break;
                    case 12: // TextSize
                        // The spin box keeps one decimal place, so values such as 12.5 come
                        // through as written by decimal.ToString.
                        param = _numTextSize.Value.ToString();
                        break;
                    case 13: // Minimum
                        param = _txtMinimum.Text.Trim();
                        break;
                    default:
                        break;
                }
            }
            return !string.IsNullOrEmpty(param);
        }

        /// <summary>
        /// The array lists one control for each of the 14 arguments, the same set GetParameter
        /// reads.
        /// </summary>
        private void AttachValueChangedEvent()
        {
            this.AttachValueChangedEvent(new Control[]
            {
                _txtPoints, _txtColorRange, _txtLabelRange, _txtMaximum, _txtTargetRed,
                _txtTargetGreen, _txtTargetBlue, _txtTargetYellow, _cboColor,
                _txtHighlightPosition, _chkVertical, _cboTextOrientation,
                _numTextSize, _txtMinimum,
            });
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
        /// Builds the layout: a four-column table of label/input pairs over eight rows, each 26
        /// pixels high. The text-size spin box and its "px" label share a panel in the last column
        /// of row 6. The Load handler that starts the formula fill is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this._tableMain = new TableLayoutPanel();
            this._txtHighlightPosition = new TextBox();
            this._txtTargetYellow = new TextBox();
            this._txtTargetBlue = new TextBox();
            this._txtTargetGreen = new TextBox();
            this._txtTargetRed = new TextBox();
            this._txtMaximum = new TextBox();
            this._lblPoints = new Label();
            this._lblLabelRange = new Label();
            this._lblTargetRed = new Label();
            this._lblTargetBlue = new Label();
            this._lblColor = new Label();
            this._lblTextOrientation = new Label();
            this._lblYellow = new Label();
            this._lblColorRange = new Label();
            this._lblMaximum = new Label();
            this._lblMinimum2 = new Label();
            this._txtMinimum = new TextBox();
            this._lblTargetGreen = new Label();
            this._lblHighlightPosition = new Label();
            this._lblTextSize = new Label();
            this._cboTextOrientation = new ComboBox();
            this._chkVertical = new CheckBox();
            this._numTextSize = new NumericUpDown();
            this._panel2 = new Panel();
            this._txtPoints = new ModelessTextBox();
            this._txtColorRange = new ModelessTextBox();
            this._txtLabelRange = new ModelessTextBox();
            this._cboColor = new ColorPicker();
            this._lblPixel = new Label();
            this._tableMain.SuspendLayout();
            this._numTextSize.BeginInit();
            this._panel2.SuspendLayout();
            //
            // _tableMain
            //
            this._tableMain.ColumnCount = 4;
            this._tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this._tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this._tableMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._tableMain.Controls.Add(this._txtPoints, 0, 0);
            this._tableMain.Controls.Add(this._txtLabelRange, 1, 1);
            this._tableMain.Controls.Add(this._lblPoints, 0, 0);
            this._tableMain.Controls.Add(this._lblLabelRange, 0, 1);
            this._tableMain.Controls.Add(this._chkVertical, 0, 7);
            this._tableMain.Controls.Add(this._lblTextOrientation, 0, 6);
            this._tableMain.Controls.Add(this._cboTextOrientation, 1, 6);
            this._tableMain.Controls.Add(this._lblTextSize, 2, 6);
            this._tableMain.Controls.Add(this._panel2, 3, 6);
            this._tableMain.Controls.Add(this._lblHighlightPosition, 2, 5);
            this._tableMain.Controls.Add(this._txtHighlightPosition, 3, 5);
            this._tableMain.Controls.Add(this._txtTargetYellow, 3, 4);
            this._tableMain.Controls.Add(this._lblYellow, 2, 4);
            this._tableMain.Controls.Add(this._lblTargetGreen, 2, 3);
            this._tableMain.Controls.Add(this._txtTargetGreen, 3, 3);
            this._tableMain.Controls.Add(this._txtMaximum, 3, 2);
            this._tableMain.Controls.Add(this._lblMaximum, 2, 2);
            this._tableMain.Controls.Add(this._cboColor, 1, 5);
            this._tableMain.Controls.Add(this._lblColor, 0, 5);
            this._tableMain.Controls.Add(this._lblTargetBlue, 0, 4);
            this._tableMain.Controls.Add(this._txtTargetBlue, 1, 4);
            this._tableMain.Controls.Add(this._txtTargetRed, 1, 3);
            this._tableMain.Controls.Add(this._lblTargetRed, 0, 3);
            this._tableMain.Controls.Add(this._lblColorRange, 2, 1);
            this._tableMain.Controls.Add(this._txtColorRange, 3, 1);
            this._tableMain.Controls.Add(this._lblMinimum2, 0, 2);
            this._tableMain.Controls.Add(this._txtMinimum, 1, 2);
            this._tableMain.Location = new System.Drawing.Point(2, 2);
            this._tableMain.Name = "tblMain";
            this._tableMain.RowCount = 8;
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this._tableMain.Size = new System.Drawing.Size(465, 214);
            this._tableMain.TabIndex = 0;
            //
            // _txtHighlightPosition
            //
            this._txtHighlightPosition.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtHighlightPosition.Location = new System.Drawing.Point(334, 133);
            this._txtHighlightPosition.Margin = new Padding(0);
            this._txtHighlightPosition.Name = "txtHighlightPosition";
            this._txtHighlightPosition.Size = new System.Drawing.Size(125, 20);
            this._txtHighlightPosition.TabIndex = 22;
            //
            // _txtTargetYellow
            //
            this._txtTargetYellow.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtTargetYellow.Location = new System.Drawing.Point(334, 107);
            this._txtTargetYellow.Margin = new Padding(0);
            this._txtTargetYellow.Name = "txtTargetYellow";
            this._txtTargetYellow.Size = new System.Drawing.Size(125, 20);
            this._txtTargetYellow.TabIndex = 18;
            //
            // _txtTargetBlue
            //
            this._txtTargetBlue.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtTargetBlue.Location = new System.Drawing.Point(102, 107);
            this._txtTargetBlue.Margin = new Padding(0);
            this._txtTargetBlue.Name = "txtTargetBlue";
            this._txtTargetBlue.Size = new System.Drawing.Size(125, 20);
            this._txtTargetBlue.TabIndex = 16;
            //
            // _txtTargetGreen
            //
            this._txtTargetGreen.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtTargetGreen.Location = new System.Drawing.Point(334, 81);
            this._txtTargetGreen.Margin = new Padding(0);
            this._txtTargetGreen.Name = "txtTargetGreen";
            this._txtTargetGreen.Size = new System.Drawing.Size(125, 20);
            this._txtTargetGreen.TabIndex = 14;
            //
            // _txtTargetRed
            //
            this._txtTargetRed.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtTargetRed.Location = new System.Drawing.Point(102, 81);
            this._txtTargetRed.Margin = new Padding(0);
            this._txtTargetRed.Name = "txtTargetRed";
            this._txtTargetRed.Size = new System.Drawing.Size(125, 20);
            this._txtTargetRed.TabIndex = 12;
            //
            // _txtMaximum
            //
            this._txtMaximum.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtMaximum.Location = new System.Drawing.Point(334, 55);
            this._txtMaximum.Margin = new Padding(0);
            this._txtMaximum.Name = "txtMaximum";
            this._txtMaximum.Size = new System.Drawing.Size(125, 20);
            this._txtMaximum.TabIndex = 10;
            //
            // _lblPoints
            //
            this._lblPoints.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblPoints.AutoSize = true;
            this._lblPoints.Location = new System.Drawing.Point(1, 6);
            this._lblPoints.Padding = new Padding(0, 0, 2, 0);
            this._lblPoints.Margin = new Padding(1, 0, 0, 0);
            this._lblPoints.Name = "lblPoints";
            this._lblPoints.Size = new System.Drawing.Size(41, 13);
            this._lblPoints.TabIndex = 1;
            this._lblPoints.Text = "&Points:";
            this._lblPoints.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblLabelRange
            //
            this._lblLabelRange.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblLabelRange.AutoSize = true;
            this._lblLabelRange.Location = new System.Drawing.Point(1, 32);
            this._lblLabelRange.Padding = new Padding(0, 0, 2, 0);
            this._lblLabelRange.Margin = new Padding(1, 0, 0, 0);
            this._lblLabelRange.Name = "lblLabelRange";
            this._lblLabelRange.Size = new System.Drawing.Size(68, 13);
            this._lblLabelRange.TabIndex = 3;
            this._lblLabelRange.Text = "&Label range:";
            this._lblLabelRange.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _chkVertical
            //
            this._chkVertical.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._chkVertical.AutoSize = true;
            this._chkVertical.Location = new System.Drawing.Point(3, 190);
            this._chkVertical.Margin = new Padding(3, 0, 0, 0);
            this._chkVertical.Name = "chkVertical";
            this._chkVertical.Size = new System.Drawing.Size(64, 17);
            this._chkVertical.TabIndex = 27;
            this._chkVertical.Text = "&Vertical:";
            this._chkVertical.UseVisualStyleBackColor = true;
            //
            // _lblTextOrientation
            //
            this._lblTextOrientation.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblTextOrientation.AutoSize = true;
            this._lblTextOrientation.Location = new System.Drawing.Point(1, 162);
            this._lblTextOrientation.Padding = new Padding(0, 0, 2, 0);
            this._lblTextOrientation.Margin = new Padding(1, 0, 0, 0);
            this._lblTextOrientation.Name = "lblTextOrientation";
            this._lblTextOrientation.Size = new System.Drawing.Size(85, 13);
            this._lblTextOrientation.TabIndex = 23;
            this._lblTextOrientation.Text = "Text ori&entation:";
            this._lblTextOrientation.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _cboTextOrientation
            //
            this._cboTextOrientation.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._cboTextOrientation.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cboTextOrientation.FormattingEnabled = true;
            this._cboTextOrientation.Items.AddRange(new object[] {
            "Horizontal",
            "Vertical"});
            this._cboTextOrientation.Location = new System.Drawing.Point(102, 158);
            this._cboTextOrientation.Margin = new Padding(0);
            this._cboTextOrientation.Name = "cboTextOrientation";
            this._cboTextOrientation.Size = new System.Drawing.Size(125, 21);
            this._cboTextOrientation.TabIndex = 24;
            //
            // _lblTextSize
            //
            this._lblTextSize.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblTextSize.AutoSize = true;
            this._lblTextSize.Location = new System.Drawing.Point(235, 162);
            this._lblTextSize.Margin = new Padding(3, 0, 0, 0);
            this._lblTextSize.Padding = new Padding(0, 0, 2, 0);
            this._lblTextSize.Name = "lblTextSize";
            this._lblTextSize.Size = new System.Drawing.Size(54, 13);
            this._lblTextSize.TabIndex = 25;
            this._lblTextSize.Text = "Text &size:";
            this._lblTextSize.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _panel2
            //
            this._panel2.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._panel2.Controls.Add(this._numTextSize);
            this._panel2.Controls.Add(this._lblPixel);
            this._panel2.Location = new System.Drawing.Point(334, 156);
            this._panel2.Margin = new Padding(0);
            this._panel2.Name = "panel2";
            this._panel2.Size = new System.Drawing.Size(127, 26);
            this._panel2.TabIndex = 26;
            //
            // _numTextSize
            //
            this._numTextSize.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)));
            this._numTextSize.DecimalPlaces = 1;
            this._numTextSize.Location = new System.Drawing.Point(0, 3);
            this._numTextSize.Margin = new Padding(0);
            this._numTextSize.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this._numTextSize.Name = "numTextSize";
            this._numTextSize.Size = new System.Drawing.Size(100, 20);
            this._numTextSize.TabIndex = 1;
            //
            // _lblPixel
            //
            this._lblPixel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)));
            this._lblPixel.AutoSize = true;
            this._lblPixel.Location = new System.Drawing.Point(104, 7);
            this._lblPixel.Margin = new Padding(3);
            this._lblPixel.Name = "lblPixel";
            this._lblPixel.Size = new System.Drawing.Size(18, 13);
            this._lblPixel.TabIndex = 1;
            this._lblPixel.Text = "px";
            this._lblPixel.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblHighlightPosition
            //
            this._lblHighlightPosition.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblHighlightPosition.AutoSize = true;
            this._lblHighlightPosition.Location = new System.Drawing.Point(235, 136);
            this._lblHighlightPosition.Padding = new Padding(0, 0, 2, 0);
            this._lblHighlightPosition.Margin = new Padding(3, 0, 0, 0);
            this._lblHighlightPosition.Name = "lblHighlightPosition";
            this._lblHighlightPosition.Size = new System.Drawing.Size(95, 13);
            this._lblHighlightPosition.TabIndex = 21;
            this._lblHighlightPosition.Text = "&High light position:";
            this._lblHighlightPosition.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblYellow
            //
            this._lblYellow.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblYellow.AutoSize = true;
            this._lblYellow.Location = new System.Drawing.Point(235, 110);
            this._lblYellow.Padding = new Padding(0, 0, 2, 0);
            this._lblYellow.Margin = new Padding(3, 0, 0, 0);
            this._lblYellow.Name = "lblTargetYellow";
            this._lblYellow.Size = new System.Drawing.Size(75, 13);
            this._lblYellow.TabIndex = 17;
            this._lblYellow.Text = "Target &yellow:";
            this._lblYellow.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblColorRange
            //
            this._lblColorRange.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblColorRange.AutoSize = true;
            this._lblColorRange.Location = new System.Drawing.Point(235, 32);
            this._lblColorRange.Margin = new Padding(3, 0, 0, 0);
            this._lblColorRange.Padding = new Padding(0, 0, 2, 0);
            this._lblColorRange.Name = "lblColorRange";
            this._lblColorRange.Size = new System.Drawing.Size(66, 13);
            this._lblColorRange.TabIndex = 5;
            this._lblColorRange.Text = "&Color range:";
            this._lblColorRange.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblMaximum
            //
            this._lblMaximum.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblMaximum.AutoSize = true;
            this._lblMaximum.Location = new System.Drawing.Point(235, 58);
            this._lblMaximum.Padding = new Padding(0, 0, 2, 0);
            this._lblMaximum.Margin = new Padding(3, 0, 0, 0);
            this._lblMaximum.Name = "lblMaximum";
            this._lblMaximum.Size = new System.Drawing.Size(56, 13);
            this._lblMaximum.TabIndex = 9;
            this._lblMaximum.Text = "Ma&ximum:";
            this._lblMaximum.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblMinimum2
            //
            this._lblMinimum2.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblMinimum2.AutoSize = true;
            this._lblMinimum2.Location = new System.Drawing.Point(1, 58);
            this._lblMinimum2.Padding = new Padding(0, 0, 2, 0);
            this._lblMinimum2.Margin = new Padding(1, 0, 0, 0);
            this._lblMinimum2.Name = "lblMinimum";
            this._lblMinimum2.Size = new System.Drawing.Size(53, 13);
            this._lblMinimum2.TabIndex = 7;
            this._lblMinimum2.Text = "M&inimum:";
            this._lblMinimum2.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _txtMinimum
            //
            this._txtMinimum.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtMinimum.Location = new System.Drawing.Point(102, 55);
            this._txtMinimum.Margin = new Padding(0);
            this._txtMinimum.Name = "txtMinimum";
            this._txtMinimum.Size = new System.Drawing.Size(125, 20);
            this._txtMinimum.TabIndex = 8;
            //
            // _lblTargetGreen
            //
            this._lblTargetGreen.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblTargetGreen.AutoSize = true;
            this._lblTargetGreen.Location = new System.Drawing.Point(235, 84);
            this._lblTargetGreen.Padding = new Padding(0, 0, 2, 0);
            this._lblTargetGreen.Margin = new Padding(3, 0, 0, 0);
            this._lblTargetGreen.Name = "lblTargetGreen";
            this._lblTargetGreen.Size = new System.Drawing.Size(73, 13);
            this._lblTargetGreen.TabIndex = 13;
            this._lblTargetGreen.Text = "Target &green:";
            this._lblTargetGreen.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblTargetRed
            //
            this._lblTargetRed.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblTargetRed.AutoSize = true;
            this._lblTargetRed.Location = new System.Drawing.Point(1, 84);
            this._lblTargetRed.Padding = new Padding(0, 0, 2, 0);
            this._lblTargetRed.Margin = new Padding(1, 0, 0, 0);
            this._lblTargetRed.Name = "lblTargetRed";
            this._lblTargetRed.Size = new System.Drawing.Size(61, 13);
            this._lblTargetRed.TabIndex = 11;
            this._lblTargetRed.Text = "Target &red:";
            this._lblTargetRed.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _cboColor
            //
            this._cboColor.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._cboColor.BackColor = Color.White;
            this._cboColor.Location = new System.Drawing.Point(102, 154);
            this._cboColor.Margin = new Padding(0);
            this._cboColor.Name = "cboColor";
            this._cboColor.Size = new System.Drawing.Size(125, 21);
            this._cboColor.TabIndex = 20;
            //
            // _lblColor
            //
            this._lblColor.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblColor.AutoSize = true;
            this._lblColor.Location = new System.Drawing.Point(1, 136);
            this._lblColor.Padding = new Padding(0, 0, 2, 0);
            this._lblColor.Margin = new Padding(1, 0, 0, 0);
            this._lblColor.Name = "lblColor";
            this._lblColor.Size = new System.Drawing.Size(36, 13);
            this._lblColor.TabIndex = 19;
            this._lblColor.Text = "C&olor:";
            this._lblColor.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _lblTargetBlue
            //
            this._lblTargetBlue.Anchor = ((AnchorStyles)(AnchorStyles.Left));
            this._lblTargetBlue.AutoSize = true;
            this._lblTargetBlue.Location = new System.Drawing.Point(1, 110);
            this._lblTargetBlue.Padding = new Padding(0, 0, 2, 0);
            this._lblTargetBlue.Margin = new Padding(1, 0, 0, 0);
            this._lblTargetBlue.Name = "lblTargetBlue";
            this._lblTargetBlue.Size = new System.Drawing.Size(66, 13);
            this._lblTargetBlue.TabIndex = 15;
            this._lblTargetBlue.Text = "Target &blue:";
            this._lblTargetBlue.TextAlign = ContentAlignment.MiddleLeft;
            //
            // _txtColorRange
            //
            this._txtColorRange.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtColorRange.AutoExcludeSheetName = true;
            this._txtColorRange.DisableText = "";
            this._txtColorRange.FormulaAsRelative = true;
            this._txtColorRange.IsCompact = false;
            this._txtColorRange.LastText = "";
            this._txtColorRange.Location = new System.Drawing.Point(334, 28);
            this._txtColorRange.Margin = new Padding(0);
            this._txtColorRange.Name = "txtColorRange";
            this._txtColorRange.Size = new System.Drawing.Size(125, 22);
            this._txtColorRange.TabIndex = 6;
            //
            // _txtLabelRange
            //
            this._txtLabelRange.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtLabelRange.AutoExcludeSheetName = true;
            this._txtLabelRange.DisableText = "";
            this._txtLabelRange.FormulaAsRelative = true;
            this._txtLabelRange.IsCompact = false;
            this._txtLabelRange.LastText = "";
            this._txtLabelRange.Location = new System.Drawing.Point(102, 28);
            this._txtLabelRange.Margin = new Padding(0);
            this._txtLabelRange.Name = "txtLabelRange";
            this._txtLabelRange.Size = new System.Drawing.Size(125, 22);
            this._txtLabelRange.TabIndex = 4;
            //
            // _txtPoints
            //
            this._txtPoints.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            this._txtPoints.AutoExcludeSheetName = true;
            this._txtPoints.DisableText = "";
            this._txtPoints.FormulaAsRelative = true;
            this._txtPoints.IsCompact = false;
            this._txtPoints.LastText = "";
            this._txtPoints.Location = new System.Drawing.Point(102, 2);
            this._txtPoints.Margin = new Padding(0);
            this._txtPoints.Name = "txtPoints";
            this._txtPoints.Size = new System.Drawing.Size(125, 22);
            this._txtPoints.TabIndex = 2;
            //
            // StackedSparklineSettingForm
            //
            this.Name = "StackedSparklineSettingForm";
            this.Text = "Stacked Sparkline Setting";
            this.Load += new EventHandler(this.StackedSparklineSettingForm_Load);
            this._tableMain.ResumeLayout(false);
            this._tableMain.PerformLayout();
            this._panel2.ResumeLayout(false);
            this._panel2.PerformLayout();
            this._numTextSize.EndInit();
        }
    }
}
