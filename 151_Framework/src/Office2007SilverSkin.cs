/*
 * Sets up the silver skin. It fills members inherited from SkinBase with fixed RGB colors,
 * six-stop gradient blends for each button state, and bitmaps read from embedded resources. Once
 * every image is loaded, it rescales them when DpiScaler reports that scaling is required. Callers
 * share one instance through Default, so every control that uses it reads the same colors and
 * bitmaps.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

#region Helper classes

/// <summary>
/// Adds no members of its own beyond the singleton accessor. All skin data lives in SkinBase
/// members, which InitializeSkin assigns.
/// </summary>
internal class Office2007SilverSkin : SkinBase {
	/// <summary>
	/// Holds the shared instance. It stays null until Default is first read.
	/// </summary>
	private static Office2007SilverSkin _Default = null;

	/// <summary>
	/// Creates the skin on first access and returns that same object on every later access, so the
	/// resource bitmaps are loaded once rather than per caller.
	/// </summary>
	public static Office2007SilverSkin Default {
		get {
			if (_Default == null) {
				_Default = new Office2007SilverSkin();
			}
			return _Default;
		}
	}

	/// <summary>
	/// Assigns colors first, then bitmaps, and only then runs the DPI pass. That pass reads the
	/// image members and writes them back, so moving it earlier would scale null or stale images.
	/// Any image added above must also be added to the scaling block, or it will stay at its
	/// unscaled size on high-DPI screens.
	/// </summary>
	protected override void InitializeSkin() {
	#region CommonArrow
		// Arrow colors shared across controls, with a separate color for the disabled state.
		this.CommonArrowStart				= Color.FromArgb(95, 103, 115);
		this.CommonArrowFinish				= Color.FromArgb(57, 62, 69);
		this.CommonArrowDisabled			= Color.FromArgb(141, 141, 141);
	#endregion

	#region Edit
		// Highlighted and Pressed use the same white background and the same border, so an edit
		// box looks identical in those two states. Normal and Disabled each have their own pair.
		this.EditBackgroundNormal			= Color.FromArgb(232, 234, 236);
		this.EditBorderNormal				= Color.FromArgb(169, 177, 184);
		this.EditBackgroundHighlighted		= Color.FromArgb(255, 255, 255);
		this.EditBorderHighlighted			= Color.FromArgb(164, 164, 164);
		this.EditBackgroundDisabled			= Color.FromArgb(239, 239, 239);
		this.EditBorderDisabled				= Color.FromArgb(177, 187, 198);
		this.EditBackgroundPressed			= Color.FromArgb(255, 255, 255);
		this.EditBorderPressed				= Color.FromArgb(164, 164, 164);
	#endregion

	#region DropdownButton
		// The resource name must match the embedded resource name exactly. The stream goes
		// straight into Bitmap and is not kept or closed here; a GDI+ Bitmap built from a stream
		// needs that stream open for the bitmap's lifetime.
		this.DropdownButtonImage			= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_DropdownButton.png"));

		// Each blend pairs the color at index i with the position at index i, so both arrays must
		// keep the same length, six here. In the Normal state all six colors are equal, which
		// gives a flat fill whatever the positions are.
		this.DropdownButtonBackgroundNormal	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		// Foreground blends use inner stops near 0.028 and 0.472 instead of the background's 0.075
		// and 0.475. With equal colors, as here, that difference has no visible effect.
		this.DropdownButtonForegroundNormal	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.DropdownButtonBorderNormal		= Color.FromArgb(169, 177, 184);

		// The highlighted colors vary across the stops. Each position value appears twice (0.075
		// twice, 0.475 twice), so the adjacent colors at a repeated position meet at the same
		// point.
		this.DropdownButtonBackgroundHighlighted	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(255, 255, 251),
				Color.FromArgb(255, 255, 251),
				Color.FromArgb(255, 255, 250),
				Color.FromArgb(255, 252, 239),
				Color.FromArgb(255, 249, 234),
				Color.FromArgb(255, 252, 243)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.DropdownButtonForegroundHighlighted	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(255, 252, 226),
				Color.FromArgb(255, 252, 226),
				Color.FromArgb(255, 252, 221),
				Color.FromArgb(255, 232, 150),
				Color.FromArgb(255, 217, 117),
				Color.FromArgb(255, 231, 165)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.DropdownButtonBorderHighlighted		= Color.FromArgb(219, 206, 153);

		// Unlike the other background blends, Pressed starts with two different colors at 0.0 and
		// 0.075, so it changes even within its first band.
		this.DropdownButtonBackgroundPressed	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(192, 185, 165),
				Color.FromArgb(229, 220, 198),
				Color.FromArgb(241, 235, 213),
				Color.FromArgb(245, 212, 166),
				Color.FromArgb(255, 198, 125),
				Color.FromArgb(255, 230, 148)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		// The pressed foreground keeps the same six-position layout as every other foreground
		// blend, so all foreground states share one set of stop positions.
		this.DropdownButtonForegroundPressed	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(224, 212, 178),
				Color.FromArgb(224, 212, 178),
				Color.FromArgb(234, 224, 191),
				Color.FromArgb(239, 189, 119),
				Color.FromArgb(255, 168, 56),
				Color.FromArgb(255, 212, 86)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.DropdownButtonBorderPressed		= Color.FromArgb(154, 143, 99);

		// Disabled uses one gray for all six stops in both the background and foreground blends,
		// so the button paints as a flat fill.
		this.DropdownButtonBackgroundDisabled	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.DropdownButtonForegroundDisabled	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.DropdownButtonBorderDisabled		= Color.FromArgb(194, 194, 194);

		// The hovered background and foreground are equal at the first five stops. They differ
		// only at position 1.0: (239,242,246) here against (236,240,244) in the foreground.
		this.DropdownButtonBackgroundHovered	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(235, 239, 244),
				Color.FromArgb(223, 228, 235),
				Color.FromArgb(218, 224, 231),
				Color.FromArgb(239, 242, 246)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.DropdownButtonForegroundHovered	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(235, 239, 244),
				Color.FromArgb(223, 228, 235),
				Color.FromArgb(218, 224, 231),
				Color.FromArgb(236, 240, 244)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.DropdownButtonBorderHovered		= Color.FromArgb(183, 183, 183);

		// The arrow color matches Symbol further down, and the disabled arrow matches
		// SymbolDisabled. Changing one does not update the other.
		this.DropdownButtonArrow			= Color.FromArgb(124, 124, 124);
		this.DropdownButtonArrowShadowLight	= Color.FromArgb(234, 242, 249);
		this.DropdownButtonArrowShadowDark	= Color.FromArgb(255, 248, 203);

		// The disabled arrow has a single shadow color, while the enabled arrow has separate light
		// and dark shadow colors.
		this.DropdownButtonArrowDisabled	= Color.FromArgb(183, 183, 183);
		this.DropdownButtonArrowShadowDisabled	= Color.FromArgb(237, 237, 237);
	#endregion

	#region SpinButton
		// Every spin button color and blend below repeats the dropdown button's values stop for
		// stop. They are separate assignments, so editing one set leaves the other unchanged.
		// Unlike the dropdown button, the spin button gets no image and no arrow colors.
		this.SpinButtonBackgroundNormal		= CreateColorBlend(
			new Color[]{
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.SpinButtonForegroundNormal		= CreateColorBlend(
			new Color[]{
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236),
				Color.FromArgb(232, 234, 236)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.SpinButtonBorderNormal			= Color.FromArgb(169, 177, 184);

		this.SpinButtonBackgroundHighlighted	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(255, 255, 251),
				Color.FromArgb(255, 255, 251),
				Color.FromArgb(255, 255, 250),
				Color.FromArgb(255, 252, 239),
				Color.FromArgb(255, 249, 234),
				Color.FromArgb(255, 252, 243)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.SpinButtonForegroundHighlighted	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(255, 252, 226),
				Color.FromArgb(255, 252, 226),
				Color.FromArgb(255, 252, 221),
				Color.FromArgb(255, 232, 150),
				Color.FromArgb(255, 217, 117),
				Color.FromArgb(255, 231, 165)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.SpinButtonBorderHighlighted	= Color.FromArgb(219, 206, 153);

		this.SpinButtonBackgroundPressed	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(192, 185, 165),
				Color.FromArgb(229, 220, 198),
				Color.FromArgb(241, 235, 213),
				Color.FromArgb(245, 212, 166),
				Color.FromArgb(255, 198, 125),
				Color.FromArgb(255, 230, 148)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.SpinButtonForegroundPressed	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(224, 212, 178),
				Color.FromArgb(224, 212, 178),
				Color.FromArgb(234, 224, 191),
				Color.FromArgb(239, 189, 119),
				Color.FromArgb(255, 168, 56),
				Color.FromArgb(255, 212, 86)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.SpinButtonBorderPressed		= Color.FromArgb(154, 143, 99);

		this.SpinButtonBackgroundDisabled	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.SpinButtonForegroundDisabled	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239),
				Color.FromArgb(239, 239, 239)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.SpinButtonBorderDisabled		= Color.FromArgb(194, 194, 194);

		this.SpinButtonBackgroundHovered	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(235, 239, 244),
				Color.FromArgb(223, 228, 235),
				Color.FromArgb(218, 224, 231),
				Color.FromArgb(239, 242, 246)},
			new float[]{0.0f, 0.075f, 0.075f, 0.475f, 0.475f, 1.0f}
		);
		this.SpinButtonForegroundHovered	= CreateColorBlend(
			new Color[]{
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(236, 240, 245),
				Color.FromArgb(235, 239, 244),
				Color.FromArgb(223, 228, 235),
				Color.FromArgb(218, 224, 231),
				Color.FromArgb(236, 240, 244)},
			new float[]{0.0f, 0.0277777778f, 0.0277777778f, 0.4722222f, 0.4722222f, 1.0f}
		);

		this.SpinButtonBorderHovered		= Color.FromArgb(183, 183, 183);
	#endregion

	#region PushButton
		// Only an image is set for push buttons. No colors or blends are assigned to them in this
		// skin.
		this.PushButtonImage				= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_PushButton.png"));
	#endregion

	#region Symbol
		// Symbol colors for enabled and disabled states.
		this.Symbol							= Color.FromArgb(124, 124, 124);
		this.SymbolDisabled					= Color.FromArgb(183, 183, 183);
	#endregion

	#region CheckBox
		// Loaded the same way as the other resource bitmaps and scaled with the default overload
		// in the DPI block.
		this.CheckBoxImage					= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_Check.png"));
	#endregion

	#region MenuHighlight
		// The highlighted and disabled menu states each get their own bitmap.
		this.MenuHighlightHighlightedImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_MenuHighlightHighlighted.png"));
		this.MenuHighlightDisabledImage		= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_MenuHighlightDisabled.png"));
	#endregion

	#region StatusBar
		// The gripper image is scaled with the one-argument overload, unlike the scrollbar
		// grippers.
		this.StatusBarGripperImage			= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_StatusBarGripper.png"));
	#endregion

	#region ScrollBar
		// The scrollbar uses twelve bitmaps: two arrow buttons, four arrow glyphs, and a track,
		// thumb and gripper for each orientation. The DPI block scales the four directional arrow
		// glyphs with the default overload and the other eight with nearest-neighbor.
		this.ScrollbarHorizontalArrowButton	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalArrowButton.png"));
		this.ScrollbarVerticalArrowButton	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalArrowButton.png"));
		this.ScrollbarUpArrowImage			= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarUpArrow.png"));
		this.ScrollbarDownArrowImage		= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarDownArrow.png"));
		this.ScrollbarLeftArrowImage		= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarLeftArrow.png"));
		this.ScrollbarRightArrowImage		= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarRightArrow.png"));
		this.ScrollbarHorizontalTrackImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalTrack.png"));
		this.ScrollbarVerticalTrackImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalTrack.png"));
		this.ScrollbarHorizontalThumbButtonImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalThumb.png"));
		this.ScrollbarVerticalThumbButtonImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalThumb.png"));
		this.ScrollbarHorizontalGripperImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalGripper.png"));
		this.ScrollbarVerticalGripperImage	= new Bitmap(this.GetResourceStream(@"GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalGripper.png"));

		// The corner is painted with a plain color, not an image, so it needs no DPI scaling.
		this.ScrollbarCornerBackground		= Color.FromArgb(183, 186, 194);
	#endregion

		// Each Scale call returns a new image, which replaces the member. When scaling is not
		// required, the bitmaps keep the sizes stored in the resources.
		if (DpiScaler.IsScalingRequired) {
			this.DropdownButtonImage			= DpiScaler.Scale(this.DropdownButtonImage);
			this.PushButtonImage				= DpiScaler.Scale(this.PushButtonImage);
			this.CheckBoxImage					= DpiScaler.Scale(this.CheckBoxImage);
			this.MenuHighlightHighlightedImage	= DpiScaler.Scale(this.MenuHighlightHighlightedImage);
			this.MenuHighlightDisabledImage		= DpiScaler.Scale(this.MenuHighlightDisabledImage);
			this.StatusBarGripperImage			= DpiScaler.Scale(this.StatusBarGripperImage);
			// Nearest-neighbor copies the nearest source pixel without blending neighbors, so hard
			// pixel edges in these scrollbar parts stay sharp after resizing.
			this.ScrollbarHorizontalArrowButton	= DpiScaler.Scale(this.ScrollbarHorizontalArrowButton, InterpolationMode.NearestNeighbor);
			this.ScrollbarVerticalArrowButton	= DpiScaler.Scale(this.ScrollbarVerticalArrowButton, InterpolationMode.NearestNeighbor);
			// The four arrow glyphs use the one-argument overload, like the non-scrollbar images
			// above.
			this.ScrollbarUpArrowImage			= DpiScaler.Scale(this.ScrollbarUpArrowImage);
			this.ScrollbarDownArrowImage		= DpiScaler.Scale(this.ScrollbarDownArrowImage);
			this.ScrollbarLeftArrowImage		= DpiScaler.Scale(this.ScrollbarLeftArrowImage);
			this.ScrollbarRightArrowImage		= DpiScaler.Scale(this.ScrollbarRightArrowImage);
			this.ScrollbarHorizontalTrackImage	= DpiScaler.Scale(this.ScrollbarHorizontalTrackImage, InterpolationMode.NearestNeighbor);
			this.ScrollbarVerticalTrackImage	= DpiScaler.Scale(this.ScrollbarVerticalTrackImage, InterpolationMode.NearestNeighbor);
			this.ScrollbarHorizontalThumbButtonImage	= DpiScaler.Scale(this.ScrollbarHorizontalThumbButtonImage, InterpolationMode.NearestNeighbor);
			this.ScrollbarVerticalThumbButtonImage	= DpiScaler.Scale(this.ScrollbarVerticalThumbButtonImage, InterpolationMode.NearestNeighbor);
			this.ScrollbarHorizontalGripperImage	= DpiScaler.Scale(this.ScrollbarHorizontalGripperImage, InterpolationMode.NearestNeighbor);
			this.ScrollbarVerticalGripperImage	= DpiScaler.Scale(this.ScrollbarVerticalGripperImage, InterpolationMode.NearestNeighbor);
		}
	}
}
#endregion // Helper classes
