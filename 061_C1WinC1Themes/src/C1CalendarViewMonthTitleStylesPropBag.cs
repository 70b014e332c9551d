/*
 * Month title style bag for the calendar view. It extends the title bag, which brings the base
 * styles and a font. It then appends a back image with its alignment and scaling, and a
 * StringTrimming setting for the title text.
 */
using C1.Framework;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewMonthTitleStylesPropBag : C1CalendarViewBaseTitleStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new ImageProp { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment> { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling> { Name = "BackImageScaling" });
			Children.AddInt(new EnumProp<StringTrimming> { Name = "Trimming" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
