/*
 * Groups the calendar view title styles. Day, Weekend, Week and Today use the base title bag (base
 * styles plus font). Month uses the month title bag, which adds a back image and text trimming.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewTitlesStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag { Name = "Day" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag { Name = "Weekend" });
			Children.AddInt(new C1CalendarViewMonthTitleStylesPropBag { Name = "Month" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag { Name = "Week" });
			Children.AddInt(new C1CalendarViewBaseTitleStylesPropBag { Name = "Today" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
