/*
 * Supplies the colors, gradient blends and bitmaps for a black drawing skin. It subclasses
 * Office2007Skin, and its InitializeSkin override fills the inherited skin properties with fixed
 * colors, six-stop blends built by CreateColorBlend, and bitmaps read from embedded resources. One
 * shared instance is created lazily through Default. Inside InitializeSkin the order matters:
 * every bitmap is loaded first, and only then, when DpiHelper reports that scaling is required, is
 * each one replaced by the result of DpiHelper.Scale. Plain colors and blends are left at their
 * fixed values.
 */
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    internal class Office2007BlackSkin : Office2007Skin
    {
        /// <summary>
        /// Backing field for Default; it stays null until Default is first read.
        /// </summary>
        private static Office2007BlackSkin _default;
        /// <summary>
        /// Returns one shared skin, built on the first read and handed back on every later read.
        /// All callers therefore share the same Bitmap objects and blends, so a change made through
        /// one caller is seen by all.
        /// </summary>
        public static Office2007BlackSkin Default
        {
            get
            {
                // Only the first access creates the instance; later reads go straight to the
                // return.
                if (_default == null)
                {
                    _default = new Office2007BlackSkin();
                }
                return _default;
            }
        }

        /// <summary>
        /// Fills the skin in stages: arrow and edit-area colors, per-state values for the dropdown
        /// and spin buttons, glyph colors and resource bitmaps, the scrollbar corner color, and
        /// last the DPI scaling of the bitmaps loaded here.
        /// </summary>
        protected override void InitializeSkin()
        {
            // Arrow colors run from a start shade to a finish shade, with a separate lighter shade
            // for the disabled state.
            CommonArrowStart = Color.FromArgb(87, 87, 87);
            CommonArrowFinish = Color.FromArgb(52, 52, 52);
            CommonArrowDisabled = Color.FromArgb(194, 194, 194);
            // Edit-area colors are set per state (normal, highlighted, disabled, pressed) as
            // background/border pairs. Highlighted and pressed share the background 255,255,255,
            // and highlighted, pressed and normal all use the border 137,137,137.
            EditBackgroundNormal = Color.FromArgb(232, 232, 232);
            EditBorderNormal = Color.FromArgb(137, 137, 137);
            EditBackgroundHighlighted = Color.FromArgb(255, 255, 255);
            EditBorderHighlighted = Color.FromArgb(137, 137, 137);
            EditBackgroundDisabled = Color.FromArgb(239, 239, 239);
            EditBorderDisabled = Color.FromArgb(204, 204, 204);
            EditBackgroundPressed = Color.FromArgb(255, 255, 255);
            EditBorderPressed = Color.FromArgb(137, 137, 137);
            // Each image is read from the embedded resource named by the full string passed to
            // GetResourceStream. Renaming a png or moving the resources therefore means updating
            // this string.
            DropdownButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_DropdownButton.png"));
            // Each CreateColorBlend call pairs six colors with six positions by index, so the two
            // arrays must keep the same length. Positions rise from 0 to 1 and repeat at 0.075 and
            // 0.475. Here all six colors are 232,232,232, so the normal background has no visible
            // change of tone.
            DropdownButtonBackgroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            // Every foreground blend uses a second set of positions, 0.027777778 and 0.4722222,
            // which are 1/36 and 17/36 (17 ÷ 36 ≈ 0.4722). Each foreground blend is paired with
            // the background blend of the same state.
            DropdownButtonForegroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderNormal = Color.FromArgb(137, 137, 137);
            // The highlighted state switches to warm near-white tones. Its foreground blend below
            // is stronger, running down to 255,217,117, and its border is 219,206,153.
            DropdownButtonBackgroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 251), Color.FromArgb(255, 255, 250), Color.FromArgb(255, 252, 239), Color.FromArgb(255, 249, 234), Color.FromArgb(255, 252, 243) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundHighlighted = CreateColorBlend(new Color[] { Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 226), Color.FromArgb(255, 252, 221), Color.FromArgb(255, 232, 150), Color.FromArgb(255, 217, 117), Color.FromArgb(255, 231, 165) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderHighlighted = Color.FromArgb(219, 206, 153);
            // The pressed background is the only blend here whose first two colors differ:
            // 192,185,165 at 0, then 229,220,198 at 0.075. Every other blend repeats its first
            // color at the second stop.
            DropdownButtonBackgroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(192, 185, 165), Color.FromArgb(229, 220, 198), Color.FromArgb(241, 235, 213), Color.FromArgb(245, 212, 166), Color.FromArgb(255, 198, 125), Color.FromArgb(255, 230, 148) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundPressed = CreateColorBlend(new Color[] { Color.FromArgb(224, 212, 178), Color.FromArgb(224, 212, 178), Color.FromArgb(234, 224, 191), Color.FromArgb(239, 189, 119), Color.FromArgb(255, 168, 56), Color.FromArgb(255, 212, 86) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderPressed = Color.FromArgb(154, 143, 99);
            DropdownButtonBackgroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundDisabled = CreateColorBlend(new Color[] { Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239), Color.FromArgb(239, 239, 239) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderDisabled = Color.FromArgb(194, 194, 194);
            // The hovered state uses cool gray-blue tones, kept apart from the warm highlighted
            // state, with a border of 183,183,183. Its background and foreground blends share
            // their first five colors and differ only in the last one.
            DropdownButtonBackgroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(239, 242, 246) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            DropdownButtonForegroundHovered = CreateColorBlend(new Color[] { Color.FromArgb(236, 240, 245), Color.FromArgb(236, 240, 245), Color.FromArgb(235, 239, 244), Color.FromArgb(223, 228, 235), Color.FromArgb(218, 224, 231), Color.FromArgb(236, 240, 244) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            DropdownButtonBorderHovered = Color.FromArgb(183, 183, 183);
            // Dropdown arrow glyph colors: one fill color, a light shadow and a dark shadow, plus
            // a separate fill and shadow used when disabled.
            DropdownButtonArrow = Color.FromArgb(124, 124, 124);
            DropdownButtonArrowShadowLight = Color.FromArgb(234, 242, 249);
            DropdownButtonArrowShadowDark = Color.FromArgb(255, 248, 203);
            DropdownButtonArrowDisabled = Color.FromArgb(183, 183, 183);
            DropdownButtonArrowShadowDisabled = Color.FromArgb(237, 237, 237);
            // Spin button values repeat the dropdown button values exactly, state by state and
            // stop by stop, but they are separate assignments. Changing a dropdown color leaves
            // the spin button unchanged, so both blocks must be edited to keep them matching.
            SpinButtonBackgroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232) }, new float[] { 0f, 0.075f, 0.075f, 0.475f, 0.475f, 1f });
            SpinButtonForegroundNormal = CreateColorBlend(new Color[] { Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232), Color.FromArgb(232, 232, 232) }, new float[] { 0f, 0.027777778f, 0.027777778f, 0.4722222f, 0.4722222f, 1f });
            SpinButtonBorderNormal = Color.FromArgb(137, 137, 137);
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
            // The push button image loads the same way as the dropdown image and is scaled with it
            // below. Symbol and SymbolDisabled are the glyph colors for the enabled and disabled
            // states.
            PushButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_PushButton.png"));
            Symbol = Color.FromArgb(124, 124, 124);
            SymbolDisabled = Color.FromArgb(183, 183, 183);
            // The check box and menu highlight images (highlighted and disabled) and the status
            // bar gripper are further resource bitmaps, each also scaled below when scaling is
            // required.
            CheckBoxImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_Check.png"));
            MenuHighlightHighlightedImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_MenuHighlightHighlighted.png"));
            MenuHighlightDisabledImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_MenuHighlightDisabled.png"));
            StatusBarGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_StatusBarGripper.png"));
            // Scrollbar parts each get their own bitmap: arrow buttons, tracks, thumbs and
            // grippers per orientation, and arrow glyphs per direction. Only the corner between
            // the two bars is a plain color.
            ScrollbarHorizontalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarHorizontalArrowButton.png"));
            ScrollbarVerticalArrowButton = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarVerticalArrowButton.png"));
            ScrollbarUpArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarUpArrow.png"));
            ScrollbarDownArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarDownArrow.png"));
            ScrollbarLeftArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarLeftArrow.png"));
            ScrollbarRightArrowImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarRightArrow.png"));
            ScrollbarHorizontalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarHorizontalTrack.png"));
            ScrollbarVerticalTrackImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarVerticalTrack.png"));
            ScrollbarHorizontalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarHorizontalThumb.png"));
            ScrollbarVerticalThumbButtonImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarVerticalThumb.png"));
            ScrollbarHorizontalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarHorizontalGripper.png"));
            ScrollbarVerticalGripperImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Office2007Black_ScrollbarVerticalGripper.png"));
            // ScrollbarCornerBackground is a Color, not a bitmap, so it is not part of the scaling
            // pass below.
            ScrollbarCornerBackground = Color.FromArgb(112, 112, 112);

            // Runs after every bitmap above is loaded. Each of the eighteen bitmaps loaded in this
            // method is passed to Scale, so a bitmap added above must also be added to this list
            // or it stays at its resource size when IsScalingRequired is true. Colors and blends
            // are never scaled.
            if (Views.DpiHelper.IsScalingRequired)
            {
                // The value returned by Scale is stored back into the same property, so all later
                // drawing reads the scaled image rather than the one loaded from the resource.
                DropdownButtonImage = Views.DpiHelper.Scale(DropdownButtonImage);
                PushButtonImage = Views.DpiHelper.Scale(PushButtonImage);
                CheckBoxImage = Views.DpiHelper.Scale(CheckBoxImage);
                MenuHighlightHighlightedImage = Views.DpiHelper.Scale(MenuHighlightHighlightedImage);
                MenuHighlightDisabledImage = Views.DpiHelper.Scale(MenuHighlightDisabledImage);
                StatusBarGripperImage = Views.DpiHelper.Scale(StatusBarGripperImage);
                ScrollbarHorizontalArrowButton = Views.DpiHelper.Scale(ScrollbarHorizontalArrowButton);
                ScrollbarVerticalArrowButton = Views.DpiHelper.Scale(ScrollbarVerticalArrowButton);
                ScrollbarUpArrowImage = Views.DpiHelper.Scale(ScrollbarUpArrowImage);
                ScrollbarDownArrowImage = Views.DpiHelper.Scale(ScrollbarDownArrowImage);
                ScrollbarLeftArrowImage = Views.DpiHelper.Scale(ScrollbarLeftArrowImage);
                ScrollbarRightArrowImage = Views.DpiHelper.Scale(ScrollbarRightArrowImage);
                ScrollbarHorizontalTrackImage = Views.DpiHelper.Scale(ScrollbarHorizontalTrackImage);
                ScrollbarVerticalTrackImage = Views.DpiHelper.Scale(ScrollbarVerticalTrackImage);
                ScrollbarHorizontalThumbButtonImage = Views.DpiHelper.Scale(ScrollbarHorizontalThumbButtonImage);
                ScrollbarVerticalThumbButtonImage = Views.DpiHelper.Scale(ScrollbarVerticalThumbButtonImage);
                ScrollbarHorizontalGripperImage = Views.DpiHelper.Scale(ScrollbarHorizontalGripperImage);
                ScrollbarVerticalGripperImage = Views.DpiHelper.Scale(ScrollbarVerticalGripperImage);
            }
        }
    }
}
