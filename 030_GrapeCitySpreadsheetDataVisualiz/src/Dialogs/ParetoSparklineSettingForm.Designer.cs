namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using System.Windows.Forms;
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class ParetoSparklineSettingForm : InputFormulaForm
    {
        protected override string FunctionName { get { return "PARETOSPARKLINE"; } }

        public ParetoSparklineSettingForm(RalraNo spread) : base(spread)
        {
            MaxArgs = 12;
        }

        string[] formulas;
        #region Designer support definitions
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblPoint;
        private System.Windows.Forms.Label lblColorRange;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.Label lblLabel;
        private System.Windows.Forms.Label lblPointIndex;
        private System.Windows.Forms.Label lblHighlight;
        private System.Windows.Forms.Label lblTarget2;
        private System.Windows.Forms.CheckBox cbVertical;
        private ModelessTextBox mtbPoints;
        private ModelessTextBox mtbColorRange;
        private TextBox tbTarget;
        private TextBox tbPointIndex;
        private TextBox tbHighlight;
        private TextBox tbTarget2;
        private  ComboBox cbLabel;
        #endregion
        #region Initialize
        protected override System.Windows.Forms.Control
            InitializeMainControl()
        {
            this.InitializeComponent();
            return tableLayoutPanel1;
        }
        #endregion
        #region Preview
        private void Form_Load(object sender, System.EventArgs e)
        {
            var res = new FarPoint.MultilingualResourcesManager(typeof(ParetoSparklineSettingForm));
            lblColorRange.Text = res.GetString("txtColorRange");
            cbLabel.Items.AddRange(new string[] { res.GetString("txtNone"), res.GetString("txtCumulated"), res.GetString("txtSingle") });
            ((ComboBox)cbLabel).DropDownStyle = ComboBoxStyle.DropDownList;
            lblHighlight.Text = res.GetString("txtHighlightPosition");
            lblLabel.Text = res.GetString("txtLabel");
            this.Text = res.GetString("txtParetoSparklineSetting");
            lblPointIndex.Text = res.GetString("txtPointIndex");
            lblPoint.Text = res.GetString("txtPoints");
            lblTarget.Text = res.GetString("txtTarget");
            lblTarget2.Text = res.GetString("txtTarget2");
            cbVertical.Text = res.GetString("txtVertical");
            var workbook = (Workbook)spread.AsWorkbook();
            var sheet = workbook.ActiveSheet;
            var selection = spread.ActiveSheet;

            SetIsFormulaSparklineCheckBox(false, false, false);

            var Context = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            var range = sheet.ActiveCell;
            if (range != null)
            {
                int row;
                int column;
                sheet.View.GetActiveCell(out row, out column);
                Context.EnterContext(sheet, row, column);
                try
                {
                    TargetCell = new CellReference(row, column);
                    var isA1 = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
                    var localizedFormula = isA1 ? sheet.ActiveCell.Formula : sheet.ActiveCell.FormulaR1C1;
                    var exprSpark = sheet.ParseFormula(localizedFormula, row, column, isA1, false);
                    formulas = new string[MaxArgs];
                    var count = exprSpark == null ? 0 : exprSpark.NodeCount;
                    for (int i = 0; i < MaxArgs; ++i)
                    {
                        string str;
                        bool IsEmpty;
                        GrapeCity.CalcEngine.IValue ret;
                        if (i < count)
                        {
                            var node = exprSpark.GetNode((int)i);
                            formulas[i] = str = sheet.UnparseFormula(node, row, column, isA1);
                            sheet.Evaluate(row, column, node, out ret, false);
                            IsEmpty = ret.ValueType == GrapeCity.CalcEngine.ValueType.Empty;
                        }
                        else
                        {
                            str = string.Empty;
                            IsEmpty = true;
                            ret = null;
                        }
                        switch (i)
                        {
                            case 0:
                                mtbPoints.Text = str;
                                break;
                            case 1:
                                tbPointIndex.Text = str;
                                break;
                            case 2:
                                mtbColorRange.Text = str;
                                break;
                            case 3:
                                tbTarget.Text = str;
                                break;
                            case 4:
                                tbTarget2.Text = str;
                                break;
                            case 5:
                                tbHighlight.Text = str;
                                break;
                            case 6:
                                cbLabel.SelectedIndex = (!IsEmpty && (int)((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)ret).GetNumber(Context, true) != 0) ? (int)((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)ret).GetNumber(Context, true) : 0;
                                break;
                            case 7:
                                cbVertical.Checked = !IsEmpty && ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)ret).GetLogical(Context, true);
                                break;
                            default:
                                formulas[i] = str;
                                break;
                        }
                    }
                }
                finally
                {
                    Context.ExitContext();
                }
                AttachValueChangedEvent(new Control[] { mtbPoints, tbPointIndex, mtbColorRange, tbTarget, tbTarget2, tbHighlight, cbLabel, cbVertical });
            }
        }
        protected override bool GetParameter(int index, out string param)
        {
            param = string.Empty;
            if ((ModifyFlags & (1 << index)) != 0)
            {
                switch (index)
                {
                    case 0:
                        param = GetRangeAsText((ModelessTextBox)mtbPoints);
                        break;
                    case 1:
                        param = tbPointIndex.Text;
                        break;
                    case 2:
                        param = GetRangeAsText((ModelessTextBox)mtbColorRange);
                        break;
                    case 3:
                        param = tbTarget.Text;
                        break;
                    case 4:
                        param = tbTarget2.Text;
                        break;
                    case 5:
                        param = tbHighlight.Text;
                        break;
                    case 6:
                        if (((ComboBox)cbLabel).SelectedIndex != 0) param = ((ComboBox)cbLabel).SelectedIndex.ToString();
                        break;
                    case 7:
                        if (cbVertical.Checked) param = "TRUE";
                        break;
                }
            }
            else param = formulas[index];
            return !string.IsNullOrEmpty(param);
        }
        #endregion

        #region Designer Code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPoint = new System.Windows.Forms.Label();
            this.lblColorRange = new System.Windows.Forms.Label();
            this.lblTarget = new System.Windows.Forms.Label();
            this.lblLabel = new System.Windows.Forms.Label();
            this.lblPointIndex = new System.Windows.Forms.Label();
            this.lblHighlight = new System.Windows.Forms.Label();
            this.lblTarget2 = new System.Windows.Forms.Label();
            this.cbVertical = new System.Windows.Forms.CheckBox();
            this.mtbPoints = new ModelessTextBox();
            this.mtbColorRange = new ModelessTextBox();
            this.tbTarget = new System.Windows.Forms.TextBox();
            this.tbPointIndex = new System.Windows.Forms.TextBox();
            this.tbHighlight = new System.Windows.Forms.TextBox();
            this.tbTarget2 = new System.Windows.Forms.TextBox();
            this.cbLabel = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblPoint, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblColorRange, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTarget, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblPointIndex, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblHighlight, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTarget2, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbVertical, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.mtbPoints, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.mtbColorRange, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbTarget, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.tbPointIndex, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbHighlight, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbTarget2, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbLabel, 1, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(473, 119);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblPoint
            // 
            this.lblPoint.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPoint.AutoSize = true;
            this.lblPoint.Location = new System.Drawing.Point(5, 8);
            this.lblPoint.Name = "lblPoint";
            this.lblPoint.Size = new System.Drawing.Size(41, 13);
            this.lblPoint.TabIndex = 0;
            this.lblPoint.Text = "lblPoint";
            // 
            // lblColorRange
            // 
            this.lblColorRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblColorRange.AutoSize = true;
            this.lblColorRange.Location = new System.Drawing.Point(5, 37);
            this.lblColorRange.Name = "lblColorRange";
            this.lblColorRange.Size = new System.Drawing.Size(73, 13);
            this.lblColorRange.TabIndex = 4;
            this.lblColorRange.Text = "lblColorRange";
            // 
            // lblTarget
            // 
            this.lblTarget.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTarget.AutoSize = true;
            this.lblTarget.Location = new System.Drawing.Point(5, 66);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(48, 13);
            this.lblTarget.TabIndex = 7;
            this.lblTarget.Text = "lblTarget";
            // 
            // lblLabel
            // 
            this.lblLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLabel.AutoSize = true;
            this.lblLabel.Location = new System.Drawing.Point(5, 96);
            this.lblLabel.Name = "lblLabel";
            this.lblLabel.Size = new System.Drawing.Size(43, 13);
            this.lblLabel.TabIndex = 11;
            this.lblLabel.Text = "lblLabel";
            // 
            // lblPointIndex
            // 
            this.lblPointIndex.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPointIndex.AutoSize = true;
            this.lblPointIndex.Location = new System.Drawing.Point(239, 8);
            this.lblPointIndex.Name = "lblPointIndex";
            this.lblPointIndex.Size = new System.Drawing.Size(67, 13);
            this.lblPointIndex.TabIndex = 2;
            this.lblPointIndex.Text = "lblPointIndex";
            // 
            // lblHighlight
            // 
            this.lblHighlight.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblHighlight.AutoSize = true;
            this.lblHighlight.Location = new System.Drawing.Point(239, 37);
            this.lblHighlight.Name = "lblHighlight";
            this.lblHighlight.Size = new System.Drawing.Size(58, 13);
            this.lblHighlight.TabIndex = 5;
            this.lblHighlight.Text = "lblHighlight";
            // 
            // lblTarget2
            // 
            this.lblTarget2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTarget2.AutoSize = true;
            this.lblTarget2.Location = new System.Drawing.Point(239, 66);
            this.lblTarget2.Name = "lblTarget2";
            this.lblTarget2.Size = new System.Drawing.Size(54, 13);
            this.lblTarget2.TabIndex = 9;
            this.lblTarget2.Text = "lblTarget2";
            // 
            // cbVertical
            // 
            this.cbVertical.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbVertical.AutoSize = true;
            this.cbVertical.Location = new System.Drawing.Point(242, 94);
            this.cbVertical.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.cbVertical.Name = "cbVertical";
            this.cbVertical.Size = new System.Drawing.Size(73, 17);
            this.cbVertical.TabIndex = 13;
            this.cbVertical.Text = "cbVertical";
            this.cbVertical.UseVisualStyleBackColor = true;
            // 
            // mtbPoints
            // 
            this.mtbPoints.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbPoints.AutoExcludeSheetName = true;
            this.mtbPoints.DisableText = "";
            this.mtbPoints.FormulaAsRelative = true;
            this.mtbPoints.IsCompact = false;
            this.mtbPoints.LastText = "";
            this.mtbPoints.Location = new System.Drawing.Point(84, 3);
            this.mtbPoints.Margin = new System.Windows.Forms.Padding(0);
            this.mtbPoints.Name = "mtbPoints";
            this.mtbPoints.Size = new System.Drawing.Size(149, 22);
            this.mtbPoints.TabIndex = 1;
            // 
            // mtbColorRange
            // 
            this.mtbColorRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbColorRange.AutoExcludeSheetName = true;
            this.mtbColorRange.DisableText = "";
            this.mtbColorRange.FormulaAsRelative = true;
            this.mtbColorRange.IsCompact = false;
            this.mtbColorRange.LastText = "";
            this.mtbColorRange.Location = new System.Drawing.Point(84, 32);
            this.mtbColorRange.Margin = new System.Windows.Forms.Padding(0);
            this.mtbColorRange.Name = "mtbColorRange";
            this.mtbColorRange.Size = new System.Drawing.Size(149, 22);
            this.mtbColorRange.TabIndex = 4;
            // 
            // tbTarget
            // 
            this.tbTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTarget.Location = new System.Drawing.Point(84, 62);
            this.tbTarget.Margin = new System.Windows.Forms.Padding(0);
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(149, 20);
            this.tbTarget.TabIndex = 8;
            // 
            // tbPointIndex
            // 
            this.tbPointIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPointIndex.Location = new System.Drawing.Point(321, 4);
            this.tbPointIndex.Name = "tbPointIndex";
            this.tbPointIndex.Size = new System.Drawing.Size(145, 20);
            this.tbPointIndex.TabIndex = 3;
            // 
            // tbHighlight
            // 
            this.tbHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbHighlight.Location = new System.Drawing.Point(321, 33);
            this.tbHighlight.Name = "tbHighlight";
            this.tbHighlight.Size = new System.Drawing.Size(145, 20);
            this.tbHighlight.TabIndex = 6;
            // 
            // tbTarget2
            // 
            this.tbTarget2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTarget2.Location = new System.Drawing.Point(321, 62);
            this.tbTarget2.Name = "tbTarget2";
            this.tbTarget2.Size = new System.Drawing.Size(145, 20);
            this.tbTarget2.TabIndex = 10;
            // 
            // cbLabel
            // 
            this.cbLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLabel.FormattingEnabled = true;
            this.cbLabel.Location = new System.Drawing.Point(84, 92);
            this.cbLabel.Margin = new System.Windows.Forms.Padding(0);
            this.cbLabel.Name = "cbLabel";
            this.cbLabel.Size = new System.Drawing.Size(149, 21);
            this.cbLabel.TabIndex = 12;
            // 
            // ParetoSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.Form_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();

        }
        #endregion Designer Code
    }
}
