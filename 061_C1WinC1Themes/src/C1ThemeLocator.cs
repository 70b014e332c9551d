/*
 * Turns a theme reference into text of the form "prefix:name" and back, and resolves it either to
 * a built-in theme through C1ThemeController or to a .c1theme/.c1themez file under a folder beside
 * the executable. Each instance holds only the locator string, and ThemeName, Location and
 * GetTheme all re-parse it through GetThemeName on every call. The static ThemesFolder setting is
 * shared by every locator and by GetAvailableThemes, so changing it redirects all later folder
 * lookups. Implicit conversions let a locator and its string stand in for each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Defines theme locator object
    /// </summary>
    public class C1ThemeLocator
    {
        /// <summary>
        /// Relative folder name that GetThemesPath combines with the executable's directory; it
        /// starts as "Themes".
        /// </summary>
        private static string _themesFolder = "Themes";

        /// <summary>
        /// Specifies where to search themes from "/Themes" folder
        /// </summary>
        public static string ThemesFolder
        {
            get
            {
                return _themesFolder;
            }
            set
            {
                _themesFolder = value;
            }
        }

        /// <summary>
        /// Gets a collection of available themes for the specified location.
        /// </summary>
        /// <param name="location">
        /// The location where to search for themes.
        /// </param>
        /// <returns>
        /// A collection of available theme names.
        /// </returns>
        public static List<string> GetAvailableThemes(LocationType location)
        {
            // Any exception is swallowed, so the caller gets whatever names were added before the
            // failure, possibly an empty list. Empty and unknown locations also yield an empty
            // list.
            List<string> availableThemes = new List<string>();
            try
            {
                switch (location)
                {
                    case LocationType.Builtin:
                        availableThemes.AddRange(C1ThemeController.GetThemes());
                        break;
                    case LocationType.ThemesFolder:
                        foreach (string s in GetThemesPath())
                        {
                            // Adds one entry per file with no de-duplication, so two files
                            // carrying the same theme name give the same name twice.
                            availableThemes.Add(C1Theme.GetThemeName(s));
                        }
                        break;
                    case LocationType.Empty:
                    default:
                        break;
                }
            }
            catch
            {
            }
            return availableThemes;


        }

        /// <summary>
        /// Searches the folder and all its subfolders and returns the .c1theme paths before the
        /// .c1themez paths. A missing folder or any I/O error gives an empty array rather than an
        /// exception.
        /// </summary>
        private static string[] GetThemesPath()
        {
            try
            {
                // Path.Combine returns ThemesFolder unchanged when it is an absolute path, so the
                // setting can point outside the application directory.
                string folderName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), ThemesFolder);
                if (Directory.Exists(folderName))
                {
                    List<string> themesPath = new List<string>();
                    themesPath.AddRange(Directory.GetFiles(folderName, "*.c1theme", SearchOption.AllDirectories));
                    themesPath.AddRange(Directory.GetFiles(folderName, "*.c1themez", SearchOption.AllDirectories));
                    return themesPath.ToArray();
                }
                else
                {
                    return new string[0];
                }
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Prefixes that the LocationType constructor writes and GetThemeName recognizes, e.g.
        /// "folder:Blue".
        /// </summary>
        private static string _builtin = "builtin";
        private static string _themesFolder_Folder = "folder";

        /// <summary>
        /// Location of themes
        /// </summary>
        public enum LocationType : int
        {
            /// <summary>
            /// Empty theme
            /// </summary>
            Empty = 0,
            /// <summary>
            /// Builtin themes
            /// </summary>
            Builtin = 1,
            /// <summary>
            /// Themes folder
            /// </summary>
            ThemesFolder = 2
        }

        /// <summary>
        /// Raw text as given or as built; all parsing is left to GetThemeName.
        /// </summary>
        string _themeLocator = string.Empty;

        public C1ThemeLocator(string themeLocator)
        {
            _themeLocator = themeLocator;
        }

        /// <summary>
        /// For Empty or any other value the locator stays string.Empty, which later parses back as
        /// LocationType.Empty.
        /// </summary>
        public C1ThemeLocator(LocationType locationType, string themeName)
        {
            switch (locationType)
            {
                case LocationType.Builtin:
                    _themeLocator = string.Format("{0}:{1}", _builtin, themeName);
                    break;
                case LocationType.ThemesFolder:
                    _themeLocator = string.Format("{0}:{1}", _themesFolder_Folder, themeName);
                    break;
            }
        }

        public override string ToString()
        {
            return _themeLocator;
        }

        /// <summary>
        /// Dereferences tl, so converting a null locator throws.
        /// </summary>
        public static implicit operator string(C1ThemeLocator tl)
        {
            return tl.ToString();
        }

        public static implicit operator C1ThemeLocator(string s)
        {
            return new C1ThemeLocator(s);
        }

        public string ThemeName
        {
            get
            {
                LocationType lt;
                return GetThemeName(out lt);
            }
        }

        public LocationType Location
        {
            get
            {
                LocationType lt;
                GetThemeName(out lt);
                return lt;
            }
        }

        /// <summary>
        /// Splits at the first colon. "folder:Blue" (with "folder" in any letter case) gives
        /// ThemesFolder and "Blue". "Blue" with no colon, ":Blue", or any other prefix such as
        /// "builtin:Blue" gives Builtin and "Blue". Null or empty gives Empty and an empty name.
        /// Text after the first colon is kept whole, so "folder:a:b" names "a:b".
        /// </summary>
        public string GetThemeName(out LocationType locationType)
        {
            if (string.IsNullOrEmpty(this._themeLocator))
            {
                locationType = LocationType.Empty;
                return string.Empty;
            }
            if (this._themeLocator.StartsWith(_builtin, true, System.Globalization.CultureInfo.InvariantCulture))
            {
                locationType = LocationType.Builtin;
            }
            int pos = this._themeLocator.IndexOf(':');
            if (pos < 0)
            {
                locationType = LocationType.Builtin;
                return this._themeLocator;
            }
            else if (pos == 0)
            {
                locationType = LocationType.Builtin;
                return this._themeLocator.Substring(1);
            }
            else if (this._themeLocator.Substring(0, pos).ToLowerInvariant() == _themesFolder_Folder)
            {
                locationType = LocationType.ThemesFolder;
                return this._themeLocator.Substring(pos + 1);
            }
            else
            {
                locationType = LocationType.Builtin;
                return this._themeLocator.Substring(pos + 1);
            }
        }

        /// <summary>
        /// Folder themes are matched by comparing the requested name with each file's theme name,
        /// case-sensitively and in GetThemesPath order. The first match is loaded into a new
        /// C1Theme. No match, an Empty locator, or any exception during lookup or loading returns
        /// null.
        /// </summary>
        public C1Theme GetTheme()
        {
            LocationType lt;
            try
            {
                string themeName = GetThemeName(out lt);
                switch (lt)
                {
                    case LocationType.Empty:
                        return null;
                    case LocationType.Builtin:
                        return C1ThemeController.GetThemeByName(themeName, false);
                    case LocationType.ThemesFolder:
                        foreach (string tp in GetThemesPath())
                        {
                            if (themeName == C1Theme.GetThemeName(tp))
                            {
                                C1Theme t = new C1Theme();
                                t.Load(tp);
                                return t;
                            }
                        }
                        return null;
                    default:
                        return null;
                }

            }
            catch
            {
                return null;
            }
        }
    }
}
