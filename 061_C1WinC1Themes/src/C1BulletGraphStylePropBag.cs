/*
 * Root theme item of the bullet graph style tree. InitChildren adds four branches: Common, Labels,
 * Marks and Ranges. Each branch builds its own nested children, down to the per-shape border bags.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphCommonStylePropBag { Name = "Common" });
			Children.AddInt(new C1BulletGraphLabelsStylePropBag { Name = "Labels" });
			Children.AddInt(new C1BulletGraphMarksStylePropBag { Name = "Marks" });
			Children.AddInt(new C1BulletGraphRangesStylePropBag { Name = "Ranges" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
