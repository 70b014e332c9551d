/*
 * Keeps the recent-files list in the designer's session settings as "path,Type" strings, oldest
 * first and capped at 30, and parses them back into RecentFile values. AddToRecentFiles saves the
 * settings and then raises RecentFilesChanged so that listeners such as RecentFilesControl reload.
 */
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    internal struct RecentFile
    {
        public string filePath;
        public DesignerReportType reportType;
        public RecentFile(string path, DesignerReportType type)
        {
            filePath = path;
            reportType = type;
        }
    }
    internal static class RecentFilesManager
    {
        const int maxSavedCount = 30;

        /// <summary>
        /// Public static delegate invoked after each AddToRecentFiles; it is null when there are no
        /// subscribers, hence the ?. call.
        /// </summary>
        public static Action RecentFilesChanged;

        public static List<RecentFile> GetRecentFilesNames()
        {
            List<RecentFile> result = new List<RecentFile>();
            var recentFiles = DesignerForm.Instance.SessionManager.Settings.RecentFiles;
            DesignerReportType reportType;
            if (recentFiles != null && recentFiles.Count > 0)
            {
                foreach (string recentFile in recentFiles)
                {
                    // paths may contain comma characters, so only the last comma separates the report type
                    var separatorIndex = recentFile.LastIndexOf(',');
                    // Entries with no comma are skipped. The text after the last comma picks the
                    // type, and anything other than Page or Section, including Rdl, maps to Rdl.
                    if (separatorIndex >= 0)
                    {
                        switch (recentFile.Substring(separatorIndex + 1))
                        {
                            case "Page": reportType = DesignerReportType.Page; break;
                            case "Section": reportType = DesignerReportType.Section; break;
                            default: reportType = DesignerReportType.Rdl; break;
                        }
                        result.Add(new RecentFile(recentFile.Substring(0, separatorIndex), reportType));
                    }
                }
            }
            return result;
        }

        public static void AddToRecentFiles(RecentFile currentFile)
        {
            var sessionManager = DesignerForm.Instance.SessionManager;
            if (sessionManager.Settings.RecentFiles == null)
            {
                sessionManager.Settings.RecentFiles = new System.Collections.Specialized.StringCollection();
            }
            var sc = sessionManager.Settings.RecentFiles;
            // Uses the enum name as the suffix, which is what GetRecentFilesNames matches, e.g.
            // report.rdlx,Page.
            string path = currentFile.filePath + "," + currentFile.reportType.ToString();
            // A path already present is removed and added again at the end, so reopening a file
            // moves it to most recent without growing the list.
            if (sc.Contains(path))
            {
                sc.RemoveAt(sc.IndexOf(path));
            }
            sc.Add(path);
            // At most one entry can go over the cap per call, so dropping index 0, the oldest, is
            // enough: 30 stored plus a new one gives 31, trimmed back to 30.
            if (sc.Count > maxSavedCount)
            {
                sc.RemoveAt(0);
            }
            sessionManager.SaveSettings();
            RecentFilesChanged?.Invoke();
        }
    }
}
