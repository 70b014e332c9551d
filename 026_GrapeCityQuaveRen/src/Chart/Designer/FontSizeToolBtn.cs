/*
 * Fixed-size 40x20 toolbar combo box offering sixteen font sizes from 8 to 72, stored as strings
 * and converted to and from int by FontSize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class FontSizeToolBtn : System.Windows.Forms.ToolStripComboBox
	{
		private int defaultSize = 8;

		public FontSizeToolBtn()
		{
			AutoSize = false;
			Size = new System.Drawing.Size(40, 20);

			if(!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
				ComboBox.Items.AddRange(new string[] {"8", "9", "10", "11", "12", "14", "16", "18",
															"20", "22", "24", "26", "28", "36", "48", "72"});
      
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public int FontSize
		{
			get
			{
				// Nothing selected yields 8.
				if (this.SelectedItem == null)
					return defaultSize;
				else
					return int.Parse(this.SelectedItem.ToString());
			}
			// Selection is by string, so a size not in the list, such as 13, matches no entry.
			set	{ this.SelectedItem = value.ToString(); }
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			this.Parent.Focus();
		}
	}
}
