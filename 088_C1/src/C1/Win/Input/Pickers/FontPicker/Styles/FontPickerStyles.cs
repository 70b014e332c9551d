using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Input.Pickers.Styles;
using C1.Win.Input.Pickers.FontPicker;

namespace C1.Win.Input.Pickers.FontPicker.Styles
{
	/// <summary>
	/// Font picker styles.
	/// </summary>
	internal class FontPickerStyles : DropDownControlStyles<PickerDropDownStyle>
	{
		#region C1FontPickerStyles

		/// <summary>
		/// Create new instance of the <see cref="FontPickerStyles">FontPickerStyles</see> class.
		/// </summary>
		/// <param name="themeProvider">Theme provider.</param>
		internal FontPickerStyles(BaseThemeProvider themeProvider)
			: base(themeProvider)
		{
			// Root path of this control's theme entries. Backslashes separate the levels.
			Root = "C1Input\\C1FontPicker";
			// Gives the drop-down a fresh PickerDropDownStyle of its own.
			DropDown = new PickerDropDownStyle();
		}

		#endregion
	}
}
