/*
 * Supplies a singleton theme that fills the ThemeBase colour, gradient and image slots for a gray,
 * Office 2007 style look. Instance creates one object on first read and hands back that same
 * object on every later read. InitializeColors sets plain colours, six-stop gradient blends built
 * through ThemeBase.CreateColorBlend, and bitmaps read from embedded resources. When ImageScaler
 * reports scaling enabled, it then swaps each loaded bitmap for a scaled copy. Many slots reuse
 * the same RGB values, so one visual tweak may need edits in several places.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class Office2007BlackColorTable : ThemeBase
{
	/// <summary>
	/// Holds the shared theme; stays null until Instance is first read, then keeps that one object
	/// for the rest of the process.
	/// </summary>
	private static Office2007BlackColorTable instance;
	public static Office2007BlackColorTable Instance
	{
		get
		{
			// The null check makes creation lazy, so the colours and resource bitmaps are built
			// only when a caller first asks for this theme.
			if (instance == null)
			{
				instance = new Office2007BlackColorTable();
			}
			return instance;
		}
	}

	/// <summary>
	/// Overrides the ThemeBase hook and assigns every slot in a fixed order: colours and blends
	/// first, then resource bitmaps, then optional scaling of those bitmaps.
	/// </summary>
	protected override void InitializeColors()
	{
		// Borders run from darkest (52) through 87 and 194 to lightest (232) on equal-channel
		// grays, so each is a neutral gray with no tint.
		BorderColor = Color.FromArgb(87, 87, 87);
		DarkBorderColor = Color.FromArgb(52, 52, 52);
		MidBorderColor = Color.FromArgb(194, 194, 194);
		LightBorderColor = Color.FromArgb(232, 232, 232);
		ShadowColor2 = Color.FromArgb(137, 137, 137);
		HighlightColor = Color.FromArgb(255, 255, 255);
		DisabledTextColor = Color.FromArgb(137, 137, 137);
		PanelColor = Color.FromArgb(239, 239, 239);
		HoverBorderColor = Color.FromArgb(204, 204, 204);
		HoverFillColor = Color.FromArgb(255, 255, 255);
		PressedBorderColor = Color.FromArgb(137, 137, 137);
		// Reads the dropdown glyph from the assembly's embedded resources; the name must match the
		// embedded resource path exactly.
		DropdownButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_DropdownButton.png"));
		// Pairs six colours with six positions, so both arrays must stay the same length. The
		// positions 0.075 and 0.475 each appear twice, giving two sharp bands at 7.5% and 47.5% of
		// the fill instead of smooth shading. Here all six colours are 232 gray, so the result is
		// a flat fill whatever the stops.
		DropdownFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		// Hover blends use the same six-stop shape but move the bands to about 2.8% and 47.2%, so
		// hovered and normal states differ in band position when their colours differ.
		DropdownHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		DropdownBorderColor = Color.FromArgb(137, 137, 137);
		// Checked states use warm near-white to amber tones rather than the gray of the plain
		// states, so a checked item reads as selected.
		CheckedFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		// Hover on a checked item deepens the middle stops, to (255, 217, 117) at the fifth stop,
		// against (255, 249, 234) in the plain checked blend.
		CheckedHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		CheckedBorderColor = Color.FromArgb(219, 206, 153);
		// The pressed blend starts at a darker tan (192, 185, 165) at the top edge and rises to
		// amber near the bottom.
		CheckedPressBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		CheckedPressHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		CheckedTextColor = Color.FromArgb(154, 143, 99);
		// Menu fill and hover are both flat 239 gray, matching PanelColor, so menu hover shows no
		// gradient change through these blends.
		MenuFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		MenuHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		MenuBorderColor = Color.FromArgb(194, 194, 194);
		// Toolbar blends carry a faint blue tint (blue channel above red), dipping to (218, 224,
		// 231) before the last stop lifts again.
		ToolbarFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(235, 239, 244),
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231),
			Color.FromArgb(239, 242, 246)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		// Differs from ToolbarFillBlend only in its last colour and its stop positions.
		ToolbarHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(235, 239, 244),
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231),
			Color.FromArgb(236, 240, 244)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		// Toolbar text (124) is darker than the toolbar border (183), and ToolbarDisabledColor
		// reuses that same 183 gray.
		ToolbarBorderColor = Color.FromArgb(183, 183, 183);
		ToolbarTextColor = Color.FromArgb(124, 124, 124);
		ToolbarHighlightColor = Color.FromArgb(234, 242, 249);
		ToolbarPressedColor = Color.FromArgb(255, 248, 203);
		ToolbarDisabledColor = Color.FromArgb(183, 183, 183);
		ToolbarShadowColor = Color.FromArgb(237, 237, 237);
		// Button fill and hover repeat the flat 232 gray of the dropdown blends; editing one does
		// not change the other.
		ButtonFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		ButtonHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232),
			Color.FromArgb(232, 232, 232)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		ButtonBorderColor = Color.FromArgb(137, 137, 137);
		// Button press and press-hover reuse the exact colours of CheckedFillBlend and
		// CheckedHoverBlend, so pressed buttons look like checked items.
		ButtonPressBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		ButtonPressHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		// ButtonTextColor takes the same RGB as CheckedBorderColor.
		ButtonTextColor = Color.FromArgb(219, 206, 153);
		// Tab blends reuse the colours of CheckedPressBlend and CheckedPressHoverBlend stop for
		// stop.
		TabFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		TabHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		TabBorderColor = Color.FromArgb(154, 143, 99);
		// Scroll blends are flat 239 gray like the menu blends, and ScrollBorderColor matches
		// MenuBorderColor at 194.
		ScrollFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		ScrollHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		ScrollBorderColor = Color.FromArgb(194, 194, 194);
		// Header blends and HeaderBorderColor copy the toolbar values, so headers and toolbars
		// share one tinted look.
		HeaderFillBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(235, 239, 244),
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231),
			Color.FromArgb(239, 242, 246)
		}, new float[6] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
		HeaderHoverBlend = ThemeBase.CreateColorBlend(new Color[6] {
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(236, 240, 245),
			Color.FromArgb(235, 239, 244),
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231),
			Color.FromArgb(236, 240, 244)
		}, new float[6]
		{
			0f,
			0.027777778f,
			0.027777778f,
			0.4722222f,
			0.4722222f,
			1f
		});
		HeaderBorderColor = Color.FromArgb(183, 183, 183);
		// Push-button text and border reuse the toolbar text (124) and border (183) grays.
		PushButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_PushButton.png"));
		PushButtonTextColor = Color.FromArgb(124, 124, 124);
		PushButtonBorderColor = Color.FromArgb(183, 183, 183);
		// All the remaining bitmaps are loaded from embedded resources here, before the scaling
		// block, because that block reads these same properties back.
		CheckImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_Check.png"));
		MenuHighlightImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_MenuHighlightHighlighted.png"));
		MenuDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_MenuHighlightDisabled.png"));
		StatusBarGripperImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_StatusBarGripper.png"));
		HorizontalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalArrowButton.png"));
		VerticalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalArrowButton.png"));
		UpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarUpArrow.png"));
		DownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarDownArrow.png"));
		LeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarLeftArrow.png"));
		RightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarRightArrow.png"));
		HorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalTrack.png"));
		VerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalTrack.png"));
		HorizontalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalThumb.png"));
		VerticalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalThumb.png"));
		HorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalGripper.png"));
		VerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalGripper.png"));
		// GripperColor is a plain colour set beside the gripper bitmaps.
		GripperColor = Color.FromArgb(112, 112, 112);
		// Scaling runs only after every bitmap is loaded; each property is replaced by the scaled
		// result, so later readers see only the scaled image.
		if (ImageScaler.IsScalingEnabled)
		{
			DropdownButtonImage2 = ImageScaler.Scale(DropdownButtonImage2);
			PushButtonImage2 = ImageScaler.Scale(PushButtonImage2);
			CheckImage2 = ImageScaler.Scale(CheckImage2);
			MenuHighlightImage2 = ImageScaler.Scale(MenuHighlightImage2);
			MenuDisabledImage = ImageScaler.Scale(MenuDisabledImage);
			StatusBarGripperImage2 = ImageScaler.Scale(StatusBarGripperImage2);
			// Arrow-button, track, thumb and gripper images are scaled with nearest-neighbour
			// interpolation, which copies pixels without blending them.
			HorizontalArrowImage = ImageScaler.ScaleWithMode(HorizontalArrowImage, InterpolationMode.NearestNeighbor);
			VerticalArrowImage = ImageScaler.ScaleWithMode(VerticalArrowImage, InterpolationMode.NearestNeighbor);
			// The four small arrow glyphs, like the dropdown, push-button, check, menu and
			// status-bar images above, go through plain Scale, not the nearest-neighbour path.
			UpArrowImage = ImageScaler.Scale(UpArrowImage);
			DownArrowImage = ImageScaler.Scale(DownArrowImage);
			LeftArrowImage = ImageScaler.Scale(LeftArrowImage);
			RightArrowImage = ImageScaler.Scale(RightArrowImage);
			HorizontalTrackImage = ImageScaler.ScaleWithMode(HorizontalTrackImage, InterpolationMode.NearestNeighbor);
			VerticalTrackImage = ImageScaler.ScaleWithMode(VerticalTrackImage, InterpolationMode.NearestNeighbor);
			HorizontalThumbImage = ImageScaler.ScaleWithMode(HorizontalThumbImage, InterpolationMode.NearestNeighbor);
			VerticalThumbImage = ImageScaler.ScaleWithMode(VerticalThumbImage, InterpolationMode.NearestNeighbor);
			HorizontalGripperImage = ImageScaler.ScaleWithMode(HorizontalGripperImage, InterpolationMode.NearestNeighbor);
			VerticalGripperImage = ImageScaler.ScaleWithMode(VerticalGripperImage, InterpolationMode.NearestNeighbor);
		}
	}
}
