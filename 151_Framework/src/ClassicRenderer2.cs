using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Drawing.Themes;

/// <summary>
/// Provides methods used to render UI for a Windows Forms application using the classic Windows visual
/// style.
/// </summary>
internal class ClassicRenderer2 : ClassicRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ClassicRenderer2"/> class using the specified
	/// color scheme.
	/// </summary>
	/// <param name="colorScheme">A <see cref="ColorScheme"/> that specifies the color scheme.</param>
	public ClassicRenderer2(ColorScheme colorScheme) :
		base(colorScheme)
	{
	}

	/// <summary>
	/// Renders a button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the button.</param>
	/// <param name="bounds">The bounds in which the button is drawn.</param>
	protected override void DrawPushButton(Graphics g, PushButtonElement context, Rectangle bounds)
	{
		// Uses this class's own static overload, which hides the one in the base class.
		DrawPushButton(g, bounds, context.State, context.IsDefault, ColorScheme);
	}

	/// <summary>
	/// Renders column header.
	/// </summary>
	/// <param name="g">The canvas object on which to draw
	/// .</param>
	/// <param name="context">The state for the column header.</param>
	/// <param name="bounds">The bounds in which the column header is drawn.</param>
	protected override void DrawHeader(Graphics g, HeaderElement context, Rectangle bounds)
	{
		DrawHeader(g, bounds, context.State, context.Direction, ColorScheme);
	}

	/// <summary>
	/// Renders a check box.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the check box.</param>
	/// <param name="bounds">The bounds in which the check box is drawn.</param>
	protected override void DrawCheckBox(Graphics g, GrapeCity.Framework.Drawing.Themes.CheckBoxElement context, Rectangle bounds)
	{
		DrawCheckBox(g, (AlignedRectangle)AlignmentHelper.Align(bounds, (Rectangle)(AlignedRectangle)bounds, ContentAlignment.MiddleCenter), context.State, context.CheckState, ColorScheme);
	}

	/// <summary>
	/// Renders a check button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the check button.</param>
	/// <param name="bounds">The bounds in which the check button is drawn.</param>
	protected override void DrawCheckButton(Graphics g, CheckButtonElement context, Rectangle bounds)
	{
		var state = ControlTheme.NormalizeThemeState(context.State);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		// A default check button gets an extra one-pixel Shade ring outside the normal border.
		if (context.IsDefault == true)
		{
			BoundsHelper.DrawBorder(g, ColorScheme.Shade, bounds);
			bounds.Inflate(-1, -1);
			if (!BoundsHelper.IsValidBounds(bounds))
				return;
		}

		// Pressed and unchecked states both give a flat Shade border; hot gives a raised border,
		// and checked or indeterminate give a sunken one.
		if (state == ThemeState.Pressed)
			BoundsHelper.DrawBorder(g, ColorScheme.Shade, bounds);
		else if (state == ThemeState.Hot)
			BoundsHelper.DrawBorder3D(g, ColorScheme.Light, ColorScheme.Shade, bounds);
		else if (context.CheckState == System.Windows.Forms.CheckState.Unchecked)
			BoundsHelper.DrawBorder(g, ColorScheme.Shade, bounds);
		else
			BoundsHelper.DrawBorder3D(g, ColorScheme.Shade, ColorScheme.Light, bounds);

		bounds.Inflate(-1, -1);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		// A pressed indeterminate button is filled solid instead of with the dither pattern.
		if (context.CheckState == System.Windows.Forms.CheckState.Indeterminate && state != ThemeState.Pressed)
		{
			using (var brush = CreateDitherBrush(ColorScheme.Light, ColorScheme.Background))
				g.FillRectangle(brush, bounds);
		}
		else
			BoundsHelper.FillRectangle(g, ColorScheme.Background, bounds);
	}

	/// <summary>
	/// Renders a progress bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the progress bar.</param>
	/// <param name="bounds">The bounds in which the progress bar is drawn.</param>
	protected override void DrawProgressBar(Graphics g, ProgressBarElement context, Rectangle bounds)
	{
		base.DrawProgressBar(g, context, bounds);

		bounds.Inflate(-1, -1);
		BoundsHelper.FillRectangle(g, ColorScheme.Background, bounds);
	}

	protected override void DrawProgressBarChunk(Graphics g, ProgressBarElement.ProgressBarChunkElement context, Rectangle bounds)
	{
        DrawProgressBarChunk(g, context, bounds, ColorScheme.Foreground);
	}

	/// <summary>
	/// Renders a radio button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the check box.</param>
	/// <param name="bounds">The bounds in which the radio button is drawn.</param>
	protected override void DrawRadioButton(Graphics g, RadioButtonElement context, Rectangle bounds)
	{
		DrawRadioButton(g, (AlignedRectangle)AlignmentHelper.Align(bounds, (Rectangle)(AlignedRectangle)bounds, ContentAlignment.MiddleCenter), context.State, context.Checked, ColorScheme);
	}

	/// <summary>
	/// Renders a command button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the command button.</param>
	/// <param name="bounds">The bounds in which the command button is drawn.</param>
	protected override void DrawCommandButton(Graphics g, CommandButtonElement context, Rectangle bounds)
	{
		// Command buttons reuse the push-button look and are never drawn as the default button.
		DrawPushButton(g, bounds, context.State, false, ColorScheme);
	}

	/// <summary>
	/// Renders a spin button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the spin button.</param>
	/// <param name="bounds">The bounds in which the spin button is drawn.</param>
	protected override void DrawSpinButton(Graphics g, SpinButton2.SpinButtonElement context, Rectangle bounds)
	{
		DrawCommandButton(g, new CommandButtonElement(context.State), bounds);
		bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(context.State), bounds));
		bounds = AlignmentHelper.DeflateRectangle(bounds, context.Padding);

		// When pressed, the symbol moves one pixel down and to the right, to match the sunken look
		// of the button.
		if ((context.State & ThemeState.Pressed) == ThemeState.Pressed)
			bounds.Offset(1, 1);

		bool stateDisabled = (context.State & ThemeState.Disabled) == ThemeState.Disabled;
		SymbolPainter.Draw(g, bounds, SymbolType.Triangle, (GrapeCity.Framework.Drawing.SymbolDirection)context.Direction, stateDisabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, stateDisabled);
	}

	/// <summary>
	/// Renders a thumb button of a scroll bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the thumb button.</param>
	/// <param name="bounds">The bounds in which the thumb button is drawn.</param>
	protected override void DrawScrollBarThumbButton(Graphics g, ScrollBarElement.ScrollBarThumbButton context, Rectangle bounds)
	{
		// The thumb is always drawn Normal, so it shows no hover or press feedback.
		DrawPushButton(g, bounds, ThemeState.Normal, false, ColorScheme);
	}

	/// <summary>
	/// Renders an arrow button of a scroll bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the arrow button.</param>
	/// <param name="bounds">The bounds in which the arrow button is drawn.</param>
	protected override void DrawScrollBarArrowButton(Graphics g, ScrollBarElement.ScrollBarArrowButton context, Rectangle bounds)
	{
		DrawPushButton(g, bounds, context.State, false, ColorScheme);

		// Only the four ArrowDirection values are mapped; any other value leaves abContext null.
		SymbolElement abContext = null;
		switch (context.Direction)
		{
			case ArrowDirection.Left:
				abContext = new SymbolElement(context.State, SymbolType.Triangle, GrapeCity.Framework.Drawing.SymbolDirection.Left);
				break;
			case ArrowDirection.Down:
				abContext = new SymbolElement(context.State, SymbolType.Triangle, GrapeCity.Framework.Drawing.SymbolDirection.Down);
				break;
			case ArrowDirection.Right:
				abContext = new SymbolElement(context.State, SymbolType.Triangle, GrapeCity.Framework.Drawing.SymbolDirection.Right);
				break;
			case ArrowDirection.Up:
				abContext = new SymbolElement(context.State, SymbolType.Triangle, GrapeCity.Framework.Drawing.SymbolDirection.Up);
				break;
		}
		DrawSymbol(g, abContext, bounds);
	}

	/// <summary>
	/// Renders a <see cref="StatusBar"/> control.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the status bar.</param>
	/// <param name="bounds">The bounds in which the status bar is drawn.</param>
	protected override void DrawStatusBar(Graphics g, StatusBarElement context, Rectangle bounds)
	{
		base.DrawStatusBar(g, context, bounds);
	}

	/// <summary>
	/// Renders a panel in a <see cref="StatusBar"/> control.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the panel.</param>
	/// <param name="bounds">The bounds in which the panel is drawn.</param>
	protected override void DrawStatusBarPane(Graphics g, StatusBarElement.StatusBarPaneElement context, Rectangle bounds)
	{
		base.DrawStatusBarPane(g, context, bounds);
	}

	/// <summary>
	/// The outer ring is Foreground when pressed and Shade when default; pressed takes priority
	/// over default.
	/// </summary>
	internal static void DrawPushButton(Graphics g, Rectangle bounds, ThemeState state, bool isDefault, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		state = ControlTheme.NormalizeThemeState(state);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		if (state == ThemeState.Pressed)
		{
			BoundsHelper.DrawBorder(g, colorScheme.Foreground, bounds);
			bounds.Inflate(-1, -1);
			if (!BoundsHelper.IsValidBounds(bounds))
				return;
		}
		else if (isDefault)
		{
			BoundsHelper.DrawBorder(g, colorScheme.Shade, bounds);
			bounds.Inflate(-1, -1);
			if (!BoundsHelper.IsValidBounds(bounds))
				return;
		}

		// The hot state uses a raised Light/Shade border; every other state uses a flat Shade
		// border.
		if (state == ThemeState.Hot)
			BoundsHelper.DrawBorder3D(g, colorScheme.Light, colorScheme.Shade, bounds);
		else
			BoundsHelper.DrawBorder(g, colorScheme.Shade, bounds);
		// The inner fill always uses Background, whatever the state.
		bounds.Inflate(-1, -1);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;
		BoundsHelper.FillRectangle(g, colorScheme.Background, bounds);
	}

	internal static void DrawHeader(Graphics g, Rectangle bounds, ThemeState state, ArrowDirection direction, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		state = ControlTheme.NormalizeThemeState(state);

		// The whole rectangle is filled first and the border is drawn over its outer pixels.
		BoundsHelper.FillRectangle(g, colorScheme.Background, bounds);
		if (state == ThemeState.Hot)
			BoundsHelper.DrawBorder3D(g, colorScheme.Light, colorScheme.Shade, bounds);
		else
			BoundsHelper.DrawBorder(g, colorScheme.Shade, bounds);
	}

	internal static void DrawCheckBox(Graphics g, AlignedRectangle bounds, ThemeState state, System.Windows.Forms.CheckState checkState, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var originalBounds = bounds;
		var isDisabled = (state & ThemeState.Disabled) != 0;
		var isPressed = (state & ThemeState.Pressed) != 0;
		var isHot = (state & ThemeState.Hot) != 0;
		// edge = max(1, int(size * 0.25) >> 2). For a size of 13: 3 >> 2 = 0, so edge is 1. For
		// 32: 8 >> 2 = 2.
		var edge = System.Math.Max(1, (int)(bounds.Size * 0.25f) >> 2);
		bounds.Inflate(-edge);
		// The hot state gets a sunken outer border and a raised inner border; other states get a
		// flat Shade outer border and a Light inner border.
		if (isHot)
		{
			BoundsHelper.DrawBorder3D(g, colorScheme.Shade, colorScheme.Light, bounds, edge);
			bounds.Inflate(-edge);
			BoundsHelper.DrawBorder3D(g, isPressed ?
												 colorScheme.Background : colorScheme.Light,
												 colorScheme.Background, bounds, edge);

		}
		else
		{
			BoundsHelper.DrawBorder3D(g, colorScheme.Shade, colorScheme.Shade, bounds, edge);
			bounds.Inflate(-edge);
			BoundsHelper.DrawBorder(g, isDisabled ?
											  colorScheme.DisabledBackground : colorScheme.Light, bounds, edge);
		}

		// This third shrink gives three edge widths from the margin to the fill. For a size of 13
		// that is 3 pixels per side, leaving a 7-pixel fill.
		bounds.Inflate(-edge);
		if (checkState != System.Windows.Forms.CheckState.Indeterminate)
			BoundsHelper.FillRectangle(g, isPressed && isHot ?
													  colorScheme.Background : isDisabled ?
													  colorScheme.DisabledBackground : colorScheme.Light, bounds);
		else
		{
			using (var brush = CreateDitherBrush(colorScheme.Light, colorScheme.Background))
				g.FillRectangle(brush, bounds);
		}
		bounds.Inflate(-1);

		if (checkState != System.Windows.Forms.CheckState.Unchecked)
		{
			var b = originalBounds;
			b.Offset((int)(b.Size * 0.229f), (int)(b.Size * 0.219f));
			b.Size = (int)(b.Size * (b.Size < 14 ? 0.539f : 0.474f));
			if (checkState == System.Windows.Forms.CheckState.Checked)
				DrawCheckedMark(g, b, isDisabled ? colorScheme.Shade : colorScheme.Foreground);
			else
				DrawCheckedMark(g, b, colorScheme.Shade);
		}
	}
	internal static void DrawRadioButton(Graphics g, AlignedRectangle bounds, ThemeState state, bool drawCheck, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var isDisabled = (state & ThemeState.Disabled) != 0;
		Color inner;

		ColorScheme newColorScheme = colorScheme.Clone();
		// drop is true only when Pressed and Hot are both set, and then the dot takes the Shade
		// colour.
		var drop = (state & (ThemeState.Pressed | ThemeState.Hot)) == (ThemeState.Pressed | ThemeState.Hot);
		var outer = isDisabled ? 
			ColorScheme.System.Background :
			newColorScheme.Light;
		newColorScheme.Foreground = drop ? newColorScheme.Shade :
			                                     isDisabled ?
			                                         ColorScheme.System.Shade :
			                                         newColorScheme.Foreground;
		// Any hover or press flattens the inner bevel to Background; otherwise the bevel roles are
		// reassigned, with system colours used when disabled.
		if ((state & ThemeState.Pressed) != 0 || (state & ThemeState.Hot) != 0)
			newColorScheme.DarkShade = newColorScheme.DimLight = newColorScheme.Background;
		else
		{
			newColorScheme.DarkShade = newColorScheme.DimLight = isDisabled ? GrapeCity.Framework.Drawing.Themes.ColorScheme.System.Background : newColorScheme.Light;
			newColorScheme.Light = newColorScheme.Shade = isDisabled ? GrapeCity.Framework.Drawing.Themes.ColorScheme.System.Shade : newColorScheme.Shade;
		}
		// The inner fill always matches the outer colour chosen above.
		inner = outer;

		DrawRadio(g, bounds, drawCheck, newColorScheme, inner);
	}

	#region ClassicRenderer override

	/// <summary>
	/// Returns the size of the border of the specified element.
	/// </summary>
	/// <param name="context">The element state to use.</param>
	/// <param name="bounds">The bounds of the element.</param>
	/// <returns>A <see cref="Padding"/> that specifies the width of the border of the specified element.</returns>
	public override Padding GetEdgesSize(RenderElement context, Rectangle bounds)
	{
		if (!IsSupported)
			return Padding.Empty;

		// The fixed 4 matches the drawing: one ring for default or pressed, one border, and a
		// margin of two pixels.
		if (context is PushButtonElement)
			return new Padding(4);
		else if (context is HeaderElement)
			return new Padding(1);
		else if (context is ProgressBarElement)
			return new Padding(2);
		return base.GetEdgesSize(context, bounds);
	}

	#endregion
}
