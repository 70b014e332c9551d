/*
 * Groups the bullet graph range styles. InitChildren adds four shape-bag children named Bar, Bad,
 * Good and Value. Each child has its own color, width and nested border, so every range is styled
 * on its own.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphRangesStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Bar" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Bad" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Good" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}				
}
