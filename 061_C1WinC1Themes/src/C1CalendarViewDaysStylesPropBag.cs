/*
 * Groups the per-category calendar day styles. InitChildren adds seven day-style children named
 * Selected, Bolded, Disabled, Weekend, Ordinary, Today and Trail. Each child carries the full base
 * style set plus a font, so every category is themed independently.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewDaysStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Selected" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Bolded" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Disabled" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Weekend" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Ordinary" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Today" });
			Children.AddInt(new C1CalendarViewDayStylesPropBag { Name = "Trail" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
