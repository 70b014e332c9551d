/*
 * Shows a dialog for editing a HISTOGRAMSPARKLINE formula in the active cell, with nine arguments
 * that map to fixed slots: source, continuous, paint label, scale, bar width, bar color, label
 * text format, label color and edge color. On load, SetValues parses any existing call, evaluates
 * each argument and fills the controls; otherwise it proposes the current selection as the data
 * range. When the formula is rebuilt, GetParameter is asked for each slot. A slot whose
 * ModifyFlags bit is set is regenerated from its control; other slots reuse the text saved in
 * oriFormulas. IsValidFormula checks only what the user changed, and only the data range and
 * scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;

using Reference = GrapeCity.Spreadsheet.Reference;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    using FontFamily = System.Drawing.FontFamily; // not 154's GrapeCity.Spreadsheet.FontFamily
    /// <summary>
    /// Dialog that reads an existing sparkline call into the controls and writes the edited
    /// arguments back through the base form's parameter hooks.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HistogramSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Workbook resolved from the spread control in the constructor; it supplies the active
        /// sheet, color conversions and the normal style.
        /// </summary>
        private Workbook workbook;
        /// <summary>
        /// Normal-style font of the workbook. It is the default font name shown in the dialog, and
        /// GetParameter leaves the name out of the text format when it still matches.
        /// </summary>
        private Font styleFont;
        /// <summary>
        /// Unparsed text of each argument of the existing formula, indexed by argument position
        /// (nine slots). It stays null when the cell holds no matching call, so GetParameter falls
        /// back to an empty string.
        /// </summary>
        private string[] oriFormulas;

        /// <summary>
        /// Matched as a prefix of the cell's formula text to decide whether the cell already holds
        /// this sparkline.
        /// </summary>
        protected override string FunctionName => "HISTOGRAMSPARKLINE";

        public HistogramSparklineSettingForm(FarPoint.Win.Spread.RalraNo spread)
            : base(spread)
        {
            workbook = (Workbook)spread.AsWorkbook();
            styleFont = workbook.Styles.NormalStyle.Font;
        }

        /// <summary>
        /// The designer layout must exist before the localized captions and row heights are applied
        /// to it; the table is returned as the dialog's content.
        /// </summary>
        protected override Control InitializeMainControl()
        {
            InitializeComponent();
            SetResourceText();
            UpdateHeightOfTableLayout();

            return tblMain;
        }

        /// <summary>
        /// When NeedProcessKey accepts the key, C, E and M open the bar, edge and label color
        /// drop-downs directly and consume the key. Any other key goes to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (NeedProcessKey(keyData, this.ActiveControl))
            {
                Keys key = (keyData & Keys.KeyCode);
                FarPoint.Win.Spread.Controls.ColorPicker btn = null;

                switch (key)
                {
                    case Keys.C:
                        btn = cboBarColor;
                        break;
                    case Keys.E:
                        btn = cboEdgeColor;
                        break;
                    case Keys.M:
                        btn = cboLabelColor;
                        break;
                }

                if (btn != null)
                {
                    btn.ShowDropDown();
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Values are loaded before events are attached, so filling the controls from the formula
        /// is not recorded as a user change.
        /// </summary>
        private void HistogramSparklineSettingForm_Load(object sender, EventArgs e)
        {
            SetValues();
            AttachEvents();
            txtDataRange.Focus();
        }

        private void SetResourceText()
        {
            var res = new FarPoint.MultilingualResourcesManager(typeof(HistogramSparklineSettingForm));

            this.Text = res.GetString("this.Text");
            lblDataRange.Text = res.GetString("lblDataRange");
            chkContinuous.Text = res.GetString("lblContinuous");
            chkPaintLabel.Text = res.GetString("lblPaintLabel");
            lblScale.Text = res.GetString("lblScale");
            lblBarWidth.Text = res.GetString("lblBarWidth");
            lblBarColor.Text = res.GetString("lblBarColor");
            lblEdgeColor.Text = res.GetString("lblEdgeColor");
            lblLabelStyle.Text = res.GetString("lblLabelStyle");
            lblLabelFontStyle.Text = res.GetString("lblLabelFontStyle");
        }

        /// <summary>
        /// Fills every control from the active cell. The colors start at fixed ARGB defaults and
        /// are replaced only by arguments that evaluate to a defined color. The evaluation context
        /// is entered at the active cell so relative references in the arguments resolve there, and
        /// it is exited in the finally block even on the early return.
        /// </summary>
        private void SetValues()
        {
            var sheet = workbook.ActiveSheet;
            ScatterSparklineSettingForm.InitializeColorPicker(cboBarColor, this.workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(cboEdgeColor, this.workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(cboLabelColor, this.workbook);
            // Calls SetFontName, which replaces the designer's placeholder entries in cboFontName
            // with the installed font families before any font name is selected.
            SetIsFormulaSparklineCheckBox(false, false, false);

            SetFontName();

            GrapeCity.Spreadsheet.Color barColor = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF5B9BD5));
            GrapeCity.Spreadsheet.Color edgeColor = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFC0C0C0));
            GrapeCity.Spreadsheet.Color labelColor = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF000000));
            GrapeCity.Drawing.TextFormat textFormat = null;
            var context = sheet.WorkbookSet.CalculationEngine.EvaluationContext;

            IRange cell = sheet.ActiveCell;
            if (cell != null)
            {
                int ar, ac;
                
                sheet.View.GetActiveCell(out ar, out ac);
                // Argument evaluation below depends on this context; ExitContext in the finally
                // block balances it.
                context.EnterContext(sheet, ar, ac);

                try
                {
                    this.TargetCell = new CellReference(cell.Row, cell.Column);

                    bool? formula = cell.HasFormula;

                    bool isA1Style = this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    string cond = isA1Style ? cell.Formula : cell.FormulaR1C1;

                    // Only a cell whose formula text starts with the function name is parsed. Any
                    // other cell, or one with no formula, gets a default data range instead.
                    if (formula.HasValue && formula.Value && !string.IsNullOrEmpty(cond) && cond.StartsWith(FunctionName))
                    {
                        var expr = sheet.ParseFormula(cond, ar, ac, isA1Style, false);
                        int count;
                        // Rejects formulas that fail to parse, have no nodes, or have more than
                        // nine nodes. The return still runs ExitContext, but it skips the font,
                        // color and MaxArgs setup after the try block.
                        if (expr == null || (count = expr.NodeCount) == 0 || count - 1 > 8)
                        {
                            return;
                        }

                        oriFormulas = new string[9];

                        // Arguments are visited from last to first. Label color (slot 7) is
                        // therefore already set when the text format (slot 6) is read, so a
                        // non-black explicit label color wins over the format's fill.
                        for (int i = count - 1; i >= 0; --i)
                        {
                            // Each argument is read in its own try block, so a failure in one slot
                            // leaves that control at its default and the loop moves on to the
                            // rest.
                            try
                            {
                                var node = expr.GetNode(i);
                                oriFormulas[i] = sheet.UnparseFormula(node, ar, ac, isA1Style);

                                switch (i)
                                {
                                    case 0: //source
                                        {
                                            txtDataRange.Text = oriFormulas[i] ?? "";
                                        }
                                        break;
                                    case 1: //IsContinuous
                                        {
                                            IValue val;
                                            sheet.Evaluate(ar, ac, node, out val, false);
                                            // An omitted argument counts as continuous (checked);
                                            // otherwise the value is coerced to a logical.
                                            chkContinuous.Checked = val.ValueType == ValueType.Missing || val.GetLogical(context, true);
                                        }
                                        break;
                                    case 2:
                                        {
                                            IValue val;
                                            sheet.Evaluate(ar, ac, node, out val, false);
                                            // Unlike slot 1, an omitted paint-label argument
                                            // leaves the box unchecked.
                                            chkPaintLabel.Checked = val.ValueType != ValueType.Missing && val.GetLogical(context, true);
                                        }
                                        break;
                                    case 3:
                                        {
                                            IValue val;
                                            sheet.Evaluate(ar, ac, node, out val, false);
                                            if (val.ValueType != ValueType.Missing)
                                            {
                                                txtScale.Text = val.GetText(context, true);
                                            }
                                        }
                                        break;
                                    case 4:
                                        {
                                            IValue val;
                                            sheet.Evaluate(ar, ac, node, out val, false);
                                            if (val.ValueType != ValueType.Missing)
                                            {
                                                var dValue = val.GetNumber(context, true);
                                                // Bar width is stored as a fraction and shown as a
                                                // percentage: 0.35 becomes 35. Values outside (0, 1]
                                                // are ignored, and the up-down keeps its designer
                                                // value of 100.
                                                if (dValue > 0 && dValue <= 1d)
                                                {
                                                    SetNumericUpDownValue(numBarWidth, dValue * 100);
                                                }
                                            }
                                            break;
                                        }
                                    case 5:
                                    case 7:
                                    case 8:
                                        {
                                            var color = ColorConvert(this.workbook, cell, node, context);
                                            if (!color.IsNoDefinedColor())
                                            {
                                                // Slot 5 is bar color, 8 is edge color and 7 is
                                                // label color, matching the cases in GetParameter.
                                                if (i == 5)
                                                {
                                                    barColor = color;
                                                }
                                                else if (i == 8)
                                                {
                                                    edgeColor = color;
                                                }
                                                else
                                                {
                                                    labelColor = color;
                                                }
                                            }
                                            break;
                                        }
                                    case 6:
                                        {
                                            IValue val;
                                            sheet.Evaluate(ar, ac, node, out val, false);
                                            if (val.ValueType != ValueType.Missing)
                                            {
                                                // The parsed text format is kept so that font name,
                                                // size, bold and italic can be applied after the
                                                // loop.
                                                textFormat = SparklineFunction.ToTextFormat(context, val);
                                                var brush = textFormat.Fill as GrapeCity.Drawing.SolidColorBrush;
                                                if (brush != null)
                                                {
                                                    var labelColor1 = spread.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor(spread.AsWorkbook(), ((GrapeCity.Drawing.SolidColorBrush)textFormat.Fill).Color);
                                                    // The fill color replaces the label color only while
                                                    // it still equals the default black, i.e. when slot
                                                    // 7 was absent, undefined or explicitly black.
                                                    if (labelColor.Equals(GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF000000))))
                                                    {
                                                        labelColor = labelColor1;
                                                    }   
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // With no matching formula, the data range defaults to the current
                        // selection. The relation passed depends on the text box's
                        // FormulaAsRelative setting.
                        this.txtDataRange.Text = GetDefaultRangeFormula(sheet, this.txtDataRange.FormulaAsRelative ? CellRelation.Absolute : CellRelation.Relative);
                    }
                }
                finally
                {
                    context.ExitContext();
                }
            }

            // Size 9 is the default. GetParameter leaves a size of 9 out of the text format, so
            // the two must stay in step.
            double size = 9;
            string fontName = this.styleFont.Name;

            if (textFormat != null)
            {
                if (!string.IsNullOrEmpty(textFormat.FontName))
                    fontName = textFormat.FontName;
                if (textFormat.FontSize > 0)
                    size = textFormat.FontSize;
                btnBold.IsToggled = textFormat.Bold;
                btnItatic.IsToggled = textFormat.Italic;
            }

            // The matching item is selected when it exists. The text is still set afterwards so
            // that a font or size missing from the list is shown as typed.
            int index = cboFontName.Items.IndexOf(fontName);
            if (index > -1)
                cboFontName.SelectedIndex = index;
            cboFontName.Text = fontName;   // may not exist in cboFontName.Items

            // Uses current-culture formatting; whole sizes such as 9 or 12 match the list entries.
            var strSize = size.ToString();
            index = cboFontSize.Items.IndexOf(strSize);
            if (index > -1)
                cboFontSize.SelectedIndex = index;
            cboFontSize.Text = strSize;  // may not exist in cboFontSize.Items

            cboBarColor.Color = barColor;
            cboEdgeColor.Color = edgeColor;
            cboLabelColor.Color = labelColor;
            // Nine argument slots, matching the length of oriFormulas and the cases in
            // GetParameter.
            MaxArgs = 9;
        }

        /// <summary>
        /// Builds reference text from the last selection range, or from the active cell when
        /// nothing is selected, in the engine's A1 or R1C1 style. A one-cell range is written as a
        /// single cell reference, so the result is A1 rather than A1:A1.
        /// </summary>
        private string GetDefaultRangeFormula(Worksheet sheet, CellRelation rel)
        {
            Reference[] selections = sheet.View.GetSelections(false);
            bool isA1Style = sheet.Workbook.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
            RangeReference selRef;
            int count = selections.Length;
            if (count == 0)
            {
                IRange cell = sheet.ActiveCell;
                selRef = new RangeReference(cell.Row, cell.Column, cell.Row, cell.Column);
            }
            else
            {
                selRef = new RangeReference(selections[count - 1].Row, selections[count - 1].Column, selections[count - 1].Row2, selections[count - 1].Column2);
            }
            // The reference type is switched before unparsing, so the caller's relation decides
            // whether the text has absolute markers.
            selRef.SwitchReferenceType(rel);

            if (selRef.IsOneCell())
            {
                if (isA1Style)
                {
                    return FormulaEngine.UnparseA1Reference(selRef.TopLeft);
                }
                else
                {
                    return FormulaEngine.UnparseR1C1Reference(selRef.TopLeft);
                }
            }
            else
            {
                if (isA1Style)
                {
                    return FormulaEngine.UnparseA1Reference(selRef);
                }
                else
                {
                    return FormulaEngine.UnparseR1C1Reference(selRef);
                }
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder items with the names of the installed font families
        /// and selects the first one. SetValues overrides that selection afterwards.
        /// </summary>
        private void SetFontName()
        {
            cboFontName.Items.Clear();

            foreach (FontFamily fontFamily in FontFamily.Families)
            {
                cboFontName.Items.Add(fontFamily.Name);
            }

            cboFontName.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns true at once when no argument bit is set, since the formula can be rebuilt from
        /// oriFormulas unchanged. Otherwise the data range must be non-empty and accepted by
        /// IsValidValueArrayFormula at the active cell. The scale must parse as a number, but only
        /// when bit 3 (value 8) shows it was edited.
        /// </summary>
        public override bool IsValidFormula()
        {
            if ((int)this.ModifyFlags == 0)
            {
                return true;
            }

            var sourceFormula = this.txtDataRange.Text.Trim();
            bool isValid = !string.IsNullOrEmpty(sourceFormula);
            if (isValid)
            {
                var sheet = this.spread.AsWorkbook().ActiveSheet;
                var activeCell = sheet.ActiveCell;
                isValid = this.IsValidValueArrayFormula(sourceFormula, activeCell.Row, activeCell.Column);
            }

            if (!isValid)
            {
                // Focus returns to the range box so the user can correct it without closing the
                // dialog.
                MessageBox.Show(this, this.ResourceManager.GetString("InvalidRange"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtDataRange.Focus();
                return false;
            }

            double num;
            if (((int)this.ModifyFlags & 8) != 0 && !double.TryParse(this.txtScale.Text, out num))
            {
                MessageBox.Show(this, this.SpreadResource.GetString("OnlyNumbersWarning"), this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every row except the last gets the height of a text box plus the table's vertical
        /// margin; the last row keeps its designer height. With a text box height of 20 and a
        /// margin of 6, five rows of 26 plus 29 plus 6 give 165.
        /// </summary>
        private void UpdateHeightOfTableLayout()
        {
            int height = txtScale.Height + tblMain.Margin.Vertical;

            for (int i = 0; i < tblMain.RowCount - 1; ++i)
            {
                tblMain.RowStyles[i].Height = height;
            }

            tblMain.Height = (tblMain.RowCount - 1) * height + (int)tblMain.RowStyles[tblMain.RowCount - 1].Height + tblMain.Margin.Vertical;
        }

        /// <summary>
        /// The separator line can be placed only after the label has its final size. It starts at
        /// the label's right edge, sits on its bottom edge and runs to the right edge of the label
        /// color picker.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            pnlLine.Top = lblLabelStyle.Bottom - pnlLine.Height + 1;
            pnlLine.Left = lblLabelStyle.Right;
            pnlLine.Width = cboLabelColor.Right - pnlLine.Left + 1;
            txtDataRange.Focus();
        }

        /// <summary>
        /// Registers the editable controls for change tracking. The tags set afterwards hold the
        /// argument index each control feeds in GetParameter: 6 for the four font controls, 7 for
        /// label color and 8 for edge color.
        /// </summary>
        private void AttachEvents()
        {
            AttachValueChangedEvent(new Control[] { txtDataRange, chkContinuous, chkPaintLabel, txtScale, numBarWidth, cboBarColor, cboFontName, cboFontSize, 
                btnBold, btnItatic, cboLabelColor, cboEdgeColor });

            cboFontName.Tag = 6;
            cboFontSize.Tag = 6;
            btnBold.Tag = 6;
            btnItatic.Tag = 6;
            cboLabelColor.Tag = 7;
            cboEdgeColor.Tag = 8;
        }

        /// <summary>
        /// Starts from the saved text of the existing argument and regenerates it from its control
        /// only when bit (1 &lt;&lt; index) of ModifyFlags is set. Returns false when the resulting
        /// text is null or empty.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = this.oriFormulas == null ? "" : this.oriFormulas[index];
            if (((int)this.ModifyFlags & 1 << index) != 0)
            {
                switch (index)
                {
                    case 0:
                        {
                            param = GetRangeAsText(this.txtDataRange);
                            break;
                        }
                    case 1:
                        {
                            param = GetParamTextByCheckState(this.chkContinuous.CheckState);
                            break;
                        }
                    case 2:
                        {
                            param = GetParamTextByCheckState(this.chkPaintLabel.CheckState);
                            break;
                        }
                    case 3:
                        {
                            // Parses in the current culture and writes invariant text, so "1,5"
                            // typed under a comma-decimal culture becomes 1.5. Text that does not
                            // parse is passed through unchanged.
                            param = double.TryParse(this.txtScale.Text, out var scaleValue) ? scaleValue.ToString(CultureInfo.InvariantCulture) : this.txtScale.Text;
                            break;
                        }
                    case 4:
                        {
                            // Converts the percentage back to a fraction: 35 becomes 0.35. Zero
                            // yields an empty argument, so the method returns false for this slot.
                            var scale = this.numBarWidth.Value > 0 && this.numBarWidth.Value <= 100 ? (double)this.numBarWidth.Value / 100 : 0;
                            if (scale == 0)
                            {
                                param = "";
                            }
                            else
                            {
                                param = scale.ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        }
                    case 5:
                        {
                            param = ColorConvertBack(this.workbook, this.cboBarColor.Color);
                            break;
                        }
                    case 6:
                        {
                            // Builds a space-separated string of font name, size, Bold and Italic,
                            // leaving out a name equal to the normal-style font and a size of 9.
                            // For example, Times New Roman at 12 bold gives "Times-New-Roman 12
                            // Bold"; spaces inside the name become hyphens so they are not read as
                            // separators.
                            StringBuilder sb = new StringBuilder();

                            if (cboFontName.Text.Trim() != styleFont.Name)
                            {
                                string value = cboFontName.SelectedIndex != -1 ? (string)cboFontName.SelectedItem : cboFontName.Text.Trim();
                                sb.Append(value.Replace(' ', '-'));
                            }

                            var fnt = cboFontSize.Text;
                            // Falls back to the selected list item only when the text box is
                            // empty.
                            if (string.IsNullOrEmpty(fnt) && cboFontSize.SelectedIndex != -1)
                                fnt = cboFontSize.SelectedItem.ToString();
                            if (double.TryParse(fnt, out var size) && size > 0 && size != 9)
                            {
                                if (sb.Length > 0)
                                    sb.Append(' ');
                                sb.Append(size.ToString(CultureInfo.InvariantCulture));
                            }

                            if (btnBold.IsToggled)
                            {
                                if (sb.Length > 0)
                                    sb.Append(' ');
                                sb.Append("Bold");
                            }

                            if (btnItatic.IsToggled)
                            {
                                if (sb.Length > 0)
                                    sb.Append(' ');
                                sb.Append("Italic");
                            }

                            // The format is wrapped in double quotes so it forms a string literal
                            // argument; with every part left at its default, the result is "".
                            param = $"\"{sb.ToString()}\"";
                            break;
                        }
                    case 7:
                        {
                            param = ColorConvertBack(this.workbook, this.cboLabelColor.Color);
                            break;
                        }
                    case 8:
                        {
                            param = ColorConvertBack(this.workbook, this.cboEdgeColor.Color);
                            break;
                        }
                }
            }
            return !string.IsNullOrEmpty(param);
        }

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base form
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-created controls. Only tblMain is handed to the base form as content; the rest
        /// live inside it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblDataRange;
        private FarPoint.Win.Spread.ModelessTextBox txtDataRange;
        private System.Windows.Forms.TableLayoutPanel tblMain;
        private FarPoint.Win.Spread.Controls.ColorPicker cboLabelColor;
        private System.Windows.Forms.Label lblLabelFontStyle;
        private FarPoint.Win.Spread.Controls.ColorPicker cboBarColor;
        private FarPoint.Win.Spread.Controls.ColorPicker cboEdgeColor;
        private System.Windows.Forms.Label lblBarColor;
        private System.Windows.Forms.TextBox txtScale;
        private System.Windows.Forms.Label lblScale;
        private System.Windows.Forms.Label lblEdgeColor;
        private UnitNumericUpDown numBarWidth;
        private System.Windows.Forms.Label lblBarWidth;
        private System.Windows.Forms.CheckBox chkContinuous;
        private System.Windows.Forms.CheckBox chkPaintLabel;
        private System.Windows.Forms.Panel pnlLabelStyle;
        private System.Windows.Forms.Label lblLabelStyle;
        private System.Windows.Forms.Panel pnlLine;
        private System.Windows.Forms.ComboBox cboFontName;
        private System.Windows.Forms.ComboBox cboFontSize;
        private ToggleFlatButton btnBold;
        private ToggleFlatButton btnItatic;

        /// <summary>
        /// Designer layout: a six-column, six-row table with the data range in row 0, the check
        /// boxes in row 1, scale and bar width in row 2, the colors in row 3, a separator label in
        /// row 4 and the font controls in row 5. Row heights are recomputed later by
        /// UpdateHeightOfTableLayout.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDataRange = new System.Windows.Forms.Label();
            this.tblMain = new System.Windows.Forms.TableLayoutPanel();
            this.btnItatic = new ToggleFlatButton();
            this.pnlLabelStyle = new System.Windows.Forms.Panel();
            this.lblLabelStyle = new System.Windows.Forms.Label();
            this.pnlLine = new System.Windows.Forms.Panel();
            this.btnBold = new ToggleFlatButton();
            this.cboFontSize = new System.Windows.Forms.ComboBox();
            this.cboFontName = new System.Windows.Forms.ComboBox();
            this.cboLabelColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.cboBarColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.cboEdgeColor = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.lblBarColor = new System.Windows.Forms.Label();
            this.txtScale = new System.Windows.Forms.TextBox();
            this.txtDataRange = new FarPoint.Win.Spread.ModelessTextBox();
            this.lblScale = new System.Windows.Forms.Label();
            this.lblEdgeColor = new System.Windows.Forms.Label();
            this.numBarWidth = new UnitNumericUpDown();
            this.lblBarWidth = new System.Windows.Forms.Label();
            this.chkContinuous = new System.Windows.Forms.CheckBox();
            this.chkPaintLabel = new System.Windows.Forms.CheckBox();
            this.lblLabelFontStyle = new System.Windows.Forms.Label();
            this.tblMain.SuspendLayout();
            this.pnlLabelStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBarWidth)).BeginInit();
            // 
            // lblDataRange
            // 
            this.lblDataRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDataRange.AutoSize = true;
            this.lblDataRange.Location = new System.Drawing.Point(3, 8);
            this.lblDataRange.Name = "lblDataRange";
            this.lblDataRange.Size = new System.Drawing.Size(63, 13);
            this.lblDataRange.TabIndex = 1;
            this.lblDataRange.Text = "&Data range:";
            this.lblDataRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tblMain
            // 
            this.tblMain.ColumnCount = 6;
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblMain.Controls.Add(this.btnItatic, 4, 5);
            this.tblMain.Controls.Add(this.pnlLabelStyle, 0, 4);
            this.tblMain.Controls.Add(this.btnBold, 3, 5);
            this.tblMain.Controls.Add(this.cboFontSize, 2, 5);
            this.tblMain.Controls.Add(this.cboFontName, 1, 5);
            this.tblMain.Controls.Add(this.cboLabelColor, 5, 5);
            this.tblMain.Controls.Add(this.cboBarColor, 1, 3);
            this.tblMain.Controls.Add(this.cboEdgeColor, 5, 3);
            this.tblMain.Controls.Add(this.lblBarColor, 0, 3);
            this.tblMain.Controls.Add(this.txtScale, 1, 2);
            this.tblMain.Controls.Add(this.txtDataRange, 1, 0);
            this.tblMain.Controls.Add(this.lblDataRange, 0, 0);
            this.tblMain.Controls.Add(this.lblScale, 0, 2);
            this.tblMain.Controls.Add(this.lblEdgeColor, 3, 3);
            this.tblMain.Controls.Add(this.numBarWidth, 5, 2);
            this.tblMain.Controls.Add(this.lblBarWidth, 3, 2);
            this.tblMain.Controls.Add(this.chkContinuous, 0, 1);
            this.tblMain.Controls.Add(this.chkPaintLabel, 3, 1);
            this.tblMain.Controls.Add(this.lblLabelFontStyle, 0, 5);
            this.tblMain.Location = new System.Drawing.Point(0, 0);
            this.tblMain.Name = "tblMain";
            this.tblMain.RowCount = 6;
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tblMain.Size = new System.Drawing.Size(433, 180);
            this.tblMain.TabIndex = 0;
            // 
            // btnItatic
            // 
            this.btnItatic.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnItatic.IsToggled = false;
            this.btnItatic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnItatic.Font = new System.Drawing.Font("Times New Roman", 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnItatic.Location = new System.Drawing.Point(283, 150);
            this.btnItatic.Margin = new System.Windows.Forms.Padding(0);
            this.btnItatic.Name = "btnItatic";
            this.btnItatic.Size = new System.Drawing.Size(25, 25);
            this.btnItatic.TabIndex = 17;
            this.btnItatic.Text = "&I";
            this.btnItatic.UseVisualStyleBackColor = true;
            // 
            // pnlLabelStyle
            // 
            this.pnlLabelStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tblMain.SetColumnSpan(this.pnlLabelStyle, 6);
            this.pnlLabelStyle.Controls.Add(this.lblLabelStyle);
            this.pnlLabelStyle.Controls.Add(this.pnlLine);
            this.pnlLabelStyle.Location = new System.Drawing.Point(3, 119);
            this.pnlLabelStyle.Name = "pnlLabelStyle";
            this.pnlLabelStyle.Size = new System.Drawing.Size(427, 23);
            this.pnlLabelStyle.TabIndex = 2;
            // 
            // lblLabelStyle
            // 
            this.lblLabelStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLabelStyle.AutoSize = true;
            this.lblLabelStyle.Location = new System.Drawing.Point(0, 5);
            this.lblLabelStyle.Name = "lblLabelStyle";
            this.lblLabelStyle.Size = new System.Drawing.Size(57, 13);
            this.lblLabelStyle.TabIndex = 0;
            this.lblLabelStyle.Text = "Label style";
            this.lblLabelStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlLine
            // 
            this.pnlLine.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.pnlLine.Enabled = false;
            this.pnlLine.Location = new System.Drawing.Point(56, 13);
            this.pnlLine.Name = "pnlLine";
            this.pnlLine.Size = new System.Drawing.Size(365, 1);
            this.pnlLine.TabIndex = 0;
            // 
            // btnBold
            // 
            this.btnBold.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnBold.IsToggled = false;
            this.btnBold.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBold.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBold.Location = new System.Drawing.Point(253, 150);
            this.btnBold.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.btnBold.Name = "btnBold";
            this.btnBold.Size = new System.Drawing.Size(25, 25);
            this.btnBold.TabIndex = 16;
            this.btnBold.Text = "&B";
            this.btnBold.UseVisualStyleBackColor = true;
            // 
            // cboFontSize
            // 
            this.cboFontSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cboFontSize.FormattingEnabled = true;
            this.cboFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.cboFontSize.Location = new System.Drawing.Point(205, 152);
            this.cboFontSize.Name = "cboFontSize";
            this.cboFontSize.Size = new System.Drawing.Size(40, 21);
            this.cboFontSize.TabIndex = 15;
            this.cboFontSize.Text = "8";
            // 
            // cboFontName
            // 
            this.cboFontName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboFontName.FormattingEnabled = true;
            this.cboFontName.Items.AddRange(new object[] {
            "Stacked",
            "Spread",
            "Jitter",
            "Poles",
            "StackedDots",
            "Stripe"});
            this.cboFontName.Location = new System.Drawing.Point(84, 152);
            this.cboFontName.Margin = new System.Windows.Forms.Padding(0);
            this.cboFontName.Name = "cboFontName";
            this.cboFontName.Size = new System.Drawing.Size(118, 21);
            this.cboFontName.TabIndex = 14;
            // 
            // cboLabelColor
            // 
            this.cboLabelColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboLabelColor.BackColor = System.Drawing.Color.White;
            this.cboLabelColor.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboLabelColor.DropDownOnButton = false;
            this.cboLabelColor.Location = new System.Drawing.Point(318, 152);
            this.cboLabelColor.Name = "cboLabelColor";
            this.cboLabelColor.RecentColors = null;
            this.cboLabelColor.ShowFocusCuesOnDropDown = false;
            this.cboLabelColor.Size = new System.Drawing.Size(112, 21);
            this.cboLabelColor.TabIndex = 18;
            this.cboLabelColor.Value = null;
            // 
            // cboBarColor
            // 
            this.cboBarColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboBarColor.BackColor = System.Drawing.Color.White;
            this.cboBarColor.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboBarColor.DropDownOnButton = false;
            this.cboBarColor.Location = new System.Drawing.Point(84, 91);
            this.cboBarColor.Margin = new System.Windows.Forms.Padding(0);
            this.cboBarColor.Name = "cboBarColor";
            this.cboBarColor.RecentColors = null;
            this.cboBarColor.ShowFocusCuesOnDropDown = false;
            this.cboBarColor.Size = new System.Drawing.Size(118, 21);
            this.cboBarColor.TabIndex = 10;
            this.cboBarColor.Value = null;
            // 
            // cboEdgeColor
            // 
            this.cboEdgeColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboEdgeColor.BackColor = System.Drawing.Color.White;
            this.cboEdgeColor.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboEdgeColor.DropDownOnButton = false;
            this.cboEdgeColor.Location = new System.Drawing.Point(318, 91);
            this.cboEdgeColor.Name = "cboEdgeColor";
            this.cboEdgeColor.RecentColors = null;
            this.cboEdgeColor.ShowFocusCuesOnDropDown = false;
            this.cboEdgeColor.Size = new System.Drawing.Size(112, 21);
            this.cboEdgeColor.TabIndex = 12;
            this.cboEdgeColor.Value = null;
            // 
            // lblBarColor
            // 
            this.lblBarColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBarColor.AutoSize = true;
            this.lblBarColor.Location = new System.Drawing.Point(3, 95);
            this.lblBarColor.Name = "lblBarColor";
            this.lblBarColor.Size = new System.Drawing.Size(52, 13);
            this.lblBarColor.TabIndex = 9;
            this.lblBarColor.Text = "Bar &color:";
            this.lblBarColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtScale
            // 
            this.txtScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtScale.Location = new System.Drawing.Point(84, 62);
            this.txtScale.Margin = new System.Windows.Forms.Padding(0);
            this.txtScale.Name = "txtScale";
            this.txtScale.Size = new System.Drawing.Size(118, 20);
            this.txtScale.TabIndex = 6;
            // 
            // txtDataRange
            // 
            this.txtDataRange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDataRange.AutoExcludeSheetName = true;
            this.txtDataRange.AutoIncludeEqualSign = true;
            this.txtDataRange.DisableText = "";
            this.txtDataRange.FormulaAsRelative = true;
            this.txtDataRange.IsCompact = false;
            this.txtDataRange.LastText = "";
            this.txtDataRange.Location = new System.Drawing.Point(84, 4);
            this.txtDataRange.Margin = new System.Windows.Forms.Padding(0);
            this.txtDataRange.Name = "txtDataRange";
            this.txtDataRange.PreferModifyRangeReference = true;
            this.txtDataRange.SeparatorChar = ',';
            this.txtDataRange.Size = new System.Drawing.Size(118, 20);
            this.txtDataRange.TabIndex = 2;
            // 
            // lblScale
            // 
            this.lblScale.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblScale.AutoSize = true;
            this.lblScale.Location = new System.Drawing.Point(3, 66);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(37, 13);
            this.lblScale.TabIndex = 5;
            this.lblScale.Text = "&Scale:";
            this.lblScale.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEdgeColor
            // 
            this.lblEdgeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblEdgeColor.AutoSize = true;
            this.tblMain.SetColumnSpan(this.lblEdgeColor, 2);
            this.lblEdgeColor.Location = new System.Drawing.Point(251, 87);
            this.lblEdgeColor.Name = "lblEdgeColor";
            this.lblEdgeColor.Size = new System.Drawing.Size(61, 29);
            this.lblEdgeColor.TabIndex = 11;
            this.lblEdgeColor.Text = "&Edge color:";
            this.lblEdgeColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numBarWidth
            // 
            this.numBarWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numBarWidth.Location = new System.Drawing.Point(318, 62);
            this.numBarWidth.MaximumValue = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numBarWidth.MinimumValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.numBarWidth.Name = "numBarWidth";
            this.numBarWidth.Size = new System.Drawing.Size(112, 20);
            this.numBarWidth.TabIndex = 8;
            this.numBarWidth.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // lblBarWidth
            // 
            this.lblBarWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBarWidth.AutoSize = true;
            this.tblMain.SetColumnSpan(this.lblBarWidth, 2);
            this.lblBarWidth.Location = new System.Drawing.Point(251, 58);
            this.lblBarWidth.Name = "lblBarWidth";
            this.lblBarWidth.Size = new System.Drawing.Size(54, 29);
            this.lblBarWidth.TabIndex = 7;
            this.lblBarWidth.Text = "Bar &width:";
            this.lblBarWidth.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkContinuous
            // 
            this.chkContinuous.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkContinuous.AutoSize = true;
            this.chkContinuous.Checked = true;
            this.chkContinuous.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tblMain.SetColumnSpan(this.chkContinuous, 2);
            this.chkContinuous.Location = new System.Drawing.Point(6, 35);
            this.chkContinuous.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.chkContinuous.Name = "chkContinuous";
            this.chkContinuous.Size = new System.Drawing.Size(79, 17);
            this.chkContinuous.TabIndex = 3;
            this.chkContinuous.Text = "Continu&ous";
            this.chkContinuous.UseVisualStyleBackColor = true;
            // 
            // chkPaintLabel
            // 
            this.chkPaintLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkPaintLabel.AutoSize = true;
            this.tblMain.SetColumnSpan(this.chkPaintLabel, 3);
            this.chkPaintLabel.Location = new System.Drawing.Point(254, 35);
            this.chkPaintLabel.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.chkPaintLabel.Name = "chkPaintLabel";
            this.chkPaintLabel.Size = new System.Drawing.Size(75, 17);
            this.chkPaintLabel.TabIndex = 4;
            this.chkPaintLabel.Text = "&Paint label";
            this.chkPaintLabel.UseVisualStyleBackColor = true;
            // 
            // lblLabelFontStyle
            // 
            this.lblLabelFontStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLabelFontStyle.AutoSize = true;
            this.lblLabelFontStyle.Location = new System.Drawing.Point(3, 156);
            this.lblLabelFontStyle.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblLabelFontStyle.Name = "lblLabelFontStyle";
            this.lblLabelFontStyle.Size = new System.Drawing.Size(81, 13);
            this.lblLabelFontStyle.TabIndex = 13;
            this.lblLabelFontStyle.Text = "Label &font style:";
            this.lblLabelFontStyle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // HistogramSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.HistogramSparklineSettingForm_Load);
            this.tblMain.ResumeLayout(false);
            this.tblMain.PerformLayout();
            this.pnlLabelStyle.ResumeLayout(false);
            this.pnlLabelStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numBarWidth)).EndInit();
        }
    }
}
