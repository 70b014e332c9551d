using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents a custom theme in the DorviRo styling package.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ThemeInfo
    {
        /// <summary>
        /// Holds a loaded theme dictionary, its name, and a dynamic reference keyed by the DorviRo
        /// type and that same name.
        /// </summary>
        ResourceDictionary _theme;
        string _displayName;
        DynamicResourceExtension _resourceReference;

        internal ThemeInfo(ResourceDictionary theme, string displayName, DynamicResourceExtension resourceReference)
        {
            _theme = theme;
            _displayName = displayName;
            _resourceReference = resourceReference;
        }

        /// <summary>
        /// Gets the resource dictionary that contains Themes.
        /// </summary>
        public ResourceDictionary Theme { get { return _theme; } }

        /// <summary>
        /// Gets a friendly display name of the theme resource dictionary.
        /// </summary>
        public string DisplayName { get { return _displayName; } }

        /// <summary>
        /// Gets a dynamic resource reference that calls resources of the Themes directy.
        /// </summary>
        public DynamicResourceExtension ResourceReference { get { return _resourceReference; } }
    }

    /// <summary>
    /// Contains predefined themes of the LineChart component.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Themes
    {
        /// <summary>
        /// Cache fields for each theme. They stay null until the matching property is first read,
        /// and then keep the loaded dictionary for the life of the AppDomain. If loading throws,
        /// the field stays null, so the next read tries again.
        /// </summary>
        private static ThemeInfo _default;
        private static ThemeInfo _grayscale;

        private static ThemeInfo _duskBlue;
        private static ThemeInfo _duskGreen;
        private static ThemeInfo _mediaPlayer;

        private static ThemeInfo _office2003Blue;
        private static ThemeInfo _office2003Classic;
        private static ThemeInfo _office2003Olive;
        private static ThemeInfo _office2003Royale;
        private static ThemeInfo _office2003Silver;

        private static ThemeInfo _office2007Black;
        private static ThemeInfo _office2007Blue;
        private static ThemeInfo _office2007Silver;

        private static ThemeInfo _vista;

        #region General Methods

        /// <summary>
        /// Gets all available themes.
        /// </summary>
        /// <returns>Returns an array of themes.</returns>
		public static ThemeInfo[] GetAvailableThemes()
		{
			// Default and Grayscale are not in this list. Building the array reads every listed
			// property, so it loads every listed theme that is not cached yet.
			return new ThemeInfo[] { 
                DuskBlue, DuskGreen, MediaPlayer, 
                Office2003Blue, Office2003Classic, Office2003Olive, Office2003Royale, Office2003Silver,
                Office2007Black, Office2007Blue, Office2007Silver,
                Vista
            };
		}

        #endregion

        #region Private methods

        /// <summary>
        /// Each call loads a new dictionary. Caching happens only in the property getters.
        /// </summary>
        private static ThemeInfo GetTheme(string themeName)
		{
            // themeName must match a XAML file under Themes/ in this assembly, or LoadComponent
            // throws. The same name is also the ComponentResourceKey id.
            Uri themeUri = new Uri("C1.WPF.SpreadSheet.DorviRo.4;component/Themes/" + themeName + ".xaml", UriKind.Relative);
            ResourceDictionary themeRD = (ResourceDictionary)Application.LoadComponent(themeUri);
			return new ThemeInfo(themeRD, themeName, new DynamicResourceExtension(new ComponentResourceKey(typeof(DorviRo), themeName)));
		}

        #endregion

        #region Properties

        /// <summary>
        /// The default theme (Generic Themes.xaml).
        /// </summary>
        public static ThemeInfo Default { get { if (_default == null) _default = GetTheme("Default"); return _default; } }

        /// <summary>
        /// The Grayscale theme (Grayscale.xaml).
        /// </summary>
        public static ThemeInfo Grayscale { get { if (_grayscale == null) _grayscale = GetTheme("Grayscale"); return _grayscale; } }

        /// <summary>
        /// The DuskBlue theme (DuskBlue.xaml).
        /// </summary>
        public static ThemeInfo DuskBlue { get { if (_duskBlue == null) _duskBlue = GetTheme("DuskBlue"); return _duskBlue; } }

        /// <summary>
        /// The DuskGreen theme (DuskGreen.xaml).
        /// </summary>
        public static ThemeInfo DuskGreen { get { if (_duskGreen == null) _duskGreen = GetTheme("DuskGreen"); return _duskGreen; } }

        /// <summary>
        /// The MediaPlayer theme (MediaPlayer.xaml).
        /// </summary>
        public static ThemeInfo MediaPlayer { get { if (_mediaPlayer == null) _mediaPlayer = GetTheme("MediaPlayer"); return _mediaPlayer; } }

        /// <summary>
        /// The Office2003Blue theme (Office2003Blue.xaml).
        /// </summary>
        public static ThemeInfo Office2003Blue { get { if (_office2003Blue == null) _office2003Blue = GetTheme("Office2003Blue"); return _office2003Blue; } }

        /// <summary>
        /// The Office2003Classic theme (Office2003Classic.xaml).
        /// </summary>
        public static ThemeInfo Office2003Classic { get { if (_office2003Classic == null) _office2003Classic = GetTheme("Office2003Classic"); return _office2003Classic; } }

        /// <summary>
        /// The Office2003Olive theme (Office2003Olive.xaml).
        /// </summary>
        public static ThemeInfo Office2003Olive { get { if (_office2003Olive == null) _office2003Olive = GetTheme("Office2003Olive"); return _office2003Olive; } }

        /// <summary>
        /// The Office2003Royale theme (Office2003Royale.xaml).
        /// </summary>
        public static ThemeInfo Office2003Royale { get { if (_office2003Royale == null) _office2003Royale = GetTheme("Office2003Royale"); return _office2003Royale; } }

        /// <summary>
        /// The Office2003Silver theme (Office2003Silver.xaml).
        /// </summary>
        public static ThemeInfo Office2003Silver { get { if (_office2003Silver == null) _office2003Silver = GetTheme("Office2003Silver"); return _office2003Silver; } }

        /// <summary>
        /// The Office2007Black theme (Office2007Black.xaml).
        /// </summary>
        public static ThemeInfo Office2007Black { get { if (_office2007Black == null) _office2007Black = GetTheme("Office2007Black"); return _office2007Black; } }

        /// <summary>
        /// The Office2007Blue theme (Office2007Blue.xaml).
        /// </summary>
        public static ThemeInfo Office2007Blue { get { if (_office2007Blue == null) _office2007Blue = GetTheme("Office2007Blue"); return _office2007Blue; } }

        /// <summary>
        /// The Office2007Silver theme (Office2007Silver.xaml).
        /// </summary>
        public static ThemeInfo Office2007Silver { get { if (_office2007Silver == null) _office2007Silver = GetTheme("Office2007Silver"); return _office2007Silver; } }

        /// <summary>
        /// The Vista theme (Vista.xaml).
        /// </summary>
        public static ThemeInfo Vista { get { if (_vista == null) _vista = GetTheme("Vista"); return _vista; } }

        #endregion
    }
}
