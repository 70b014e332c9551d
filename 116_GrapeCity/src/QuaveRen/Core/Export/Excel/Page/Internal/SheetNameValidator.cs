using System;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.Page;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	/// <summary>
	/// This class implements Excel sheet name validation.
	/// Spec for sheet name validation is taken from: http://msdn.microsoft.com/en-us/
	/// library/microsoft.office.interop.excel.worksheet.name.aspx?cs-save-lang=1&cs-lang=vb#code -snippet-1
	/// </summary>
	internal class SheetNameValidator
	{
		/// <summary>
		/// Sheet name property name.
		/// </summary>
		private string propertyName;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sheetPropertyName">Sheet name property name.</param>
		public SheetNameValidator(string sheetPropertyName)
		{
			this.propertyName = sheetPropertyName;
		}

		/// <summary>
		/// Validate sheet name and throw error if it is incorrect.
		/// </summary>
		/// <param name="sheetName"></param>
		/// <exception cref="GrapeCity.QuaveRen.Export.Excel.Page.SheetNameValidationException">Exception with description of sheet name invalidness.</exception>
		public void ValidateAndTrow(string sheetName)
		{
			// The checks run in a fixed order, so a name with several faults reports only the
			// first: empty, then too long, then forbidden characters, then a leading quote.
			if (string.IsNullOrEmpty(sheetName))
				throw new SheetNameValidationException("The " + this.propertyName + " cannot be empty.",
					ErrorCodes.EmptySheetName, this.propertyName);

			// A worksheet name may have at most 31 characters; for example, a 32-character name
			// throws LongSheetName.
			if (sheetName.Length > 31)
				throw new SheetNameValidationException("The " + this.propertyName + " must be no longer than 31 characters.",
					ErrorCodes.LongSheetName, this.propertyName);

			var forbiddenChars = new[] { '\\', '/', '*', '[', ']', ':', '?' };
			// Intersect compares the name's characters as a set, so one forbidden character
			// anywhere is enough to fail.
			if (sheetName.Intersect(forbiddenChars).Any())
				throw new SheetNameValidationException("The " + this.propertyName + " should not contain any of the following characters:  : \\ / ? * [ or ].",
					ErrorCodes.SheetNameWithForbiddenCharacters, this.propertyName);

			// ['] - symbol cannot be placed on the beginning of the name 
			if (sheetName.StartsWith("'"))
				throw new SheetNameValidationException("The " + this.propertyName + " should not start with \" ' \" character.",
					ErrorCodes.SheetNameStartsWithQuote, this.propertyName);
		}

		/// <summary>
		/// Validate sheet name and change it to make it valid if it is incorrect.
		/// </summary>
		/// <param name="sheetName">Sheet name.</param>
		/// <returns>Sheet name.</returns>
		public string Validate(string sheetName)
		{
			// Validate repairs rather than rejects; all leading quotes are stripped first, so
			// "''Data" becomes "Data".
			var name = sheetName.TrimStart('\'');

			var forbiddenChars = new[] { '\\', '/', '*', '[', ']', ':', '?' };
			foreach (char ch in forbiddenChars)
			{
				// Each forbidden character becomes an underscore, so the length does not change;
				// for example, "A/B" becomes "A_B".
				name = name.Replace(ch, '_');
			}

			// Truncation runs last, after the replacements, so the result never exceeds 31
			// characters. An empty or all-quote input stays empty here.
			if (name.Length > 31)
				name = name.Substring(0, 31);

			return name;
		}
	}
}
