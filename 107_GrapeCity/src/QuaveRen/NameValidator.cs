using System.Globalization;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Provides functionality for validating names.
    /// </summary>
    internal static class NameValidator
    {
        /// <summary>
        /// Determines whether the specified <paramref name="value"/> is a valid language independent identifier.
        /// </summary>
        /// <param name="value">The source string to validate.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <paramref name="value"/> is a valid language independent identifier;
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValidLanguageIndependentIdentifier(string value)
        {
            // Null or empty strings are never identifiers.
            if (string.IsNullOrEmpty(value))
                return false;

            // Stays true until a character is accepted, so the first-position rule applies only to
            // index 0.
            bool firstCharacter = true;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                switch (char.GetUnicodeCategory(c))
                {
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.TitlecaseLetter:
                    case UnicodeCategory.ModifierLetter:
                    case UnicodeCategory.OtherLetter:
                    // Letter numbers, such as Roman numeral characters, may appear anywhere,
                    // including first.
                    case UnicodeCategory.LetterNumber:
                        firstCharacter = false;
                        continue;

                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.SpacingCombiningMark:
                    case UnicodeCategory.DecimalDigitNumber:
                    // Only '_' is ConnectorPunctuation and allowed first. Other connectors such as
                    // '‿' are rejected at the start but allowed later.
                    case UnicodeCategory.ConnectorPunctuation:
                        // An identifier cannot start with a number or combining character.
                        // As an exception, allow the first char to be '_'
                        if (firstCharacter && c != '_')
                            return false;

                        firstCharacter = false;
                        continue;

                    // Rejects spaces, symbols, other punctuation, format and surrogate characters.
                    // Characters outside the BMP are therefore never accepted, because each half
                    // of a surrogate pair is checked on its own.
                    default:
                        // "Other" characters are always invalid
                        return false;
                }
            }
            return true;
        }
    }
}
