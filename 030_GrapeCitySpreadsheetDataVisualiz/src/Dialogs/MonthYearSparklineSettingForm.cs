/*
 * Builds a dialog that edits the arguments of a MONTHSPARKLINE or YEARSPARKLINE cell formula; the
 * constructor flag picks which one, and the year form has no month argument. Init parses the
 * active cell's formula when it starts with the chosen function name, fills the controls from its
 * arguments, and keeps each argument's raw text in the eight-slot param array. Otherwise it seeds
 * default colours and uses the current selection. GetParameter later rebuilds each formula
 * argument from its control when that slot's ModifyFlags bit is set, and from the stored text when
 * it is not. The range-colour checkbox swaps the four colour pickers for one colour-range
 * argument, changing MaxArgs and saving or restoring the picker colours.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using SpreadWorkbook = GrapeCity.Spreadsheet.Workbook;
using Color = GrapeCity.Spreadsheet.Color;
namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class MonthYearSparklineSettingForm : InputFormulaForm
    {
        /// <inheritdoc />
        protected override string FunctionName
        {
            // The dialog has one mode, fixed by the constructor flag, so the same form class
            // serves both functions.
            get {
                return this.isMonthSparkline ? "MONTHSPARKLINE" : "YEARSPARKLINE";
            }
        }

        /// <summary>
        /// MaxArgs starts at the full argument count: year, month, data, plus four colours makes 7
        /// for the month form, and 6 for the year form, which has no month. The form opens in
        /// single-colour mode with the colour-range box disabled. param is allocated before Init
        /// because Init writes into it.
        /// </summary>
        public MonthYearSparklineSettingForm(RalraNo spread, bool isMonthSparkline)
            : base(spread)
        {
            this.isMonthSparkline = isMonthSparkline;
            this.MaxArgs = isMonthSparkline ? 7 : 6;
            rangeColorCheckbox.Checked = false;
            this.ColorRangeTextBox.Enabled = false;
            this.param = new string[MaxArgsMonth];
            Init();
        }

        /// <summary>
        /// Switches between colour-range mode and per-picker mode. Init sets Checked while reading
        /// a formula, and the designer code wires this handler to CheckedChanged.
        /// </summary>
        void rangeColorCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            var chk = sender as CheckBox;
            if (chk != null)
            {
                this.ColorRangeTextBox.Enabled = chk.Checked;
                if (chk.Checked)
                {
                    // Snapshots the pickers before range mode takes over, so that unchecking the
                    // box restores the colours the user had.
                    savedEmptyColor = this.emptyColorPicker.Color;
                    savedStartColor = this.startColorPicker.Color;
                    savedMiddleColor = this.middleColorPicker.Color;
                    savedEndColor = this.endColorPicker.Color;

                    // In range mode the four colour arguments collapse into one range argument.
                    // That leaves year, month, data and colour range (4) for the month form, or
                    // year, data and colour range (3) for the year form.
                    this.MaxArgs = this.isMonthSparkline
                        ? 4
                        : 3;
                }
                else
                {
                    // Restores the snapshot. The ColorSelected handlers keep that snapshot
                    // current, so a colour picked after range mode was switched on also survives.
                    this.emptyColorPicker.Color = savedEmptyColor;
                    this.startColorPicker.Color = savedStartColor;
                    this.middleColorPicker.Color = savedMiddleColor;
                    this.endColorPicker.Color = savedEndColor;

                    this.MaxArgs = this.isMonthSparkline
                        ? 7
                        : 6;
                }
            }
        }

        /// <summary>
        /// Fills the dialog from the active cell. The first branch handles an existing sparkline
        /// formula, reading it argument by argument into the controls and into param. The other
        /// branch prepares a new sparkline from the selection. Pickers are set up and the
        /// evaluation context is released in the finally block.
        /// </summary>
        void Init()
        {
            SpreadWorkbook workbook = (SpreadWorkbook)this.spread.AsWorkbook();
            Worksheet sheetSource = workbook.ActiveSheet;
            SheetView activeSheet = this.spread.ActiveSheet;
            // The month list always holds the integers 1 through 12.
            for (int i = 1; i <= 12; i++)
            {
                this.monthComboBox.Items.Add(i);
            }
            this.monthComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            IEvaluationContext context = ((WorkbookBase)workbook).WorkbookSet.CalculationEngine.EvaluationContext;
            IRange iRange = sheetSource.ActiveCell;
            if (iRange == null)
                return;
            int row, col;
            sheetSource.View.GetActiveCell(out row, out col);
            // Parsing, unparsing and evaluation below all happen relative to the active cell.
            // ExitContext in the finally block pairs with this call.
            context.EnterContext(sheetSource, row, col);
            int secondArgIndex = 1;
            try
            {
                bool isR1C1 = (this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1);
                string f = isR1C1 ? sheetSource.ActiveCell.Formula : sheetSource.ActiveCell.FormulaR1C1;
                Expression expression = sheetSource.ParseFormula(f, row, col, isR1C1, false);
                // The node count is used as the argument count of the parsed call; a formula that
                // fails to parse gives 0.
                int nodecount = expression == null ? 0 : expression.NodeCount;
                Expression node = null;
                // A single placeholder colour is shown by any picker whose argument is absent,
                // empty or not convertible.
                Color noDefinedColor = Color.FromArgb(-2894893);
                // The text must begin exactly with the function name and an opening parenthesis.
                // Any other formula, or none, takes the new-sparkline path below.
                bool isSparkline = isMonthSparkline ? f.StartsWith("MONTHSPARKLINE(") : f.StartsWith("YEARSPARKLINE(");
                if (isSparkline)
                {
                    // For an existing sparkline, the location is the active cell alone.
                    this.LocationRangeTextBox.Text = GetFormula(new CellRange[] { new CellRange(row, col, 1, 1) }, false, true, activeSheet);
                    bool stopReading = false;
                    // Runs over all eight slots, although a call has at most seven arguments.
                    // Positions past nodecount are read as empty text with res true. Each case
                    // below may set stopReading to end the loop early.
                    for (int j = 0; j < MaxArgsMonth; j++)
                    {
                        string str;
                        IValue val;
                        bool res;
                        if (j < nodecount)
                        {
                            node = expression.GetNode(j);
                            str = sheetSource.UnparseFormula(node, row, col, isR1C1);

                            // Each argument is evaluated as well as unparsed, so the cases can
                            // tell an empty argument from a supplied one, and a reference or array
                            // from a single value.
                            sheetSource.Evaluate(row, col, node, out val, true);
                            res = val.ValueType == GrapeCity.CalcEngine.ValueType.Empty;
                        }
                        else
                        {
                            str = string.Empty;
                            res = true;
                            val = null;
                        }
                        // By default an argument's text goes into the slot matching its position;
                        // some cases below move it to another slot.
                        secondArgIndex = j;
                        if (isMonthSparkline)
                        {
                            switch (j)
                            {
                                case 0:
                                    this.yearTextBox.Text = str;
                                    break;
                                case 1:
                                    this.monthComboBox.Text = str;
                                    break;
                                case 2:
                                    this.DataRangeTextBox.Text = str;
                                    break;
                                case 3:
                                    if (!res)
                                    {
                                        // With at most four arguments, a non-empty fourth argument
                                        // whose value type is at or above ArrayBase (an array or a reference) is taken as a
                                        // colour range rather than a single colour. The pickers
                                        // get the placeholder, range mode is switched on, and
                                        // reading stops.
                                        if (nodecount < 5 && val.ValueType >= GrapeCity.CalcEngine.ValueType.ArrayBase)
                                        {
                                            this.emptyColorPicker.Color = noDefinedColor;
                                            this.startColorPicker.Color = noDefinedColor;
                                            this.middleColorPicker.Color = noDefinedColor;
                                            this.endColorPicker.Color = noDefinedColor;
                                            this.rangeColorCheckbox.Checked = true;
                                            this.ColorRangeTextBox.Text = str;
                                            this.param[3] = str;
                                            stopReading = true;
                                        }
                                        else
                                        {
                                            Color c = ColorConvert(workbook, iRange, node, context);
                                            if (!c.IsNoDefinedColor())
                                            {
                                                this.emptyColorPicker.Color = c;
                                                this.param[4] = str;
                                            }
                                            else
                                                this.emptyColorPicker.Color = noDefinedColor;
                                        }
                                    }
                                    else
                                    {
                                        // An empty fourth argument in a call of at most four
                                        // arguments, such as MONTHSPARKLINE(y, m, data, ) with
                                        // nodecount 4, gives the default colours and switches
                                        // range mode on. Reading stops there.
                                        if (nodecount < 5)
                                        {
                                            this.emptyColorPicker.Color = DefaultEmptyColor;
                                            this.startColorPicker.Color = DefaultStartColor;
                                            this.middleColorPicker.Color = DefaultMiddleColor;
                                            this.endColorPicker.Color = DefaultEndColor;
                                            this.rangeColorCheckbox.Checked = true;
                                            stopReading = true;
                                            break;
                                        }
                                        // With five or more arguments, an empty fourth argument
                                        // only means the empty colour is left undefined.
                                        this.emptyColorPicker.Color = noDefinedColor;
                                    }
                                    break;

                                case 4:
                                    // The start colour is argument 4 but is stored in slot 5,
                                    // because slots 3 and 4 hold the colour range and the empty
                                    // colour.
                                    secondArgIndex = 5;
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        if (!c.IsNoDefinedColor())
                                        {
                                            this.startColorPicker.Color = c;
                                            break;
                                        }
                                    }
                                    this.startColorPicker.Color = noDefinedColor;
                                    break;
                                case 5:
                                    // The middle colour, argument 5, goes to slot 6.
                                    secondArgIndex = 6;
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        if (!c.IsNoDefinedColor())
                                        {
                                            this.middleColorPicker.Color = c;
                                            break;
                                        }
                                    }
                                    this.middleColorPicker.Color = noDefinedColor;
                                    break;
                                // The end colour is the last month argument. Its text goes to slot
                                // 7 directly, and stopReading skips the general store at the end
                                // of the loop.
                                case 6:
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        this.endColorPicker.Color = !c.IsNoDefinedColor() ? c : noDefinedColor;
                                    }
                                    else
                                        this.endColorPicker.Color = noDefinedColor;
                                    this.param[7] = str;
                                    stopReading = true;
                                    break;
                            }
                        }
                        else
                        {
                            switch (j)
                            {
                                case 0:
                                    this.yearTextBox.Text = str;
                                    break;
                                case 1:
                                    // The year form has no month argument, so argument 1 is the
                                    // data range and goes to slot 2. Slot 1 is not written for the
                                    // year form.
                                    secondArgIndex = 2;
                                    this.DataRangeTextBox.Text = str;
                                    break;
                                case 2:
                                    // The year form's argument 2 matches the month form's argument
                                    // 3, and its text is stored in slot 4, the empty-colour slot.
                                    secondArgIndex = 4;
                                    if (!res)
                                    {
                                        // Same rule as for the month sparkline, shifted one
                                        // position left: at most three arguments and a value type
                                        // at or above ArrayBase means a colour range.
                                        if (nodecount < 4 && val.ValueType >= GrapeCity.CalcEngine.ValueType.ArrayBase)
                                        {
                                            this.emptyColorPicker.Color = noDefinedColor;
                                            this.startColorPicker.Color = noDefinedColor;
                                            this.middleColorPicker.Color = noDefinedColor;
                                            this.endColorPicker.Color = noDefinedColor;
                                            this.rangeColorCheckbox.Checked = true;
                                            this.ColorRangeTextBox.Text = str;
                                            this.param[3] = str;
                                            stopReading = true;
                                            break;
                                        }
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        if (!c.IsNoDefinedColor())
                                        {
                                            this.emptyColorPicker.Color = c;
                                            this.param[4] = str;
                                        }
                                        else
                                            this.emptyColorPicker.Color = noDefinedColor;
                                    }
                                    else
                                    {
                                        // Example: YEARSPARKLINE(y, data, ) has nodecount 3, so
                                        // the empty third argument gives the default colours and
                                        // range mode.
                                        if (nodecount < 4)
                                        {
                                            this.emptyColorPicker.Color = DefaultEmptyColor;
                                            this.startColorPicker.Color = DefaultStartColor;
                                            this.middleColorPicker.Color = DefaultMiddleColor;
                                            this.endColorPicker.Color = DefaultEndColor;
                                            this.rangeColorCheckbox.Checked = true;
                                            stopReading = true;
                                            break;
                                        }
                                        this.emptyColorPicker.Color = noDefinedColor;
                                    }
                                    break;
                                case 3:
                                    // From here on the year form maps argument positions 3, 4 and
                                    // 5 to slots 5, 6 and 7, as the month form does with positions
                                    // 4, 5 and 6.
                                    secondArgIndex = 5;
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        if (!c.IsNoDefinedColor())
                                        {
                                            this.startColorPicker.Color = c;
                                            break;
                                        }
                                    }
                                    this.startColorPicker.Color = noDefinedColor;
                                    break;
                                case 4:
                                    secondArgIndex = 6;
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        if (!c.IsNoDefinedColor())
                                        {
                                            this.middleColorPicker.Color = c;
                                            break;
                                        }
                                    }
                                    this.middleColorPicker.Color = noDefinedColor;
                                    break;
                                case 5:
                                    if (!res)
                                    {
                                        Color c = ColorConvert(workbook, iRange, node, context);
                                        this.endColorPicker.Color = !c.IsNoDefinedColor() ? c : noDefinedColor;
                                    }
                                    else
                                        this.endColorPicker.Color = noDefinedColor;
                                    this.param[7] = str;
                                    stopReading = true;
                                    break;
                            }
                        }
                        if (stopReading)
                            break;
                        // Keeps the argument's original text, so that GetParameter can write it
                        // back unchanged when its control is not edited.
                        this.param[secondArgIndex] = str;
                    }
                }
                // All eight input controls are registered only after they have been filled from
                // the existing formula.
                AttachValueChangedEvent(new Control[]
                                            {this.yearTextBox, this.monthComboBox, this.DataRangeTextBox, this.ColorRangeTextBox, this.emptyColorPicker, this.startColorPicker, this.middleColorPicker, this.endColorPicker});
                if (!isSparkline)
                {
                    this.emptyColorPicker.Color = DefaultEmptyColor;
                    this.startColorPicker.Color = DefaultStartColor;
                    this.middleColorPicker.Color = DefaultMiddleColor;
                    this.endColorPicker.Color = DefaultEndColor;

                    // If the selection holds no data it becomes the sparkline location. If it
                    // holds data it becomes the data range, and focus moves to the location box
                    // for the user to fill in.
                    if (!IsSelectionContainsData())
                    {
                        LocationRangeTextBox.Text = GetFormula(activeSheet.GetSelections(), false, true, activeSheet);
                    }
                    else
                    {
                        DataRangeTextBox.Text = GetFormula(activeSheet.GetSelections(), false, true, activeSheet);
                        this.ActiveControl = this.LocationRangeTextBox.TextBox;
                    }
                }
            }
            finally
            {
                // Each picker is set up and given its ColorSelected handler here, so this happens
                // for both branches and even when parsing or evaluation throws.
                ScatterSparklineSettingForm.InitializeColorPicker(emptyColorPicker, workbook);
                emptyColorPicker.ColorSelected += CEmptyColorSelectedHandle;

                ScatterSparklineSettingForm.InitializeColorPicker(startColorPicker, workbook);
                startColorPicker.ColorSelected += CStartColorSelectedHandle;

                ScatterSparklineSettingForm.InitializeColorPicker(middleColorPicker, workbook);
                middleColorPicker.ColorSelected += CMiddleColorSelectedHandle;

                ScatterSparklineSettingForm.InitializeColorPicker(endColorPicker, workbook);
                endColorPicker.ColorSelected += CEndColorSelectedHandle;

                context.ExitContext();
            }
        }

        /// <inheritdoc />
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The letters E, S, M and C open the empty, start, middle and end pickers when
            // NeedProcessKey allows it for the focused control. Any other key goes to the base
            // handling.
            if (InputFormulaForm.NeedProcessKey(keyData, ActiveControl))
            {
                // Masking with KeyCode drops the modifier bits, so the letter matches no matter
                // which modifiers are held.
                Keys keyCode = (keyData & Keys.KeyCode);
                ColorPicker picker = null;
                switch (keyCode)
                {
                    case Keys.E:
                        picker = this.emptyColorPicker;
                        break;
                    case Keys.S:
                        picker = this.startColorPicker;
                        break;
                    case Keys.M:
                        picker = this.middleColorPicker;
                        break;
                    case Keys.C:
                        picker = this.endColorPicker;
                        break;
                }
                if (picker != null)
                {
                    picker.ShowDropDown();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The four ColorSelected handlers keep the saved colours in step with the user's latest
        /// choice, so leaving range mode restores that choice rather than an older one.
        /// </summary>
        void CEndColorSelectedHandle(object sender, QueryValueEventArgs e)
        {
            this.savedEndColor = this.endColorPicker.Color;
        }

        void CMiddleColorSelectedHandle(object sender, QueryValueEventArgs e)
        {
            this.savedMiddleColor = this.middleColorPicker.Color;
        }

        void CStartColorSelectedHandle(object sender, QueryValueEventArgs e)
        {
            this.savedStartColor = this.startColorPicker.Color;
        }

        void CEmptyColorSelectedHandle(object sender, QueryValueEventArgs e)
        {
            this.savedEmptyColor = this.emptyColorPicker.Color;
        }

        /// <inheritdoc />
        protected override Control InitializeMainControl()
        {
            // Builds the designer controls and hands the layout panel to the base form as its main
            // content.
            InitializeComponent();
            return this.tableLayoutPanel1;
        }

        /// <summary>
        /// Applies the localized label texts and picks the title by mode. The month combo box is
        /// enabled only for the month form, and the three range boxes take the year box's margin so
        /// the columns line up.
        /// </summary>
        private void MonthYearSparklineSettingForm_Load(object sender, EventArgs e)
        {
            FarPoint.MultilingualResourcesManager resourcesManager = new FarPoint.MultilingualResourcesManager(typeof(MonthYearSparklineSettingForm));
            this.lblDataRange.Text = resourcesManager.GetString("txtData Range");
            this.lblEmptyColor.Text = resourcesManager.GetString("txtEmpty");
            this.lblEndColor.Text = resourcesManager.GetString("txtEnd");
            this.lblLocationRange.Text = resourcesManager.GetString("txtLocation");
            this.lblMiddleColor.Text = resourcesManager.GetString("txtMiddle");
            this.lblMonth.Text = resourcesManager.GetString("txtMonth");
            this.Text = isMonthSparkline ? resourcesManager.GetString("txtMonthSparkline") : resourcesManager.GetString("txtYearSparkline");
            this.rangeColorCheckbox.Text = resourcesManager.GetString("txtRange");
            this.lblStartColor.Text = resourcesManager.GetString("txtStart");
            this.lblYear.Text = resourcesManager.GetString("txtYear");
            this.DataRangeTextBox.AutoExcludeSheetName = true;
            this.LocationRangeTextBox.AutoExcludeSheetName = true;
            this.ColorRangeTextBox.AutoExcludeSheetName = true;
            this.monthComboBox.Enabled = this.isMonthSparkline;
            this.ColorRangeTextBox.Margin = this.DataRangeTextBox.Margin = this.LocationRangeTextBox.Margin = this.yearTextBox.Margin;
            SetIsFormulaSparklineCheckBox(false, false, true);
        }

        /// <inheritdoc />
        protected override bool GetParameter(int index, out string param)
        {
            param = string.Empty;
            // The workbook is needed to turn picker colours back into formula text.
            SpreadWorkbook workbook = this.spread.AsWorkbook() as SpreadWorkbook;
            // index is the position of the argument in the formula being built, and each case maps
            // it to a param slot and a ModifyFlags bit with the same number. Example: for the year
            // form, index 1 (the data range) tests bit 4, value 4 for slot 2. A slot whose bit is
            // clear returns its stored text.
            if (this.isMonthSparkline)
            {
                switch (index)
                {
                    case 0:
                        param = (base.ModifyFlags & 1) != 0
                            ? this.yearTextBox.Text
                            : this.param[0];
                        break;
                    case 1:
                        param = (base.ModifyFlags & 2) != 0
                            ? this.monthComboBox.Text
                            : this.param[1];
                        break;
                    case 2:
                        param = (base.ModifyFlags & 4) != 0
                            ? base.GetRangeAsText(this.DataRangeTextBox)
                            : this.param[2];
                        break;
                    case 3:
                        // Range mode uses slot 3, bit value 8, and the colour-range box.
                        // Single-colour mode uses slot 4, bit value 16, and the empty-colour
                        // picker.
                        int i = rangeColorCheckbox.Checked ? 3 : 4;
                        if ((base.ModifyFlags & (1 << i)) != 0)
                        {
                            // An undefined picker colour becomes an empty argument rather than a
                            // colour expression.
                            param = rangeColorCheckbox.Checked
                                ? base.GetRangeAsText(ColorRangeTextBox)
                                : emptyColorPicker.Color.IsNoDefinedColor()
                                    ? string.Empty
                                    : this.ColorConvertBack(workbook, emptyColorPicker.Color);
                        }
                        else
                        {
                            param = rangeColorCheckbox.Checked ? this.param[3] : this.param[4];
                        }
                        // Colour cases return true even for empty text, so an empty colour
                        // argument still holds its position ahead of the later colours.
                        return true;
                    case 4:
                        param = (base.ModifyFlags & (1 << 5)) != 0
                            ? startColorPicker.Color.IsNoDefinedColor()
                                ? string.Empty
                                : this.ColorConvertBack(workbook, startColorPicker.Color)
                            : this.param[5];
                        return true;
                    case 5:
                        param = (base.ModifyFlags & (1 << 6)) != 0
                            ? middleColorPicker.Color.IsNoDefinedColor()
                                ? string.Empty
                                : this.ColorConvertBack(workbook, middleColorPicker.Color)
                            : this.param[6];
                        return true;
                    case 6:
                        param = (base.ModifyFlags & (1 << 7)) != 0
                            ? endColorPicker.Color.IsNoDefinedColor()
                                ? string.Empty
                                : this.ColorConvertBack(workbook, endColorPicker.Color)
                            : this.param[7];
                        return true;
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        param = (base.ModifyFlags & 1) != 0
                            ? this.yearTextBox.Text
                            : this.param[0];
                        break;
                    case 1:
                        param = (base.ModifyFlags & 4) != 0
                            ? base.GetRangeAsText(this.DataRangeTextBox)
                            : this.param[2];
                        break;
                    case 2:
                        int i = rangeColorCheckbox.Checked ? 3 : 4;
                        if ((base.ModifyFlags & (1 << i)) != 0)
                        {
                            param = rangeColorCheckbox.Checked
                                ? base.GetRangeAsText(ColorRangeTextBox)
                                : emptyColorPicker.Color.IsNoDefinedColor()
                                    ? string.Empty
                                    : this.ColorConvertBack(workbook, emptyColorPicker.Color);
                        }
                        else
                        {
                            param = rangeColorCheckbox.Checked ? this.param[3] : this.param[4];
                        }
                        return true;
                    case 3:
                        param =
                            (base.ModifyFlags & (1 << 5)) != 0
                                ? startColorPicker.Color.IsNoDefinedColor()
                                    ? string.Empty
                                    : this.ColorConvertBack(workbook, startColorPicker.Color)
                                : this.param[5];
                        return true;
                    case 4:
                        param =
                            (base.ModifyFlags & (1 << 6)) != 0
                                ? middleColorPicker.Color.IsNoDefinedColor()
                                    ? string.Empty
                                    : this.ColorConvertBack(workbook, middleColorPicker.Color)
                                : this.param[6];
                        return true;
                    case 5:
                        param =
                            (base.ModifyFlags & (1 << 7)) != 0
                                ? endColorPicker.Color.IsNoDefinedColor()
                                    ? string.Empty
                                    : this.ColorConvertBack(workbook, endColorPicker.Color)
                                : this.param[7];
                        return true;
                }
            }
            // The year, month and data-range cases, and any index with no case, end here; they
            // count as supplied only when their text is non-empty.
            return !string.IsNullOrEmpty(param);
        }

        /// <summary>
        /// Resolves the location box text into references through the current evaluation context.
        /// </summary>
        public override Reference[] GetLocationRanges()
        {
            IEvaluationContext context = ((WorkbookBase)(SpreadWorkbook)this.spread.AsWorkbook()).WorkbookSet.CalculationEngine.EvaluationContext;
            return base.GetReferences(context, LocationRangeTextBox.Text);
        }

        /// <summary>
        /// Checks only the location box. Leading and trailing '=' are trimmed before parsing, and
        /// if no cell area results a message is shown, focus moves back to the box, and false is
        /// returned.
        /// </summary>
        public override bool IsValidFormula()
        {
            SheetView sheetViewInstance = null;
            var areas = new List<CellRange>();
            GetExpression(LocationRangeTextBox.Text.Trim('='), out sheetViewInstance, areas);
            if (areas.Count == 0)
            {
                MessageBox.Show(this, base.ResourceManager.GetString("InvalidRange"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                LocationRangeTextBox.TextBox.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Disposes the designer container, if one was created, before base disposal.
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
        /// Lays the controls out on a 4-column, 5-row grid of fixed 29-pixel rows. Labels sit in
        /// columns 0 and 2 and inputs in columns 1 and 3, with the range checkbox and colour-range
        /// box on the last row. It also wires the CheckedChanged and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblDataRange = new System.Windows.Forms.Label();
            this.lblEmptyColor = new System.Windows.Forms.Label();
            this.lblLocationRange = new System.Windows.Forms.Label();
            this.lblYear = new System.Windows.Forms.Label();
            this.lblMonth = new System.Windows.Forms.Label();
            this.lblStartColor = new System.Windows.Forms.Label();
            this.lblMiddleColor = new System.Windows.Forms.Label();
            this.lblEndColor = new System.Windows.Forms.Label();
            this.yearTextBox = new System.Windows.Forms.TextBox();
            this.emptyColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.startColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.middleColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.endColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.DataRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.LocationRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.ColorRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.monthComboBox = new System.Windows.Forms.ComboBox();
            this.rangeColorCheckbox = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblDataRange, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblEmptyColor, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblLocationRange, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblYear, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblMonth, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblStartColor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMiddleColor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblEndColor, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.yearTextBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.emptyColorPicker, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.startColorPicker,3, 1);
            this.tableLayoutPanel1.Controls.Add(this.middleColorPicker, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this.endColorPicker, 3, 3);
            this.tableLayoutPanel1.Controls.Add(this.DataRangeTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.LocationRangeTextBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.ColorRangeTextBox, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this.monthComboBox, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.rangeColorCheckbox, 2, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(463, 0);
            this.tableLayoutPanel1.TabIndex = 0;
            // lblDataRange
            this.lblDataRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDataRange.AutoSize = true;
            this.lblDataRange.Location = new System.Drawing.Point(10, 0);
            this.lblDataRange.Name = "lblDataRange";
            this.lblDataRange.Size = new System.Drawing.Size(68, 27);
            this.lblDataRange.TabIndex = 0;
            this.lblDataRange.Text = "Data Range:";
            this.lblDataRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblEmptyColor
            this.lblEmptyColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblEmptyColor.AutoSize = true;
            this.lblEmptyColor.Location = new System.Drawing.Point(245, 0);
            this.lblEmptyColor.Name = "lblEmptyColor";
            this.lblEmptyColor.Size = new System.Drawing.Size(66, 27);
            this.lblEmptyColor.TabIndex = 2;
            this.lblEmptyColor.Text = "Empty Color:";
            this.lblEmptyColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblLocationRange
            this.lblLocationRange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblLocationRange.AutoSize = true;
            this.lblLocationRange.Location = new System.Drawing.Point(10, 27);
            this.lblLocationRange.Name = "lblLocationRange";
            this.lblLocationRange.Size = new System.Drawing.Size(86, 27);
            this.lblLocationRange.TabIndex = 4;
            this.lblLocationRange.Text = "Location Range:";
            this.lblLocationRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblYear
            this.lblYear.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblYear.AutoSize = true;
            this.lblYear.Location = new System.Drawing.Point(10, 54);
            this.lblYear.Name = "lblYear";
            this.lblYear.Size = new System.Drawing.Size(32, 27);
            this.lblYear.TabIndex = 8;
            this.lblYear.Text = "Year:";
            this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblMonth
            this.lblMonth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMonth.AutoSize = true;
            this.lblMonth.Location = new System.Drawing.Point(10, 81);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(40, 27);
            this.lblMonth.TabIndex = 12;
            this.lblMonth.Text = "Month:";
            this.lblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblStartColor
            this.lblStartColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStartColor.AutoSize = true;
            this.lblStartColor.Location = new System.Drawing.Point(245, 27);
            this.lblStartColor.Name = "lblStartColor";
            this.lblStartColor.Size = new System.Drawing.Size(59, 27);
            this.lblStartColor.TabIndex = 6;
            this.lblStartColor.Text = "Start Color:";
            this.lblStartColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblMiddleColor
            this.lblMiddleColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMiddleColor.AutoSize = true;
            this.lblMiddleColor.Location = new System.Drawing.Point(245, 54);
            this.lblMiddleColor.Name = "lblMiddleColor";
            this.lblMiddleColor.Size = new System.Drawing.Size(68, 27);
            this.lblMiddleColor.TabIndex = 10;
            this.lblMiddleColor.Text = "Middle Color:";
            this.lblMiddleColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // lblEndColor
            this.lblEndColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.lblEndColor.AutoSize = true;
            this.lblEndColor.Location = new System.Drawing.Point(245, 81);
            this.lblEndColor.Name = "lblEndColor";
            this.lblEndColor.Size = new System.Drawing.Size(56, 27);
            this.lblEndColor.TabIndex = 14;
            this.lblEndColor.Text = "End Color:";
            this.lblEndColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // yearTextBox
            this.yearTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.yearTextBox.Location = new System.Drawing.Point(102, 57);
            this.yearTextBox.Name = "yearTextBox";
            this.yearTextBox.Size = new System.Drawing.Size(134, 20);
            this.yearTextBox.TabIndex = 9;
            // emptyColorPicker
            this.emptyColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.emptyColorPicker.BackColor = System.Drawing.Color.White;
            this.emptyColorPicker.Location = new System.Drawing.Point(338, 3);
            this.emptyColorPicker.Name = "emptyColorPicker";
            this.emptyColorPicker.Size = new System.Drawing.Size(133, 21);
            this.emptyColorPicker.TabIndex = 3;
            // startColorPicker
            this.startColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.startColorPicker.BackColor = System.Drawing.Color.White;
            this.startColorPicker.Location = new System.Drawing.Point(338, 30);
            this.startColorPicker.Name = "startColorPicker";
            this.startColorPicker.Size = new System.Drawing.Size(133, 21);
            this.startColorPicker.TabIndex = 7;
            // middleColorPicker
            this.middleColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.middleColorPicker.BackColor = System.Drawing.Color.White;
            this.middleColorPicker.Location = new System.Drawing.Point(338, 57);
            this.middleColorPicker.Name = "middleColorPicker";
            this.middleColorPicker.Size = new System.Drawing.Size(133, 21);
            this.middleColorPicker.TabIndex = 11;
            // endColorPicker
            this.endColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.endColorPicker.BackColor = System.Drawing.Color.White;
            this.endColorPicker.Location = new System.Drawing.Point(338, 84);
            this.endColorPicker.Name = "endColorPicker";
            this.endColorPicker.Size = new System.Drawing.Size(133, 21);
            this.endColorPicker.TabIndex = 15;
            // DataRangeTextBox
            this.DataRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.DataRangeTextBox.AutoExcludeSheetName = false;
            this.DataRangeTextBox.DisableText = "";
            this.DataRangeTextBox.FormulaAsRelative = true;
            this.DataRangeTextBox.IsCompact = false;
            this.DataRangeTextBox.LastText = "";
            this.DataRangeTextBox.Location = new System.Drawing.Point(102, 3);
            this.DataRangeTextBox.Name = "DataRangeTextBox";
            this.DataRangeTextBox.Size = new System.Drawing.Size(134, 21);
            this.DataRangeTextBox.TabIndex = 1;
            // LocationRangeTextBox
            this.LocationRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.LocationRangeTextBox.AutoExcludeSheetName = false;
            this.LocationRangeTextBox.DisableText = "";
            this.LocationRangeTextBox.FormulaAsRelative = true;
            this.LocationRangeTextBox.IsCompact = false;
            this.LocationRangeTextBox.LastText = "";
            this.LocationRangeTextBox.Location = new System.Drawing.Point(102, 30);
            this.LocationRangeTextBox.Name = "LocationRangeTextBox";
            this.LocationRangeTextBox.Size = new System.Drawing.Size(134, 21);
            this.LocationRangeTextBox.TabIndex = 5;
            // ColorRangeTextBox
            this.ColorRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ColorRangeTextBox.AutoExcludeSheetName = false;
            this.ColorRangeTextBox.DisableText = "";
            this.ColorRangeTextBox.FormulaAsRelative = true;
            this.ColorRangeTextBox.IsCompact = false;
            this.ColorRangeTextBox.LastText = "";
            this.ColorRangeTextBox.Location = new System.Drawing.Point(338, 112);
            this.ColorRangeTextBox.Name = "ColorRangeTextBox";
            this.ColorRangeTextBox.Size = new System.Drawing.Size(133, 22);
            this.ColorRangeTextBox.TabIndex = 17;
            // monthComboBox
            this.monthComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.monthComboBox.FormattingEnabled = true;
            this.monthComboBox.ItemHeight = 13;
            this.monthComboBox.Location = new System.Drawing.Point(102, 84);
            this.monthComboBox.Name = "monthComboBox";
            this.monthComboBox.Size = new System.Drawing.Size(134, 21);
            this.monthComboBox.TabIndex = 13;
            // rangeColorCheckbox
            this.rangeColorCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left));
            this.rangeColorCheckbox.AutoSize = true;
            this.rangeColorCheckbox.Location = new System.Drawing.Point(247, 114);
            this.rangeColorCheckbox.Name = "rangeColorCheckbox";
            this.rangeColorCheckbox.Size = new System.Drawing.Size(85, 17);
            this.rangeColorCheckbox.TabIndex = 16;
            this.rangeColorCheckbox.Text = "Range Color";
            this.rangeColorCheckbox.UseVisualStyleBackColor = true;
            this.rangeColorCheckbox.CheckedChanged += new EventHandler(this.rangeColorCheckbox_CheckedChanged);
            // MonthYearSparklineSettingForm
            this.Load += new System.EventHandler(this.MonthYearSparklineSettingForm_Load);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
        }
        #region SPR
        /// <summary>
        /// Raw argument text by slot: 0 year, 1 month, 2 data range, 3 colour range, 4 empty, 5
        /// start, 6 middle, 7 end colour. These slot numbers are also the ModifyFlags bit positions
        /// that GetParameter tests.
        /// </summary>
        private string[] param;

        /// <summary>
        /// Number of param slots; the loop in Init also runs up to this bound.
        /// </summary>
        const int MaxArgsMonth = 8;

        /// <summary>
        /// Set once in the constructor. It selects the function name, the argument mapping in Init
        /// and GetParameter, and whether the month combo box is enabled.
        /// </summary>
        bool isMonthSparkline;

        /// <summary>
        /// The saved colours are captured when range mode is switched on or a colour is picked, and
        /// written back to the pickers when range mode is switched off.
        /// </summary>
        Color savedEmptyColor;

        Color savedStartColor;

        Color savedMiddleColor;

        Color savedEndColor;

        const int EmptyColorIndex = 0;

        const int StartColorIndex = 1;

        const int MiddleColorIndex = 2;

        const int EndColorIndex = 3;

        const int YearIndex = 4;

        const int MonthIndex = 5;

        const int RangeIndex = 6;

        const int ColorRangeIndex = 7;



        /// <summary>
        /// The four default colours are used for a new sparkline and for an existing one whose
        /// first colour argument is empty and comes last.
        /// </summary>
        Color DefaultEmptyColor = Color.FromKnownColor(System.Drawing.KnownColor.Gray, 0d);

        Color DefaultStartColor = Color.FromKnownColor(System.Drawing.KnownColor.LightGreen, 0d);

        Color DefaultMiddleColor = Color.FromKnownColor(System.Drawing.KnownColor.Green, 0d);

        Color DefaultEndColor = Color.FromKnownColor(System.Drawing.KnownColor.DarkGreen, 0d);
        #endregion SPR
        /// <summary>
        /// Disposed in Dispose when set.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblDataRange;
        private System.Windows.Forms.Label lblEmptyColor;
        private System.Windows.Forms.Label lblLocationRange;
        private System.Windows.Forms.Label lblYear;
        private System.Windows.Forms.Label lblMonth;
        private System.Windows.Forms.Label lblStartColor;
        private System.Windows.Forms.Label lblMiddleColor;
        private System.Windows.Forms.Label lblEndColor;
        private System.Windows.Forms.TextBox yearTextBox;
        private ColorPicker emptyColorPicker;
        private ColorPicker startColorPicker;
        private ColorPicker middleColorPicker;
        private ColorPicker endColorPicker;
        private ModelessTextBox DataRangeTextBox;
        private ModelessTextBox LocationRangeTextBox;
        private ModelessTextBox ColorRangeTextBox;
        private System.Windows.Forms.ComboBox monthComboBox;
        private System.Windows.Forms.CheckBox rangeColorCheckbox;
    }
}
