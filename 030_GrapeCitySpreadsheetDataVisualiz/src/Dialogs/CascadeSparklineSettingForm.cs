/*
 * A dialog that edits the arguments of a CASCADESPARKLINE formula in the active cell. When the
 * form loads, it parses that cell's formula and unparses each of up to ten argument nodes into
 * _args. It also fills one control per argument position, evaluating the color and logical
 * arguments to set the pickers and the checkbox. GetParameter later returns, for each argument
 * index, either the matching control's current value, when that index's bit is set in ModifyFlags,
 * or the originally parsed argument text. Parsing and evaluation run inside an evaluation context
 * entered for the active sheet and cell and exited in a finally block.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
    using FarPoint;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Color = GrapeCity.Spreadsheet.Color;
    using ValueType = GrapeCity.CalcEngine.ValueType;
    using CellReference = GrapeCity.Spreadsheet.CellReference; // the TargetCell's type

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class CascadeSparklineSettingForm : InputFormulaForm
    {
        private CascadeSparklineFunction _function;
        /// <summary>
        /// Unparsed text of each original argument, indexed by argument position 0 to 9. Positions
        /// beyond the parsed node count stay null, so GetParameter reports them as absent.
        /// </summary>
        private string[] _args;
        private IContainer components;
        private TableLayoutPanel mainPanel;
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
        private ColorPicker cpPositive;
        private ColorPicker cpNegative;
        private ColorPicker cpTotal;
        private TextBox tbMin;
        private TextBox tbPointIndex;
        private TextBox tbMax;
        protected override string FunctionName => "CASCADESPARKLINE";
        /// <summary>
        /// MaxArgs is assigned before _args is allocated because the array length is taken from it.
        /// </summary>
        public CascadeSparklineSettingForm(RalraNo spread) : base(spread)
        {
            MaxArgs = 10;
            _args = new string[MaxArgs];
        }

        public CascadeSparklineSettingForm(RalraNo spread, CascadeSparklineFunction function) : this(spread)
        {
            _function = function;
            InitializeForm(function);
        }


        private void InitializeForm(CascadeSparklineFunction function)
        {

        }

        /// <summary>
        /// When NeedProcessKey accepts the key, C, N and O open the positive, negative and total
        /// color drop-downs and consume the key. Masking with Keys.KeyCode drops modifiers, so
        /// Alt+C also matches C. Any other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, ActiveControl))
            {
                ColorPicker colorPicker = null;
                
                switch (keyData & Keys.KeyCode)
                {
                    case Keys.C:
                        colorPicker = cpPositive;
                        break;
                    case Keys.N:
                        colorPicker = cpNegative;
                        break;
                    case Keys.O:
                        colorPicker = cpTotal;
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

        /// <summary>
        /// InitializeComponent must run here so that mainPanel exists before it is returned as the
        /// form's content.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            InitializeComponent();
            return mainPanel;
        }

        /// <summary>
        /// Reads the active cell's formula and pushes each argument into its control. If there is
        /// no active cell, the controls keep their designer defaults and no change events are
        /// attached.
        /// </summary>
        private void CascadeSparklineSettingForm_Load(object sender, EventArgs e)
        {
            Workbook workbook = (Workbook)spread.AsWorkbook();
            Worksheet worksheet = workbook.ActiveSheet;

            var localResManager = new MultilingualResourcesManager(typeof(CascadeSparklineSettingForm));

            cbVertictal.Text = localResManager.GetString("cbVertictal");
            Text = localResManager.GetString("lblCascadeSparklineSetting");
            lblColorTotal.Text = localResManager.GetString("lblColorTotal");
            lblItemTypes.Text = localResManager.GetString("lblItemTypes");
            lblLabels.Text = localResManager.GetString("lblLabels");
            lblMax.Text = localResManager.GetString("lblMax");
            lblMin.Text = localResManager.GetString("lblMin");
            lblNegativeColor.Text = localResManager.GetString("lblNegativeColor");
            lblPointIndex.Text = localResManager.GetString("lblPointIndex");
            lblPoints.Text = localResManager.GetString("lblPoints");
            lblPositiveColor.Text = localResManager.GetString("lblPositiveColor");

            // Overrides the false set in InitializeComponent, since these properties are only
            // assigned after the controls are built.
            mtbLabels.AutoExcludeSheetName = true;
            mtbPoints.AutoExcludeSheetName = true;
            mtbItemTypes.AutoExcludeSheetName = true;

            ScatterSparklineSettingForm.InitializeColorPicker(cpNegative, workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(cpPositive, workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(cpTotal, workbook);

            var ctx = workbook.WorkbookSet.CalculationEngine.EvaluationContext;

            IRange activeCell = worksheet.ActiveCell;

            if (activeCell != null)
            {
                int row, col;
                worksheet.View.GetActiveCell(out row, out col);
                // Set this worksheet as context for getting formula
                ctx.EnterContext(worksheet, row, col);
                try
                {
                    // The same flag selects Formula or FormulaR1C1 and is passed to both
                    // ParseFormula and UnparseFormula, so the argument text comes back in the
                    // engine's current reference style.
                    bool isRelative = workbook.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
                    string formula = isRelative ? activeCell.Formula : activeCell.FormulaR1C1;

                    // store origin cell
                    this.TargetCell = new CellReference(activeCell.Row, activeCell.Column);

                    Expression expr = worksheet.ParseFormula(formula, row, col, isRelative, false);
                    IValue value = null;
                    bool isEmpty;
                    // A null expression gives a node count of 0, so every position takes the empty
                    // branch and gets its default.
                    int nodeCnt = expr?.NodeCount ?? 0;
                    string arg;
                    Expression node = null;
                    Color color;

                    // The loop walks all ten positions, not just the parsed ones, so missing
                    // trailing arguments still reset their controls to empty text or default
                    // colors.
                    for (int i = 0; i < MaxArgs; i++)
                    {
                        if (i < nodeCnt)
                        {
                            node = expr.GetNode(i);
                            _args[i] = arg = worksheet.UnparseFormula(node, row, col, isRelative);
                            worksheet.Evaluate(row, col, node, out value, false);
                            // An omitted argument evaluates to Empty; this flag decides whether a
                            // color or logical value is read at all.
                            isEmpty = value.ValueType == ValueType.Empty;
                        }
                        else
                        {
                            arg = string.Empty;
                            isEmpty = true;
                        }

                        switch (i)
                        {
                            case 0:
                                this.mtbPoints.Text = arg;
                                break;
                            case 1:
                                tbPointIndex.Text = arg;
                                break;
                            case 2:
                                mtbLabels.Text = arg;
                                break;
                            case 3:
                                tbMin.Text = arg;
                                break;
                            case 4:
                                tbMax.Text = arg;
                                break;
                            case 5:
                                // The picker takes the converted color only when the argument is
                                // present and ColorConvert yields a defined color. Otherwise it
                                // falls back to a fixed ARGB default, which is the same value used
                                // for the total color.
                                if (!isEmpty && !(color = ColorConvert(workbook, activeCell, node, ctx)).IsNoDefinedColor())
                                    cpPositive.Color = color;
                                else
                                    cpPositive.Color = Color.FromArgb(-7553180);
                                break;
                            case 6:
                                if (!isEmpty && !(color = ColorConvert(workbook, activeCell, node, ctx)).IsNoDefinedColor())
                                    cpNegative.Color = color;
                                else
                                    cpNegative.Color = Color.FromArgb(-2727859);
                                break;
                            case 7:
                                // Checked only when the argument exists and evaluates to logical
                                // true. Because isEmpty is false only for parsed nodes, value here
                                // always belongs to the current argument.
                                cbVertictal.Checked = !isEmpty && value.GetLogical(ctx, true);
                                break;
                            case 8:
                                mtbItemTypes.Text = arg;
                                break;
                            case 9:
                                if (!isEmpty && !(color = ColorConvert(workbook, activeCell, node, ctx)).IsNoDefinedColor())
                                    cpTotal.Color = color;
                                else
                                    cpTotal.Color = Color.FromArgb(-7553180);
                                break;
                        }
                    }

                    SetIsFormulaSparklineCheckBox(false, false, false);
                }
                finally
                {
                    // Running ExitContext in finally keeps it paired with EnterContext even if
                    // parsing or evaluation throws.
                    ctx.ExitContext();
                }

                // Controls are passed in argument order 0 to 9, which is the same index order that
                // GetParameter uses.
                this.AttachValueChangedEvent(mtbPoints, tbPointIndex, mtbLabels, tbMin, tbMax, cpPositive, cpNegative, cbVertictal, mtbItemTypes, cpTotal);
            }
        }

        /// <summary>
        /// Returns true only when the resulting text is non-empty, so an empty result means the
        /// argument at that index is left out.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            Workbook wb = (Workbook)spread.AsWorkbook();
            param = string.Empty;

            // Each index has its own bit. For example, index 5 tests 1 << 5 = 32, and if that bit
            // is set in ModifyFlags, the positive color is converted back to formula text from the
            // picker.
            if ((ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0:
                        param = GetRangeAsText(mtbPoints);
                        break;
                    case 1:
                        param = tbPointIndex.Text;
                        break;
                    case 2:
                        param = GetRangeAsText(mtbLabels);
                        break;
                    case 3:
                        param = tbMin.Text;
                        break;
                    case 4:
                        param = tbMax.Text;
                        break;
                    case 5:
                        param = ColorConvertBack(wb, cpPositive.Color);
                        break;
                    case 6:
                        param = ColorConvertBack(wb, cpNegative.Color);
                        break;
                    case 7:
                        // An unchecked box yields empty text, so the vertical argument is dropped
                        // rather than written as FALSE.
                        param = cbVertictal.Checked ? "TRUE" : string.Empty;
                        break;
                    case 8:
                        param = GetRangeAsText(mtbItemTypes);
                        break;
                    case 9:
                        param = ColorConvertBack(wb, cpTotal.Color);
                        break;
                }
            }
            else
            {
                // Unmodified arguments reuse their original unparsed text. An index past the
                // parsed node count yields null here and therefore returns false.
                param = this._args[index];
            }

            return !string.IsNullOrEmpty(param);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Disposes the designer component container, when one exists, before the base disposal
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a four-column grid of label and control pairs across five rows of 29 pixels
        /// each. The two percent-sized columns split the extra width between the two input columns.
        /// The Load handler is attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPanel = new TableLayoutPanel();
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
            this.cpPositive = new ColorPicker();
            this.cpNegative = new ColorPicker();
            this.cpTotal = new ColorPicker();
            this.tbMin = new TextBox();
            this.tbPointIndex = new TextBox();
            this.tbMax = new TextBox();
            this.mainPanel.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.ColumnCount = 4;
            this.mainPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mainPanel.Controls.Add(this.lblPoints, 0, 0);
            this.mainPanel.Controls.Add(this.lblPointIndex, 2, 0);
            this.mainPanel.Controls.Add(this.lblMin, 0, 1);
            this.mainPanel.Controls.Add(this.lblMax, 2, 1);
            this.mainPanel.Controls.Add(this.lblPositiveColor, 0, 2);
            this.mainPanel.Controls.Add(this.lblNegativeColor, 2, 2);
            this.mainPanel.Controls.Add(this.lblLabels, 0, 3);
            this.mainPanel.Controls.Add(this.lblItemTypes, 2, 3);
            this.mainPanel.Controls.Add(this.lblColorTotal, 0, 4);
            this.mainPanel.Controls.Add(this.cbVertictal, 2, 4);
            this.mainPanel.Controls.Add(this.mtbPoints, 1, 0);
            this.mainPanel.Controls.Add(this.mtbLabels, 1, 3);
            this.mainPanel.Controls.Add(this.mtbItemTypes, 3, 3);
            this.mainPanel.Controls.Add(this.cpPositive, 1, 2);
            this.mainPanel.Controls.Add(this.cpNegative, 3, 2);
            this.mainPanel.Controls.Add(this.cpTotal, 1, 4);
            this.mainPanel.Controls.Add(this.tbMin, 1, 1);
            this.mainPanel.Controls.Add(this.tbPointIndex, 3, 0);
            this.mainPanel.Controls.Add(this.tbMax, 3, 1);
            this.mainPanel.Location = new Point(0, 0);
            this.mainPanel.Name = "tableLayoutPanel1";
            this.mainPanel.RowCount = 5;
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainPanel.Size = new Size(494, 157);
            this.mainPanel.TabIndex = 0;
            // 
            // lblPoints
            // 
            this.lblPoints.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPoints.AutoSize = true;
            this.lblPoints.Location = new Point(10, 0);
            this.lblPoints.Name = "lblPoints";
            this.lblPoints.TabIndex = 0;
            this.lblPoints.Text = "Points";
            this.lblPoints.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblPointIndex
            // 
            this.lblPointIndex.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPointIndex.AutoSize = true;
            this.lblPointIndex.Location = new Point(250, 0);
            this.lblPointIndex.Name = "lblPointIndex";
            this.lblPointIndex.TabIndex = 2;
            this.lblPointIndex.Text = "Point Index";
            this.lblPointIndex.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMin
            // 
            this.lblMin.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new Point(10, 31);
            this.lblMin.Name = "lblMin";
            this.lblMin.TabIndex = 4;
            this.lblMin.Text = "Minimum";
            this.lblMin.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMax
            // 
            this.lblMax.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new Point(250, 31);
            this.lblMax.Name = "lblMax";
            this.lblMax.TabIndex = 6;
            this.lblMax.Text = "Maximum";
            this.lblMax.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblPositiveColor
            // 
            this.lblPositiveColor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblPositiveColor.AutoSize = true;
            this.lblPositiveColor.Location = new Point(10, 62);
            this.lblPositiveColor.Name = "lblPositiveColor";
            this.lblPositiveColor.TabIndex = 8;
            this.lblPositiveColor.Text = "Positive Color";
            this.lblPositiveColor.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblNegativeColor
            // 
            this.lblNegativeColor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblNegativeColor.AutoSize = true;
            this.lblNegativeColor.Location = new Point(250, 62);
            this.lblNegativeColor.Name = "lblNegativeColor";
            this.lblNegativeColor.TabIndex = 10;
            this.lblNegativeColor.Text = "Negative Color";
            this.lblNegativeColor.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblLabels
            // 
            this.lblLabels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblLabels.AutoSize = true;
            this.lblLabels.Location = new Point(10, 93);
            this.lblLabels.Name = "lblLabels";
            this.lblLabels.TabIndex = 12;
            this.lblLabels.Text = "Labels";
            this.lblLabels.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblItemTypes
            // 
            this.lblItemTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblItemTypes.AutoSize = true;
            this.lblItemTypes.Location = new Point(250, 93);
            this.lblItemTypes.Name = "lblItemTypes";
            this.lblItemTypes.TabIndex = 14;
            this.lblItemTypes.Text = "Item Types";
            this.lblItemTypes.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblColorTotal
            // 
            this.lblColorTotal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblColorTotal.AutoSize = true;
            this.lblColorTotal.Location = new Point(10, 124);
            this.lblColorTotal.Name = "lblColorTotal";
            this.lblColorTotal.TabIndex = 16;
            this.lblColorTotal.Text = "Color Total";
            this.lblColorTotal.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // cbVertictal
            // 
            this.cbVertictal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbVertictal.AutoSize = true;
            this.cbVertictal.Location = new Point(253, 124);
            this.cbVertictal.Name = "cbVertictal";
            this.cbVertictal.Size = new Size(64, 33);
            this.cbVertictal.TabIndex = 18;
            this.cbVertictal.Text = "Vertictal";
            this.cbVertictal.UseVisualStyleBackColor = true;
            // 
            // mtbPoints
            // 
            this.mtbPoints.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbPoints.AutoExcludeSheetName = false;
            this.mtbPoints.DisableText = "";
            this.mtbPoints.FormulaAsRelative = true;
            this.mtbPoints.IsCompact = false;
            this.mtbPoints.LastText = "";
            this.mtbPoints.Location = new Point(87, 4);
            this.mtbPoints.Margin = new Padding(0);
            this.mtbPoints.Name = "mtbPoints";
            this.mtbPoints.Width = 150;
            this.mtbPoints.TabIndex = 1;
            // 
            // mtbLabels
            // 
            this.mtbLabels.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbLabels.AutoExcludeSheetName = false;
            this.mtbLabels.DisableText = "";
            this.mtbLabels.FormulaAsRelative = true;
            this.mtbLabels.IsCompact = false;
            this.mtbLabels.LastText = "";
            this.mtbLabels.Location = new Point(87, 97);
            this.mtbLabels.Margin = new Padding(0);
            this.mtbLabels.Name = "mtbLabels";
            this.mtbLabels.Width = 150;
            this.mtbLabels.TabIndex = 13;
            // 
            // mtbItemTypes
            // 
            this.mtbItemTypes.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.mtbItemTypes.AutoExcludeSheetName = false;
            this.mtbItemTypes.DisableText = "";
            this.mtbItemTypes.FormulaAsRelative = true;
            this.mtbItemTypes.IsCompact = false;
            this.mtbItemTypes.LastText = "";
            this.mtbItemTypes.Location = new Point(333, 97);
            this.mtbItemTypes.Margin = new Padding(0);
            this.mtbItemTypes.Name = "mtbItemTypes";
            this.mtbItemTypes.Width = 150;
            this.mtbItemTypes.TabIndex = 15;
            // 
            // cpPositive
            // 
            this.cpPositive.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpPositive.BackColor = System.Drawing.Color.White;
            this.cpPositive.Location = new Point(87, 67);
            this.cpPositive.Margin = new Padding(0);
            this.cpPositive.Name = "cpPositive";
            this.cpPositive.Size = new Size(150, 21);
            this.cpPositive.TabIndex = 9;
            // 
            // cpNegative
            // 
            this.cpNegative.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpNegative.BackColor = System.Drawing.Color.White;
            this.cpNegative.Location = new Point(333, 67);
            this.cpNegative.Margin = new Padding(0);
            this.cpNegative.Name = "cpNegative";
            this.cpNegative.Size = new Size(151, 21);
            this.cpNegative.TabIndex = 11;
            // 
            // cpTotal
            // 
            this.cpTotal.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cpTotal.BackColor = System.Drawing.Color.White;
            this.cpTotal.Location = new Point(87, 130);
            this.cpTotal.Margin = new Padding(0);
            this.cpTotal.Name = "cpTotal";
            this.cpTotal.Size = new Size(150, 21);
            this.cpTotal.TabIndex = 17;
            // 
            // tbMin
            // 
            this.tbMin.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbMin.Location = new Point(87, 36);
            this.tbMin.Margin = new Padding(0);
            this.tbMin.Name = "tbMin";
            this.tbMin.Size = new Size(150, 20);
            this.tbMin.TabIndex = 5;
            // 
            // tbPointIndex
            // 
            this.tbPointIndex.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbPointIndex.Location = new Point(333, 5);
            this.tbPointIndex.Margin = new Padding(0);
            this.tbPointIndex.Name = "tbPointIndex";
            this.tbPointIndex.Size = new Size(151, 20);
            this.tbPointIndex.TabIndex = 3;
            // 
            // tbMax
            // 
            this.tbMax.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tbMax.Location = new Point(333, 36);
            this.tbMax.Margin = new Padding(0);
            this.tbMax.Name = "tbMax";
            this.tbMax.Size = new Size(151, 20);
            this.tbMax.TabIndex = 7;
            // 
            // CascadeSparklineSettingForm
            // 
            this.Load += new EventHandler(this.CascadeSparklineSettingForm_Load);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
        }
    }
}
