/*
 * Shows a dialog that reads the SPREADSPARKLINE formula in the active cell into controls and
 * builds the formula's arguments back from those controls. The Load handler first attaches
 * value-changed handlers, then parses the current formula. It evaluates or unparses each of up to
 * seven argument nodes into the matching control, inside an evaluation context entered at the
 * active view cell. When the formula is rebuilt, GetParameter returns each argument by index: the
 * control's value if that argument's bit is set in ModifyFlags, otherwise the argument's original
 * text. The workbook and the saved argument texts are shared between load and rebuild.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
    /// <summary>
    /// Presents a dialog for editing the spread sparkline formula.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Workbook of the owning spread, kept for the active sheet and for color conversion both
        /// ways.
        /// </summary>
        private Workbook _wb;
        /// <summary>
        /// Unparsed text of each argument of the existing formula, indexed by argument position;
        /// stays null when the active cell has no formula that could be parsed within the argument
        /// limit.
        /// </summary>
        private string[] _args;
        /// <summary>
        /// Used as _maxArgSize * 2 + 1, giving the seven argument slots 0 to 6 that both switches
        /// handle.
        /// </summary>
        private const int _maxArgSize = 3;

        /// <summary>
        /// Gets the name of the sparkline function.
        /// </summary>
        protected override string FunctionName => "SPREADSPARKLINE";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadSparklineSettingForm"/> class.
        /// </summary>
        /// <param name="spread">RalraNo instance.</param>
        public SpreadSparklineSettingForm(RalraNo spread) : base(spread)
        {
            // The cast goes through object so the value returned by AsWorkbook can be treated as
            // Workbook.
            _wb = (Workbook)(object)spread.AsWorkbook();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Initialize main form.
        /// </summary>
        /// <returns>Main control</returns>
        protected override Control InitializeMainControl()
        {
            // The controls must exist before InitializeText writes localized strings into them;
            // tblMain is returned as the content the base form hosts.
            InitializeComponent();
            InitializeText();
            return tblMain;
        }

        /// <summary>
        /// Load order matters: handlers are attached before InitializeOperation writes formula
        /// values into the same controls, and focus goes to the range box last.
        /// </summary>
        private void SPSparklineSettingForm_Load(object sender, EventArgs e)
        {
            InitializeExtent();
            InitializeOperation();
            g1RangeTextBox.Focus();
        }
        
        /// <summary>
        /// Replaces the designer's English style items with localized ones in the same order,
        /// because the list index plus one is the style number written to the formula.
        /// </summary>
        private void InitializeText()
        {
            MultilingualResourcesManager rm =
                new MultilingualResourcesManager(typeof(SpreadSparklineSettingForm));
            Text = rm.GetString("this.Text");
            lblPoints.Text = rm.GetString("lblPoints");
            lblStyle.Text = rm.GetString("lblStyle");
            cboStyle.Items.Clear();
            cboStyle.Items.AddRange(new object[]{
                                                                         rm.GetString("Stacked.Text"),
                                                                         rm.GetString("Spread.Text"),
                                                                         rm.GetString("Jitter.Text"),
                                                                         rm.GetString("Poles.Text"),
                                                                         rm.GetString("StackedDots.Text"),
                                                                         rm.GetString("Stripe.Text")});
            lblScaleStart.Text = rm.GetString("lblScaleStart");
            lblScaleEnd.Text = rm.GetString("lblScaleEnd");
            lblColorScheme.Text = rm.GetString("lblColorScheme");
            chkVertical.Text = rm.GetString("chkVertical");
            chkShowAverage.Text = rm.GetString("chkShowAverage");
        }

        /// <summary>
        /// Sets default control values, then overrides them with the arguments of the active cell's
        /// formula when one parses within seven nodes. The color default is applied on every path.
        /// </summary>
        private void InitializeOperation()
        {
            Worksheet sheet = _wb.ActiveSheet;

            ColorPicker cp = cboColorScheme;
            // Fills the color picker's choices through the helper shared with the scatter
            // sparkline dialog.
            ScatterSparklineSettingForm.InitializeColorPicker(cp, _wb);

            base.SetIsFormulaSparklineCheckBox(false, false, false);

            // set combobox's default value
            // switch style Stacked To Poles
            cboStyle.SelectedIndex = 3;

            // Color scheme selected initial value if no  CalcEngine color
            Color color = Color.FromArgb(-10197916);

            // Evaluating argument nodes below needs this context entered at the active cell; the
            // finally block exits it on every path, including the early return.
            IEvaluationContext context = 
                sheet.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange currentCell = sheet.ActiveCell;
            if (currentCell != null)
            {
                // View coordinates of the active cell are used both to enter the context and as
                // the base for parsing and unparsing relative references.
                sheet.View.GetActiveCell(out int viewRowIndex, out int viewColumnIndex);
                context.EnterContext(sheet, viewRowIndex, viewColumnIndex);
                try
                {
                    // Target cell that the edited formula is written back to.
                    TargetCell = new CellReference(currentCell.Row, currentCell.Column);

                    var formulaPre = currentCell.HasFormula;
                    // The same reference style is used for reading the formula text, parsing it
                    // and unparsing each argument, so the saved argument text stays in the style
                    // the sheet shows.
                    bool isA1 = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;

                    String formula = isA1 ? currentCell.Formula : currentCell.FormulaR1C1;
                    if (formulaPre is true && !string.IsNullOrEmpty(formula))
                    {
                        Expression formulaLastCopy =
                            sheet.ParseFormula(formula, viewRowIndex, viewColumnIndex, isA1, false);
                        // Bails out on an unparsable or empty expression or on one with too many
                        // nodes: 8 nodes gives 8 - 1 = 7 > 6, so _args stays null and only the
                        // default color and MaxArgs are set.
                        if (formulaLastCopy == null || formulaLastCopy.NodeCount == 0
                                                    || formulaLastCopy.NodeCount - 1 > _maxArgSize * 2)
                        {
                            cboColorScheme.Color = color;
                            MaxArgs = _maxArgSize * 2 + 1;
                            return;
                        }

                        // Seven slots whatever the node count, so indexes above the last argument
                        // stay null and later read back as empty.
                        _args = new string[_maxArgSize * 2 + 1];

                        // Each node's text is saved in _args before the switch, so untouched
                        // arguments can be written back unchanged.
                        for (int i = formulaLastCopy.NodeCount - 1; i >= 0; i--)
                        {
                            var formulaLast = formulaLastCopy.GetNode(i);
                            _args[i] = sheet.UnparseFormula(formulaLast, viewRowIndex, viewColumnIndex, isA1);

                            switch (i)
                            {
                                case 0:
                                    g1RangeTextBox.Text = _args[i] ?? "";
                                    continue;
                                case 1:
                                    // Show average is evaluated instead of read as text, so
                                    // expressions and cell references work; an empty result leaves
                                    // the box unchecked.
                                    sheet.Evaluate(currentCell.Row, currentCell.Column, formulaLastCopy.GetNode(i),
                                        out IValue value, true);
                                    chkShowAverage.Checked = value.ValueType != ValueType.Empty &&
                                                             ((IReadonlyPrimitiveValue)value).GetLogical(context, true);
                                    continue;
                                case 2:
                                    txtScaleStart.Text = _args[i] ?? "";
                                    continue;
                                case 3:
                                    txtScaleEnd.Text = _args[i] ?? "";
                                    continue;
                                case 4:
                                    sheet.Evaluate(currentCell.Row, currentCell.Column, 
                                        formulaLastCopy.GetNode(i), out IValue styleValue, true);
                                    if (styleValue.ValueType == ValueType.Empty)
                                    {
                                        continue;
                                    }

                                    // The evaluated number is truncated to int; 4 selects index 3
                                    // (Poles), and values outside -1 to the item count leave the
                                    // current selection as is, while 0 sets index -1, which clears
                                    // the selection.
                                    int style =
                                        (int) ((IReadonlyPrimitiveValue)styleValue)
                                        .GetNumber(context, true);
                                    if (style > -1 && style <= cboStyle.Items.Count)
                                    {
                                        cboStyle.SelectedIndex = style - 1;
                                    }
                                    continue;
                                case 5:
                                    // Only a color the conversion can define replaces the default;
                                    // the picker is assigned once after the loop.
                                    Color cl = ColorConvert(_wb, currentCell, 
                                        formulaLastCopy.GetNode(i), context);
                                    if (!cl.IsNoDefinedColor())
                                    {
                                        color = cl;
                                    }

                                    continue;
                                case 6:
                                    sheet.Evaluate(currentCell.Row, currentCell.Column,
                                        formulaLastCopy.GetNode(i), out IValue vertical, true);
                                    chkVertical.Checked = vertical.ValueType != ValueType.Empty &&
                                                          ((IReadonlyPrimitiveValue)vertical).GetLogical(context, true);
                                    continue;
                            }
                        }
                    }
                }
                finally
                {
                    context.ExitContext();
                }
            }

            // Applied after the context is left so the picker gets either the formula's color or
            // the default.
            cboColorScheme.Color = color;

            // This is "SpreadSparkline" function's maximum arguments.
            MaxArgs = _maxArgSize * 2 + 1;
        }
        #endregion

        #region override InputFormulaForm methods

        /// <summary>
        /// Alt+M (matching the &amp;m mnemonic on the color scheme label) opens the picker's
        /// drop-down, because the picker does not respond to the label mnemonic on its own; other
        /// keys go to the base form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, ActiveControl))
            {
                Keys k = keyData & Keys.KeyCode;
                if (k == Keys.M)
                {
                    cboColorScheme.ShowDropDown();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Only the points range is checked: empty or whitespace text, or text that fails the
        /// value-array check at the active cell, shows the InvalidRange warning, refocuses the
        /// range box and returns false.
        /// </summary>
        public override bool IsValidFormula()
        {
            string rangeFormula = g1RangeTextBox.Text.Trim();

            bool isValid = !string.IsNullOrEmpty(rangeFormula);
            if (isValid)
            {
                IRange cell = spread.AsWorkbook().ActiveSheet.ActiveCell;

                isValid = IsValidValueArrayFormula(rangeFormula, cell.Row, cell.Column);
            }

            if (!isValid)
            {
                MessageBox.Show(this, ResourceManager.GetString("InvalidRange"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                g1RangeTextBox.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Bit index of ModifyFlags marks an argument the user changed; for example index 4 tests
        /// mask 16. Unchanged arguments keep their text from _args, or empty when no formula was
        /// loaded, and true is returned only for non-empty text.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            //parameter is main parameter
            param = _args == null ? "" : _args[index];
            if ((ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0:
                        param = GetRangeAsText(g1RangeTextBox);
                        break;
                    case 1:
                        param = GetParamTextByCheckState(chkShowAverage.CheckState);
                        break;
                    case 2:
                        param = txtScaleStart.Text.Trim();
                        break;
                    case 3:
                        param = txtScaleEnd.Text.Trim();
                        break;
                    case 4:
                        // Converts the zero-based list index back to the one-based style number,
                        // so Poles at index 3 becomes "4"; no selection gives an empty argument.
                        param = cboStyle.SelectedIndex == -1
                            ? ""
                            : (cboStyle.SelectedIndex + 1).ToString();
                        break;
                    case 5:
                        param = ColorConvertBack(_wb, cboColorScheme.Color);
                        break;
                    case 6:
                        param = GetParamTextByCheckState(chkVertical.CheckState);
                        break;
                }
            }

            return !string.IsNullOrEmpty(param);
        }
        #endregion


        #region Initialize from existing formula

        /// <summary>
        /// Covers all seven argument controls, in the same order as the argument indexes 0 to 6.
        /// </summary>
        private void InitializeExtent()
        {
            // HandleValueChangedEvent is registered before Formula is set.
            AttachValueChangedEvent(new Control[]
            {
                g1RangeTextBox,
                chkShowAverage,
                txtScaleStart,
                txtScaleEnd,
                cboStyle,
                cboColorScheme,
                chkVertical
            });
        }

        // To avoid invalid EditBox without focus selection
        protected override void OnShown(EventArgs e)
        {
            // Hands the range text, stripped of leading and trailing '=', to the base form so its
            // reference selection matches the box when the dialog opens in full mode.
            if (spread != null && !CompactMode)
            {
                OnActivatingTextBoxEnter(g1RangeTextBox.Text.Trim('='));
            }

            base.OnShown(e);
        }
        #endregion

        #region Override the form on events

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Switching compact mode moves focus back to the text box the base form tracks as
            // active.
            if (e.PropertyName == "CompactMode")
            {
                ActiveTextBox.Focus();
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Raises the Closed event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        #endregion

        #region Dispose the object

        protected override void Dispose(bool disposing)
        {
            if (disposing && _components != null)
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region [ Component Designer generated code ] --------------------------------------
        private IContainer _components;
        private System.Windows.Forms.CheckBox chkVertical;
        private System.Windows.Forms.Label lblScaleEnd;
        private System.Windows.Forms.Label lblStyle;
        private System.Windows.Forms.Label lblColorScheme;
        private System.Windows.Forms.Label lblScaleStart;
        private System.Windows.Forms.Label lblPoints;
        private System.Windows.Forms.CheckBox chkShowAverage;
        private System.Windows.Forms.TextBox txtScaleStart;
        private System.Windows.Forms.TextBox txtScaleEnd;
        private ModelessTextBox g1RangeTextBox;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private System.Windows.Forms.ComboBox cboStyle;
        private ColorPicker cboColorScheme;

        /// <summary>
        /// Lays out a four-column grid: points and style, scale start and end, color scheme, and
        /// the two check boxes. The style items added here are replaced by InitializeText.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkVertical = new System.Windows.Forms.CheckBox();
            this.lblScaleEnd = new System.Windows.Forms.Label();
            this.lblStyle = new System.Windows.Forms.Label();
            this.lblColorScheme = new System.Windows.Forms.Label();
            this.lblScaleStart = new System.Windows.Forms.Label();
            this.lblPoints = new System.Windows.Forms.Label();
            this.chkShowAverage = new System.Windows.Forms.CheckBox();
            this.txtScaleStart = new System.Windows.Forms.TextBox();
            this.txtScaleEnd = new System.Windows.Forms.TextBox();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.cboStyle = new System.Windows.Forms.ComboBox();
            this.g1RangeTextBox = new ModelessTextBox(false);
            this.cboColorScheme = new ColorPicker();
            this.tblMain.SuspendLayout();

            this.chkVertical.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.chkVertical.AutoSize = true;
            this.chkVertical.Location = new System.Drawing.Point(137, 100);
            this.chkVertical.Name = "chkVertical";
            this.chkVertical.Size = new System.Drawing.Size(61, 17);
            this.chkVertical.TabIndex = 12;
            this.chkVertical.Text = "&Vertical";
            this.chkVertical.UseVisualStyleBackColor = true;
            // 
            // lblScaleEnd
            // 
            this.lblScaleEnd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lblScaleEnd.AutoSize = true;
            this.lblScaleEnd.Location = new System.Drawing.Point(235, 40);
            this.lblScaleEnd.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblScaleEnd.Name = "lblScaleEnd";
            this.lblScaleEnd.Size = new System.Drawing.Size(58, 13);
            this.lblScaleEnd.TabIndex = 7;
            this.lblScaleEnd.Text = "Scale &end:";
            this.lblScaleEnd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblStyle
            // 
            this.lblStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lblStyle.AutoSize = true;
            this.lblStyle.Location = new System.Drawing.Point(235, 9);
            this.lblStyle.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblStyle.Name = "lblStyle";
            this.lblStyle.Size = new System.Drawing.Size(33, 13);
            this.lblStyle.TabIndex = 3;
            this.lblStyle.Text = "St&yle:";
            this.lblStyle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblColorScheme
            // 
            this.lblColorScheme.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lblColorScheme.AutoSize = true;
            this.lblColorScheme.Location = new System.Drawing.Point(1, 71);
            this.lblColorScheme.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblColorScheme.Name = "lblColorScheme";
            this.lblColorScheme.Size = new System.Drawing.Size(74, 13);
            this.lblColorScheme.TabIndex = 9;
            this.lblColorScheme.Text = "Color sche&me:";
            this.lblColorScheme.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblScaleStart
            // 
            this.lblScaleStart.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lblScaleStart.AutoSize = true;
            this.lblScaleStart.Location = new System.Drawing.Point(1, 40);
            this.lblScaleStart.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblScaleStart.Name = "lblScaleStart";
            this.lblScaleStart.Size = new System.Drawing.Size(60, 13);
            this.lblScaleStart.TabIndex = 5;
            this.lblScaleStart.Text = "Scale &start:";
            this.lblScaleStart.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPoints
            // 
            this.lblPoints.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
            this.lblPoints.AutoSize = true;
            this.lblPoints.Location = new System.Drawing.Point(1, 9);
            this.lblPoints.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.Size = new System.Drawing.Size(39, 13);
            this.lblPoints.TabIndex = 1;
            this.lblPoints.Text = "P&oints:";
            this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkShowAverage
            // 
            this.chkShowAverage.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.None));
            this.chkShowAverage.AutoSize = true;
            this.chkShowAverage.Location = new System.Drawing.Point(5, 100);
            this.chkShowAverage.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.chkShowAverage.Name = "chkShowAverage";
            this.chkShowAverage.Size = new System.Drawing.Size(95, 17);
            this.chkShowAverage.TabIndex = 11;
            this.chkShowAverage.Text = "Show &average";
            this.chkShowAverage.UseVisualStyleBackColor = true;

            // 
            // txtScaleStart
            // 
            this.txtScaleStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtScaleStart.Location = new System.Drawing.Point(103, 36);
            this.txtScaleStart.Name = "txtScaleStart";
            this.txtScaleStart.Size = new System.Drawing.Size(125, 20);
            this.txtScaleStart.TabIndex = 6;
            // 
            // txtScaleEnd
            // 
            this.txtScaleEnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtScaleEnd.Location = new System.Drawing.Point(303, 36);
            this.txtScaleEnd.Name = "txtScaleEnd";
            this.txtScaleEnd.Size = new System.Drawing.Size(124, 20);
            this.txtScaleEnd.TabIndex = 8;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 4;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,
                50F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent,
                50F));
            this.tblMain.Controls.Add(this.g1RangeTextBox, 0, 0);
            this.tblMain.Controls.Add(this.txtScaleEnd, 3, 1);
            this.tblMain.Controls.Add(this.txtScaleStart, 1, 1);
            this.tblMain.Controls.Add(this.lblPoints, 0, 0);
            this.tblMain.Controls.Add(this.lblScaleStart, 0, 1);
            this.tblMain.Controls.Add(this.lblStyle, 2, 0);
            this.tblMain.Controls.Add(this.lblScaleEnd, 2, 1);
            this.tblMain.Controls.Add(this.lblColorScheme, 0, 2);
            this.tblMain.Controls.Add(this.cboColorScheme, 1, 2);
            this.tblMain.Controls.Add(this.cboStyle, 3, 0);
            this.tblMain.Controls.Add(this.chkShowAverage, 0, 3);
            this.tblMain.Controls.Add(this.chkVertical, 1, 3);

            this.tblMain.Location = new System.Drawing.Point(5, 5);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 4;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 29F));
            this.tblMain.Size = new System.Drawing.Size(430, 125);
            this.tblMain.TabIndex = 0;
            // 
            // g1RangeTextBox
            // 
            this.g1RangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.g1RangeTextBox.AutoExcludeSheetName = true;
            this.g1RangeTextBox.DisableText = "";
            this.g1RangeTextBox.FormulaAsRelative = true;
            this.g1RangeTextBox.IsCompact = false;
            this.g1RangeTextBox.LastText = "";
            this.g1RangeTextBox.Location = new System.Drawing.Point(103, 5);
            this.g1RangeTextBox.Name = "txtPoints";
            this.g1RangeTextBox.Size = new System.Drawing.Size(125, 21);
            this.g1RangeTextBox.TabIndex = 2;
            // 
            // cboColorScheme
            // 
            this.cboColorScheme.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboColorScheme.BackColor = System.Drawing.Color.White;
            this.cboColorScheme.Location = new System.Drawing.Point(103, 77);
            this.cboColorScheme.Name = "cboColorScheme";
            this.cboColorScheme.Size = new System.Drawing.Size(125, 21);
            this.cboColorScheme.TabIndex = 10;
            // 
            // cboStyle
            // 
            this.cboStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStyle.FormattingEnabled = true;
            this.cboStyle.Items.AddRange(new object[]{
                "Stacked",
                "Spread",
                "Jitter",
                "Poles",
                "StackedDots",
                "Stripe"});
            this.cboStyle.Location = new System.Drawing.Point(303, 5);
            this.cboStyle.Name = "cboStyle";
            this.cboStyle.Size = new System.Drawing.Size(124, 21);
            this.cboStyle.TabIndex = 4;
            // 
            // SpreadSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.SPSparklineSettingForm_Load);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
        }
        #endregion
    }
}
