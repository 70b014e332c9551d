/*
 * Combo box listing the installed font family names. FontName returns the selected name, or the
 * first installed family's name when nothing is selected.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class FontNameToolBtn : ToolStripComboBox
	{
		private string defaultName = FontFamily.Families.First().Name;

		public FontNameToolBtn()
		{
			AutoSize = true;
			
			// Names are loaded only at runtime, so the designer shows an empty list.
			if (! DesignMode && System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
				ComboBox.Items.AddRange(FontFamily.Families.Select(f =>(object) f.Name).ToArray());
            
            DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public string FontName 
		{
			get
			{
				if (SelectedItem == null)
					return defaultName;
				else
					return SelectedItem.ToString();
			}
			set
			{
				// A null value throws NullReferenceException from ToString.
				SelectedItem = value.ToString();
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			Parent.Focus();
		}
	}
}
