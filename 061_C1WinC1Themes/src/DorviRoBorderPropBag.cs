/*
 * Theme item for a DorviRo border. It registers four children, each with its own Description text:
 * a Chart_BorderStyleEnum style, a color, and integer Rounding and Thickness values.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DorviRoBorderPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			// Rounding and Thickness are IntProp values, so the theme stores them as whole numbers
			// only.
			Children.AddInt(new EnumProp<Chart_BorderStyleEnum> { Name = "BorderStyle", Description = "Border style." });
			Children.AddInt(new ColorProp { Name = "Color", Description = "Border color." });
			Children.AddInt(new IntProp { Name = "Rounding", Description = "Rounding of border corners." });
			Children.AddInt(new IntProp { Name = "Thickness", Description = "Border thickness." });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
