/*
 * Supplies one blue skin's colors, gradients and bitmaps to the members it inherits from SkinBase.
 * InitializeSkin sets these in four passes. It sets solid colors for arrows, edit boxes and
 * borders. It builds six-stop gradients through CreateColorBlend for the dropdown and spin buttons
 * in five states. It loads bitmaps from embedded resource streams, and last it rescales those
 * bitmaps when DpiScaler reports that scaling is needed. One lazily created instance is shared
 * through Default, and SkinBase decides when InitializeSkin runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Adds only the shared instance and the InitializeSkin override to SkinBase, so every value this
/// skin provides lands in a member inherited from that base.
/// </summary>
internal class Office2007BlueSkin : SkinBase
{

	#region Singleton Support

	/// <summary>
	/// Holds the shared skin; it stays null until Default is read for the first time, and nothing
	/// in the class sets it back to null.
	/// </summary>
	private static Office2007BlueSkin defaultInstance;

	/// <summary>
	/// Every caller that goes through Default gets the same object and so shares one set of colors
	/// and bitmaps. The class has only the implicit public constructor, so code that calls it
	/// directly gets a separate instance.
	/// </summary>
	public static Office2007BlueSkin Default
	{

		get
		{

			if (defaultInstance == null)
			{

				// Runs only on the first read; every later read skips the branch and returns the
				// object made here.
				defaultInstance = new Office2007BlueSkin();

			}

			return defaultInstance;

		}

	}

	#endregion

	/// <summary>
	/// Order matters only at the end. The DPI pass reads the bitmap members assigned above and
	/// replaces them with scaled copies, so it has to stay after every image load. Colors and
	/// blends can be reordered freely because none of them reads another.
	/// </summary>
	protected override void InitializeSkin()
	{

		// Set the common symbol colors.
		CommonArrowStart = Color.FromArgb(26, 82, 173);
		// Start is the lighter of the two blues (26,82,173 against 15,49,104); the disabled arrow
		// takes a flat grey instead of a start and finish pair.
		CommonArrowFinish = Color.FromArgb(15, 49, 104);
		CommonArrowDisabled = Color.FromArgb(141, 141, 141);

		// Edit
		EditBackgroundNormal = Color.FromArgb(234, 242, 251);
		EditBorderNormal = Color.FromArgb(171, 193, 222);
		// Highlighted and pressed share the same white background and the same border
		// (179,199,225), so an edit box looks identical in those two states. Only normal and
		// disabled differ.
		EditBackgroundHighlighted = Color.FromArgb(255, 255, 255);
		EditBorderHighlighted = Color.FromArgb(179, 199, 225);
		EditBackgroundDisabled = Color.FromArgb(239, 239, 239);
		EditBorderDisabled = Color.FromArgb(177, 187, 198);
		EditBackgroundPressed = Color.FromArgb(255, 255, 255);
		EditBorderPressed = Color.FromArgb(179, 199, 225);

		// DropdownButton
		DropdownButtonImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_DropdownButton.png"));

		// The color and position arrays both have six entries. The positions run 0, 0.075, 0.075,
		// 0.475, 0.475, 1, so the two middle positions each appear twice. All six colors here are
		// the same (234,242,251), so the normal background comes out as one flat color whatever
		// the stops are.
		DropdownButtonBackgroundNormal = CreateColorBlend(new Color[] {
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		// Foreground stops sit at 0.027777778 and 0.4722222 rather than at the background's 0.075
		// and 0.475, so its two doubled positions fall nearer the edges than the background's do.
		DropdownButtonForegroundNormal = CreateColorBlend(new Color[] {
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		// The border is a single solid color rather than a blend; disabled reuses this exact
		// value.
		DropdownButtonBorderNormal = Color.FromArgb(179, 199, 225);

		// Highlighted uses warm near-white tones. Its first two colors are equal (255,255,251), so
		// the top band from 0 to 0.075 is flat.
		DropdownButtonBackgroundHighlighted = CreateColorBlend(new Color[] {
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		DropdownButtonForegroundHighlighted = CreateColorBlend(new Color[] {
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		DropdownButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

		// Pressed is the only background whose first stop is darker than the next one (192,185,165
		// at 0 against 229,220,198 at 0.075). Highlighted repeats its first color, and hovered
		// starts slightly lighter.
		DropdownButtonBackgroundPressed = CreateColorBlend(new Color[] {
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		DropdownButtonForegroundPressed = CreateColorBlend(new Color[] {
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		DropdownButtonBorderPressed = Color.FromArgb(154, 143, 99);

		// Like normal, disabled lists one color six times, a flat grey (239,239,239) that matches
		// EditBackgroundDisabled.
		DropdownButtonBackgroundDisabled = CreateColorBlend(new Color[] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		DropdownButtonForegroundDisabled = CreateColorBlend(new Color[] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		// Same border as the normal state, so a disabled dropdown button differs from a normal one
		// only by its grey fill and the disabled arrow colors.
		DropdownButtonBorderDisabled = Color.FromArgb(179, 199, 225);

		DropdownButtonBackgroundHovered = CreateColorBlend(new Color[] {
			Color.FromArgb(228, 240, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(232, 241, 253) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		DropdownButtonForegroundHovered = CreateColorBlend(new Color[] {
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(228, 239, 252) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		DropdownButtonBorderHovered = Color.FromArgb(175, 196, 223);

		// DropdownButtonArrow and DropdownButtonArrowDisabled repeat the values given to Symbol
		// and SymbolDisabled further down. Each is assigned on its own, so changing one does not
		// change the other.
		DropdownButtonArrow = Color.FromArgb(86, 125, 177);
		DropdownButtonArrowShadowLight = Color.FromArgb(234, 242, 249);
		DropdownButtonArrowShadowDark = Color.FromArgb(255, 248, 203);
		DropdownButtonArrowDisabled = Color.FromArgb(183, 183, 183);
		DropdownButtonArrowShadowDisabled = Color.FromArgb(237, 237, 237);

		// SpinButton
		SpinButtonBackgroundNormal = CreateColorBlend(new Color[] {
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		// Every spin button color, blend and stop list repeats its dropdown button counterpart
		// state by state. The values are written out again rather than shared, so a change to one
		// control's look must be made in both places.
		SpinButtonForegroundNormal = CreateColorBlend(new Color[] {
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		SpinButtonBorderNormal = Color.FromArgb(179, 199, 225);

		SpinButtonBackgroundHighlighted = CreateColorBlend(new Color[] {
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		SpinButtonForegroundHighlighted = CreateColorBlend(new Color[] {
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		SpinButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

		SpinButtonBackgroundPressed = CreateColorBlend(new Color[] {
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		SpinButtonForegroundPressed = CreateColorBlend(new Color[] {
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		SpinButtonBorderPressed = Color.FromArgb(154, 143, 99);

		SpinButtonBackgroundDisabled = CreateColorBlend(new Color[] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		SpinButtonForegroundDisabled = CreateColorBlend(new Color[] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		SpinButtonBorderDisabled = Color.FromArgb(179, 199, 225);

		SpinButtonBackgroundHovered = CreateColorBlend(new Color[] {
			Color.FromArgb(228, 240, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(232, 241, 253) },
		new float[] { 0f, 7.5f / 100, 7.5f / 100, 47.5f / 100, 47.5f / 100, 1f });

		SpinButtonForegroundHovered = CreateColorBlend(new Color[] {
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(228, 239, 252) },
		new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

		SpinButtonBorderHovered = Color.FromArgb(175, 196, 223);

		// PushButton
		PushButtonImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_PushButton.png"));

		// ArrowSymbol and PlusMinusSymbol
		Symbol = Color.FromArgb(86, 125, 177);
		// Symbol uses the same blue as DropdownButtonArrow (86,125,177), and SymbolDisabled uses
		// the same grey as DropdownButtonArrowDisabled (183,183,183).
		SymbolDisabled = Color.FromArgb(183, 183, 183);

		// CheckBox
		CheckBoxImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_Check.png"));

		// TreeView and ListView
		MenuHighlightHighlightedImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_MenuHighlightHighlighted.png"));
		// Each bitmap is constructed from the stream that GetResourceStream returns for a fully
		// qualified manifest resource name. Renaming or moving a resource file means updating the
		// string here.
		MenuHighlightDisabledImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_MenuHighlightDisabled.png"));

		// StatusBarGripper.
		StatusBarGripperImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_StatusBarGripper.png"));

		// Scrollbar
		ScrollbarHorizontalArrowButton = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalArrowButton.png"));
		ScrollbarVerticalArrowButton = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalArrowButton.png"));

		// The four arrow images are loaded separately from the two arrow-button images above, and
		// they are scaled with a different interpolation setting below.
		ScrollbarUpArrowImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarUpArrow.png"));
		ScrollbarDownArrowImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarDownArrow.png"));
		ScrollbarLeftArrowImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarLeftArrow.png"));
		ScrollbarRightArrowImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarRightArrow.png"));

		ScrollbarHorizontalTrackImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalTrack.png"));
		ScrollbarVerticalTrackImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalTrack.png"));

		ScrollbarHorizontalThumbButtonImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalThumb.png"));
		ScrollbarVerticalThumbButtonImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalThumb.png"));
		ScrollbarHorizontalGripperImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalGripper.png"));
		ScrollbarVerticalGripperImage = new Bitmap(this.GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalGripper.png"));

		// A plain color, so it is not touched by the DPI pass that follows.
		ScrollbarCornerBackground = Color.FromArgb(165, 195, 239);

		// When scaling is needed, each bitmap member is replaced by DpiScaler's result, so the
		// scaled images are what later readers of these members see. Colors and blends are left as
		// they are.
		if (DpiScaler.IsScalingRequired)
		{

			DropdownButtonImage = DpiScaler.Scale(DropdownButtonImage);
			PushButtonImage = DpiScaler.Scale(PushButtonImage);
			CheckBoxImage = DpiScaler.Scale(CheckBoxImage);
			MenuHighlightHighlightedImage = DpiScaler.Scale(MenuHighlightHighlightedImage);
			MenuHighlightDisabledImage = DpiScaler.Scale(MenuHighlightDisabledImage);
			StatusBarGripperImage = DpiScaler.Scale(StatusBarGripperImage);

			// Arrow buttons, tracks, thumbs and grippers use nearest-neighbor interpolation, which
			// copies source pixels instead of blending them, so their edges stay sharp when
			// enlarged.
			ScrollbarHorizontalArrowButton = DpiScaler.Scale(ScrollbarHorizontalArrowButton, InterpolationMode.NearestNeighbor);
			ScrollbarVerticalArrowButton = DpiScaler.Scale(ScrollbarVerticalArrowButton, InterpolationMode.NearestNeighbor);
			// The arrow glyph images, like every image before the scrollbar group, use the Scale
			// overload without an interpolation argument.
			ScrollbarUpArrowImage = DpiScaler.Scale(ScrollbarUpArrowImage);
			ScrollbarDownArrowImage = DpiScaler.Scale(ScrollbarDownArrowImage);
			ScrollbarLeftArrowImage = DpiScaler.Scale(ScrollbarLeftArrowImage);
			ScrollbarRightArrowImage = DpiScaler.Scale(ScrollbarRightArrowImage);
			ScrollbarHorizontalTrackImage = DpiScaler.Scale(ScrollbarHorizontalTrackImage, InterpolationMode.NearestNeighbor);
			ScrollbarVerticalTrackImage = DpiScaler.Scale(ScrollbarVerticalTrackImage, InterpolationMode.NearestNeighbor);

			ScrollbarHorizontalThumbButtonImage = DpiScaler.Scale(ScrollbarHorizontalThumbButtonImage, InterpolationMode.NearestNeighbor);
			ScrollbarVerticalThumbButtonImage = DpiScaler.Scale(ScrollbarVerticalThumbButtonImage, InterpolationMode.NearestNeighbor);
			ScrollbarHorizontalGripperImage = DpiScaler.Scale(ScrollbarHorizontalGripperImage, InterpolationMode.NearestNeighbor);
			ScrollbarVerticalGripperImage = DpiScaler.Scale(ScrollbarVerticalGripperImage, InterpolationMode.NearestNeighbor);

		}

	}

}
