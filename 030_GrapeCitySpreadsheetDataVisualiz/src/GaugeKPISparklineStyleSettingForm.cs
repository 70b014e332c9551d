/*
 * Provides a modal dialog for editing a gauge sparkline's list of color ranges, each row holding a
 * start value, an end value and a color. The internal constructor builds one row per incoming
 * range through AddOrRemoveRange, fills it, and only then turns off the loading flag so that later
 * edits set IsDirty. Each row's trailing button either appends a new row (on the last row) or
 * hides and disposes its own row. A "Range N" label panel spans all rows on the left, and the
 * scroll handler snaps the six-row viewport to whole rows. On OK, UpdateColorRanges reads the
 * surviving rows back into ColorRange values, which GaugeColorRange returns.
 */
namespace GrapeCity.Spreadsheet.DataVisualization
{
    using FarPoint.Win.Spread;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GaugeKPISparklineStyleSettingForm : Form
    {
        /// <summary>
        /// Used only to reach the workbook's ColorManager, which converts between scheme colors and
        /// the colors shown in the pickers.
        /// </summary>
        private RalraNo spread;
        private const int InputColumnCount = 4;
        /// <summary>
        /// False until the first range is added; the designer already supplies one empty row, so
        /// the first add fills that row instead of incrementing RowCount.
        /// </summary>
        private bool hasFirstRow;
        /// <summary>
        /// Set by OnFormClosed; after that UpdateColorRanges stops rereading the controls, so
        /// GaugeColorRange returns the list built at the OK click.
        /// </summary>
        private bool isClosed;
        public bool IsDirty;
        /// <summary>
        /// True while the constructor fills rows from existing ranges, so those programmatic text
        /// and color changes do not count as edits.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Rebuilt from scratch on every UpdateColorRanges call; null until the first call.
        /// </summary>
        private List<VisualFunctions.GaugeKPISparklineFunction.ColorRange> colorRangeList;
        /// <summary>
        /// Parallel to rangeButtons and in row-creation order; entries for removed rows stay in the
        /// list as disposed controls.
        /// </summary>
        private List<QuickColor> quickColors;
        private List<ColorResetButton> rangeButtons;
        private string startValueText;
        private string endValueText;
        private string colorText;
        /// <summary>
        /// Localized format string whose {0} receives the running rangeCount, so labels always read
        /// 1..rangeCount.
        /// </summary>
        private string rangeFormat;
        /// <summary>
        /// Height of one range row in pixels, taken from the designer's first row style (28). It
        /// drives row styles, label heights, the six-row panel limit and the dialog height.
        /// </summary>
        private int rowHeight;
        private const int VisibleRowCount = 6;
        /// <summary>
        /// Number of visible ranges; removed rows leave hidden zero-height rows behind, so this can
        /// be smaller than tableLayoutPanel1.RowCount.
        /// </summary>
        private int rangeCount;
        /// <summary>
        /// Holds the "Range N" labels stacked top-docked in column 0, spanning every row of
        /// tableLayoutPanel1.
        /// </summary>
        private Panel rangeLabelPanel;
        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Column 0 of tableLayoutPanel1 autosizes for the label panel. Columns 1–6 alternate
        /// caption labels with the start box, end box and color picker, which share the width by
        /// percentage. Column 7 is a fixed 41-pixel button column.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            base.SuspendLayout();
            this.btnCancel.Dock = DockStyle.Top;
            this.btnCancel.Location = new Point(0x198, 0x25);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 0x1a);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnOK.Dock = DockStyle.Top;
            this.btnOK.Location = new Point(0x142, 0x25);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(80, 0x1a);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33332f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 41f));
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
            this.tableLayoutPanel1.Size = new Size(0x1e5, 0x1c);
            this.tableLayoutPanel1.TabIndex = 2;
            this.panel1.AutoSize = true;
            this.tableLayoutPanel2.SetColumnSpan(this.panel1, 3);
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x1e5, 0x1c);
            this.panel1.TabIndex = 3;
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnCancel, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnOK, 1, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(3, 2);
            this.tableLayoutPanel2.Margin = new Padding(3, 3, 3, 6);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel2.Size = new Size(0x1eb, 0x40);
            this.tableLayoutPanel2.TabIndex = 4;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new Size(550, 0x47);
            base.Controls.Add(this.tableLayoutPanel2);
            base.Margin = new Padding(2);
            base.Name = "GaugeKPISparklineStyleSettingForm";
            this.Padding = new Padding(3, 2, 5, 5);
            this.Text = "GaugeKPISparklineStyleSettingForm";
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Shared TextChanged/ColorChanged handler for every row's inputs.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            if (!this.isLoading)
            {
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Skips rows whose controls were disposed by removal or whose start or end text is empty.
        /// Unparsable text becomes 0.0; for example, "abc" to "5" gives a range from 0 to 5.
        /// </summary>
        private void UpdateColorRanges()
        {
            if (!this.isClosed)
            {
                this.colorRangeList = new List<VisualFunctions.GaugeKPISparklineFunction.ColorRange>();
                // Iterates every row including hidden ones, relying on the null and IsDisposed
                // checks to ignore removed rows.
                for (int i = 0; i < this.tableLayoutPanel1.RowCount; i++)
                {
                    double num;
                    double num2;
                    TextBox controlFromPosition = (TextBox) this.tableLayoutPanel1.GetControlFromPosition(2, i);
                    TextBox box2 = (TextBox) this.tableLayoutPanel1.GetControlFromPosition(4, i);
                    QuickColor color = (QuickColor) this.tableLayoutPanel1.GetControlFromPosition(6, i);
                    if ((((controlFromPosition != null) && (box2 != null)) && ((color != null) && !controlFromPosition.IsDisposed)) && ((!string.IsNullOrEmpty(controlFromPosition.Text) && !box2.IsDisposed) && (!string.IsNullOrEmpty(box2.Text) && !color.IsDisposed)))
                    {
                        this.colorRangeList.Add(new VisualFunctions.GaugeKPISparklineFunction.ColorRange((double) (double.TryParse(controlFromPosition.Text, out num) ? num : 0.0), (double) (double.TryParse(box2.Text, out num2) ? num2 : 0.0), this.spread.AsWorkbook().WorkbookSet.ColorManager.ToSchemeColor(this.spread.AsWorkbook(), color.Color)));
                    }
                }
            }
        }

        /// <summary>
        /// Snaps vertical scrolling to whole rows. num5 is the scroll distance per range; for a
        /// scroll extent of 280 over 10 ranges it is 28. A SmallIncrement from OldValue 56 gives
        /// round(56/28 + 1) = 3, so Value becomes 84.
        /// </summary>
        private void OnPanelScroll(object sender, ScrollEventArgs e)
        {
            if ((e.ScrollOrientation == ScrollOrientation.VerticalScroll) && (e.NewValue != e.OldValue))
            {
                int num;
                double num2 = 0.0;
                bool moveScrollBar = true;
                VScrollProperties vScrollProperties = this.panel1.VerticalScroll;
                double num5 = ((double) (vScrollProperties.Maximum - vScrollProperties.Minimum)) / ((double) this.rangeCount);
                switch (e.Type)
                {
                    case ScrollEventType.ThumbPosition:
                        num2 = (int) (((double) e.NewValue) / num5);
                        break;

                    // While the thumb is being dragged the position is left as is; snapping
                    // happens on the final ThumbPosition event.
                    case ScrollEventType.ThumbTrack:
                        moveScrollBar = false;
                        break;

                    case ScrollEventType.First:
                    case ScrollEventType.Last:
                        return;

                    case ScrollEventType.SmallDecrement:
                    case ScrollEventType.LargeDecrement:
                        num2 = Math.Round((double) ((e.OldValue / num5) - 1.0), MidpointRounding.AwayFromZero);
                        break;

                    case ScrollEventType.SmallIncrement:
                    case ScrollEventType.LargeIncrement:
                        num2 = Math.Round((double) ((e.OldValue / num5) + 1.0), MidpointRounding.AwayFromZero);
                        break;

                    default:
                        num2 = (int) (((double) e.NewValue) / num5);
                        break;
                }
                // The handler is detached while Value is set so the assignment cannot re-enter
                // this method.
                if (moveScrollBar)
                {
                    this.panel1.Scroll -= new ScrollEventHandler(this.OnPanelScroll);
                    this.panel1.VerticalScroll.Value = Convert.ToInt32((double) (num2 * num5));
                    this.panel1.Scroll += new ScrollEventHandler(this.OnPanelScroll);
                }
                // num is the bottom of the six-row window. Pickers and buttons overlapping the
                // window are repainted, stopping after six.
                num = this.panel1.VerticalScroll.Value + Convert.ToInt32((double) (num5 * 6.0));
                int num3 = 0;
                for (int i = 0; i < this.quickColors.Count; i++)
                {
                    QuickColor color = this.quickColors[i];
                    // Disposed entries belong to removed rows and are skipped without counting
                    // toward the six.
                    if (!color.IsDisposed && ((color.Location.Y + color.Height) >= this.panel1.VerticalScroll.Value))
                    {
                        if (color.Location.Y <= num)
                        {
                            this.quickColors[i].Refresh();
                            this.rangeButtons[i].Refresh();
                            num3++;
                        }
                    }
                    if (num3 == 6)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The last row's button appends a row; any other button removes the row it sits in.
        /// </summary>
        private void OnRangeButtonClick(object sender, EventArgs e)
        {
            ColorResetButton button = sender as ColorResetButton;
            if (button.IsLastPanelButton)
            {
                this.AddOrRemoveRange(true, -1);
                // Scrolls to the bottom so the newly appended row is visible.
                this.panel1.VerticalScroll.Value = this.panel1.VerticalScroll.Maximum;
                this.panel1.PerformLayout();
            }
            else
            {
                int row = this.tableLayoutPanel1.GetCellPosition(button).Row;
                this.AddOrRemoveRange(false, row);
                // Only removal marks the dialog dirty; an appended row is empty and would be
                // skipped by UpdateColorRanges anyway.
                this.IsDirty = true;
            }
        }

        internal static void FormatLabel(ref Label label)
        {
            label.AutoSize = true;
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.Margin = new Padding(0, 0, 3, 0);
        }

        /// <summary>
        /// When adding, returns the new start box, end box and color picker in that order for the
        /// caller to fill; when removing, returns null. Layout is suspended on the form, table and
        /// label panel for the whole change.
        /// </summary>
        private Control[] AddOrRemoveRange(bool add = true, int index = -1)
        {
            Control[] controlArray;
            AnchorStyles styles = AnchorStyles.Left | AnchorStyles.Right;
            base.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.rangeLabelPanel.SuspendLayout();
            if (add)
            {
                this.rangeCount++;
                if (this.hasFirstRow)
                {
                    // Demotes the previous last row's button to a remove button before the new row
                    // takes over the append role.
                    ColorResetButton button1 = this.tableLayoutPanel1.GetControlFromPosition(7, this.tableLayoutPanel1.RowCount - 1) as ColorResetButton;
                    if (button1 != null)
                    {
                        button1.IsLastPanelButton = false;
                    }
                    this.tableLayoutPanel1.RowCount++;
                }
                this.hasFirstRow = true;
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 0f));
                int row = this.tableLayoutPanel1.RowCount - 1;
                Label label = new Label {
                    Text = this.startValueText
                };
                FormatLabel(ref label);
                Label label2 = new Label {
                    Text = this.endValueText
                };
                FormatLabel(ref label2);
                Label label3 = new Label {
                    Text = this.colorText
                };
                FormatLabel(ref label3);
                TextBox box = new TextBox {
                    Anchor = styles
                };
                TextBox box2 = new TextBox {
                    Anchor = styles
                };
                QuickColor color = new QuickColor(false, false) {
                    Anchor = styles
                };
                ColorResetButton button = new ColorResetButton() {
                    IsLastPanelButton = true
                };
                button.Click += new EventHandler(this.OnRangeButtonClick);
                this.tableLayoutPanel1.Controls.Add(label, 1, row);
                this.tableLayoutPanel1.Controls.Add(box, 2, row);
                this.tableLayoutPanel1.Controls.Add(label2, 3, row);
                this.tableLayoutPanel1.Controls.Add(box2, 4, row);
                this.tableLayoutPanel1.Controls.Add(label3, 5, row);
                this.tableLayoutPanel1.Controls.Add(color, 6, row);
                this.tableLayoutPanel1.Controls.Add(button, 7, row);
                // Sets the row height only after the controls are placed; the style was added at
                // height 0.
                this.tableLayoutPanel1.RowStyles[this.tableLayoutPanel1.RowCount - 1].Height = this.rowHeight;
                box.TextChanged += new EventHandler(this.OnValueChanged);
                box2.TextChanged += new EventHandler(this.OnValueChanged);
                color.ColorChanged += new EventHandler(this.OnValueChanged);
                controlArray = new Control[] { box, box2, color };
                this.quickColors.Add(color);
                this.rangeButtons.Add(button);
                // Created with AutoSize so its width fits the text when OnRangeLabelAdded sizes
                // the panel. It is then fixed at rowHeight so each label lines up with its row.
                Label label4 = new Label {
                    Text = string.Format(this.rangeFormat, this.rangeCount),
                    Dock = DockStyle.Top,
                    AutoSize = true,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Margin = new Padding(0, 0, 3, 0)
                };
                this.rangeLabelPanel.Controls.Add(label4);
                label4.AutoSize = false;
                label4.Height = this.rowHeight;
                // Moving the label to child index 0 makes it dock after the existing labels, so it
                // appears at the bottom of the stack.
                this.rangeLabelPanel.Controls.SetChildIndex(label4, 0);
            }
            else
            {
                this.rangeCount--;
                // The row is collapsed to zero height rather than deleted, so the cell positions
                // of later rows stay unchanged.
                this.tableLayoutPanel1.RowStyles[index].Height = 0f;
                for (int i = 1; i < 8; i++)
                {
                    Control controlFromPosition = this.tableLayoutPanel1.GetControlFromPosition(i, index);
                    if (controlFromPosition != null)
                    {
                        controlFromPosition.Dispose();
                    }
                }
                // Disposes the bottom label rather than the clicked row's label, so the remaining
                // labels still read Range 1..rangeCount.
                Control control1 = this.rangeLabelPanel.Controls[0];
                control1.Dispose();
                controlArray = null;
            }
            this.tableLayoutPanel1.SetRowSpan(this.rangeLabelPanel, this.tableLayoutPanel1.RowCount);
            // The dialog height is recomputed only while the table is shorter than seven rows. It
            // adds the panel and button margins, the OK button height and one rowHeight per range;
            // for example, three ranges add 3 × 28 = 84 pixels.
            if (this.tableLayoutPanel1.Height < (this.rowHeight * 7))
            {
                base.ClientSize = new Size(base.ClientSize.Width, ((((this.tableLayoutPanel1.Margin.Top + this.tableLayoutPanel1.Margin.Bottom) + this.tableLayoutPanel2.Margin.Top) + this.tableLayoutPanel2.Margin.Bottom) + this.btnOK.Height) + this.btnOK.Margin.Top + this.btnOK.Margin.Bottom + (this.rowHeight * this.rangeCount));
            }
            this.rangeLabelPanel.ResumeLayout();
            this.tableLayoutPanel1.ResumeLayout();
            base.ResumeLayout();
            // Scrolling is needed only past six ranges, because panel1's maximum height is six
            // rows.
            this.panel1.AutoScroll = this.rangeCount > 6;
            return controlArray;
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            this.isClosed = true;
        }

        /// <summary>
        /// Captures the ranges before closing, because OnFormClosed sets isClosed and blocks later
        /// rereads.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            this.UpdateColorRanges();
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the dialog shell without any range rows; the internal constructor adds the rows
        /// and must run after this one.
        /// </summary>
        public GaugeKPISparklineStyleSettingForm()
        {
            this.InitializeComponent();
            this.tableLayoutPanel1.AutoSize = true;
            base.CancelButton = this.btnCancel;
            base.AcceptButton = this.btnOK;
            this.btnOK.Click += new EventHandler(this.OnOKClick);
            base.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.MaximizeBox = this.MinimizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.rowHeight = (int) this.tableLayoutPanel1.RowStyles[0].Height;
            this.panel1.AutoScroll = false;
            this.panel1.Padding = new Padding(0, 0, 0, 0);
            // Caps the scrolling panel at six rows of height; more rows require scrolling.
            this.panel1.MaximumSize = new Size(this.panel1.MaximumSize.Width, this.rowHeight * 6);
            this.rangeLabelPanel = new Panel();
            this.rangeLabelPanel.Dock = DockStyle.Fill;
            this.rangeLabelPanel.Padding = new Padding(0, 0, 0, 0);
            this.rangeLabelPanel.Margin = new Padding(0);
            this.rangeLabelPanel.ControlAdded += new ControlEventHandler(this.OnRangeLabelAdded);
            // Placed at row 0 here; AddOrRemoveRange extends its row span as rows are added.
            this.tableLayoutPanel1.Controls.Add(this.rangeLabelPanel, 0, 0);
        }

        /// <summary>
        /// Widens the label panel to match each added label, so column 0 tracks the most recent
        /// label width.
        /// </summary>
        private void OnRangeLabelAdded(object sender, ControlEventArgs e)
        {
            Label control = e.Control as Label;
            if (control != null)
            {
                this.rangeLabelPanel.Width = control.Width;
            }
        }

        /// <summary>
        /// Re-reads the rows on every access until the form closes.
        /// </summary>
        internal VisualFunctions.GaugeKPISparklineFunction.ColorRange[] GaugeColorRange
        {
            get
            {
                this.UpdateColorRanges();
                return this.colorRangeList.ToArray();
            }
        }

        /// <summary>
        /// Requires the default constructor to have run, since AddOrRemoveRange uses the panels it
        /// creates. The lists are created before the loop because AddOrRemoveRange appends to them.
        /// </summary>
        internal GaugeKPISparklineStyleSettingForm(RalraNo spread, VisualFunctions.GaugeKPISparklineFunction.ColorRange[] colorRanges) : this()
        {
            this.spread = spread;
            FarPoint.MultilingualResourcesManager manager = new FarPoint.MultilingualResourcesManager(typeof(GaugeKPISparklineStyleSettingForm));
            this.btnOK.Text = manager.GetString("txtOK");
            this.btnCancel.Text = manager.GetString("txtCancel");
            this.Text = manager.GetString("txtGaugeKPISparklineStyleSetting");
            this.startValueText = manager.GetString("txtStartV");
            this.endValueText = manager.GetString("txtEndV");
            this.colorText = manager.GetString("txtColor");
            this.rangeFormat = manager.GetString("txtRange{0}");
            this.quickColors = new List<QuickColor>();
            this.rangeButtons = new List<ColorResetButton>();
            foreach (VisualFunctions.GaugeKPISparklineFunction.ColorRange info in colorRanges)
            {
                // A range whose color is the default is shown as white; other colors are converted
                // from the workbook color scheme.
                Control[] controlArray = this.AddOrRemoveRange(true, -1);
                (controlArray[0] as TextBox).Text = info.Start.ToString();
                (controlArray[1] as TextBox).Text = info.End.ToString();
                (controlArray[2] as QuickColor).Color = info.Color.IsDefault() ? GrapeCity.Spreadsheet.Color.FromKnownColor(System.Drawing.KnownColor.White, 0.0) : this.spread.AsWorkbook().WorkbookSet.ColorManager.ToColor(this.spread.AsWorkbook(), info.Color);
            }
            // The scroll handler is attached only after all rows exist, so building rows cannot
            // trigger snapping, and loading ends last.
            this.panel1.Scroll += new ScrollEventHandler(this.OnPanelScroll);
            this.isLoading = false;
        }
    }
}
