/*
 * Theme item for a bullet graph mark. InitChildren registers a color and two double properties,
 * Thickness and Width. The Marks bag uses it for the Scale and Target marks.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphMarkStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "Color" });
			Children.AddInt(new DoubleProp { Name = "Thickness" });
			Children.AddInt(new DoubleProp { Name = "Width" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
