/*
 * Parses the alternate text shown for an empty era and renders it in one of three modes. Text
 * without a {...} section is returned as written (TextReplacing). Inside the braces, a [...]
 * section that comes first holds a date display format, which is built with
 * DateDisplayFieldsImpBuilder and rendered through a panel (FormatReplacing). Otherwise the first
 * character of the content fills each inputable field while literal fields keep their text
 * (CharacterFilling).
 */
namespace GrapeCity.Win.Views
{   
	internal class EmptyEraFiller
	{	
		internal class EmptyEraFormatLexicons
		{
			/// <summary>
			/// Match IDs marking the brace section of the outer lexicon and the bracket section of
			/// the sub-lexicon.
			/// </summary>
			public static object FillingStringID = "FillingString";
			public static object FillingFieldsID = "FillingFields";

			/// <summary>
			/// Built lazily on first use: backslash is the escape character, plain text is tagged
			/// LiteralsID, and text between '{' and '}' is tagged FillingStringID and parsed
			/// further with SubLexicon.
			/// </summary>
			public static C1.Framework.Text.Lexicons.Lexicon Lexicon
			{
				get
				{
					if (_lexicon == null)
					{
						_lexicon = new C1.Framework.Text.Lexicons.Lexicon('\\', C1.Framework.Text.Lexicons.Lexicon.LiteralsID);
						_lexicon.Add(new C1.Framework.Text.Lexicons.LexiconItem(FillingStringID, new C1.Framework.Text.Lexicons.LexiconCharacterQuotationPattern('\\', '{', '}', SubLexicon)));
					}
					return _lexicon;
				}
			}

			/// <summary>
			/// Inside the braces, text between '[' and ']' is tagged FillingFieldsID; within the
			/// brackets single-quoted text is literal, and any '{' or '}' fails the assertion with
			/// the given message.
			/// </summary>
			public static C1.Framework.Text.Lexicons.Lexicon SubLexicon
			{
				get
				{
					if (_subLexicon == null)
					{
						C1.Framework.Text.Lexicons.Lexicon fillingFieldsSubLexicon = new C1.Framework.Text.Lexicons.Lexicon();
						fillingFieldsSubLexicon.Add(new C1.Framework.Text.Lexicons.LexiconItem(C1.Framework.Text.Lexicons.Lexicon.LiteralsID, new C1.Framework.Text.Lexicons.CharacterQuotationPattern('\\', '\'', '\'', false)));
						fillingFieldsSubLexicon.Add(new C1.Framework.Text.Lexicons.LexiconItem(C1.Framework.Text.Lexicons.Lexicon.AssertionID, new C1.Framework.Text.Lexicons.ExcludeStringsPattern(new string[] { "{", "}" }, "Should not contains '{' or '}' between the '[' and ']'.")));
						_subLexicon = new C1.Framework.Text.Lexicons.Lexicon('\\', C1.Framework.Text.Lexicons.Lexicon.LiteralsID);
						_subLexicon.Add(new C1.Framework.Text.Lexicons.LexiconItem(FillingFieldsID, new C1.Framework.Text.Lexicons.LexiconCharacterQuotationPattern('\\', '[', ']', fillingFieldsSubLexicon)));
					}
					return _subLexicon;
				}
			}
			private static C1.Framework.Text.Lexicons.Lexicon _lexicon = null;
			private static C1.Framework.Text.Lexicons.Lexicon _subLexicon = null;
		}

		public static EmptyEraFiller CreateEmptyEraFiller(string format)
		{
			if (string.IsNullOrEmpty(format))
				return null;
			C1.Framework.Text.Lexicons.Lexicon.MatchCollection matches = EmptyEraFormatLexicons.Lexicon.BuildMatches(format);
			C1.Framework.Text.Lexicons.Lexicon.Match idMatch = null;
			// A format may hold at most one brace section; a second one throws FormatException.
			for (int i = 0; i < matches.Count; i++)
			{
				if (matches[i].ID == EmptyEraFormatLexicons.FillingStringID)
					if (idMatch == null)
						idMatch = matches[i];
					else
						throw new System.FormatException("Have more filling sting in the pattern.");
			}
			if (idMatch != null)
			{
				// Empty braces give CharacterFilling with empty content, which GetFillingText
				// returns unchanged as an empty string.
				if (string.IsNullOrEmpty(idMatch.Text))
					return new EmptyEraFiller(FillingModes.CharacterFilling, string.Empty);
				matches = EmptyEraFormatLexicons.SubLexicon.BuildMatches(idMatch.Text);
				bool hasMathes = false;
				// Only one bracket section is allowed inside the braces; a second throws
				// ArgumentException.
				for (int i = 0; i < matches.Count; i++)
				{
					if (matches[i].ID == EmptyEraFormatLexicons.FillingFieldsID)
					{
						if (hasMathes)
							throw new System.ArgumentException("Invalid format.");
						hasMathes = true;
					}
				}
				if (hasMathes)
				{
					// FormatReplacing is chosen only when the bracket section is the first match
					// inside the braces; if other text precedes it, the first match's text is used
					// for character filling instead.
					if (matches[0].ID == EmptyEraFormatLexicons.FillingFieldsID)
						return new EmptyEraFiller(FillingModes.FormatReplacing, matches[0].Text);
					else
						return new EmptyEraFiller(FillingModes.CharacterFilling, matches[0].Text);
				}
				return new EmptyEraFiller(FillingModes.CharacterFilling, matches[0].Text);
			}

			// With no brace section, the text of the first outer match becomes the replacement
			// text.
			return new EmptyEraFiller(FillingModes.TextReplacing, matches[0].Text);
		}

		internal enum FillingModes
		{
			CharacterFilling,
			TextReplacing,
			FormatReplacing,
		}

		/// <summary>
		/// The default is always overwritten by the constructor, which is the only way instances
		/// are created.
		/// </summary>
		private FillingModes _mode = FillingModes.TextReplacing;
		private string _content;
		private EmptyEraFiller(FillingModes mode, string content)
		{
			this._mode = mode;
			// Null content is stored as empty, so GetFillingText only needs its IsNullOrEmpty
			// check.
			this._content = content == null ? string.Empty : content;
		}

		/// <summary>
		/// The type of context selects the path: a DateFieldCollection fills field segments, a
		/// DateDisplayFieldCollection fills display fields, and any other type or null yields an
		/// empty string.
		/// </summary>
		public string GetFillingText(DateEditor target, object context)
		{
			if (_mode == FillingModes.TextReplacing || string.IsNullOrEmpty(_content))
				return this._content;
			if (this._mode == FillingModes.FormatReplacing)
			{
				// A fresh panel bound to target renders the built fields; layout is suspended
				// first because the panel is used only to read DisplayText.
				DateDisplayFieldPanel panel = new DateDisplayFieldPanel(target);
				panel.SuspendLayout();
				panel.DisplayFields.AddRange(DateDisplayFieldsImpBuilder.BuildFields(this._content));
				return panel.DisplayText;
			}

			// Only the first character of the content is used; the rest is ignored.
			char fillingCharacter = this._content[0];
			DateFieldCollection fields = context as DateFieldCollection;
			if (fields != null)
				return GetFieldsFillingText(fields, fillingCharacter);

			DateDisplayFieldCollection displayFields = context as DateDisplayFieldCollection;
			if (displayFields != null)
			{
				if (displayFields.Count > 0)
					return GetDisplayFieldsFillingText(displayFields, fillingCharacter);
				// An empty display collection falls back to the editor's own fields, which must be
				// a DateFieldCollection for the cast to succeed.
				return this.GetFieldsFillingText((DateFieldCollection)target.Fields, fillingCharacter);
			}
			return string.Empty;
		}

		/// <summary>
		/// Each inputable display field is replaced by as many filling characters as its current
		/// text has; other fields keep their text.
		/// </summary>
		private string GetDisplayFieldsFillingText(DateDisplayFieldCollection displayFields, char fillingCharacter)
		{
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			foreach (DateDisplayField displayField in displayFields)
				if (displayField.IsInputable)
					ret.Append(new string(fillingCharacter, displayField.Text.Length));
				else
					ret.Append(displayField.Text);
			return ret.ToString();
		}

		/// <summary>
		/// Inputable fields get the larger of minimum and current length, so a segment with
		/// MinimumLength 2 and CurrentLength 4 gets four filling characters; every non-inputable
		/// segment is cast to LiteralSegment and its literal text is kept.
		/// </summary>
		private string GetFieldsFillingText(DateFieldCollection fields, char fillingCharacter)
		{
			System.Text.StringBuilder ret = new System.Text.StringBuilder();
			foreach (DateField field in fields)
				if (field.IsInputable)
					ret.Append(new string(fillingCharacter,
						System.Math.Max(field.Segment.MinimumLength, field.Segment.CurrentLength)));
				else
					ret.Append(((GrapeCity.Win.Text.LiteralSegment)field.Segment).LiteralText);
			return ret.ToString();
		}
	}
}
