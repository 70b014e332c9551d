using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
namespace GrapeCity.QuaveRen.Design
{
    partial class ZoomStatusBarPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private NotSelectableButton plusBtn;
        private DropDownButton percentBtn;
        private System.Windows.Forms.TextBox percentTB;
        private NotSelectableButton minusBtn;
        private System.Windows.Forms.ToolTip toolTip;
        private NotSelectableButton actualSizeBtn;

        /// <summary>
        /// Component initialization. DO NOT modify this method contents with code editor. Use form designer instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZoomStatusBarPanel));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.percentBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton(false, 3,-5);
            this.actualSizeBtn = new NotSelectableButton();
            this.percentTB = new System.Windows.Forms.TextBox();
            this.minusBtn = new NotSelectableButton();
            this.plusBtn = new NotSelectableButton();
            this.SuspendLayout();

            resources.ApplyResources(this.actualSizeBtn, "actualSizeBtn");
            this.actualSizeBtn.FlatAppearance.BorderSize = 0;
            this.actualSizeBtn.ForeColor = System.Drawing.Color.White;
            this.actualSizeBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.actualSizeBtn.Name = "actualSizeBtn";
            this.toolTip.SetToolTip(this.actualSizeBtn, resources.GetString("actualSizeBtn.ToolTip"));
            this.actualSizeBtn.UseVisualStyleBackColor = true;
            this.actualSizeBtn.Click += new System.EventHandler(this.actualSizeBtn_Click);

            this.percentBtn.Active = false;
            this.percentBtn.blockClick = true;
            this.percentBtn.ActiveColor = System.Drawing.Color.Empty;
            this.percentBtn.ActiveFontColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.percentBtn, "percentBtn");
            this.percentBtn.FlatAppearance.BorderSize = 0;
            this.percentBtn.ForeColor = System.Drawing.Color.White;
            this.percentBtn.HoverColor = System.Drawing.Color.FromArgb(45, 54, 76);
            this.percentBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.percentBtn.IsTextShown = true;
            this.percentBtn.Name = "percentBtn";
            this.percentBtn.NonActiveColor = System.Drawing.Color.Empty;
            this.percentBtn.NonActiveFontColor = System.Drawing.Color.Empty;
            this.percentBtn.PopUpPanel = null;
            this.percentBtn.ShowArrow = false;
            this.percentBtn.UseVisualStyleBackColor = true;

            this.percentTB.BackColor = System.Drawing.Color.White;
            this.percentTB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.percentTB, "percentTB");
            this.percentTB.ForeColor = System.Drawing.Color.Black;
            this.percentTB.Name = "percentTB";

            resources.ApplyResources(this.minusBtn, "minusBtn");
            this.minusBtn.FlatAppearance.BorderSize = 0;
            this.minusBtn.ForeColor = System.Drawing.Color.White;
            this.minusBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.minusBtn.Name = "minusBtn";
            this.minusBtn.UseVisualStyleBackColor = true;
            this.minusBtn.Click += new System.EventHandler(this.minusBtn_Click);

            resources.ApplyResources(this.plusBtn, "plusBtn");
            this.plusBtn.FlatAppearance.BorderSize = 0;
            this.plusBtn.ForeColor = System.Drawing.Color.White;
            this.plusBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.plusBtn.Name = "plusBtn";
            this.plusBtn.UseVisualStyleBackColor = true;
            this.plusBtn.Click += new System.EventHandler(this.plusBtn_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.actualSizeBtn);
            this.Controls.Add(this.minusBtn);
            this.Controls.Add(this.percentTB);
            this.Controls.Add(this.percentBtn);
            this.Controls.Add(this.plusBtn);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "ZoomStatusBarPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
