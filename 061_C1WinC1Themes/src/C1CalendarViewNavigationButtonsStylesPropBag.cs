/*
 * Theme item for the calendar navigation buttons. It holds two standalone arrow images and two
 * full arrow style bags, ArrowNext and ArrowPrevious. Each style bag has its own Hot sub-style.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewNavigationButtonsStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new ImageProp { Name = "ImageArrowNext" });
			Children.AddInt(new ImageProp { Name = "ImageArrowPrevious" });
			Children.AddInt(new C1CalendarViewArrowStylesPropBag { Name = "ArrowNext" });
			Children.AddInt(new C1CalendarViewArrowStylesPropBag { Name = "ArrowPrevious" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
