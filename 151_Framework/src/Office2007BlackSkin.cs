/*
 * Supplies the Office 2007 black look for edit boxes, drop-down and spin buttons, push buttons,
 * check boxes, menu highlights, the status bar gripper and scroll bars by filling the colour,
 * gradient and image properties inherited from SkinBase. Default hands out one shared instance
 * created on first use. InitializeSkin sets solid colours with Color.FromArgb, builds banded
 * gradients with CreateColorBlend and loads bitmaps from embedded resources. As its last step it
 * swaps each of the 18 loaded bitmaps for a DPI-scaled copy when DpiScaler reports that scaling is
 * required.
 */
using System.Drawing;


internal class Office2007BlackSkin : SkinBase
{
	/// <summary>
	/// Backing field for Default; stays null until the first read of Default.
	/// </summary>
	private static Office2007BlackSkin _SkinBase;
	public static Office2007BlackSkin Default
	{
		get
		{
			// The first read creates the skin; every later read returns that same object, so all
			// callers share one set of colours and bitmaps.
			if (_SkinBase == null)
				_SkinBase = new Office2007BlackSkin();
			return _SkinBase;
		}
	}

	/// <summary>
	/// Order matters here: every bitmap is loaded before the DPI block at the end, because that
	/// block reads each image property and replaces it with a scaled copy.
	/// </summary>
	protected override void InitializeSkin()
	{
		// Arrows get a start and a finish colour, from a mid grey of 87 down to 52, plus one
		// lighter grey for the disabled state.
		CommonArrowStart = Color.FromArgb(87, 87, 87);
		CommonArrowFinish = Color.FromArgb(52, 52, 52);
		CommonArrowDisabled = Color.FromArgb(194, 194, 194);

		// Each edit state sets a background and a border. Highlighted and pressed share a white
		// background and the normal border of 137. Disabled lightens both, to 239 and 204.
		EditBackgroundNormal = Color.FromArgb(232, 232, 232);
		EditBorderNormal = Color.FromArgb(137, 137, 137);

		EditBackgroundHighlighted = Color.FromArgb(255, 255, 255);
		EditBorderHighlighted = Color.FromArgb(137, 137, 137);

		EditBackgroundDisabled = Color.FromArgb(239, 239, 239);
		EditBorderDisabled = Color.FromArgb(204, 204, 204);

		EditBackgroundPressed = Color.FromArgb(255, 255, 255);
		EditBorderPressed = Color.FromArgb(137, 137, 137);

		// The resource name is passed whole to GetResourceStream, so renaming or moving the
		// embedded PNG means changing this string too.
		DropdownButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_DropdownButton.png"));
		// Six colours are paired index by index with six positions. Positions 0.075 and 0.475 each
		// appear twice, so the fill breaks into three bands with steps at 7.5% and 47.5% of its
		// length. In the normal state all six colours are 232, so the result is a flat fill
		// matching EditBackgroundNormal.
		DropdownButtonBackgroundNormal = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		// Foreground blends use band edges of 2/72 (about 0.028) and 34/72 (about 0.472) instead
		// of 0.075 and 0.475, so their steps sit at slightly different places from those of the
		// background blend.
		DropdownButtonForegroundNormal = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		// Same grey as EditBorderNormal, so a drop-down button's border matches the edit box next
		// to it.
		DropdownButtonBorderNormal = Color.FromArgb(137, 137, 137);

		// A warm, almost white fill for the highlighted state. Within each band the colour moves
		// from the first colour of its pair to the second, for example from (255, 252, 239) at
		// 0.475 to (255, 249, 234) just below it on the step.
		DropdownButtonBackgroundHighlighted = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 251), 
                Color.FromArgb(255, 255, 250), Color.FromArgb(255, 252, 239), 
                Color.FromArgb(255, 249, 234), Color.FromArgb(255, 252, 243)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		// A stronger amber version of the highlighted background, spread over the 72-unit
		// positions.
		DropdownButtonForegroundHighlighted = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 226), 
                Color.FromArgb(255, 252, 221), Color.FromArgb(255, 232, 150), 
                Color.FromArgb(255, 217, 117), Color.FromArgb(255, 231, 165)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		DropdownButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

		// Pressed is the only state whose first two colours differ, so even the top band is a
		// gradient. Traced through: (192, 185, 165) at 0 runs to (229, 220, 198) at 0.075, steps
		// to (241, 235, 213) and fades to (245, 212, 166) at 0.475, then steps to (255, 198, 125)
		// and ends at (255, 230, 148).
		DropdownButtonBackgroundPressed = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(192, 185, 165), Color.FromArgb(229, 220, 198), 
                Color.FromArgb(241, 235, 213), Color.FromArgb(245, 212, 166), 
                Color.FromArgb(255, 198, 125), Color.FromArgb(255, 230, 148)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		DropdownButtonForegroundPressed = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(224, 212, 178), Color.FromArgb(224, 212, 178), 
                Color.FromArgb(234, 224, 191), Color.FromArgb(239, 189, 119), 
                Color.FromArgb(255, 168, 56), Color.FromArgb(255, 212, 86)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		// A darker border than the highlighted one, (219, 206, 153), for the pressed state.
		DropdownButtonBorderPressed = Color.FromArgb(154, 143, 99);

		// Disabled blends are flat at 239, which equals EditBackgroundDisabled.
		DropdownButtonBackgroundDisabled = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		DropdownButtonForegroundDisabled = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		DropdownButtonBorderDisabled = Color.FromArgb(194, 194, 194);

		// Hovered uses cool grey-blue tones. Its background and foreground differ only in the last
		// colour, (239, 242, 246) against (236, 240, 244).
		DropdownButtonBackgroundHovered = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), 
                Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), 
                Color.FromArgb(218, 224, 231), Color.FromArgb(239, 242, 246)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		DropdownButtonForegroundHovered = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), 
                Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), 
                Color.FromArgb(218, 224, 231), Color.FromArgb(236, 240, 244)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		// The same grey is used for the disabled arrow and for SymbolDisabled.
		DropdownButtonBorderHovered = Color.FromArgb(183, 183, 183);

		// Arrow colour for enabled drop-down buttons. The two shadow colours give a light and a
		// warm tint for drawing its shadow.
		DropdownButtonArrow = Color.FromArgb(124, 124, 124);
		DropdownButtonArrowShadowLight = Color.FromArgb(234, 242, 249);
		DropdownButtonArrowShadowDark = Color.FromArgb(255, 248, 203);
		DropdownButtonArrowDisabled = Color.FromArgb(183, 183, 183);
		DropdownButtonArrowShadowDisabled = Color.FromArgb(237, 237, 237);

		// The spin button values repeat the drop-down button values state for state, but as
		// separate arrays, so changing one group leaves the other unchanged.
		SpinButtonBackgroundNormal = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		SpinButtonForegroundNormal = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), 
                Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		// Same border as the drop-down button and the edit box in the normal state.
		SpinButtonBorderNormal = Color.FromArgb(137, 137, 137);

		SpinButtonBackgroundHighlighted = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 251), 
                Color.FromArgb(255, 255, 250), Color.FromArgb(255, 252, 239), 
                Color.FromArgb(255, 249, 234), Color.FromArgb(255, 252, 243)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		SpinButtonForegroundHighlighted = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 226), 
                Color.FromArgb(255, 252, 221), Color.FromArgb(255, 232, 150), 
                Color.FromArgb(255, 217, 117), Color.FromArgb(255, 231, 165)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		SpinButtonBorderHighlighted = Color.FromArgb(219, 206, 153);

		SpinButtonBackgroundPressed = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(192, 185, 165), Color.FromArgb(229, 220, 198), 
                Color.FromArgb(241, 235, 213), Color.FromArgb(245, 212, 166), 
                Color.FromArgb(255, 198, 125), Color.FromArgb(255, 230, 148)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		SpinButtonForegroundPressed = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(224, 212, 178), Color.FromArgb(224, 212, 178), 
                Color.FromArgb(234, 224, 191), Color.FromArgb(239, 189, 119), 
                Color.FromArgb(255, 168, 56), Color.FromArgb(255, 212, 86)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		SpinButtonBorderPressed = Color.FromArgb(154, 143, 99);

		SpinButtonBackgroundDisabled = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		SpinButtonForegroundDisabled = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), 
                Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		// Spin button disabled border, the same as DropdownButtonBorderDisabled.
		SpinButtonBorderDisabled = Color.FromArgb(194, 194, 194);

		SpinButtonBackgroundHovered = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), 
                Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), 
                Color.FromArgb(218, 224, 231), Color.FromArgb(239, 242, 246)
            },
			new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f }
		);
		SpinButtonForegroundHovered = CreateColorBlend(
			new Color[] { 
                Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), 
                Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), 
                Color.FromArgb(218, 224, 231), Color.FromArgb(236, 240, 244)
            },
			new float[] { 0f, 2f / 72f, 2f / 72f, 34f / 72f, 34f / 72f, 1f }
		);
		SpinButtonBorderHovered = Color.FromArgb(183, 183, 183);

		// Bitmap for push buttons; it is scaled in the DPI block below.
		PushButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_PushButton.png"));

		// Symbol and SymbolDisabled reuse the drop-down arrow greys, 124 and 183.
		Symbol = Color.FromArgb(124, 124, 124);
		SymbolDisabled = Color.FromArgb(183, 183, 183);

		CheckBoxImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_Check.png"));

		// Separate bitmaps for a highlighted and a disabled menu highlight.
		MenuHighlightHighlightedImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_MenuHighlightHighlighted.png"));
		MenuHighlightDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_MenuHighlightDisabled.png"));

		StatusBarGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_StatusBarGripper.png"));

		// Twelve scroll bar bitmaps follow, covering the arrow buttons, the four arrows, and a
		// horizontal and a vertical track, thumb and gripper.
		ScrollbarHorizontalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalArrowButton.png"));
		ScrollbarVerticalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalArrowButton.png"));
		ScrollbarUpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarUpArrow.png"));
		ScrollbarDownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarDownArrow.png"));
		ScrollbarLeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarLeftArrow.png"));
		ScrollbarRightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarRightArrow.png"));
		ScrollbarHorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalTrack.png"));
		ScrollbarVerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalTrack.png"));
		ScrollbarHorizontalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalThumb.png"));
		ScrollbarVerticalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalThumb.png"));
		ScrollbarHorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarHorizontalGripper.png"));
		ScrollbarVerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2007Black_ScrollbarVerticalGripper.png"));
		// A solid colour, not a bitmap, for the corner between the two scroll bars.
		ScrollbarCornerBackground = Color.FromArgb(112, 112, 112);

		// When DPI scaling is required, each of the 18 bitmaps loaded above is replaced with the
		// result of DpiScaler.Scale. Any new image property added above also needs a line here, or
		// it stays at its unscaled size.
		if (DpiScaler.IsScalingRequired)
		{
			// These six non-scroll-bar images use the one-argument Scale overload.
			DropdownButtonImage = DpiScaler.Scale(DropdownButtonImage);
			PushButtonImage = DpiScaler.Scale(PushButtonImage);
			CheckBoxImage = DpiScaler.Scale(CheckBoxImage);
			MenuHighlightHighlightedImage = DpiScaler.Scale(MenuHighlightHighlightedImage);
			MenuHighlightDisabledImage = DpiScaler.Scale(MenuHighlightDisabledImage);
			StatusBarGripperImage = DpiScaler.Scale(StatusBarGripperImage);
			// The two arrow buttons and the track, thumb and gripper images pass
			// InterpolationMode.NearestNeighbor, which copies pixels without blending neighbours.
			// The four arrow images in between use the one-argument overload.
			ScrollbarHorizontalArrowButton = DpiScaler.Scale(ScrollbarHorizontalArrowButton, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarVerticalArrowButton = DpiScaler.Scale(ScrollbarVerticalArrowButton, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarUpArrowImage = DpiScaler.Scale(ScrollbarUpArrowImage);
			ScrollbarDownArrowImage = DpiScaler.Scale(ScrollbarDownArrowImage);
			ScrollbarLeftArrowImage = DpiScaler.Scale(ScrollbarLeftArrowImage);
			ScrollbarRightArrowImage = DpiScaler.Scale(ScrollbarRightArrowImage);
			ScrollbarHorizontalTrackImage = DpiScaler.Scale(ScrollbarHorizontalTrackImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarVerticalTrackImage = DpiScaler.Scale(ScrollbarVerticalTrackImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarHorizontalThumbButtonImage = DpiScaler.Scale(ScrollbarHorizontalThumbButtonImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarVerticalThumbButtonImage = DpiScaler.Scale(ScrollbarVerticalThumbButtonImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarHorizontalGripperImage = DpiScaler.Scale(ScrollbarHorizontalGripperImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
			ScrollbarVerticalGripperImage = DpiScaler.Scale(ScrollbarVerticalGripperImage, System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor);
		}
	}
}
