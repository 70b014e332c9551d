/*
 * Fixed-width combo box of font sizes read from resource strings. FontSize parses the selected
 * text as an integer and falls back to 8 when nothing is selected; the setter selects by the
 * number's text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	internal class FontSizeToolBtn : ToolStripComboBox
	{
		private int defaultSize = 8;

		public FontSizeToolBtn()
		{
			AutoSize = false;
			Size = new Size(40, 20);

			// There are sixteen entries, and each must be integer text because the getter runs
			// int.Parse on it, which throws FormatException otherwise.
			if (! DesignMode && System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
				ComboBox.Items.AddRange(new object[] {
					Chart.Win.Support.ResourceLookup.LookupValue(90975), Chart.Win.Support.ResourceLookup.LookupValue(90945),
					Chart.Win.Support.ResourceLookup.LookupValue(90947), Chart.Win.Support.ResourceLookup.LookupValue(90950),
					Chart.Win.Support.ResourceLookup.LookupValue(90953), Chart.Win.Support.ResourceLookup.LookupValue(90956),
					Chart.Win.Support.ResourceLookup.LookupValue(90959), Chart.Win.Support.ResourceLookup.LookupValue(90994),
					Chart.Win.Support.ResourceLookup.LookupValue(90997), Chart.Win.Support.ResourceLookup.LookupValue(91000),
					Chart.Win.Support.ResourceLookup.LookupValue(91003), Chart.Win.Support.ResourceLookup.LookupValue(91006),
					Chart.Win.Support.ResourceLookup.LookupValue(90977), Chart.Win.Support.ResourceLookup.LookupValue(90980),
					Chart.Win.Support.ResourceLookup.LookupValue(90983), Chart.Win.Support.ResourceLookup.LookupValue(90986)});
            
            DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public int FontSize
		{
			get
			{
				if (SelectedItem == null)
					return defaultSize;
				else
					return int.Parse(SelectedItem.ToString());
			}
			set
			{
				// Matching is by string, so a value of 12 selects only an entry whose text is
				// exactly "12".
				SelectedItem = value.ToString();
			}
		}

		protected override void OnDropDownClosed(EventArgs e)
		{
			// Returns focus to the owning tool strip after the list closes.
			Parent.Focus();
		}
	}

}
