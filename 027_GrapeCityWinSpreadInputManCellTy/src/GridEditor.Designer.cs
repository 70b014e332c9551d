using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class GridEditor
    {
        #region イベント

        /// <summary>
        /// 編集中に入力ボックスの値が変わると発生します。
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region プロパティ

        /// <summary>
        /// グリッド線の参照状態を取得または設定します。
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (value)
                    this.Enabled = false;
                else
                    this.Enabled = true;

                _readOnly = value;
            }
        }
        #endregion

        #region Property LineEditor


        /// <summary>
        /// 現在の値を取得または設定します。
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                var g = this.calendarPreview.Lines;
                _value.Top = new Line(g.Top.Style, g.Top.Color);
                _value.Bottom = new Line(g.Bottom.Style, g.Bottom.Color);
                _value.Right = new Line(g.Right.Style, g.Right.Color);
                _value.Left = new Line(g.Left.Style, g.Left.Color);
                _value.Horizontal = new Line(g.Horizontal.Style, g.Horizontal.Color);
                _value.Vertical = new Line(g.Vertical.Style, g.Vertical.Color);
                _value.Separator = new Line(g.Separator.Style, g.Separator.Color);
                _value.VerticalFlag = g.VerticalFlag;
                return _value;
            }
            set
            {
                _value = value as Grid;
                var g = this.calendarPreview.Lines;

                g.Top = new Line(_value.Top.Style, _value.Top.Color);
                g.Bottom = new Line(_value.Bottom.Style, _value.Bottom.Color);
                g.Right = new Line(_value.Right.Style, _value.Right.Color);
                g.Left = new Line(_value.Left.Style, _value.Left.Color);
                g.Horizontal = new Line(_value.Horizontal.Style, _value.Horizontal.Color);
                g.Vertical = new Line(_value.Vertical.Style, _value.Vertical.Color);
                g.Separator = new Line(_value.Separator.Style, _value.Separator.Color);
                g.VerticalFlag = _value.VerticalFlag;
                UpdateEditorState();
            }
        }



        /// <summary>
        /// <see cref="GridEditor" /> を初期化します。 
        /// </summary>
        public GridEditor()
        {
            InitializeComponent();

            //縦揃え
            cmbVerticalFlag.Items.Clear();
            cmbVerticalFlag.Items.AddRange(Enum.GetNames(typeof(VerticalFlags)));

            var strLine = SR.GetString("GridEditor.grpLine");
            if (strLine == null)
            {
                grpLine.ForeColor = Color.Red;
            }
            else
            {
                grpLine.Text = strLine;
            }

            var strLineStyle = SR.GetString("GridEditor.grpLineStyle");
            if (strLineStyle == null)
            {
                grpLineStyle.ForeColor = Color.Red;
            }
            else
            {
                grpLineStyle.Text = strLineStyle;
            }

            var strColor = SR.GetString("GridEditor.lblColor");
            if (strColor == null)
            {
                lblColor.ForeColor = Color.Red;
            }
            else
            {
                lblColor.Text = strColor;
            }

            var strVerticalFlag = SR.GetString("GridEditor.lblVerticalFlag");
            if (strVerticalFlag == null)
            {
                lblVerticalFlag.ForeColor = Color.Red;
            }
            else
            {
                lblVerticalFlag.Text = strVerticalFlag;
            }
        }

        /// <summary>
        /// 値プロパティをシリアライズするかどうかを示す値を返します。
        /// </summary>
        /// <returns>常に <c>false</c>。</returns>
        protected bool ShouldSerializeValue()
        {
            return false;
        }

        #endregion



        #region Private Methods


        /// <summary>
        /// コンポーネント リソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は <see cref="bool.True" />、破棄しない場合は <see cref="bool.False" />。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region コンポーネント デザイナーで生成されたコード

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridEditor));
            this.grpLine = new System.Windows.Forms.GroupBox();
            this.cmbVerticalFlag = new System.Windows.Forms.ComboBox();
            this.lblVerticalFlag = new System.Windows.Forms.Label();
            this.calendarPreview = new GrapeCity.Win.Spread.InputMan.CellType.GcCalendar();
            this.lineButtonSeparator = new LineButton();
            this.lineButtonRight = new LineButton();
            this.lineButtonVertical = new LineButton();
            this.lineButtonLeft = new LineButton();
            this.lineButtonBottom = new LineButton();
            this.lineButtonHorizontal = new LineButton();
            this.lineButtonTop = new LineButton();
            this.grpLineStyle = new System.Windows.Forms.GroupBox();
            this.colorComboBox = new ColorEditor();
            this.lineStyleListBox = new LineStyleListBox();
            this.lblColor = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.calendarPreview)).BeginInit();
            this.grpLineStyle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // grpLine
            // 
            this.grpLine.Controls.Add(this.cmbVerticalFlag);
            this.grpLine.Controls.Add(this.lblVerticalFlag);
            this.grpLine.Controls.Add(this.calendarPreview);
            this.grpLine.Controls.Add(this.lineButtonSeparator);
            this.grpLine.Controls.Add(this.lineButtonRight);
            this.grpLine.Controls.Add(this.lineButtonVertical);
            this.grpLine.Controls.Add(this.lineButtonLeft);
            this.grpLine.Controls.Add(this.lineButtonBottom);
            this.grpLine.Controls.Add(this.lineButtonHorizontal);
            this.grpLine.Controls.Add(this.lineButtonTop);
            this.grpLine.Location = new System.Drawing.Point(1, 3);
            this.grpLine.Name = "grpLine";
            this.grpLine.Size = new System.Drawing.Size(265, 282);
            this.grpLine.TabIndex = 0;
            this.grpLine.TabStop = false;
            this.grpLine.Text = "Line";
            // 
            // cmbVerticalFlag
            // 
            this.cmbVerticalFlag.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbVerticalFlag.FormattingEnabled = true;
            this.cmbVerticalFlag.Location = new System.Drawing.Point(41, 252);
            this.cmbVerticalFlag.Name = "cmbVerticalFlag";
            this.cmbVerticalFlag.Size = new System.Drawing.Size(180, 21);
            this.cmbVerticalFlag.TabIndex = 9;
            this.cmbVerticalFlag.SelectedIndexChanged += new System.EventHandler(this.cmbVerticalFlag_SelectedIndexChanged);
            // 
            // lblVerticalFlag
            // 
            this.lblVerticalFlag.AutoSize = true;
            this.lblVerticalFlag.Location = new System.Drawing.Point(38, 236);
            this.lblVerticalFlag.Name = "lblVerticalFlag";
            this.lblVerticalFlag.Size = new System.Drawing.Size(65, 13);
            this.lblVerticalFlag.TabIndex = 8;
            this.lblVerticalFlag.Text = "VerticalFlag:";
            // 
            // calendarPreview
            // 
            this.calendarPreview.ActiveHolidayStyles = new string[0];
            this.calendarPreview.BackColor = System.Drawing.SystemColors.Window;
            this.calendarPreview.CalendarDimensions = new System.Drawing.Size(1, 1);
            this.calendarPreview.CalendarMargins = new System.Windows.Forms.Padding(0);
            this.calendarPreview.ForeColor = System.Drawing.SystemColors.ControlText;
            this.calendarPreview.InnerMargins = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.calendarPreview.InnerSpace = new System.Drawing.Size(0, 0);
            this.calendarPreview.Location = new System.Drawing.Point(41, 19);
            this.calendarPreview.MaxDate = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.calendarPreview.MinDate = new System.DateTime(0L);
            this.calendarPreview.Name = "calendarPreview";
            this.calendarPreview.SingleBorderColor = System.Drawing.SystemColors.WindowFrame;
            this.calendarPreview.Size = new System.Drawing.Size(180, 180);
            this.calendarPreview.TabIndex = 7;
            this.calendarPreview.TabStop = false;
            this.calendarPreview.TodayMarkColor = System.Drawing.Color.Brown;
            // 
            // lineButtonSeparator
            // 
            this.lineButtonSeparator.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonSeparator.LineStyle = LineStyles.Center;
            this.lineButtonSeparator.Location = new System.Drawing.Point(227, 55);
            this.lineButtonSeparator.Name = "lineButtonSeparator";
            this.lineButtonSeparator.Size = new System.Drawing.Size(25, 25);
            this.lineButtonSeparator.TabIndex = 6;
            this.lineButtonSeparator.CheckedChanged += new System.EventHandler(this.lineButtonSeparator_CheckedChanged);
            // 
            // lineButtonRight
            // 
            this.lineButtonRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonRight.LineStyle = LineStyles.Right;
            this.lineButtonRight.Location = new System.Drawing.Point(193, 205);
            this.lineButtonRight.Name = "lineButtonRight";
            this.lineButtonRight.Size = new System.Drawing.Size(25, 25);
            this.lineButtonRight.TabIndex = 5;
            this.lineButtonRight.CheckedChanged += new System.EventHandler(this.lineButtonRight_CheckedChanged);
            // 
            // lineButtonVertical
            // 
            this.lineButtonVertical.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonVertical.LineStyle = LineStyles.Middle;
            this.lineButtonVertical.Location = new System.Drawing.Point(119, 205);
            this.lineButtonVertical.Name = "lineButtonVertical";
            this.lineButtonVertical.Size = new System.Drawing.Size(25, 25);
            this.lineButtonVertical.TabIndex = 4;
            this.lineButtonVertical.CheckedChanged += new System.EventHandler(this.lineButtonVertical_CheckedChanged);
            // 
            // lineButtonLeft
            // 
            this.lineButtonLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonLeft.LineStyle = LineStyles.Left;
            this.lineButtonLeft.Location = new System.Drawing.Point(44, 205);
            this.lineButtonLeft.Name = "lineButtonLeft";
            this.lineButtonLeft.Size = new System.Drawing.Size(25, 25);
            this.lineButtonLeft.TabIndex = 3;
            this.lineButtonLeft.CheckedChanged += new System.EventHandler(this.lineButtonLeft_CheckedChanged);
            // 
            // lineButtonBottom
            // 
            this.lineButtonBottom.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonBottom.LineStyle = LineStyles.Bottom;
            this.lineButtonBottom.Location = new System.Drawing.Point(10, 175);
            this.lineButtonBottom.Name = "lineButtonBottom";
            this.lineButtonBottom.Size = new System.Drawing.Size(25, 25);
            this.lineButtonBottom.TabIndex = 2;
            this.lineButtonBottom.CheckedChanged += new System.EventHandler(this.lineButtonBottom_CheckedChanged);
            // 
            // lineButtonHorizontal
            // 
            this.lineButtonHorizontal.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonHorizontal.LineStyle = LineStyles.Center;
            this.lineButtonHorizontal.Location = new System.Drawing.Point(10, 104);
            this.lineButtonHorizontal.Name = "lineButtonHorizontal";
            this.lineButtonHorizontal.Size = new System.Drawing.Size(25, 25);
            this.lineButtonHorizontal.TabIndex = 1;
            this.lineButtonHorizontal.CheckedChanged += new System.EventHandler(this.lineButtonHorizontal_CheckedChanged);
            // 
            // lineButtonTop
            // 
            this.lineButtonTop.Appearance = System.Windows.Forms.Appearance.Button;
            this.lineButtonTop.LineStyle = LineStyles.Top;
            this.lineButtonTop.Location = new System.Drawing.Point(10, 38);
            this.lineButtonTop.Name = "lineButtonTop";
            this.lineButtonTop.Size = new System.Drawing.Size(25, 25);
            this.lineButtonTop.TabIndex = 0;
            this.lineButtonTop.CheckedChanged += new System.EventHandler(this.lineButtonTop_CheckedChanged);
            // 
            // grpLineStyle
            // 
            this.grpLineStyle.Controls.Add(this.colorComboBox);
            this.grpLineStyle.Controls.Add(this.lineStyleListBox);
            this.grpLineStyle.Controls.Add(this.lblColor);
            this.grpLineStyle.Location = new System.Drawing.Point(273, 3);
            this.grpLineStyle.Name = "grpLineStyle";
            this.grpLineStyle.Size = new System.Drawing.Size(196, 281);
            this.grpLineStyle.TabIndex = 1;
            this.grpLineStyle.TabStop = false;
            this.grpLineStyle.Text = "Line Style";
            // 
            // colorComboBox
            // 
            this.colorComboBox.Location = new System.Drawing.Point(13, 252);
            this.colorComboBox.Name = "colorComboBox";
            this.colorComboBox.Size = new System.Drawing.Size(165, 20);
            this.colorComboBox.TabIndex = 2;
            this.colorComboBox.Value = System.Drawing.Color.FromArgb(0, 0, 0, 1);
            this.colorComboBox.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorComboBox_ErrorRaised);
            this.colorComboBox.ValueChanged += new System.EventHandler(this.colorComboBox_ValueChanged);
            this.colorComboBox.ErrorDisappered += new System.EventHandler(this.colorComboBox_ErrorDisappered);
            this.colorComboBox.Leave += new System.EventHandler(this.colorComboBox_Leave);
            // 
            // lineStyleListBox
            // 
            this.lineStyleListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lineStyleListBox.FormattingEnabled = true;
            this.lineStyleListBox.LineColor = System.Drawing.SystemColors.GrayText;
            this.lineStyleListBox.Location = new System.Drawing.Point(13, 19);
            this.lineStyleListBox.Name = "lineStyleListBox";
            this.lineStyleListBox.Size = new System.Drawing.Size(165, 212);
            this.lineStyleListBox.TabIndex = 0;
            this.lineStyleListBox.SelectedIndexChanged += new System.EventHandler(this.lineStyleListBox_SelectedIndexChanged);
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(10, 236);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(34, 13);
            this.lblColor.TabIndex = 1;
            this.lblColor.Text = "Color:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // GridEditor
            // 
            this.Controls.Add(this.grpLine);
            this.Controls.Add(this.grpLineStyle);
            this.Name = "GridEditor";
            this.Size = new System.Drawing.Size(469, 285);
            this.grpLine.ResumeLayout(false);
            this.grpLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.calendarPreview)).EndInit();
            this.grpLineStyle.ResumeLayout(false);
            this.grpLineStyle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Private Field
        private System.Windows.Forms.GroupBox grpLine;
        private System.Windows.Forms.GroupBox grpLineStyle;
        private System.Windows.Forms.Label lblColor;
        private LineButton lineButtonSeparator;
        private LineButton lineButtonRight;
        private LineButton lineButtonVertical;
        private LineButton lineButtonLeft;
        private LineButton lineButtonBottom;
        private LineButton lineButtonHorizontal;
        private LineButton lineButtonTop;
        private ColorEditor colorComboBox;
        private LineStyleListBox lineStyleListBox;
        private System.Windows.Forms.ComboBox cmbVerticalFlag;
        private System.Windows.Forms.Label lblVerticalFlag;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private GrapeCity.Win.Spread.InputMan.CellType.GcCalendar calendarPreview;
        private System.ComponentModel.IContainer components;
        private bool _readOnly;

        private Color _lineColor = SystemColors.GrayText;
        private LineStyle _lineStyle = LineStyle.Single;
        private bool _isChangedByUser = true;

        private Grid _value = new Grid();
        private Grid _storedGrid = new Grid();

        #endregion
    }
}
