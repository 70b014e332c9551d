/*
 * Theme item for a bullet graph shape. It holds a color and a double width, plus a nested Border
 * child built from C1BulletGraphBorderStylePropBag, which adds one more level to the tree.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphShapeStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "Color" });
			Children.AddInt(new DoubleProp { Name = "Width" });
			Children.AddInt(new C1BulletGraphBorderStylePropBag { Name = "Border" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}			
}
