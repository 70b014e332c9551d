/*
 * Supplies the blue theme's colors, gradient blends and images by filling in the members it
 * inherits from ThemeBase. Callers share one object through the lazily created Instance property.
 * InitializeColors works in three stages: it assigns plain colors and six-stop blends, then loads
 * bitmaps from embedded resources, and at the end replaces each bitmap with a scaled copy when
 * ImageScaler reports that scaling is required. Several members get the same values as others, for
 * example the tab blends match the checked-press blends and the header blends match the toolbar
 * blends, but each is built from its own arrays.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class Office2007BlueTheme : ThemeBase
{
	/// <summary>
	/// Holds the one shared theme object; it stays null until Instance is first read.
	/// </summary>
	private static Office2007BlueTheme instance = null;

	/// <summary>
	/// Builds the theme on the first read and returns that same object on every later read, so any
	/// work the constructor does happens on first use rather than when the type loads.
	/// </summary>
	public static Office2007BlueTheme Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Office2007BlueTheme();
			}
			return instance;
		}
	}

	/// <summary>
	/// Order matters in this method: every bitmap must be loaded before the scaling block at the
	/// end, because that block reads the fields the loads set.
	/// </summary>
	protected override void InitializeColors()
	{
		// Both this qualified assignment and the unqualified ones below write members inherited
		// from ThemeBase, since this class declares none of its own.
		base.BorderColor = Color.FromArgb(26, 82, 173);
		DarkBorderColor = Color.FromArgb(15, 49, 104);
		MidBorderColor = Color.FromArgb(141, 141, 141);
		LightBorderColor = Color.FromArgb(234, 242, 251);
		ShadowColor2 = Color.FromArgb(171, 193, 222);
		HighlightColor = Color.FromArgb(255, 255, 255);
		DisabledTextColor = Color.FromArgb(179, 199, 225);
		PanelColor = Color.FromArgb(239, 239, 239);
		HoverBorderColor = Color.FromArgb(177, 187, 198);
		HoverFillColor = Color.FromArgb(255, 255, 255);
		PressedBorderColor = Color.FromArgb(179, 199, 225);
		// GetResourceStream is given a manifest resource name, and the bitmap is built from the
		// stream it returns; that stream is not disposed in this method.
		DropdownButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_DropdownButton.png"));
		// CreateColorBlend pairs the six colors with the six positions, which run from 0 to 1. The
		// second and third stops share 0.075, and the fourth and fifth share 0.475, which splits
		// the range into three bands: 0 to 0.075, 0.075 to 0.475 and 0.475 to 1. Here all six
		// colors are equal, so the fill is flat.
		DropdownFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		// Hover blends use 0.027777778 (1/36) and 0.4722222 (17/36) in place of 0.075 and 0.475.
		// This gives a thinner first band: 1/36 of the height instead of 0.075. Both arrays must
		// keep six entries each.
		DropdownHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		DropdownBorderColor = Color.FromArgb(179, 199, 225);
		// Unlike the flat dropdown fills, these colors differ per stop. They move from near-white
		// at the top toward deeper cream at 0.475 and lighten again toward 1. ButtonPressBlend
		// below reuses the same six values.
		CheckedFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		// Has the same values as ButtonPressHoverBlend further down, with deeper yellows in the
		// lower band than CheckedFillBlend.
		CheckedHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		CheckedBorderColor = Color.FromArgb(219, 206, 153);
		// The first stop is the darkest, and the last three shift toward orange. TabFillBlend
		// reuses exactly these six colors.
		CheckedPressBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		// TabHoverBlend reuses these six colors with the same hover positions.
		CheckedPressHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		CheckedTextColor = Color.FromArgb(154, 143, 99);
		// Menu and scroll blends are both a flat 239,239,239, the same value as PanelColor.
		MenuFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		MenuHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		MenuBorderColor = Color.FromArgb(179, 199, 225);
		// A light blue gradient that darkens toward the 0.475 stop and then brightens to the
		// bottom. HeaderFillBlend repeats it exactly.
		ToolbarFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(228, 240, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(232, 241, 253)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		// Differs from ToolbarFillBlend only in the first and last colors and in using the hover
		// positions. HeaderHoverBlend repeats it exactly.
		ToolbarHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(228, 239, 252)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		ToolbarBorderColor = Color.FromArgb(175, 196, 223);
		ToolbarTextColor = Color.FromArgb(86, 125, 177);
		ToolbarHighlightColor = Color.FromArgb(234, 242, 249);
		ToolbarPressedColor = Color.FromArgb(255, 248, 203);
		ToolbarDisabledColor = Color.FromArgb(183, 183, 183);
		ToolbarShadowColor = Color.FromArgb(237, 237, 237);
		// Button fill and hover blends match the flat dropdown blends. The pressed states take the
		// warm checked colors instead.
		ButtonFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		ButtonHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251),
			Color.FromArgb(234, 242, 251)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		ButtonBorderColor = Color.FromArgb(179, 199, 225);
		ButtonPressBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 251),
			Color.FromArgb(255, 255, 250),
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234),
			Color.FromArgb(255, 252, 243)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		ButtonPressHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 226),
			Color.FromArgb(255, 252, 221),
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117),
			Color.FromArgb(255, 231, 165)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		// Reuses CheckedBorderColor's value, not a blue tone like PushButtonTextColor.
		ButtonTextColor = Color.FromArgb(219, 206, 153);
		// Tab blends use the checked-press and checked-press-hover colors, so tabs and pressed
		// checked items render alike.
		TabFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(192, 185, 165),
			Color.FromArgb(229, 220, 198),
			Color.FromArgb(241, 235, 213),
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125),
			Color.FromArgb(255, 230, 148)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		TabHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(224, 212, 178),
			Color.FromArgb(234, 224, 191),
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56),
			Color.FromArgb(255, 212, 86)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		TabBorderColor = Color.FromArgb(154, 143, 99);
		ScrollFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		ScrollHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		ScrollBorderColor = Color.FromArgb(179, 199, 225);
		// Header blends, border and positions copy the toolbar set one for one.
		HeaderFillBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(228, 240, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(232, 241, 253)
		}, new float[6] { 0f, 75f / 1000f, 75f / 1000f, 475f / 1000f, 475f / 1000f, 1f });
		HeaderHoverBlend = ThemeBase.CreateColorBlend(new Color[6]
		{
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(227, 239, 254),
			Color.FromArgb(226, 238, 253),
			Color.FromArgb(213, 227, 246),
			Color.FromArgb(207, 223, 243),
			Color.FromArgb(228, 239, 252)
		}, new float[6] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
		HeaderBorderColor = Color.FromArgb(175, 196, 223);
		// This image load and the ones that follow all take names under the same resource prefix.
		// If a name does not match an embedded resource, this method cannot build the bitmap from
		// it.
		PushButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_PushButton.png"));
		PushButtonTextColor = Color.FromArgb(86, 125, 177);
		PushButtonBorderColor = Color.FromArgb(183, 183, 183);
		CheckImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_Check.png"));
		MenuHighlightImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_MenuHighlightHighlighted.png"));
		MenuDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_MenuHighlightDisabled.png"));
		StatusBarGripperImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_StatusBarGripper.png"));
		HorizontalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalArrowButton.png"));
		VerticalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalArrowButton.png"));
		UpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarUpArrow.png"));
		DownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarDownArrow.png"));
		LeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarLeftArrow.png"));
		RightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarRightArrow.png"));
		HorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalTrack.png"));
		VerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalTrack.png"));
		HorizontalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalThumb.png"));
		VerticalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalThumb.png"));
		HorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarHorizontalGripper.png"));
		VerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Blue_ScrollbarVerticalGripper.png"));
		// GripperColor is the last plain color set, and it comes after all the image loads.
		GripperColor = Color.FromArgb(165, 195, 239);
		// When scaling is required, each field is overwritten with the value
		// ImageScaler.ScaleImage returns. The bitmaps loaded above are not disposed here, and a
		// bitmap loaded after this block would stay unscaled.
		if (ImageScaler.IsScalingRequired)
		{
			// The dropdown button, push button, check, menu, status bar gripper and the four arrow
			// glyphs use the one-argument overload. Only the scrollbar arrow buttons, tracks,
			// thumbs and grippers pass an interpolation mode.
			DropdownButtonImage2 = ImageScaler.ScaleImage(DropdownButtonImage2);
			PushButtonImage2 = ImageScaler.ScaleImage(PushButtonImage2);
			CheckImage2 = ImageScaler.ScaleImage(CheckImage2);
			MenuHighlightImage2 = ImageScaler.ScaleImage(MenuHighlightImage2);
			MenuDisabledImage = ImageScaler.ScaleImage(MenuDisabledImage);
			StatusBarGripperImage2 = ImageScaler.ScaleImage(StatusBarGripperImage2);
			// NearestNeighbor takes each output pixel from the nearest source pixel without
			// blending neighbors, so hard edges in these scrollbar images stay hard after
			// resizing.
			HorizontalArrowImage = ImageScaler.ScaleImage(HorizontalArrowImage, InterpolationMode.NearestNeighbor);
			VerticalArrowImage = ImageScaler.ScaleImage(VerticalArrowImage, InterpolationMode.NearestNeighbor);
			UpArrowImage = ImageScaler.ScaleImage(UpArrowImage);
			DownArrowImage = ImageScaler.ScaleImage(DownArrowImage);
			LeftArrowImage = ImageScaler.ScaleImage(LeftArrowImage);
			RightArrowImage = ImageScaler.ScaleImage(RightArrowImage);
			HorizontalTrackImage = ImageScaler.ScaleImage(HorizontalTrackImage, InterpolationMode.NearestNeighbor);
			VerticalTrackImage = ImageScaler.ScaleImage(VerticalTrackImage, InterpolationMode.NearestNeighbor);
			HorizontalThumbImage = ImageScaler.ScaleImage(HorizontalThumbImage, InterpolationMode.NearestNeighbor);
			VerticalThumbImage = ImageScaler.ScaleImage(VerticalThumbImage, InterpolationMode.NearestNeighbor);
			HorizontalGripperImage = ImageScaler.ScaleImage(HorizontalGripperImage, InterpolationMode.NearestNeighbor);
			VerticalGripperImage = ImageScaler.ScaleImage(VerticalGripperImage, InterpolationMode.NearestNeighbor);
		}
	}
}
