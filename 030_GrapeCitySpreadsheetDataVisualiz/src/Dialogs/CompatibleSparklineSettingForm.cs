/*
 * Lets the user edit the arguments of a compatible sparkline formula in the active cell through a
 * Windows Forms dialog. On load, the active cell's formula is parsed. Each of its first five
 * argument nodes is unparsed and evaluated, and the results fill the range boxes and the
 * orientation combos. The key/value pairs of the fifth argument are applied to a SparklineSetting
 * object, which then sets the check boxes and the axis and empty-cell combos. The nested style
 * dialog edits colors and line weight directly on that same setting object. When the base form
 * asks for each argument, GetParameter returns the original text for unchanged arguments and
 * rebuilds changed ones from the controls, turning the fifth into a two-column array constant.
 */
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using FarPoint;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.CalcEngine;
    using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using ValueType = GrapeCity.CalcEngine.ValueType;

    /// <summary>
    /// Dialog whose shared state is one SparklineSetting plus the inherited ModifyFlags.
    /// GetParameter treats bit n as a change to argument n, and any flag value of 16 or more as a
    /// change to the options argument.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CompatibleSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Filled from the formula's options during load, edited in place by the style dialog, and
        /// read by GetParameter when writing colors and line weight.
        /// </summary>
        private SparklineSetting compatibleSparkline;

        /// <summary>
        /// Baseline empty-cell mode (NotPlotted, set in the constructor). GetParameter writes the
        /// "deca" option only when the combo index differs from this value cast to int.
        /// </summary>
        private readonly DisplayBlanksAs _displayBlanksAs;
        /// <summary>
        /// Line weight of a fresh default setting. "lw" is written only when the current weight is
        /// not equal to it.
        /// </summary>
        readonly double _lineWeight;
        /// <summary>
        /// Unparsed text of each original argument, indexed 0 to 4. Slots for arguments the formula
        /// lacks stay null, so an unchanged missing argument comes back from GetParameter as
        /// absent.
        /// </summary>
        private string[] _strFormulas;
        private string _functionName;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Chosen in the constructor from the first letter of the active formula.
        /// </summary>
        protected override string FunctionName
        {
            get { return _functionName; }
        }

        /// <summary>
        /// Keys passed to StyleSettingForm.GetParam. StyleSetting_click expects a Color for each
        /// color key and a double for LineWeight, and skips any result of another type.
        /// </summary>
        internal enum ParamKey
        {
            NegativeColor,
            MarkersColor,
            AxisColor,
            SeriesColor,
            HighColor,
            LowColor,
            FirstColor,
            LastColor,
            LineWeight
        }

        /// <summary>
        /// This is compatible dialog
        /// </summary>
        public CompatibleSparklineSettingForm(RalraNo spread) : base(spread)
        {
            // Equals signs are trimmed so the first character is the function's first letter, e.g.
            // "=LINESPARKLINE(A1:A5)" starts with "L".
            string formula = spread.ActiveSheet.ActiveCell.Formula.Trim('=');
            // Five arguments, handled by position in the load switch: data, data orientation, date
            // axis data, date axis orientation, options.
            MaxArgs = 5;
            // Only the first letter decides: "L" gives the line function, "W" win/loss, and
            // anything else, including an empty formula, the column function.
            if (formula.StartsWith("L"))
            {
                _functionName = "LINESPARKLINE";
            }
            else if (formula.StartsWith("W"))
            {
                _functionName = "WINLOSSSPARKLINE";
            }
            else
            {
                _functionName = "COLUMNSPARKLINE";
            }

            // Must exist before the load handler stores the unparsed argument texts.
            _strFormulas = new string[MaxArgs];
            // Created before load so options read from the formula are applied on top of defaults,
            // and so the two baselines below hold default values rather than the cell's.
            this.compatibleSparkline = CompatibleSparklineFunction.CreateDefaultSetting();
            this.compatibleSparkline.DisplayBlanksAs = DisplayBlanksAs.NotPlotted;
            this._displayBlanksAs = this.compatibleSparkline.DisplayBlanksAs;
            this._lineWeight = this.compatibleSparkline.LineWeight;
        }

        private void MinAxisTypedComboxBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Items are Individual, Group, Custom, so only index 2 (Custom) enables the manual
            // minimum box. A null sender leaves it disabled.
            nuManualMin.Enabled = comboBox != null && comboBox.SelectedIndex > 1;
        }

        private void MaxAxisTypedComboxBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Same rule for the manual maximum box.
            nuManualMax.Enabled = comboBox != null && comboBox.SelectedIndex > 1;
        }

        private void StyleSetting_click(object sender, System.EventArgs e)
        {
            // The style dialog receives the shared setting object. The values read back below are
            // copied onto that same object.
            StyleSettingForm dlg = new StyleSettingForm((Workbook)spread.AsWorkbook(), compatibleSparkline, ResourceManager);
            dlg.ShowDialog();

            // Nothing is copied unless the user confirmed with OK and the style dialog reports at
            // least one change.
            if ((dlg.DialogResult == DialogResult.OK) && (dlg.ModifyFlags != 0))
            {
                object param;
                param = dlg.GetParam(ParamKey.NegativeColor);
                // A null or differently typed result leaves the matching property unchanged. The
                // same check repeats for each key below.
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    GrapeCity.Spreadsheet.Color color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.NegativeColor = color;
                }
                param = dlg.GetParam(ParamKey.MarkersColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.MarkersColor = color;
                }
                param = dlg.GetParam(ParamKey.AxisColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.AxisColor = color;
                }
                param = dlg.GetParam(ParamKey.SeriesColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.SeriesColor = color;
                }
                param = dlg.GetParam(ParamKey.HighColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.HighColor = color;
                }
                param = dlg.GetParam(ParamKey.LowColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.LowColor = color;
                }
                param = dlg.GetParam(ParamKey.FirstColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.FirstColor = color;
                }
                param = dlg.GetParam(ParamKey.LastColor);
                if (param is GrapeCity.Spreadsheet.Color)
                {
                    var color = (GrapeCity.Spreadsheet.Color)param;
                    compatibleSparkline.LastColor = color;
                }
                param = dlg.GetParam(ParamKey.LineWeight);
                if (param is double)
                {
                    var lineWeight = (double)param;
                    compatibleSparkline.LineWeight = lineWeight;
                }

                // Bit 4 (value 16) marks the options argument as changed, so GetParameter rebuilds
                // it, including the colors and weight set here.
                ModifyFlags |= 16;
            }
        }

        /// <summary>
        /// Builds the designer controls and hands the outer table to the base form as its content.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            this.InitializeComponent();
            return this.tableLayoutPanel1;
        }

        private void CompatibleSparklineSetting_Load(object sender, System.EventArgs e)
        {
            MultilingualResourcesManager resources = new MultilingualResourcesManager(typeof(CompatibleSparklineSettingForm));
            SetIsFormulaSparklineCheckBox(false, false, false);
            this.Text = resources.GetString("txtCompatibleSparklineSetting");

            this.lblData.Text = resources.GetString("lblData");
            lblDataOrientation.Text = resources.GetString("txtDataOrientation");
            this.lblData2.Text = resources.GetString("txtData");
            this.lblDateAxisData.Text = resources.GetString("txtDateAxisData");
            lblDateAxisOrientation.Text = resources.GetString("txtDateAxisOrientation");
            lblDisplayEmptyCellAs.Text = resources.GetString("txtDisplayEmptyCellsAs");
            lblShow.Text = resources.GetString("txtShowdata");
            lblShow.Text = resources.GetString("txtShow");
            this.cbShowFirst.Text = resources.GetString("txtShowFirst");
            this.cbShowLast.Text = resources.GetString("txtShowLast");
            this.cbShowHigh.Text = resources.GetString("txtShowHigh");
            this.cbShowLow.Text = resources.GetString("txtShowLow");
            this.cbShowNegative.Text = resources.GetString("txtShowNegative");
            this.cbShowMarkers.Text = resources.GetString("txtShowMarkers");
            lblGroup.Text = resources.GetString("txtGroup");
            this.lblMinAxisType.Text = resources.GetString("txtMinAxisType");
            this.lblMaxAxisType.Text = resources.GetString("txtMaxAxisType");
            this.lblManualMin.Text = resources.GetString("txtManualMin");
            this.lblManualMax.Text = resources.GetString("txtManualMax");
            this.cbRightToLeft.Text = resources.GetString("txtRightToLeft");
            this.cbDisplayXAxis.Text = resources.GetString("txtDisplayXAxis");
            lblStyle.Text = resources.GetString("txtStyle");
            this.cbShowData.Text = resources.GetString("txtShowdata");
            this.btnStyleSetting.Text = resources.GetString("txtStyleSetting");

            // Data Orientation and Date Axis Orientation
            this.cbDataOrientation.Items.Add(resources.GetString("txtVertical"));
            this.cbDataOrientation.Items.Add(resources.GetString("txtHorizontal"));
            // The selected index is itself the orientation value: GetParameter writes
            // SelectedIndex as the argument, so 0 is Vertical and 1 Horizontal.
            this.cbDataOrientation.SelectedIndex = 0;
            this.cbDateAxisOrientation.Items.Add(resources.GetString("txtVertical"));
            this.cbDateAxisOrientation.Items.Add(resources.GetString("txtHorizontal"));
            this.cbDateAxisOrientation.SelectedIndex = 0;
            //DisplayEmptyCellAs
            this.cbDisplayEmptyCellAs.Items.Add(resources.GetString("txtGaps"));
            this.cbDisplayEmptyCellAs.Items.Add(resources.GetString("txtZero"));
            this.cbDisplayEmptyCellAs.Items.Add(resources.GetString("txtConnect"));
            // Item order must stay Gaps, Zero, Connect. The load switch maps NotPlotted to 0 and
            // Zero to 1, and GetParameter casts the index back to DisplayBlanksAs.
            cbDisplayEmptyCellAs.SelectedIndex = 0;
            //Group
            this.cbMinAxisType.Items.Add(resources.GetString("txtIndividual"));
            this.cbMinAxisType.Items.Add(resources.GetString("txtGroup"));
            this.cbMinAxisType.Items.Add(resources.GetString("txtCustom"));
            this.nuManualMin.Enabled = false;
            this.cbMinAxisType.SelectedIndex = 0;
            // Attached after the default index is set but before the formula is read, so restoring
            // a Custom axis type below fires it and enables the manual box.
            this.cbMinAxisType.SelectedIndexChanged += new System.EventHandler(this.MinAxisTypedComboxBox_SelectedIndexChanged);

            this.cbMaxAxisType.Items.Add(resources.GetString("txtIndividual"));
            this.cbMaxAxisType.Items.Add(resources.GetString("txtGroup"));
            this.cbMaxAxisType.Items.Add(resources.GetString("txtCustom"));
            this.nuManualMax.Enabled = false;
            this.cbMaxAxisType.SelectedIndex = 0;
            this.cbMaxAxisType.SelectedIndexChanged += new System.EventHandler(this.MaxAxisTypedComboxBox_SelectedIndexChanged);

            Workbook workbook = (Workbook)spread.AsWorkbook();
            Worksheet sheet = workbook.ActiveSheet;
            RalraNo ralraNo = spread;
            SheetView activeSheet = ralraNo.ActiveSheet;
            // The engine's evaluation context is entered at the active cell so relative references
            // in the arguments resolve against that cell.
            IEvaluationContext evaluationContext = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange activeCell = sheet.ActiveCell;
            // Without an active cell the controls keep their defaults and every slot of
            // _strFormulas stays null.
            if (activeCell != null)
            {
                sheet.View.GetActiveCell(out var row, out var col);
                evaluationContext.EnterContext(sheet, row, col);

                try
                {
                    this.TargetCell = new CellReference(row, col);
                    bool a1 = ralraNo.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
                    // The formula is read in the sheet's reference style, and the same a1 flag is
                    // used for the parse and for each unparse.
                    string formula = a1 ? sheet.ActiveCell.Formula : sheet.ActiveCell.FormulaR1C1;
                    // Calc formula
                    var formulEngine = workbook.FormulaEngine;

                    // The parsed expression's nodes are taken as the function's arguments by
                    // position. A failed parse gives zero nodes, so every argument is treated as
                    // blank.
                    Expression ast = sheet.ParseFormula(formula, row, col, a1, false);
                    int nodes = (ast != null) ? ast.NodeCount : 0;
                    IValue varTag;

                    Reference dataRange = Reference.Empty;

                    // This entry is paired with the ExitContext after the loop. The first entry
                    // above is paired with the one in finally.
                    evaluationContext.EnterContext(sheet, row, col);
                    for (int i = 0; i < MaxArgs; i++)
                    {
                        bool isBlank;
                        string str;

                        if (i < nodes)
                        {
                            Expression nd = ast.GetNode(i);
                            // Original argument text, kept so an argument the user does not touch
                            // is written back unchanged.
                            _strFormulas[i] = str = sheet.UnparseFormula(nd, row, col, a1);
                            // Evaluated at the active cell. A Blank result marks the argument as
                            // omitted.
                            sheet.Evaluate(row, col, nd, out varTag, true);
                            isBlank = (varTag.ValueType == ValueType.Blank);
                        }
                        else
                        {
                            isBlank = true;
                            str = string.Empty;
                            varTag = null;
                        }

                        switch (i)
                        {
                            case 0:
                                mtbDataRange.Text = str;
                                break;
                            case 1:
                                // A value of exactly 1 or a missing argument selects index 1
                                // (Horizontal). Any other number selects 0, e.g. argument 0 gives
                                // Vertical and argument 1 gives Horizontal.
                                this.cbDataOrientation.SelectedIndex = ((varTag != null) && ((varTag.GetNumber(evaluationContext, true) != 1) == true)) ?
                                    0 : 1;
                                break;
                            case 2:
                                mtbDateAxisData.Text = str;
                                break;
                            case 3:
                                this.cbDateAxisOrientation.SelectedIndex = ((varTag != null) && ((varTag.GetNumber(evaluationContext, true) != 1) == true)) ?
                                    0 : 1;
                                break;
                            case 4:
                                // The options argument must be a two-column block of key/value
                                // rows. Each row goes to ApplyOption, which updates the shared
                                // setting, e.g. {"sf",true;"sh",true} applies two options.
                                if (!isBlank)
                                {
                                    List<CellRange> cellRanges = new List<CellRange>();
                                    CellValue dataPoint1 = new CellValue();
                                    CellValue dataPoint2 = new CellValue();
                                    switch (varTag.ValueType)
                                    {
                                        case ValueType.Array:
                                            IValuesArray tagArray = varTag.GetValuesArray();
                                            // An array not exactly two columns wide is ignored.
                                            // continue moves to the next pass of the outer loop,
                                            // which ends it because this is the last index.
                                            if (tagArray.ColumnCount != 2)
                                            {
                                                continue;
                                            }
                                            // Row j supplies the key from column 0 and the value
                                            // from column 1. The same two CellValue holders are
                                            // refilled for every row.
                                            for (int j = 0; j < tagArray.RowCount; j++)
                                            {
                                                tagArray[j, 0].GetValue(evaluationContext, ref dataPoint1);
                                                tagArray[j, 1].GetValue(evaluationContext, ref dataPoint2);

                                                CompatibleSparklineFunction.ApplyOption(workbook, compatibleSparkline, ref dataPoint1, ref dataPoint2);
                                            }
                                            break;
                                        case ValueType.Reference:
                                            IReferenceSource dataSource = varTag.GetReferenceSource(evaluationContext);
                                            RangeReference tagTmp = varTag.GetReference(evaluationContext, 0);

                                            // TWO COLUMNS
                                            if (tagTmp.Column2 - tagTmp.Column == 1)
                                            {
                                                // Only references exactly two columns wide are read,
                                                // row by row from Row to Row2, e.g. C1:D3 gives
                                                // three key/value pairs.
                                                dataRange = new Reference(tagTmp.Row, tagTmp.Column, tagTmp.Row2, tagTmp.Column2);

                                                int iRow = dataRange.RowCount;
                                                int RowBegin = dataRange.Row;
                                                int Col = dataRange.Column;
                                                for (int j = 0; j < iRow; j++)
                                                {
                                                    dataSource.GetValue(evaluationContext, RowBegin + j, Col, ref dataPoint1);
                                                    dataSource.GetValue(evaluationContext, RowBegin + j, Col + 1, ref dataPoint2);

                                                    CompatibleSparklineFunction.ApplyOption(workbook, compatibleSparkline, ref dataPoint1, ref dataPoint2);
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                    }

                    // Leaves the context entered just before the loop. The finally block exits the
                    // first entry.
                    evaluationContext.ExitContext();

                    // From here the controls show the setting as it stands after the formula's
                    // options were applied.
                    this.cbShowData.Checked = this.compatibleSparkline.DisplayHidden;
                    this.cbShowFirst.Checked = this.compatibleSparkline.ShowFirst;
                    this.cbShowLast.Checked = this.compatibleSparkline.ShowLast;
                    this.cbShowHigh.Checked = this.compatibleSparkline.ShowHigh;
                    this.cbShowLow.Checked = this.compatibleSparkline.ShowLow;
                    this.cbShowNegative.Checked = this.compatibleSparkline.ShowNegative;
                    this.cbShowMarkers.Checked = this.compatibleSparkline.ShowMarkers;

                    // Shown only when the min axis type is neither Group nor the byte value 255;
                    // otherwise the combo stays on index 0. The combo index is the enum's integer
                    // value, so the item order must match SparkScale. Setting it fires the handler
                    // and enables the manual box for Custom.
                    if ((byte)this.compatibleSparkline.MinAxisType != 255 && this.compatibleSparkline.MinAxisType != SparkScale.Group)
                    {
                        this.cbMinAxisType.SelectedIndex = (int)this.compatibleSparkline.MinAxisType;
                        this.nuManualMin.Text = this.compatibleSparkline.ManualMin.ToString();
                    }
                    if ((byte)this.compatibleSparkline.MaxAxisType != 255 && this.compatibleSparkline.MaxAxisType != SparkScale.Group)
                    {
                        this.cbMaxAxisType.SelectedIndex = (int)this.compatibleSparkline.MaxAxisType;
                        this.nuManualMax.Text = this.compatibleSparkline.ManualMax.ToString();
                    }

                    this.cbRightToLeft.Checked = this.compatibleSparkline.RightToLeft;
                    // Mirrors the item order Gaps, Zero, Connect. Every mode other than NotPlotted
                    // and Zero selects the third item.
                    switch (this.compatibleSparkline.DisplayBlanksAs)
                    {
                        case DisplayBlanksAs.NotPlotted:
                            this.cbDisplayEmptyCellAs.SelectedIndex = 0;
                            break;

                        case DisplayBlanksAs.Zero:
                            this.cbDisplayEmptyCellAs.SelectedIndex = 1;
                            break;

                        default:
                            this.cbDisplayEmptyCellAs.SelectedIndex = 2;
                            break;
                    }
                    this.cbDisplayXAxis.Checked = this.compatibleSparkline.DisplayXAxis;

                    // Registered only after every control holds its loaded value. The first four
                    // controls follow argument order 0 to 3.
                    AttachValueChangedEvent(new Control[] {
                                    mtbDataRange, cbDataOrientation, mtbDateAxisData, cbDateAxisOrientation,
                                    cbDisplayEmptyCellAs, cbShowData, cbShowFirst,cbShowLast, cbShowHigh, cbShowLow, cbShowNegative, cbShowMarkers,
                                    cbMinAxisType,nuManualMin,cbMaxAxisType,nuManualMax, cbRightToLeft,cbDisplayXAxis});
                }
                finally
                {
                    evaluationContext.ExitContext();
                }
            }
        }

        /// <summary>
        /// Builds semicolon-separated rows for the options array. settingName already carries the
        /// quoted key and a trailing comma, e.g. ("\"sf\",", "true") then ("\"minat\",", "Custom",
        /// true) gives "sf",true;"minat","Custom".
        /// </summary>
        private void AppendConvertedParam(StringBuilder sb, string settingName, string settingValue, bool isStrValue = false)
        {
            if (sb.Length > 0)
            {
                sb.Append(";");
            }
            sb.Append(settingName);
            if (isStrValue == true)
            {
                sb.Append("\"");
                sb.Append(settingValue);
                sb.Append("\"");
            }
            else
            {
                sb.Append(settingValue);
            }
        }

        /// <summary>
        /// Called by the base form for each argument index. Returns false when the resulting text
        /// is null or empty, meaning the argument is absent.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = string.Empty;
            // E.g. flags 2 mark only index 1 as changed. For index 4, flags 32 fail the bit test
            // (32 & 16 is 0) but pass the >= 16 test, so any change at bit 4 or above rebuilds the
            // options.
            bool changed = ((ModifyFlags & (1 << index)) != 0) ||
                (index == 4 && ModifyFlags >= 16);
            if (changed)
            {
                Workbook workbook = (Workbook)spread.AsWorkbook();
                switch (index)
                {
                    case 0:
                        param = GetRangeAsText(this.mtbDataRange);
                        break;
                    case 1:
                        // The orientation argument is the combo's index written as a number.
                        param = this.cbDataOrientation.SelectedIndex.ToString();
                        break;
                    case 2:
                        param = GetRangeAsText(this.mtbDateAxisData);
                        break;
                    case 3:
                        param = this.cbDateAxisOrientation.SelectedIndex.ToString();
                        break;
                    case 4:

                        // Only non-default options are written: checked boxes as true,
                        // non-Individual axis types with a manual value, a changed empty-cell
                        // mode, defined colors and a changed line weight.
                        StringBuilder optionstring = new StringBuilder();
                        if (this.cbShowData.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"dh\",", "true");
                        }
                        if (this.cbShowFirst.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"sf\",", "true");
                        }
                        if (this.cbShowLast.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"slast\",", "true");
                        }
                        if (this.cbShowHigh.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"sh\",", "true");
                        }
                        if (this.cbShowLow.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"slow\",", "true");
                        }
                        if (this.cbShowNegative.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"sn\",", "true");
                        }
                        if (this.cbShowMarkers.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"sm\",", "true");
                        }
                        // Index 0 (Individual) writes nothing. Otherwise the displayed item text
                        // is written in quotes and a manual minimum always follows it.
                        if (this.cbMinAxisType.SelectedIndex != 0)
                        {
                            AppendConvertedParam(optionstring, "\"minat\",", this.cbMinAxisType.Text, true);
                            double manualValue = 0;
                            // Typed text is rounded to two decimals, e.g. "3.14159" is written as
                            // 3.14. Text that does not parse, such as an empty box, falls back to
                            // the setting's ManualMin.
                            if (double.TryParse(this.nuManualMin.Text, out manualValue))
                            {
                                AppendConvertedParam(optionstring, "\"mmin\",", Math.Round(manualValue, 2).ToString(), false);
                            }
                            else
                            {
                                AppendConvertedParam(optionstring, "\"mmin\",", compatibleSparkline.ManualMin.ToString(), false);
                            }
                        }
                        if (this.cbMaxAxisType.SelectedIndex != 0)
                        {
                            AppendConvertedParam(optionstring, "\"maxat\",", this.cbMaxAxisType.Text, true);
                            double manualValue = 0;
                            // Same handling for the maximum: rounded typed value, or the setting's
                            // ManualMax when the text does not parse.
                            if (double.TryParse(this.nuManualMax.Text, out manualValue))
                            {
                                AppendConvertedParam(optionstring, "\"mmax\",", Math.Round(manualValue, 2).ToString(), false);
                            }
                            else
                            {
                                AppendConvertedParam(optionstring, "\"mmax\",", compatibleSparkline.ManualMax.ToString(), false);
                            }
                        }
                        if (this.cbRightToLeft.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"rtl\",", "true");
                        }
                        // E.g. with the NotPlotted baseline, choosing index 1 writes the quoted
                        // name of the DisplayBlanksAs member whose value is 1.
                        if (this.cbDisplayEmptyCellAs.SelectedIndex != (int)this._displayBlanksAs)
                        {
                            AppendConvertedParam(optionstring, "\"deca\",", ((DisplayBlanksAs)(byte)cbDisplayEmptyCellAs.SelectedIndex).ToString(), true);
                        }
                        if (this.cbDisplayXAxis.Checked)
                        {
                            AppendConvertedParam(optionstring, "\"dxa\",", "true");
                        }
                        // Colors left undefined by the loaded options and the style dialog are
                        // omitted. ColorConvertBack produces the text written for each defined
                        // one.
                        if (!compatibleSparkline.NegativeColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"nc\",",
                                ColorConvertBack(workbook, compatibleSparkline.NegativeColor), false);
                        }
                        if (!compatibleSparkline.MarkersColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"mc\",",
                                ColorConvertBack(workbook, compatibleSparkline.MarkersColor), false);
                        }
                        if (!compatibleSparkline.AxisColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"ac\",",
                                ColorConvertBack(workbook, compatibleSparkline.AxisColor), false);
                        }
                        if (!compatibleSparkline.SeriesColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"sc\",",
                                ColorConvertBack(workbook, compatibleSparkline.SeriesColor), false);
                        }
                        if (!compatibleSparkline.HighColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"hmc\",",
                                ColorConvertBack(workbook, compatibleSparkline.HighColor), false);
                        }
                        if (!compatibleSparkline.LowColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"lowmc\",",
                                ColorConvertBack(workbook, compatibleSparkline.LowColor), false);
                        }
                        if (!compatibleSparkline.FirstColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"fmc\",",
                                ColorConvertBack(workbook, compatibleSparkline.FirstColor), false);
                        }
                        if (!compatibleSparkline.LastColor.IsNoDefinedColor())
                        {
                            AppendConvertedParam(optionstring, "\"lastmc\",",
                                ColorConvertBack(workbook, compatibleSparkline.LastColor), false);
                        }
                        // Compared exactly against the default captured in the constructor.
                        if (compatibleSparkline.LineWeight != _lineWeight)
                        {
                            AppendConvertedParam(optionstring, "\"lw\",",
                                compatibleSparkline.LineWeight.ToString(), false);
                        }
                        // An empty builder leaves param empty, so the method returns false.
                        // Otherwise the rows are wrapped as an array constant, e.g.
                        // {"sf",true;"rtl",true}.
                        if (optionstring.Length > 0)
                        {
                            param = "{" + optionstring.ToString() + "}";
                        }
                        
                        break;
                }
            }
            else
            {
                // An unchanged argument reuses its original text, which is null when the formula
                // did not have it.
                param = _strFormulas[index];
            }
            return !string.IsNullOrEmpty(param);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

        /// <summary>
        /// Returns true after showing the invalid-reference message and focusing the box. Empty
        /// text counts as valid only when not mandatory; non-empty text is checked relative to the
        /// active cell.
        /// </summary>
        private bool IsInvalidReference(ModelessTextBox textBox, bool isMandatory)
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                if (!isMandatory)
                {
                    return false;
                }
            }
            else
            {
                SheetView sheetView = this.spread.ActiveSheet;
                int row = sheetView.ActiveRowIndex;
                int column = sheetView.ActiveColumnIndex;
                if (IsValidValueArrayFormula(textBox.Text, row, column))
                {
                    return false;
                }
            }
            MessageBox.Show(ResourceManager.GetString("InvalidReference"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            textBox.Focus();

            return true;
        }

        /// <summary>
        /// The data range is mandatory and checked first. The date axis box is checked only when
        /// the data range passes, so at most one message appears.
        /// </summary>
        protected override void DisplayInvalidMessageIfNeed()
        {
            var textBox = mtbDataRange;
            if (!IsInvalidReference(textBox, true))
            {
                textBox = mtbDateAxisData;
                IsInvalidReference(textBox, false);
            }
        }

        /// <summary>
        /// Only edited range boxes are revalidated: bit 0 for the data range, bit 2 for the date
        /// axis. An empty date axis is accepted before the base checks run.
        /// </summary>
        public override bool IsValidFormula()
        {
            SheetView sheetView = this.spread.ActiveSheet;
            int row = sheetView.ActiveRowIndex;
            int column = sheetView.ActiveColumnIndex;
            if ((ModifyFlags & 1) != 0 &&
                !IsValidValueArrayFormula(this.mtbDataRange.Text, row, column))
            {
                return false;
            }
            if ((ModifyFlags & 4) != 0)
            {
                string axisText = this.mtbDateAxisData.Text;
                if (!string.IsNullOrEmpty(axisText))
                {
                    if (!IsValidValueArrayFormula(axisText, row, column))
                    {
                        return false;
                    }
                }
            }
            return base.IsValidFormula();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose, before the base form
            // releases its own resources.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a five-column outer table: section labels in column 0, the field columns 2 and
        /// 4 sharing width at 50 percent each, and gridlines spanning four columns. The six show
        /// check boxes sit in a nested table at row 6 spanning two rows. The Style Setting click
        /// and the Load handler are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblData = new System.Windows.Forms.Label();
            this.lblData2 = new System.Windows.Forms.Label();
            this.lblDateAxisData = new System.Windows.Forms.Label();
            this.lblDisplayEmptyCellAs = new System.Windows.Forms.Label();
            this.lblShow = new System.Windows.Forms.Label();
            this.lblGroup = new System.Windows.Forms.Label();
            this.gridline1 = new System.Windows.Forms.Label();
            this.lblStyle = new System.Windows.Forms.Label();
            this.cbDisplayEmptyCellAs = new System.Windows.Forms.ComboBox();
            this.lblDataOrientation = new System.Windows.Forms.Label();
            this.lblDateAxisOrientation = new System.Windows.Forms.Label();
            this.cbDateAxisOrientation = new System.Windows.Forms.ComboBox();
            this.cbDataOrientation = new System.Windows.Forms.ComboBox();
            this.cbShowData = new System.Windows.Forms.CheckBox();
            this.cbShowFirst = new System.Windows.Forms.CheckBox();
            this.cbShowLow = new System.Windows.Forms.CheckBox();
            this.cbShowLast = new System.Windows.Forms.CheckBox();
            this.cbShowNegative = new System.Windows.Forms.CheckBox();
            this.cbShowHigh = new System.Windows.Forms.CheckBox();
            this.cbShowMarkers = new System.Windows.Forms.CheckBox();
            this.lblMinAxisType = new System.Windows.Forms.Label();
            this.lblManualMin = new System.Windows.Forms.Label();
            this.cbMinAxisType = new System.Windows.Forms.ComboBox();
            this.lblMaxAxisType = new System.Windows.Forms.Label();
            this.cbMaxAxisType = new System.Windows.Forms.ComboBox();
            this.lblManualMax = new System.Windows.Forms.Label();
            this.nuManualMin = new System.Windows.Forms.TextBox();
            this.nuManualMax = new System.Windows.Forms.TextBox();
            this.cbRightToLeft = new System.Windows.Forms.CheckBox();
            this.cbDisplayXAxis = new System.Windows.Forms.CheckBox();
            this.btnStyleSetting = new System.Windows.Forms.Button();
            this.mtbDataRange = new FarPoint.Win.Spread.ModelessTextBox();
            this.mtbDateAxisData = new FarPoint.Win.Spread.ModelessTextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.gridline2 = new System.Windows.Forms.Label();
            this.gridline3 = new System.Windows.Forms.Label();
            this.gridline4 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            // 
            // lblData
            // 
            this.lblData.AutoSize = true;
            this.lblData.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblData.Location = new System.Drawing.Point(3, 0);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(30, 28);
            this.lblData.TabIndex = 0;
            this.lblData.Text = "Data";
            this.lblData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblData2
            // 
            this.lblData2.AutoSize = true;
            this.lblData2.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblData2.Location = new System.Drawing.Point(45, 28);
            this.lblData2.Name = "lblData2";
            this.lblData2.Size = new System.Drawing.Size(30, 28);
            this.lblData2.TabIndex = 0;
            this.lblData2.Text = "Data";
            this.lblData2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDateAxisData
            // 
            this.lblDateAxisData.AutoSize = true;
            this.lblDateAxisData.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDateAxisData.Location = new System.Drawing.Point(45, 56);
            this.lblDateAxisData.Name = "lblDateAxisData";
            this.lblDateAxisData.Size = new System.Drawing.Size(72, 28);
            this.lblDateAxisData.TabIndex = 4;
            this.lblDateAxisData.Text = "DateAxisData";
            this.lblDateAxisData.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDisplayEmptyCellAs
            // 
            this.lblDisplayEmptyCellAs.AutoSize = true;
            this.lblDisplayEmptyCellAs.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDisplayEmptyCellAs.Location = new System.Drawing.Point(45, 84);
            this.lblDisplayEmptyCellAs.Name = "lblDisplayEmptyCellAs";
            this.lblDisplayEmptyCellAs.Size = new System.Drawing.Size(99, 28);
            this.lblDisplayEmptyCellAs.TabIndex = 8;
            this.lblDisplayEmptyCellAs.Text = "DisplayEmptyCellAs";
            this.lblDisplayEmptyCellAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblShow
            // 
            this.lblShow.AutoSize = true;
            this.lblShow.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblShow.Location = new System.Drawing.Point(3, 140);
            this.lblShow.Name = "lblShow";
            this.lblShow.Size = new System.Drawing.Size(34, 28);
            this.lblShow.TabIndex = 0;
            this.lblShow.Text = "Show";
            this.lblShow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblGroup
            // 
            this.lblGroup.AutoSize = true;
            this.lblGroup.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblGroup.Location = new System.Drawing.Point(3, 224);
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Size = new System.Drawing.Size(36, 28);
            this.lblGroup.TabIndex = 0;
            this.lblGroup.Text = "Group";
            this.lblGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gridline1
            // 
            this.gridline1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanel1.SetColumnSpan(this.gridline1, 4);
            this.gridline1.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridline1.Location = new System.Drawing.Point(45, 15);
            this.gridline1.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.gridline1.MinimumSize = new System.Drawing.Size(0, 1);
            this.gridline1.Name = "gridline1";
            this.gridline1.Size = new System.Drawing.Size(536, 1);
            this.gridline1.TabIndex = 1;
            // 
            // lblStyle
            // 
            this.lblStyle.AutoSize = true;
            this.lblStyle.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblStyle.Location = new System.Drawing.Point(3, 336);
            this.lblStyle.Name = "lblStyle";
            this.lblStyle.Size = new System.Drawing.Size(30, 28);
            this.lblStyle.TabIndex = 0;
            this.lblStyle.Text = "Style";
            this.lblStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbDisplayEmptyCellAs
            // 
            this.cbDisplayEmptyCellAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDisplayEmptyCellAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDisplayEmptyCellAs.FormattingEnabled = true;
            this.cbDisplayEmptyCellAs.Location = new System.Drawing.Point(150, 87);
            this.cbDisplayEmptyCellAs.Name = "cbDisplayEmptyCellAs";
            this.cbDisplayEmptyCellAs.Size = new System.Drawing.Size(159, 21);
            this.cbDisplayEmptyCellAs.TabIndex = 9;
            // 
            // lblDataOrientation
            // 
            this.lblDataOrientation.AutoSize = true;
            this.lblDataOrientation.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDataOrientation.Location = new System.Drawing.Point(315, 28);
            this.lblDataOrientation.Name = "lblDataOrientation";
            this.lblDataOrientation.Size = new System.Drawing.Size(81, 28);
            this.lblDataOrientation.TabIndex = 2;
            this.lblDataOrientation.Text = "DataOrientation";
            this.lblDataOrientation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDateAxisOrientation
            // 
            this.lblDateAxisOrientation.AutoSize = true;
            this.lblDateAxisOrientation.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblDateAxisOrientation.Location = new System.Drawing.Point(315, 56);
            this.lblDateAxisOrientation.Name = "lblDateAxisOrientation";
            this.lblDateAxisOrientation.Size = new System.Drawing.Size(100, 28);
            this.lblDateAxisOrientation.TabIndex = 6;
            this.lblDateAxisOrientation.Text = "DateAxisOrientation";
            this.lblDateAxisOrientation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbDateAxisOrientation
            // 
            this.cbDateAxisOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDateAxisOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDateAxisOrientation.FormattingEnabled = true;
            this.cbDateAxisOrientation.Location = new System.Drawing.Point(421, 59);
            this.cbDateAxisOrientation.Name = "cbDateAxisOrientation";
            this.cbDateAxisOrientation.Size = new System.Drawing.Size(160, 21);
            this.cbDateAxisOrientation.TabIndex = 7;
            // 
            // cbDataOrientation
            // 
            this.cbDataOrientation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataOrientation.FormattingEnabled = true;
            this.cbDataOrientation.Location = new System.Drawing.Point(421, 31);
            this.cbDataOrientation.Name = "cbDataOrientation";
            this.cbDataOrientation.Size = new System.Drawing.Size(160, 21);
            this.cbDataOrientation.TabIndex = 3;
            // 
            // cbShowData
            // 
            this.cbShowData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.cbShowData.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.cbShowData, 2);
            this.cbShowData.Location = new System.Drawing.Point(47, 115);
            this.cbShowData.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.cbShowData.Name = "cbShowData";
            this.cbShowData.Size = new System.Drawing.Size(211, 22);
            this.cbShowData.TabIndex = 10;
            this.cbShowData.Text = "Show data in hidden rows and columns";
            this.cbShowData.UseVisualStyleBackColor = true;
            // 
            // cbShowFirst
            // 
            this.cbShowFirst.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowFirst.AutoSize = true;
            this.cbShowFirst.Location = new System.Drawing.Point(5, 4);
            this.cbShowFirst.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.cbShowFirst.Name = "cbShowFirst";
            this.cbShowFirst.Size = new System.Drawing.Size(75, 17);
            this.cbShowFirst.TabIndex = 11;
            this.cbShowFirst.Text = "Show First";
            this.cbShowFirst.UseVisualStyleBackColor = true;
            // 
            // cbShowLow
            // 
            this.cbShowLow.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowLow.AutoSize = true;
            this.cbShowLow.Location = new System.Drawing.Point(5, 29);
            this.cbShowLow.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.cbShowLow.Name = "cbShowLow";
            this.cbShowLow.Size = new System.Drawing.Size(76, 17);
            this.cbShowLow.TabIndex = 14;
            this.cbShowLow.Text = "Show Low";
            this.cbShowLow.UseVisualStyleBackColor = true;
            // 
            // cbShowLast
            // 
            this.cbShowLast.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowLast.AutoSize = true;
            this.cbShowLast.Location = new System.Drawing.Point(84, 4);
            this.cbShowLast.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.cbShowLast.Name = "cbShowLast";
            this.cbShowLast.Size = new System.Drawing.Size(76, 17);
            this.cbShowLast.TabIndex = 12;
            this.cbShowLast.Text = "Show Last";
            this.cbShowLast.UseVisualStyleBackColor = true;
            // 
            // cbShowNegative
            // 
            this.cbShowNegative.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowNegative.AutoSize = true;
            this.cbShowNegative.Location = new System.Drawing.Point(84, 29);
            this.cbShowNegative.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.cbShowNegative.Name = "cbShowNegative";
            this.cbShowNegative.Size = new System.Drawing.Size(99, 17);
            this.cbShowNegative.TabIndex = 15;
            this.cbShowNegative.Text = "Show Negative";
            this.cbShowNegative.UseVisualStyleBackColor = true;
            // 
            // cbShowHigh
            // 
            this.cbShowHigh.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowHigh.AutoSize = true;
            this.cbShowHigh.Location = new System.Drawing.Point(189, 4);
            this.cbShowHigh.Name = "cbShowHigh";
            this.cbShowHigh.Size = new System.Drawing.Size(78, 17);
            this.cbShowHigh.TabIndex = 13;
            this.cbShowHigh.Text = "Show High";
            this.cbShowHigh.UseVisualStyleBackColor = true;
            // 
            // cbShowMarkers
            // 
            this.cbShowMarkers.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbShowMarkers.AutoSize = true;
            this.cbShowMarkers.Location = new System.Drawing.Point(189, 29);
            this.cbShowMarkers.Name = "cbShowMarkers";
            this.cbShowMarkers.Size = new System.Drawing.Size(91, 17);
            this.cbShowMarkers.TabIndex = 16;
            this.cbShowMarkers.Text = "Show Makers";
            this.cbShowMarkers.UseVisualStyleBackColor = true;
            // 
            // lblMinAxisType
            // 
            this.lblMinAxisType.AutoSize = true;
            this.lblMinAxisType.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblMinAxisType.Location = new System.Drawing.Point(45, 252);
            this.lblMinAxisType.Name = "lblMinAxisType";
            this.lblMinAxisType.Size = new System.Drawing.Size(67, 28);
            this.lblMinAxisType.TabIndex = 17;
            this.lblMinAxisType.Text = "MinAxisType";
            this.lblMinAxisType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblManualMin
            // 
            this.lblManualMin.AutoSize = true;
            this.lblManualMin.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblManualMin.Location = new System.Drawing.Point(45, 280);
            this.lblManualMin.Name = "lblManualMin";
            this.lblManualMin.Size = new System.Drawing.Size(59, 28);
            this.lblManualMin.TabIndex = 21;
            this.lblManualMin.Text = "ManualMin";
            this.lblManualMin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbMinAxisType
            // 
            this.cbMinAxisType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMinAxisType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMinAxisType.FormattingEnabled = true;
            this.cbMinAxisType.ItemHeight = 13;
            this.cbMinAxisType.Location = new System.Drawing.Point(150, 255);
            this.cbMinAxisType.Name = "cbMinAxisType";
            this.cbMinAxisType.Size = new System.Drawing.Size(159, 21);
            this.cbMinAxisType.TabIndex = 18;
            // 
            // lblMaxAxisType
            // 
            this.lblMaxAxisType.AutoSize = true;
            this.lblMaxAxisType.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblMaxAxisType.Location = new System.Drawing.Point(315, 252);
            this.lblMaxAxisType.Name = "lblMaxAxisType";
            this.lblMaxAxisType.Size = new System.Drawing.Size(70, 28);
            this.lblMaxAxisType.TabIndex = 19;
            this.lblMaxAxisType.Text = "MaxAxisType";
            this.lblMaxAxisType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbMaxAxisType
            // 
            this.cbMaxAxisType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMaxAxisType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMaxAxisType.FormattingEnabled = true;
            this.cbMaxAxisType.Location = new System.Drawing.Point(421, 255);
            this.cbMaxAxisType.Name = "cbMaxAxisType";
            this.cbMaxAxisType.Size = new System.Drawing.Size(160, 21);
            this.cbMaxAxisType.TabIndex = 20;
            // 
            // lblManualMax
            // 
            this.lblManualMax.AutoSize = true;
            this.lblManualMax.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblManualMax.Location = new System.Drawing.Point(315, 280);
            this.lblManualMax.Name = "lblManualMax";
            this.lblManualMax.Size = new System.Drawing.Size(62, 28);
            this.lblManualMax.TabIndex = 23;
            this.lblManualMax.Text = "ManualMax";
            this.lblManualMax.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nuManualMin
            // 
            this.nuManualMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nuManualMin.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.nuManualMin.Location = new System.Drawing.Point(150, 284);
            this.nuManualMin.Name = "nuManualMin";
            this.nuManualMin.Size = new System.Drawing.Size(159, 20);
            this.nuManualMin.TabIndex = 22;
            // 
            // nuManualMax
            // 
            this.nuManualMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.nuManualMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.nuManualMax.Location = new System.Drawing.Point(421, 284);
            this.nuManualMax.Name = "nuManualMax";
            this.nuManualMax.Size = new System.Drawing.Size(160, 20);
            this.nuManualMax.TabIndex = 24;
            // 
            // cbRightToLeft
            // 
            this.cbRightToLeft.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbRightToLeft.AutoSize = true;
            this.cbRightToLeft.Location = new System.Drawing.Point(47, 313);
            this.cbRightToLeft.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.cbRightToLeft.Name = "cbRightToLeft";
            this.cbRightToLeft.Size = new System.Drawing.Size(82, 17);
            this.cbRightToLeft.TabIndex = 25;
            this.cbRightToLeft.Text = "RightToLeft";
            this.cbRightToLeft.UseVisualStyleBackColor = true;
            // 
            // cbDisplayXAxis
            // 
            this.cbDisplayXAxis.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbDisplayXAxis.AutoSize = true;
            this.cbDisplayXAxis.Location = new System.Drawing.Point(150, 313);
            this.cbDisplayXAxis.Name = "cbDisplayXAxis";
            this.cbDisplayXAxis.Size = new System.Drawing.Size(89, 17);
            this.cbDisplayXAxis.TabIndex = 26;
            this.cbDisplayXAxis.Text = "Display XAxis";
            this.cbDisplayXAxis.UseVisualStyleBackColor = true;
            // 
            // btnStyleSetting
            // 
            this.btnStyleSetting.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tableLayoutPanel1.SetColumnSpan(this.btnStyleSetting, 2);
            this.btnStyleSetting.Location = new System.Drawing.Point(45, 372);
            this.btnStyleSetting.Name = "btnStyleSetting";
            this.btnStyleSetting.Size = new System.Drawing.Size(114, 24);
            this.btnStyleSetting.TabIndex = 27;
            this.btnStyleSetting.Text = "Style Setting";
            this.btnStyleSetting.UseVisualStyleBackColor = true;
            this.btnStyleSetting.Click += new System.EventHandler(this.StyleSetting_click);
            // 
            // mtbDataRange
            // 
            this.mtbDataRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbDataRange.AutoExcludeSheetName = true;
            this.mtbDataRange.DisableText = "";
            this.mtbDataRange.FormulaAsRelative = true;
            this.mtbDataRange.IsCompact = false;
            this.mtbDataRange.LastText = "";
            this.mtbDataRange.Location = new System.Drawing.Point(150, 31);
            this.mtbDataRange.Name = "mtbDataRange";
            this.mtbDataRange.Size = new System.Drawing.Size(159, 22);
            this.mtbDataRange.TabIndex = 1;
            // 
            // mtbDateAxisData
            // 
            this.mtbDateAxisData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.mtbDateAxisData.AutoExcludeSheetName = true;
            this.mtbDateAxisData.DisableText = "";
            this.mtbDateAxisData.FormulaAsRelative = true;
            this.mtbDateAxisData.IsCompact = false;
            this.mtbDateAxisData.LastText = "";
            this.mtbDateAxisData.Location = new System.Drawing.Point(150, 59);
            this.mtbDateAxisData.Name = "mtbDateAxisData";
            this.mtbDateAxisData.Size = new System.Drawing.Size(159, 22);
            this.mtbDateAxisData.TabIndex = 5;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblData, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblStyle, 0, 12);
            this.tableLayoutPanel1.Controls.Add(this.lblGroup, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblManualMax, 3, 10);
            this.tableLayoutPanel1.Controls.Add(this.btnStyleSetting, 1, 13);
            this.tableLayoutPanel1.Controls.Add(this.lblMaxAxisType, 3, 9);
            this.tableLayoutPanel1.Controls.Add(this.lblManualMin, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.cbDisplayXAxis, 2, 11);
            this.tableLayoutPanel1.Controls.Add(this.cbRightToLeft, 1, 11);
            this.tableLayoutPanel1.Controls.Add(this.lblMinAxisType, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.lblShow, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.nuManualMax, 4, 10);
            this.tableLayoutPanel1.Controls.Add(this.gridline1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblData2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.nuManualMin, 2, 10);
            this.tableLayoutPanel1.Controls.Add(this.cbMaxAxisType, 4, 9);
            this.tableLayoutPanel1.Controls.Add(this.lblDateAxisData, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblDisplayEmptyCellAs, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbMinAxisType, 2, 9);
            this.tableLayoutPanel1.Controls.Add(this.mtbDataRange, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblDataOrientation, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblDateAxisOrientation, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbDataOrientation, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.mtbDateAxisData, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbDisplayEmptyCellAs, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbDateAxisOrientation, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.gridline2, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.gridline3, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.gridline4, 1, 12);
            this.tableLayoutPanel1.Controls.Add(this.cbShowData, 1, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 14;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(584, 411);
            this.tableLayoutPanel1.TabIndex = 28;
            // 
            // gridline2
            // 
            this.gridline2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanel1.SetColumnSpan(this.gridline2, 4);
            this.gridline2.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridline2.Location = new System.Drawing.Point(45, 155);
            this.gridline2.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.gridline2.MinimumSize = new System.Drawing.Size(0, 1);
            this.gridline2.Name = "gridline2";
            this.gridline2.Size = new System.Drawing.Size(536, 1);
            this.gridline2.TabIndex = 1;
            // 
            // gridline3
            // 
            this.gridline3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanel1.SetColumnSpan(this.gridline3, 4);
            this.gridline3.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridline3.Location = new System.Drawing.Point(45, 239);
            this.gridline3.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.gridline3.MinimumSize = new System.Drawing.Size(0, 1);
            this.gridline3.Name = "gridline3";
            this.gridline3.Size = new System.Drawing.Size(536, 1);
            this.gridline3.TabIndex = 1;
            // 
            // gridline4
            // 
            this.gridline4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tableLayoutPanel1.SetColumnSpan(this.gridline4, 4);
            this.gridline4.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridline4.Location = new System.Drawing.Point(45, 351);
            this.gridline4.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.gridline4.MinimumSize = new System.Drawing.Size(0, 1);
            this.gridline4.Name = "gridline4";
            this.gridline4.Size = new System.Drawing.Size(536, 1);
            this.gridline4.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 4);
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.cbShowFirst, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cbShowLow, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.cbShowLast, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.cbShowNegative, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.cbShowHigh, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.cbShowMarkers, 2, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(45, 171);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel1.SetRowSpan(this.tableLayoutPanel2, 2);
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(536, 50);
            this.tableLayoutPanel2.TabIndex = 29;
            // 
            // CompatibleSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.CompatibleSparklineSetting_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
        }

        Label lblData;
        Label lblData2;
        Label lblDateAxisData;

        Label lblDisplayEmptyCellAs;
        Label lblShow;
        Label lblGroup;

        Label gridline1;
        Label lblStyle;
        /// <summary>
        /// Holds the data range argument. GetParameter and both validation paths read its text.
        /// </summary>
        ModelessTextBox mtbDataRange;

        Label lblDataOrientation;
        Label lblDateAxisOrientation;
        /// <summary>
        /// Holds the optional date axis argument; empty text is accepted by validation.
        /// </summary>
        ModelessTextBox mtbDateAxisData;
        ComboBox cbDisplayEmptyCellAs;

        ComboBox cbDateAxisOrientation;
        ComboBox cbDataOrientation;
        Label gridline3;
        Label gridline2;
        Label gridline4;
        Label lblMinAxisType;
        Label lblManualMin;
        ComboBox cbMinAxisType;
        Label lblMaxAxisType;
        ComboBox cbMaxAxisType;
        Label lblManualMax;
        Button btnStyleSetting;

        /// <summary>
        /// Mirrors the setting's DisplayHidden and is written as the "dh" option.
        /// </summary>
        CheckBox cbShowData;
        CheckBox cbShowFirst;
        CheckBox cbShowLast;
        CheckBox cbShowHigh;
        CheckBox cbShowLow;
        CheckBox cbShowNegative;
        CheckBox cbShowMarkers;
        CheckBox cbRightToLeft;

        CheckBox cbDisplayXAxis;
        /// <summary>
        /// A plain text box, so its text may be non-numeric. GetParameter parses it with
        /// double.TryParse and falls back to the setting's value.
        /// </summary>
        TextBox nuManualMin;
        TextBox nuManualMax;
        TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
    }
}
