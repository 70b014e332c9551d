using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace C1.Win.C1Themes
{   
    /// <summary>
    /// Provides access to do advance settings to C1Theme.
    /// </summary>
    public static class C1ThemeExtension
    {
        #region GetThemeFamily
        private const string _propsMaterialPath = @"BaseThemeProperties\Material";
        private const string _propsOffice2016Path = @"BaseThemeProperties\Office2016";

        /// <summary>
        /// Family markers are checked in order: first the Material property node, then the
        /// Office2016 node, then a family name inside the theme name. The first match wins, so enum
        /// order decides when a name contains several family names.
        /// </summary>
        internal static ThemeFamily GetThemeFamily(this C1Theme theme)
        {
            if (theme == null)
            {
                throw new NullReferenceException();
            }

            if (theme.Children.GetItemByPath(_propsMaterialPath) != null)
            {
                return ThemeFamily.Material;
            }

            if (theme.Children.GetItemByPath(_propsOffice2016Path) != null)
            {
                return ThemeFamily.Office2016;
            }

            // Other themes contain the family name in the theme name.
            foreach (ThemeFamily theme_family in Enum.GetValues(typeof(ThemeFamily)))
            {
                // Substring match, so a theme whose name merely contains a family name is classed
                // under that family.
                if (theme.Name.Contains(theme_family.ToString()))
                {
                    return theme_family;
                }
            }

            return ThemeFamily.None;
        }

        #endregion

        /// <summary>
        /// Gets an instance of <see cref="C1ThemeSettings"/> value filled appropriate values.
        /// </summary>
        /// <param name="theme"><see cref="C1Theme"/> object to get settings.</param>
        /// <returns>
        /// A new instance of <see cref="C1ThemeSettings"/> class.
        /// If the specified theme is <see cref="ThemeFamily.Material"/> - returns an instance of the <see cref="C1MaterialThemeSettings"/> class.
        /// In other cases returns <c>null</c>.
        /// </returns>
        public static C1ThemeSettings GetSettings(this C1Theme theme)
        {
            if (theme == null)
            {
                return null;
            }

            C1ThemeSettings settings = null;
            // Only Material themes carry settings; every other family gives null.
            if (theme.GetThemeFamily() == ThemeFamily.Material)
            {
                settings = new C1MaterialThemeSettings()
                {
                    PrimaryColor = theme.GetColor("BaseThemeProperties\\Material\\Primary"),
                    SecondaryColor = theme.GetColor("BaseThemeProperties\\Material\\Secondary")
                };
            }
            return settings;
        }

        /// <summary>
        /// Applies settings in parameterized theme. Document theme is changed according to settings.
        /// </summary>
        /// <param name="theme"> <see cref="C1Theme"/> object to adjust settings to.</param>
        /// <param name="settings">Additional settings of the theme.</param>
        /// <returns>
        /// Returns true if theme is adjusted by settings, false - otherwise.
        /// Adjustment by settings are applicable for the only <see cref="ThemeFamily.Material"/> of themes.
        /// </returns>
        public static bool ApplySettings(this C1Theme theme, C1ThemeSettings settings)
        {
            if (theme == null
                || settings == null)
            {
                return false;
            }

            bool isChanged = false;
            if (theme.GetThemeFamily() == ThemeFamily.Material
                && settings is C1MaterialThemeSettings)
            {
                C1MaterialThemeSettings settings_default = settings as C1MaterialThemeSettings;
                Color color;

                color = settings_default.PrimaryColor;
                (theme.Children["BaseThemeProperties\\Material\\Primary"] as ColorProp).Value = color;
                (theme.Children["BaseThemeProperties\\Material\\PrimaryLight"] as ColorProp).Value = ControlPaint.Light(color);
                (theme.Children["BaseThemeProperties\\Material\\PrimaryLight2"] as ColorProp).Value = ControlPaint.Light(color, 0.75f);
                (theme.Children["BaseThemeProperties\\Material\\PrimaryLight3"] as ColorProp).Value = ModifyColorBrightness(color, 0.05f);
                (theme.Children["BaseThemeProperties\\Material\\PrimaryDark"] as ColorProp).Value = ControlPaint.Dark(color, 0.05f);
                (theme.Children["BaseThemeProperties\\Material\\PrimaryDark2"] as ColorProp).Value = ControlPaint.Dark(color, 0.25f);
                (theme.Children["BaseThemeProperties\\Material\\PrimaryDark3"] as ColorProp).Value = ControlPaint.Dark(color);

                color = settings_default.SecondaryColor;
                (theme.Children["BaseThemeProperties\\Material\\Secondary"] as ColorProp).Value = color;
                (theme.Children["BaseThemeProperties\\Material\\SecondaryLight"] as ColorProp).Value = ControlPaint.Light(color);
                (theme.Children["BaseThemeProperties\\Material\\SecondaryDark"] as ColorProp).Value = ControlPaint.Dark(color, 0.05f);

                isChanged = true;
            }

            return isChanged;

        }

        /// <summary>
        /// A negative scale multiplies each channel by |scale|, which darkens the colour. A
        /// positive scale blends each channel toward 255; at 0.05, for example, R=100 gives
        /// 255-155*0.05=247.25, truncated to 247. Alpha is kept.
        /// </summary>
        private static Color ModifyColorBrightness(Color color, float scale)
        {
            float R = (float)color.R, G = (float)color.G, B = (float)color.B;
            if (scale < 0)
            {
                float _scale = -1.0f * scale;
                R = R * _scale;
                G = G * _scale;
                B = B * _scale;
            }
            else
            {
                R = 255 - (255 - R) * scale;
                G = 255 - (255 - G) * scale;
                B = 255 - (255 - B) * scale;
            }
            Color ret = Color.FromArgb((int)color.A, (int)R, (int)G, (int)B);
            return ret;
        }
    }
}
