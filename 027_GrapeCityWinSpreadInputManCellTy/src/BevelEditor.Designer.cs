namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class BevelEditor
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grpBevel = new System.Windows.Forms.GroupBox();
            this.numWidth = new NumberEditor();
            this.spinButton3 = new SpinButton();
            this.numLightness = new NumberEditor();
            this.spinButton2 = new SpinButton();
            this.numDarkness = new NumberEditor();
            this.spinButton1 = new SpinButton();
            this.lblBevelColor = new System.Windows.Forms.Label();
            this.colorComboBoxBevelColor = new ColorEditor();
            this.lblBevelDarkness = new System.Windows.Forms.Label();
            this.lblBevelWidth = new System.Windows.Forms.Label();
            this.lblBevelLightness = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.grpBevel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLightness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDarkness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // grpBevel
            // 
            this.grpBevel.Controls.Add(this.numWidth);
            this.grpBevel.Controls.Add(this.numLightness);
            this.grpBevel.Controls.Add(this.numDarkness);
            this.grpBevel.Controls.Add(this.lblBevelColor);
            this.grpBevel.Controls.Add(this.colorComboBoxBevelColor);
            this.grpBevel.Controls.Add(this.lblBevelDarkness);
            this.grpBevel.Controls.Add(this.lblBevelWidth);
            this.grpBevel.Controls.Add(this.lblBevelLightness);
            this.grpBevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBevel.Location = new System.Drawing.Point(0, 0);
            this.grpBevel.Name = "grpBevel";
            this.grpBevel.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpBevel.Size = new System.Drawing.Size(143, 199);
            this.grpBevel.TabIndex = 0;
            this.grpBevel.TabStop = false;
            this.grpBevel.Text = "Bevel";
            // 
            // numWidth
            // 
            this.numWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numWidth.DropDown.AllowDrop = false;
            this.numWidth.Fields.DecimalPart.MaxDigits = 0;
            this.numWidth.Fields.IntegerPart.MaxDigits = 9;
            this.numWidth.Fields.IntegerPart.MinDigits = 1;
            this.numWidth.Location = new System.Drawing.Point(13, 168);
            this.numWidth.Name = "numWidth";
            this.numWidth.PoppedUp = false;
            this.numWidth.PopUpCalculator.AllowPopUp = false;
            this.numWidth.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton3});
            this.numWidth.Size = new System.Drawing.Size(110, 20);
            this.numWidth.TabIndex = 9;
            this.numWidth.ValueChanged += new System.EventHandler(this.numberWidth_ValueChanged);
            this.numWidth.Leave += new System.EventHandler(this.numWidth_Leave);
            // 
            // numLightness
            // 
            this.numLightness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numLightness.DropDown.AllowDrop = false;
            this.numLightness.Fields.DecimalPart.MaxDigits = 0;
            this.numLightness.Fields.IntegerPart.MaxDigits = 3;
            this.numLightness.Fields.IntegerPart.MinDigits = 1;
            this.numLightness.Location = new System.Drawing.Point(13, 125);
            this.numLightness.Name = "numLightness";
            this.numLightness.PoppedUp = false;
            this.numLightness.PopUpCalculator.AllowPopUp = false;
            this.numLightness.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton2});
            this.numLightness.Size = new System.Drawing.Size(110, 20);
            this.numLightness.TabIndex = 8;
            this.numLightness.ValueChanged += new System.EventHandler(this.numberLightness_ValueChanged);
            this.numLightness.Leave += new System.EventHandler(this.numLightness_Leave);
            // 
            // numDarkness
            // 
            this.numDarkness.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.numDarkness.DropDown.AllowDrop = false;
            this.numDarkness.Fields.DecimalPart.MaxDigits = 0;
            this.numDarkness.Fields.IntegerPart.MaxDigits = 3;
            this.numDarkness.Fields.IntegerPart.MinDigits = 1;
            this.numDarkness.Location = new System.Drawing.Point(14, 82);
            this.numDarkness.Name = "numDarkness";
            this.numDarkness.PoppedUp = false;
            this.numDarkness.PopUpCalculator.AllowPopUp = false;
            this.numDarkness.SideButtons.AddRange(new GrapeCity.Win.Spread.InputMan.CellType.SideButtonBase[] {
            this.spinButton1});
            this.numDarkness.Size = new System.Drawing.Size(110, 20);
            this.numDarkness.TabIndex = 7;
            this.numDarkness.ValueChanged += new System.EventHandler(this.numberDarkness_ValueChanged);
            this.numDarkness.Leave += new System.EventHandler(this.numDarkness_Leave);
            // 
            // lblBevelColor
            // 
            this.lblBevelColor.AutoSize = true;
            this.lblBevelColor.Location = new System.Drawing.Point(10, 21);
            this.lblBevelColor.Name = "lblBevelColor";
            this.lblBevelColor.Size = new System.Drawing.Size(34, 13);
            this.lblBevelColor.TabIndex = 0;
            this.lblBevelColor.Text = "Color:";
            // 
            // colorComboBoxBevelColor
            // 
            this.colorComboBoxBevelColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorComboBoxBevelColor.Location = new System.Drawing.Point(13, 39);
            this.colorComboBoxBevelColor.Name = "colorComboBoxBevelColor";
            this.colorComboBoxBevelColor.Size = new System.Drawing.Size(111, 20);
            this.colorComboBoxBevelColor.TabIndex = 1;
            this.colorComboBoxBevelColor.Value = System.Drawing.Color.Empty;
            this.colorComboBoxBevelColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorComboBoxBevelColor_ErrorRaised);
            this.colorComboBoxBevelColor.ValueChanged += new System.EventHandler(this.colorComboBoxBevelColor_ValueChanged);
            this.colorComboBoxBevelColor.ErrorDisappered += new System.EventHandler(this.colorComboBoxBevelColor_ErrorDisappered);
            this.colorComboBoxBevelColor.Leave += new System.EventHandler(this.colorComboBoxBevelColor_Leave);
            // 
            // lblBevelDarkness
            // 
            this.lblBevelDarkness.AutoSize = true;
            this.lblBevelDarkness.Location = new System.Drawing.Point(10, 66);
            this.lblBevelDarkness.Name = "lblBevelDarkness";
            this.lblBevelDarkness.Size = new System.Drawing.Size(55, 13);
            this.lblBevelDarkness.TabIndex = 2;
            this.lblBevelDarkness.Text = "Darkness:";
            // 
            // lblBevelWidth
            // 
            this.lblBevelWidth.AutoSize = true;
            this.lblBevelWidth.Location = new System.Drawing.Point(10, 152);
            this.lblBevelWidth.Name = "lblBevelWidth";
            this.lblBevelWidth.Size = new System.Drawing.Size(38, 13);
            this.lblBevelWidth.TabIndex = 6;
            this.lblBevelWidth.Text = "Width:";
            // 
            // lblBevelLightness
            // 
            this.lblBevelLightness.AutoSize = true;
            this.lblBevelLightness.Location = new System.Drawing.Point(10, 109);
            this.lblBevelLightness.Name = "lblBevelLightness";
            this.lblBevelLightness.Size = new System.Drawing.Size(55, 13);
            this.lblBevelLightness.TabIndex = 4;
            this.lblBevelLightness.Text = "Lightness:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // BevelEditor
            // 
            this.Controls.Add(this.grpBevel);
            this.Name = "BevelEditor";
            this.Size = new System.Drawing.Size(143, 199);
            this.grpBevel.ResumeLayout(false);
            this.grpBevel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLightness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDarkness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.GroupBox grpBevel;
        private System.Windows.Forms.Label lblBevelDarkness;
        private System.Windows.Forms.Label lblBevelWidth;
        private System.Windows.Forms.Label lblBevelLightness;
        private ColorEditor colorComboBoxBevelColor;
        private System.Windows.Forms.Label lblBevelColor;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor numDarkness;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor numWidth;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton3;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor numLightness;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton2;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
