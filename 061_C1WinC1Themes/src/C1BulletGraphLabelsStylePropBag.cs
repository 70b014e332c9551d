/*
 * Groups the bullet graph label styles. InitChildren adds three separate
 * C1BulletGraphLabelStylePropBag children named Caption, Scale and Value, so each label is themed
 * on its own.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphLabelsStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Caption" });
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Scale" });
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}			
}
