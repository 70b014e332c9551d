using System;
using System.Drawing;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// This class is used to store additional attributes of Material themes.
    /// </summary>
    public class C1MaterialThemeSettings : C1ThemeSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1MaterialThemeSettings"/> class.
        /// </summary>
        public C1MaterialThemeSettings()
        {
            ThemeFamily = ThemeFamily.Material;
        }

        /// <summary>
        /// Parses the colours from the string written by ToString; a colour that is missing or too
        /// short is left as Color.Empty.
        /// </summary>
        internal C1MaterialThemeSettings(string str)
            : this()
        {
            PrimaryColor = _findColorValue(str, "PrimaryColor");
            SecondaryColor = _findColorValue(str, "SecondaryColor");
        }

        /// <summary>
        /// Gets or sets the primary color of the theme.
        /// </summary>
        public Color PrimaryColor { get; set; }

        /// <summary>
        /// Gets or sets the secondary color of the theme
        /// </summary>
        public Color SecondaryColor { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns>true if the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            C1MaterialThemeSettings settings = obj as C1MaterialThemeSettings;
            if (settings == null)
            {
                return false;
            }
            // Only the two colours are compared; ThemeFamily is always Material for this type.
            return this.PrimaryColor == settings.PrimaryColor && this.SecondaryColor == settings.SecondaryColor;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the base object, so equal settings need not share a hash code.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {

            // Writes each channel with three digits, for example
            // "ThemeFamily=<n>;PrimaryColor=255033150243;...". Each entry ends with ';', and both
            // parsing and C1ThemeSettings.FromString rely on that terminator.
            string param = "ThemeFamily=" + ((int)ThemeFamily).ToString() + ";"
                + "PrimaryColor=" + this.PrimaryColor.A.ToString("000") + this.PrimaryColor.R.ToString("000") + this.PrimaryColor.G.ToString("000") + this.PrimaryColor.B.ToString("000") + ";"
                + "SecondaryColor=" + this.SecondaryColor.A.ToString("000") + this.SecondaryColor.R.ToString("000") + this.SecondaryColor.G.ToString("000") + this.SecondaryColor.B.ToString("000") + ";"
                ;

            return param;
        }
    }
}
