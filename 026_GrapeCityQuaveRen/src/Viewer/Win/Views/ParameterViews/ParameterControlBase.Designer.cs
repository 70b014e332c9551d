namespace GrapeCity.QuaveRen.Viewer.Win.Views.ParameterViews
{
    partial class ParameterControlBase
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterControlBase));
            this.lblPrompt = new System.Windows.Forms.Label();
            this.cbNull = new System.Windows.Forms.CheckBox();
            this.contentPanel = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.outerPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.outerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.Name = "lblPrompt";
            // 
            // cbNull
            // 
            resources.ApplyResources(this.cbNull, "cbNull");
            this.cbNull.Name = "cbNull";
            this.cbNull.UseVisualStyleBackColor = true;
            // 
            // contentPanel
            // 
            resources.ApplyResources(this.contentPanel, "contentPanel");
            this.contentPanel.Name = "contentPanel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // outerPanel
            // 
            this.outerPanel.Controls.Add(this.contentPanel);
            resources.ApplyResources(this.outerPanel, "outerPanel");
            this.outerPanel.Name = "outerPanel";
            // 
            // ParameterControlBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.outerPanel);
            this.Controls.Add(this.cbNull);
            this.Controls.Add(this.lblPrompt);
            this.Name = "ParameterControlBase";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.outerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.CheckBox cbNull;
        private System.Windows.Forms.Panel contentPanel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel outerPanel;
    }
}
