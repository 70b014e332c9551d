/*
 * Arrow style bag used by the calendar view. It calls the base InitChildren first to get the
 * common calendar style properties. It then appends a back image together with its ImageAlignment
 * and ImageScaling settings.
 */
using C1.Framework;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewBaseArrowStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new ImageProp { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment> { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling> { Name = "BackImageScaling" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
