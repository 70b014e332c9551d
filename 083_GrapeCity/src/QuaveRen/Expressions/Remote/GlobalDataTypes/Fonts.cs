using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Exposes an implementation for accessing font typeface information defined in the embedded theme for the report. 
    /// </summary>
    [Serializable]
    public sealed class Fonts
    {
        /// <summary>
        /// Both fonts always exist, so theme loading can fill them in without null checks.
        /// </summary>
        internal Fonts()
        {
            MinorFont = new Font();
            MajorFont = new Font();
        }

        /// <summary>
        /// Provides access to the major font typeface defined in the theme.
        /// </summary>
        public Font MajorFont { get; private set; }
        /// <summary>
        /// Provides access to the minor font typeface defined in the theme.
        /// </summary>
        public Font MinorFont { get; private set; }

        /// <summary>
        /// Retrieves the font by name. Case-insensitive. The only valid names are "MinorFont" and "MajorFont"
        /// </summary>
        /// <param name="name">The name of the font to return.</param>
        /// <returns>A Font instance.</returns>
        public Font this[string name]
        {
            get
            {
                // Names are compared ignoring case; any other name gives null.
                if (string.Equals("MajorFont", name, StringComparison.OrdinalIgnoreCase)) return MajorFont;
                if (string.Equals("MinorFont", name, StringComparison.OrdinalIgnoreCase)) return MinorFont;
                return null;
            }
        }
    }
}
