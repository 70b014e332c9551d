/*
 * Groups the bullet graph mark styles. Scale and Target use the mark bag (color, thickness,
 * width). Value uses the shape bag instead, so it carries a nested border rather than a thickness.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphMarksStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphMarkStylePropBag { Name = "Scale" });
			Children.AddInt(new C1BulletGraphMarkStylePropBag { Name = "Target" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}			
}
