using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class NormalSpinEditor
    {
        /// <summary>
        /// 必須のデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// 必要なデザイナ サポート - コードを変更しないでください
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpSpin = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblIncrement = new System.Windows.Forms.Label();
            this.ckbSpinOnKeys = new System.Windows.Forms.CheckBox();
            this.ckbWrap = new System.Windows.Forms.CheckBox();
            this.numIncrement = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor();
            this.spinButton1 = new GrapeCity.Win.Spread.InputMan.CellType.SpinButton();
            this.ckbAllowSpin = new System.Windows.Forms.CheckBox();
            this.ckbSpinOnWheel = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpSpin.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpSpin
            // 
            this.grpSpin.Controls.Add(this.tableLayoutPanel1);
            this.grpSpin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpSpin.Location = new System.Drawing.Point(0, 0);
            this.grpSpin.Name = "grpSpin";
            this.grpSpin.Padding = new System.Windows.Forms.Padding(10, 10, 4, 10);
            this.grpSpin.Size = new System.Drawing.Size(179, 211);
            this.grpSpin.TabIndex = 0;
            this.grpSpin.TabStop = false;
            this.grpSpin.Text = "Spin";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblIncrement, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ckbSpinOnKeys, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ckbWrap, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.numIncrement, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ckbAllowSpin, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.ckbSpinOnWheel, 0, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 23);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(165, 151);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // lblIncrement
            // 
            this.lblIncrement.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblIncrement.AutoSize = true;
            this.lblIncrement.Location = new System.Drawing.Point(0, 0);
            this.lblIncrement.Margin = new System.Windows.Forms.Padding(0);
            this.lblIncrement.Name = "lblIncrement";
            this.lblIncrement.Size = new System.Drawing.Size(165, 13);
            this.lblIncrement.TabIndex = 0;
            this.lblIncrement.Text = "Increment:";
            // 
            // ckbSpinOnKeys
            // 
            this.ckbSpinOnKeys.AutoSize = true;
            this.ckbSpinOnKeys.Location = new System.Drawing.Point(3, 96);
            this.ckbSpinOnKeys.Name = "ckbSpinOnKeys";
            this.ckbSpinOnKeys.Size = new System.Drawing.Size(84, 17);
            this.ckbSpinOnKeys.TabIndex = 3;
            this.ckbSpinOnKeys.Text = "SpinOnKeys";
            this.ckbSpinOnKeys.UseVisualStyleBackColor = true;
            this.ckbSpinOnKeys.CheckedChanged += new System.EventHandler(this.ckbSpinOnKeys_CheckedChanged);
            // 
            // ckbWrap
            // 
            this.ckbWrap.AutoSize = true;
            this.ckbWrap.Location = new System.Drawing.Point(3, 71);
            this.ckbWrap.Name = "ckbWrap";
            this.ckbWrap.Size = new System.Drawing.Size(52, 17);
            this.ckbWrap.TabIndex = 2;
            this.ckbWrap.Text = "Wrap";
            this.ckbWrap.UseVisualStyleBackColor = true;
            this.ckbWrap.CheckedChanged += new System.EventHandler(this.ckbWrap_CheckedChanged);
            // 
            // numIncrement
            // 
            this.numIncrement.Dock = System.Windows.Forms.DockStyle.Top;
            this.numIncrement.DropDown.AllowDrop = false;
            this.numIncrement.Fields.DecimalPart.MaxDigits = 0;
            this.numIncrement.Fields.IntegerPart.MaxDigits = 5;
            this.numIncrement.Fields.IntegerPart.MinDigits = 1;
            this.numIncrement.Location = new System.Drawing.Point(3, 18);
            this.numIncrement.Margin = new System.Windows.Forms.Padding(3, 3, 16, 3);
            this.numIncrement.Name = "numIncrement";
            this.numIncrement.PopUpCalculator.AllowPopUp = false;
            this.numIncrement.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numIncrement.Size = new System.Drawing.Size(146, 20);
            this.numIncrement.TabIndex = 0;
            this.numIncrement.ValueChanged += new System.EventHandler(this.numIncrement_ValueChanged);
            this.numIncrement.Leave += new System.EventHandler(this.numIncrement_Leave);
            // 
            // spinButton1
            // 
            this.spinButton1.Name = "spinButton1";
            // 
            // ckbAllowSpin
            // 
            this.ckbAllowSpin.AutoSize = true;
            this.ckbAllowSpin.Location = new System.Drawing.Point(3, 46);
            this.ckbAllowSpin.Name = "ckbAllowSpin";
            this.ckbAllowSpin.Size = new System.Drawing.Size(72, 17);
            this.ckbAllowSpin.TabIndex = 1;
            this.ckbAllowSpin.Text = "AllowSpin";
            this.ckbAllowSpin.UseVisualStyleBackColor = true;
            this.ckbAllowSpin.CheckedChanged += new System.EventHandler(this.ckbAllowSpin_CheckedChanged);
            // 
            // ckbSpinOnWheel
            // 
            this.ckbSpinOnWheel.AutoSize = true;
            this.ckbSpinOnWheel.Location = new System.Drawing.Point(3, 121);
            this.ckbSpinOnWheel.Name = "ckbSpinOnWheel";
            this.ckbSpinOnWheel.Size = new System.Drawing.Size(92, 17);
            this.ckbSpinOnWheel.TabIndex = 3;
            this.ckbSpinOnWheel.Text = "SpinOnWheel";
            this.ckbSpinOnWheel.UseVisualStyleBackColor = true;
            this.ckbSpinOnWheel.CheckedChanged += new System.EventHandler(this.ckbSpinOnWheel_CheckedChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // NormalSpinEditor
            // 
            this.Controls.Add(this.grpSpin);
            this.Name = "NormalSpinEditor";
            this.Size = new System.Drawing.Size(179, 211);
            this.grpSpin.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numIncrement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpSpin;
        private System.Windows.Forms.CheckBox ckbAllowSpin;
        private Label lblIncrement;
        private CheckBox ckbWrap;
        private CheckBox ckbSpinOnWheel;
        private CheckBox ckbSpinOnKeys;
        private NumberEditor numIncrement;
        private SpinButton spinButton1;
        private Spin _spin;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private TableLayoutPanel tableLayoutPanel1;
    }
}
