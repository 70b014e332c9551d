using System;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns;
using GrapeCity.QuaveRen.Chart.Win.Support;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars
{
    partial class ToolBarBorderStyle
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            // tbarBorder2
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
            this.tbarBorderStyle.Name = "tbarBorder2";
            resources.ApplyResources(this.tbarBorderStyle, "tbarBorder2");
            // 
            // chooseStyleDropDownButton
            // 
            resources.ApplyResources(this.chooseStyleDropDownButton, "chooseStyleDropDownButton");
            this.chooseStyleDropDownButton.Name = "chooseStyleDropDownButton";
            // 
            // tb3Sep1
            // 
            resources.ApplyResources(this.tb3Sep1, "tb3Sep1");
            this.tb3Sep1.Name = "tb3Sep1";
            // 
            // chooseLineStyle
            // 
            resources.ApplyResources(this.chooseLineStyle, "chooseLineStyle");
            this.chooseLineStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chooseLineStyle.DropDownWidth = 90;
            this.chooseLineStyle.LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None;
            this.chooseLineStyle.Name = "chooseLineStyle";
            this.chooseLineStyle.SelectedIndexChanged += new System.EventHandler(this.chooseLineStyle_SelectedIndexChanged);
            // 
            // tb3Sep2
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
            // 
            // tb3Sep3
            // 
            resources.ApplyResources(this.tb3Sep3, "tb3Sep3");
            this.tb3Sep3.Name = "tb3Sep3";
            // 
            // chooseColorDropDownButton
            // 
            resources.ApplyResources(this.chooseColorDropDownButton, "chooseColorDropDownButton");
            this.chooseColorDropDownButton.Name = "chooseColorDropDownButton";
            // 
            // tb3Sep4
            // 
            resources.ApplyResources(this.tb3Sep4, "tb3Sep4");
            this.tb3Sep4.Name = "tb3Sep4";
            // 
            // chooseShadowWeightDropDownButton
            // 
            resources.ApplyResources(this.chooseShadowWeightDropDownButton, "chooseShadowWeightDropDownButton");
            this.chooseShadowWeightDropDownButton.Name = "chooseShadowWeightDropDownButton";
            // 
            // tb3Sep5
            // 
            this.tb3Sep5.Name = "tb3Sep5";
            resources.ApplyResources(this.tb3Sep5, "tb3Sep5");
            // 
            // chooseShadowColorDropDownButton
            // 
            resources.ApplyResources(this.chooseShadowColorDropDownButton, "chooseShadowColorDropDownButton");
            this.chooseShadowColorDropDownButton.Name = "chooseShadowColorDropDownButton";
            // 
            // tb3Sep6
            // 
            this.tb3Sep6.Name = "tb3Sep6";
            resources.ApplyResources(this.tb3Sep6, "tb3Sep6");
            // 
            // labelStyle
            // 
            resources.ApplyResources(this.labelStyle, "labelStyle");
            this.labelStyle.Name = "labelStyle";
            // 
            // ToolBarBorderStyle
            // 
            this.Controls.Add(this.tbarBorderStyle);
            this.Controls.Add(this.labelStyle);
            this.Name = "ToolBarBorderStyle";
            resources.ApplyResources(this, "$this");
            this.tbarBorderStyle.ResumeLayout(false);
            this.tbarBorderStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private ChooseLineStyleToolBtn chooseLineStyle;
        private ChooseLineWeightToolBtn chooseLineWeight;
        private ToolStrip tbarBorderStyle;
        private ToolStripSeparator tb3Sep1;
        private ToolStripSeparator tb3Sep2;
        private ToolStripSeparator tb3Sep3;
        private ToolStripSeparator tb3Sep4;
        private ToolStripSeparator tb3Sep5;
        private ToolStripSeparator tb3Sep6;
        private ToolStripDropDownButton chooseStyleDropDownButton;
        private ToolStripDropDownButton chooseColorDropDownButton;
        private ToolStripDropDownButton chooseShadowWeightDropDownButton;
        private ToolStripDropDownButton chooseShadowColorDropDownButton;
        private Label labelStyle;
    }
}
