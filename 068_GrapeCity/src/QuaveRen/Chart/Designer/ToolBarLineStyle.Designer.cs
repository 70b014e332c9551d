namespace GrapeCity.QuaveRen.Chart.Designer
{
  partial class ToolBarLineStyle
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    #region Vendor designer generated code
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarLineStyle));
      this.tbarLineStyle = new System.Windows.Forms.ToolStrip();
      this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      this.tb1Sep1 = new System.Windows.Forms.ToolStripSeparator();
      this.dropDownLineStyle = new ChooseLineStyleToolBtn();
      this.tb1Sep2 = new System.Windows.Forms.ToolStripSeparator();
      this.dropDownLineWeight = new ChooseLineWeightToolBtn();
      this.tb1Sep3 = new System.Windows.Forms.ToolStripSeparator();
      this.lineColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
      this.tb1Sep4 = new System.Windows.Forms.ToolStripSeparator();
      this.labelStyle = new System.Windows.Forms.Label();
      this.tbarLineStyle.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbarLineStyle
      // 
      resources.ApplyResources(this.tbarLineStyle, "tbarLineStyle");
      this.tbarLineStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb1Sep1,
            this.dropDownLineStyle,
            this.tb1Sep2,
            this.dropDownLineWeight,
            this.tb1Sep3,
            this.lineColorDropDownButton,
            this.tb1Sep4});
      this.tbarLineStyle.Name = "tbarLineStyle";
      // 
      // chooseStyleDropDownButton
      // 
      resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
      this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
      // 
      // tb1Sep1
      // 
      resources.ApplyResources(this.tb1Sep1, "tb1Sep1");
      this.tb1Sep1.Name = "tb1Sep1";
      // 
      // dropDownLineStyle
      // 
      this.dropDownLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.dropDownLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
      this.dropDownLineStyle.Name = "dropDownLineStyle";
      resources.ApplyResources(this.dropDownLineStyle, "dropDownLineStyle");
      this.dropDownLineStyle.SelectedIndexChanged += new System.EventHandler(this.dropDownLineStyle_SelectedIndexChanged);
      // 
      // tb1Sep2
      // 
      resources.ApplyResources(this.tb1Sep2, "tb1Sep2");
      this.tb1Sep2.Name = "tb1Sep2";
      // 
      // dropDownLineWeight
      // 
      resources.ApplyResources(this.dropDownLineWeight, "dropDownLineWeight");
      this.dropDownLineWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.dropDownLineWeight.DropDownWidth = 70;
      this.dropDownLineWeight.GdiDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
      this.dropDownLineWeight.Name = "dropDownLineWeight";
      this.dropDownLineWeight.Weight = 1;
      this.dropDownLineWeight.SelectedIndexChanged += new System.EventHandler(this.dropDownLineWeight_SelectedIndexChanged);
      // 
      // tb1Sep3
      // 
      this.tb1Sep3.Name = "tb1Sep3";
      resources.ApplyResources(this.tb1Sep3, "tb1Sep3");
      // 
      // lineColorDropDownButton
      // 
      resources.ApplyResources(this.lineColorDropDownButton, "lineColorDropDownButton");
      this.lineColorDropDownButton.Name = "lineColorDropDownButton";
      // 
      // tb1Sep4
      // 
      this.tb1Sep4.Name = "tb1Sep4";
      resources.ApplyResources(this.tb1Sep4, "tb1Sep4");
      // 
      // labelStyle
      // 
      resources.ApplyResources(this.labelStyle, "labelStyle");
      this.labelStyle.Name = "labelStyle";
      // 
      // ToolBarLineStyle
      // 
      this.Controls.Add(this.tbarLineStyle);
      this.Controls.Add(this.labelStyle);
      this.Name = "ToolBarLineStyle";
      resources.ApplyResources(this, "$this");
      this.tbarLineStyle.ResumeLayout(false);
      this.tbarLineStyle.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
