/*
 * Toolbar combo box listing the names of all installed font families at run time; FontName reads
 * or selects an entry by name, and OnDropDownClosed returns focus to the parent tool strip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal class FontNameToolBtn : System.Windows.Forms.ToolStripComboBox
	{
		/// <summary>
		/// The first installed family is returned when nothing is selected.
		/// </summary>
		private string defaultName = FontFamily.Families.First().Name;

		public FontNameToolBtn()
		{
			AutoSize = true;

			if(!DesignMode && LicenseManager.UsageMode != LicenseUsageMode.Designtime)
				ComboBox.Items.AddRange(FontFamily.Families.Select(f => f.Name).ToArray());

			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public string FontName
		{
			get
			{
				if(this.SelectedItem == null)
					return defaultName;
				else
					return this.SelectedItem.ToString();
			}
			set { this.SelectedItem = value.ToString(); }
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			this.Parent.Focus();
		}
	}
}
