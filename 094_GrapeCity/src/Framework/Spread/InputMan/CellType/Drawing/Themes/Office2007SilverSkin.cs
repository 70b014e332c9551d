/*
 * Builds the silver variant of the Office 2007 skin by filling in every color, gradient blend and
 * bitmap that the Office2007Skin base type exposes. A single shared instance is created lazily
 * through Default. InitializeSkin sets its values in a fixed order. Plain state colors for edit
 * areas and arrows come first, then six-stop gradient blends for the dropdown and spin buttons in
 * the normal, highlighted, pressed, disabled and hovered states, then images read from embedded
 * resources. Last, those images are replaced by DPI-scaled copies when DpiHelper says scaling is
 * needed.
 */
using System.Drawing;

using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Adds no members of its own apart from the cached instance. Only the palette and image set
    /// differ from the base skin, so drawing behavior comes from Office2007Skin and the silver look
    /// comes entirely from the values assigned in InitializeSkin.
    /// </summary>
    internal class Office2007SilverSkin : Office2007Skin
    {
        /// <summary>
        /// Static, so one instance is shared by every caller in the process. It stays null until
        /// Default is first read.
        /// </summary>
        private static Office2007SilverSkin _default;

        /// <summary>
        /// Declared with new, so it hides the base Default rather than overriding it. Code that
        /// reads Default through the Office2007Skin type gets the base property's result, not this
        /// silver instance.
        /// </summary>
        public new static Office2007SilverSkin Default
        {
            get
            {
                // The first read constructs the skin and later reads return the same object. Any
                // change made to its properties is therefore seen by every user of Default.
                if (_default == null)
                {
                    _default = new Office2007SilverSkin();
                }
                return _default;
            }
        }

        /// <summary>
        /// The order matters. The DPI block at the end reads the bitmaps created earlier in this
        /// method, so scaling must stay after every image load. Colors are assigned as-is and are
        /// never scaled.
        /// </summary>
        protected override void InitializeSkin()
        {
            // Arrows get a start/finish color pair plus a separate disabled color.
            CommonArrowStart = Color.FromArgb(95, 103, 115);
            CommonArrowFinish = Color.FromArgb(57, 62, 69);
            CommonArrowDisabled = Color.FromArgb(141, 141, 141);
            // Edit areas get a background and border for each of four states. Here the highlighted
            // and pressed states share the same values: a white background with a 164-gray border.
            EditBackgroundNormal = Color.FromArgb(232, 234, 236);
            EditBorderNormal = Color.FromArgb(169, 177, 184);
            EditBackgroundHighlighted = Color.FromArgb(255, 255, 255);
            EditBorderHighlighted = Color.FromArgb(164, 164, 164);
            EditBackgroundDisabled = Color.FromArgb(239, 239, 239);
            EditBorderDisabled = Color.FromArgb(177, 187, 198);
            EditBackgroundPressed = Color.FromArgb(255, 255, 255);
            EditBorderPressed = Color.FromArgb(164, 164, 164);
            // The bitmap is built from the stream GetResourceStream returns for this full resource
            // name. The name must match the embedded resource exactly, including its namespace
            // prefix, for the image to load.
            DropdownButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_DropdownButton.png"));
            // Colors and positions are paired index by index, so both arrays hold six entries and
            // the positions rise from 0 to 1. Positions 0.075 and 0.475 each appear twice, putting
            // two colors at one point. That gives a sharp step instead of a fade: color 0 to 1
            // over 0–0.075, a jump to color 2, color 2 to 3 up to 0.475, a jump to color 4, then 4
            // to 5 up to 1. In the normal state all six colors are equal, so the result is a solid
            // fill.
            DropdownButtonBackgroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            // Foreground blends keep the same six-stop pattern. Their steps sit at 0.027777778 and
            // 0.4722222 instead of 0.075 and 0.475, so the bands fall slightly higher than in the
            // background blend.
            DropdownButtonForegroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderNormal = Color.FromArgb(169, 177, 184);
            // Highlighted blends use warm near-white to yellow tones. The top stops stay close
            // together, and the deeper colors start after the second step.
            DropdownButtonBackgroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 250), Color.FromArgb(255, 252, 239), Color.FromArgb(255, 249, 234), Color.FromArgb(255, 252, 243) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 221), Color.FromArgb(255, 232, 150), Color.FromArgb(255, 217, 117), Color.FromArgb(255, 231, 165) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            // Border colors are single values, not blends, for each state.
            DropdownButtonBorderHighlighted = Color.FromArgb(219, 206, 153);
            // In the pressed state the first two colors differ, so the top band fades from a
            // darker tone at position 0 before the first step.
            DropdownButtonBackgroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(192, 185, 165), Color.FromArgb(229, 220, 198), Color.FromArgb(241, 235, 213), Color.FromArgb(245, 212, 166), Color.FromArgb(255, 198, 125), Color.FromArgb(255, 230, 148) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(224, 212, 178), Color.FromArgb(224, 212, 178), Color.FromArgb(234, 224, 191), Color.FromArgb(239, 189, 119), Color.FromArgb(255, 168, 56), Color.FromArgb(255, 212, 86) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderPressed = Color.FromArgb(154, 143, 99);
            // The disabled fill repeats 239 gray in every stop, matching EditBackgroundDisabled,
            // so a disabled button blends into a disabled edit area.
            DropdownButtonBackgroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderDisabled = Color.FromArgb(194, 194, 194);
            // Hovered blends stay in cool gray-blues. Only the last stop differs between
            // background and foreground.
            DropdownButtonBackgroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(239, 242, 246) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(236, 240, 244) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderHovered = Color.FromArgb(183, 183, 183);
            // The arrow has its own normal and disabled colors, each with a shadow tone. The
            // normal arrow and its disabled color reuse the grays of Symbol and SymbolDisabled.
            DropdownButtonArrow = Color.FromArgb(124, 124, 124);
            DropdownButtonArrowShadowLight = Color.FromArgb(234, 242, 249);
            DropdownButtonArrowShadowDark = Color.FromArgb(255, 248, 203);
            DropdownButtonArrowDisabled = Color.FromArgb(183, 183, 183);
            DropdownButtonArrowShadowDisabled = Color.FromArgb(237, 237, 237);
            // Every spin button value repeats the dropdown button value for the same state and
            // role. The two kinds of button look alike, but each is a separate assignment, so
            // changing one does not change the other.
            SpinButtonBackgroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236), Color.FromArgb(232, 234, 236) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderNormal = Color.FromArgb(169, 177, 184);
            SpinButtonBackgroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 250), Color.FromArgb(255, 252, 239), Color.FromArgb(255, 249, 234), Color.FromArgb(255, 252, 243) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 221), Color.FromArgb(255, 232, 150), Color.FromArgb(255, 217, 117), Color.FromArgb(255, 231, 165) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderHighlighted = Color.FromArgb(219, 206, 153);
            SpinButtonBackgroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(192, 185, 165), Color.FromArgb(229, 220, 198), Color.FromArgb(241, 235, 213), Color.FromArgb(245, 212, 166), Color.FromArgb(255, 198, 125), Color.FromArgb(255, 230, 148) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(224, 212, 178), Color.FromArgb(224, 212, 178), Color.FromArgb(234, 224, 191), Color.FromArgb(239, 189, 119), Color.FromArgb(255, 168, 56), Color.FromArgb(255, 212, 86) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderPressed = Color.FromArgb(154, 143, 99);
            SpinButtonBackgroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderDisabled = Color.FromArgb(194, 194, 194);
            SpinButtonBackgroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(239, 242, 246) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(236, 240, 244) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderHovered = Color.FromArgb(183, 183, 183);
            // Symbol and SymbolDisabled use the same grays as the dropdown arrow and its disabled
            // color.
            PushButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_PushButton.png"));
            Symbol = Color.FromArgb(124, 124, 124);
            SymbolDisabled = Color.FromArgb(183, 183, 183);
            // Check box and menu highlight images load the same way as the button images, one
            // resource per property.
            CheckBoxImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_Check.png"));
            MenuHighlightHighlightedImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_MenuHighlightHighlighted.png"));
            MenuHighlightDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_MenuHighlightDisabled.png"));
            StatusBarGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_StatusBarGripper.png"));
            // Each scrollbar part has its own image for each orientation or direction. Every one
            // of them must also appear in the scaling block below.
            ScrollbarHorizontalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarHorizontalArrowButton.png"));
            ScrollbarVerticalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarVerticalArrowButton.png"));
            ScrollbarUpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarUpArrow.png"));
            ScrollbarDownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarDownArrow.png"));
            ScrollbarLeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarLeftArrow.png"));
            ScrollbarRightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarRightArrow.png"));
            ScrollbarHorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarHorizontalTrack.png"));
            ScrollbarVerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarVerticalTrack.png"));
            ScrollbarHorizontalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarHorizontalThumb.png"));
            ScrollbarVerticalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarVerticalThumb.png"));
            ScrollbarHorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarHorizontalGripper.png"));
            ScrollbarVerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Silver_ScrollbarVerticalGripper.png"));
            // This is a plain color, not an image, so the scaling block below does not touch it.
            ScrollbarCornerBackground = Color.FromArgb(183, 186, 194);

            // All eighteen bitmaps loaded above are reassigned here, and no colors are. An image
            // property added earlier in this method needs its own line in this block, or it keeps
            // its resource size when scaling is required.
            if (DpiHelper.IsScalingRequired)
            {
                // The scaled result replaces the property value, so the unscaled bitmap is no
                // longer referenced by the skin.
                DropdownButtonImage = DpiHelper.Scale(DropdownButtonImage);
                PushButtonImage = DpiHelper.Scale(PushButtonImage);
                CheckBoxImage = DpiHelper.Scale(CheckBoxImage);
                MenuHighlightHighlightedImage = DpiHelper.Scale(MenuHighlightHighlightedImage);
                MenuHighlightDisabledImage = DpiHelper.Scale(MenuHighlightDisabledImage);
                StatusBarGripperImage = DpiHelper.Scale(StatusBarGripperImage);
                ScrollbarHorizontalArrowButton = DpiHelper.Scale(ScrollbarHorizontalArrowButton);
                ScrollbarVerticalArrowButton = DpiHelper.Scale(ScrollbarVerticalArrowButton);
                ScrollbarUpArrowImage = DpiHelper.Scale(ScrollbarUpArrowImage);
                ScrollbarDownArrowImage = DpiHelper.Scale(ScrollbarDownArrowImage);
                ScrollbarLeftArrowImage = DpiHelper.Scale(ScrollbarLeftArrowImage);
                ScrollbarRightArrowImage = DpiHelper.Scale(ScrollbarRightArrowImage);
                ScrollbarHorizontalTrackImage = DpiHelper.Scale(ScrollbarHorizontalTrackImage);
                ScrollbarVerticalTrackImage = DpiHelper.Scale(ScrollbarVerticalTrackImage);
                ScrollbarHorizontalThumbButtonImage = DpiHelper.Scale(ScrollbarHorizontalThumbButtonImage);
                ScrollbarVerticalThumbButtonImage = DpiHelper.Scale(ScrollbarVerticalThumbButtonImage);
                ScrollbarHorizontalGripperImage = DpiHelper.Scale(ScrollbarHorizontalGripperImage);
                ScrollbarVerticalGripperImage = DpiHelper.Scale(ScrollbarVerticalGripperImage);
            }
        }
    }
}
