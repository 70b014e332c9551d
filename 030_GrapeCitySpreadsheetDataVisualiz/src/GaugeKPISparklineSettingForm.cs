/*
 * Builds the argument list of a GAUGEKPISPARKLINE formula from a settings form laid out as a
 * nine-row table. Each argument index maps to one control or stored value, and the ModifyFlags bit
 * at that index tells GetParameter whether to read the control or fall back to the parameters
 * array. Label texts and fonts come back from a child label form opened by btnLabelOpt_Click and
 * are merged in Form_FormClosed. Color ranges come from a modal style form opened by
 * btnColorRanges_Click, which sets bit 14. Graph type 0 shows the angle and radius rows, and any
 * other type collapses them and shrinks the form.
 */
namespace GrapeCity.Spreadsheet.DataVisualization
{
    using FarPoint.Win.Spread;
    using GrapeCity.Core;
    using GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.GaugeKPISparklineFunction;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class GaugeKPISparklineSettingForm : InputFormulaForm
    {
        /// <summary>
        /// Fallback text for each argument index, used by GetParameter when that index's
        /// ModifyFlags bit is clear; the spread constructor sizes it to MaxArgs.
        /// </summary>
        private string[] parameters;
        /// <summary>
        /// Fonts for the four label parts (slots 0–3), written out as argument 9 and replaced as a
        /// whole when the label form reports bit 9.
        /// </summary>
        private GrapeCity.Spreadsheet.Font[] fonts;
        /// <summary>
        /// Four label texts, written out as argument indexes 5–8 in that order.
        /// </summary>
        private string[] textParameters;
        /// <summary>
        /// Color bands for argument 14; stays null or empty until the style form returns OK with
        /// changes.
        /// </summary>
        private ColorRange[] data;

        /// <summary>
        /// Name of the worksheet function whose arguments this form assembles.
        /// </summary>
        protected override string FunctionName
        {
            get { return "GAUGEKPISPARKLINE"; }
        }

        /// <summary>
        /// Builds only the controls and leaves MaxArgs, parameters and the Load subscription unset.
        /// </summary>
        public GaugeKPISparklineSettingForm()
        {
            this.InitializeComponent();
        }

        public GaugeKPISparklineSettingForm(RalraNo spread) : base(spread)
        {
            this.InitializeComponent();
            // MaxArgs must be set before the next line, because the fallback array is sized from
            // it.
            this.MaxArgs = 255;
            this.parameters = new string[this.MaxArgs];
            this.Load += GaugeKPISparklineSettingForm_Load;
        }

        private void cbShowLabel_CheckedChanged(object sender, EventArgs e)
        {
            // Label Option stays usable only while labels are shown.
            this.btnLabelOpt.Enabled = this.cbShowLabel.Checked;
        }

        private void cbGraphType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Graph type 0 is the only type that uses min/max angle and radius ratio, which sit in
            // table rows 5 and 6.
            if (this.cbGraphType.SelectedIndex == 0)
            {
                lblMinA.Visible = true;
                lblMaxA.Visible = true;
                lblRadiusRatio.Visible = true;
                nuMaxA.Visible = true;
                nuMinA.Visible = true;
                nuRadiusRatio.Visible = true;

                // A zero height on row 5 means the rows are collapsed, so the form grows only
                // then. With 30-pixel rows it grows by 60, and picking type 0 again adds nothing.
                if(this.tableLayoutPanel1.RowStyles[5].Height == 0)
                {
                    this.Height += (int)(2 * this.tableLayoutPanel1.RowStyles[1].Height);
                }

                // Rows 5 and 6 are restored to the standard height taken from row 1.
                this.tableLayoutPanel1.RowStyles[5].Height = this.tableLayoutPanel1.RowStyles[1].Height;
                this.tableLayoutPanel1.RowStyles[6].Height = this.tableLayoutPanel1.RowStyles[1].Height;
            }
            else
            {
                lblMinA.Visible = false;
                lblMaxA.Visible = false;
                lblRadiusRatio.Visible = false;
                nuMaxA.Visible = false;
                nuMinA.Visible = false;
                nuRadiusRatio.Visible = false;
                
                // The form shrinks only while the rows are still open, so a repeated non-zero
                // choice does not keep shrinking it; both branches always set rows 5 and 6
                // together.
                if(this.tableLayoutPanel1.RowStyles[6].Height > 0)
                {
                    this.Height -= (int)(2 * this.tableLayoutPanel1.RowStyles[1].Height);
                }

                // Zero-height absolute rows take up no space, so the hidden controls leave no gap.
                this.tableLayoutPanel1.RowStyles[5].Height = 0;
                this.tableLayoutPanel1.RowStyles[6].Height = 0;
            }
        }

        private void btnLabelOpt_Click(object sender, EventArgs e)
        {
            // The child form starts from the current texts and fonts; this form hides while the
            // child is open and reappears in Form_FormClosed.
            GaugeKPISparklineLabelSettingForm form = new GaugeKPISparklineLabelSettingForm(this.spread, this.textParameters, this.fonts);
            this.Hide();
            // Show is modeless with the spread as owner and returns at once, so subscribing to
            // FormClosed afterwards still catches the close.
            form.Show(this.spread);
            form.FormClosed += Form_FormClosed;
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            GaugeKPISparklineLabelSettingForm form = (GaugeKPISparklineLabelSettingForm)sender;
            if (form.DialogResult == DialogResult.OK)
            {
                // The child's changeFlags use the same bit layout as ModifyFlags: bits 5–8 are the
                // four texts and bit 9 is the fonts. Only entries the child marked as changed are
                // copied.
                if ((form.changeFlags & (1 << 5)) != 0)
                    textParameters[0] = form.textBoxTexts[0];
                if ((form.changeFlags & (1 << 6)) != 0)
                    textParameters[1] = form.textBoxTexts[1];
                if ((form.changeFlags & (1 << 7)) != 0)
                    textParameters[2] = form.textBoxTexts[2];
                if ((form.changeFlags & (1 << 8)) !=  0)
                    textParameters[3] = form.textBoxTexts[3];
                if ((form.changeFlags & (1 << 9)) !=  0) // styles
                    fonts = form.fonts;

                // Merging the child's bits makes GetParameter read the new values instead of the
                // parameters array.
                this.ModifyFlags |= form.changeFlags;
            }
            // The form reappears on every result, including cancel.
            this.Show();
        }

        /// <summary>
        /// Returns false when the resulting text is empty, so an index with nothing to say yields
        /// no argument text.
        /// </summary>
        protected override bool GetParameter(int index, out string param)
        {
            param = string.Empty;
            // A set bit at the index means the user touched that setting, so the value comes from
            // the live control or field; otherwise the stored fallback text is used.
            if ((this.ModifyFlags & (1 << index)) != 0)
                switch (index)
                {
                    case 0:
                        param = this.GetRangeAsText(this.mtbTargetV);
                        break;
                    case 1:
                        param = this.GetRangeAsText(this.mtbCurrentV);
                        break;
                    case 2:
                        param = this.GetRangeAsText(this.mtbMinV);
                        break;
                    case 3:
                        param = this.GetRangeAsText(this.mtbMaxV);
                        break;
                    case 4:
                        // Booleans are written as lower-case literals.
                        param = this.cbShowLabel.Checked ? "true" : "false";
                        break;
                    case 5:
                        param = this.textParameters[0];
                        break;
                    case 6:
                        param = this.textParameters[1];
                        break;
                    case 7:
                        param =  this.textParameters[2];
                        break;
                    case 8:
                        param = this.textParameters[3];
                        break;
                    case 9:
                        // Fonts are emitted only while Show Label is checked; otherwise param
                        // stays empty and the method returns false.
                        if (this.cbShowLabel.Checked)
                        {
                            string[] formattedfonts = new string[4];
                            // Each font becomes a quoted "style weight size name" string, for
                            // example "italic bold 14 Arial".
                            string template = @"""{0} {1} {2} {3}""";
                            for (int i = 0; i < 4; i++)
                            {
                                GrapeCity.Spreadsheet.Font fnt = this.fonts[i];
                                // An empty slot gets a Calibri default with a size per slot: 16,
                                // 22, 12 and 12 for slots 0–3.
                                if (fnt.IsEmpty())
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            formattedfonts[0] = string.Format(template, "normal", "normal", 16, "Calibri");
                                            break;
                                        case 1:
                                            formattedfonts[1] = string.Format(template, "normal", "normal", 22, "Calibri");
                                            break;
                                        case 2:
                                            formattedfonts[2] = string.Format(template, "normal", "normal", 12, "Calibri");
                                            break;
                                        default:
                                            formattedfonts[3] = string.Format(template, "normal", "normal", 12, "Calibri");
                                            break;
                                    }
                                    continue;
                                }
                                formattedfonts[i] = string.Format(template, fnt.Italic ? "italic" : "normal", fnt.Bold ? "bold" : "normal", fnt.Size, fnt.Name);
                            }
                            // The four entries form an array constant, e.g. {"normal normal 16
                            // Calibri","normal normal 22 Calibri",...}.
                            param = "{" + string.Join(",", formattedfonts) + "}";
                        }
                        break;
                    case 10:
                        // The decimal is formatted in the current culture.
                        param = this.nuMinA.Value.ToString();
                        break;
                    case 11:
                        param = this.nuMaxA.Value.ToString();
                        break;
                    case 12:
                        // The ratio is entered as a percentage and divided by 100, then formatted
                        // with the invariant culture so the separator is always a dot; 75 becomes
                        // "0.75".
                        param = (this.nuRadiusRatio.Value / 100).ToString(System.Globalization.CultureInfo.InvariantCulture); // 1 => 0.01
                        break;
                    case 13:
                        // The graph type is passed as its combo box position.
                        param = this.cbGraphType.SelectedIndex.ToString();
                        break;
                    case 14:
                        // Each band becomes {min,max}, or {min,max,color} when it has a
                        // non-default scheme color. The bands are comma-joined with no outer
                        // braces, e.g. "{0,50},{50,100,…}".
                        string[] colorRanges = new string[this.data.Length];
                        for (int i = 0; i < this.data.Length; i++)
                        {
                            ColorRange cr = this.data[i];
                            if (cr.SchemeColor.IsDefault())
                            {
                                colorRanges[i] = "{" + String.Format("{0},{1}", cr.Minimum, cr.Maximum) + "}";
                            }
                            else
                            {
                                // The scheme color is resolved to ARGB through the workbook's
                                // color manager before ColorConvertBack turns it into argument
                                // text.
                                colorRanges[i] = "{" + string.Format("{0},{1},{2}", cr.Minimum, cr.Maximum, ColorConvertBack(spread.AsWorkbook(), spread.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor(this.spread.AsWorkbook(), cr.SchemeColor))) + "}";
                            }
                        }

                        param = string.Join(",", colorRanges);

                        break;
                }
            else
                param = this.parameters[index];

            // Reports whether any text was produced for this index.
            return !string.IsNullOrEmpty(param);
        }
        
        /// <summary>
        /// Enter/Leave handlers are attached to the four range boxes each time the form is shown.
        /// OnClosed removes the same set; delegates compare equal by target and method, so -= finds
        /// them.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.mtbCurrentV.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbCurrentV.Leave += new EventHandler(this.ModelessTextBox_Leave);
            this.mtbMaxV.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbMaxV.Leave += new EventHandler(this.ModelessTextBox_Leave);
            this.mtbMinV.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbMinV.Leave += new EventHandler(this.ModelessTextBox_Leave);
            this.mtbTargetV.Enter += new EventHandler(this.ModelessTextBox_Enter);
            this.mtbTargetV.Leave += new EventHandler(this.ModelessTextBox_Leave);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.mtbCurrentV.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbCurrentV.Leave -= new EventHandler(this.ModelessTextBox_Leave);
            this.mtbMaxV.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbMaxV.Leave -= new EventHandler(this.ModelessTextBox_Leave);
            this.mtbMinV.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbMinV.Leave -= new EventHandler(this.ModelessTextBox_Leave);
            this.mtbTargetV.Enter -= new EventHandler(this.ModelessTextBox_Enter);
            this.mtbTargetV.Leave -= new EventHandler(this.ModelessTextBox_Leave);
        }

        /// <summary>
        /// Draws a gray rule at mid-height from just past the text to the right edge, turning the
        /// Value, Show and Style labels into section headers. With text 30 px wide and no padding,
        /// the line starts at x = 35.
        /// </summary>
        private void label1_Paint(object sender, PaintEventArgs e)
        {
            Label lbl = sender as Label;
            Graphics graph = e.Graphics;
            SizeF labelTextSize = graph.MeasureString(lbl.Text, lbl.Font);

            float startPointX = lbl.Padding.Left;

            float endPointX = startPointX + labelTextSize.Width + 5;
            
            // Height/2 is integer division, so an odd height rounds down.
            float pointY = lbl.Height/2 + lbl.Padding.Top;

            Pen pen = Pens.Gray;
            
            graph.DrawLine(pen, new PointF(endPointX, pointY), new PointF(lbl.Width-1, pointY));
        }

        private void btnColorRanges_Click(object sender, EventArgs e)
        {
            GaugeKPISparklineStyleSettingForm form;
            // With no ranges yet, a single band is seeded from the numeric values of the cells
            // named in the Min and Max boxes.
            if (this.data == null || this.data.Length == 0)
            {
                var workbook = (Workbook)spread.AsWorkbook();
                var worksheet = workbook.ActiveSheet;
                var sheetView = spread.ActiveSheet;
                var context = ((WorkbookBase)workbook).WorkbookSet.CalculationEngine.EvaluationContext;
                var x = GrapeCity.CalcEngine.CellValue.Invalid;
                // Only the first reference is read; a missing reference or a non-number cell
                // leaves the bound at 0.
                var reference = this.GetReferences(context, this.mtbMinV.Text);
                double min = 0;
                double max = 0;
                if (reference.Length > 0)
                {
                    ((WorksheetBase)worksheet).GetValue(context, (int)reference[0].Row, reference[0].Column, ref x);
                    if (x.Type2 == GrapeCity.CalcEngine.ValueType.Number)
                        min = x.GetNumber(context);
                }

                reference = this.GetReferences(context, this.mtbMaxV.Text);
                if (reference.Length > 0)
                {
                    ((WorksheetBase)worksheet).GetValue(context, (int)reference[0].Row, reference[0].Column, ref x);
                    if (x.Type2 == GrapeCity.CalcEngine.ValueType.Number)
                        max = x.GetNumber(context);
                }

                ColorRange[] defaultcolors = new ColorRange[] {
                    new ColorRange( min,max,SchemeColor.CreatePresetColor(95))
                        };
                form = new GaugeKPISparklineStyleSettingForm(this.spread, defaultcolors);
            }
            else
            {                
                // The style form receives a new array rather than the data field itself.
                form = new GaugeKPISparklineStyleSettingForm(this.spread, this.data.ToArray());
            }


            // Only OK with actual changes is stored; bit 14 then makes GetParameter build argument
            // 14 from data.
            if (form.ShowDialog() == DialogResult.OK && form.IsDirty)
            {
                data = form.GaugeColorRange;
                this.ModifyFlags |= 1 << 14;
            }
        }
    }
}
