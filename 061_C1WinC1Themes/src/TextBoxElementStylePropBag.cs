/*
 * Defines the style of a text box element: a font, padding, margins and border thickness, an
 * integer Corners value, and one state style bag each for Default, Hot, Selected, HotSelected and
 * Disabled. The layout matches the clickable style, with selected states in place of pressed ones.
 */
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;
using System.Resources;
using System.Drawing.Design;
using System.ComponentModel;
using C1.Win.C1Themes;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TextBoxElementStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new FontProp() { Name = "Font" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Padding" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Margins" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Border" }); // NOXLATE
			Children.AddInt(new IntProp() { Name = "Corners" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Default" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Hot" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Selected" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "HotSelected" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Disabled" }); // NOXLATE
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				// Reports the InitChildren attribute, in line with the override above.
				return ThemeItemAttrs.InitChildren;
			}
		}

	}
}
