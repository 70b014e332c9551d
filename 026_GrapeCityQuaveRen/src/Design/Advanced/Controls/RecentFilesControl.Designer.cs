namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    partial class RecentFilesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label recentFilesTitle;
        private FlatListView recentFilesListView;
        private System.Windows.Forms.ColumnHeader ReportIcon;
        private System.Windows.Forms.ColumnHeader ReportName;
        private System.Windows.Forms.ColumnHeader ReportChangedDate;
        private System.Windows.Forms.ColumnHeader ReportPath;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip toolTip;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecentFilesControl));
            this.recentFilesTitle = new System.Windows.Forms.Label();
            this.recentFilesListView = new FlatListView();
            this.ReportIcon = new System.Windows.Forms.ColumnHeader();
            this.ReportName = new System.Windows.Forms.ColumnHeader();
            this.ReportPath = new System.Windows.Forms.ColumnHeader();
            this.ReportChangedDate = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // recentFilesTitle
            // 
            resources.ApplyResources(this.recentFilesTitle, "recentFilesTitle");
            this.recentFilesTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
            this.recentFilesTitle.Name = "recentFilesTitle";
            // 
            // recentFilesListView
            // 
            resources.ApplyResources(this.recentFilesListView, "recentFilesListView");
            this.recentFilesListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.recentFilesListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.recentFilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ReportIcon,
            this.ReportName,
            this.ReportPath,
            this.ReportChangedDate});
            this.recentFilesListView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this.recentFilesListView.FullRowSelect = true;
            this.recentFilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.recentFilesListView.LargeImageList = this.imageList;
            this.recentFilesListView.MultiSelect = false;
            this.recentFilesListView.Name = "recentFilesListView";
            this.recentFilesListView.ShowItemToolTips = true;
            this.recentFilesListView.SmallImageList = this.imageList;
            this.recentFilesListView.StateImageList = this.imageList;
            this.recentFilesListView.TileSize = new System.Drawing.Size(200, 34);
            this.recentFilesListView.UseCompatibleStateImageBehavior = false;
            this.recentFilesListView.View = System.Windows.Forms.View.Details;
            this.recentFilesListView.SizeChanged += new System.EventHandler(this.recentFilesListView_SizeChanged);
            this.recentFilesListView.DoubleClick += new System.EventHandler(this.recentFilesListView_DoubleClick);
            this.recentFilesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.recentFilesListView_KeyDown);
            // 
            // ReportIcon
            // 
            resources.ApplyResources(this.ReportIcon, "ReportIcon");
            // 
            // ReportName
            // 
            resources.ApplyResources(this.ReportName, "ReportName");
            // 
            // ReportPath
            // 
            resources.ApplyResources(this.ReportPath, "ReportPath");
            // 
            // ReportChangedDate
            // 
            resources.ApplyResources(this.ReportChangedDate, "ReportChangedDate");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "SectionReport.png");
            this.imageList.Images.SetKeyName(1, "PageReport.png");
            this.imageList.Images.SetKeyName(2, "RdlReport.png");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.recentFilesTitle);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // RecentFilesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.recentFilesListView);
            this.Controls.Add(this.panel1);
            this.Name = "RecentFilesControl";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RecentFilesControl_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
