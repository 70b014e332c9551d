/*
 * Drives a dialog that edits a PIESPARKLINE formula as one data-range argument followed by a
 * variable list of color arguments. Row 0 of the table panel holds the range text box, and each
 * later row holds a label, a color picker and a button; the last row's button adds a row and every
 * other row's button deletes its own row. On load the active cell's formula is parsed: its first
 * node fills the text box and each further node fills a color picker, with rows added as needed.
 * Each picker's Tag holds either the argument text it was loaded from or, once the user picks a
 * color, that Color, and GetParameter turns row N's tag back into argument N. MaxArgs is set to
 * the panel's row count after a completed load and after every add or delete.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.DataVisualization
{
    using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class PieSparklineSettingForm : InputFormulaForm
    {
        PieSparklineFunction _function;
        /// <summary>
        /// Data-range argument as unparsed from the loaded formula; GetParameter returns it for
        /// argument 0 while the text box is unedited.
        /// </summary>
        string formula0;
        const int MaxCountOfDataSeries = 2;
        /// <summary>
        /// Becomes true on the first text change after the form is shown, switching argument 0 from
        /// formula0 to the text box contents.
        /// </summary>
        bool isUpdateData = false;

        protected override string FunctionName => "PIESPARKLINE";

        #region constructor

        public PieSparklineSettingForm()
        {
            InitializeComponent();
        }

        public PieSparklineSettingForm(RalraNo spread) : base(spread)
        {
            InitializeComponent();
        }

        public PieSparklineSettingForm(RalraNo spread, PieSparklineFunction function) : base(spread)
        {
            _function = function;
            InitializeComponent();

            InitControl(function);
        }

        #endregion

        #region private methods

        void InitControl(PieSparklineFunction function)
        { }

        /// <summary>
        /// Reads the form title and the range label from the multilingual resources keyed by this
        /// form's type.
        /// </summary>
        void SetCulture()
        {
            FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(PieSparklineSettingForm));
            this.Text = resources.GetString("this.Text");
            lblPercentage.Text = resources.GetString("lblPercentage");
        }

        /// <summary>
        /// With attach true, wires a row button for click, focus and hover; with attach false, the
        /// click and hover handlers are removed, which DeleteColor does before disposing the
        /// button.
        /// </summary>
        void SetButtonClickEvent(Button button, bool attach = true)
        {
            if (attach)
            {
                button.Click += tablePanel_ButtonButtonClick;
                button.GotFocus += Button_GotFocus;
                button.LostFocus += Button_LostFocus;
                button.MouseEnter += Button_MouseEnter;
                button.MouseLeave += Button_MouseLeave;
                return;
            }
            button.Click -= tablePanel_ButtonButtonClick;
            button.MouseEnter -= Button_MouseEnter;
            button.MouseLeave -= Button_MouseLeave;
        }

        /// <summary>
        /// Hooks the range text box's inner TextBox for change tracking, plus Enter and Leave on
        /// the ModelessTextBox itself.
        /// </summary>
        void SetTextBoxEvents(bool attach = true)
        {
            if (attach)
            {
                txtPoints.TextBox.TextChanged += TxtPoints_TextChanged;
                txtPoints.Enter += ModelessTextBox_Enter;
                txtPoints.Leave += ModelessTextBox_Leave;
                return;
            }
            txtPoints.TextBox.TextChanged -= TxtPoints_TextChanged;
            txtPoints.Enter -= ModelessTextBox_Enter;
            txtPoints.Leave -= ModelessTextBox_Leave;
        }

        /// <summary>
        /// Decides what a hovered or focused row button shows: the last row keeps "+" for adding,
        /// and any other row shows a red "X" because clicking it deletes that row.
        /// </summary>
        void SetButtonSymbol(Button button)
        {
            int row = tablePanel.GetPositionFromControl(button).Row;
            if (row == tablePanel.RowStyles.Count - 1)
            {
                button.Text = "+";
                return;
            }
            button.Text = "X";
            button.ForeColor = Color.Red;
        }

        #endregion

        #region
        /// <summary>
        /// Accepts the range text only if it is non-empty and, with one leading '=' removed, passes
        /// IsValidValueArrayFormula at the active cell; otherwise it warns and returns focus to the
        /// text box.
        /// </summary>
        public override bool IsValidFormula()
        {
            var formula = txtPoints.Text.Trim();

            bool valid = !string.IsNullOrEmpty(formula);
            if (valid)
            {
                var sheetView = spread.ActiveSheet;
                int row = sheetView.ActiveRowIndex;
                int col = sheetView.ActiveColumnIndex;
                if (formula.StartsWith("="))
                {
                    formula = formula.Substring(1);
                }
                valid = IsValidValueArrayFormula(formula, row, col);
            }
            if (!valid)
            {
                MessageBox.Show(this, ResourceManager.GetString("InvalidRange"), SpreadResource.GetString("RalraNo.FarpointSpread"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtPoints.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Text-box events are attached only now, after Load has filled txtPoints, so that
        /// assignment does not set isUpdateData.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            SetTextBoxEvents(true);
            if (spread != null && !CompactMode)
            {
                // Trim('=') removes '=' from both ends before handing the range text to the base
                // handler.
                OnActivatingTextBoxEnter(txtPoints.Text.Trim('='));
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Losing focus or the mouse restores the neutral "+" look, so idle buttons all read "+"
        /// whatever they would do on click.
        /// </summary>
        private void Button_LostFocus(object sender, EventArgs e)
        {
            Button button = sender as Button;
            button.ForeColor = Control.DefaultForeColor;
            button.Text = "+";
        }

        private void Button_GotFocus(object sender, EventArgs e)
        {
            SetButtonSymbol(sender as Button);
        }

        private void Button_MouseLeave(object sender, EventArgs e)
        {
            Button button = sender as Button;
            button.Text = "+";
            button.ForeColor = Control.DefaultForeColor;
        }

        private void Button_MouseEnter(object sender, EventArgs e)
        {
            SetButtonSymbol(sender as Button);
        }

        /// <summary>
        /// Fills the dialog from the active cell; the evaluation context is entered at the active
        /// cell so ColorConvert can evaluate color arguments there, and the finally block always
        /// leaves it, including on the early return.
        /// </summary>
        private void PieSparklineSettingForm_Load(object sender, EventArgs e)
        {
            this.SetCulture();
            this.SetIsFormulaSparklineCheckBox(false, false, false);
            this.SetButtonClickEvent(btnAddColor, true);
            var workbook = (Workbook)spread.AsWorkbook();
            var sheet = workbook.ActiveSheet;

            // init custom color picker
            quickForegroundColor.AttachWorkbook((Workbook)spread.AsWorkbook());

            var ms = ((Workbook)workbook).WorkbookSet.CalculationEngine.EvaluationContext;
            IRange currentRange = sheet.ActiveCell;
            if (currentRange != null)
            {
                sheet.View.GetActiveCell(out int activeRow, out int activeColumn);
                ms.EnterContext(sheet, activeRow, activeColumn);
                try
                {
                    TargetCell = new CellReference(currentRange.Row, currentRange.Column);
                    bool? hasformula = currentRange.HasFormula;
                    bool referA1 = spread.ActiveSheet.ReferenceStyle == ReferenceStyle.A1;
                    var formula = referA1 ? currentRange.Formula : currentRange.FormulaR1C1;
                    if (hasformula.HasValue && hasformula.Value && !string.IsNullOrEmpty(formula))
                    {
                        var parsedExpression = sheet.ParseFormula(formula, activeRow, activeColumn, referA1);
                        bool valid = parsedExpression != null;
                        // An unparsable formula counts as zero nodes, so it reaches the argument
                        // checks below and leaves through their early return.
                        var count = valid ? parsedExpression.NodeCount : 0;
                        // With no color arguments, the first picker starts at black and listens
                        // for changes; its Tag stays null until the user picks a color, because
                        // the handler is attached after the assignment.
                        if (count <= 1)
                        {
                            this.quickForegroundColor.Color = GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.Black, 0);
                            this.quickForegroundColor.ColorChanged += ColorChanged;
                        }
                        // Node 0 is the data range, so count - 1 is the number of color arguments,
                        // which must not exceed Function.MaxSupportedArguments; for example, three
                        // nodes give one range and two colors.
                        if (valid && count > 0 && count - 1 <= Function.MaxSupportedArguments)
                        {
                            for (var i = 0; i < count; i++)
                            {
                                Expression expr = parsedExpression.GetNode(i);
                                if (i == 0)
                                {
                                    // The text box and formula0 take the same unparsed text, so
                                    // argument 0 is unchanged until the user edits the box.
                                    txtPoints.Text = formula0 = sheet.UnparseFormula(expr, currentRange.Row, currentRange.Column, referA1);
                                }
                                else if (i >= 1)
                                {
                                    QuickColor qc;
                                    // The first color goes to the designer's picker in row 1; each
                                    // further color creates a new row, so node i ends up in row i.
                                    if (i == 1)
                                    {
                                        qc = quickForegroundColor;
                                    }
                                    else
                                    {
                                        qc = AddColor();
                                    }
                                    // Color arguments are evaluated to a color; if the result is
                                    // not a defined color the picker keeps its current color, but
                                    // the Tag below still keeps the argument text for
                                    // GetParameter.
                                    var color = ColorConvert(workbook, currentRange, expr, ms);
                                    if (!color.IsNoDefinedColor())
                                    {
                                        qc.Color = color;
                                    }
                                    qc.ColorChanged += ColorChanged;
                                    qc.Tag = sheet.UnparseFormula(expr, currentRange.Row, currentRange.Column);
                                }
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                    // Renumbers labels and tab order after rows were added; MaxArgs then tracks
                    // the row count, one range row plus one per color.
                    UpdateRowTitle();
                    MaxArgs = tablePanel.RowCount;
                }
                finally
                {
                    ms.ExitContext();
                }
            }
        }

        /// <summary>
        /// Clicking the last row's "+" appends a row and focuses its picker; clicking any other
        /// row's button deletes that row and shrinks the form and panel by one row height
        /// (RowStyles[1], 30 pixels).
        /// </summary>
        private void tablePanel_ButtonButtonClick(object sender, EventArgs e)
        {
            this.SuspendLayout();
            this.tablePanel.SuspendLayout();
            Button buttonAdd = sender as Button;
            int row = tablePanel.GetPositionFromControl(buttonAdd).Row;
            if (row == tablePanel.RowStyles.Count - 1)
            {
                var qc = AddColor();
                qc.ColorChanged += ColorChanged;
                qc.Focus();
            }
            else
            {
                DeleteColor(row);
                QuickColor qc;
                // After deleting, focus goes to the picker that moved into the freed row, or to
                // the row above when the deleted row was the final one left.
                if (row < tablePanel.RowStyles.Count)
                    qc = (QuickColor)tablePanel.GetControlFromPosition(1, row);
                else
                    qc = (QuickColor)tablePanel.GetControlFromPosition(1, row - 1);
                qc.Focus();
                this.Height = this.Height - (int)tablePanel.RowStyles[1].Height;
                tablePanel.Height -= (int)tablePanel.RowStyles[1].Height;
            }

            UpdateRowTitle();
            this.SetButtonSymbol(sender as Button);
            this.tablePanel.ResumeLayout();
            this.ResumeLayout();
            MaxArgs = tablePanel.RowCount;
        }

        /// <summary>
        /// Labels rows 1 onward as "&lt;color text&gt; i:" and numbers tab stops in threes after
        /// the text box; for example, row 1 gets 2, 3, 4 and row 2 gets 5, 6, 7.
        /// </summary>
        private void UpdateRowTitle()
        {
            FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(PieSparklineSettingForm));
            string labelColor = resources.GetString("lblColor");

            int tabIndex = 1;
            for (int i = 1, rowCount = tablePanel.RowCount; i < rowCount; i++)
            {
                var label = (Label)tablePanel.GetControlFromPosition(0, i);
                label.Text = labelColor + " " + (i).ToString() + ":";
                label.TabIndex = tabIndex + 1;
                QuickColor qc = (QuickColor)tablePanel.GetControlFromPosition(1, i);
                qc.TabIndex = tabIndex + 2;
                Button btnAdd = (Button)tablePanel.GetControlFromPosition(2, i);
                tabIndex = btnAdd.TabIndex = tabIndex + 3;
            }
        }

        /// <summary>
        /// Removes one color row: its style goes first, then each control in the row is unhooked,
        /// removed and disposed, and every later row moves up by one.
        /// </summary>
        private void DeleteColor(int row)
        {
            TableLayoutPanel panel = this.tablePanel;
            panel.RowStyles.RemoveAt(row);
            for (int i = 0; i < panel.ColumnCount; i++)
            {
                var ctrl = panel.GetControlFromPosition(i, row);
                Button button = ctrl as Button;
                if (button != null)
                {
                    //remove event
                    this.SetButtonClickEvent(button, false);
                }
                else
                {
                    QuickColor qc = ctrl as QuickColor;
                    if (qc != null)
                    {
                        qc.ColorChanged -= ColorChanged;
                        qc.Tag = null;
                    }
                }
                panel.Controls.Remove(ctrl);
                ctrl.Dispose();
            }
            // Shifting rows up keeps row index equal to argument index; for example, deleting row
            // 2 of four rows moves row 3's controls to row 2 and leaves RowCount 3.
            for (int i = row + 1; i < panel.RowCount; i++)
            {
                for (int j = 0; j < panel.ColumnCount; j++)
                {
                    var ctrl = panel.GetControlFromPosition(j, i);
                    panel.SetRow(ctrl, i - 1);
                }
            }
            panel.RowCount--;
        }

        /// <summary>
        /// Appends a row of label, workbook-attached picker and "+" button, growing the form and
        /// panel by one row height first; label text is set later by UpdateRowTitle.
        /// </summary>
        private QuickColor AddColor()
        {
            FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(PieSparklineSettingForm));
            string labelColor = resources.GetString("lblColor");

            this.Height = this.Height + (int)tablePanel.RowStyles[1].Height;
            // The last row's button tab index is read before the row is added so the new picker
            // and button take the next two tab stops.
            var lastRowButtonAdd = tablePanel.GetControlFromPosition(2, tablePanel.RowCount - 1);
            int indexLast = lastRowButtonAdd.TabIndex;
            tablePanel.Height += (int)tablePanel.RowStyles[1].Height;
            tablePanel.RowCount++;
            tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            Label label = new Label();
            var rowIndex = tablePanel.RowCount - 1;
            var suffix = rowIndex.ToString();
            label.Name = "lblColor" + suffix;

            label.AutoSize = true;
            label.Dock = DockStyle.Fill;
            label.Location = new System.Drawing.Point(256, 0);
            label.TabIndex = 0;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Margin = new Padding(0);
            label.Padding = new Padding(0);
            QuickColor quickForeColor = new QuickColor(false, false);
            quickForeColor.Dock = DockStyle.Fill;
            quickForeColor.Location = new System.Drawing.Point(111, 96);
            quickForeColor.Name = "qclColor" + suffix;
            quickForeColor.Size = new System.Drawing.Size(125, 21);

            quickForeColor.AttachWorkbook((Workbook)spread.AsWorkbook());
            quickForeColor.TabIndex = indexLast + 1;
            Button btnAdd = new Button();
            btnAdd.AutoSize = true;
            btnAdd.Location = new System.Drawing.Point(10, 0);
            btnAdd.Name = "btnAddColor" + suffix;
            btnAdd.Size = new System.Drawing.Size(22, 22);
            btnAdd.TabIndex = 0;
            btnAdd.Text = "+";
            btnAdd.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnAdd.Margin = btnAddColor.Margin;
            btnAdd.Padding = btnAddColor.Padding;
            btnAdd.TabIndex = indexLast + 2;

            this.SetButtonClickEvent(btnAdd, true);

            tablePanel.Controls.Add(label, 0, rowIndex);
            tablePanel.Controls.Add(quickForeColor, 1, rowIndex);
            tablePanel.Controls.Add(btnAdd, 2, rowIndex);
            return quickForeColor;
        }

        /// <summary>
        /// Replaces the picker's Tag with the chosen Color, which tells GetParameter to rebuild
        /// that argument from the color rather than reuse the loaded text.
        /// </summary>
        void ColorChanged(object sender, EventArgs e)
        {
            QuickColor qc = (QuickColor)sender;
            qc.Tag = qc.Color;
        }

        void TxtPoints_TextChanged(object sender, EventArgs e)
        {
            isUpdateData = true;
        }

        /// <summary>
        /// Builds argument index for the formula: index 0 is the range text without leading '=';
        /// any other index reads the picker in that row, converting a Color tag back to argument
        /// text or using a string tag as-is.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = null;
            if (index == 0)
            {
                param = isUpdateData ? (txtPoints.Text.TrimStart('=')) : formula0;
            }
            else
            {
                var qc = tablePanel.GetControlFromPosition(1, index) as QuickColor;
                if (qc != null && qc.Tag != null)
                {
                    Color color;
                    var tagStr = qc.Tag;
                    if (tagStr is Color)
                    {
                        color = (Color)tagStr;
                        var workbook = (Workbook)spread.AsWorkbook();
                        param = ColorConvertBack(workbook, color);
                    }
                    else
                    {
                        param = (string)qc.Tag;
                    }
                }
            }
            //不允许参数为空
            return !string.IsNullOrEmpty(param);
        }
        #endregion
    }
}
