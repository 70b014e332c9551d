/*
 * Arrow style bag that extends the base arrow settings with a Hot sub-style. The Hot child uses
 * the base arrow bag, which adds no Hot child itself, so the nesting stops at one level.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewArrowStylesPropBag : C1CalendarViewBaseArrowStylesPropBag
	{
		protected override void InitChildren()
		{
			// The inherited arrow and common properties are added first; Hot is appended after
			// them.
			base.InitChildren();

			// hot style
			Children.AddInt(new C1CalendarViewBaseArrowStylesPropBag { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
