using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    partial class FilePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePanel));
            this.leftPanel = new System.Windows.Forms.Panel();
            this.operationPanel = new System.Windows.Forms.Panel();
            this.aboutBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.separatorPanel = new System.Windows.Forms.Panel();
            this.separatorPictBox = new System.Windows.Forms.PictureBox();
            this.closeBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.saveAsBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.saveBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.openBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.newBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.backPanel = new System.Windows.Forms.Panel();
            this.backBtn = new GrapeCity.QuaveRen.Design.Advanced.Controls.NotSelectableButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.leftPanel.SuspendLayout();
            this.operationPanel.SuspendLayout();
            this.separatorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.separatorPictBox)).BeginInit();
            this.backPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // leftPanel
            // 
            this.leftPanel.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
            this.leftPanel.Controls.Add(this.operationPanel);
            this.leftPanel.Controls.Add(this.backPanel);
            resources.ApplyResources(this.leftPanel, "leftPanel");
            this.leftPanel.Name = "leftPanel";
            // 
            // operationPanel
            // 
            resources.ApplyResources(this.operationPanel, "operationPanel");
            this.operationPanel.Controls.Add(this.aboutBtn);
            this.operationPanel.Controls.Add(this.separatorPanel);
            this.operationPanel.Controls.Add(this.closeBtn);
            this.operationPanel.Controls.Add(this.saveAsBtn);
            this.operationPanel.Controls.Add(this.saveBtn);
            this.operationPanel.Controls.Add(this.openBtn);
            this.operationPanel.Controls.Add(this.newBtn);
            this.operationPanel.Name = "operationPanel";
            // 
            // aboutBtn
            // 
            resources.ApplyResources(this.aboutBtn, "aboutBtn");
            this.aboutBtn.FlatAppearance.BorderSize = 0;
            this.aboutBtn.ForeColor = System.Drawing.Color.White;
            this.aboutBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.aboutBtn.Name = "aboutBtn";
            this.aboutBtn.UseVisualStyleBackColor = true;
            this.aboutBtn.Click += new System.EventHandler(this.aboutBtn_Click);
            // 
            // separatorPanel
            // 
            this.separatorPanel.Controls.Add(this.separatorPictBox);
            resources.ApplyResources(this.separatorPanel, "separatorPanel");
            this.separatorPanel.Name = "separatorPanel";
            // 
            // separatorPictBox
            // 
            resources.ApplyResources(this.separatorPictBox, "separatorPictBox");
            this.separatorPictBox.Name = "separatorPictBox";
            this.separatorPictBox.TabStop = false;
            // 
            // closeBtn
            // 
            resources.ApplyResources(this.closeBtn, "closeBtn");
            this.closeBtn.FlatAppearance.BorderSize = 0;
            this.closeBtn.ForeColor = System.Drawing.Color.White;
            this.closeBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new System.EventHandler(this.closeBtn_Click);
            // 
            // saveAsBtn
            // 
            resources.ApplyResources(this.saveAsBtn, "saveAsBtn");
            this.saveAsBtn.FlatAppearance.BorderSize = 0;
            this.saveAsBtn.ForeColor = System.Drawing.Color.White;
            this.saveAsBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.saveAsBtn.Name = "saveAsBtn";
            this.saveAsBtn.UseVisualStyleBackColor = true;
            this.saveAsBtn.Click += new System.EventHandler(this.saveAsBtn_Click);
            // 
            // saveBtn
            // 
            resources.ApplyResources(this.saveBtn, "saveBtn");
            this.saveBtn.FlatAppearance.BorderSize = 0;
            this.saveBtn.ForeColor = System.Drawing.Color.White;
            this.saveBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // openBtn
            // 
            resources.ApplyResources(this.openBtn, "openBtn");
            this.openBtn.FlatAppearance.BorderSize = 0;
            this.openBtn.ForeColor = System.Drawing.Color.White;
            this.openBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.openBtn.Name = "openBtn";
            this.openBtn.UseVisualStyleBackColor = true;
            this.openBtn.Click += new System.EventHandler(this.OpenBtn_Click);
            // 
            // newBtn
            // 
            resources.ApplyResources(this.newBtn, "newBtn");
            this.newBtn.FlatAppearance.BorderSize = 0;
            this.newBtn.ForeColor = System.Drawing.Color.White;
            this.newBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.newBtn.Name = "newBtn";
            this.newBtn.UseVisualStyleBackColor = true;
            this.newBtn.Click += new System.EventHandler(this.NewBtn_Click);
            // 
            // backPanel
            // 
            this.backPanel.Controls.Add(this.backBtn);
            resources.ApplyResources(this.backPanel, "backPanel");
            this.backPanel.Name = "backPanel";
            // 
            // backBtn
            // 
            resources.ApplyResources(this.backBtn, "backBtn");
            this.backBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
            this.backBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(38, 126, 154);
            this.backBtn.FlatAppearance.BorderSize = 0;
            this.backBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.backBtn.HoverFontColor = System.Drawing.Color.Empty;
            this.backBtn.Name = "backBtn";
            this.backBtn.UseVisualStyleBackColor = false;
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            // 
            // FilePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.leftPanel);
            this.Name = "FilePanel";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilePanel_KeyDown);
            this.leftPanel.ResumeLayout(false);
            this.leftPanel.PerformLayout();
            this.operationPanel.ResumeLayout(false);
            this.separatorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.separatorPictBox)).EndInit();
            this.backPanel.ResumeLayout(false);
            this.backPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel leftPanel;
        private NotSelectableButton backBtn;
        private Panel operationPanel;
        private NotSelectableButton newBtn;
        private Panel backPanel;
        private NotSelectableButton saveAsBtn;
        private NotSelectableButton saveBtn;
        private NotSelectableButton openBtn;
        private NotSelectableButton closeBtn;
        private NotSelectableButton aboutBtn;
        private System.Windows.Forms.PictureBox separatorPictBox;
        private System.Windows.Forms.Panel separatorPanel;
        private ToolTip toolTip;
    }
}
