/*
 * Edits the value and color arguments of an HBARSPARKLINE or VBARSPARKLINE formula in the active
 * cell. On load it parses the cell's formula in the sheet's A1 or R1C1 style and evaluates each
 * argument at the active cell. It fills the text box from argument 0 and the color picker from
 * argument 1, and keeps the text of every argument. When the base form asks for a parameter,
 * GetParameter returns the control's current value for edited arguments and the saved text
 * otherwise, so unedited arguments keep their original form. Whether the form edits the horizontal
 * or the vertical function is fixed at construction.
 */
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.Controls;
using GrapeCity.CalcEngine;
using CalcExpression = GrapeCity.CalcEngine.Expression;
using Keys = System.Windows.Forms.Keys;
using DotNetColor = System.Drawing.Color;
using System.Drawing;
using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HVbarSparklineSettingForm : InputFormulaForm
    {
        #region fields
        private bool _isHorizontalSparkline = false;
        /// <summary>
        /// Unparsed text of each argument as read on load, indexed like the function's parameters;
        /// GetParameter falls back to it for arguments the user did not edit.
        /// </summary>
        private string[] _savedParam;
        #endregion

        #region .ctor
        /// <summary>
        /// For internal use
        /// </summary>
        public HVbarSparklineSettingForm(RalraNo spread, bool isHorizontalSparkline, bool isInsertMode = false) : base(spread)
        {
            // MaxArgs has to be set first, because the saved-argument array is sized from it.
            this.MaxArgs = 7;
            this._isHorizontalSparkline = isHorizontalSparkline;
            this._savedParam = new string[this.MaxArgs];
        }
        #endregion

        #region override
        protected override string FunctionName 
            => this._isHorizontalSparkline ? "HBARSPARKLINE" : "VBARSPARKLINE";

        /// <summary>
        /// When NeedProcessKey accepts the key for the focused control, C opens the color drop-down
        /// and is consumed; every other key goes to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, this.ActiveControl))
            {
                Keys key = keyData & Keys.KeyCode;
                if (key == Keys.C)
                {
                    this.colorPickerCombo.ShowDropDown();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override Control InitializeMainControl()
        {
            this.InitializeComponent();
            return this.tableLayoutPanel1;
        }

        private void HVbarSparklineSettingForm_Load(object sender, System.EventArgs e)
        {
            var mrm = new global::FarPoint.MultilingualResourcesManager(typeof(HVbarSparklineSettingForm));
            this.lblColorScheme.Text = mrm.GetString("txtColorScheme"); 
            this.Text = this._isHorizontalSparkline ? mrm.GetString("txtHbarSparkline") : mrm.GetString("txtVbarSparkline");
            this.lblValue.Text = mrm.GetString("txtValue");

            base.SetIsFormulaSparklineCheckBox(false, false, true);

            Workbook workbook = (Workbook)this.spread.AsWorkbook();
            Worksheet worksheet = workbook.ActiveSheet;

            ScatterSparklineSettingForm.InitializeColorPicker(this.colorPickerCombo, workbook);

            var evalContext = ((WorkbookBase)workbook).WorkbookSet.CalculationEngine.EvaluationContext;

            IRange activeCell = worksheet.ActiveCell;
            if (activeCell != null)
            {
                int activeRow, activeCol;
                worksheet.View.GetActiveCell(out activeRow, out activeCol);
                // The context is entered at the active cell so that relative references in the
                // parsed arguments evaluate against that cell; the finally block exits it even if
                // parsing or evaluation throws.
                evalContext.EnterContext(worksheet, activeRow, activeCol);
                try
                {
                    this.TargetCell = new CellReference(activeCell.Row, activeCell.Column);
                    // The same reference style is used to read the formula text and to unparse
                    // each argument, so the saved text matches what the user sees in the sheet.
                    bool isA1Reference = this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    string formula = isA1Reference
                        ? activeCell.Formula
                        : activeCell.FormulaR1C1;
                    CalcExpression exp = worksheet.ParseFormula(formula, activeRow, activeCol, isA1Reference, false);

                    this._savedParam = new string[this.MaxArgs];
                    IValue outValue;
                    // A formula that does not parse gives zero arguments, so every slot then takes
                    // the empty branch.
                    int argumentCount = exp == null ? 0 : exp.NodeCount;
                    bool isValue;
                    string str;
                    CalcExpression arg = null;

                    // Only text that starts with this form's function name and an opening
                    // parenthesis is read; any other formula, including the other bar direction,
                    // leaves the value box as is and sets the default color.
                    bool isFunctionSparkline = this._isHorizontalSparkline
                        ? formula.StartsWith("HBARSPARKLINE(")
                        : formula.StartsWith("VBARSPARKLINE(");
                    if (isFunctionSparkline)
                    {
                        for (int index = 0; index < this.MaxArgs; index++)
                        {
                            // Argument slots beyond those present count as empty numbers, so slot
                            // 1 falls through to the default color.
                            if (index < argumentCount)
                            {
                                arg = exp.GetNode(index);
                                this._savedParam[index] = str = worksheet.UnparseFormula(arg, activeRow, activeCol, isA1Reference);
                                worksheet.Evaluate(activeRow, activeCol, arg, out outValue, false);
                                // A numeric result marks the argument as a plain value; a
                                // non-numeric result for slot 1 is handed to ColorConvert.
                                isValue = outValue.ValueType == GrapeCity.CalcEngine.ValueType.Number;
                            }
                            else
                            {
                                str = string.Empty;
                                isValue = true;
                                outValue = null;
                            }
                            switch (index)
                            {
                                case 0:
                                    this.valueTextBox.Text = str;
                                    break;
                                case 1:
                                    {
                                        // The picker takes the converted color only when the
                                        // result is non-numeric and converts to a defined color; a
                                        // number, a missing argument or an unconvertible value
                                        // gets the fixed default color.
                                        if (!isValue)
                                        {
                                            Color color;
                                            if (!(color = base.ColorConvert(workbook, activeCell, arg, evalContext)).IsNoDefinedColor())
                                            {
                                                this.colorPickerCombo.Color = color;
                                                break;
                                            }
                                        }
                                        this.colorPickerCombo.Color = Color.FromArgb(-8355712);
                                    }
                                    break;
                            }
                            this._savedParam[index] = str;
                        }
                    }
                    else
                    {
                        this.colorPickerCombo.Color = Color.FromArgb(-8355712);
                    }
                }
                finally
                {
                    evalContext.ExitContext();
                }

                // Runs after the controls are filled from the formula; with no active cell no
                // handlers are attached.
                this.AttachValueChangedEvent(this.valueTextBox, this.colorPickerCombo);
            }
        }

        /// <summary>
        /// Bit n of ModifyFlags marks argument n as edited; for the color, index 1, the test is
        /// ModifyFlags &amp; 2. An edited index 0 or 1 is read from its control, with the color
        /// converted back to formula text, and an edited higher index yields empty. Returns false
        /// when the text is null or empty, which also covers slots never filled because the cell
        /// held no matching formula.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = string.Empty;
            Workbook workbook = (Workbook)spread.AsWorkbook();
            if ((ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0:
                        param = this.valueTextBox.Text;
                        break;
                    case 1:
                        param = base.ColorConvertBack(workbook, this.colorPickerCombo.Color);
                        break;
                }
            }
            else
            {
                param = this._savedParam[index];
            }
            return !string.IsNullOrEmpty(param);
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region WinFormDesigner
        private IContainer components = null;
        private Label lblValue;
        private Label lblColorScheme;
        private ColorPicker colorPickerCombo;
        private TextBox valueTextBox;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Lays out a two-column table with the labels in the auto-sized first column and the text
        /// box (row 0) and color picker (row 1) in the stretching second column; it also hooks the
        /// Load handler, so it runs through InitializeMainControl before the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblValue = new Label();
            this.lblColorScheme = new Label();
            this.colorPickerCombo = new ColorPicker();
            this.valueTextBox = new TextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            // 
            // lblValue
            // 
            this.lblValue.Anchor = AnchorStyles.Left;
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(3, 9);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(34, 13);
            this.lblValue.TabIndex = 0;
            this.lblValue.Text = "Value";
            // 
            // lblColorScheme
            // 
            this.lblColorScheme.Anchor = AnchorStyles.Left;
            this.lblColorScheme.AutoSize = true;
            this.lblColorScheme.Location = new System.Drawing.Point(3, 41);
            this.lblColorScheme.Name = "lblColorScheme";
            this.lblColorScheme.Size = new System.Drawing.Size(73, 13);
            this.lblColorScheme.TabIndex = 0;
            this.lblColorScheme.Text = "Color Scheme";
            // 
            // colorPickerCombo
            // 
            this.colorPickerCombo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.colorPickerCombo.BackColor = DotNetColor.White;
            this.colorPickerCombo.Location = new System.Drawing.Point(82, 37);
            this.colorPickerCombo.Name = "colorPickerCombo";
            this.colorPickerCombo.Size = new System.Drawing.Size(150, 21);
            this.colorPickerCombo.TabIndex = 1;
            // 
            // valueTextBox
            // 
            this.valueTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.valueTextBox.Location = new System.Drawing.Point(82, 6);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(150, 20);
            this.valueTextBox.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblValue, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.colorPickerCombo, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.valueTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblColorScheme, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(239, 58);
            this.tableLayoutPanel1.TabIndex = 2;

            this.Load += new System.EventHandler(this.HVbarSparklineSettingForm_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();

        }
        #endregion
    }
}
