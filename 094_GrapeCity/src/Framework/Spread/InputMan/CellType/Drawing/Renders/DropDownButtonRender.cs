/*
 * Draws a drop-down button by packing State, Direction, Padding and two layout flags into a
 * DropDownButtonThemeElement, which it hands to the current Theme.
 */
using System.Drawing;using System.Windows.Forms;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
internal class DropDownButtonRender : ComponentRender
{
	public SymbolDirection Direction;
	public Padding Padding = Padding.Empty;

	public DropDownButtonRender()
	{
	}

	public DropDownButtonRender(Theme theme, ComponentState state, SymbolDirection direction)
	{
		base.Theme = theme;
		base.State = state;
		Direction = direction;
	}

	public override void Draw(Graphics graphics, Rectangle bounds)
	{
		// The base Draw uses the non-Vista style with a right-aligned layout.
		Draw(graphics, bounds, useVistaVisualStyle: false, rightAlignLayout: true);
	}

	public void Draw(Graphics graphics, Rectangle bounds, bool useVistaVisualStyle, bool rightAlignLayout)
	{
		// The enum casts map by underlying numeric value, so ComponentState and SymbolDirection
		// values must line up with ThemeState and ThemeDirection.
		DropDownButtonThemeElement element = new DropDownButtonThemeElement((ThemeState)State, (ThemeDirection)Direction, useVistaVisualStyle, rightAlignLayout, Padding);
		base.Theme.Draw(graphics, element, bounds);
	}
}
}
