using GrapeCity.QuaveRen.FormattedText.Layout;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    //BiDi
    /// <summary>
    /// The CharType struct is a combination of the unicode class, DirectionalOverrideStatus, and the embedding level of a character.  See UAX-9 for more info.
    /// </summary>
    internal struct CharType
    {
        private string _unicodeChar;
        private UnicodeClass _unicodeClass;
        /// <summary>
        /// Stored by value, so changing the returned LevelOverride changes a copy unless it is
        /// assigned back through the property.
        /// </summary>
        private LevelOverride _levelOverride;

        /// <summary>
        /// CharType constructor.
        /// </summary>
        /// <param name="unicodeChar">Unicode character(a string of one entry to allow for combining characters).</param>
        /// <param name="levelOverride">LevelOverride</param>
        public CharType(string unicodeChar, LevelOverride levelOverride)
        {
            // The class is computed once here from the given string; later assigning Value does
            // not recompute UnicodeClass, so both must be set together to stay consistent.
            _unicodeClass = BiDiHelper.DetermineUnicodeClass(unicodeChar);

            _unicodeChar = unicodeChar;
            _levelOverride = levelOverride;
        }

        /// <summary>
        /// Represents the unicode class.
        /// </summary>
        public UnicodeClass UnicodeClass { get { return _unicodeClass; } set { _unicodeClass = value; } }

        /// <summary>
        /// The LevelOverride object.
        /// </summary>
        public LevelOverride LevelOverride { get { return _levelOverride; } set { _levelOverride = value; } }

        /// <summary>
        /// Unicode character(s)
        /// </summary>
        public string Value { get { return _unicodeChar; } set { _unicodeChar = value; } }
    }
}
