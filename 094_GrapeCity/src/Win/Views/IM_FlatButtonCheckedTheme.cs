/*
 * Paints a flat-style checkable button in two passes: the full bounds are filled with a border
 * colour everywhere outside an inner rectangle, and then that inner rectangle is filled with a
 * face colour. Draw turns the button's flag state into a theme state and hands it to
 * DrawFlatAppearance. DrawFlatAppearance insets the bounds by the border size plus one pixel,
 * draws the border with the inset excluded from the clip, then asks GetBackgroundColor for the
 * fill. GetBackgroundColor derives a family of shades from the colour scheme's background and
 * routes to a pressed, hot or normal helper; the scheme supplies the fallback when a helper
 * returns an empty colour. The colour scheme is the only instance state and is read on every draw,
 * so replacing it affects the next paint.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;

namespace GrapeCity.Win.Views
{
    internal class IM_FlatButtonCheckedTheme
    {
        /// <summary>
        /// Extra inset added to the border size when computing the face rectangle; with BorderSize
        /// 1 the face starts 2 pixels in from each edge.
        /// </summary>
        internal const int FlatThemeFocusBorderOffset = 1;

        /// <summary>
        /// Supplies Foreground for a border with no colour, Background as the base of all derived
        /// shades, and DimLight, DimBackground and Background as per-state fallbacks.
        /// </summary>
        private ColorScheme _colorScheme;

        //----------------------------------------------------------------------
        //
        // Constructors
        //
        //----------------------------------------------------------------------

        public IM_FlatButtonCheckedTheme(ColorScheme colorScheme)
        {
            _colorScheme = colorScheme;
        }

        //----------------------------------------------------------------------
        //
        // Public Properties
        //
        //----------------------------------------------------------------------

        public ColorScheme ColorScheme
        {
            get { return _colorScheme; }
            set { _colorScheme = value; }
        }

        //----------------------------------------------------------------------
        //
        // Public Methods
        //
        //----------------------------------------------------------------------

        public void Draw(System.Drawing.Graphics graphics, NormalButtonView element, System.Drawing.Rectangle bounds)
        {
            // Only the all-zero rectangle counts as empty here; a zero-size rectangle at a
            // non-zero location still goes on to DrawFlatAppearance.
            if (graphics == null || element == null || bounds == System.Drawing.Rectangle.Empty)
                return;

            // The cast keeps the numeric flags, which GetBackgroundColor then tests as
            // ThemeState.Pressed and ThemeState.Hot.
            ThemeState themeState = (ThemeState)ConvertToComponentState(element.ButtonState);
            DrawFlatAppearance(graphics, element.FlatAppearance, themeState, element.CheckState, bounds);
        }

        //----------------------------------------------------------------------
        //
        // Internal Methods
        //
        //----------------------------------------------------------------------

        internal static void GetBackgroundColors(System.Drawing.Graphics graphics,
            System.Drawing.Color backgroundColor, out System.Drawing.Color buttonFaceColor,
            out System.Drawing.Color lowButtonFaceColor, out System.Drawing.Color highlightButtonFaceColor,
            out System.Drawing.Color buttonShadowColor, out System.Drawing.Color lowHighlightColor)
        {
            // The face is the background itself; the low face scales each channel by 0.9 for light
            // backgrounds and by 1.2 for dark ones (brightness under 0.5). For example
            // (200,200,200) gives (180,180,180), and (40,40,40) gives (48,48,48).
            buttonFaceColor = backgroundColor;
            float per = 0.9f;
            if (backgroundColor.GetBrightness() < 0.5)
            {
                per = 1.2f;
            }
            lowButtonFaceColor = System.Drawing.Color.FromArgb(
                Adjust255(per, backgroundColor.R),
                Adjust255(per, backgroundColor.G),
                Adjust255(per, backgroundColor.B));
            
            // Color equality also compares the known-colour identity, so only SystemColors.Control
            // itself takes this branch, not another colour with the same ARGB.
            if (backgroundColor == System.Drawing.SystemColors.Control)
            {
                buttonShadowColor = System.Drawing.SystemColors.ControlDark;
                highlightButtonFaceColor = System.Drawing.SystemColors.ControlLightLight;
            }
            else
            {
                buttonShadowColor = ControlPaint.Dark(backgroundColor);
                highlightButtonFaceColor = ControlPaint.LightLight(backgroundColor);
            }
            // The same 0.9 or 1.2 scaling is applied to the highlight face to produce the low
            // highlight used by the pressed state.
            per = 0.9f;
            if (highlightButtonFaceColor.GetBrightness() < 0.5)
            {
                per = 1.2f;
            }

            lowHighlightColor = System.Drawing.Color.FromArgb(
                Adjust255(per, highlightButtonFaceColor.R),
                Adjust255(per, highlightButtonFaceColor.G),
                Adjust255(per, highlightButtonFaceColor.B));

            // In high contrast mode, a custom background gets the scaled highlight instead of the
            // plain LightLight shade.
            if (SystemInformation.HighContrast && backgroundColor != System.Drawing.SystemColors.Control)
            {
                highlightButtonFaceColor = lowHighlightColor;
            }
            // Each colour is snapped to the nearest one the device can show; with no Graphics the
            // raw computed values are returned.
            if (graphics != null)
            {
                buttonFaceColor = graphics.GetNearestColor(backgroundColor);
                lowButtonFaceColor = graphics.GetNearestColor(lowButtonFaceColor);
                highlightButtonFaceColor = graphics.GetNearestColor(highlightButtonFaceColor);
                lowHighlightColor = graphics.GetNearestColor(lowHighlightColor);
                buttonShadowColor = graphics.GetNearestColor(buttonShadowColor);
            }
        }

        /// <summary>
        /// Multiplies and truncates toward zero, clamping only the top of the range. For example
        /// 0.9 * 201 = 180.9 gives 180, and 1.2 * 250 = 300 gives 255.
        /// </summary>
        internal static int Adjust255(float percentage, int value)
        {
            value = (int)(percentage * value);
            if (value > 255)
            {
                return 255;
            }
            return value;
        }

        /// <summary>
        /// Averages each channel, alpha included, with integer division. For example ARGB
        /// (255,200,100,0) and (255,100,100,101) give (255,150,100,50).
        /// </summary>
        internal static System.Drawing.Color MixedColor(System.Drawing.Color colorA, System.Drawing.Color colorB)
        {
            var a = colorA.A;
            var r = colorA.R;
            var g = colorA.G;
            var b = colorA.B;
            var aa = colorB.A;
            var rr = colorB.R;
            var gg = colorB.G;
            var bb = colorB.B;
            int ao = (a + aa) / 2;
            int ro = (r + rr) / 2;
            int go = (g + gg) / 2;
            int bo = (b + bb) / 2;
            return System.Drawing.Color.FromArgb(ao,ro,go,bo);
        }

        //----------------------------------------------------------------------
        //
        // Private Methods
        //
        //----------------------------------------------------------------------

        private static ComponentState ConvertToComponentState(ButtonState buttonState)
        {
            // The checks run in order and later ones overwrite earlier ones. Inactive with Hover
            // ends as Hot, losing Disabled. Pushed with Hover becomes Pressed. The final two ORs
            // add Pressed whenever Pushed is set and Hot whenever Hover is set, so Pushed alone
            // yields Normal combined with Pressed.
            ComponentState componentState = ComponentState.Normal;
            if ((buttonState & ButtonState.Inactive) == ButtonState.Inactive)
            {
                componentState = ComponentState.Disabled;
            }
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                componentState = ComponentState.Hot;
            }
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed && (buttonState & ButtonState.Hover) == ButtonState.Hover)
            {
                componentState = ComponentState.Pressed;
            }
            if ((buttonState & ButtonState.Pushed) == ButtonState.Pushed)
                componentState |= ComponentState.Pressed;
            if ((buttonState & ButtonState.Hover) == ButtonState.Hover)
                componentState |= ComponentState.Hot;
            return componentState;
        }

        private void DrawFlatAppearance(
            System.Drawing.Graphics graphics,
            FlatButtonAppearance flatAppearance, 
            ThemeState state,
            CheckState checkState, 
            System.Drawing.Rectangle bounds)
        {
            if (graphics == null || flatAppearance == null ||
                bounds == System.Drawing.Rectangle.Empty)
                return;

            System.Drawing.Rectangle focusRectangle = bounds;
            // The same inset is used on all four sides: border width plus the one-pixel focus
            // offset.
            System.Windows.Forms.Padding offset = new System.Windows.Forms.Padding(flatAppearance.BorderSize + FlatThemeFocusBorderOffset);

            // The padding is negative only when BorderSize is below -1; in that case no face
            // rectangle is produced.
            if (offset.Horizontal < 0 || offset.Vertical < 0)
            {
                focusRectangle = System.Drawing.Rectangle.Empty;
            }
            else
            {
                // Shifts the origin and shrinks each dimension by both sides. For example bounds
                // (0,0,20,10) with BorderSize 1 become (2,2,16,6).
                focusRectangle.Offset(offset.Left, offset.Top);
                focusRectangle.Width -= offset.Horizontal;
                focusRectangle.Height -= offset.Vertical;
            }
            // If the inset consumes the whole width or height, the face rectangle is dropped, and
            // the border pass then fills the entire bounds.
            if (focusRectangle.Width <= 0 || focusRectangle.Height <= 0)
            {
                focusRectangle = System.Drawing.Rectangle.Empty;
            }

            // An empty BorderColor on the appearance falls back to the scheme foreground, so a
            // border is always painted in a visible colour.
            System.Drawing.Color borderColor = flatAppearance.BorderColor;

            // Draw the border
            if (checkState == CheckState.Indeterminate)
            {
                if(borderColor==System.Drawing.Color.Empty)
                    borderColor = ColorScheme.Foreground;
                DrawFlatAppearanceBorder(graphics, borderColor, bounds, focusRectangle);
            }
            else
            {
                if (borderColor == System.Drawing.Color.Empty)
                    borderColor = ColorScheme.Foreground;
                DrawFlatAppearanceBorder(graphics, borderColor, bounds, focusRectangle);
            }

            // The face is filled after the border and only inside the inset rectangle, so the
            // outer ring keeps the border colour.
            System.Drawing.Color backgroundColor = GetBackgroundColor(
                graphics, flatAppearance, state, checkState);
            ComponentRender.FillRectangle(graphics, backgroundColor, focusRectangle);
        }

        private static void DrawFlatAppearanceBorder(System.Drawing.Graphics graphics,System.Drawing.Color borderColor, System.Drawing.Rectangle bounds, System.Drawing.Rectangle clipRect)
        {
            if (graphics == null || borderColor == System.Drawing.Color.Empty ||
                bounds == System.Drawing.Rectangle.Empty)
            {
                return;
            }
            // With no face rectangle to exclude, the border colour fills the whole bounds.
            if (clipRect == System.Drawing.Rectangle.Empty)
            {
                ComponentRender.FillRectangle(graphics, borderColor, bounds);
                return;
            }

            // Graphics.Clip returns a copy of the current clip, so it can be restored after the
            // exclusion and disposed by the using block afterwards.
            using (System.Drawing.Region oldClip = graphics.Clip)
            {
                // Excluding the face rectangle limits the fill to the ring between the bounds and
                // the inset.
                graphics.SetClip(clipRect, CombineMode.Exclude);
                ComponentRender.FillRectangle(graphics, borderColor, bounds);
                graphics.Clip = oldClip;
            }
        }

        private System.Drawing.Color GetBackgroundColor(System.Drawing.Graphics graphics,
            FlatButtonAppearance flatAppearance, ThemeState state, CheckState checkState)
        {
            System.Drawing.Color backColor = System.Drawing.Color.Empty;
            // Without a Graphics the result is empty and no shades are derived.
            if (graphics == null)
                return backColor;

            System.Drawing.Color buttonFaceColor = System.Drawing.Color.Empty;
            System.Drawing.Color lowButtonFaceColor = System.Drawing.Color.Empty;
            System.Drawing.Color highlightButtonFaceColor = System.Drawing.Color.Empty;
            System.Drawing.Color buttonShadowColor = System.Drawing.Color.Empty;
            System.Drawing.Color lowHighlightColor = System.Drawing.Color.Empty;
            // The shades come from the scheme background, not from any colour on the flat
            // appearance; the appearance colours only override them in the helpers.
            GetBackgroundColors(graphics, ColorScheme.Background, out buttonFaceColor,out lowButtonFaceColor, out highlightButtonFaceColor, out buttonShadowColor, out lowHighlightColor);

            // Pressed is tested before Hot, so a state carrying both flags uses the pressed
            // colours.
            if ((state & ThemeState.Pressed) == ThemeState.Pressed)
            {
                backColor = GetPressedBackColor(ColorScheme.Background,
                    buttonFaceColor, buttonShadowColor,
                    lowHighlightColor, checkState, flatAppearance);
                if (backColor.IsEmpty)
                    backColor = ColorScheme.DimLight;
            }
            else if ((state & ThemeState.Hot) == ThemeState.Hot)
            {
                backColor = GetHotBackColor(ColorScheme.Background,
                    lowButtonFaceColor, buttonFaceColor, checkState,
                    flatAppearance);
                if (backColor.IsEmpty)
                    backColor = ColorScheme.DimBackground;
            }
            else
            {
                backColor = GetNormalBackColor(ColorScheme.Background,
                    buttonFaceColor, highlightButtonFaceColor,
                    checkState, flatAppearance);
                if(backColor.IsEmpty)
                    backColor = ColorScheme.Background;
            }
            return backColor;
        }

        /// <summary>
        /// Unchecked always returns the passed-in background unchanged. Checked uses
        /// CheckedBackColor when set, otherwise the highlight face. Indeterminate averages that
        /// same colour with the plain face.
        /// </summary>
        private static System.Drawing.Color GetNormalBackColor(System.Drawing.Color backColor,
            System.Drawing.Color buttonFaceColor, System.Drawing.Color highlightButtonFaceColor,
            CheckState state, FlatButtonAppearance flatAppearance)
        {
            if (flatAppearance == null)
                return backColor;

            if (!flatAppearance.CheckedBackColor.IsEmpty)
            {
                switch (state)
                {
                    case CheckState.Checked:
                        backColor = flatAppearance.CheckedBackColor;
                        break;
                    case CheckState.Indeterminate:
                        backColor = MixedColor(flatAppearance.CheckedBackColor, buttonFaceColor);
                        break;
                }
            }
            else
            {
                switch (state)
                {
                    case CheckState.Checked:
                        backColor = highlightButtonFaceColor;
                        break;
                    case CheckState.Indeterminate:
                        backColor = MixedColor(highlightButtonFaceColor, buttonFaceColor);
                        break;
                }
            }

            return backColor;
        }

        /// <summary>
        /// A set MouseOverBackColor wins in every check state. Otherwise a set CheckedBackColor is
        /// averaged with the low face for Checked and Indeterminate, while Unchecked gets the low
        /// face. With neither colour set, Indeterminate averages the face with the low face.
        /// </summary>
        private static System.Drawing.Color GetHotBackColor(System.Drawing.Color backColor,
            System.Drawing.Color lowButtonFaceColor, System.Drawing.Color buttonFaceColor, CheckState state, FlatButtonAppearance flatAppearance)
        {
            if (flatAppearance == null)
                return backColor;

            if (!flatAppearance.MouseOverBackColor.IsEmpty)
            {
                backColor = flatAppearance.MouseOverBackColor;
            }
            else if (!flatAppearance.CheckedBackColor.IsEmpty)
            {
                if (state == CheckState.Checked || state == CheckState.Indeterminate)
                {
                    backColor = MixedColor(flatAppearance.CheckedBackColor, lowButtonFaceColor);
                }
                else
                {
                    backColor = lowButtonFaceColor;
                }
            }
            else if (state == CheckState.Indeterminate)
            {
                backColor = MixedColor(buttonFaceColor, lowButtonFaceColor);
            }
            else
            {
                backColor = lowButtonFaceColor;
            }
            return backColor;
        }

        /// <summary>
        /// There is no null test on flatAppearance here; its only caller in this class reaches this
        /// method through DrawFlatAppearance, which returns early on a null appearance.
        /// </summary>
        private static System.Drawing.Color GetPressedBackColor(System.Drawing.Color backColor,
            System.Drawing.Color buttonFaceColor, System.Drawing.Color buttonShadowColor,
            System.Drawing.Color lowHighlightColor, CheckState state,
            FlatButtonAppearance flatAppearance)
        {
            // A set MouseDownBackColor overrides every check state.
            if (!flatAppearance.MouseDownBackColor.IsEmpty)
            {
                backColor = flatAppearance.MouseDownBackColor;
            }
            else if (state == CheckState.Unchecked || state == CheckState.Checked)
            {
                // High contrast mode uses the darker shadow; otherwise the scaled low highlight
                // from GetBackgroundColors is used.
                backColor = SystemInformation.HighContrast ? buttonShadowColor : lowHighlightColor;
            }
            else if (state == CheckState.Indeterminate)
            {
                // Indeterminate averages that pressed shade with the face colour, giving a lighter
                // press than a checked button.
                backColor = MixedColor(SystemInformation.HighContrast ? buttonShadowColor : lowHighlightColor, buttonFaceColor);
            }
            return backColor;
        }
    }
}
