/*
 * Edits the arguments of a BOXPLOTSPARKLINE formula through a dialog. InitializeMainControl builds
 * and localizes the controls. Load then maps argument positions 0 to 9 onto controls and, if the
 * active cell already holds a formula, parses it and fills each control from its argument.
 * Arguments 1, 2, 7, 8 and 9 are evaluated rather than shown as raw text. _paramList keeps each
 * argument's original text, and GetParameter returns that text unless the argument's bit in
 * ModifyFlags is set, in which case it rebuilds the text from the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using FarPoint;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using IWorkbook = GrapeCity.Spreadsheet.IWorkbook;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class BoxPlotSparklineSettingForm : InputFormulaForm
    {
        #region private variables

        /// <summary>
        /// Set only by the two-argument constructor; it stays null when the single-argument
        /// constructor is used.
        /// </summary>
        private BoxPlotlineFunction _boxPlotFunc;

        /// <summary>
        /// Number of formula arguments the dialog handles; it sizes both arrays below and is handed
        /// to the base form as MaxArgs at the end of Load.
        /// </summary>
        const int _maxArgs = 10;
        /// <summary>
        /// Index i holds the control for formula argument i, filled by InitParameters.
        /// </summary>
        private Control[] _ctrls;
        /// <summary>
        /// Unparsed text of each argument from the existing formula; entries stay null for
        /// positions the formula lacks, and GetParameter falls back to them.
        /// </summary>
        private string[] _paramList;
        #endregion

        #region constructors
        public BoxPlotSparklineSettingForm(RalraNo spread)
            : base(spread)
        {
        }

        public BoxPlotSparklineSettingForm(RalraNo spread, BoxPlotlineFunction function)
            : base(spread)
        {
            _boxPlotFunc = function;
            InitControlValues(function);
        }
        #endregion

        #region public properties

        protected override string FunctionName
        {
            get { return "BOXPLOTSPARKLINE"; }
        }
        #endregion

        #region private methods

        private void InitControlValues(BoxPlotlineFunction function)
        {
        }

        /// <summary>
        /// Overwrites the designer's texts with localized strings. The style items are cleared and
        /// re-added so that index 0 is the classical style and index 1 the new one, which is the
        /// numbering Load and GetParameter use for argument 8.
        /// </summary>
        private void InitUi()
        {
            var res = new MultilingualResourcesManager(typeof(BoxPlotSparklineSettingForm));
            this.Text = res.GetString("this.Text");
            lblPoints.Text = res.GetString("lblPoints");
            lblBoxPlotClass.Text = res.GetString("lblBoxPlotClass");
            lblScaleStart.Text = res.GetString("lblScaleStart");
            lblScaleEnd.Text = res.GetString("lblScaleEnd");
            lblAcceptableStart.Text = res.GetString("lblAcceptableStart");
            lblAcceptableEnd.Text = res.GetString("lblAcceptableEnd");
            lblColorScheme.Text = res.GetString("lblColorScheme");
            lblStyle.Text = res.GetString("lblStyle");
            checkBoxShowAverage.Text = res.GetString("chkShowAverage");
            checkBoxVertical.Text = res.GetString("chkVertical");

            comboBoxStyle.Items.Clear();
            comboBoxStyle.Items.AddRange(new string[]
                                             {
                                                 res.GetString("cmpItemClassical"),
                                                 res.GetString("cmpItemNew")
                                             });
        }

        /// <summary>
        /// The order here is the argument order. The Load switch and the default branch in
        /// GetParameter cast the control to TextBox, and only positions 3 to 6, the four scale and
        /// acceptable boxes, reach that branch.
        /// </summary>
        private void InitParameters()
        {
            _paramList = new string[_maxArgs];
            _ctrls = new Control[_maxArgs];
            _ctrls[0] = txtPoints;
            _ctrls[1] = comboBoxBoxPlotClass;
            _ctrls[2] = checkBoxShowAverage;
            _ctrls[3] = txtScaleStart;
            _ctrls[4] = txtScaleEnd;
            _ctrls[5] = txtAcceptableStart;
            _ctrls[6] = txtAcceptableEnd;
            _ctrls[7] = qclSchemeColor;
            _ctrls[8]  = comboBoxStyle;
            _ctrls[9] = checkBoxVertical;
        }

        /// <summary>
        /// Runs after InitParameters at the end of Load, because _ctrls is null until then.
        /// </summary>
        private void AttachEvents(bool attach = true)
        {
            AttachValueChangedEvent(_ctrls);
        }

        /// <summary>
        /// Only the points argument is checked. A leading "=" is stripped, so "=A1:A10" is tested
        /// as "A1:A10" relative to the active cell. On failure a warning is shown and focus returns
        /// to the points box.
        /// </summary>
        public override bool IsValidFormula()
        {
            string valStr = (txtPoints.Text).Trim();
            bool ret = !string.IsNullOrEmpty(valStr);
            if (ret)
            {
                // 检查取值范围是否合格
                var sv = spread.ActiveSheet;
                var row = sv.ActiveRowIndex;
                var col = sv.ActiveColumnIndex;
                if (valStr.StartsWith("="))
                {
                    valStr = valStr.Substring(1);
                }
                ret = IsValidValueArrayFormula(valStr, row, col);
            }
            if (!ret)
            {
                MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), spread.MessageBoxCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtPoints.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// When NeedProcessKey accepts the key, C opens the color picker's drop-down and the key is
        /// consumed; every other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, this.ActiveControl))
            {
                Keys keyCode = keyData & Keys.KeyCode;
                if (keyCode == Keys.C)
                {
                    qclSchemeColor.ShowDropDown();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion


        #region override methods

        /// <summary>
        /// InitializeComponent has to run before InitUi, which writes to the controls it creates;
        /// the table panel is returned as the dialog's main content.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            InitializeComponent();
            InitUi();
            return this.tableLayoutPanel1;
        }

        private void BoxPlotSparklineSettingForm_Load(object sender, EventArgs e)
        {
            // The arrays must exist before the argument loop below writes into them.
            InitParameters();
            SetIsFormulaSparklineCheckBox(false, false, false);

            Workbook workbook = (Workbook)spread.AsWorkbook();
            Worksheet sheet = workbook.ActiveSheet;

            ScatterSparklineSettingForm.InitializeColorPicker(qclSchemeColor, workbook);

            comboBoxBoxPlotClass.SelectedIndex = 0;
            comboBoxStyle.SelectedIndex = 0;
            // Light gray is the starting scheme color, kept unless argument 7 of an existing
            // formula gives a defined color.
            qclSchemeColor.Color = Color.FromArgb(System.Drawing.Color.LightGray.ToArgb());
            IEvaluationContext ctx = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange activeCell = sheet.ActiveCell;
            if (activeCell != null)
            {
                sheet.View.GetActiveCell(out var activeRowIndex, out var activeColumnIndex);
                // Entering the context at the active cell lets relative references and the
                // evaluations below resolve against that cell; the finally block exits it even on
                // the early returns.
                ctx.EnterContext(sheet, activeRowIndex, activeColumnIndex);
                try
                {
                    TargetCell = new CellReference(activeRowIndex, activeColumnIndex);

                    // 分解原公式并将公式中的参数提取出来显示到控件中
                    bool? hasFormula = activeCell.HasFormula;
                    // The formula is read in the sheet's reference style, and the same flag is
                    // passed to parsing and unparsing so the text round-trips in that style.
                    bool useA1RefStyle = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    string formulaStr = useA1RefStyle ? activeCell.Formula : activeCell.FormulaR1C1;

                    if (hasFormula != null && (bool)hasFormula && !string.IsNullOrEmpty(formulaStr))
                    {
                        Expression formula = sheet.ParseFormula(formulaStr, activeRowIndex, activeColumnIndex, useA1RefStyle);
                        if (formula == null)
                        {
                            return;
                        }
                        int n = formula.NodeCount;
                        // Each node is one argument. A formula with no arguments, or with more
                        // than the supported maximum, is left alone; the loop also stops at ten,
                        // so further nodes are ignored.
                        if (n == 0 || n - 1 > Function.MaxSupportedArguments)
                        {
                            return;
                        }

                        for (int i = 0; i < n && i < _maxArgs; i++)
                        {
                            var exp = formula.GetNode(i);
                            _paramList[i] = sheet.UnparseFormula(exp, activeCell.Row, activeCell.Column, useA1RefStyle);
                            switch (i)
                            {
                                case 0:
                                    txtPoints.Text = _paramList[i];
                                    break;
                                case 1:
                                    {
                                        sheet.Evaluate(activeCell.Row, activeCell.Column, exp, out var exval, false);
                                        string seriesType = exval.GetText(ctx);
                                        // An empty result selects index 0 ("5ns"). Text that is
                                        // not one of the items makes IndexOf return -1, which
                                        // leaves nothing selected.
                                        comboBoxBoxPlotClass.SelectedIndex = string.IsNullOrEmpty(seriesType)
                                                                                   ? 0
                                                                                   : comboBoxBoxPlotClass.Items.IndexOf(seriesType);
                                        break;
                                    }
                                case 7:
                                    {
                                        Color color = ColorConvert(workbook, activeCell, exp, ctx);
                                        if (!color.IsNoDefinedColor())
                                        {
                                            qclSchemeColor.Color = color;
                                        }
                                        break;
                                    }
                                case 8:
                                    sheet.Evaluate(activeCell.Row, activeCell.Column, exp, out var value, false);
                                    // The style value is cast to int, so 1 selects the second item
                                    // while 2 or -1 clear the selection.
                                    var item = (int)value.GetNumber(ctx);
                                    if (item >= 0 && item < comboBoxStyle.Items.Count)
                                    {
                                        comboBoxStyle.SelectedIndex = item;
                                    }
                                    else
                                    {
                                        comboBoxStyle.SelectedIndex = -1;
                                    }
                                    break;
                                case 2:
                                    sheet.Evaluate(activeCell.Row, activeCell.Column, exp, out var exval1, false);
                                    checkBoxShowAverage.Checked = exval1.GetLogical(ctx);
                                    break;
                                case 9:
                                    sheet.Evaluate(activeCell.Row, activeCell.Column, exp, out var exval2, false);
                                    checkBoxVertical.Checked = exval2.GetLogical(ctx);
                                    break;
                                default:
                                    // Reached for positions 3 to 6, which show the argument's
                                    // unparsed text as is.
                                    TextBox tb = (TextBox)_ctrls[i];
                                    tb.Text = _paramList[i];
                                    break;
                            }
                        }
                    }
                }
                finally
                {
                    ctx.ExitContext();
                }
            }
            this.MaxArgs = _maxArgs;
            AttachEvents();
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="param">参数字符串值</param>
        /// <returns>获取成功返回true，失败返回false</returns>
        protected override bool GetParameter(int index, out string param)
        {
            // Starts from the original text, so an argument the user did not touch is passed back
            // exactly as it was written.
            param = _paramList[index];
            // Bit n of ModifyFlags marks argument n as changed; for example, index 2 is tested
            // with mask 4.
            if ((ModifyFlags & (1 << index)) != 0) // 是否修改了
            {
                Workbook workbook = (Workbook)spread.AsWorkbook();
                switch (index)
                {
                    case 1:
                        // The selected class is wrapped in double quotes, so choosing tukey yields
                        // "tukey" as a string literal.
                        param = string.Format("\"{0}\"", comboBoxBoxPlotClass.Items[comboBoxBoxPlotClass.SelectedIndex].ToString());
                        break;
                    case 2:
                        param = checkBoxShowAverage.Checked ? "TRUE" : "FALSE";
                        break;
                    case 9:
                        param = checkBoxVertical.Checked ? "TRUE" : "FALSE";
                        break;
                    case 8:
                        // The first style gives an empty string, so GetParameter returns false for
                        // it; the second gives "1".
                        param = comboBoxStyle.SelectedIndex == 0 ? "" : "1";
                        break;
                    case 0:
                        param = GetRangeAsText(txtPoints);
                        break;
                    case 7:
                        // The picked color is turned back into formula text by the workbook-aware
                        // helper, the counterpart of ColorConvert in Load.
                        param = ColorConvertBack(workbook, this.qclSchemeColor.Color);
                        break;
                    default:
                        TextBox tb = (TextBox)_ctrls[index];
                        param = tb.Text.Trim();
                        break;
                }
            }

            // A null or empty result reports the argument as absent, which is the case for unset
            // positions and for the first style.
            return !string.IsNullOrEmpty(param);
        }
        #endregion
    }
}
