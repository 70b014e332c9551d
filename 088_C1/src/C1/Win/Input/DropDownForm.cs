using System.Drawing;
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input
{
	/// <summary>
	/// The pop-up of the pickers (ColorPickerDropDownForm, FontFamilyDropDownForm): it hosts the view its owner
	/// puts in Control and takes that view's size; the theme's drop-down corners round it. Written from its callers.
	/// </summary>
	internal class DropDownForm : DropDownFormBase
	{
		public DropDownForm(C1DropDownControlBase owner)
			: base(owner)
		{
		}

		public override void ApplyStyle(BaseStyle style, int dpi)
		{
			IDropDown<Styles.DropDownStyle> dropDownStyles = style as IDropDown<Styles.DropDownStyle>;
			if (dropDownStyles != null)
			{
				Corners = dropDownStyles.DropDown.Corners;
			}
		}

		protected override Size GetContentSize()
		{
			return Control == null ? Size.Empty : Control.Size;
		}
	}
}
