/*
 * Builds and edits a MONTHSPARKLINE or YEARSPARKLINE formula for the active cell in a settings
 * dialog; the constructor's flag picks the mode. Initialize parses any matching formula in the
 * active cell, fills the year, month, data range, colour pickers or colour-range box from its
 * arguments, and keeps each argument's original text in parameters. GetParameter then rebuilds
 * each argument, taking the control's value where its ModifyFlags bit is set and the stored text
 * otherwise. Checking Range Color swaps the four pickers for one colour-range argument and lowers
 * MaxArgs; the old* fields hold picker colours so unchecking can restore them.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;

namespace GrapeCity.Spreadsheet.DataVisualization
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class MonthYearSparklineSettingForm : InputFormulaForm
  {
    /// <summary>
    /// Original argument text per slot, in the order of the *IndexConst values; GetParameter
    /// returns these for controls the user has not changed, so untouched arguments keep their
    /// written form.
    /// </summary>
    private string[] parameters;
    private const int MonthSparklineCellArgumentNumberConst = 8;
    private bool isMonthSparkline;
    /// <summary>
    /// Slot order here matches the controls passed to AttachValueChangedEvent and the bit numbers
    /// GetParameter tests in ModifyFlags: year 0, month 1, data 2, colour range 3, empty 4, start
    /// 5, middle 6, end 7.
    /// </summary>
    private const int YearIndexConst = 0;
    private const int MonthIndexConst = 1;
    private const int DataRangeIndexConst = 2;
    private const int ColorRangeIndexConst = 3;
    private const int EmptyColorIndexConst = 4;
    private const int StartColorIndexConst = 5;
    private const int MiddleColorIndexConst = 6;
    private const int EndColorIndexConst = 7;
    /// <summary>
    /// Picker colours saved when Range Color is checked and written back to the pickers when it is
    /// unchecked; the ColorChanged handlers keep them current after Initialize.
    /// </summary>
    private GrapeCity.Spreadsheet.Color oldEmptyColor;
    private GrapeCity.Spreadsheet.Color oldStartColor;
    private GrapeCity.Spreadsheet.Color oldMiddleColor;
    private GrapeCity.Spreadsheet.Color oldEndColor;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Label lblDataRange;
    private System.Windows.Forms.Label lblEmptyColor;
    private System.Windows.Forms.Label lblLocationRange;
    private System.Windows.Forms.Label lblMonth;
    private System.Windows.Forms.Label lblYear;
    private System.Windows.Forms.Label lblEndColor;
    private System.Windows.Forms.Label lblStartColor;
    private System.Windows.Forms.Label lblMiddleColor;
    private System.Windows.Forms.TextBox yearTextBox;
    private FarPoint.Win.Spread.QuickColor emptyColorPicker;
    private FarPoint.Win.Spread.QuickColor startColorPicker;
    private FarPoint.Win.Spread.QuickColor middleColorPicker;
    private FarPoint.Win.Spread.QuickColor endColorPicker;
    private FarPoint.Win.Spread.ModelessTextBox DataRangeTextBox;
    private FarPoint.Win.Spread.ModelessTextBox LocationRangeTextBox;
    private FarPoint.Win.Spread.ModelessTextBox ColorRangeTextBox;
    private System.Windows.Forms.ComboBox monthComboBox;
    private System.Windows.Forms.CheckBox rangeColorCheckbox;
    /// <summary>
    /// Name of the function the dialog builds, chosen by the mode flag given to the constructor.
    /// </summary>
    protected override string FunctionName
    {
      get
      {
        if (this.isMonthSparkline)
          return "MONTHSPARKLINE";
        else
          return "YEARSPARKLINE";
      }
    }

    /// <summary>
    /// Colours put in the pickers for a new sparkline, or when a parsed formula has no empty-colour
    /// argument and too few arguments to hold colours.
    /// </summary>
    private GrapeCity.Spreadsheet.Color defaultEmptyColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Gray, 0.0);
    private GrapeCity.Spreadsheet.Color defaultStartColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.LightGreen, 0.0);
    private GrapeCity.Spreadsheet.Color defaultMiddleColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Green, 0.0);
    private GrapeCity.Spreadsheet.Color defaultEndColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.DarkGreen, 0.0);

    /// <summary>
    /// Builds only the controls; it does not set the mode, allocate parameters or read the active
    /// cell as the spread-bound constructor does.
    /// </summary>
    public MonthYearSparklineSettingForm()
    {
      this.InitializeComponent();
      // Checked is already false here, so CheckedChanged does not fire; the colour-range box
      // starts disabled to match.
      this.rangeColorCheckbox.Checked = false;
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Enabled = false;
    }

    public MonthYearSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread, bool isMonthSparkline)
      : base(spread)
    {
      this.defaultEmptyColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Gray, 0.0);
      this.defaultStartColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.LightGreen, 0.0);
      this.defaultMiddleColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Green, 0.0);
      this.defaultEndColor = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.DarkGreen, 0.0);
      this.isMonthSparkline = isMonthSparkline;
      // Controls must exist before MaxArgs, the checkbox and Initialize touch them.
      this.InitializeComponent();
      // Month form takes year, month, data and four colours (7); year form has no month (6).
      this.MaxArgs = isMonthSparkline ? 7 : 6;
      this.rangeColorCheckbox.Checked = false;
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Enabled = false;
      // One slot for each *IndexConst position, 0 to 7, whichever mode is active.
      this.parameters = new string[8];
      this.Initialize();
    }

    /// <summary>
    /// Toggles between four colour arguments and one colour-range argument, and keeps the
    /// colour-range box enabled only while checked.
    /// </summary>
    private void rangeColorCheckboxCheckedChanged(object sender, EventArgs e)
    {
      System.Windows.Forms.CheckBox checkBox = sender as System.Windows.Forms.CheckBox;
      if (checkBox == null)
        return;
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Enabled = checkBox.Checked;
      if (checkBox.Checked)
      {
        this.oldEmptyColor = this.emptyColorPicker.Color;
        this.oldStartColor = this.startColorPicker.Color;
        this.oldMiddleColor = this.middleColorPicker.Color;
        this.oldEndColor = this.endColorPicker.Color;
        // With a colour range the arguments are year, month, data and range, so 4 for month mode
        // and 3 for year mode.
        this.MaxArgs = this.isMonthSparkline ? 4 : 3;
      }
      else
      {
        // Restores the colours saved on checking, or the last ones the user picked, since the
        // ColorChanged handlers update the old* fields.
        this.emptyColorPicker.Color = this.oldEmptyColor;
        this.startColorPicker.Color = this.oldStartColor;
        this.middleColorPicker.Color = this.oldMiddleColor;
        this.endColorPicker.Color = this.oldEndColor;
        this.MaxArgs = this.isMonthSparkline ? 7 : 6;
      }
    }

    /// <summary>
    /// Fills the month list, then either loads a matching formula from the active cell or applies
    /// defaults and seeds a range from the current selection.
    /// </summary>
    private void Initialize()
    {
      GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook) this.spread.AsWorkbook();
      GrapeCity.Spreadsheet.Worksheet activeSheet = workbook.ActiveSheet;
      FarPoint.Win.Spread.SheetView sheetView = this.spread.ActiveSheet;
      // Months are added as integers 1 to 12, and DropDownList limits the box to those items.
      for (int index = 1; index <= 12; ++index)
        this.monthComboBox.Items.Add((object) index);
      this.monthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      GrapeCity.CalcEngine.IEvaluationContext evaluationContext = ((GrapeCity.Spreadsheet.WorkbookBase) workbook).WorkbookSet.CalculationEngine.EvaluationContext;
      GrapeCity.Spreadsheet.IRange activeCell = activeSheet.ActiveCell;
      // Without an active cell nothing past this point runs, so the colour-picker handlers stay
      // unattached and the evaluation context is not entered.
      if (activeCell != null)
      {
        int row;
        int column;
        activeSheet.View.GetActiveCell(out row, out column);
        // Parsing and evaluation below resolve relative references against the active cell; the
        // matching ExitContext is in the finally block.
        evaluationContext.EnterContext((GrapeCity.CalcEngine.IReferenceSource) activeSheet, row, column);
        try
        {
          // The formula is read and parsed in the sheet's reference style, and UnparseFormula uses
          // the same flag, so argument text comes back in A1 or R1C1 as the sheet shows it.
          bool referenceA1 = this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
          string formula = referenceA1 ? activeSheet.ActiveCell.Formula : activeSheet.ActiveCell.FormulaR1C1;
          GrapeCity.CalcEngine.Expression expression = activeSheet.ParseFormula(formula, row, column, new bool?(referenceA1));
          // A null expression gives nodeCount 0, so every slot below gets empty text.
          int nodeCount = expression == null ? 0 : expression.NodeCount;
          GrapeCity.CalcEngine.Expression node = (GrapeCity.CalcEngine.Expression) null;
          // Fixed ARGB value shown in a picker whose argument is absent, empty or does not convert
          // to a defined colour.
          GrapeCity.Spreadsheet.Color noColor = GrapeCity.Spreadsheet.Color.FromArgb(-2894893);
          // Only text starting exactly with the mode's function name and an opening parenthesis
          // counts; any other formula is treated as a new sparkline.
          bool isSparklineFormula = this.isMonthSparkline ? formula.StartsWith("MONTHSPARKLINE(") : formula.StartsWith("YEARSPARKLINE(");
          if (isSparklineFormula)
          {
            // An existing sparkline is located in the active cell itself, a 1 by 1 range.
            this.LocationRangeTextBox.Text = this.GetFormula(new FarPoint.Win.Spread.Model.CellRange[1]
            {
              new FarPoint.Win.Spread.Model.CellRange(row, column, 1, 1)
            }, false, true, sheetView);
            // Each node of the parsed expression is handled as one function argument in order;
            // positions past nodeCount read as empty, and the switch stops the loop at the
            // end-colour argument.
            for (int index = 0; index < 8; ++index)
            {
              GrapeCity.CalcEngine.IValue value;
              string text;
              bool isEmpty;
              if (index < nodeCount)
              {
                node = expression.GetNode(index);
                text = activeSheet.UnparseFormula(node, row, column, new bool?(referenceA1));
                // Evaluating the node tells a literal colour from a range reference and marks
                // empty arguments.
                activeSheet.Evaluate(row, column, node, out value, true);
                isEmpty = value.ValueType == GrapeCity.CalcEngine.ValueType.Empty;
              }
              else
              {
                text = string.Empty;
                isEmpty = true;
                value = null;
              }
              // Slot in parameters that receives this text; it equals the node position unless the
              // case remaps it, as year mode does because it has no month argument.
              int parameterIndex = index;
              bool finished = false;
              GrapeCity.Spreadsheet.Color color;
              if (this.isMonthSparkline)
              {
                switch (index)
                {
                  case 0:
                    this.yearTextBox.Text = text;
                    break;
                  case 1:
                    this.monthComboBox.Text = text;
                    break;
                  case 2:
                    this.DataRangeTextBox.Text = text;
                    break;
                  case 3:
                    if (!isEmpty)
                    {
                      // With at most four arguments and a fourth whose value type number is 16 or
                      // higher, that argument is a colour range: pickers are blanked, the checkbox
                      // is checked, and the loop stops, e.g. four arguments ending in a range
                      // reference.
                      if (nodeCount < 5 && (int) value.ValueType >= 16)
                      {
                        this.emptyColorPicker.Color = noColor;
                        this.startColorPicker.Color = noColor;
                        this.middleColorPicker.Color = noColor;
                        this.endColorPicker.Color = noColor;
                        // Setting Checked fires rangeColorCheckboxCheckedChanged, which copies the
                        // current picker colours into the old* fields and lowers MaxArgs.
                        this.rangeColorCheckbox.Checked = true;
                        this.ColorRangeTextBox.Text = text;
                        this.parameters[3] = text;
                        finished = true;
                        break;
                      }
                      // A non-range argument is converted to a colour for the empty-colour picker;
                      // its text is stored in the empty-colour slot only when the conversion
                      // yields a defined colour.
                      color = this.ColorConvert(workbook, activeCell, node, evaluationContext);
                      if (!color.IsNoDefinedColor())
                      {
                        this.emptyColorPicker.Color = color;
                        this.parameters[4] = text;
                      }
                      else
                        this.emptyColorPicker.Color = noColor;
                    }
                    else if (nodeCount < 5)
                    {
                      this.emptyColorPicker.Color = this.defaultEmptyColor;
                      this.startColorPicker.Color = this.defaultStartColor;
                      this.middleColorPicker.Color = this.defaultMiddleColor;
                      this.endColorPicker.Color = this.defaultEndColor;
                      this.rangeColorCheckbox.Checked = true;
                      finished = true;
                    }
                    else
                      this.emptyColorPicker.Color = noColor;
                    break;
                  case 4:
                    // Node 4 is the start colour, stored in slot 5; node 5 likewise goes to slot
                    // 6.
                    parameterIndex = 5;
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.startColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    break;
                  case 5:
                    parameterIndex = 6;
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.middleColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    break;
                  // End colour is the last argument: its text goes to slot 7 directly and finished
                  // ends the loop, skipping the write below.
                  case 6:
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.endColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    this.parameters[7] = text;
                    finished = true;
                    break;
                }
              }
              else
              {
                // Year mode has no month, so each later node sits one position earlier than in
                // month mode: node 1 is data, node 2 the empty colour or range.
                switch (index)
                {
                  case 0:
                    this.yearTextBox.Text = text;
                    break;
                  case 1:
                    parameterIndex = 2;
                    this.DataRangeTextBox.Text = text;
                    break;
                  case 2:
                    parameterIndex = 4;
                    if (!isEmpty)
                    {
                      // Same colour-range test as month mode, shifted one argument down: at most
                      // three arguments with a third whose value type number is 16 or higher.
                      if (nodeCount < 4 && (int) value.ValueType >= 16)
                      {
                        this.emptyColorPicker.Color = noColor;
                        this.startColorPicker.Color = noColor;
                        this.middleColorPicker.Color = noColor;
                        this.endColorPicker.Color = noColor;
                        this.rangeColorCheckbox.Checked = true;
                        this.ColorRangeTextBox.Text = text;
                        this.parameters[3] = text;
                        finished = true;
                        break;
                      }
                      color = this.ColorConvert(workbook, activeCell, node, evaluationContext);
                      if (!color.IsNoDefinedColor())
                      {
                        this.emptyColorPicker.Color = color;
                        this.parameters[4] = text;
                      }
                      else
                        this.emptyColorPicker.Color = noColor;
                    }
                    else if (nodeCount < 4)
                    {
                      this.emptyColorPicker.Color = this.defaultEmptyColor;
                      this.startColorPicker.Color = this.defaultStartColor;
                      this.middleColorPicker.Color = this.defaultMiddleColor;
                      this.endColorPicker.Color = this.defaultEndColor;
                      this.rangeColorCheckbox.Checked = true;
                      finished = true;
                    }
                    else
                      this.emptyColorPicker.Color = noColor;
                    break;
                  case 3:
                    parameterIndex = 5;
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.startColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    break;
                  case 4:
                    parameterIndex = 6;
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.middleColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    break;
                  case 5:
                    color = isEmpty ? noColor : this.ColorConvert(workbook, activeCell, node, evaluationContext);
                    this.endColorPicker.Color = color.IsNoDefinedColor() ? noColor : color;
                    this.parameters[7] = text;
                    finished = true;
                    break;
                }
              }
              // Cases that set finished have already stored what they need, so the general slot
              // write is skipped.
              if (finished)
                break;
              this.parameters[parameterIndex] = text;
            }
          }
          // Array order sets the slot each control stands for, matching the ModifyFlags bits read
          // in GetParameter.
          this.AttachValueChangedEvent(new System.Windows.Forms.Control[8]
          {
            (System.Windows.Forms.Control) this.yearTextBox,
            (System.Windows.Forms.Control) this.monthComboBox,
            (System.Windows.Forms.Control) this.DataRangeTextBox,
            (System.Windows.Forms.Control) this.ColorRangeTextBox,
            (System.Windows.Forms.Control) this.emptyColorPicker,
            (System.Windows.Forms.Control) this.startColorPicker,
            (System.Windows.Forms.Control) this.middleColorPicker,
            (System.Windows.Forms.Control) this.endColorPicker
          });
          // A parsed sparkline keeps its loaded values; the steps below only seed a new one.
          if (isSparklineFormula)
            return;
          this.emptyColorPicker.Color = this.defaultEmptyColor;
          this.startColorPicker.Color = this.defaultStartColor;
          this.middleColorPicker.Color = this.defaultMiddleColor;
          this.endColorPicker.Color = this.defaultEndColor;
          // If the selection holds no data it is offered as the location; otherwise it becomes the
          // data range and focus moves to the location box for the user to fill in.
          if (!this.IsSelectionContainsData())
          {
            this.LocationRangeTextBox.Text = this.GetFormula(sheetView.GetSelections(), false, true, sheetView);
          }
          else
          {
            this.DataRangeTextBox.Text = this.GetFormula(sheetView.GetSelections(), false, true, sheetView);
            this.ActiveControl = (System.Windows.Forms.Control) this.LocationRangeTextBox.TextBox;
          }
        }
        finally
        {
          // Handlers are attached only after loading, so colours set during Initialize do not
          // overwrite the old* fields through them; they are attached even when parsing throws.
          this.emptyColorPicker.ColorChanged += new System.EventHandler(this.emptyColorPickerColorChanged);
          this.startColorPicker.ColorChanged += new System.EventHandler(this.startColorPickerColorChanged);
          this.middleColorPicker.ColorChanged += new System.EventHandler(this.middleColorPickerColorChanged);
          this.endColorPicker.ColorChanged += new System.EventHandler(this.endColorPickerColorChanged);
          evaluationContext.ExitContext();
        }
      }
    }

    /// <summary>
    /// Each picker handler records the latest colour so unchecking Range Color restores the user's
    /// choice.
    /// </summary>
    private void endColorPickerColorChanged(object sender, EventArgs e) => this.oldEndColor = this.endColorPicker.Color;

    private void middleColorPickerColorChanged(object sender, EventArgs e) => this.oldMiddleColor = this.middleColorPicker.Color;

    private void startColorPickerColorChanged(object sender, EventArgs e) => this.oldStartColor = this.startColorPicker.Color;

    private void emptyColorPickerColorChanged(object sender, EventArgs e) => this.oldEmptyColor = this.emptyColorPicker.Color;

    /// <summary>
    /// Replaces the designer captions with localized strings and sets the title by mode.
    /// </summary>
    private void MonthYearSparklineSettingForm_Load(object sender, EventArgs e)
    {
      FarPoint.MultilingualResourcesManager multilingualResourcesManager = new FarPoint.MultilingualResourcesManager(typeof (MonthYearSparklineSettingForm));
      this.lblDataRange.Text = multilingualResourcesManager.GetString("txtData Range");
      this.lblEmptyColor.Text = multilingualResourcesManager.GetString("txtEmpty");
      this.lblEndColor.Text = multilingualResourcesManager.GetString("txtEnd");
      this.lblLocationRange.Text = multilingualResourcesManager.GetString("txtLocation");
      this.lblMiddleColor.Text = multilingualResourcesManager.GetString("txtMiddle");
      this.lblMonth.Text = multilingualResourcesManager.GetString("txtMonth");
      this.Text = this.isMonthSparkline ? multilingualResourcesManager.GetString("txtMonthSparkline") : multilingualResourcesManager.GetString("txtYearSparkline");
      this.rangeColorCheckbox.Text = multilingualResourcesManager.GetString("txtRange");
      this.lblStartColor.Text = multilingualResourcesManager.GetString("txtStart");
      this.lblYear.Text = multilingualResourcesManager.GetString("txtYear");
      this.DataRangeTextBox.AutoExcludeSheetName = true;
      this.ColorRangeTextBox.AutoExcludeSheetName = true;
      this.LocationRangeTextBox.AutoExcludeSheetName = true;
      // Month selection is only meaningful for MONTHSPARKLINE, so the box is disabled in year
      // mode.
      this.monthComboBox.Enabled = this.isMonthSparkline;
      this.SetIsFormulaSparklineCheckBox(false, false, true);
    }

    /// <summary>
    /// Produces the text of argument index for the formula being built, returning whether it should
    /// be written; argument positions differ by mode while slots and flag bits do not.
    /// </summary>
    protected override bool GetParameter(int index, out string param)
    {
      param = string.Empty;
      GrapeCity.Spreadsheet.Workbook workbook = (GrapeCity.Spreadsheet.Workbook) this.spread.AsWorkbook();
      if (this.isMonthSparkline)
      {
        switch (index)
        {
          case 0:
            // Bit 0 set means the year box was edited, so its text is used; otherwise the parsed
            // original is returned.
            param = (this.ModifyFlags & 1) != 0 ? this.yearTextBox.Text : this.parameters[0];
            break;
          case 1:
            param = (this.ModifyFlags & 2) != 0 ? this.monthComboBox.Text : this.parameters[1];
            break;
          case 2:
            param = (this.ModifyFlags & 4) != 0 ? this.GetRangeAsText(this.DataRangeTextBox) : this.parameters[2];
            break;
          case 3:
            // Range mode reads the colour-range control (bit 3, value 8), colour mode the
            // empty-colour picker (bit 4, value 16), e.g. checked with flag 8 set returns the
            // range box text.
            int num1 = this.rangeColorCheckbox.Checked ? 3 : 4;
            if ((this.ModifyFlags & 1 << num1) != 0)
              param = this.rangeColorCheckbox.Checked ? this.GetRangeAsText(this.ColorRangeTextBox) : (this.emptyColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.emptyColorPicker.Color));
            else
              param = this.rangeColorCheckbox.Checked ? this.parameters[3] : this.parameters[4];
            // Colour positions return true even when param is empty, whereas year, month and data
            // return true only when non-empty.
            return true;
          case 4:
            // Bits 5, 6 and 7 (values 32, 64, 128) mark the start, middle and end pickers as
            // changed.
            param = (this.ModifyFlags & 32) != 0 ? (this.startColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.startColorPicker.Color)) : this.parameters[5];
            return true;
          case 5:
            param = (this.ModifyFlags & 64) != 0 ? (this.middleColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.middleColorPicker.Color)) : this.parameters[6];
            return true;
          case 6:
            param = (this.ModifyFlags & 128) != 0 ? (this.endColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.endColorPicker.Color)) : this.parameters[7];
            return true;
        }
      }
      else
      {
        // Year-mode positions: 0 year, 1 data, 2 empty colour or range, 3 start, 4 middle, 5 end;
        // the month bit 1 is never tested.
        switch (index)
        {
          case 0:
            param = (this.ModifyFlags & 1) != 0 ? this.yearTextBox.Text : this.parameters[0];
            break;
          case 1:
            param = (this.ModifyFlags & 4) != 0 ? this.GetRangeAsText(this.DataRangeTextBox) : this.parameters[2];
            break;
          case 2:
            int num2 = this.rangeColorCheckbox.Checked ? 3 : 4;
            if ((this.ModifyFlags & 1 << num2) != 0)
              param = this.rangeColorCheckbox.Checked ? this.GetRangeAsText(this.ColorRangeTextBox) : (this.emptyColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.emptyColorPicker.Color));
            else
              param = this.rangeColorCheckbox.Checked ? this.parameters[3] : this.parameters[4];
            return true;
          case 3:
            param = (this.ModifyFlags & 32) != 0 ? (this.startColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.startColorPicker.Color)) : this.parameters[5];
            return true;
          case 4:
            param = (this.ModifyFlags & 64) != 0 ? (this.middleColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.middleColorPicker.Color)) : this.parameters[6];
            return true;
          case 5:
            param = (this.ModifyFlags & 128) != 0 ? (this.endColorPicker.Color.IsNoDefinedColor() ? string.Empty : this.ColorConvertBack((GrapeCity.Spreadsheet.IWorkbook) workbook, this.endColorPicker.Color)) : this.parameters[7];
            return true;
        }
      }
      // Reached for year, month and data and for out-of-range indexes, which leave param empty and
      // so return false.
      return !string.IsNullOrEmpty(param);
    }

    /// <summary>
    /// Resolves the location box text to references through the workbook's calculation context.
    /// </summary>
    public override GrapeCity.Spreadsheet.Reference[] GetLocationRanges()
    {
      GrapeCity.CalcEngine.IEvaluationContext evaluationContext = ((GrapeCity.Spreadsheet.WorkbookBase) (GrapeCity.Spreadsheet.Workbook) this.spread.AsWorkbook()).WorkbookSet.CalculationEngine.EvaluationContext;
      return this.GetReferences(evaluationContext, this.LocationRangeTextBox.Text);
    }

    /// <summary>
    /// Accepts the dialog only when the location box yields at least one cell range; otherwise
    /// warns and returns focus to that box.
    /// </summary>
    public override bool IsValidFormula()
    {
      SheetView sheet = (SheetView) null;
      List<FarPoint.Win.Spread.Model.CellRange> selections = new List<FarPoint.Win.Spread.Model.CellRange>();
      // Leading and trailing equals signs are trimmed before the text is parsed into ranges.
      this.GetExpression(this.LocationRangeTextBox.Text.Trim('='), out sheet, selections);
      if (selections.Count == 0)
      {
        System.Windows.Forms.MessageBox.Show((System.Windows.Forms.IWin32Window) this, this.ResourceManager.GetString("InvalidRange"), this.SpreadResource.GetString("RalraNo.FarpointSpread"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        this.LocationRangeTextBox.TextBox.Focus();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Enter and Leave handlers for the three range boxes are attached once shown and removed in
    /// OnClosed, so each subscription is paired.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Enter += new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Leave += new System.EventHandler(this.ModelessTextBox_Leave);
      ((System.Windows.Forms.Control) this.LocationRangeTextBox).Enter += new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.LocationRangeTextBox).Leave += new System.EventHandler(this.ModelessTextBox_Leave);
      ((System.Windows.Forms.Control) this.DataRangeTextBox).Enter += new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.DataRangeTextBox).Leave += new System.EventHandler(this.ModelessTextBox_Leave);
    }

    /// <summary>
    /// Removes the handlers added in OnShown; delegates for the same method and instance compare
    /// equal, so the removal matches.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Enter -= new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.ColorRangeTextBox).Leave -= new System.EventHandler(this.ModelessTextBox_Leave);
      ((System.Windows.Forms.Control) this.LocationRangeTextBox).Enter -= new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.LocationRangeTextBox).Leave -= new System.EventHandler(this.ModelessTextBox_Leave);
      ((System.Windows.Forms.Control) this.DataRangeTextBox).Enter -= new System.EventHandler(this.ModelessTextBox_Enter);
      ((System.Windows.Forms.Control) this.DataRangeTextBox).Leave -= new System.EventHandler(this.ModelessTextBox_Leave);
    }

    /// <summary>
    /// Releases designer components when disposing, then the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays the form out as a 4-column, 5-row grid: range and date inputs on the left, colour
    /// pickers on the right, and the Range Color checkbox with its range box in the last row.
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
      this.emptyColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
      this.startColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
      this.middleColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
      this.endColorPicker = new FarPoint.Win.Spread.QuickColor(false, false);
      this.DataRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
      this.LocationRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
      this.ColorRangeTextBox = new FarPoint.Win.Spread.ModelessTextBox();
      this.monthComboBox = new System.Windows.Forms.ComboBox();
      this.rangeColorCheckbox = new System.Windows.Forms.CheckBox();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      this.tableLayoutPanel1.ColumnCount = 4;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblDataRange, 0, 0);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblEmptyColor, 2, 0);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblLocationRange, 0, 1);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblYear, 0, 2);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblMonth, 0, 3);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblStartColor, 2, 1);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblMiddleColor, 2, 2);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.lblEndColor, 2, 3);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.yearTextBox, 1, 2);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.emptyColorPicker, 3, 0);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.startColorPicker, 3, 1);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.middleColorPicker, 3, 2);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.endColorPicker, 3, 3);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.DataRangeTextBox, 1, 0);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.LocationRangeTextBox, 1, 1);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.ColorRangeTextBox, 3, 4);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.monthComboBox, 1, 3);
      this.tableLayoutPanel1.Controls.Add((System.Windows.Forms.Control) this.rangeColorCheckbox, 2, 4);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 6);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 5;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20f));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20f));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20f));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20f));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20f));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(478, 138);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.TabIndex = 0;
      this.lblDataRange.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblDataRange.AutoSize = true;
      this.lblDataRange.Location = new System.Drawing.Point(10, 0);
      this.lblDataRange.Name = "lblDataRange";
      this.lblDataRange.Size = new System.Drawing.Size(68, 27);
      this.lblDataRange.TabIndex = 0;
      this.lblDataRange.Text = "Data Range:";
      this.lblDataRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblEmptyColor.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblEmptyColor.AutoSize = true;
      this.lblEmptyColor.Location = new System.Drawing.Point(245, 0);
      this.lblEmptyColor.Name = "lblEmptyColor";
      this.lblEmptyColor.Size = new System.Drawing.Size(66, 27);
      this.lblEmptyColor.TabIndex = 2;
      this.lblEmptyColor.Text = "Empty Color:";
      this.lblEmptyColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblLocationRange.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblLocationRange.AutoSize = true;
      this.lblLocationRange.Location = new System.Drawing.Point(10, 27);
      this.lblLocationRange.Name = "lblLocationRange";
      this.lblLocationRange.Size = new System.Drawing.Size(86, 27);
      this.lblLocationRange.TabIndex = 4;
      this.lblLocationRange.Text = "Location Range:";
      this.lblLocationRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblYear.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblYear.AutoSize = true;
      this.lblYear.Location = new System.Drawing.Point(10, 54);
      this.lblYear.Name = "lblYear";
      this.lblYear.Size = new System.Drawing.Size(32, 27);
      this.lblYear.TabIndex = 8;
      this.lblYear.Text = "Year:";
      this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblMonth.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblMonth.AutoSize = true;
      this.lblMonth.Location = new System.Drawing.Point(10, 81);
      this.lblMonth.Name = "lblMonth";
      this.lblMonth.Size = new System.Drawing.Size(40, 27);
      this.lblMonth.TabIndex = 12;
      this.lblMonth.Text = "Month:";
      this.lblMonth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblStartColor.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblStartColor.AutoSize = true;
      this.lblStartColor.Location = new System.Drawing.Point(245, 27);
      this.lblStartColor.Name = "lblStartColor";
      this.lblStartColor.Size = new System.Drawing.Size(59, 27);
      this.lblStartColor.TabIndex = 6;
      this.lblStartColor.Text = "Start Color:";
      this.lblStartColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblMiddleColor.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblMiddleColor.AutoSize = true;
      this.lblMiddleColor.Location = new System.Drawing.Point(245, 54);
      this.lblMiddleColor.Name = "lblMiddleColor";
      this.lblMiddleColor.Size = new System.Drawing.Size(68, 27);
      this.lblMiddleColor.TabIndex = 10;
      this.lblMiddleColor.Text = "Middle Color:";
      this.lblMiddleColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.lblEndColor.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.lblEndColor.AutoSize = true;
      this.lblEndColor.Location = new System.Drawing.Point(245, 81);
      this.lblEndColor.Name = "lblEndColor";
      this.lblEndColor.Size = new System.Drawing.Size(56, 27);
      this.lblEndColor.TabIndex = 14;
      this.lblEndColor.Text = "End Color:";
      this.lblEndColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.yearTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.yearTextBox.Location = new System.Drawing.Point(102, 57);
      this.yearTextBox.Name = "yearTextBox";
      this.yearTextBox.Size = new System.Drawing.Size(134, 20);
      this.yearTextBox.TabIndex = 9;
      this.emptyColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.emptyColorPicker.AnchorSize = new System.Drawing.Size(133, 21);
      this.emptyColorPicker.BackColor = System.Drawing.Color.White;
      this.emptyColorPicker.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Right;
      this.emptyColorPicker.Location = new System.Drawing.Point(338, 3);
      this.emptyColorPicker.Name = "emptyColorPicker";
      this.emptyColorPicker.Size = new System.Drawing.Size(133, 21);
      this.emptyColorPicker.TabIndex = 3;
      this.startColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.startColorPicker.AnchorSize = new System.Drawing.Size(133, 21);
      this.startColorPicker.BackColor = System.Drawing.Color.White;
      this.startColorPicker.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Right;
      this.startColorPicker.Location = new System.Drawing.Point(338, 30);
      this.startColorPicker.Name = "startColorPicker";
      this.startColorPicker.Size = new System.Drawing.Size(133, 21);
      this.startColorPicker.TabIndex = 7;
      this.middleColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.middleColorPicker.AnchorSize = new System.Drawing.Size(133, 21);
      this.middleColorPicker.BackColor = System.Drawing.Color.White;
      this.middleColorPicker.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Right;
      this.middleColorPicker.Location = new System.Drawing.Point(338, 57);
      this.middleColorPicker.Name = "middleColorPicker";
      this.middleColorPicker.Size = new System.Drawing.Size(133, 21);
      this.middleColorPicker.TabIndex = 11;
      this.endColorPicker.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.endColorPicker.AnchorSize = new System.Drawing.Size(133, 21);
      this.endColorPicker.BackColor = System.Drawing.Color.White;
      this.endColorPicker.DockSide = FarPoint.Win.Spread.DropDownControl.eDockSide.Right;
      this.endColorPicker.Location = new System.Drawing.Point(338, 84);
      this.endColorPicker.Name = "endColorPicker";
      this.endColorPicker.Size = new System.Drawing.Size(133, 21);
      this.endColorPicker.TabIndex = 15;
      this.DataRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.DataRangeTextBox.AutoExcludeSheetName = false;
      this.DataRangeTextBox.DisableText = "";
      this.DataRangeTextBox.FormulaAsRelative = true;
      this.DataRangeTextBox.IsCompact = false;
      this.DataRangeTextBox.LastText = "";
      this.DataRangeTextBox.Location = new System.Drawing.Point(102, 3);
      this.DataRangeTextBox.Name = "DataRangeTextBox";
      this.DataRangeTextBox.Size = new System.Drawing.Size(134, 21);
      this.DataRangeTextBox.TabIndex = 1;
      this.LocationRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.LocationRangeTextBox.AutoExcludeSheetName = false;
      this.LocationRangeTextBox.DisableText = "";
      this.LocationRangeTextBox.FormulaAsRelative = true;
      this.LocationRangeTextBox.IsCompact = false;
      this.LocationRangeTextBox.LastText = "";
      this.LocationRangeTextBox.Location = new System.Drawing.Point(102, 30);
      this.LocationRangeTextBox.Name = "LocationRangeTextBox";
      this.LocationRangeTextBox.Size = new System.Drawing.Size(134, 21);
      this.LocationRangeTextBox.TabIndex = 5;
      this.ColorRangeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.ColorRangeTextBox.AutoExcludeSheetName = false;
      this.ColorRangeTextBox.DisableText = "";
      this.ColorRangeTextBox.FormulaAsRelative = true;
      this.ColorRangeTextBox.IsCompact = false;
      this.ColorRangeTextBox.LastText = "";
      this.ColorRangeTextBox.Location = new System.Drawing.Point(338, 112);
      this.ColorRangeTextBox.Name = "ColorRangeTextBox";
      this.ColorRangeTextBox.Size = new System.Drawing.Size(133, 22);
      this.ColorRangeTextBox.TabIndex = 17;
      this.monthComboBox.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
      this.monthComboBox.FormattingEnabled = true;
      this.monthComboBox.ItemHeight = 13;
      this.monthComboBox.Location = new System.Drawing.Point(102, 84);
      this.monthComboBox.Name = "monthComboBox";
      this.monthComboBox.Size = new System.Drawing.Size(134, 21);
      this.monthComboBox.TabIndex = 13;
      this.rangeColorCheckbox.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.rangeColorCheckbox.AutoSize = true;
      this.rangeColorCheckbox.Location = new System.Drawing.Point(247, 114);
      this.rangeColorCheckbox.Name = "rangeColorCheckbox";
      this.rangeColorCheckbox.Size = new System.Drawing.Size(85, 17);
      this.rangeColorCheckbox.TabIndex = 16;
      this.rangeColorCheckbox.Text = "Range Color";
      this.rangeColorCheckbox.UseVisualStyleBackColor = true;
      this.rangeColorCheckbox.CheckedChanged += new System.EventHandler(this.rangeColorCheckboxCheckedChanged);
      this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Padding = new System.Windows.Forms.Padding(6, 3, 6, 6);
      this.ClientSize = new System.Drawing.Size(478, 180);
      this.Controls.Add((System.Windows.Forms.Control) this.tableLayoutPanel1);
      this.Name = "MonthYearSparklineSettingForm";
      this.Text = "MonthYearSparklineSetting";
      this.Load += new System.EventHandler(this.MonthYearSparklineSettingForm_Load);
      this.Controls.SetChildIndex((System.Windows.Forms.Control) this.tableLayoutPanel1, 0);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
