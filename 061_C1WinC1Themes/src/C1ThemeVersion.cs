using System;
using System.Linq;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// Represents theme version like [FormatVersion] [AssemblyVersion]
    /// </summary>
    public class C1ThemeVersion
    {
        /// <summary>
        /// Initializes a new instance of C1ThemeVersion class.
        /// </summary>
        public C1ThemeVersion()
        {
        }

        /// <summary>
        /// Initializes a new instance of C1ThemeVersion class.
        /// </summary>
        /// <param name="formatVersion">Theme format version</param>
        /// <param name="assemblyVersion">C1Theme Assembly version</param>
        public C1ThemeVersion(string formatVersion, string assemblyVersion)
        {
            _formatVersion = new Version(formatVersion);
            _assemblyVersion = new Version(assemblyVersion);
        }

        /// <summary>
        /// Initializes a new instance of C1ThemeVersion class.
        /// </summary>
        /// <param name="formatVersion">Theme format version</param>
        /// <param name="assemblyVersion">C1Theme Assembly version</param>
        public C1ThemeVersion(Version formatVersion, Version assemblyVersion)
        {
            _formatVersion = formatVersion;
            _assemblyVersion = assemblyVersion;
        }

        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation
        /// </summary>
        /// <returns>A string in the form: [FormatVersion] [AssemblyVersion]</returns>
        public override string ToString()
        {
            return string.Format("{0} {1}", _formatVersion.ToString(), _assemblyVersion.ToString());
        }

        Version _formatVersion;
        /// <summary>
        /// Gets format version of the theme.
        /// </summary>
        public Version FormatVersion
        {
            get
            {
                return _formatVersion;
            }
        }

        Version _assemblyVersion;
        /// <summary>
        /// Gets assembling version of the theme.
        /// </summary>
        public Version AssemblyVersion
        {
            get
            {
                return _assemblyVersion;
            }
        }

        /// <summary>
        /// Converts the string representation of a C1ThemeVersion to its C1ThemeVersion equivalent. A return value indicates whether the conversion succeeded.
        /// </summary>
        /// <param name="s">A string containing strint C1Version to convert</param>
        /// <param name="throwException">true if an exception should be thrown when the string cannot be parsed, otherwise false</param>
        /// <param name="defaultValue">value to be returned when the string cannot be parsed</param>
        /// <returns>C1ThemeVersion object that has been parsed from string.</returns>
        /// <summary>
        /// Converts the string representation of a C1ThemeVersion; a string that cannot be parsed throws.
        /// </summary>
        public static C1ThemeVersion Parse(string s)
        {
            return Parse(s, true, null);
        }

        public static C1ThemeVersion Parse(string s, bool throwException, C1ThemeVersion defaultValue)
        {
            string[] versions = s.Split(' ');
            if (versions.Length == 2)
            {
                try
                {
                    return new C1ThemeVersion(versions[0], versions[1]);
                }
                catch (Exception ex)
                {
                    if (throwException)
                    {
                        throw new Exception(string.Format(Strings.InvalidString, s, typeof(C1ThemeVersion).Name), ex);
                    }
                }
            }
            else
            {
                if (throwException)
                {
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(C1ThemeVersion).Name));
                }
            }
            return defaultValue;
        }
    }
}
