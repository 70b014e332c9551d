namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
    internal sealed partial class FontEditor
    {
        private bool _isDirty = false;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListBox listFontSizes;
        private System.Windows.Forms.TextBox txtFontSize;
        private System.Windows.Forms.Label lblFontSize;
        private System.Windows.Forms.ListBox listFontStyles;
        private System.Windows.Forms.TextBox txtFontStyle;
        private System.Windows.Forms.Label lblFontStyle;
        private System.Windows.Forms.ListBox listFontFamilies;
        private System.Windows.Forms.TextBox txtFontName;
        private System.Windows.Forms.Label lblFontName;
        private System.Windows.Forms.Label lblFontTitle;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label txtFontPreview;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontEditor));
            this.listFontSizes = new System.Windows.Forms.ListBox();
            this.txtFontSize = new System.Windows.Forms.TextBox();
            this.lblFontSize = new System.Windows.Forms.Label();
            this.listFontStyles = new System.Windows.Forms.ListBox();
            this.txtFontStyle = new System.Windows.Forms.TextBox();
            this.lblFontStyle = new System.Windows.Forms.Label();
            this.listFontFamilies = new System.Windows.Forms.ListBox();
            this.txtFontName = new System.Windows.Forms.TextBox();
            this.lblFontName = new System.Windows.Forms.Label();
            this.lblFontTitle = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.txtFontPreview = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // listFontSizes
            // 
            this.listFontSizes.FormattingEnabled = true;
            resources.ApplyResources(this.listFontSizes, "listFontSizes");
            this.listFontSizes.Name = "listFontSizes";
            this.listFontSizes.SelectedValueChanged += new System.EventHandler(this.OnFontSizeChanged);
            // 
            // txtFontSize
            // 
            resources.ApplyResources(this.txtFontSize, "txtFontSize");
            this.txtFontSize.Name = "txtFontSize";
            this.txtFontSize.TabStop = false;
            this.txtFontSize.Validating += new System.ComponentModel.CancelEventHandler(this.OnFontSizeValidating);
            // 
            // lblFontSize
            // 
            resources.ApplyResources(this.lblFontSize, "lblFontSize");
            this.lblFontSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFontSize.Name = "lblFontSize";
            // 
            // listFontStyles
            // 
            this.listFontStyles.FormattingEnabled = true;
            resources.ApplyResources(this.listFontStyles, "listFontStyles");
            this.listFontStyles.Name = "listFontStyles";
            this.listFontStyles.SelectedValueChanged += new System.EventHandler(this.OnFontStyleChanged);
            // 
            // txtFontStyle
            // 
            resources.ApplyResources(this.txtFontStyle, "txtFontStyle");
            this.txtFontStyle.Name = "txtFontStyle";
            this.txtFontStyle.ReadOnly = true;
            this.txtFontStyle.TabStop = false;
            // 
            // lblFontStyle
            // 
            resources.ApplyResources(this.lblFontStyle, "lblFontStyle");
            this.lblFontStyle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFontStyle.Name = "lblFontStyle";
            // 
            // listFontFamilies
            // 
            this.listFontFamilies.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listFontFamilies.FormattingEnabled = true;
            resources.ApplyResources(this.listFontFamilies, "listFontFamilies");
            this.listFontFamilies.Name = "listFontFamilies";
            this.listFontFamilies.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnDrawFontFamily);
            this.listFontFamilies.SelectedIndexChanged += new System.EventHandler(this.OnFontFamilyChanged);
            // 
            // txtFontName
            // 
            resources.ApplyResources(this.txtFontName, "txtFontName");
            this.txtFontName.Name = "txtFontName";
            this.txtFontName.ReadOnly = true;
            this.txtFontName.TabStop = false;
            // 
            // lblFontName
            // 
            resources.ApplyResources(this.lblFontName, "lblFontName");
            this.lblFontName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFontName.Name = "lblFontName";
            // 
            // lblFontTitle
            // 
            resources.ApplyResources(this.lblFontTitle, "lblFontTitle");
            this.lblFontTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblFontTitle.Name = "lblFontTitle";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // txtFontPreview
            // 
            this.txtFontPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFontPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.txtFontPreview, "txtFontPreview");
            this.txtFontPreview.Name = "txtFontPreview";
            // 
            // FontEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtFontPreview);
            this.Controls.Add(this.listFontSizes);
            this.Controls.Add(this.txtFontSize);
            this.Controls.Add(this.lblFontSize);
            this.Controls.Add(this.listFontStyles);
            this.Controls.Add(this.txtFontStyle);
            this.Controls.Add(this.lblFontStyle);
            this.Controls.Add(this.listFontFamilies);
            this.Controls.Add(this.txtFontName);
            this.Controls.Add(this.lblFontName);
            this.Controls.Add(this.lblFontTitle);
            this.Name = "FontEditor";
            this.Load += new System.EventHandler(this.FontEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
