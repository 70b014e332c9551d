namespace GrapeCity.QuaveRen.Design.Advanced
{
    partial class DesignerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private GrapeCity.QuaveRen.Design.Advanced.Controls.PassThroughPanel mainPanel;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.FlatTabsControl tabsControl;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.TitleBar titleBar;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.StatusBar statusBar;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.FilePanel filePanel;
        private System.Windows.Forms.Panel designerPanel;
        private FlatDesigner reportDesigner;
        private GrapeCity.QuaveRen.Viewer.Win.FlatViewer flatViewer;
        private System.Windows.Forms.Panel ribbonPanel;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.FlatRibbonContainer ribbonContainer;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.FlatRibbonTitle ribbonTitle;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.FlatToolBox toolBox;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.PassThroughPanel designPanel;
        private System.Windows.Forms.SplitContainer leftSplitContainer;
        private System.Windows.Forms.SplitContainer rightSplitContainer;
        private GrapeCity.QuaveRen.Design.Advanced.Controls.RecentFilesControl recentFilesControl;
        private GrapeCity.QuaveRen.Design.Controls.FlatScriptEditor flatScriptEditor;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerForm));
            this.mainPanel = new GrapeCity.QuaveRen.Design.Advanced.Controls.PassThroughPanel();
            this.flatViewer = new GrapeCity.QuaveRen.Viewer.Win.FlatViewer();
            this.flatScriptEditor = new GrapeCity.QuaveRen.Design.Controls.FlatScriptEditor();
            this.designPanel = new GrapeCity.QuaveRen.Design.Advanced.Controls.PassThroughPanel();
            this.rightSplitContainer = new System.Windows.Forms.SplitContainer();
            this.leftSplitContainer = new System.Windows.Forms.SplitContainer();
            this.toolBox = new GrapeCity.QuaveRen.Design.Advanced.Controls.FlatToolBox();
            this.designerPanel = new System.Windows.Forms.Panel();
            this.reportDesigner = new GrapeCity.QuaveRen.Design.Advanced.FlatDesigner();
            this.ribbonPanel = new System.Windows.Forms.Panel();
            this.ribbonContainer = new GrapeCity.QuaveRen.Design.Advanced.Controls.FlatRibbonContainer();
            this.tabsControl = new GrapeCity.QuaveRen.Design.Advanced.Controls.FlatTabsControl();
            this.statusBar = new GrapeCity.QuaveRen.Design.Advanced.Controls.StatusBar();
            this.ribbonTitle = new GrapeCity.QuaveRen.Design.Advanced.Controls.FlatRibbonTitle();
            this.recentFilesControl = new GrapeCity.QuaveRen.Design.Advanced.Controls.RecentFilesControl();
            this.titleBar = new GrapeCity.QuaveRen.Design.Advanced.Controls.TitleBar();
            this.filePanel = new GrapeCity.QuaveRen.Design.Advanced.Controls.FilePanel();
            this.mainPanel.SuspendLayout();
            this.designPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rightSplitContainer)).BeginInit();
            this.rightSplitContainer.Panel1.SuspendLayout();
            this.rightSplitContainer.Panel2.SuspendLayout();
            this.rightSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.leftSplitContainer)).BeginInit();
            this.leftSplitContainer.Panel1.SuspendLayout();
            this.leftSplitContainer.Panel2.SuspendLayout();
            this.leftSplitContainer.SuspendLayout();
            this.designerPanel.SuspendLayout();
            this.ribbonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.mainPanel.Controls.Add(this.flatViewer);
            this.mainPanel.Controls.Add(this.flatScriptEditor);
            this.mainPanel.Controls.Add(this.designPanel);
            this.mainPanel.Controls.Add(this.recentFilesControl);
            this.mainPanel.Controls.Add(this.titleBar);
            resources.ApplyResources(this.mainPanel, "mainPanel");
            this.mainPanel.Name = "mainPanel";
            // 
            // flatViewer
            // 
            resources.ApplyResources(this.flatViewer, "flatViewer");
            this.flatViewer.Name = "flatViewer";
            this.flatViewer.ReportViewer = null;
            // 
            // flatScriptEditor
            // 
            resources.ApplyResources(this.flatScriptEditor, "flatScriptEditor");
            this.flatScriptEditor.Name = "flatScriptEditor";
            this.flatScriptEditor.ReportDesigner = null;
            // 
            // designPanel
            // 
            this.designPanel.Controls.Add(this.rightSplitContainer);
            this.designPanel.Controls.Add(this.statusBar);
            this.designPanel.Controls.Add(this.ribbonTitle);
            resources.ApplyResources(this.designPanel, "designPanel");
            this.designPanel.Name = "designPanel";
            // 
            // rightSplitContainer
            // 
            this.rightSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.rightSplitContainer, "rightSplitContainer");
            this.rightSplitContainer.Name = "rightSplitContainer";
            // 
            // rightSplitContainer.Panel1
            // 
            this.rightSplitContainer.Panel1.Controls.Add(this.leftSplitContainer);
            // 
            // rightSplitContainer.Panel2
            // 
            this.rightSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.rightSplitContainer.Panel2.Controls.Add(this.tabsControl);
            resources.ApplyResources(this.rightSplitContainer.Panel2, "rightSplitContainer.Panel2");
            // 
            // leftSplitContainer
            // 
            this.leftSplitContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.leftSplitContainer, "leftSplitContainer");
            this.leftSplitContainer.Name = "leftSplitContainer";
            // 
            // leftSplitContainer.Panel1
            // 
            this.leftSplitContainer.Panel1.Controls.Add(this.toolBox);
            // 
            // leftSplitContainer.Panel2
            // 
            this.leftSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.leftSplitContainer.Panel2.Controls.Add(this.designerPanel);
            resources.ApplyResources(this.leftSplitContainer.Panel2, "leftSplitContainer.Panel2");
            // 
            // toolBox
            // 
            resources.ApplyResources(this.toolBox, "toolBox");
            this.toolBox.BackColor = System.Drawing.Color.Silver;
            this.toolBox.IsMaximized = false;
            this.toolBox.Name = "toolBox";
            this.toolBox.ReportDesigner = null;
            // 
            // designerPanel
            // 
            this.designerPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.designerPanel.Controls.Add(this.reportDesigner);
            this.designerPanel.Controls.Add(this.ribbonPanel);
            resources.ApplyResources(this.designerPanel, "designerPanel");
            this.designerPanel.Name = "designerPanel";
            // 
            // reportDesigner
            // 
            this.reportDesigner.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.reportDesigner, "reportDesigner");
            this.reportDesigner.IsDirty = false;
            this.reportDesigner.LockControls = false;
            this.reportDesigner.Name = "reportDesigner";
            this.reportDesigner.PreviewPages = 10;
            this.reportDesigner.PromptUser = false;
            this.reportDesigner.PropertyGrid = null;
            this.reportDesigner.ReportTabsPanelVisible = true;
            this.reportDesigner.ReportTabsVisible = true;
            this.reportDesigner.ShowDataSourceIcon = true;
            this.reportDesigner.Toolbox = null;
            this.reportDesigner.ToolBoxItem = null;
            // 
            // ribbonPanel
            // 
            this.ribbonPanel.Controls.Add(this.ribbonContainer);
            resources.ApplyResources(this.ribbonPanel, "ribbonPanel");
            this.ribbonPanel.Name = "ribbonPanel";
            // 
            // ribbonContainer
            // 
            resources.ApplyResources(this.ribbonContainer, "ribbonContainer");
            this.ribbonContainer.FilePane = null;
            this.ribbonContainer.Name = "ribbonContainer";
            this.ribbonContainer.ReportDesigner = null;
            // 
            // tabsControl
            // 
            this.tabsControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.tabsControl, "tabsControl");
            this.tabsControl.Name = "tabsControl";
            this.tabsControl.PanelWidth = 268;
            this.tabsControl.ReportDesigner = null;
            // 
            // statusBar
            // 
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.Name = "statusBar";
            this.statusBar.ReportDesigner = null;
            // 
            // ribbonTitle
            // 
            resources.ApplyResources(this.ribbonTitle, "ribbonTitle");
            this.ribbonTitle.FilePane = null;
            this.ribbonTitle.MenuLabelText = "Toolbox";
            this.ribbonTitle.Name = "ribbonTitle";
            this.ribbonTitle.RibbonContainer = null;
            this.ribbonTitle.ScriptEditor = null;
            this.ribbonTitle.ToolBox = null;
            // 
            // recentFilesControl
            // 
            this.recentFilesControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            resources.ApplyResources(this.recentFilesControl, "recentFilesControl");
            this.recentFilesControl.FilePane = null;
            this.recentFilesControl.Name = "recentFilesControl";
            // 
            // titleBar
            // 
            this.titleBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(166)))), ((int)(((byte)(154)))));
            this.titleBar.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(166)))), ((int)(((byte)(154)))));
            resources.ApplyResources(this.titleBar, "titleBar");
            this.titleBar.Name = "titleBar";
            this.titleBar.ReportDesigner = null;
            // 
            // filePanel
            // 
            resources.ApplyResources(this.filePanel, "filePanel");
            this.filePanel.Name = "filePanel";
            this.filePanel.ReportDesigner = null;
            // 
            // DesignerForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AllowDrop = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(166)))), ((int)(((byte)(154)))));
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.filePanel);
            this.Name = "DesignerForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DesignerForm_FormClosing);
            this.Load += new System.EventHandler(this.DesignerForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DesignerForm_KeyDown);
            this.mainPanel.ResumeLayout(false);
            this.designPanel.ResumeLayout(false);
            this.rightSplitContainer.Panel1.ResumeLayout(false);
            this.rightSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rightSplitContainer)).EndInit();
            this.rightSplitContainer.ResumeLayout(false);
            this.leftSplitContainer.Panel1.ResumeLayout(false);
            this.leftSplitContainer.Panel1.PerformLayout();
            this.leftSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.leftSplitContainer)).EndInit();
            this.leftSplitContainer.ResumeLayout(false);
            this.designerPanel.ResumeLayout(false);
            this.ribbonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
    }
}
