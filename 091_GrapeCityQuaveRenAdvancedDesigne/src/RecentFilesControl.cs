/*
 * Shows recently opened reports as rows of a details list view and opens the chosen one through
 * the owning FilePanel. The list is filled from RecentFilesService when the control is built and
 * refilled whenever the service raises RecentFilesChanged. Each row is matched to a FileInfo in
 * _recentFiles by its index. Enter or a double-click opens that file, and Escape disables the file
 * panel. Opening needs FilePane to be set, and closing calls it directly.
 */
using GrapeCity.QuaveRen.AdvancedDesigner.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
    internal class RecentFilesControl : UserControl, IColorScheme
    {
        private IContainer components;
        private Label recentFilesTitle;
        private BorderlessListView recentFilesListView;
        private ImageList imageList;
        private ColumnHeader ReportIcon;
        private ColumnHeader ReportName;
        private ColumnHeader ReportChangedDate;
        private ColumnHeader ReportPath;
        private Panel panel1;
        private ToolTip toolTip;
        
        /// <summary>
        /// FileInfo objects for the rows, inserted at the front just as the rows are, so a row's
        /// position is used to find its file.
        /// </summary>
        private List<FileInfo> _recentFiles = new List<FileInfo>();

        public FilePanel FilePane { get; set; }
        
        public RecentFilesControl()
        {
            InitializeComponent();
            
            FillRecentFilesListView();

            // Whenever the service's list changes, the handler refills the view from scratch.
            RecentFilesService.RecentFilesChanged += FillRecentFilesListView;
        }

        private void FillRecentFilesListView()
        {
            recentFilesListView.Items.Clear();
            List<RecentFile> recentFiles = RecentFilesService.GetRecentFilesNames();
            
            // A null result leaves the just-cleared view empty.
            if (recentFiles == null)
            {
                return;
            }

            foreach (var r in recentFiles)
            {
                var reportFile = new FileInfo(r.filePath);
                // Each entry goes in at index 0, so the last one returned ends up at the top. The
                // first column has no text; the report type's numeric value picks the image from
                // imageList slots 0, 1 and 2.
                var item = recentFilesListView.Items.Insert(0, null, (int)r.reportType);
                // The sub-items follow the column order: the name without its extension, then the
                // folder, then the last write time.
                item.SubItems.Add(Path.GetFileNameWithoutExtension(reportFile.Name));
                item.SubItems.Add(reportFile.Directory.FullName);
                item.SubItems.Add(reportFile.LastWriteTime.ToString());
                item.ToolTipText = r.filePath;
                _recentFiles.Insert(0, reportFile);
            }
        }

        internal void SelectFirst()
        {
            var numItems = recentFilesListView.Items.Count;
            if (numItems > 0)
            {
                recentFilesListView.Items[0].Selected = true;
                recentFilesListView.Select();
            }
        }

        private void recentFilesListView_DoubleClick(object sender, EventArgs e)
        {
            OpenSelectedReport();
        }

        private void recentFilesListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                OpenSelectedReport();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                CloseFilePanel();
            }
        }

        private void OpenSelectedReport()
        {
            FilePanel parentPane = FilePane;

            var selCount = recentFilesListView.SelectedItems.Count;
            if (selCount > 0 && parentPane != null)
            {
                // Maps the selected row back to its FileInfo by the row's position in the view.
                System.IO.FileInfo reportFile = _recentFiles[recentFilesListView.Items.IndexOf(recentFilesListView.SelectedItems[0])];

                // FileInfo keeps the file state it first read, so Refresh is needed before Exists
                // can notice a file that was deleted or moved after the list was filled.
                reportFile.Refresh();

                if (!reportFile.Exists)
                {
                    MessageBox.Show($"{Resources.FileNotFound}\r\n{reportFile.FullName}", Resources.DesignerFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            
                // The panel is disabled before the save prompt, so it stays disabled even if
                // ConfirmSaveChanges returns false and nothing loads.
                FilePane.EnablePanel(false);

                if (!FilePane.ConfirmSaveChanges(this))
                {
                    return;
                }

                FilePane.TryLoadReport(reportFile.FullName, false);
            }
        }

        private void RecentFilesControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseFilePanel();
            }
        }

        private void CloseFilePanel()
        {
            FilePane.EnablePanel(false);
        }

        #region IColorScheme
        /// <summary>
        /// Only the title label takes the scheme color; the list keeps the colors set in
        /// InitializeComponent.
        /// </summary>
        public void SetColor(Color color)
        {
            recentFilesTitle.ForeColor = color;
        }
        #endregion

        private void recentFilesListView_SizeChanged(object sender, EventArgs e)
        {
            const int pathColumnDefaultWidth = 400;
            const int padding = 20;

            // This is the space for columns 1 and 2: the view width minus the icon and date
            // columns and a 20-pixel margin. For example, 700 - 40 - 140 - 20 = 500, split 250 and
            // 250; at 1000 wide the result is 800, so column 1 gets 400 and column 2 the other
            // 400.
            var width = recentFilesListView.Width - recentFilesListView.Columns[0].Width - recentFilesListView.Columns[3].Width - padding;

            if (width < pathColumnDefaultWidth * 2)
            {
                recentFilesListView.Columns[1].Width = width / 2;
                // Column 2 takes the remainder after integer halving, so an odd width of 501 gives
                // 250 and 251.
                recentFilesListView.Columns[2].Width = width - recentFilesListView.Columns[1].Width;
                return;
            }

            recentFilesListView.Columns[1].Width = pathColumnDefaultWidth;
            recentFilesListView.Columns[2].Width = width - pathColumnDefaultWidth;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecentFilesControl));
            recentFilesTitle = new System.Windows.Forms.Label();
            recentFilesListView = new BorderlessListView();
            ReportIcon = new System.Windows.Forms.ColumnHeader();
            ReportName = new System.Windows.Forms.ColumnHeader();
            ReportPath = new System.Windows.Forms.ColumnHeader();
            ReportChangedDate = new System.Windows.Forms.ColumnHeader();
            imageList = new System.Windows.Forms.ImageList(components);
            panel1 = new System.Windows.Forms.Panel();
            toolTip = new System.Windows.Forms.ToolTip(components);
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // recentFilesTitle
            // 
            resources.ApplyResources(recentFilesTitle, "recentFilesTitle");
            recentFilesTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(102)))), ((int)(((byte)(153)))));
            recentFilesTitle.Name = "recentFilesTitle";
            // 
            // recentFilesListView
            // 
            resources.ApplyResources(recentFilesListView, "recentFilesListView");
            recentFilesListView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            recentFilesListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            recentFilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { ReportIcon, ReportName, ReportPath, ReportChangedDate });
            recentFilesListView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            recentFilesListView.FullRowSelect = true;
            recentFilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            recentFilesListView.LargeImageList = imageList;
            recentFilesListView.MultiSelect = false;
            recentFilesListView.Name = "recentFilesListView";
            recentFilesListView.ShowItemToolTips = true;
            recentFilesListView.SmallImageList = imageList;
            recentFilesListView.StateImageList = imageList;
            recentFilesListView.TileSize = new System.Drawing.Size(200, 34);
            recentFilesListView.UseCompatibleStateImageBehavior = false;
            recentFilesListView.View = System.Windows.Forms.View.Details;
            recentFilesListView.SizeChanged += recentFilesListView_SizeChanged;
            recentFilesListView.DoubleClick += new System.EventHandler(recentFilesListView_DoubleClick);
            recentFilesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(recentFilesListView_KeyDown);
            // 
            // ReportIcon
            // 
            resources.ApplyResources(ReportIcon, "ReportIcon");
            // 
            // ReportName
            // 
            resources.ApplyResources(ReportName, "ReportName");
            // 
            // ReportPath
            // 
            resources.ApplyResources(ReportPath, "ReportPath");
            // 
            // ReportChangedDate
            // 
            resources.ApplyResources(ReportChangedDate, "ReportChangedDate");
            // 
            // imageList
            // 
            imageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList.ImageStream");
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, "SectionReport.png");
            imageList.Images.SetKeyName(1, "PageReport.png");
            imageList.Images.SetKeyName(2, "RdlReport.png");
            // 
            // panel1
            // 
            panel1.Controls.Add(recentFilesTitle);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // RecentFilesControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(recentFilesListView);
            Controls.Add(panel1);
            Name = "RecentFilesControl";
            KeyDown += new System.Windows.Forms.KeyEventHandler(RecentFilesControl_KeyDown);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
