/*
 * Root theme item of the calendar view style tree. InitChildren adds four branches: Common, Day,
 * NavigationButtons and Titles. Each branch builds its own nested style bags in turn.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewCommonStylesPropBag { Name = "Common" });
			Children.AddInt(new C1CalendarViewDaysStylesPropBag { Name = "Day" });
			Children.AddInt(new C1CalendarViewNavigationButtonsStylesPropBag { Name = "NavigationButtons" });
			Children.AddInt(new C1CalendarViewTitlesStylesPropBag() { Name = "Titles" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
