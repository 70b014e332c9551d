/*
 * A dialog for editing sparkline styles: eight color pickers and a line-weight box, seeded from a
 * SparklineSetting. The constructor loads captions, sets up the pickers against the workbook,
 * fills them from the setting and only then wires change events. Each user change sets the bit in
 * ModifyFlags whose position is the changed control's Tag (0 to 8). GetParam later tests that bit
 * and returns the control's value, or null for anything untouched. A static location shared by all
 * instances makes a reopened dialog appear where the previous one closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.DataVisualization.Dialogs
{
    internal class StyleSettingForm : Form
    {
        /// <summary>
        /// Shared by every instance. Point.Empty means no dialog has closed yet, so a dialog that
        /// really closed at (0,0) is centered again next time.
        /// </summary>
        private static Point _lastLocation = Point.Empty;
        private GrapeCity.Spreadsheet.Workbook _workbook;

        protected override void OnLoad(EventArgs e)
        {
            // StartPosition must be set before base.OnLoad so the saved Location is honored
            // instead of centering.
            if (_lastLocation == Point.Empty)
                StartPosition = FormStartPosition.CenterParent;
            else
            {
                StartPosition = FormStartPosition.Manual;
                Location = _lastLocation;
            }
            base.OnLoad(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saved on every close, whether the result is OK or Cancel.
            _lastLocation = Location;
            base.OnClosed(e);
        }

        /// <summary>
        /// Bitmask of edited controls. Bit n is set when the control whose Tag is n changes. For
        /// example, picking an Axis color (Tag 2) does flags |= 1 &lt;&lt; 2, which is 4.
        /// </summary>
        private int _modifyFlags;

        internal int ModifyFlags { get { return _modifyFlags; } set { _modifyFlags = value; } }
        /// <summary>
        /// Starts as the setting's weight and is replaced only by a valid positive entry accepted
        /// in btnOK_Click.
        /// </summary>
        double _lineWeight;
        internal object GetParam(CompatibleSparklineSettingForm.ParamKey styleSetting)
        {
            // Uses the same 1 << n shift as the event handlers, so each ParamKey's integer value
            // must equal the Tag of its control. When the bit is clear, the result is null.
            if ((ModifyFlags & (0x01 << (int)styleSetting)) != 0)
            {
                switch (styleSetting)
                {
                    case CompatibleSparklineSettingForm.ParamKey.NegativeColor:
                        return this.qcNegative.Color;
                    case CompatibleSparklineSettingForm.ParamKey.MarkersColor:
                        return this.qcMarkers.Color;
                    case CompatibleSparklineSettingForm.ParamKey.AxisColor:
                        return this.qcAxis.Color;
                    case CompatibleSparklineSettingForm.ParamKey.SeriesColor:
                        return this.qcSeries.Color;
                    case CompatibleSparklineSettingForm.ParamKey.HighColor:
                        return this.qcHigh.Color;
                    case CompatibleSparklineSettingForm.ParamKey.LowColor:
                        return this.qcLow.Color;
                    case CompatibleSparklineSettingForm.ParamKey.FirstColor:
                        return this.qcFirst.Color;
                    case CompatibleSparklineSettingForm.ParamKey.LastColor:
                        return this.qcLast.Color;
                    case CompatibleSparklineSettingForm.ParamKey.LineWeight:
                        // Returns the stored double, not the text box contents. If an invalid
                        // entry set bit 8, the caller gets the unchanged weight.
                        return _lineWeight;
                }
            }
            return null;
        }
        /// <summary>
        /// InitializeComponent must run first because every later step touches its controls.
        /// LoadData runs before AddRemoveEvent so that seeding txtLineWeight.Text does not raise
        /// TextChanged and set bit 8.
        /// </summary>
        public StyleSettingForm(GrapeCity.Spreadsheet.Workbook workbook, SparklineSetting sparklineSetting, System.Resources.ResourceManager parentResource = null)
        {
            _workbook = (GrapeCity.Spreadsheet.Workbook)workbook;
            _lineWeight = sparklineSetting.LineWeight;
            InitializeComponent();
            LoadResource(parentResource);
            // 初始化控件
            InitControl();
            // 加载数据
            LoadData(sparklineSetting);
            // 添加事件
            AddRemoveEvent();
        }

        private void LoadResource(System.Resources.ResourceManager parentResource)
        {
            // Captions come from a resource manager keyed to this form's type.
            var sm = new FarPoint.MultilingualResourcesManager(typeof(StyleSettingForm));
            this.Text = sm.GetString("txtStyle Setting");
            lblNegative.Text = sm.GetString("txtNegative");
            lblMarkers.Text = sm.GetString("txtMarkers");
            lblAxis.Text = sm.GetString("txtAxis");
            lblSeries.Text = sm.GetString("txtSeries");
            lblHighMarker.Text = sm.GetString("txtHigh Marker");
            lblLowMarker.Text = sm.GetString("txtLow Marker");
            lblFirstMarker.Text = sm.GetString("txtFirst Marker");
            lblLastMarker.Text = sm.GetString("txtLast Marker");
            lblLineWeight.Text = sm.GetString("txtLine Weight");
            // A parent resource manager, when given, supplies only the OK and Cancel captions, so
            // they match the calling dialog.
            if (parentResource != null)
            {
                btnOK.Text = parentResource.GetString("txtOK");
                btnCancel.Text = parentResource.GetString("txtCancel");
                return;
            }
            btnOK.Text = sm.GetString("txtOK");
            btnCancel.Text = sm.GetString("txtCancel");
        }

        private void InitControl()
        {
            // Each picker is prepared through a helper on another settings form, using this
            // workbook.
            ScatterSparklineSettingForm.InitializeColorPicker(qcNegative, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcMarkers, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcAxis, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcSeries, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcHigh, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcLow, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcFirst, _workbook);
            ScatterSparklineSettingForm.InitializeColorPicker(qcLast, _workbook);
        }

        /// <summary>
        /// All eight pickers share one handler, which tells them apart only by Tag.
        /// </summary>
        private void AddRemoveEvent()
        {
            qcNegative.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcMarkers.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcAxis.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcSeries.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcHigh.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcLow.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcFirst.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            qcLast.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(ColorPicker_ColorSelected);
            this.txtLineWeight.TextChanged += new System.EventHandler(SettingChanged);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // When NeedProcessKey approves the key for the active control, a letter key opens the
            // matching picker's drop-down and the key is consumed. Any other key falls through to
            // base handling.
            if (InputFormulaForm.NeedProcessKey(keyData, this.ActiveControl))
            {
                FarPoint.Win.Spread.Controls.ColorPicker cp = null;
                // Masking with KeyCode drops modifier bits, so Alt+N and N both map to N. T
                // selects Last because L is already taken by Low.
                switch (keyData & Keys.KeyCode)
                {
                    case Keys.N:
                        cp = this.qcNegative;
                        break;
                    case Keys.M:
                        cp = this.qcMarkers;
                        break;
                    case Keys.A:
                        cp = this.qcAxis;
                        break;
                    case Keys.S:
                        cp = this.qcSeries;
                        break;
                    case Keys.H:
                        cp = this.qcHigh;
                        break;
                    case Keys.L:
                        cp = this.qcLow;
                        break;
                    case Keys.F:
                        cp = this.qcFirst;
                        break;
                    case Keys.T:
                        cp = this.qcLast;
                        break;
                }
                if (cp != null)
                {
                    cp.ShowDropDown();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// For each color, a defined color from the setting is kept; otherwise a fixed ARGB default
        /// is used. Axis and Series have their own defaults, and the other six share one value.
        /// </summary>
        private void LoadData(SparklineSetting sparklineSetting)
        {
            //Negative
            if (!sparklineSetting.NegativeColor.IsNoDefinedColor())
            {
                this.qcNegative.Color = sparklineSetting.NegativeColor;
            }
            else
            {
                this.qcNegative.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //Markers
            if (!sparklineSetting.MarkersColor.IsNoDefinedColor())
            {
                this.qcMarkers.Color = sparklineSetting.MarkersColor;
            }
            else
            {
                this.qcMarkers.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //Axis
            if (!sparklineSetting.AxisColor.IsNoDefinedColor())
            {
                this.qcAxis.Color = sparklineSetting.AxisColor;
            }
            else
            {
                this.qcAxis.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF000000));
            }
            //Series
            if (!sparklineSetting.SeriesColor.IsNoDefinedColor())
            {
                this.qcSeries.Color = sparklineSetting.SeriesColor;
            }
            else
            {
                this.qcSeries.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF376092));
            }
            //High
            if (!sparklineSetting.HighColor.IsNoDefinedColor())
            {
                this.qcHigh.Color = sparklineSetting.HighColor;
            }
            else
            {
                this.qcHigh.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //Low
            if (!sparklineSetting.LowColor.IsNoDefinedColor())
            {
                this.qcLow.Color = sparklineSetting.LowColor;
            }
            else
            {
                this.qcLow.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //First
            if (!sparklineSetting.FirstColor.IsNoDefinedColor())
            {
                this.qcFirst.Color = sparklineSetting.FirstColor;
            }
            else
            {
                this.qcFirst.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //Last
            if (!sparklineSetting.LastColor.IsNoDefinedColor())
            {
                this.qcLast.Color = sparklineSetting.LastColor;
            }
            else
            {
                this.qcLast.Color = GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFFD00000));
            }
            //LineWeight
            this.txtLineWeight.Text = _lineWeight.ToString();
        }

        private void ColorPicker_ColorSelected(object sender, FarPoint.Win.Spread.QueryValueEventArgs arg)
        {
            // Tag holds a boxed int set in InitializeComponent, and the unboxing cast needs
            // exactly that. A non-int Tag or a null sender would throw here.
            int flag = (int)(sender as Control).Tag;
            _modifyFlags |= (0x01 << flag);
        }

        private void SettingChanged(object sender, EventArgs e)
        {
            // Only txtLineWeight (Tag 8) is wired to this handler, so any text change sets 1 << 8,
            // which is 256, even when the new text is invalid.
            int flag = (int)(sender as Control).Tag;
            _modifyFlags |= (0x01 << flag);
        }

        /// <summary>
        /// Closing leaves ModifyFlags as it was. Only DialogResult tells the caller that the edits
        /// were cancelled.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double temp;
            // Parsing uses the current culture. Text that is empty, unparseable, zero or negative
            // is rejected.
            if (double.TryParse(this.txtLineWeight.Text, out temp) && temp > 0)
            {
                // Kept to two decimals, so an entry of 1.256 is stored as 1.26.
                _lineWeight = Math.Round(temp, 2);
            }
            else
            {
                // A rejected entry is replaced by the previous weight. This assignment raises
                // TextChanged, which sets bit 8 again.
                this.txtLineWeight.Text = _lineWeight.ToString();
            }
            // Only this path returns OK. Cancel, Escape and the close box leave the result as
            // Cancel or None.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        protected override void OnShown(EventArgs e)
        {
            // Focus starts on the first picker, so the keyboard shortcuts work at once.
            this.qcNegative.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column, nine-row table of labels and inputs with OK and Cancel beneath
        /// it. The Tag values 0 to 8 assigned here are the bit positions that ModifyFlags and
        /// GetParam rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.qcNegative = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.lblNegative = new System.Windows.Forms.Label();
            this.qcMarkers = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcAxis = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcSeries = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcHigh = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcLow = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcFirst = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.qcLast = new FarPoint.Win.Spread.Controls.ColorPicker();
            this.txtLineWeight = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblMarkers = new System.Windows.Forms.Label();
            this.lblAxis = new System.Windows.Forms.Label();
            this.lblSeries = new System.Windows.Forms.Label();
            this.lblHighMarker = new System.Windows.Forms.Label();
            this.lblLowMarker = new System.Windows.Forms.Label();
            this.lblFirstMarker = new System.Windows.Forms.Label();
            this.lblLastMarker = new System.Windows.Forms.Label();
            this.lblLineWeight = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // qcNegative
            // 
            this.qcNegative.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcNegative.BackColor = System.Drawing.Color.White;
            this.qcNegative.Location = new System.Drawing.Point(74, 3);
            this.qcNegative.Name = "qcNegative";
            this.qcNegative.Size = new System.Drawing.Size(160, 21);
            this.qcNegative.TabIndex = 2;
            this.qcNegative.Tag = 0;
            // 
            // lblNegative
            // 
            this.lblNegative.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblNegative.AutoSize = true;
            this.lblNegative.Location = new System.Drawing.Point(3, 6);
            this.lblNegative.Name = "lblNegative";
            this.lblNegative.Size = new System.Drawing.Size(50, 13);
            this.lblNegative.TabIndex = 1;
            this.lblNegative.Text = "Negative";
            this.lblNegative.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // qcMarkers
            // 
            this.qcMarkers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcMarkers.BackColor = System.Drawing.Color.White;
            this.qcMarkers.Location = new System.Drawing.Point(74, 29);
            this.qcMarkers.Name = "qcMarkers";
            this.qcMarkers.Size = new System.Drawing.Size(160, 21);
            this.qcMarkers.TabIndex = 4;
            this.qcMarkers.Tag = 1;
            // 
            // qcAxis
            // 
            this.qcAxis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcAxis.BackColor = System.Drawing.Color.White;
            this.qcAxis.Location = new System.Drawing.Point(74, 55);
            this.qcAxis.Name = "qcAxis";
            this.qcAxis.Size = new System.Drawing.Size(160, 21);
            this.qcAxis.TabIndex = 6;
            this.qcAxis.Tag = 2;
            // 
            // qcSeries
            // 
            this.qcSeries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcSeries.BackColor = System.Drawing.Color.White;
            this.qcSeries.Location = new System.Drawing.Point(74, 81);
            this.qcSeries.Name = "qcSeries";
            this.qcSeries.Size = new System.Drawing.Size(160, 21);
            this.qcSeries.TabIndex = 8;
            this.qcSeries.Tag = 3;
            // 
            // qcHigh
            // 
            this.qcHigh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcHigh.BackColor = System.Drawing.Color.White;
            this.qcHigh.Location = new System.Drawing.Point(74, 107);
            this.qcHigh.Name = "qcHigh";
            this.qcHigh.Size = new System.Drawing.Size(160, 21);
            this.qcHigh.TabIndex = 10;
            this.qcHigh.Tag = 4;
            // 
            // qcLow
            // 
            this.qcLow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcLow.BackColor = System.Drawing.Color.White;
            this.qcLow.Location = new System.Drawing.Point(74, 133);
            this.qcLow.Name = "qcLow";
            this.qcLow.Size = new System.Drawing.Size(160, 21);
            this.qcLow.TabIndex = 12;
            this.qcLow.Tag = 5;
            // 
            // qcFirst
            // 
            this.qcFirst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcFirst.BackColor = System.Drawing.Color.White;
            this.qcFirst.Location = new System.Drawing.Point(74, 159);
            this.qcFirst.Name = "qcFirst";
            this.qcFirst.Size = new System.Drawing.Size(160, 21);
            this.qcFirst.TabIndex = 14;
            this.qcFirst.Tag = 6;
            // 
            // qcLast
            // 
            this.qcLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.qcLast.BackColor = System.Drawing.Color.White;
            this.qcLast.Location = new System.Drawing.Point(74, 185);
            this.qcLast.Name = "qcLast";
            this.qcLast.Size = new System.Drawing.Size(160, 21);
            this.qcLast.TabIndex = 16;
            this.qcLast.Tag = 7;
            // 
            // txtLineWeight
            // 
            this.txtLineWeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLineWeight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.txtLineWeight.Location = new System.Drawing.Point(74, 212);
            this.txtLineWeight.Name = "txtLineWeight";
            this.txtLineWeight.Size = new System.Drawing.Size(160, 20);
            this.txtLineWeight.TabIndex = 18;
            this.txtLineWeight.Tag = 8;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(69, 249);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 19;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(150, 249);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 20;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblMarkers
            // 
            this.lblMarkers.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMarkers.AutoSize = true;
            this.lblMarkers.Location = new System.Drawing.Point(3, 32);
            this.lblMarkers.Name = "lblMarkers";
            this.lblMarkers.Size = new System.Drawing.Size(45, 13);
            this.lblMarkers.TabIndex = 3;
            this.lblMarkers.Text = "Markers";
            this.lblMarkers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAxis
            // 
            this.lblAxis.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblAxis.AutoSize = true;
            this.lblAxis.Location = new System.Drawing.Point(3, 58);
            this.lblAxis.Name = "lblAxis";
            this.lblAxis.Size = new System.Drawing.Size(26, 13);
            this.lblAxis.TabIndex = 5;
            this.lblAxis.Text = "Axis";
            this.lblAxis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSeries
            // 
            this.lblSeries.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSeries.AutoSize = true;
            this.lblSeries.Location = new System.Drawing.Point(3, 84);
            this.lblSeries.Name = "lblSeries";
            this.lblSeries.Size = new System.Drawing.Size(36, 13);
            this.lblSeries.TabIndex = 7;
            this.lblSeries.Text = "Series";
            this.lblSeries.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHighMarker
            // 
            this.lblHighMarker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblHighMarker.AutoSize = true;
            this.lblHighMarker.Location = new System.Drawing.Point(3, 110);
            this.lblHighMarker.Name = "lblHighMarker";
            this.lblHighMarker.Size = new System.Drawing.Size(65, 13);
            this.lblHighMarker.TabIndex = 9;
            this.lblHighMarker.Text = "High Marker";
            this.lblHighMarker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLowMarker
            // 
            this.lblLowMarker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLowMarker.AutoSize = true;
            this.lblLowMarker.Location = new System.Drawing.Point(3, 136);
            this.lblLowMarker.Name = "lblLowMarker";
            this.lblLowMarker.Size = new System.Drawing.Size(63, 13);
            this.lblLowMarker.TabIndex = 11;
            this.lblLowMarker.Text = "Low Marker";
            this.lblLowMarker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblFirstMarker
            // 
            this.lblFirstMarker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblFirstMarker.AutoSize = true;
            this.lblFirstMarker.Location = new System.Drawing.Point(3, 162);
            this.lblFirstMarker.Name = "lblFirstMarker";
            this.lblFirstMarker.Size = new System.Drawing.Size(59, 13);
            this.lblFirstMarker.TabIndex = 13;
            this.lblFirstMarker.Text = "First Maker";
            this.lblFirstMarker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLastMarker
            // 
            this.lblLastMarker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLastMarker.AutoSize = true;
            this.lblLastMarker.Location = new System.Drawing.Point(3, 188);
            this.lblLastMarker.Name = "lblLastMarker";
            this.lblLastMarker.Size = new System.Drawing.Size(63, 13);
            this.lblLastMarker.TabIndex = 15;
            this.lblLastMarker.Text = "Last Marker";
            this.lblLastMarker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLineWeight
            // 
            this.lblLineWeight.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLineWeight.AutoSize = true;
            this.lblLineWeight.Location = new System.Drawing.Point(3, 216);
            this.lblLineWeight.Name = "lblLineWeight";
            this.lblLineWeight.Size = new System.Drawing.Size(64, 13);
            this.lblLineWeight.TabIndex = 17;
            this.lblLineWeight.Text = "Line Weight";
            this.lblLineWeight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblNegative, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.qcNegative, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.qcMarkers, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblLineWeight, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.txtLineWeight, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.lblLastMarker, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.qcAxis, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblFirstMarker, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.qcSeries, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblLowMarker, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.qcHigh, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.lblHighMarker, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.qcLow, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.lblSeries, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.qcFirst, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.lblAxis, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.qcLast, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.lblMarkers, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 9;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(237, 237);
            this.tableLayoutPanel1.TabIndex = 21;
            // 
            // StyleSettingForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(237, 284);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StyleSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "StyleSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FarPoint.Win.Spread.Controls.ColorPicker qcNegative;
        private System.Windows.Forms.Label lblNegative;
        private FarPoint.Win.Spread.Controls.ColorPicker qcMarkers;
        private FarPoint.Win.Spread.Controls.ColorPicker qcAxis;
        private FarPoint.Win.Spread.Controls.ColorPicker qcSeries;
        private FarPoint.Win.Spread.Controls.ColorPicker qcHigh;
        private FarPoint.Win.Spread.Controls.ColorPicker qcLow;
        private FarPoint.Win.Spread.Controls.ColorPicker qcFirst;
        private FarPoint.Win.Spread.Controls.ColorPicker qcLast;
        private System.Windows.Forms.TextBox txtLineWeight;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblMarkers;
        private System.Windows.Forms.Label lblAxis;
        private System.Windows.Forms.Label lblSeries;
        private System.Windows.Forms.Label lblHighMarker;
        private System.Windows.Forms.Label lblLowMarker;
        private System.Windows.Forms.Label lblFirstMarker;
        private System.Windows.Forms.Label lblLastMarker;
        private System.Windows.Forms.Label lblLineWeight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
