/*
 * Builds a complete ColorScheme from one foreground and one background color. The frame follows
 * the foreground. The three shade tones come from the system control colors when the background is
 * exactly SystemColors.Control, and otherwise from ControlPaint variants of the background, with a
 * separate high-contrast branch. Dimmed background and light tones are then derived by scaling
 * RGB, and these feed the contrast and disabled colors.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.Win.Views.Drawing
{
    internal class ColorSchemeHelper
    {
        public static ColorScheme GetStandardColorScheme(Color foreColor, Color backColor)
        {
            ColorScheme colorScheme = new ColorScheme();
            colorScheme.Foreground = foreColor;
            colorScheme.Background = backColor;
            colorScheme.Frame = foreColor;

            if (colorScheme.Background == SystemColors.Control)
            {
                colorScheme.Shade = SystemColors.ControlDark;
                colorScheme.DarkShade = SystemColors.ControlDarkDark;
                colorScheme.Light = SystemColors.ControlLightLight;
            }
            else if (SystemInformation.HighContrast == false)
            {
                colorScheme.Shade = ControlPaint.Dark(colorScheme.Background);
                colorScheme.DarkShade = ControlPaint.DarkDark(colorScheme.Background);
                colorScheme.Light = ControlPaint.LightLight(colorScheme.Background);
            }
            else
            {
                colorScheme.Shade = ControlPaint.Dark(colorScheme.Background);
                // Under high contrast, DarkShade is a LightLight tone, not a dark one.
                colorScheme.DarkShade = ControlPaint.LightLight(colorScheme.Background);
                colorScheme.Light = ControlPaint.LightLight(colorScheme.Background);
            }

            float aFactor = 0.9f;
            float aThresholdFactor = 0.5f;
            // Bright colors are dimmed by 0.9 and dark ones (brightness under 0.5) raised by 1.2;
            // for example, R=200 on a bright background gives 180, and R=100 on a dark one gives
            // 120.
            if (colorScheme.Background.GetBrightness() < aThresholdFactor)
                aFactor = 1.2f;
            colorScheme.DimBackground = Color.FromArgb(Adjust255(aFactor, colorScheme.Background.R), Adjust255(aFactor, colorScheme.Background.G), Adjust255(aFactor, colorScheme.Background.B));

            aFactor = 0.9f;
            if (colorScheme.Light.GetBrightness() < aThresholdFactor)
                aFactor = 1.2f;
            colorScheme.DimLight = Color.FromArgb(Adjust255(aFactor, colorScheme.Light.R), Adjust255(aFactor, colorScheme.Light.G), Adjust255(aFactor, colorScheme.Light.B));

            // DimLight was already derived from the original Light, so this replacement must come
            // after it.
            if (SystemInformation.HighContrast == true && colorScheme.Background == SystemColors.Control)
                colorScheme.Light = colorScheme.DimLight;

            if (colorScheme.Background.GetBrightness() < aThresholdFactor)
                colorScheme.Contrast = colorScheme.DimLight;
            else
                colorScheme.Contrast = colorScheme.Shade;

            colorScheme.DisabledForeground = colorScheme.Shade;

            return colorScheme;
        }

        /// <summary>
        /// Truncates toward zero and clamps to 0..255, so 1.2*230=276 becomes 255; Color.FromArgb
        /// with three channels makes the dimmed colors fully opaque.
        /// </summary>
        private static int Adjust255(float percentage, int value)
        {
            int result = (int) (percentage*value);
            return Math.Max(0, (result > 255) ? 255 : result);
        }
    }
}
