/*
 * Extends the state style with layout. After the inherited background, border color and fore color
 * children, it adds font, padding, margins, border and Corners, giving one flat bag without
 * children for each state.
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
	public class TextElementStylePropBag : StateElementStylePropBag
	{
		protected override void InitChildren()
		{
			// The base children are added first, so they come before the layout children in
			// Children.
			base.InitChildren();
			Children.AddInt(new FontProp() { Name = "Font" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Padding" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Margins" }); // NOXLATE
			Children.AddInt(new ThicknessProp() { Name = "Border" }); // NOXLATE
			Children.AddInt(new IntProp() { Name = "Corners" }); // NOXLATE
		}

	}
}
