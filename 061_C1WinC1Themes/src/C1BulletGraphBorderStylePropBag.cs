/*
 * Theme item for a bullet graph border. InitChildren registers three child properties on it:
 * color, double-valued thickness and a C1GaugeBorderStyle line style.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphBorderStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "Color" });
			Children.AddInt(new DoubleProp { Name = "Thickness" });
			Children.AddInt(new EnumProp<C1GaugeBorderStyle> { Name = "LineStyle" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}			
}
