/*
 * Holds a theme state and two border flags, fixed at construction and exposed read-only; both
 * shorter constructors chain to the three-argument one.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

internal class BorderElement : RenderElement
{
	private readonly ThemeState state;
	private readonly bool useVistaVisualStyle;
	private readonly bool clipContent;
	/// <summary>
	/// Defaults: Vista style off, clipping on.
	/// </summary>
	public BorderElement(ThemeState state) : this(state, false, true)
	{
	}
	/// <summary>
	/// Clipping stays on by default.
	/// </summary>
	public BorderElement(ThemeState state, bool useVistaVisualStyle) : this(state, useVistaVisualStyle, true)
	{
	}
	public BorderElement(ThemeState state, bool useVistaVisualStyle, bool clipContent)
	{
		this.state = state;
		this.useVistaVisualStyle = useVistaVisualStyle;
		this.clipContent = clipContent;
	}
	public ThemeState State
	{
		get
		{
			return this.state;
		}
	}
	public bool UseVistaVisualStyle
	{
		get
		{
			return this.useVistaVisualStyle;
		}
	}
	public bool ClipContent
	{
		get
		{
			return this.clipContent;
		}
	}
}
