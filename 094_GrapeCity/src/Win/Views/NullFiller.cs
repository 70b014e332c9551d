/*
 * Parses the text shown for a null value and renders it for a FieldsEditor. A single {...} section
 * selects character filling with the section's text; without one, the first match's text replaces
 * the display as written. Character filling replaces each inputable field with the content's first
 * character and keeps literal fields, choosing the positive or negative pattern of sign literals
 * from the sign state passed in.
 */
using System;

using System.Text;

using C1.Framework.Text.Lexicons;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{    
	using CellType = GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// NullFiller.
	/// </summary>
	internal class NullFiller
	{
		/// <summary>
		/// Built lazily: backslash escapes, plain text is tagged LiteralsID, and text between '{'
		/// and '}' is tagged FillingStringID, with no nested lexicon.
		/// </summary>
		internal class NullFormatLexicons
		{
			public static object FillingStringID = "FillingString";

			public static Lexicon Lexicon
			{
				get
				{
					if (_lexicon == null)
					{
						_lexicon = new Lexicon('\\', Lexicon.LiteralsID);
						_lexicon.Add(new LexiconItem(FillingStringID, new CharacterQuotationPattern('\\', '{', '}', false)));
					}
					return _lexicon;
				}
			}
			private static Lexicon _lexicon = null;
		}


		/// <summary>
		/// More than one brace section throws FormatException; exactly one selects CharacterFilling
		/// with that section's text.
		/// </summary>
		public static NullFiller CreateNullFiller(string format)
		{
			if (string.IsNullOrEmpty(format))
				return null;
			Lexicon.MatchCollection matches = NullFormatLexicons.Lexicon.BuildMatches(format);
			Lexicon.Match match = null;
			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i].ID == NullFormatLexicons.FillingStringID)
					if (match == null)
						match = matches[i];
					else
						throw new System.FormatException("Have more filling sting in the pattern.");
			}
			if (match != null)
				return new NullFiller(FillingModes.CharacterFilling, match.Text);
			return new NullFiller(FillingModes.TextReplacing, matches[0].Text);
		}

		internal enum FillingModes
		{
			CharacterFilling,
			TextReplacing,
		}

		private string _content;
		private FillingModes _mode = FillingModes.TextReplacing;
		/// <summary>
		/// Protected so NumberNullFiller can construct instances of its own type; null content is
		/// stored as empty.
		/// </summary>
		protected NullFiller(FillingModes mode, string content)
		{
			this._mode = mode;
			this._content = content == null ? string.Empty : content;
		}

		/// <summary>
		/// Exposed so overrides such as NumberNullFiller.GetFillingText can apply the same mode and
		/// content tests.
		/// </summary>
		protected FillingModes Mode { get { return this._mode; } }
		protected string Content { get { return this._content; } }

		/// <summary>
		/// TextReplacing, or empty content, returns the content unchanged; otherwise context picks
		/// the field or display-field path, with an empty display collection falling back to
		/// target.Fields, and any other context type yields an empty string.
		/// </summary>
		public virtual string GetFillingText(FieldsEditor target, CellType.SignState signState, object context)
		{
			if (_mode == FillingModes.TextReplacing || string.IsNullOrEmpty(_content))
				return this._content;

			char fillingCharacter = this._content[0];
			FieldCollection fields = context as FieldCollection;
			if (fields != null)
				return GetFieldsFillingText(fields, signState, fillingCharacter);

			DisplayFieldCollection displayFields = context as DisplayFieldCollection;
			if (displayFields != null)
			{
				if (displayFields.Count > 0)
					return GetDisplayFieldsFillingText(displayFields, signState, fillingCharacter);
				return this.GetFieldsFillingText(target.Fields, signState, fillingCharacter);
			}
			return string.Empty;
		}

		private string GetDisplayFieldsFillingText(DisplayFieldCollection displayFields, CellType.SignState signState, char fillingCharacter)
		{
			StringBuilder ret = new StringBuilder();
			foreach (DisplayField displayField in displayFields)
				if (displayField.IsInputable)
					ret.Append(new string(fillingCharacter, displayField.Text.Length));
				else
					ret.Append(displayField.Text);
			return ret.ToString();
		}

		/// <summary>
		/// Inputable fields get max(MinimumLength, CurrentLength) filling characters, so lengths 1
		/// and 3 give three. A sign literal appends PositivePattern or NegativePattern, and any
		/// other sign state appends nothing; every other non-inputable segment is cast to
		/// LiteralSegment.
		/// </summary>
		private string GetFieldsFillingText(FieldCollection fields, CellType.SignState signState, char fillingCharacter)
		{
			StringBuilder ret = new StringBuilder();
			foreach (Field field in fields)
			{
				if (field.IsInputable)
					ret.Append(new string(fillingCharacter, System.Math.Max(field.Segment.MinimumLength, field.Segment.CurrentLength)));
				else
				{
					SignLiteralSegment signLiteralSegment = field.Segment as SignLiteralSegment;
					if (signLiteralSegment != null)
					{
						switch (signState)
						{
							case CellType.SignState.Positive:
								ret.Append(signLiteralSegment.PositivePattern);
								break;
							case CellType.SignState.Negative:
								ret.Append(signLiteralSegment.NegativePattern);
								break;
						}
					}
					else
						ret.Append(((LiteralSegment)field.Segment).LiteralText);
				}
			}
			return ret.ToString();
		}
	}
}
