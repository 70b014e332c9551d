#nullable enable

using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
    internal partial class ColorsPreview
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components;

        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Label lblAccent1;
        private System.Windows.Forms.Label lblAccent2;
        private System.Windows.Forms.Label lblAccent3;
        private System.Windows.Forms.Label lblAccent4;
        private System.Windows.Forms.Label lblAccent5;
        private System.Windows.Forms.Label lblAccent6;
        private System.Windows.Forms.Label lblAccent7;
        private System.Windows.Forms.Label lblAccent8;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorsPreview));
            this.lblText = new System.Windows.Forms.Label();
            this.lblAccent1 = new System.Windows.Forms.Label();
            this.lblAccent2 = new System.Windows.Forms.Label();
            this.lblAccent3 = new System.Windows.Forms.Label();
            this.lblAccent4 = new System.Windows.Forms.Label();
            this.lblAccent5 = new System.Windows.Forms.Label();
            this.lblAccent6 = new System.Windows.Forms.Label();
            this.lblAccent7 = new System.Windows.Forms.Label();
            this.lblAccent8 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblText
            // 
            resources.ApplyResources(this.lblText, "lblText");
            this.lblText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblText.ForeColor = System.Drawing.Color.White;
            this.lblText.Name = "lblText";
            // 
            // lblAccent1
            // 
            this.lblAccent1.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.lblAccent1, "lblAccent1");
            this.lblAccent1.Name = "lblAccent1";
            // 
            // lblAccent2
            // 
            this.lblAccent2.BackColor = System.Drawing.Color.Fuchsia;
            resources.ApplyResources(this.lblAccent2, "lblAccent2");
            this.lblAccent2.Name = "lblAccent2";
            // 
            // lblAccent3
            // 
            this.lblAccent3.BackColor = System.Drawing.Color.SlateBlue;
            resources.ApplyResources(this.lblAccent3, "lblAccent3");
            this.lblAccent3.Name = "lblAccent3";
            // 
            // lblAccent4
            // 
            this.lblAccent4.BackColor = System.Drawing.Color.Lime;
            resources.ApplyResources(this.lblAccent4, "lblAccent4");
            this.lblAccent4.Name = "lblAccent4";
            // 
            // lblAccent5
            // 
            this.lblAccent5.BackColor = System.Drawing.Color.LightSlateGray;
            resources.ApplyResources(this.lblAccent5, "lblAccent5");
            this.lblAccent5.Name = "lblAccent5";
            // 
            // lblAccent6
            // 
            this.lblAccent6.BackColor = System.Drawing.SystemColors.MenuHighlight;
            resources.ApplyResources(this.lblAccent6, "lblAccent6");
            this.lblAccent6.Name = "lblAccent6";
            // 
            // lblAccent7
            // 
            resources.ApplyResources(this.lblAccent7, "lblAccent7");
            this.lblAccent7.BackColor = System.Drawing.Color.Transparent;
            this.lblAccent7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblAccent7.ForeColor = System.Drawing.Color.Yellow;
            this.lblAccent7.Name = "lblAccent7";
            // 
            // lblAccent8
            // 
            resources.ApplyResources(this.lblAccent8, "lblAccent8");
            this.lblAccent8.BackColor = System.Drawing.Color.Transparent;
            this.lblAccent8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblAccent8.ForeColor = System.Drawing.Color.Pink;
            this.lblAccent8.Name = "lblAccent8";
            // 
            // ColorsPreview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.lblAccent8);
            this.Controls.Add(this.lblAccent7);
            this.Controls.Add(this.lblAccent6);
            this.Controls.Add(this.lblAccent5);
            this.Controls.Add(this.lblAccent4);
            this.Controls.Add(this.lblAccent3);
            this.Controls.Add(this.lblAccent2);
            this.Controls.Add(this.lblAccent1);
            this.Controls.Add(this.lblText);
            this.Name = "ColorsPreview";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorsPreview_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
