/*
 * Lists recently opened reports, newest first, and opens the chosen one through FilePane on
 * double-click or Enter; Escape closes the panel. The list is rebuilt on load and whenever
 * RecentFilesManager raises RecentFilesChanged. Each row's FileInfo is kept in _recentFiles at the
 * same index as its row, so OpenSelectedReport can map a selected row back to its file.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal partial class RecentFilesControl : UserControl, IColorScheme
    {
        public FilePanel FilePane { get; set; }
        /// <summary>
        /// Indexed in parallel with the list view rows; both receive new entries at position 0 in
        /// the same loop.
        /// </summary>
        List<FileInfo> _recentFiles = new List<FileInfo>();
        public RecentFilesControl()
        {
            InitializeComponent();
            // Refills the list each time AddToRecentFiles records a file.
            RecentFilesManager.RecentFilesChanged += FillRecentFilesListView;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillRecentFilesListView();
        }

        private void FillRecentFilesListView()
        {
            recentFilesListView.Items.Clear();
            // Settings store entries oldest first, so inserting every entry at index 0 leaves the
            // most recent file at the top.
            var recentFilesNames = RecentFilesManager.GetRecentFilesNames();
            if (recentFilesNames != null)
                foreach (var item in recentFilesNames)
                {
                    var fileInfo = new FileInfo(item.filePath);
                    // The image index is the numeric value of reportType. It matches the
                    // designer's image list (SectionReport, PageReport, RdlReport at 0, 1, 2) only
                    // if the enum values follow that order.
                    var li = recentFilesListView.Items.Insert(0, null, (int)item.reportType);
                    // Subitems fill the name, folder and last-write columns; the row's own text,
                    // in the icon column, is null.
                    li.SubItems.Add(Path.GetFileNameWithoutExtension(fileInfo.Name));
                    li.SubItems.Add(fileInfo.Directory.FullName);
                    li.SubItems.Add(fileInfo.LastWriteTime.ToString());
                    li.ToolTipText = item.filePath;
                    _recentFiles.Insert(0, fileInfo);
                }
        }

        internal void SelectFirst()
        {
            if (recentFilesListView.Items.Count > 0)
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
            if (e.KeyCode == Keys.Return)
            {
                OpenSelectedReport();
            }
            if (e.KeyCode == Keys.Escape)
            {
                CloseFilePanel();
            }
        }

        private void OpenSelectedReport()
        {
            if (recentFilesListView.SelectedItems.Count > 0 && FilePane != null)
            {
                // The selected row's position in the list view is its index into _recentFiles.
                var fileInfo = _recentFiles[recentFilesListView.Items.IndexOf(recentFilesListView.SelectedItems[0])];
                // Refresh rereads the file's state so Exists reflects the disk now, not when the
                // list was built. A missing file only triggers a warning and stays in the list.
                fileInfo.Refresh();
                if (!fileInfo.Exists)
                {
                    MessageBox.Show(AdvancedResources.FileNotFound + "\r\n" + fileInfo.FullName, AdvancedResources.DesignerFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                FilePane.EnablePanel(false);
                // The panel is disabled before the save prompt. If the prompt returns false,
                // nothing is loaded.
                if (!FilePane.ConfirmSaveChanges(this)) return;
                FilePane.TryLoadReport(fileInfo.FullName, false);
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

        public void SetColor(Color color)
        {
            recentFilesTitle.ForeColor = color;
        }

        private void recentFilesListView_SizeChanged(object sender, EventArgs e)
        {
            int maxFirstColumnWidth = 400;
            int margin = 20;
            // The name and path columns share what is left after the icon and date columns and a
            // 20-pixel margin. E.g. width 700 with columns 0 and 3 at 40 and 140 leaves 500, split
            // 250 and 250. At width 1000 it leaves 800, which is not below 800, so column 1 is
            // capped at 400 and column 2 gets the other 400.
            int availableWidth = recentFilesListView.Width - recentFilesListView.Columns[0].Width - recentFilesListView.Columns[3].Width - margin;
            if (availableWidth < maxFirstColumnWidth * 2)
            {
                recentFilesListView.Columns[1].Width = availableWidth / 2;
                recentFilesListView.Columns[2].Width = availableWidth - recentFilesListView.Columns[1].Width;
            }
            else
            {
                recentFilesListView.Columns[1].Width = maxFirstColumnWidth;
                recentFilesListView.Columns[2].Width = availableWidth - maxFirstColumnWidth;
            }
        }
    }
}
