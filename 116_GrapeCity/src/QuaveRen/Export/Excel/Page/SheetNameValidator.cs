/*
 * Checks a worksheet name against length, character and leading-quote rules. On failure it throws
 * an exception that carries an error code and the validated property's name, which also appears in
 * the message.
 */
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page
{
    internal class SheetNameValidator
    {
        private string _sheetPropertyName;
        public SheetNameValidator(string sheetPropertyName)
        {
            _sheetPropertyName = sheetPropertyName;
        }

        /// <summary>
        /// The checks run in order and the first failure throws: null or empty, more than 31
        /// characters, any of \ / * [ ] : ?, then a leading apostrophe. A 40-character name
        /// containing ':' therefore reports the length error.
        /// </summary>
        public void ValidateAndTrow(string sheetName)
        {
            if (string.IsNullOrEmpty(sheetName))
            {
                throw new SheetNameValidationException($"The {_sheetPropertyName} cannot be empty.", ErrorCodes.EmptySheetName, _sheetPropertyName);
            }

            if (sheetName.Length > 31)
            {
                throw new SheetNameValidationException($"The {_sheetPropertyName} must be no longer than 31 characters.", ErrorCodes.LongSheetName, _sheetPropertyName);
            }

            if (sheetName.Intersect(@"\/*[]:?").Any())
            {
                throw new SheetNameValidationException($"The {_sheetPropertyName} should not contain any of the following characters:  : \\ / ? * [ or ].", ErrorCodes.SheetNameWithForbiddenCharacters, _sheetPropertyName);
            }

            if (sheetName.StartsWith("'"))
            {
                throw new SheetNameValidationException($"The {_sheetPropertyName} should not start with \" ' \" character.", ErrorCodes.SheetNameStartsWithQuote, _sheetPropertyName);
            }
        }
    }
}
