using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Drawing.Themes;

/// <summary>
/// Provides methods used to render UI for a Windows Forms application using a flat variant of the
/// classic Windows visual style.
/// </summary>
internal class FlatRenderer : ClassicRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="FlatRenderer"/> class using the specified
	/// color scheme.
	/// </summary>
	/// <param name="colorScheme">A <see cref="ColorScheme"/> that specifies the color scheme.</param>
	public FlatRenderer(ColorScheme colorScheme) :
		base(colorScheme)
	{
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
	/// Renders a spin button.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the spin button.</param>
	/// <param name="bounds">The bounds in which the spin button is drawn.</param>
	protected override void DrawSpinButton(Graphics g, SpinButton2.SpinButtonElement context, Rectangle bounds)
	{
		DrawCommandButton(g, new CommandButtonElement(context.State), bounds);
		// The symbol area is shrunk by the command-button edges and then by the element padding.
		bounds = AlignmentHelper.DeflateRectangle(bounds, GetEdgesSize(new CommandButtonElement(context.State), bounds));
		bounds = AlignmentHelper.DeflateRectangle(bounds, context.Padding);

		// The hot state is the same as normal state
		if ((context.State & ThemeState.Pressed) == ThemeState.Pressed)
			bounds.Offset(1, 1);

		bool stateDisabled = (context.State & ThemeState.Disabled) == ThemeState.Disabled;
		SymbolPainter.Draw(g, bounds, SymbolType.Triangle, (GrapeCity.Framework.Drawing.SymbolDirection)context.Direction, stateDisabled ? ColorScheme.DisabledForeground : ColorScheme.Foreground, stateDisabled);
	}

	internal static void DrawCheckBox(Graphics g, AlignedRectangle bounds, ThemeState state, System.Windows.Forms.CheckState checkState, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var originalBounds = bounds;
		// Same edge formula as the classic style: a size of 13 gives 1, and a size of 32 gives 2.
		var edge = System.Math.Max(1, (int)(bounds.Size * 0.25f) >> 2);
		var isDisabled = (state & ThemeState.Disabled) != 0;
		var isPressed = (state & ThemeState.Pressed) == ThemeState.Pressed;
		// Two bevels, one edge wide each: an outer Shade/Light bevel and an inner
		// DarkShade/Background bevel, giving a sunken well.
		BoundsHelper.DrawBorder3D(g, colorScheme.Shade, colorScheme.Light, bounds, edge);
		bounds.Inflate(-edge);
		BoundsHelper.DrawBorder3D(g, colorScheme.DarkShade, colorScheme.Background, bounds, edge);
		bounds.Inflate(-edge);

		// An enabled box that is not pressed is filled with the system Window colour instead of a
		// scheme colour.
		BoundsHelper.FillRectangle(g, isDisabled ?
										  colorScheme.DisabledBackground : isPressed ?
										  colorScheme.Background : SystemColors.Window, bounds);
		bounds.Inflate(-1);

		if (checkState != System.Windows.Forms.CheckState.Unchecked)
		{
			var b = originalBounds;
			b.Offset((int)(b.Size * 0.229f), (int)(b.Size * 0.219f));
			b.Size = (int)(b.Size * (b.Size < 14 ? 0.539f : 0.474f));
			// When disabled, both the checked mark and the indeterminate mark use
			// DisabledForeground.
			if (checkState == System.Windows.Forms.CheckState.Checked)
				DrawCheckedMark(g, b, isDisabled ? colorScheme.DisabledForeground : colorScheme.Foreground);
			else
				DrawCheckedMark(g, b, isDisabled ? colorScheme.DisabledForeground : colorScheme.Shade);
		}
	}

	internal static void DrawRadioButton(Graphics g, AlignedRectangle bounds, ThemeState state, bool drawCheck, GrapeCity.Framework.Drawing.Themes.ColorScheme colorScheme)
	{
		var isDisabled = (state & ThemeState.Disabled) != 0;
		var isPressed = (state & ThemeState.Pressed) != 0;
		Color inner;
		ColorScheme newColorScheme = colorScheme.Clone();
		inner = isDisabled ?
			ColorScheme.System.Background :
			isPressed ?
					newColorScheme.Background :
					newColorScheme.Light;
		newColorScheme.Foreground = isDisabled ?
				ColorScheme.System.Shade :
				newColorScheme.Foreground;

		// DimLight is replaced with Background in the copy so that DrawRadio's inner shading
		// blends with the face.
		newColorScheme.DimLight = newColorScheme.Background;
		DrawRadio(g, bounds, drawCheck, newColorScheme, inner);
	}

	/// <summary>
	/// Renders a progress bar.
	/// </summary>
	/// <param name="g">The canvas object on which to draw.</param>
	/// <param name="context">The state for the progress bar.</param>
	/// <param name="bounds">The bounds in which the progress bar is drawn.</param>
	protected override void DrawProgressBar(Graphics g, ProgressBarElement context, Rectangle bounds)
	{
		// The base draws the frame, and this then refills the inside one pixel in from the edge
		// with Background.
		base.DrawProgressBar(g, context, bounds);

		bounds.Inflate(-1, -1);
		BoundsHelper.FillRectangle(g, ColorScheme.Background, bounds);
	}

	/// <summary>
	/// Renders a chunk in a progress bar.
	/// </summary>
	protected override void DrawProgressBarChunk(Graphics g, ProgressBarElement.ProgressBarChunkElement context, Rectangle bounds)
	{
		DrawProgressBarChunk(g, context, bounds, ColorScheme.Foreground);
	}
}
