/*
 * Groups the look of an element in one visual state as named children: a background plus a border
 * color and a fore color. The clickable and text box style bags hold one of these for each of
 * their states.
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
	public class StateElementStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp() { Name = "Background" }); // NOXLATE
			Children.AddInt(new ColorProp() { Name = "BorderColor" }); // NOXLATE
			Children.AddInt(new ColorProp() { Name = "ForeColor" }); // NOXLATE
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.InitChildren;
			}
		}

	}
}
