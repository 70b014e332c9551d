/*
 * Keeps a most-recent-first list of opened file paths, capped at 17, and stores it in the
 * application's per-user registry key as values RecentDocument0, RecentDocument1 and so on.
 * AddHistory moves a repeated path to the front, SaveHistory rewrites the stored values from the
 * list, and LoadHistory rebuilds the list through AddHistory. GetShortFileName trims a path to fit
 * a given drawing width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

#nullable disable
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    internal class HistoryHandler
    {
        private const int maxHistoryNum = 17;
        private List<HistoryItem> _oHistoryItem;

        public HistoryHandler()
        {
            _oHistoryItem = new List<HistoryItem>();
        }

        public List<HistoryItem> HistoryItems { get => _oHistoryItem; set => _oHistoryItem = value; }

        /// <summary>
        /// Exact, case-sensitive match against each item's full path; returns the first matching
        /// index or -1.
        /// </summary>
        private int HasFileName(string filename)//看該filename是否存在
        {
            for (int i = 0; i < HistoryItems.Count; i++)
            {
                if (filename.Equals(HistoryItems[i].Text))
                {
                    return i;//return In-index
                }
            }
            return -1;
        }

        public void AddHistory(string path)
        {
            int index = -1;
            index = HasFileName(path);
            if (index == -1) //not exist
            {
                HistoryItem item = new HistoryItem(path);
                HistoryItems.Insert(0, item);
                // Inserting at 0 can raise the count to 18; removing index 17 drops the oldest
                // entry.
                if (HistoryItems.Count > maxHistoryNum)
                {
                    HistoryItems.RemoveAt(maxHistoryNum);
                }
            }
            else
            {
                // A repeated path is replaced by a new item at the front, so a path added twice
                // appears once.
                HistoryItems.RemoveAt(index);
                HistoryItem newitem = new HistoryItem(path);
                HistoryItems.Insert(0, newitem);
            }
        }

        public void SaveHistory()
        {
            // All 17 slots are cleared first, without throwing for missing ones, so entries from a
            // longer earlier list do not survive saving a shorter one.
            for (int i = 0; i < maxHistoryNum; i++)
            {
                Application.UserAppDataRegistry.DeleteValue("RecentDocument" + i.ToString(), false);
            }
            for (int i = 0; i < HistoryItems.Count; i++)
            {
                Application.UserAppDataRegistry.SetValue("RecentDocument" + i.ToString(), HistoryItems[i].Text);
            }
        }

        public void LoadHistory()
        {
            HistoryItems.Clear();

            // Reads from the highest index down so that each AddHistory insert at 0 leaves
            // RecentDocument0 first; the upper bound is the key's total value count.
            for (int i = Application.UserAppDataRegistry.ValueCount - 1; i >= 0; i--)
            {
                string filename = Application.UserAppDataRegistry.GetValue("RecentDocument" + i.ToString()) as string;
                if (filename != null)
                {
                    AddHistory(filename);
                }
            }
        }

        internal string GetShortFileName(string fullFileName, int panelWidth, Graphics g)
        {
            string shortFileName = "";
            int i;
            float DotLength = g.MeasureString("...", Control.DefaultFont).Width;
            // Drops characters from the end until the rest plus "..." measures under panelWidth; a
            // path that fits with that room is returned whole without the ellipsis. If no prefix
            // fits, the loop ends holding the first character and "..." is still appended.
            for (i = 0; i < fullFileName.Length; i++)
            {
                shortFileName = fullFileName.Substring(0, fullFileName.Length - i);
                if ((g.MeasureString(shortFileName, Control.DefaultFont).Width + DotLength) < panelWidth)
                {
                    break;
                }
            }
            if (i > 0)
            {
                shortFileName += "...";
            }
            return shortFileName;
        }

    }
}
