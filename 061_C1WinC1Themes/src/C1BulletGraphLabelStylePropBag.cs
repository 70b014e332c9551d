/*
 * Theme item for one bullet graph label. InitChildren registers color, font and a double FontSize
 * as children. C1BulletGraphLabelsStylePropBag reuses this item for each of its labels.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphLabelStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "Color" });
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new DoubleProp { Name = "FontSize" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
