using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	partial class FlatRibbonTitle
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FlatRibbonTitle));
			this.tabPanel = new System.Windows.Forms.Panel();
			this.layoutBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.rtbBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.propertyGridTab = new FlatRibbonTab();
			this.libraryTab = new FlatRibbonTab();
			this.scriptEditorBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.reportExplorerTab = new FlatRibbonTab();
			this.groupsTab = new FlatRibbonTab();
			this.layersTab = new FlatRibbonTab();
			this.reportBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.homeBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.fileBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.toolBoxPanel = new System.Windows.Forms.Panel();
			this.menuLabel = new System.Windows.Forms.Label();
			this.expandToolBoxBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tabPanel.SuspendLayout();
			this.toolBoxPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPanel
			// 
			this.tabPanel.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.tabPanel.Controls.Add(this.rtbBtn);
			this.tabPanel.Controls.Add(this.propertyGridTab);
			this.tabPanel.Controls.Add(this.libraryTab);
			this.tabPanel.Controls.Add(this.scriptEditorBtn);
			this.tabPanel.Controls.Add(this.reportExplorerTab);
			this.tabPanel.Controls.Add(this.groupsTab);
			this.tabPanel.Controls.Add(this.layersTab);
			this.tabPanel.Controls.Add(this.reportBtn);
			this.tabPanel.Controls.Add(this.layoutBtn);
			this.tabPanel.Controls.Add(this.homeBtn);
			this.tabPanel.Controls.Add(this.fileBtn);
			this.tabPanel.Controls.Add(this.toolBoxPanel);
			resources.ApplyResources(this.tabPanel, "tabPanel");
			this.tabPanel.Name = "tabPanel";
			// 
			// layoutBtn
			// 
			this.layoutBtn.Active = false;
			this.layoutBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.layoutBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.layoutBtn, "layoutBtn");
			this.layoutBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.layoutBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.layoutBtn.HoverColor = System.Drawing.Color.Empty;
			this.layoutBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.layoutBtn.IsTextShown = true;
			this.layoutBtn.Name = "layoutBtn";
			this.layoutBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.layoutBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.layoutBtn.UseVisualStyleBackColor = false;
			this.layoutBtn.Click += new System.EventHandler(this.aligmentBtn_Click);
			// 
			// rtbBtn
			// 
			this.rtbBtn.Active = false;
			this.rtbBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.rtbBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.rtbBtn, "rtbBtn");
			this.rtbBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.rtbBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.rtbBtn.HoverColor = System.Drawing.Color.Empty;
			this.rtbBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.rtbBtn.IsTextShown = true;
			this.rtbBtn.Name = "rtbBtn";
			this.rtbBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.rtbBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.rtbBtn.UseVisualStyleBackColor = false;
			this.rtbBtn.Click += new System.EventHandler(this.RtbBtn_Click);
			// 
			// propertyGridTab
			// 
			this.propertyGridTab.ActiveIcon = Resources.properties_icon;
			resources.ApplyResources(this.propertyGridTab, "propertyGridTab");
			this.propertyGridTab.ButtonText = Resources.PropertyGrid;
			this.propertyGridTab.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.propertyGridTab.InActiveIcon = Resources.properties_icon_inactive;
			this.propertyGridTab.Name = "propertyGridTab";
			// 
			// libraryTab
			// 
			this.libraryTab.ActiveIcon = Resources.library_icon;
			resources.ApplyResources(this.libraryTab, "libraryTab");
			this.libraryTab.ButtonText = Resources.Library;
			this.libraryTab.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.libraryTab.InActiveIcon = Resources.library_icon_inactive;
			this.libraryTab.Name = "libraryTab";
			// 
			// scriptEditorBtn
			// 
			this.scriptEditorBtn.Active = false;
			this.scriptEditorBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.scriptEditorBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.scriptEditorBtn, "scriptEditorBtn");
			this.scriptEditorBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.scriptEditorBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.scriptEditorBtn.HoverColor = System.Drawing.Color.Empty;
			this.scriptEditorBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.scriptEditorBtn.IsTextShown = true;
			this.scriptEditorBtn.Name = "scriptEditorBtn";
			this.scriptEditorBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.scriptEditorBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.scriptEditorBtn.Text = Resources.ScriptEditor;
			this.scriptEditorBtn.UseVisualStyleBackColor = false;
			this.scriptEditorBtn.Click += new System.EventHandler(this.scriptEditorBtn_Click);
			// 
			// reportExplorerTab
			// 
			this.reportExplorerTab.ActiveIcon = null;
			resources.ApplyResources(this.reportExplorerTab, "reportExplorerTab");
			this.reportExplorerTab.ButtonText = Resources.ReportExplorer;
			this.reportExplorerTab.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.reportExplorerTab.InActiveIcon = Resources.icon_explorer;
			this.reportExplorerTab.Name = "reportExplorerTab";
			// 
			// groupsTab
			// 
			this.groupsTab.ActiveIcon = Resources.icon_group_editor;
			resources.ApplyResources(this.groupsTab, "groupsTab");
			this.groupsTab.ButtonText = Resources.GroupEditor;
			this.groupsTab.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.groupsTab.InActiveIcon = Resources.icon_group_editor;
			this.groupsTab.Name = "groupsTab";
			// 
			// layersTab
			// 
			this.layersTab.ActiveIcon = Resources.layers_icon;
			resources.ApplyResources(this.layersTab, "layersTab");
			this.layersTab.ButtonText = Resources.LayersEditor;
			this.layersTab.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.layersTab.InActiveIcon = Resources.layers_icon_inactive;
			this.layersTab.Name = "layersTab";
			// 
			// reportBtn
			// 
			this.reportBtn.Active = false;
			this.reportBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.reportBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.reportBtn, "reportBtn");
			this.reportBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.reportBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.reportBtn.HoverColor = System.Drawing.Color.Empty;
			this.reportBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.reportBtn.IsTextShown = true;
			this.reportBtn.Name = "reportBtn";
			this.reportBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.reportBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.reportBtn.Text = Resources.Report;
			this.reportBtn.UseVisualStyleBackColor = false;
			this.reportBtn.Click += new System.EventHandler(this.reportBtn_Click);
			// 
			// homeBtn
			// 
			this.homeBtn.Active = false;
			this.homeBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.homeBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.homeBtn, "homeBtn");
			this.homeBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.homeBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.homeBtn.HoverColor = System.Drawing.Color.Empty;
			this.homeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.homeBtn.IsTextShown = true;
			this.homeBtn.Name = "homeBtn";
			this.homeBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.homeBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.homeBtn.Text = Resources.Home;
			this.homeBtn.UseVisualStyleBackColor = false;
			this.homeBtn.Click += new System.EventHandler(this.homeBtn_Click);
			// 
			// fileBtn
			// 
			this.fileBtn.Active = false;
			this.fileBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.fileBtn.ActiveFontColor = System.Drawing.Color.FromArgb(38, 166, 154);
			resources.ApplyResources(this.fileBtn, "fileBtn");
			this.fileBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.fileBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.fileBtn.HoverColor = System.Drawing.Color.Empty;
			this.fileBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.fileBtn.IsTextShown = true;
			this.fileBtn.Name = "fileBtn";
			this.fileBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.fileBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.fileBtn.Text = Resources.File;
			this.fileBtn.UseVisualStyleBackColor = false;
			this.fileBtn.Click += new System.EventHandler(this.fileBtn_Click);
			// 
			// toolBoxPanel
			// 
			this.toolBoxPanel.Controls.Add(this.menuLabel);
			this.toolBoxPanel.Controls.Add(this.expandToolBoxBtn);
			resources.ApplyResources(this.toolBoxPanel, "toolBoxPanel");
			this.toolBoxPanel.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.toolBoxPanel.Name = "toolBoxPanel";
			// 
			// menuLabel
			// 
			resources.ApplyResources(this.menuLabel, "menuLabel");
			this.menuLabel.Name = "menuLabel";
			// 
			// expandToolBoxBtn
			// 
			this.expandToolBoxBtn.Active = false;
			this.expandToolBoxBtn.ActiveColor = System.Drawing.Color.FromArgb(241, 241, 241);
			this.expandToolBoxBtn.ActiveFontColor = System.Drawing.Color.FromArgb(34, 34, 34);
			resources.ApplyResources(this.expandToolBoxBtn, "expandToolBoxBtn");
			this.expandToolBoxBtn.BackColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.expandToolBoxBtn.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.expandToolBoxBtn.HoverColor = System.Drawing.Color.Empty;
			this.expandToolBoxBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.expandToolBoxBtn.Image = Resources.menu_thin_fill;
			this.expandToolBoxBtn.IsTextShown = false;
			this.expandToolBoxBtn.Name = "expandToolBoxBtn";
			this.expandToolBoxBtn.NonActiveColor = System.Drawing.Color.FromArgb(38, 166, 154);
			this.expandToolBoxBtn.NonActiveFontColor = System.Drawing.Color.WhiteSmoke;
			this.expandToolBoxBtn.UseVisualStyleBackColor = false;
			this.expandToolBoxBtn.Click += new System.EventHandler(this.expandToolBoxBtn_Click);
			// 
			// FlatRibbonTitle
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabPanel);
			this.Name = "FlatRibbonTitle";
			this.tabPanel.ResumeLayout(false);
			this.tabPanel.PerformLayout();
			this.toolBoxPanel.ResumeLayout(false);
			this.toolBoxPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel tabPanel;
		private FlatRibbonTab layersTab;
		private FlatRibbonTab libraryTab;
		private FlatRibbonTab groupsTab;
		private FlatRibbonTab reportExplorerTab;
		private FlatRibbonTab propertyGridTab;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton reportBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton homeBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton fileBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton expandToolBoxBtn;
		private System.Windows.Forms.Panel toolBoxPanel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Label menuLabel;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton scriptEditorBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton rtbBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.HoverButton layoutBtn;
	}
}
