/*
 * Style bag for the calendar view's common settings. It starts from the base style children, then
 * adds a back image with its alignment and scaling, plus a font.
 */
using C1.Framework;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewCommonStylesPropBag : C1CalendarViewBaseStylesPropBag
	{

		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new ImageProp { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment> { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling> { Name = "BackImageScaling" });
			Children.AddInt(new FontProp { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
