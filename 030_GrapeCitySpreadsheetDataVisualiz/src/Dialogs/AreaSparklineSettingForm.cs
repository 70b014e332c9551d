/*
 * Provides the dialog page for editing the eight arguments of an AREASPARKLINE formula: points
 * range, minimum, maximum, two line values and three colors. InitializeMainControl builds the
 * layout and applies localized text, then the Load handler fills defaults, parses the active
 * cell's existing formula into the controls and attaches change tracking. Argument order is fixed
 * by the index-to-control array that BuildParamters fills. GetParameter later rebuilds each
 * argument, reading the control only for indices the user modified and otherwise keeping the text
 * parsed at load.
 */
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Color = GrapeCity.Spreadsheet.Color;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AreaSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Held from the second constructor; the first constructor leaves it null.
        /// </summary>
        private AreaSparklineFunction _function;
        /// <summary>
        /// Number of argument slots; it sizes both arrays and caps MaxArgs and the load loop.
        /// </summary>
        private const int _args = 8;
        /// <summary>
        /// Formula argument position to editing control, filled in BuildParamters.
        /// </summary>
        private Control[] _formulaControls;
        /// <summary>
        /// Text of each argument unparsed from the existing formula at load; slots with no argument
        /// stay null.
        /// </summary>
        private string[] _formulaParams;

        #region Components

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblLine1;
        private Label lblLine2;
        private Label lblMinValue;
        private Label lblMaxValue;
        private Label lblPoints;
        private Label lblPositiveColor;
        private Label lblNegativeColor;
        private Label lblLineColor;
        private FarPoint.Win.Spread.ModelessTextBox txtPoints;
        private FarPoint.Win.Spread.Controls.ColorPicker qclPositiveColor;
        private FarPoint.Win.Spread.Controls.ColorPicker qclNegativeColor;
        private FarPoint.Win.Spread.Controls.ColorPicker qclLineColor;
        private TextBox txtLine2;
        private TextBox txtLine1;
        private TextBox txtMinValue;
        private TextBox txtMaxValue;
        #endregion
        protected override string FunctionName
        {
            get { return "AREASPARKLINE"; }
        }

        public AreaSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread)
            : base(spread)
        {
        }

        public AreaSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread, AreaSparklineFunction function)
            : base(spread)
        {
            this._function = function;
            this.InitializeComponent(function);
        }

        private void InitializeComponent(AreaSparklineFunction function)
        {
        }

        /// <summary>
        /// Must run after InitializeComponent, because the labels are null until then; it
        /// overwrites the designer's default label text with localized strings.
        /// </summary>
        private void InitializeResetResource()
        {
            FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(AreaSparklineSettingForm));
            this.Text = resources.GetString("this.Text");
            this.lblPoints.Text = resources.GetString("lblPoints");
            this.lblLine1.Text = resources.GetString("lblLine1");
            this.lblLine2.Text = resources.GetString("lblLine2");
            this.lblMinValue.Text = resources.GetString("lblMinimumValue");
            this.lblMaxValue.Text = resources.GetString("lblMaximumValue");
            this.lblPositiveColor.Text = resources.GetString("lblPositiveColor");
            this.lblNegativeColor.Text = resources.GetString("lblNegativeColor");
            this.lblLineColor.Text = resources.GetString("lblLineColor");
        }

        /// <summary>
        /// Must run before the Load handler writes parsed arguments or attaches events, since both
        /// index into these arrays. Example: argument 5 maps to the positive color picker.
        /// </summary>
        private void BuildParamters()
        {
            this._formulaParams = new string[_args];
            this._formulaControls = new Control[_args];

            this._formulaControls[0] = this.txtPoints;
            this._formulaControls[1] = this.txtMinValue;
            this._formulaControls[2] = this.txtMaxValue;
            this._formulaControls[3] = this.txtLine1;
            this._formulaControls[4] = this.txtLine2;
            this._formulaControls[5] = this.qclPositiveColor;
            this._formulaControls[6] = this.qclNegativeColor;
            this._formulaControls[7] = this.qclLineColor;
        }

        private void AttachEvent(bool attach = true)
        {
            // The attach flag is not forwarded, so each call registers the value-changed handlers
            // for all eight controls.
            base.AttachValueChangedEvent(this._formulaControls);
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Only keys that NeedProcessKey accepts are checked. E, L and O open the negative,
            // line and positive color dropdowns and consume the key; any other key falls through
            // to the base handling.
            if (InputFormulaForm.NeedProcessKey(keyData, ActiveControl))
            {
                Keys keys = keyData & Keys.KeyCode;
                FarPoint.Win.Spread.Controls.ColorPicker colorPicker = null;
                switch (keys)
                {

                    case Keys.E:
                        colorPicker = qclNegativeColor;
                        break;
                    case Keys.L:
                        colorPicker = qclLineColor;
                        break;
                    case Keys.O:
                        colorPicker = qclPositiveColor;
                        break;
                    default:
                        break;
                }

                if (colorPicker != null)
                {
                    colorPicker.ShowDropDown();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        public override bool IsValidFormula()
        {
            // Only the points range is checked; the other arguments may be empty.
            string dataRange = this.txtPoints.Text.Trim();
            var isValid = !string.IsNullOrEmpty(dataRange);

            if (isValid)
            {
                var sheet = this.spread.ActiveSheet;
                int rowIndex = sheet.ActiveRowIndex;
                int colIndex = sheet.ActiveColumnIndex;
                // A single leading "=" is removed so "=A1:A5" and "A1:A5" validate alike against
                // the active cell.
                if (dataRange.StartsWith("="))
                {
                    dataRange = dataRange.Substring(1);
                }

                isValid = IsValidValueArrayFormula(dataRange, rowIndex, colIndex);
            }

            // On failure the user is warned and focus returns to the points box, so the caller
            // gets false with the dialog still open.
            if (!isValid)
            {
                System.Windows.Forms.MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                this.txtPoints.Focus();
            }

            return isValid;
        }

        protected override bool GetParameter(int index, out string param)
        {
            // Start from the text parsed at load. A set bit in ModifyFlags means the control
            // changed and is read instead; for example, index 5 tests 1 << 5 = 32.
            param = this._formulaParams[index];
            if ((ModifyFlags & (1 << index)) != 0)
            {
                Workbook workbook = (GrapeCity.Spreadsheet.Workbook)this.spread.AsWorkbook();
                switch (index)
                {
                    case 0:
                        param = GetRangeAsText(this.txtPoints);
                        break;
                    case 6:
                        param = ColorConvertBack(workbook, this.qclNegativeColor.Color);
                        break;
                    case 5:
                        param = ColorConvertBack(workbook, this.qclPositiveColor.Color);
                        break;
                    case 7:
                        param = ColorConvertBack(workbook, this.qclLineColor.Color);
                        break;
                    default:
                        // Indices 1 to 4 are plain text boxes, so their trimmed text is used as
                        // the argument as typed.
                        param = this._formulaControls[index].Text.Trim();
                        break;
                }
            }
            // An empty or null result reports the argument as absent.
            return !string.IsNullOrEmpty(param);
        }

        protected override Control InitializeMainControl()
        {
            // Creates the controls before the localized text is applied, then returns the table
            // panel.
            InitializeComponent();
            InitializeResetResource();

            return this.tableLayoutPanel1;
        }

        private void AreaSparklineSettingForm_Load(object sender, EventArgs e)
        {
            this.BuildParamters();
            // The defaults below are applied first so that any color argument missing from the
            // formula keeps them.
            SetIsFormulaSparklineCheckBox(false, false, false);

            //color
            Workbook workbook = (Workbook)spread.AsWorkbook();
            var sheet = workbook.ActiveSheet;
            ScatterSparklineSettingForm.InitializeColorPicker(this.qclNegativeColor, workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(this.qclPositiveColor, workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(this.qclLineColor, workbook);

            qclNegativeColor.Color = Color.FromArgb(SparklineShapes.RedArgb);
            qclPositiveColor.Color = Color.FromArgb(-8882056);
            qclLineColor.Color = Color.FromArgb(-16777013);

            var evalCxt = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            var curCell = sheet.ActiveCell;
            if (curCell != null)
            {
                int row, col;
                sheet.View.GetActiveCell(out row, out col);
                // The evaluation context is entered at the active cell so that ColorConvert can
                // evaluate color arguments relative to it. The finally block exits it on every
                // path, including the early returns.
                evalCxt.EnterContext(sheet, row, col);

                try
                {
                    TargetCell = new CellReference(curCell.Row, curCell.Column);

                    bool? isFomula = curCell.HasFormula;
                    // The formula is read and later unparsed in the sheet's reference style, so
                    // the text boxes show A1 or R1C1 notation to match.
                    bool isA1Style = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1 ? true : false;
                    var formula = isA1Style ? curCell.Formula : curCell.FormulaR1C1;
                    if (isFomula.HasValue && isFomula.Value && !String.IsNullOrEmpty(formula))
                    {
                        var expr = sheet.ParseFormula(formula, row, col, isA1Style, false);
                        // An unparsable formula leaves the defaults in place but still sets
                        // MaxArgs and attaches events, like the normal end of the method.
                        if (expr == null)
                        {
                            base.MaxArgs = _args;
                            this.AttachEvent();
                            return;
                        }

                        // A node count of zero, or more arguments than the calc engine supports,
                        // becomes 0 and takes the early exit below.
                        var argCount = (expr != null) && (expr.NodeCount > 0) && ((expr.NodeCount - 1) <= GrapeCity.CalcEngine.Function.MaxSupportedArguments) ? expr.NodeCount : 0;
                        if (argCount < 1)
                        {
                            base.MaxArgs = _args;
                            this.AttachEvent();
                            return;
                        }


                        // Arguments beyond the eighth are ignored. Example:
                        // AREASPARKLINE(A1:A5,0,10) fills points, minimum and maximum, and slots 3
                        // to 7 keep null text and default colors.
                        for (int index = 0; (index < argCount) && (index < 8); ++index)
                        {
                            var node = expr.GetNode(index);
                            this._formulaParams[index] = sheet.UnparseFormula(node, curCell.Row, curCell.Column, isA1Style);
                            switch (index)
                            {
                                case 0:
                                    this._formulaControls[index].Text = this._formulaParams[index];
                                    break;
                                case 5:
                                    {
                                        // A color that converts to the no-defined value is
                                        // skipped, so the picker keeps its default.
                                        var color = this.ColorConvert(workbook, curCell, node, evalCxt);
                                        if (!color.IsNoDefinedColor())
                                        {
                                            this.qclPositiveColor.Color = color;
                                        }
                                    }
                                    break;
                                case 6:
                                    {
                                        var color = this.ColorConvert(workbook, curCell, node, evalCxt);
                                        if (!color.IsNoDefinedColor())
                                        {
                                            this.qclNegativeColor.Color = color;
                                        }
                                    }
                                    break;
                                case 7:
                                    {
                                        var color = this.ColorConvert(workbook, curCell, node, evalCxt);
                                        if (!color.IsNoDefinedColor())
                                        {
                                            this.qclLineColor.Color = color;
                                        }
                                    }
                                    break;
                                default:
                                    {
                                        // The cast holds because only indices 1 to 4 reach this
                                        // branch.
                                        var qcl = (TextBox)this._formulaControls[index];
                                        qcl.Text = this._formulaParams[index];
                                    }
                                    break;


                            }
                        }
                    }
                }
                finally
                {
                    evalCxt.ExitContext();
                }

            }

            // Reached after a successful parse or when there is no active cell; the early returns
            // repeat these two steps.
            base.MaxArgs = _args;
            this.AttachEvent();
        }
        /// <summary>
        /// Disposes the designer container when it exists, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblLine1 = new System.Windows.Forms.Label();
            this.txtLine1 = new System.Windows.Forms.TextBox();
            this.lblLine2 = new System.Windows.Forms.Label();
            this.txtLine2 = new System.Windows.Forms.TextBox();
            this.lblMinValue = new System.Windows.Forms.Label();
            this.txtMinValue = new System.Windows.Forms.TextBox();
            this.lblMaxValue = new System.Windows.Forms.Label();
            this.txtMaxValue = new System.Windows.Forms.TextBox();
            this.lblPoints = new System.Windows.Forms.Label();
            this.txtPoints = new FarPoint.Win.Spread.ModelessTextBox();
            this.lblPositiveColor = new System.Windows.Forms.Label();
            this.qclPositiveColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.lblNegativeColor = new System.Windows.Forms.Label();
            this.lblLineColor = new System.Windows.Forms.Label();
            this.qclNegativeColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qclLineColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblLine1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtLine1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLine2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtLine2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMinValue, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtMinValue, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxValue, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtMaxValue, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblPoints, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtPoints, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblPositiveColor, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.qclPositiveColor, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblNegativeColor, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.qclNegativeColor, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblLineColor, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.qclLineColor, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(482, 151);
            this.tableLayoutPanel1.TabIndex = 0;
            this.lblLine1.AutoSize = true;
            this.lblLine1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLine1.Location = new System.Drawing.Point(3, 0);
            this.lblLine1.Name = "lblLine1";
            this.lblLine1.Size = new System.Drawing.Size(90, 27);
            this.lblLine1.TabIndex = 0;
            this.lblLine1.Text = "Line 1:";
            this.lblLine1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtLine1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLine1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtLine1.Location = new System.Drawing.Point(99, 3);
            this.txtLine1.Name = "txtLine1";
            this.txtLine1.Size = new System.Drawing.Size(138, 20);
            this.txtLine1.TabIndex = 1;
            this.lblLine2.AutoSize = true;
            this.lblLine2.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblLine2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLine2.Location = new System.Drawing.Point(243, 0);
            this.lblLine2.Name = "lblLine2";
            this.lblLine2.Size = new System.Drawing.Size(90, 27);
            this.lblLine2.TabIndex = 2;
            this.lblLine2.Text = "Line 2:";
            this.lblLine2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtLine2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLine2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtLine2.Location = new System.Drawing.Point(339, 3);
            this.txtLine2.Name = "txtLine2";
            this.txtLine2.Size = new System.Drawing.Size(140, 20);
            this.txtLine2.TabIndex = 3;
            this.lblMinValue.AutoSize = true;
            this.lblMinValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMinValue.Location = new System.Drawing.Point(3, 27);
            this.lblMinValue.Name = "lblMinValue";
            this.lblMinValue.Size = new System.Drawing.Size(90, 27);
            this.lblMinValue.TabIndex = 4;
            this.lblMinValue.Text = "Minimum Value:";
            this.lblMinValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtMinValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMinValue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtMinValue.Location = new System.Drawing.Point(99, 30);
            this.txtMinValue.Name = "txtMinValue";
            this.txtMinValue.Size = new System.Drawing.Size(138, 20);
            this.txtMinValue.TabIndex = 5;
            this.lblMaxValue.AutoSize = true;
            this.lblMaxValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMaxValue.Location = new System.Drawing.Point(243, 27);
            this.lblMaxValue.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblMaxValue.Name = "lblMaxValue";
            this.lblMaxValue.Size = new System.Drawing.Size(90, 27);
            this.lblMaxValue.TabIndex = 6;
            this.lblMaxValue.Text = "Maximum Value:";
            this.lblMaxValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtMaxValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMaxValue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtMaxValue.Location = new System.Drawing.Point(339, 30);
            this.txtMaxValue.Name = "txtMaxValue";
            this.txtMaxValue.Size = new System.Drawing.Size(140, 20);
            this.txtMaxValue.TabIndex = 7;
            this.lblPoints.AutoSize = true;
            this.lblPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPoints.Location = new System.Drawing.Point(3, 54);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.Size = new System.Drawing.Size(90, 27);
            this.lblPoints.TabIndex = 8;
            this.lblPoints.Text = "Points:";
            this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtPoints.AutoExcludeSheetName = true;
            this.tableLayoutPanel1.SetColumnSpan(this.txtPoints, 3);
            this.txtPoints.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.txtPoints.DisableText = "";
            this.txtPoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPoints.FormulaAsRelative = true;
            this.txtPoints.IsCompact = false;
            this.txtPoints.LastText = "";
            this.txtPoints.Location = new System.Drawing.Point(99, 57);
            this.txtPoints.Name = "txtPoints";
            this.txtPoints.Size = new System.Drawing.Size(380, 21);
            this.txtPoints.TabIndex = 9;
            this.lblPositiveColor.AutoSize = true;
            this.lblPositiveColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPositiveColor.Location = new System.Drawing.Point(3, 81);
            this.lblPositiveColor.Name = "lblPositiveColor";
            this.lblPositiveColor.Size = new System.Drawing.Size(90, 27);
            this.lblPositiveColor.TabIndex = 10;
            this.lblPositiveColor.Text = "Positive Color:";
            this.lblPositiveColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.qclPositiveColor.BackColor = System.Drawing.Color.White;
            this.qclPositiveColor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.qclPositiveColor.Location = new System.Drawing.Point(99, 84);
            this.qclPositiveColor.Name = "qclPositiveColor";
            this.qclPositiveColor.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.qclPositiveColor.Size = new System.Drawing.Size(138, 21);
            this.qclPositiveColor.TabIndex = 11;
            this.lblNegativeColor.AutoSize = true;
            this.lblNegativeColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNegativeColor.Location = new System.Drawing.Point(243, 81);
            this.lblNegativeColor.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.lblNegativeColor.Name = "lblNegativeColor";
            this.lblNegativeColor.Size = new System.Drawing.Size(90, 27);
            this.lblNegativeColor.TabIndex = 12;
            this.lblNegativeColor.Text = "Negative Color:";
            this.lblNegativeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.qclNegativeColor.BackColor = System.Drawing.Color.White;
            this.qclNegativeColor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.qclNegativeColor.Location = new System.Drawing.Point(339, 84);
            this.qclNegativeColor.Name = "qclNegativeColor";
            this.qclNegativeColor.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.qclNegativeColor.Size = new System.Drawing.Size(140, 21);
            this.qclNegativeColor.TabIndex = 13;
            this.lblLineColor.AutoSize = true;
            this.lblLineColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLineColor.Location = new System.Drawing.Point(243, 81);
            this.lblLineColor.Name = "lblLineColor";
            this.lblLineColor.Size = new System.Drawing.Size(90, 27);
            this.lblLineColor.TabIndex = 14;
            this.lblLineColor.Text = "Line Color:";
            this.lblLineColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.qclLineColor.BackColor = System.Drawing.Color.White;
            this.qclLineColor.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.qclLineColor.Location = new System.Drawing.Point(339, 84);
            this.qclLineColor.Name = "qclLineColor";
            this.qclLineColor.Size = new System.Drawing.Size(140, 21);
            this.qclLineColor.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.qclLineColor.TabIndex = 15;
            this.Load += new System.EventHandler(this.AreaSparklineSettingForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
        }

        #endregion
    }
}
