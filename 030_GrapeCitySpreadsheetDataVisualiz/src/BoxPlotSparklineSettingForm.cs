/*
 * Builds or edits a BOXPLOTSPARKLINE formula for the active cell through ten controls, one per
 * formula argument. On load the form maps the controls to argument positions, localizes their
 * texts and sets defaults. If the active cell already holds a formula, it parses that formula and
 * fills each control from the matching argument, evaluating the class, boolean, style and color
 * arguments. It then hooks change tracking. GetParameter later returns each argument either as the
 * original text kept in _parameters or, when the control for that index was modified, rebuilt from
 * the control, so Load must run before GetParameter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;

namespace GrapeCity.Spreadsheet.DataVisualization
{
    /// <summary>
    /// BoxPlotSparkline公式创建窗口
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class BoxPlotSparklineSettingForm : InputFormulaForm
    {
        private BoxPlotlineFunction boxplotFunc;
        /// <summary>
        /// Number of formula arguments the form handles; it sizes both arr and _parameters and is
        /// also handed to the base form as MaxArgs.
        /// </summary>
        private const int PARAM_NUM = 10;
        /// <summary>
        /// Controls indexed by argument position: arr[i] edits argument i, so the order set in
        /// SetControlsTag must match the argument order that Load and GetParameter switch on.
        /// </summary>
        private Control[] arr;
        /// <summary>
        /// Argument texts unparsed from the existing formula, by position; entries stay null for
        /// arguments the formula did not have, which GetParameter reports as absent unless that
        /// control was modified.
        /// </summary>
        private string[] _parameters;

        protected override string FunctionName => "BOXPLOTSPARKLINE";

        /// <summary>
        /// 初始化 BoxPlotSparklineSettingForm 类的新实例。
        /// </summary>
        public BoxPlotSparklineSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化 BoxPlotSparklineSettingForm 类的新实例。
        /// </summary>
        /// <param name="spread">Spread 控件。</param>
        public BoxPlotSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread)
            : base(spread)
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化 BoxPlotSparklineSettingForm 类的新实例。
        /// </summary>
        /// <param name="spread">Spread 控件。</param>
        /// <param name="function">图表函数。</param>
        public BoxPlotSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread, BoxPlotlineFunction function)
            : base(spread)
        {
            // Stored before InitializeComponent runs, so the field is already set when the
            // designer code executes.
            boxplotFunc = function;
            InitializeComponent();
            InitForm(function);
        }

        private void InitForm(BoxPlotlineFunction func)
        {
        }
        /// <summary>
        /// Replaces the designer's literal texts with localized strings; cmbClass items are left as
        /// they are because their text is written into the formula as a literal.
        /// </summary>
        private void SetControlsText()
        {
            var resourceManager = new FarPoint.MultilingualResourcesManager(typeof(BoxPlotSparklineSettingForm));
            this.Text = resourceManager.GetString("this.Text");
            this.lblPoints.Text = resourceManager.GetString("lblPoints");
            this.lblBoxPlotClass.Text = resourceManager.GetString("lblBoxPlotClass");
            this.lblScaleStart.Text = resourceManager.GetString("lblScaleStart");
            this.lblScaleEnd.Text = resourceManager.GetString("lblScaleEnd");
            this.lblAcceptableStart.Text = resourceManager.GetString("lblAcceptableStart");
            this.lblAcceptableEnd.Text = resourceManager.GetString("lblAcceptableEnd");
            this.lblColorScheme.Text = resourceManager.GetString("lblColorScheme");
            this.lblStyle.Text = resourceManager.GetString("lblStyle");
            this.chkAverage.Text = resourceManager.GetString("chkShowAverage");
            this.chkVertical.Text = resourceManager.GetString("chkVertical");
            // The style items are re-added in the same order, so index 0 stays the classical style
            // and index 1 the new one, as Load and GetParameter expect.
            this.cmbStyle.Items.Clear();
            this.cmbStyle.Items.AddRange(new object[] { resourceManager.GetString("cmpItemClassical"), resourceManager.GetString("cmpItemNew") });
        }


        /// <summary>
        /// Creates both arrays; it must run before the existing formula is read into them and
        /// before AttachEvents walks arr.
        /// </summary>
        private void SetControlsTag()
        {
            _parameters = new string[PARAM_NUM];
            arr = new Control[PARAM_NUM];
            arr[0] = txtPoints;
            arr[1] = cmbClass;
            arr[2] = chkAverage;
            arr[3] = txtScaleStart;
            arr[4] = txtScaleEnd;
            arr[5] = txtAcceptableStart;
            arr[6] = txtAcceptableEnd;
            arr[7] = qclSchemeColor;
            arr[8] = cmbStyle;
            arr[9] = chkVertical;
        }

        /// <summary>
        /// Registers value-changed tracking for every mapped control and the base form's
        /// enter/leave handlers on the points box.
        /// </summary>
        private void AttachEvents(bool isAttach = true)
        {
            AttachValueChangedEvent(arr);
            this.txtPoints.Enter += ModelessTextBox_Enter;
            this.txtPoints.Leave += ModelessTextBox_Leave;
        }

        /// <summary>
        /// Only the Points argument is checked: it must be non-empty and, after an optional leading
        /// "=" is dropped, valid as a value array formula relative to the active cell.
        /// </summary>
        public override bool IsValidFormula()
        {
            string s;
            bool ret = !string.IsNullOrEmpty(s = txtPoints.Text.Trim());
            if (ret)
            {
                var sheetView = spread.ActiveSheet as FarPoint.Win.Spread.SheetView;
                int rowIndex = sheetView.ActiveRowIndex;
                int colIndex = sheetView.ActiveColumnIndex;

                if (s.StartsWith("=", StringComparison.Ordinal))
                {
                    s = s.Substring(1);
                }
                ret = IsValidValueArrayFormula(s, rowIndex, colIndex);
            }
            // On failure the user is warned and focus returns to the points box, so the base form
            // receives false and the formula is not accepted.
            if (!ret)
            {
                MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), SpreadResource.GetString("RalraNo.FarpointSpread"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                txtPoints.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters here: arrays first, then texts and defaults (class "5ns", first style,
        /// light gray), then any existing formula overrides those defaults.
        /// </summary>
        private void BoxPlotSparklineSettingForm_Load(object sender, EventArgs e)
        {
            SetControlsTag();
            SetControlsText();
            SetIsFormulaSparklineCheckBox(false, false, false);
            var workbook = (Workbook)spread.AsWorkbook();
            var worksheet = workbook.ActiveSheet;
            this.qclSchemeColor.AttachWorkbook(workbook);
            this.cmbClass.SelectedIndex = 0;
            this.cmbStyle.SelectedIndex = 0;
            this.qclSchemeColor.Color = Spreadsheet.Color.FromArgb(System.Drawing.Color.LightGray.ToArgb());

            // The context is entered at the active cell so that evaluating argument nodes resolves
            // relative references there; ExitContext in the finally block pairs with it.
            var evalContext = workbook.WorkbookSet.CalculationEngine.EvaluationContext;

            var cel = worksheet.ActiveCell;
            if (cel != null)
            {
                int row, col;
                worksheet.View.GetActiveCell(out row, out col);
                evalContext.EnterContext(worksheet, row, col);
                try
                {
                    TargetCell = new CellReference(row, col);
                    var h = cel.HasFormula;
                    var isA1 = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    var text = isA1 ? cel.Formula : cel.FormulaR1C1;

                    if (h.HasValue && h.Value && !string.IsNullOrEmpty(text))
                    {
                        var exp = worksheet.ParseFormula(text, row, col, isA1);
                        // If the formula cannot be parsed, has no nodes, or NodeCount minus one
                        // exceeds the engine's argument limit, the defaults stay and the form is
                        // still made editable.
                        if (exp == null || exp.NodeCount == 0 || exp.NodeCount - 1 > GrapeCity.CalcEngine.Function.MaxSupportedArguments)
                        {
                            MaxArgs = PARAM_NUM;
                            AttachEvents();
                            return;
                        }

                        int n = exp.NodeCount;

                        // The bound on both counts means extra arguments beyond ten are ignored,
                        // and a shorter formula leaves the remaining controls at their defaults.
                        for (var i = 0; i < n && i < PARAM_NUM; i++)
                        {
                            var node = exp.GetNode(i);
                            // Unparsed in the sheet's current reference style; arguments the user
                            // does not touch are written back from this text unchanged.
                            _parameters[i] = worksheet.UnparseFormula(node, cel.Row, cel.Column, isA1);
                            switch (i)
                            {
                                case 0:
                                    (arr[i] as FarPoint.Win.Spread.ModelessTextBox).Text = _parameters[i];
                                    break;
                                // The class is evaluated to text and looked up among the combo
                                // items; text not in the list gives IndexOf -1, which clears the
                                // selection, while empty text selects the first class.
                                case 1:
                                    {
                                        GrapeCity.CalcEngine.IValue clsValue;
                                        worksheet.Evaluate(cel.Row, cel.Column, node, out clsValue, false);
                                        string clsString = (clsValue as GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetText(evalContext, true);
                                        if (string.IsNullOrEmpty(clsString) == false)
                                        {
                                            this.cmbClass.SelectedIndex = this.cmbClass.Items.IndexOf(clsString);
                                        }
                                        else
                                        {
                                            this.cmbClass.SelectedIndex = 0;
                                        }
                                    }
                                    break;
                                case 2:
                                    {
                                        GrapeCity.CalcEngine.IValue boValue;
                                        worksheet.Evaluate(cel.Row, cel.Column, node, out boValue, false);
                                        this.chkAverage.Checked = (boValue as GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetLogical(evalContext, true);
                                    }
                                    break;
                                case 9:
                                    {
                                        GrapeCity.CalcEngine.IValue boValue;
                                        worksheet.Evaluate(cel.Row, cel.Column, node, out boValue, false);
                                        this.chkVertical.Checked = (boValue as GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetLogical(evalContext, true);
                                    }
                                    break;
                                // The style value is truncated to an int: 0 selects the classical
                                // item and 1 the new one, so 1.7 becomes 1 (new) while 2 or -1
                                // clears the selection.
                                case 8:
                                    {
                                        GrapeCity.CalcEngine.IValue indexValue;
                                        worksheet.Evaluate(cel.Row, cel.Column, node, out indexValue, false);
                                        var index = (int)(indexValue as GrapeCity.CalcEngine.IReadonlyPrimitiveValue).GetNumber(evalContext, true);
                                        if (index >= 0 && index < this.cmbStyle.Items.Count)
                                        {
                                            this.cmbStyle.SelectedIndex = index;
                                        }
                                        else
                                        {
                                            this.cmbStyle.SelectedIndex = -1;
                                        }
                                    }
                                    break;
                                // The color argument is converted by the base helper; an undefined
                                // color leaves the light gray default in place.
                                case 7:
                                    var color = ColorConvert(workbook, cel, node, evalContext);
                                    if (!color.IsNoDefinedColor())
                                    {
                                        this.qclSchemeColor.Color = color;
                                    }
                                    break;

                                // Indices 3 to 6 are the plain TextBoxes for the scale and
                                // acceptable bounds; they receive the unparsed text, so a
                                // reference or expression is shown as written.
                                default:
                                    var tb = (TextBox)arr[i];
                                    tb.Text = _parameters[i];
                                    break;
                            }
                        }
                    }
                }
                finally
                {
                    evalContext.ExitContext();
                }
            }

            // Both paths that leave the method set MaxArgs and attach events, so change tracking
            // starts only after the controls have been filled.
            MaxArgs = PARAM_NUM;
            AttachEvents();
        }

        /// <summary>
        /// Index i maps to bit i of ModifyFlags; for example, a modified average checkbox (index 2)
        /// sets bit value 4. It returns false on empty text, signalling that the argument is
        /// absent.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = _parameters[index];
            if ((ModifyFlags & (1 << index)) != 0)
            {
                var workbook = spread.AsWorkbook();
                switch (index)
                {
                    case 1:
                        // The selected class is emitted as a quoted string literal, for example
                        // tukey becomes "tukey".
                        param = $"\"{cmbClass.Items[cmbClass.SelectedIndex].ToString()}\"";
                        break;
                    case 2:
                        param = chkAverage.Checked ? "TRUE" : "FALSE";
                        break;
                    case 9:
                        param = chkVertical.Checked ? "TRUE" : "FALSE";
                        break;
                    case 8:
                        // The classical style yields empty text, so the argument is reported as
                        // absent; any other selection writes 1.
                        param = this.cmbStyle.SelectedIndex != 0 ? "1" : "";
                        break;
                    case 0:
                        // The range text is taken from the points box through the base helper
                        // rather than read from its raw Text.
                        param = GetRangeAsText(txtPoints);
                        break;
                    case 7:
                        param = ColorConvertBack(workbook, qclSchemeColor.Color);
                        break;

                    default:
                        // For indices 3 to 6 the trimmed text is used, so whitespace-only input
                        // counts as an absent argument.
                        param = ((TextBox)arr[index]).Text.Trim();
                        break;
                }
            }
            return !string.IsNullOrEmpty(param);
        }
    }
}
