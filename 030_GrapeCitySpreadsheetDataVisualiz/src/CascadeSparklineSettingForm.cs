/*
 * Edits the ten arguments of a CASCADESPARKLINE formula in the spreadsheet's active cell through a
 * two-column dialog of labelled inputs. On load it parses the cell's formula in the workbook's
 * current reference style. Each argument node is turned back into text, stored in StringArg and
 * evaluated to fill the matching control; color and logical arguments that are missing or evaluate
 * to an error fall back to defaults. GetParameter, called through the base form, returns fresh
 * text only for arguments whose bit is set in ModifyFlags, so untouched arguments keep their
 * original text. Enter/Leave handlers on the three range boxes are added in OnShown and removed in
 * OnClosed.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
namespace GrapeCity.Spreadsheet.DataVisualization
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CascadeSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Function passed to the second constructor; it stays null when either of the other
        /// constructors is used.
        /// </summary>
        private CascadeSparklineFunction cs;
        /// <summary>
        /// Argument text as read from the cell on load, indexed by argument position; slots past
        /// the parsed node count stay null, and GetParameter hands these back for unmodified
        /// arguments.
        /// </summary>
        private string[] StringArg;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblPoints;
        private Label lblPointIndex;
        private Label lblMin;
        private Label lblMax;
        private Label lblPositiveColor;
        private Label lblNegativeColor;
        private Label lblLabels;
        private Label lblItemTypes;
        private Label lblColorTotal;
        private CheckBox cbVertictal;
        private ModelessTextBox mtbPoints;
        private ModelessTextBox mtbLabels;
        private ModelessTextBox mtbItemTypes;
        private QuickColor cpPositive;
        private QuickColor cpNegative;
        private QuickColor cpTotal;
        private TextBox tbMin;
        private TextBox tbPointIndex;
        private TextBox tbMax;

        public CascadeSparklineSettingForm() : base() { this.InitializeComponent(); }

        public CascadeSparklineSettingForm(RalraNo spread)
          : base(spread)
        {
            // Ten matches the ten switch cases in the load handler and GetParameter and the ten
            // controls given to AttachValueChangedEvent.
            MaxArgs = 10;
            StringArg = new string[MaxArgs];
            this.InitializeComponent();
        }

        /// <summary>
        /// This constructor sets MaxArgs and StringArg the same way as the
        /// constructor above.
        /// </summary>
        public CascadeSparklineSettingForm(RalraNo spread, CascadeSparklineFunction function)
          : base(spread)
        {
            MaxArgs = 10;
            StringArg = new string[MaxArgs];
            cs = function;
            this.InitializeComponent();
            this.InitializeUIObject(function);
        }

        private void InitializeUIObject(CascadeSparklineFunction function)
        {
        }

        /// <summary>
        /// Fills every control from the active cell's formula; argument index i always maps to the
        /// same control here, in GetParameter and in the change-tracking array.
        /// </summary>
        private void CascadeSparklineSettingForm_Load(object sender, EventArgs e)
        {
            Workbook workbook = (Workbook)spread.AsWorkbook();
            Worksheet activeSheet = workbook.ActiveSheet;
            SheetView sheetView = spread.ActiveSheet;
            // Captions set by InitializeComponent are overwritten here with localized strings for
            // this form type.
            FarPoint.MultilingualResourcesManager manager = new FarPoint.MultilingualResourcesManager(typeof(CascadeSparklineSettingForm));
            cbVertictal.Text = manager.GetString("cbVertictal");
            Text = manager.GetString("lblCascadeSparklineSetting");
            lblColorTotal.Text = manager.GetString("lblColorTotal");
            lblItemTypes.Text = manager.GetString("lblItemTypes");
            lblLabels.Text = manager.GetString("lblLabels");
            lblMax.Text = manager.GetString("lblMax");
            lblMin.Text = manager.GetString("lblMin");
            lblNegativeColor.Text = manager.GetString("lblNegativeColor");
            lblPointIndex.Text = manager.GetString("lblPointIndex");
            lblPoints.Text = manager.GetString("lblPoints");
            lblPositiveColor.Text = manager.GetString("lblPositiveColor");
            this.mtbItemTypes.AutoExcludeSheetName = true;
            this.mtbLabels.AutoExcludeSheetName = true;
            this.mtbPoints.AutoExcludeSheetName = true;
            // The three color pickers are attached to the workbook before the loop below assigns
            // their colors.
            cpNegative.AttachWorkbook((IWorkbook)workbook);
            cpPositive.AttachWorkbook((IWorkbook)workbook);
            cpTotal.AttachWorkbook((IWorkbook)workbook);
            IEvaluationContext evaluationContext = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange activeCell = activeSheet.ActiveCell;
            // With no active cell the method returns before the loop and before change tracking is
            // attached, so the controls keep their designer values.
            if (activeCell == null)
                return;
            int rowIndex;
            int columnIndex;
            activeSheet.View.GetActiveCell(out rowIndex, out columnIndex);
            // The context entered at the active cell's position is left in the finally block, so
            // it is exited even if parsing or evaluation throws.
            evaluationContext.EnterContext((IReferenceSource)activeSheet, rowIndex, columnIndex);
            try
            {
                // The formula is read, parsed and unparsed in the same style, so R1C1 workbooks
                // get R1C1 argument text and A1 workbooks get A1 text.
                bool flag = workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
                string str = flag ? activeCell.Formula : activeCell.FormulaR1C1;
                this.TargetCell = new CellReference(activeCell.Row, activeCell.Column);
                Expression exp = activeSheet.ParseFormula(str, rowIndex, columnIndex, new bool?(flag));
                IValue primValue = (IValue)null;
                // Number of argument nodes, or zero when parsing returns null; for a formula with
                // three arguments, indices 3 to 9 take the else branch, so their text is empty,
                // the colors get defaults and the checkbox is unchecked.
                int num1 = exp == null ? 0 : exp.NodeCount;
                for (int index = 0; index < MaxArgs; ++index)
                {
                    bool flag2;
                    string str2;
                    Expression node = (Expression)null;
                    if (index < num1)
                    {
                        node = exp.GetNode(index);
                        // The chained assignment stores the same text both for the control and in
                        // StringArg for later reuse by GetParameter.
                        str2 = this.StringArg[index] = activeSheet.UnparseFormula(node, rowIndex, columnIndex, new bool?(flag));
                        activeSheet.Evaluate(rowIndex, columnIndex, node, out primValue, false);
                        // Marks the argument as unusable when its evaluated value is an error,
                        // which decides the color and checkbox cases below.
                        flag2 = primValue.ValueType == GrapeCity.CalcEngine.ValueType.Error;
                    }
                    else
                    {
                        str2 = string.Empty;
                        flag2 = true;
                    }
                    switch (index)
                    {
                        case 0:
                            this.mtbPoints.Text = str2;
                            continue;
                        case 1:
                            tbPointIndex.Text = str2;
                            continue;
                        case 2:
                            this.mtbLabels.Text = str2;
                            continue;
                        case 3:
                            tbMin.Text = str2;
                            continue;
                        case 4:
                            tbMax.Text = str2;
                            continue;
                        case 5:
                            Color res1;
                            // A color from the cell is used only when evaluation succeeded and
                            // ColorConvert yields a defined color; otherwise the fixed default
                            // below applies.
                            if (!flag2 && !(res1 = this.ColorConvert(workbook, activeCell, node, evaluationContext)).IsNoDefinedColor())
                            {
                                cpPositive.Color = res1;
                                continue;
                            }
                            // The positive and total pickers share this default value; the
                            // negative picker uses a different one.
                            cpPositive.Color = Color.FromArgb(-7553180);
                            continue;
                        case 6:
                            Color res2;
                            if (!flag2 && !(res2 = this.ColorConvert(workbook, activeCell, node, evaluationContext)).IsNoDefinedColor())
                            {
                                cpNegative.Color = res2;
                                continue;
                            }
                            cpNegative.Color = Color.FromArgb(-2727859);
                            continue;
                        case 7:
                            // The short-circuit keeps primValue, which may be null or left over
                            // from an earlier argument, from being read when this argument is
                            // missing or an error.
                            cbVertictal.Checked = !flag2 && ((IReadonlyPrimitiveValue)primValue).GetLogical(evaluationContext, true);
                            continue;
                        case 8:
                            this.mtbItemTypes.Text = str2;
                            continue;
                        case 9:
                            Color res3;
                            if (!flag2 && !(res3 = this.ColorConvert(workbook, activeCell, node, evaluationContext)).IsNoDefinedColor())
                            {
                                cpTotal.Color = res3;
                                continue;
                            }
                            cpTotal.Color = Color.FromArgb(-7553180);
                            continue;
                        default:
                            continue;
                    }
                }
                this.SetIsFormulaSparklineCheckBox(false, false, false);
            }
            finally
            {
                evaluationContext.ExitContext();
            }
            // Controls are listed in argument index order, the same order as the switch cases
            // above.
            this.AttachValueChangedEvent(new Control[10]
            {
        (Control) this.mtbPoints,
        (Control) this.tbPointIndex,
        (Control) this.mtbLabels,
        (Control) this.tbMin,
        (Control) this.tbMax,
        (Control) this.cpPositive,
        (Control) this.cpNegative,
        (Control) this.cbVertictal,
        (Control) this.mtbItemTypes,
        (Control) this.cpTotal
            });
        }

        /// <summary>
        /// Bit index of ModifyFlags selects between edited and original text; with flags equal to
        /// 32 only index 5 is rebuilt from the positive picker, while index 3 returns StringArg[3].
        /// The result is false whenever the text is null or empty.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            Workbook workbook = (Workbook)spread.AsWorkbook();
            param = string.Empty;
            if ((this.ModifyFlags & 1 << index) != 0)
            {
                switch (index)
                {
                    case 0:
                        // Range boxes go through GetRangeAsText rather than their raw Text.
                        param = this.GetRangeAsText(this.mtbPoints);
                        break;
                    case 1:
                        param = this.tbPointIndex.Text;
                        break;
                    case 2:
                        param = this.GetRangeAsText(this.mtbLabels);
                        break;
                    case 3:
                        param = this.tbMin.Text;
                        break;
                    case 4:
                        param = this.tbMax.Text;
                        break;
                    case 5:
                        // Picker colors are turned back into formula text against this workbook.
                        param = this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook)workbook, this.cpPositive.Color);
                        break;
                    case 6:
                        param = this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook)workbook, this.cpNegative.Color);
                        break;
                    case 7:
                        // An unchecked box yields empty text, so this argument reports false
                        // instead of passing a FALSE literal.
                        param = this.cbVertictal.Checked ? "TRUE" : string.Empty;
                        break;
                    case 8:
                        param = this.GetRangeAsText(this.mtbItemTypes);
                        break;
                    case 9:
                        param = this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook)workbook, this.cpTotal.Color);
                        break;
                }
            }
            else
                param = this.StringArg[index];
            return !string.IsNullOrEmpty(param);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Each handler added here has a matching removal in OnClosed.
            this.mtbPoints.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbPoints.Leave += new EventHandler(this.ModelessTextBox_Leave);
            this.mtbItemTypes.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbItemTypes.Leave += new EventHandler(this.ModelessTextBox_Leave);
            this.mtbLabels.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbLabels.Leave += new EventHandler(this.ModelessTextBox_Leave);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Removes exactly the six subscriptions made in OnShown.
            this.mtbPoints.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbPoints.Leave -= new EventHandler(this.ModelessTextBox_Leave);
            this.mtbItemTypes.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbItemTypes.Leave -= new EventHandler(this.ModelessTextBox_Leave);
            this.mtbLabels.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbLabels.Leave -= new EventHandler(this.ModelessTextBox_Leave);
        }

        protected override string FunctionName
        {
            get
            {
                return "CASCADESPARKLINE";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a four-column, five-row table of label and input pairs. Columns 1 and 3 each take
        /// half of the spare width, and each row takes a fifth of the height. Tab indices run 0 to
        /// 18, alternating label and input in reading order. The load handler later replaces the
        /// caption texts set here and sets AutoExcludeSheetName on the range boxes.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lblPoints = new Label();
            this.lblPointIndex = new Label();
            this.lblMin = new Label();
            this.lblMax = new Label();
            this.lblPositiveColor = new Label();
            this.lblNegativeColor = new Label();
            this.lblLabels = new Label();
            this.lblItemTypes = new Label();
            this.lblColorTotal = new Label();
            this.cbVertictal = new CheckBox();
            this.mtbPoints = new ModelessTextBox();
            this.mtbLabels = new ModelessTextBox();
            this.mtbItemTypes = new ModelessTextBox();
            this.cpPositive = new QuickColor(false, false);
            this.cpNegative = new QuickColor(false, false);
            this.cpTotal = new QuickColor(false, false);
            this.tbMin = new TextBox();
            this.tbPointIndex = new TextBox();
            this.tbMax = new TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Controls.Add(this.lblPoints, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblPointIndex, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblMin, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMax, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblPositiveColor, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblNegativeColor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblLabels, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblItemTypes, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblColorTotal, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.cbVertictal, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this.mtbPoints, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.mtbLabels, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.mtbItemTypes, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.cpPositive, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.cpNegative, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.cpTotal, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.tbMin, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbPointIndex, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbMax, 3, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(494, 157);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Padding = new Padding(0);
            this.tableLayoutPanel1.TabIndex = 0;
            this.lblPoints.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblPoints.AutoSize = true;
            this.lblPoints.Location = new System.Drawing.Point(10, 0);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.TabIndex = 0;
            this.lblPoints.Text = "Points";
            this.lblPoints.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPointIndex.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblPointIndex.AutoSize = true;
            this.lblPointIndex.Location = new System.Drawing.Point(250, 0);
            this.lblPointIndex.Name = "lblPointIndex";
            this.lblPointIndex.TabIndex = 2;
            this.lblPointIndex.Text = "Point Index";
            this.lblPointIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMin.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(10, 31);
            this.lblMin.Name = "lblMin";
            this.lblMin.TabIndex = 4;
            this.lblMin.Text = "Minimum";
            this.lblMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMax.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(250, 31);
            this.lblMax.Name = "lblMax";
            this.lblMax.TabIndex = 6;
            this.lblMax.Text = "Maximum";
            this.lblMax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPositiveColor.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblPositiveColor.AutoSize = true;
            this.lblPositiveColor.Location = new System.Drawing.Point(10, 62);
            this.lblPositiveColor.Name = "lblPositiveColor";
            this.lblPositiveColor.TabIndex = 8;
            this.lblPositiveColor.Text = "Positive Color";
            this.lblPositiveColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblNegativeColor.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblNegativeColor.AutoSize = true;
            this.lblNegativeColor.Location = new System.Drawing.Point(250, 62);
            this.lblNegativeColor.Name = "lblNegativeColor";
            this.lblNegativeColor.TabIndex = 10;
            this.lblNegativeColor.Text = "Negative Color";
            this.lblNegativeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblLabels.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblLabels.AutoSize = true;
            this.lblLabels.Location = new System.Drawing.Point(10, 93);
            this.lblLabels.Name = "lblLabels";
            this.lblLabels.TabIndex = 12;
            this.lblLabels.Text = "Labels";
            this.lblLabels.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblItemTypes.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblItemTypes.AutoSize = true;
            this.lblItemTypes.Location = new System.Drawing.Point(250, 93);
            this.lblItemTypes.Name = "lblItemTypes";
            this.lblItemTypes.TabIndex = 14;
            this.lblItemTypes.Text = "Item Types";
            this.lblItemTypes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblColorTotal.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.lblColorTotal.AutoSize = true;
            this.lblColorTotal.Location = new System.Drawing.Point(10, 124);
            this.lblColorTotal.Name = "lblColorTotal";
            this.lblColorTotal.TabIndex = 16;
            this.lblColorTotal.Text = "Color Total";
            this.lblColorTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cbVertictal.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.cbVertictal.AutoSize = true;
            this.cbVertictal.Location = new System.Drawing.Point(253, 124);
            this.cbVertictal.Name = "cbVertictal";
            this.cbVertictal.Size = new System.Drawing.Size(64, 33);
            this.cbVertictal.TabIndex = 18;
            this.cbVertictal.Text = "Vertictal";
            this.cbVertictal.UseVisualStyleBackColor = true;
            this.mtbPoints.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbPoints.AutoExcludeSheetName = false;
            this.mtbPoints.DisableText = "";
            this.mtbPoints.FormulaAsRelative = true;
            this.mtbPoints.IsCompact = false;
            this.mtbPoints.LastText = "";
            this.mtbPoints.Location = new System.Drawing.Point(87, 4);
            this.mtbPoints.Name = "mtbPoints";
            this.mtbPoints.Width = 150;
            this.mtbPoints.TabIndex = 1;
            this.mtbLabels.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbLabels.AutoExcludeSheetName = false;
            this.mtbLabels.DisableText = "";
            this.mtbLabels.FormulaAsRelative = true;
            this.mtbLabels.IsCompact = false;
            this.mtbLabels.LastText = "";
            this.mtbLabels.Location = new System.Drawing.Point(87, 97);
            this.mtbLabels.Name = "mtbLabels";
            this.mtbLabels.Width = 150;
            this.mtbLabels.TabIndex = 13;
            this.mtbItemTypes.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbItemTypes.AutoExcludeSheetName = false;
            this.mtbItemTypes.DisableText = "";
            this.mtbItemTypes.FormulaAsRelative = true;
            this.mtbItemTypes.IsCompact = false;
            this.mtbItemTypes.LastText = "";
            this.mtbItemTypes.Location = new System.Drawing.Point(333, 97);
            this.mtbItemTypes.Name = "mtbItemTypes";
            this.mtbItemTypes.Width = 150;
            this.mtbItemTypes.TabIndex = 15;
            this.cpPositive.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpPositive.AnchorSize = new System.Drawing.Size(150, 21);
            this.cpPositive.BackColor = System.Drawing.Color.White;
            this.cpPositive.DockSide = DropDownControl.eDockSide.Left;
            this.cpPositive.Location = new System.Drawing.Point(87, 67);
            this.cpPositive.Name = "cpPositive";
            this.cpPositive.Size = new System.Drawing.Size(150, 21);
            this.cpPositive.TabIndex = 9;
            this.cpNegative.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpNegative.AnchorSize = new System.Drawing.Size(151, 21);
            this.cpNegative.BackColor = System.Drawing.Color.White;
            this.cpNegative.DockSide = DropDownControl.eDockSide.Left;
            this.cpNegative.Location = new System.Drawing.Point(333, 67);
            this.cpNegative.Name = "cpNegative";
            this.cpNegative.Size = new System.Drawing.Size(151, 21);
            this.cpNegative.TabIndex = 11;
            this.cpTotal.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpTotal.AnchorSize = new System.Drawing.Size(150, 21);
            this.cpTotal.BackColor = System.Drawing.Color.White;
            this.cpTotal.DockSide = DropDownControl.eDockSide.Left;
            this.cpTotal.Location = new System.Drawing.Point(87, 130);
            this.cpTotal.Name = "cpTotal";
            this.cpTotal.Size = new System.Drawing.Size(150, 21);
            this.cpTotal.TabIndex = 17;
            this.tbMin.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbMin.Location = new System.Drawing.Point(87, 36);
            this.tbMin.Name = "tbMin";
            this.tbMin.Size = new System.Drawing.Size(150, 20);
            this.tbMin.TabIndex = 5;
            this.tbPointIndex.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbPointIndex.Location = new System.Drawing.Point(333, 5);
            this.tbPointIndex.Name = "tbPointIndex";
            this.tbPointIndex.Size = new System.Drawing.Size(151, 20);
            this.tbPointIndex.TabIndex = 3;
            this.tbMax.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbMax.Location = new System.Drawing.Point(333, 36);
            this.tbMax.Name = "tbMax";
            this.tbMax.Size = new System.Drawing.Size(151, 20);
            this.tbMax.TabIndex = 7;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Padding = new Padding(6, 3, 6, 6);
            this.ClientSize = new System.Drawing.Size(494, 198);
            this.Controls.Add((Control)this.tableLayoutPanel1);
            this.Name = "CascadeSparklineSettingForm";
            this.Text = "CascadeSparklineSettingForm";
            this.Load += new EventHandler(this.CascadeSparklineSettingForm_Load);
            this.Controls.SetChildIndex((Control)this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
