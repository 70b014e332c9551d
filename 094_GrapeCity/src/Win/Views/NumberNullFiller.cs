/*
 * Null filler for number editors that sizes the filling from the number's display parts. Parsing
 * repeats NullFiller's rules but builds a NumberNullFiller. Character filling walks a non-empty
 * NumberDisplayFieldCollection part by part; otherwise the NumberEditor's segments produce the
 * text.
 */
using System;
using System.Text;
using C1.Framework.Text.Lexicons;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
	using CellType = GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// NumberNullFiller.
	/// </summary>
	internal class NumberNullFiller : NullFiller
	{
		/// <summary>
		/// At most one brace section is allowed; a second throws FormatException, and without one
		/// the first match's text becomes replacement text.
		/// </summary>
		public static NumberNullFiller CreateNumberNullFiller(string format)
		{
			if (string.IsNullOrEmpty(format))
				return null;
			Lexicon.MatchCollection matches = NullFiller.NullFormatLexicons.Lexicon.BuildMatches(format);
			Lexicon.Match match = null;
			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i].ID == NullFiller.NullFormatLexicons.FillingStringID)
					if (match == null)
						match = matches[i];
					else
						throw new System.FormatException("Have more filling sting in the pattern.");
			}
			if (match != null)
				return new NumberNullFiller(FillingModes.CharacterFilling, match.Text);
			return new NumberNullFiller(FillingModes.TextReplacing, matches[0].Text);
		}

		protected NumberNullFiller(FillingModes mode, string content)
			: base(mode, content)
		{ }

		/// <summary>
		/// The sign state is used only on the segments path, not on the display-field path.
		/// </summary>
		public override string GetFillingText(FieldsEditor target, CellType.SignState signState, object context)
		{
			if (Mode == FillingModes.TextReplacing || string.IsNullOrEmpty(Content))
				return Content;

			char fillingCharacter = this.Content[0];
			StringBuilder ret = new StringBuilder();

			NumberDisplayFieldCollection displayFields = context as NumberDisplayFieldCollection;

			if (displayFields != null && displayFields.Count > 0)
			{
				// Integer parts get MinDigits filling characters grouped by FillingGroupSeparator,
				// so '*' with MinDigits 4 starts from "****". Decimal parts get MaxDigits
				// characters, decimal separators keep their separator, and any other field keeps
				// its text.
				foreach (NumberDisplayField displayField in displayFields)
				{
					NumberIntegerPartDisplayField integerPart = displayField as NumberIntegerPartDisplayField;
					if (integerPart != null)
						ret.Append(GrapeCity.Win.Text.NumberSegments.FillingGroupSeparator(new string(fillingCharacter, integerPart.MinDigits), integerPart.GroupSizes, integerPart.GroupSeparator));
					else
					{
						NumberDecimalPartDisplayField decimalPart = displayField as NumberDecimalPartDisplayField;
						if (decimalPart != null)
							ret.Append(new string(fillingCharacter, decimalPart.MaxDigits));
						else
						{
							NumberDecimalSeparatorDisplayField decimalSeparator = displayField as NumberDecimalSeparatorDisplayField;
							if (decimalSeparator != null)
								ret.Append(decimalSeparator.DecimalSeparator);
							else
								ret.Append(displayField.Text);
						}
					}
				}
			}
			else
				ret.Append(((NumberEditor)target).Segments.GetFillingText(fillingCharacter, signState));

			return ret.ToString();
		}

	}
}
