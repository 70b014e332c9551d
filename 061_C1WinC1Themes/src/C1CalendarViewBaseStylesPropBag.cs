/*
 * Common base for the calendar view style bags. InitChildren registers a background, a border
 * thickness, border and fore colors, horizontal and vertical Alignment, padding and margins.
 * Subclasses call this method first and then append their own extra children.
 */
using C1.Framework;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1CalendarViewBaseStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			// Border, Padding and Margins are all ThicknessProp values, while the border color is
			// a separate ColorProp.
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
			Children.AddInt(new EnumProp<Alignment> { Name = "HorizontalAlignment" });
			Children.AddInt(new EnumProp<Alignment> { Name = "VerticalAlignment" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
