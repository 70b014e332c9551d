/*
 * Dialog for entering the arguments of a PIESPARKLINE formula: a percentage in row 0 and a
 * variable number of colors, one per row, in a three-column TableLayoutPanel of label, color
 * picker and add/remove button. When the form loads, the handler parses the active cell's formula
 * and fills the percentage box and one picker per remaining argument, adding rows as needed. Each
 * row's button adds a row when it sits in the last row and removes its own row otherwise. After
 * every change, labels and tab order are renumbered and MaxArgs follows the row count.
 * GetParameter reads argument 0 from the text box and argument n from the picker in row n, whose
 * Tag holds the chosen color or formula text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    /// <summary>
    /// This dialog provides the ability to specify a formula when inserting a PieSparklineFunction or editing on exits PieSparklineFunction.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PieSparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Function passed to the second constructor; kept for the life of the dialog.
        /// </summary>
        private PieSparklineFunction _visualFunction;
        /// <summary>
        /// Percentage argument as unparsed from the existing cell formula during load; GetParameter
        /// returns it instead of the text box unless the user has edited the text.
        /// </summary>
        private string _lastPercentage;
        // Indicates the number of parameters that are constant.
        private const int _mustParamCount_PieSparklineFunction = 2;
        /// <summary>
        /// Set only by the TextChanged handler, which is attached in OnShown(EventArgs) after Load,
        /// so text placed in the box while loading the formula does not count as an edit.
        /// </summary>
        private bool _isValueChanged;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblPercentage;
        private System.Windows.Forms.Label lblColor1;
        private FarPoint.Win.Spread.ModelessTextBox txtPercentage;
        private FarPoint.Win.Spread.Controls.ColorPicker qclColor1;
        private System.Windows.Forms.Button btnAddColor;

        /// <summary>
        /// Gets the function name.
        /// </summary>
        protected override string FunctionName
        {
            // Function name reported to the base dialog for this form.
            get { return "PIESPARKLINE"; }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PieSparklineSettingForm"/> class.
        /// </summary>
        /// <param name="spread"><see cref="RalraNo"/> object in which the formula is to be set.</param>
        public PieSparklineSettingForm(RalraNo spread) : base(spread)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PieSparklineSettingForm"/> class.
        /// </summary>
        /// <param name="spread"><see cref="RalraNo"/> object in which the formula is to be set.</param>
        /// <param name="function"><see cref="PieSparklineFunction"/> object.</param>
        public PieSparklineSettingForm(RalraNo spread, PieSparklineFunction function)
            : base(spread)
        {
            _visualFunction = function;
            UpdateForm(function);
        }

        /// <summary>
        /// Creates and initializes the main control of this dialog.
        /// </summary>
        /// <returns>The main control of the dialog.</returns>
        protected override Control InitializeMainControl()
        {
            // Controls must exist before InitializeResource assigns their localized text; the
            // returned panel is the dialog's main control.
            this.InitializeComponent();
            this.InitializeResource();

            return tableLayoutPanel1;
        }


        private void UpdateForm(PieSparklineFunction function)
        {
        }

        /// <summary>
        /// Determines if the input is valid for the Dialog.
        /// </summary>
        /// <returns><c>true</c> if the input is valid for the Dialog; otherwise, <c>false</c>.</returns>
        public override bool IsValidFormula()
        {
            string tmpText;
            // Surrounding spaces are dropped, and an empty percentage fails at once without any
            // parsing.
            tmpText = tmpText = txtPercentage.Text.Trim();
            bool isSuccess = !string.IsNullOrEmpty(tmpText);
            if (isSuccess)
            {
                // The active cell position is passed with the text to the validity check.
                var sheet = spread.ActiveSheet;
                int rowIndex = sheet.ActiveRowIndex;
                int colIndex = sheet.ActiveColumnIndex;

                // A leading '=' is stripped so that '=A1' and 'A1' are checked the same way.
                if (tmpText.StartsWith("="))
                {
                    tmpText = tmpText.Substring(1);
                }
                isSuccess = IsValidValueArrayFormula(tmpText, rowIndex, colIndex);
            }
            // On failure the user sees the InvalidRange warning and focus returns to the
            // percentage box so it can be corrected.
            if (isSuccess == false)
            {
                MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), spread.MessageBoxCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtPercentage.Focus();
                return false;
            }
            return true;
        }

        private void InitializeResource()
        {
            // Captions come from resources keyed by this form's type; the color labels are set
            // later by InitColorPickerTabStop.
            var multilingualResourcesManager = new MultilingualResourcesManager(typeof(PieSparklineSettingForm));
            Text = multilingualResourcesManager.GetString("this.Text");
            lblPercentage.Text = multilingualResourcesManager.GetString("lblPercentage");
        }

        /// <summary>
        /// Wires a row's add/remove button to the click, focus and hover handlers; with attach
        /// false, the click and hover handlers are removed.
        /// </summary>
        void InitColorPicker(Button colorPicker, bool attach = true)
        {
            if (attach)
            {
                colorPicker.Click += btnAddColor_Click;
                colorPicker.GotFocus += ColorPicker_GotFocus;
                colorPicker.LostFocus += ColorPicker_LostFocus;
                colorPicker.MouseEnter += ColorPicker_MouseEnter;
                colorPicker.MouseLeave += ColorPicker_MouseLeave;
            }
            else
            {
                colorPicker.Click -= btnAddColor_Click;
                colorPicker.MouseEnter -= ColorPicker_MouseEnter;
                colorPicker.MouseLeave -= ColorPicker_MouseLeave;
            }
        }


        /// <summary>
        /// On losing focus the button returns to the neutral '+' look, whatever its row.
        /// </summary>
        private void ColorPicker_LostFocus(object sender, EventArgs e)
        {
            var btn = sender as Button;
            btn.ForeColor = DefaultForeColor;
            btn.Text = "+";
        }

        /// <summary>
        /// While focused, the button shows the action its row really performs.
        /// </summary>
        private void ColorPicker_GotFocus(object sender, EventArgs e)
        {
            UpdateButtonText(sender as Button);
        }

        /// <summary>
        /// Subscribes to the inner TextBox of the ModelessTextBox.
        /// </summary>
        private void AttachValueChangedEventToPercentage(bool attach = true)
        {
            if (attach)
            {
                txtPercentage.TextBox.TextChanged += txtPercentage_TextChanged;
            }
            else
            {
                txtPercentage.TextBox.TextChanged -= txtPercentage_TextChanged;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Attached only now so that text set while loading the existing formula does not mark
            // the percentage as changed.
            AttachValueChangedEventToPercentage();
            if (spread != null && !this.CompactMode)
            {
                // Outside compact mode the percentage box is activated with its text, minus '='
                // signs at either end.
                OnActivatingTextBoxEnter(txtPercentage.Text.Trim('='));
            }
        }

        private void UpdateButtonText(System.Windows.Forms.Button button)
        {
            // The button's row decides its action: the last row (RowStyles.Count - 1) adds and any
            // other row removes. With rows 0 to 2, the row 2 button shows '+' and the row 1 button
            // a red 'X'.
            int index = tableLayoutPanel1.GetPositionFromControl(button).Row;
            if (index == tableLayoutPanel1.RowStyles.Count - 1)
            {
                button.Text = "+";
            }
            else
            {
                button.Text = "X";
                button.ForeColor = System.Drawing.Color.Red;
            }
        }


        /// <summary>
        /// Leaving resets the button to '+' even on removable rows, so 'X' appears only while the
        /// button is hovered or focused.
        /// </summary>
        private void ColorPicker_MouseLeave(object sender, EventArgs e)
        {
            var btn = sender as Button;
            btn.Text = "+";
            btn.ForeColor = DefaultForeColor;
        }

        private void ColorPicker_MouseEnter(object sender, EventArgs e)
        {
            UpdateButtonText(sender as Button);
        }

        /// <summary>
        /// Handles both adding and removing color rows; layout is suspended so the row changes are
        /// laid out once at the end.
        /// </summary>
        void btnAddColor_Click(object sender, EventArgs e)
        {
            SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            var button = sender as Button;
            int index = tableLayoutPanel1.GetPositionFromControl(button).Row;
            // Last row: a new row is appended below and its picker focused. ColorSelected is
            // hooked here because AddColorPicker does not hook it.
            if (index == tableLayoutPanel1.RowStyles.Count - 1)
            {
                ColorPicker pr = AddColorPicker();
                pr.ColorSelected += ColorPicker_ColorSelected;
                pr.Focus();
            }
            else
            {
                // After removal the rows below have moved up, so the picker now at the same index
                // is the one that followed the deleted row. Example: with rows 0 to 3, removing
                // row 2 leaves three row styles and focuses the picker that was in row 3.
                RemoveColorPicker(index);
                ColorPicker pr = null;
                if (index < tableLayoutPanel1.RowStyles.Count)
                {
                    pr = (ColorPicker)tableLayoutPanel1.GetControlFromPosition(1, index);
                }
                else
                {
                    pr = (ColorPicker)tableLayoutPanel1.GetControlFromPosition(1, index - 1);
                }
                pr.Focus();
                // The dialog and the panel are shrunk by the height held in the first color row's
                // style.
                Height -= (int)tableLayoutPanel1.RowStyles[1].Height;
                tableLayoutPanel1.Height -= (int)tableLayoutPanel1.RowStyles[1].Height;
            }
            // Labels and tab order are renumbered after each change so they match the new row
            // positions.
            InitColorPickerTabStop();
            // After an add, the clicked button is no longer in the last row, so it changes to a
            // red 'X'.
            UpdateButtonText(button);
            tableLayoutPanel1.ResumeLayout();
            ResumeLayout();

            // One percentage row plus one row per color equals the maximum number of function
            // arguments.
            this.MaxArgs = tableLayoutPanel1.RowCount;
        }

        /// <summary>
        /// Rows from 1 up get the 'lblColor' resource text plus the row number and a colon, and tab
        /// indexes in steps of three. Trace: tabIndex starts at 1, row 1 gets 2, 3, 4 for label,
        /// picker and button, and row 2 gets 5, 6, 7.
        /// </summary>
        void InitColorPickerTabStop()
        {
            var multilingualResourcesManager = new MultilingualResourcesManager(typeof(PieSparklineSettingForm));
            var color = multilingualResourcesManager.GetString("lblColor");
            int tabIndex = 1;
            for (int i = 1, count = tableLayoutPanel1.RowCount; i < count; i++)
            {
                Label label = (Label)tableLayoutPanel1.GetControlFromPosition(0, i);
                label.Text = color + " " + i.ToString() + ":";
                label.TabIndex = tabIndex + 1;
                var cp = (ColorPicker)tableLayoutPanel1.GetControlFromPosition(1, i);
                cp.TabIndex = tabIndex + 2;
                var btn = (Button)tableLayoutPanel1.GetControlFromPosition(2, i);
                tabIndex = btn.TabIndex = tabIndex + 3;
            }
        }

        /// <summary>
        /// Removes a row in four steps: drop its style, unhook and dispose its three controls, move
        /// each control below up by one row, then lower RowCount.
        /// </summary>
        void RemoveColorPicker(int index)
        {
            TableLayoutPanel tableLayout = tableLayoutPanel1;
            tableLayout.RowStyles.RemoveAt(index);
            for (int j = 0; j < tableLayout.ColumnCount; j++)
            {
                Control control = tableLayout.GetControlFromPosition(j, index);
                if (control is Button button)
                {
                    InitColorPicker(button, false);
                }
                else if (control is ColorPicker picker)
                {
                    picker.ColorSelected -= ColorPicker_ColorSelected;
                    // Clearing Tag drops the chosen color or formula text that GetParameter would
                    // read.
                    picker.Tag = null;
                }
                tableLayout.Controls.Remove(control);
                control.Dispose();
            }
            // The loop reads positions up to the old RowCount, so it must run before RowCount is
            // decremented.
            for (int i = index + 1; i < tableLayout.RowCount; i++)
            {
                for (int j = 0; j < tableLayout.ColumnCount; j++)
                {
                    Control control = tableLayout.GetControlFromPosition(j, i);
                    tableLayout.SetRow(control, i - 1);
                }
            }
            tableLayout.RowCount--;
        }

        /// <summary>
        /// Appends a row after the current last one; the new picker and button take the next tab
        /// indexes after the last row's button, and InitColorPickerTabStop later renumbers every
        /// row anyway.
        /// </summary>
        ColorPicker AddColorPicker()
        {
            //add a new ColorPicker
            var cp = tableLayoutPanel1.GetControlFromPosition(2, tableLayoutPanel1.RowCount - 1);
            int tabIndex = cp.TabIndex;
            tableLayoutPanel1.RowCount++;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());

            Label lblColor = new Label();
            var rowIndex = tableLayoutPanel1.RowCount - 1;
            var name = rowIndex.ToString();
            lblColor.Name = "lblColor" + name;
            lblColor.AutoSize = true;
            lblColor.Anchor = AnchorStyles.Left;
            lblColor.Location = new System.Drawing.Point(256, 0);
            lblColor.TabIndex = 0;
            lblColor.TextAlign = ContentAlignment.MiddleLeft;
            lblColor.Margin = new System.Windows.Forms.Padding(0);
            lblColor.Padding = new Padding(0);

            ColorPicker colorPicker = new ColorPicker();
            colorPicker.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            colorPicker.Location = new System.Drawing.Point(111, 96);
            colorPicker.Name = "qclColor" + name;
            colorPicker.Margin = new Padding(0, 3, 0, 3);
            // Picker setup is shared with the scatter sparkline dialog and bound to the current
            // workbook.
            ScatterSparklineSettingForm.InitializeColorPicker(colorPicker, (Spreadsheet.Workbook)spread.AsWorkbook());
            colorPicker.TabIndex = tabIndex + 1;

            Button button = new Button();
            button.Anchor = AnchorStyles.Right;
            button.AutoSize = true;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            button.Location = new System.Drawing.Point(10, 0);
            button.Name = "btnAddColor" + name;
            button.TabIndex = 0;
            button.Text = "+";
            button.TextAlign = ContentAlignment.MiddleCenter;
            // Margin and padding are copied from the first row's button so that added rows line up
            // with it.
            button.Margin = btnAddColor.Margin;
            button.Padding = btnAddColor.Padding;
            button.TabIndex = tabIndex + 2;
            // The new button gets the same click, focus and hover handlers as the first row's
            // button.
            InitColorPicker(button);

            this.tableLayoutPanel1.Controls.Add(lblColor, 0, rowIndex);
            this.tableLayoutPanel1.Controls.Add(colorPicker, 1, rowIndex);
            this.tableLayoutPanel1.Controls.Add(button, 2, rowIndex);
            return colorPicker;
        }

        void ColorPicker_ColorSelected(object sender, FarPoint.Win.Spread.QueryValueEventArgs e)
        {
            var cp = (ColorPicker)sender;
            // Storing the color in Tag marks the picker as set; GetParameter returns no color for
            // a picker whose Tag is null.
            cp.Tag = cp.Color;
        }

        void txtPercentage_TextChanged(object sender, EventArgs e)
        {
            _isValueChanged = true;
        }

        /// <summary>
        /// This method is overridden in derived classes to get the parameter specified for the function the specified index.
        /// </summary>
        /// <param name="index">The index of the parameter.</param>
        /// <param name="param">The parameter at the specified index.</param>
        protected override bool GetParameter(int index, out string param)
        {
            // Index 0 is the percentage: the edited text minus leading '=', or the value parsed
            // during load if the text is untouched. Index n from 1 up reads the picker in panel
            // row n, since color n sits in row n.
            param = null;
            if (index == 0)
            {
                param = _isValueChanged ? txtPercentage.Text.TrimStart('=') : _lastPercentage;
            }
            else
            {
                var colorPicker = tableLayoutPanel1.GetControlFromPosition(1, index) as ColorPicker;
                if (colorPicker != null && colorPicker.Tag != null)
                {
                    GrapeCity.Spreadsheet.Color color;
                    object tag = colorPicker.Tag;
                    // Tag holds either a workbook Color from ColorSelected, converted back to
                    // formula text, or the string unparsed from the existing formula during load.
                    if (tag is GrapeCity.Spreadsheet.Color)
                    {
                        color = (GrapeCity.Spreadsheet.Color)tag;
                        var workbook = (Spreadsheet.Workbook)spread.AsWorkbook();
                        param = ColorConvertBack(workbook, color);
                    }
                    else
                    {
                        param = (string)colorPicker.Tag;
                    }
                }
            }

            // A null or empty result tells the caller there is no argument at this index.
            return !string.IsNullOrEmpty(param);
        }

        /// <summary>
        /// Runs on Load, as wired in InitializeComponent. It places the first picker, hooks its
        /// handlers, and, when the active cell holds a formula that parses, fills the controls from
        /// that formula's arguments.
        /// </summary>
        void OnShown(object sender, EventArgs e)
        {
            // qclColor1 is put into column 1 of the first color row here rather than in
            // InitializeComponent.
            tableLayoutPanel1.Controls.Add(qclColor1, 1, 1);
            SetIsFormulaSparklineCheckBox(false, false, false);
            InitColorPicker(btnAddColor);

            var workbook = spread.AsWorkbook() as Spreadsheet.Workbook;
            var worksheet = workbook.ActiveSheet;

            ScatterSparklineSettingForm.InitializeColorPicker(qclColor1, workbook);
            qclColor1.ColorSelected += ColorPicker_ColorSelected;

            // The evaluation context is entered at the active cell so that color arguments are
            // evaluated relative to it; the finally block always leaves it.
            var ec = workbook.WorkbookSet.CalculationEngine.EvaluationContext;
            IRange range = worksheet.ActiveCell;
            if (range != null)
            {
                int row, column;
                worksheet.View.GetActiveCell(out row, out column);
                ec.EnterContext(worksheet, row, column);
                try
                {
                    TargetCell = new CellReference(range.Row, range.Column);
                    bool? hasFormula = range.HasFormula;
                    // The formula text is read in the sheet's reference style so that parsing uses
                    // the same style.
                    var useA1Reference = spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
                    var originalFormula = useA1Reference ? range.Formula : range.FormulaR1C1;
                    if (hasFormula != null && hasFormula.Value && !string.IsNullOrEmpty(originalFormula))
                    {
                        var expression = worksheet.ParseFormula(originalFormula, row, column, useA1Reference, false);
                        bool isFunction = expression != null;
                        // A formula with at most one node has no color argument to load, so the
                        // first picker is set to black.
                        if (isFunction && expression.NodeCount <= 1)
                        {
                            qclColor1.Color = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Black, 0);
                            qclColor1.ColorSelected += ColorPicker_ColorSelected;
                        }

                        if (isFunction)
                        {
                            int count = expression.NodeCount;
                            // Node 0 is the percentage and each later node a color. Example: three
                            // nodes give a percentage and two colors, filling qclColor1 and one
                            // added row. Too many nodes end loading early, before tab stops and
                            // MaxArgs are set.
                            if (count != 0 && count - 1 <= GrapeCity.CalcEngine.Function.MaxSupportedArguments)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    GrapeCity.CalcEngine.Expression node = expression.GetNode(i);
                                    if (i == 0)
                                    {
                                        txtPercentage.Text = _lastPercentage = worksheet.UnparseFormula(node, range.Row,
                                                                                                        range.Column,
                                                                                                        useA1Reference);
                                    }
                                    else if (i >= 1)
                                    {
                                        ColorPicker cp;
                                        if (i == 1)
                                        {
                                            cp = qclColor1;
                                        }
                                        else
                                        {
                                            cp = AddColorPicker();
                                        }

                                        // Each color node is evaluated to a color and shown only
                                        // when defined, while Tag always keeps the node's unparsed
                                        // text, so GetParameter writes the argument back as it was
                                        // written.
                                        var color = ColorConvert(workbook, range, node, ec);
                                        if (!color.IsNoDefinedColor())
                                        {
                                            cp.Color = color;
                                        }
                                        cp.ColorSelected += ColorPicker_ColorSelected;
                                        cp.Tag = worksheet.UnparseFormula(node, range.Row, range.Column, null);
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    InitColorPickerTabStop();
                    this.MaxArgs = tableLayoutPanel1.RowCount;
                }
                finally
                {
                    ec.ExitContext();
                }
            }
        }

        /// <summary>
        /// Clear objects.
        /// </summary>
        /// <param name="disposing">Indicates whether managed resources should be released.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when managed resources are released.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the percentage row 0 and the first color row 1 of the panel: an auto-width label
        /// column, a stretching input column and a 27-pixel button column. Load is wired to
        /// OnShown(object, EventArgs), which completes row 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAddColor = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblPercentage = new System.Windows.Forms.Label();
            this.txtPercentage = new FarPoint.Win.Spread.ModelessTextBox();
            this.lblColor1 = new System.Windows.Forms.Label();
            this.qclColor1 = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.tableLayoutPanel1.SuspendLayout();
            // 
            // cbFmlSparkline
            // 
            this.cbFmlSparkline.Location = new System.Drawing.Point(21, 3);
            // 
            // btnAddColor
            // 
            this.btnAddColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnAddColor.AutoSize = true;
            this.btnAddColor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnAddColor.Location = new System.Drawing.Point(336, 26);
            this.btnAddColor.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this.btnAddColor.Name = "btnAddColor";
            this.btnAddColor.TabIndex = 4;
            this.btnAddColor.Text = "+";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.Controls.Add(this.lblPercentage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtPercentage, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblColor1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnAddColor, 2, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(360, 0);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblPercentage
            // 
            this.lblPercentage.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPercentage.AutoSize = true;
            this.lblPercentage.Location = new System.Drawing.Point(0, 3);
            this.lblPercentage.Margin = new System.Windows.Forms.Padding(0);
            this.lblPercentage.Name = "lblPercentage";
            this.lblPercentage.TabIndex = 0;
            this.lblPercentage.Text = "&Percentage:";
            this.lblPercentage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPercentage
            // 
            this.txtPercentage.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPercentage.AutoExcludeSheetName = true;
            this.txtPercentage.DisableText = "";
            this.txtPercentage.FormulaAsRelative = true;
            this.txtPercentage.IsCompact = false;
            this.txtPercentage.LastText = "";
            this.txtPercentage.Location = new System.Drawing.Point(65, 0);
            this.txtPercentage.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.txtPercentage.Name = "txtPercentage";
            this.txtPercentage.Size = new System.Drawing.Size(268, 20);
            this.txtPercentage.TabIndex = 1;
            // 
            // lblColor1
            // 
            this.lblColor1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblColor1.AutoSize = true;
            this.lblColor1.Location = new System.Drawing.Point(0, 32);
            this.lblColor1.Margin = new System.Windows.Forms.Padding(0);
            this.lblColor1.Name = "lblColor1";
            this.lblColor1.TabIndex = 2;
            this.lblColor1.Text = "Color &1";
            this.lblColor1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // qclColor1
            // 
            this.qclColor1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.qclColor1.Location = new System.Drawing.Point(65, 23);
            this.qclColor1.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.qclColor1.Name = "qclColor1";
            this.qclColor1.TabIndex = 3;
            // 
            // PieSparklineSettingForm
            // 
            this.Load += new System.EventHandler(this.OnShown);
            this.tableLayoutPanel1.ResumeLayout(false);
        }
    }
}
