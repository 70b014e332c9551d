using System;
using System.Drawing;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// This class is used to store additional attributes of themes.
    /// </summary>
    /// <remarks>
    /// <para>Actually now there is only one property - <see cref="ThemeFamily"/>, that provides index of theme family.</para>
    /// <para>When you apply theme to VelteNor controls, you could use only one property – 
    /// <see cref="C1ThemeController.ApplicationTheme"/>. This property sets theme for all VelteNor controls in the application.</para>
    /// <para>When you apply theme to standard controls (not VelteNor ones), for additional settings of found themes 
    /// you could get them from the property <see cref="C1ThemeController.SelectedThemes"/>.</para>
    /// </remarks>
    public abstract class C1ThemeSettings
    {
        private ThemeFamily _themeFamily;
        /// <summary>
        /// Gets a value indicating the theme family index.
        /// </summary>
        public ThemeFamily ThemeFamily
        {
            get { return _themeFamily; }
            internal set { _themeFamily = value; }
        }

        /// <summary>
        /// Builds settings from the string that C1MaterialThemeSettings.ToString produces. Returns
        /// null for a null or empty string, for a missing or unparsable ThemeFamily, and for any
        /// family other than Material.
        /// </summary>
        internal static C1ThemeSettings FromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            int temp = _findIntValue(str, "ThemeFamily");
            if (temp >= 0)
            {
                switch ((ThemeFamily)temp)
                {
                    case ThemeFamily.Material:
                        return new C1MaterialThemeSettings(str);
                }
            }
            return null;
        }
        /// <summary>
        /// Expects exactly twelve digits after the '=', three each for A, R, G and B; for example
        /// "255033150243" gives A=255, R=33, G=150, B=243. Shorter values give Color.Empty. A part
        /// that does not parse becomes 0.
        /// </summary>
        internal static Color _findColorValue(string themeSettigsString, string parameterName)
        {
            string strColor = _findStringArgument(themeSettigsString, parameterName);
            if (strColor == null || strColor.Length < 12)
            {
                return Color.Empty;
            }
            int a, r, g, b;
            int.TryParse(strColor.Substring(0, 3), out a);
            int.TryParse(strColor.Substring(3, 3), out r);
            int.TryParse(strColor.Substring(6, 3), out g);
            int.TryParse(strColor.Substring(9, 3), out b);
            return Color.FromArgb(a, r, g, b);
        }
        internal static int _findIntValue(string themeSettigsString, string parameterName)
        {
            int parameterValue;
            if (int.TryParse(_findStringArgument(themeSettigsString, parameterName), out parameterValue))
            {
                return parameterValue;
            }
            return -1;
        }
        /// <summary>
        /// Returns the text between the first '=' after the first match of the name and the next
        /// ';'. The name is matched as a substring, so a name that occurs inside an earlier name is
        /// found at that earlier place.
        /// </summary>
        internal static string _findStringArgument(string themeSettigsString, string parameterName)
        {
            int index = themeSettigsString.IndexOf(parameterName);
            if (index < 0)
            {
                return null;
            }
            int start = themeSettigsString.IndexOf("=", index) + 1;
            int end = themeSettigsString.IndexOf(";", start);
            return themeSettigsString.Substring(start, end - start);
        }
    }
}
