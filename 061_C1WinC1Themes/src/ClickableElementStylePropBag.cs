/*
 * Defines the style of a clickable element as named children: a font, padding, margins and border
 * thickness, an integer Corners value, and one state style bag each for the Default, Hot, Pressed,
 * HotPressed and Disabled states.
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
	public class ClickableElementStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			// Names are the keys for looking children up in Children, as StylePropBag's accessors
			// show, so renaming one breaks lookups by the old name.
			Children.AddInt(new FontProp() { Name = "Font" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Padding" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Margins" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Border" }); // NOXLATE
			Children.AddInt(new IntProp() { Name = "Corners" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Default" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Hot" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Pressed" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "HotPressed" }); // NOXLATE
			Children.AddInt(new StateElementStylePropBag() { Name = "Disabled" }); // NOXLATE
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				// Reports the InitChildren attribute, in line with this class building its
				// children in InitChildren.
				return ThemeItemAttrs.InitChildren;
			}
		}

	}
}
