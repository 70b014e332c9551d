using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The state a render element is drawn in. Controls cast their own state to it, so the flags keep
/// ComponentState's values (Hot = Hovered); a, b, c and d are the names the classic theme reads.
/// </summary>
[System.Flags]
internal enum ThemeState
{
	Normal = 0,
	Hovered = 1,
	Pressed = 2,
	Disabled = 4,
	Selected = 8,
	Focused = 16,
	ParentHovered = 32,
	Default = 64,
	Hot = Hovered,
	a = Normal,
	b = Hovered,
	c = Pressed,
	d = Disabled,
}

/// <summary>
/// The style data of one thing a theme draws (a button, a border, a scroll bar part ...).
/// </summary>
internal abstract class RenderElement
{
}

/// <summary>
/// Draws render elements and measures them. ThemeFactory hands one out per element.
/// </summary>
internal abstract class ControlTheme
{
	private static ControlTheme defaultTheme;

	public abstract bool IsSupported { get; }

	public abstract void Draw(Graphics g, RenderElement element, Rectangle bounds);

	public abstract Padding GetEdgesSize(RenderElement element, Rectangle bounds);

	public abstract Size GetPreferredSize(RenderElement element, Size proposedSize);

	/// <summary>The classic renderer: supported everywhere, so an unsupported theme falls back to it.</summary>
	public static ControlTheme Default
	{
		get { return defaultTheme ?? (defaultTheme = new ClassicRenderer()); }
	}

	/// <summary>Reduces a set of state flags to the one that decides the look: disabled, pressed, hovered, selected, focused, normal.</summary>
	public static ThemeState NormalizeThemeState(ThemeState state)
	{
		if ((state & ThemeState.Disabled) != 0) return ThemeState.Disabled;
		if ((state & ThemeState.Pressed) != 0) return ThemeState.Pressed;
		if ((state & ThemeState.Hovered) != 0) return ThemeState.Hovered;
		if ((state & ThemeState.Selected) != 0) return ThemeState.Selected;
		if ((state & ThemeState.Focused) != 0) return ThemeState.Focused;
		return ThemeState.Normal;
	}
}

/// <summary>Type converter named by ThemeFactory's TypeConverter attribute.</summary>
internal class db : TypeConverter
{
}
