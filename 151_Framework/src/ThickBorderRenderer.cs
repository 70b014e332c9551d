using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Drawing.Themes;

/// <summary>
/// Provides methods used to render UI for a Windows Forms application using the classic Windows visual
/// style.
/// </summary>
internal class ThickBorderRenderer : ClassicRenderer
{
	/// <summary>
	/// Width in pixels of the accent frame drawn around push and command buttons; it also feeds the
	/// padding returned by GetEdgesSize, so drawing and layout stay in step.
	/// </summary>
	private int AccentLength = 1;
	/// <summary>
	/// Initializes a new instance of the <see cref="ThickBorderRenderer"/> class using the specified
	/// color scheme.
	/// </summary>
	/// <param name="colorScheme">A <see cref="ColorScheme"/> that specifies the color scheme.</param>
	public ThickBorderRenderer(ColorScheme colorScheme) :
		base(colorScheme)
	{
	}
	/// <summary>
	/// Sets a custom accent width, which GetEdgesSize adds to the push-button padding (AccentLength
	/// + 3) and to the command-button padding (base value + AccentLength - 1).
	/// </summary>
	public ThickBorderRenderer(ColorScheme colorScheme, int accentLength) :
		this(colorScheme)
	{
		AccentLength = accentLength;
	}

	/// <summary>
	/// Renders a button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the button.</param>
	/// <param name="bounds">The bounds in which the button is drawn.</param>
	protected override void DrawPushButton(Graphics g, PushButtonElement context, Rectangle bounds)
	{
		// Passes AccentLength as the frame width, so push buttons get the same frame thickness
		// that GetEdgesSize reports.
		DrawPushButton(g, bounds, context.State, context.IsDefault, ColorScheme, AccentLength);
	}

	/// <summary>
	/// Renders a progress bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the progress bar.</param>
	/// <param name="bounds">The bounds in which the progress bar is drawn.</param>
	protected override void DrawProgressBar(Graphics g, ProgressBarElement context, Rectangle bounds)
	{
		// The base draws the outer frame first; the fill then covers everything inside the
		// outermost pixel, so it has to come after that call.
		base.DrawProgressBar(g, context, bounds);

		bounds.Inflate(-1, -1);
		// Inflate(-1, -1) shrinks the rectangle by one pixel on each side, so a 100x20 bar is
		// filled at 98x18 and keeps a one-pixel ring from the base.
		BoundsHelper.FillRectangle(g, ColorScheme.Background, bounds);
	}

	protected override void DrawProgressBarChunk(Graphics g, ProgressBarElement.ProgressBarChunkElement context, Rectangle bounds)
	{
        DrawProgressBarChunk(g, context, bounds, ColorScheme.Foreground);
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
		// Centres the check box glyph inside the given bounds before drawing it.
		DrawCheckBox(g, (AlignedRectangle)AlignmentHelper.Align(bounds, (Rectangle)(AlignedRectangle)bounds, ContentAlignment.MiddleCenter), context.State, context.CheckState, ColorScheme);
	}

	/// <summary>
	/// Renders a thumb button of a scroll bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the thumb button.</param>
	/// <param name="bounds">The bounds in which the thumb button is drawn.</param>
	protected override void DrawScrollBarThumbButton(Graphics g, ScrollBarElement.ScrollBarThumbButton context, Rectangle bounds)
	{
		// The thumb is always drawn in the Normal state whatever the state of the context, so hot
		// and pressed thumbs look the same as idle ones.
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
		// Uses the one-pixel static overload rather than AccentLength, so scroll arrows keep a
		// thin frame whatever accent width is configured.
		DrawPushButton(g, bounds, context.State, false, ColorScheme);

		SymbolElement abContext = null;
		// The switch only maps the four ArrowDirection values; any other value leaves abContext
		// null when it reaches DrawSymbol.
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
		// Command buttons share the push-button look with the configured accent width, and are
		// never drawn as the default button.
		DrawPushButton(g, bounds, context.State, false, ColorScheme, AccentLength);
	}

	/// <summary>
	/// Renders a drop-down button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the drop-down button.</param>
	/// <param name="bounds">The bounds in which the drop-down button is drawn.</param>
	protected override void DrawDropDownButton(Graphics g, DropDownButtonElement context, Rectangle bounds)
	{
		// The button face is drawn first; then the symbol area is shrunk by the command-button
		// edges and by the element padding, so the triangle sits inside the frame.
		DrawCommandButton(g, new CommandButtonElement(context.State), bounds);
		bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(context.State), bounds));
		bounds = AlignmentHelper.DeflateRectangle(bounds, context.Padding);

		bool stateDisabled = (context.State & ThemeState.Disabled) == ThemeState.Disabled;
		// The direction is cast straight from the element's value, so the two direction enums have
		// to keep matching underlying values.
		SymbolPainter.Draw(g, bounds, SymbolType.Triangle, (GrapeCity.Framework.Drawing.SymbolDirection)context.Direction, stateDisabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, stateDisabled);
	}

	/// <summary>
	/// Renders a check button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the check button.</param>
	/// <param name="bounds">The bounds in which the check button is drawn.</param>
	protected override void DrawCheckButton(Graphics g, CheckButtonElement context, Rectangle bounds)
	{
		// The normalized state picks the fill colour, but the raw context.State is used in the
		// border test below, so the two tests can disagree for combined states.
		var state = ControlTheme.NormalizeThemeState(context.State);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		// Unchecked buttons, and checked buttons that are not hot, get a flat Foreground border;
		// the remaining cases (indeterminate, or checked while hot) get a sunken 3D border.
		if (context.CheckState == System.Windows.Forms.CheckState.Unchecked ||
			(context.CheckState == System.Windows.Forms.CheckState.Checked && context.State != ThemeState.Hot))
			BoundsHelper.DrawBorder(g, ColorScheme.Foreground, bounds);
		else
			BoundsHelper.DrawBorder3D(g, ColorScheme.Shade, ColorScheme.Light, bounds);

		// Only the one-pixel border ring is removed; if nothing is left inside, the fill is
		// skipped.
		bounds.Inflate(-1, -1);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		Color color = ColorScheme.Background;
		// The hot and pressed colours take priority over the check state, so a checked button that
		// is hovered shows DimBackground instead of Light.
		if (state == ThemeState.Hot)
			color = ColorScheme.DimBackground;
		else if (state == ThemeState.Pressed)
			color = ColorScheme.DimLight;
		else if (context.CheckState == System.Windows.Forms.CheckState.Checked)
			color = ColorScheme.Light;
		else if (context.CheckState == System.Windows.Forms.CheckState.Indeterminate)
			color = ColorScheme.DimLight;
		else
			color = ColorScheme.Background;
		BoundsHelper.FillRectangle(g, color, bounds);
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

		bool stateDisabled = (context.State & ThemeState.Disabled) == ThemeState.Disabled;
		SymbolPainter.Draw(g, bounds, SymbolType.Triangle, (GrapeCity.Framework.Drawing.SymbolDirection)context.Direction, stateDisabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, stateDisabled);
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
	/// One-pixel frame overload, used for scroll-bar parts and by callers outside the accent
	/// setting.
	/// </summary>
	internal static void DrawPushButton(Graphics g, Rectangle bounds, ThemeState state, bool isDefault, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		DrawPushButton(g, bounds, state, isDefault, colorScheme, 1);
	}
	/// <summary>
	/// Draws a frame borderWidth pixels thick plus an extra one-pixel ring when the button is the
	/// default or pressed. For example, a 40x20 pressed button with borderWidth 2 is filled at
	/// 34x14.
	/// </summary>
	internal static void DrawPushButton(Graphics g, Rectangle bounds, ThemeState state, bool isDefault, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme, int borderWidth)
	{
		state = ControlTheme.NormalizeThemeState(state);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;
		// The extra outer ring makes a default or pressed button look heavier; the inner size
		// shrinks by one pixel per side before the main frame is drawn.
		if (isDefault || state == ThemeState.Pressed)
		{
			BoundsHelper.DrawBorder(g, colorScheme.Frame, bounds);
			bounds.Inflate(-1, -1);
			// Bounds are checked again after every shrink, so a very small button stops drawing as
			// soon as nothing is left to paint.
			if (!BoundsHelper.IsValidBounds(bounds))
				return;
		}
		BoundsHelper.DrawBorder(g, colorScheme.Frame, bounds, borderWidth);
		// The inflate uses the same width as the frame, so the fill starts right at the inner edge
		// of the border.
		bounds.Inflate(-borderWidth, -borderWidth);
		if (!BoundsHelper.IsValidBounds(bounds))
			return;

		// Only the states listed here are filled; any other normalized value leaves the inside
		// unpainted.
		switch (state)
		{
			case ThemeState.Normal:
			case ThemeState.Default:
			case ThemeState.Disabled:
				{
					BoundsHelper.FillRectangle(g, colorScheme.Background, bounds);
					return;
				}
			case ThemeState.Hot:
				BoundsHelper.FillRectangle(g, colorScheme.DimBackground, bounds);
				return;
			case ThemeState.Pressed:
				BoundsHelper.FillRectangle(g, colorScheme.DimLight, bounds);
				break;
		}
	}

	internal static void DrawHeader(Graphics g, Rectangle bounds, ThemeState state, ArrowDirection direction, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		state = ControlTheme.NormalizeThemeState(state);
		Color backColor = colorScheme.Background;
		// A state value of zero is treated like Disabled and gets the plain background.
		if (state == 0 || state == ThemeState.Disabled)
			backColor = colorScheme.Background;
		else if (state == ThemeState.Hot)
			backColor = colorScheme.DimBackground;
		else if (state == ThemeState.Pressed)
			backColor = colorScheme.DimLight;
		// The fill is one pixel smaller on each side than the border, so the border drawn next
		// never covers fill pixels.
		BoundsHelper.FillRectangle(g, backColor, Rectangle.Inflate(bounds, -1, -1));
		BoundsHelper.DrawBorder(g, colorScheme.Foreground, bounds);
	}

	/// <summary>
	/// The border thickness and the check-mark size scale with the glyph size, so the box keeps its
	/// proportions at any DPI.
	/// </summary>
	internal static void DrawCheckBox(Graphics g, AlignedRectangle bounds, ThemeState state, System.Windows.Forms.CheckState checkState, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var originalBounds = bounds;
		var isDisabled = (state & ThemeState.Disabled) != 0;
		var isPressed = (state & ThemeState.Pressed) != 0;
		var isHot = (state & ThemeState.Hot) != 0;
		// edge = max(1, int(size * 0.474) >> 2). For a size of 13: int(6.162) = 6, 6 >> 2 = 1, so
		// edge is 1. For 32: int(15.168) = 15, 15 >> 2 = 3.
		var edge = System.Math.Max(1, (int)(bounds.Size * 0.474f) >> 2);
		// The first shrink leaves a transparent margin of one edge width outside the frame.
		bounds.Inflate(-edge);
		BoundsHelper.DrawBorder(g, isDisabled ? colorScheme.Shade : colorScheme.Frame, bounds, edge);
		bounds.Inflate(-edge);
		if (checkState != System.Windows.Forms.CheckState.Indeterminate)
		{
			// Hot or pressed alone gives DimLight, and disabled gives DisabledBackground; hot and
			// pressed together fall through to Light.
			BoundsHelper.FillRectangle(g, isPressed && !isHot ?
												colorScheme.DimLight : (!isPressed && isHot) ?
												colorScheme.DimLight : isDisabled ?
												colorScheme.DisabledBackground : colorScheme.Light, bounds);
		}
		else
		{
			// The indeterminate state uses a dithered Light/Background brush, and that brush is
			// disposed right after the fill.
			using (var brush = CreateDitherBrush(colorScheme.Light, colorScheme.Background))
				g.FillRectangle(brush, bounds);
		}
		bounds.Inflate(-1);

		if (checkState != System.Windows.Forms.CheckState.Unchecked)
		{
			// The check mark is placed from the unshrunk bounds. For a size of 13 it is offset by
			// (2, 2) and sized int(13 * 0.539) = 7.
			var b = originalBounds;
			b.Offset((int)(b.Size * 0.229f), (int)(b.Size * 0.219f));
			// Glyphs smaller than 14 pixels get a larger share for the mark, so it stays readable.
			b.Size = (int)(b.Size * (b.Size < 14 ? 0.539f : 0.474f));
			if (checkState == System.Windows.Forms.CheckState.Checked)
				DrawCheckedMark(g, b, isDisabled ? colorScheme.Shade : colorScheme.Foreground);
			else
				DrawCheckedMark(g, b, colorScheme.Shade);
		}
	}
	/// <summary>
	/// Builds a modified copy of the colour scheme so that DrawRadio's shared shading roles take
	/// this style's colours, without changing the renderer's own scheme.
	/// </summary>
	internal static void DrawRadioButton(Graphics g, AlignedRectangle bounds, ThemeState state, bool drawCheck, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var isDisabled = (state & ThemeState.Disabled) != 0;
		var isPressed = (state & ThemeState.Pressed) != 0;
		var isHot = (state & ThemeState.Hot) != 0;
		Color inner;

		ColorScheme newColorScheme = colorScheme.Clone();
		// The inner fill and the DarkShade and DimLight roles all receive the same colour, which
		// flattens the inner bevel.
		inner = newColorScheme.DarkShade = newColorScheme.DimLight = (isPressed && !isHot) || (!isPressed && isHot) ?
										newColorScheme.DimLight : isDisabled ?
										ColorScheme.System.Background : newColorScheme.Light;
		// Shade and Light are both set to the frame colour (or to the system shade when disabled),
		// so the outer ring has one flat colour and no 3D effect.
		newColorScheme.Shade = newColorScheme.Light = isDisabled ? GrapeCity.Framework.Drawing.Themes.ColorScheme.System.Shade : newColorScheme.Frame;
		if (isDisabled)
			newColorScheme.Foreground = GrapeCity.Framework.Drawing.Themes.ColorScheme.System.Shade;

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
		// An unsupported renderer reports no edges, so callers do not deflate content rectangles.
		if (!IsSupported)
			return Padding.Empty;

		// Push-button padding matches what is drawn: a one-pixel default/pressed ring,
		// AccentLength of frame, plus two more pixels. With AccentLength 1 this is 4.
		if (context is PushButtonElement)
			return new Padding(AccentLength + 3);
		else if (context is HeaderElement)
			return new Padding(1);
		else if (context is ProgressBarElement)
			return new Padding(2);
		else if (context is CommandButtonElement)
		{
			// Adds the extra accent beyond one pixel to the base padding. With AccentLength 3 and
			// a base of 2, each side becomes 4.
			var result = base.GetEdgesSize(context, bounds);
			result = new Padding(
				result.Left + AccentLength - 1,
				result.Top + AccentLength - 1,
				result.Right + AccentLength - 1,
				result.Bottom + AccentLength - 1
				);
			return result;
		}
		return base.GetEdgesSize(context, bounds);
	}

	#endregion
}
