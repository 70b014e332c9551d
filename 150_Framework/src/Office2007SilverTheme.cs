/*
 * Supplies a silver palette for the shared theme base. It holds one lazily created instance, and
 * its InitializeColors override runs from the ThemeBase constructor and assigns every color,
 * gradient and image property that base class exposes. Solid colors are set directly, gradients
 * are built with CreateColorBlend from six colors and six positions, and images are decoded from
 * embedded PNG resources through GetResourceStream. After all images are loaded, each one is
 * replaced by a scaled copy when ImageScaler reports that scaling is needed, so Instance returns a
 * theme whose bitmaps are already in their final size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Declares no constructor, so its implicit one runs the ThemeBase constructor, which in turn calls
/// InitializeColors below; every value this theme provides is therefore in place by the time
/// construction returns.
/// </summary>
internal class Office2007SilverTheme : ThemeBase
{
    #region Properties
    /// <summary>
    /// Holds the shared instance; it stays null until the first read of Instance.
    /// </summary>
    private static Office2007SilverTheme _instance = null;

    /// <summary>
    /// Builds the theme on the first read and returns that same object on every later read, so
    /// colors are computed and PNG resources decoded once for the instance rather than on each
    /// access.
    /// </summary>
    public static Office2007SilverTheme Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Office2007SilverTheme();
            }
            return _instance;
        }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Invoked from the ThemeBase constructor, before any constructor body of this class runs, so
    /// it may rely only on base-class members. Each assignment goes through a protected ThemeBase
    /// setter, and the order of the solid-color lines does not matter because none reads another.
    /// </summary>
    protected override void InitializeColors()
    {
        BorderColor = Color.FromArgb(95, 103, 115); // 5F6773
        DarkBorderColor = Color.FromArgb(57, 62, 69); // 393E45
        MidBorderColor = Color.FromArgb(141, 141, 141); // 8D8D8D
        LightBorderColor = Color.FromArgb(232, 234, 236); // E8EAEC
        ShadowColor2 = Color.FromArgb(169, 177, 184); // A9B1B8
        HighlightColor = Color.FromArgb(255, 255, 255); // FFFFFF
        DisabledTextColor = Color.FromArgb(164, 164, 164); // A4A4A4
        PanelColor = Color.FromArgb(239, 239, 239); // EFEFEF
        HoverBorderColor = Color.FromArgb(177, 187, 198); // B1BBC6
        HoverFillColor = Color.FromArgb(255, 255, 255); // FFFFFF
        PressedBorderColor = Color.FromArgb(164, 164, 164); // A4A4A4
        // GetResourceStream looks this exact, case-sensitive name up in the assembly that defines
        // ThemeBase and returns null if nothing matches. The unscaled bitmap stored here may be
        // swapped for a scaled copy at the end of this method.
        DropdownButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_DropdownButton.png"));

        // Six colors pair with six positions. 0.075 and 0.475 each appear twice, so the gradient
        // jumps instead of fading at those points and forms three bands: on a 40-pixel-high fill
        // they run 0 to 3, 3 to 19 and 19 to 40 pixels. Here all six stops are the same gray as
        // LightBorderColor, so the result is a flat fill.
        DropdownFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236),
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        // Hover blends use the other position set, 0.027777778 and 0.4722222 (1/36 and 17/36), so
        // on a 36-pixel-high fill the jumps fall at pixel 1 and pixel 17. The colors match
        // DropdownFillBlend, so hovering shows the same flat gray.
        DropdownHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236),
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        // Same value as ShadowColor2.
        DropdownBorderColor = Color.FromArgb(169, 177, 184);

        // Unlike the dropdown blends, the stops differ between bands, so checked items get a
        // visible three-band gradient. Every fill and press blend in this method uses the
        // 0.075/0.475 positions, and every hover blend uses the 1/36 and 17/36 positions.
        CheckedFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(255, 255, 251), 
			Color.FromArgb(255, 255, 251), 
			Color.FromArgb(255, 255, 250), 
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234), 
			Color.FromArgb(255, 252, 243)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        // Uses more saturated yellow and orange stops than CheckedFillBlend while keeping the same
        // three-band structure.
        CheckedHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(255, 252, 226), 
			Color.FromArgb(255, 252, 226), 
			Color.FromArgb(255, 252, 221), 
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117), 
			Color.FromArgb(255, 231, 165)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        CheckedBorderColor = Color.FromArgb(219, 206, 153);

        // Its first stop differs from its second (192,185,165 versus 229,220,198), so its top band
        // fades between two colors instead of being a flat strip as in the blends above.
        CheckedPressBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(192, 185, 165), 
			Color.FromArgb(229, 220, 198), 
			Color.FromArgb(241, 235, 213), 
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125), 
			Color.FromArgb(255, 230, 148)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        CheckedPressHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(224, 212, 178), 
			Color.FromArgb(224, 212, 178), 
			Color.FromArgb(234, 224, 191), 
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56), 
			Color.FromArgb(255, 212, 86)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        CheckedTextColor = Color.FromArgb(154, 143, 99);

        // Uniform 239 gray, the same value as PanelColor, so menus fill flat both at rest and on
        // hover.
        MenuFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        MenuHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        MenuBorderColor = Color.FromArgb(194, 194, 194);

        // Toolbar and header blends carry identical colors in both states. In each, the hover
        // blend's last stop is 236,240,244 instead of 239,242,246.
        ToolbarFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(235, 239, 244), 
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231), 
			Color.FromArgb(239, 242, 246)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        ToolbarHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(235, 239, 244), 
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231), 
			Color.FromArgb(236, 240, 244)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        // Several of these values repeat later: 183 gray also serves as HeaderBorderColor and
        // PushButtonBorderColor, and 124 gray as PushButtonTextColor.
        ToolbarBorderColor = Color.FromArgb(183, 183, 183);
        ToolbarTextColor = Color.FromArgb(124, 124, 124);
        ToolbarHighlightColor = Color.FromArgb(234, 242, 249);
        ToolbarPressedColor = Color.FromArgb(255, 248, 203);
        ToolbarDisabledColor = Color.FromArgb(183, 183, 183);
        ToolbarShadowColor = Color.FromArgb(237, 237, 237);

        // Button fill and hover repeat the dropdown blends exactly, and ButtonPressBlend and
        // ButtonPressHoverBlend repeat CheckedFillBlend and CheckedHoverBlend. Each call still
        // builds fresh arrays and its own ColorBlend, so changing one object later leaves its twin
        // alone.
        ButtonFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236),
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        ButtonHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236),
			Color.FromArgb(232, 234, 236), 
			Color.FromArgb(232, 234, 236)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        ButtonBorderColor = Color.FromArgb(169, 177, 184);

        ButtonPressBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(255, 255, 251), 
			Color.FromArgb(255, 255, 251), 
			Color.FromArgb(255, 255, 250), 
			Color.FromArgb(255, 252, 239),
			Color.FromArgb(255, 249, 234), 
			Color.FromArgb(255, 252, 243)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        ButtonPressHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(255, 252, 226), 
			Color.FromArgb(255, 252, 226), 
			Color.FromArgb(255, 252, 221), 
			Color.FromArgb(255, 232, 150),
			Color.FromArgb(255, 217, 117), 
			Color.FromArgb(255, 231, 165)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        // Holds the same value as CheckedBorderColor.
        ButtonTextColor = Color.FromArgb(219, 206, 153);

        // Tab blends reuse the colors of CheckedPressBlend and CheckedPressHoverBlend, and
        // TabBorderColor below matches CheckedTextColor.
        TabFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(192, 185, 165), 
			Color.FromArgb(229, 220, 198), 
			Color.FromArgb(241, 235, 213), 
			Color.FromArgb(245, 212, 166),
			Color.FromArgb(255, 198, 125), 
			Color.FromArgb(255, 230, 148)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        TabHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(224, 212, 178), 
			Color.FromArgb(224, 212, 178), 
			Color.FromArgb(234, 224, 191), 
			Color.FromArgb(239, 189, 119),
			Color.FromArgb(255, 168, 56), 
			Color.FromArgb(255, 212, 86)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        TabBorderColor = Color.FromArgb(154, 143, 99);

        // Scroll blends and ScrollBorderColor repeat the menu values.
        ScrollFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        ScrollHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239),
			Color.FromArgb(239, 239, 239), 
			Color.FromArgb(239, 239, 239)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        ScrollBorderColor = Color.FromArgb(194, 194, 194);

        HeaderFillBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(235, 239, 244), 
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231), 
			Color.FromArgb(239, 242, 246)
		},
        new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });

        HeaderHoverBlend = CreateColorBlend(new Color[] 
		{ 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(236, 240, 245), 
			Color.FromArgb(235, 239, 244), 
			Color.FromArgb(223, 228, 235),
			Color.FromArgb(218, 224, 231), 
			Color.FromArgb(236, 240, 244)
		},
        new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });

        HeaderBorderColor = Color.FromArgb(183, 183, 183);

        // Remaining images load the same way as the dropdown image. Each Bitmap is decoded while
        // the theme is built, so a resource name with no match yields a null stream for the Bitmap
        // constructor during construction rather than at paint time.
        PushButtonImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_PushButton.png"));
        PushButtonTextColor = Color.FromArgb(124, 124, 124);
        PushButtonBorderColor = Color.FromArgb(183, 183, 183);
        CheckImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_Check.png"));
        MenuHighlightImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_MenuHighlightHighlighted.png"));
        MenuDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_MenuHighlightDisabled.png"));
        StatusBarGripperImage2 = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_StatusBarGripper.png"));
        HorizontalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalArrowButton.png"));
        VerticalArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalArrowButton.png"));
        UpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarUpArrow.png"));
        DownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarDownArrow.png"));
        LeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarLeftArrow.png"));
        RightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarRightArrow.png"));
        HorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalTrack.png"));
        VerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalTrack.png"));
        HorizontalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalThumb.png"));
        VerticalThumbImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalThumb.png"));
        HorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarHorizontalGripper.png"));
        VerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Silver_ScrollbarVerticalGripper.png"));
        GripperColor = Color.FromArgb(183, 186, 194);

        // Every image loaded above, eighteen in all, is replaced with the result of
        // ImageScaler.Scale only when ImageScaler.NeedsScaling is true. This block must stay after
        // the loads, and an image added above needs its own line here or it keeps its original
        // size.
        if (ImageScaler.NeedsScaling)
        {
            DropdownButtonImage2 = ImageScaler.Scale(DropdownButtonImage2);
            PushButtonImage2 = ImageScaler.Scale(PushButtonImage2);
            CheckImage2 = ImageScaler.Scale(CheckImage2);
            MenuHighlightImage2 = ImageScaler.Scale(MenuHighlightImage2);
            MenuDisabledImage = ImageScaler.Scale(MenuDisabledImage);
            StatusBarGripperImage2 = ImageScaler.Scale(StatusBarGripperImage2);
            // Scroll-bar arrow buttons, tracks, thumbs and grippers pass
            // InterpolationMode.NearestNeighbor, which copies source pixels instead of blending
            // neighbours, so their hard pixel edges survive enlargement. The other ten images use
            // the single-argument overload.
            HorizontalArrowImage = ImageScaler.Scale(HorizontalArrowImage, InterpolationMode.NearestNeighbor);
            VerticalArrowImage = ImageScaler.Scale(VerticalArrowImage, InterpolationMode.NearestNeighbor);
            UpArrowImage = ImageScaler.Scale(UpArrowImage);
            DownArrowImage = ImageScaler.Scale(DownArrowImage);
            LeftArrowImage = ImageScaler.Scale(LeftArrowImage);
            RightArrowImage = ImageScaler.Scale(RightArrowImage);
            HorizontalTrackImage = ImageScaler.Scale(HorizontalTrackImage, InterpolationMode.NearestNeighbor);
            VerticalTrackImage = ImageScaler.Scale(VerticalTrackImage, InterpolationMode.NearestNeighbor);
            HorizontalThumbImage = ImageScaler.Scale(HorizontalThumbImage, InterpolationMode.NearestNeighbor);
            VerticalThumbImage = ImageScaler.Scale(VerticalThumbImage, InterpolationMode.NearestNeighbor);
            HorizontalGripperImage = ImageScaler.Scale(HorizontalGripperImage, InterpolationMode.NearestNeighbor);
            VerticalGripperImage = ImageScaler.Scale(VerticalGripperImage, InterpolationMode.NearestNeighbor);
        }
    }
    #endregion Methods
}
