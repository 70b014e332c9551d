using System;
using System.Globalization;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Accepts names whose first character is a letter, a letter number or '_', followed by
    /// letters, digits, marks and connector punctuation. "a1" and "_1" pass, while "1a" and "a-b"
    /// fail. Keywords are not checked, so "class" passes.
    /// </summary>
    internal static class NameValidator
    {
        /// <summary>
        /// This method will validate a name per language independent rules.
        /// </summary>
        /// <param name="value">Name to check if it is a language independent identifier.</param>
        /// <returns><see langword="true"/> if a name is a valid language independent identifier, or; otherwise, <see langword="false"/>.</returns>
        public static bool IsValidLanguageIndependentIdentifier(string value)
        {
            // Check for invalid state(s).
            if (String.IsNullOrEmpty(value)) return false;
            // Intialize flag variables.
            bool firstCharacterCheck = true;
            // Loop through value argument.
            for (int pos = 0; pos < value.Length; pos++)
            {
                char currentCharacter = value[pos];
                // Each UTF-16 unit is classified on its own, so a character that needs a surrogate
                // pair falls to default and the name is rejected.
                switch (char.GetUnicodeCategory(currentCharacter))
                {
                    // Check if character matches identifer start character categories...
                    case UnicodeCategory.UppercaseLetter:
                    case UnicodeCategory.LowercaseLetter:
                    case UnicodeCategory.TitlecaseLetter:
                    case UnicodeCategory.ModifierLetter:
                    case UnicodeCategory.OtherLetter:
                    case UnicodeCategory.LetterNumber:
                        firstCharacterCheck = false;
                        continue;
                    // Check if character matches identifier part character categories...
                    case UnicodeCategory.NonSpacingMark:
                    case UnicodeCategory.SpacingCombiningMark:
                    case UnicodeCategory.DecimalDigitNumber:
                    case UnicodeCategory.ConnectorPunctuation:
                        // If this was the first character, only accept this if it is a support connector character.
                        if (firstCharacterCheck && currentCharacter != '_') return false;
                        firstCharacterCheck = false;
                        continue;
                    // Otherwise, we have an unrecognized identifier. Return false.
                    default:
                        return false;
                }
            }
            return true;
        }
    }
}
