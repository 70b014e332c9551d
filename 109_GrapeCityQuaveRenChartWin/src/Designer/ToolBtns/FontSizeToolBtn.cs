/*
 * Fixed-size toolbar combo box offering common font point sizes from 8 to 72, listed only outside
 * design time. FontSize parses the selected string and falls back to 8 while nothing is selected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    class FontSizeToolBtn : ToolStripComboBox
    {
        private int defaultSize;
        public FontSizeToolBtn() : base()
        {
            defaultSize = 8;
            AutoSize = false;
            Size = new Size(40, 20);
            // At design time the list stays empty, and the method returns early after setting the
            // same drop-down style.
            if (DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                return;
            }
            this.ComboBox.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72" });
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public int FontSize
        {
            get
            {
                if (this.SelectedItem == null)
                    return defaultSize;
                return int.Parse(SelectedItem.ToString());
            }
            set
            {
                // The items are strings, so the number is converted to text to match them.
                SelectedItem = value.ToString();
            }
        }
        protected override void OnDropDownClosed(EventArgs e)
        {
            ((Control)Parent).Focus();
        }

    }
}
