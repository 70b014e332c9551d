/*
 * One entry in the recent-file list: Text holds the full path, ShowText the name to display, and
 * ImageHover an image this class never sets.
 */
using System.IO;
using System.Drawing;

#nullable disable
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    ///  HistoryItem class
    /// </summary>
    internal class HistoryItem
    {
        public string Text;
        public string ShowText;
        public Image ImageHover;


        /// <summary>
        ///  History item constructor
        /// </summary>
        public HistoryItem(string text)
        {
            Text = text;
            // Path.GetFileName keeps only the last segment, e.g. C:\docs\a.xlsx shows as a.xlsx.
            ShowText = Path.GetFileName(text);
        }

        /// <summary>
        ///  History item constructor
        /// </summary>
        public HistoryItem(string text, string filename)
        {
            Text = text;
            ShowText = filename;
        }

        /// <summary>
        ///  ToString override
        /// </summary>
        public override string ToString()
        {
            // A path ending in a separator yields an empty ShowText, so the full path is shown
            // instead.
            if (string.IsNullOrEmpty(ShowText))
                return Text;
            else
                return ShowText;

        }
    }
}
