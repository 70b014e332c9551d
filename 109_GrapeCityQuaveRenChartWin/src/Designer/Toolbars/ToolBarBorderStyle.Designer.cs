using System.Drawing;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    partial class ToolBarBorderStyle
    {
        private System.Windows.Forms.ToolStrip tbarBorderStyle;

        private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineStyleToolBtn chooseLineStyle;

        private GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineWeightToolBtn chooseLineWeight;
        private System.Windows.Forms.ToolStripSeparator tb3Sep1;
        private System.Windows.Forms.ToolStripSeparator tb3Sep2;
        private System.Windows.Forms.ToolStripSeparator tb3Sep3;
        private System.Windows.Forms.ToolStripSeparator tb3Sep4;
        private System.Windows.Forms.ToolStripSeparator tb3Sep5;
        private System.Windows.Forms.ToolStripSeparator tb3Sep6;
        private System.Windows.Forms.ToolStripDropDownButton chooseStyleDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton chooseColorDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton chooseShadowWeightDropDownButton;
        private System.Windows.Forms.ToolStripDropDownButton chooseShadowColorDropDownButton;
        private System.Windows.Forms.Label labelStyle;
        
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBarBorderStyle));
            this.tbarBorderStyle = new System.Windows.Forms.ToolStrip();
            this.chooseStyleDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb3Sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.chooseLineStyle = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineStyleToolBtn();
            this.tb3Sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.chooseLineWeight = new GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns.ChooseLineWeightToolBtn();
            this.tb3Sep3 = new System.Windows.Forms.ToolStripSeparator();
            this.chooseColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb3Sep4 = new System.Windows.Forms.ToolStripSeparator();
            this.chooseShadowWeightDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb3Sep5 = new System.Windows.Forms.ToolStripSeparator();
            this.chooseShadowColorDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.tb3Sep6 = new System.Windows.Forms.ToolStripSeparator();
            this.labelStyle = new System.Windows.Forms.Label();
            this.tbarBorderStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbarBorderStyle
            // 
            this.tbarBorderStyle.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chooseStyleDropDownButton,
            this.tb3Sep1,
            this.chooseLineStyle,
            this.tb3Sep2,
            this.chooseLineWeight,
            this.tb3Sep3,
            this.chooseColorDropDownButton,
            this.tb3Sep4,
            this.chooseShadowWeightDropDownButton,
            this.tb3Sep5,
            this.chooseShadowColorDropDownButton,
            this.tb3Sep6});
            resources.ApplyResources(this.tbarBorderStyle, "tbarBorderStyle");
            this.tbarBorderStyle.Name = "tbarBorderStyle";
            this.tbarBorderStyle.Tag = "";
            // 
            // chooseStyleDropDownButton
            //
            resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
            this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
            this.chooseStyleDropDownButton.Size = ScaleHelper.gc(this.chooseStyleDropDownButton.Size);
            this.chooseStyleDropDownButton.ShowDropDownArrow = false;
            // 
            // sep
            // 
            resources.ApplyResources(this.tb3Sep1, "tb3Sep1");
            this.tb3Sep1.Name = "tb3Sep1";
            // 
            // chooseLineStyle
            // 
            resources.ApplyResources(this.chooseLineStyle, "chooseLineStyle");
            this.chooseLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chooseLineStyle.DropDownWidth = 90;
            this.chooseLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Transparent;
            this.chooseLineStyle.Name = "chooseLineStyle";            
            this.chooseLineStyle.SelectedIndexChanged += new System.EventHandler(this.chooseLineStyle_SelectedIndexChanged);
            this.chooseLineStyle.Size = ScaleHelper.gc(this.chooseLineStyle.Size);
            // 
            // sep
            // 
            resources.ApplyResources(this.tb3Sep2, "tb3Sep2");
            this.tb3Sep2.Name = "tb3Sep2";
            // 
            // chooseLineWeight
            //             
            resources.ApplyResources(this.chooseLineWeight, "chooseLineWeight");
            this.chooseLineWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chooseLineWeight.DropDownWidth = 90;
            this.chooseLineWeight.GdiDashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.chooseLineWeight.Name = "chooseLineWeight";
            this.chooseLineWeight.Weight = 1;
            this.chooseLineWeight.SelectedIndexChanged += new System.EventHandler(this.chooseLineWeight_SelectedIndexChanged);
            this.chooseLineWeight.Size = ScaleHelper.gc(this.chooseLineWeight.Size);
            // 
            // sep
            // 
            resources.ApplyResources(this.tb3Sep3, "tb3Sep3");
            this.tb3Sep3.Name = "tb3Sep3";
            // 
            // chooseColor
            // 
            resources.ApplyResources(this.chooseColorDropDownButton, "chooseColorDropDownButton");
            this.chooseColorDropDownButton.Name = "chooseColorDropDownButton";
            this.chooseColorDropDownButton.Size = ScaleHelper.gc(this.chooseColorDropDownButton.Size);
            this.chooseColorDropDownButton.ShowDropDownArrow = false;
            // 
            // sep
            // 
            resources.ApplyResources(this.tb3Sep4, "tb3Sep4");
            this.tb3Sep4.Name = "tb3Sep4";
            // 
            // chooseShadowWeight
            // 
            resources.ApplyResources(this.chooseShadowWeightDropDownButton, "chooseShadowWeightDropDownButton");
            this.chooseShadowWeightDropDownButton.Name = "chooseShadowWeightDropDownButton";
            this.chooseShadowWeightDropDownButton.Size = ScaleHelper.gc(this.chooseShadowWeightDropDownButton.Size);
            this.chooseShadowWeightDropDownButton.ShowDropDownArrow = false;
            // 
            // sep
            // 
            this.tb3Sep5.Name = "tb3Sep5";
            resources.ApplyResources(this.tb3Sep5, "tb3Sep5");
            //
            // chooseShadowColor
            // 
            resources.ApplyResources(this.chooseShadowColorDropDownButton, "chooseShadowColorDropDownButton");
            this.chooseShadowColorDropDownButton.Name = "chooseShadowColorDropDownButton";
            this.chooseShadowColorDropDownButton.Size = ScaleHelper.gc(this.chooseShadowColorDropDownButton.Size);
            this.chooseShadowColorDropDownButton.ShowDropDownArrow = false;
            //
            // sep
            // 
            this.tb3Sep6.Name = "tb3Sep6";
            resources.ApplyResources(this.tb3Sep6, "tb3Sep6");
            //
            // lableStyle
            //
            resources.ApplyResources(this.labelStyle, "labelStyle");
            this.labelStyle.Name = "labelStyle";
            // 
            // ToolBarBorderStyle
            // 
            this.Controls.Add(this.tbarBorderStyle);
            this.Controls.Add(this.labelStyle);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.tbarBorderStyle.Size = new System.Drawing.Size(468, 35);
            this.Size = new System.Drawing.Size(488, 35);
            this.Name = "ToolBarBorderStyle";
            resources.ApplyResources(this, "$this");            
            this.tbarBorderStyle.ResumeLayout(false);
            this.tbarBorderStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
