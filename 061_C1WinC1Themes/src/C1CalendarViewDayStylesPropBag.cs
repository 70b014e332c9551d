/*
 * Style bag for one category of calendar day. It takes the base calendar style children and adds a
 * Font property on top of them.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewDayStylesPropBag : C1CalendarViewBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new FontProp { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
