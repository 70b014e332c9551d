using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a simple field.
	/// <para>In order to handle fields other than the simple field that this library can currently handle,
	/// specify the field by using the complex field such as BEGIN, INSTRTEXT, SEPARATE and END.</para>
	/// </summary>
	public class SimpleField : ContentObject, IBrowsable<SimpleField>
	{
		private bool? locked;
		private bool? dirty;
		private string fieldCode;
		private string customData;

		internal SimpleField(Body body)
			: base(body)
		{
		}

		/// <summary>
		/// Gets the previous <see cref="SimpleField"/> in the client owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public SimpleField Previous => ParentBody.findPreviousContentByDoubleLinkedList<SimpleField>(Start, null, MarkerType.Start);

		/// <summary>
		/// Gets the next <see cref="SimpleField"/> in the client owner <see cref="Body"/>.
		/// </summary>
		[Navigation]
		public SimpleField Next => ParentBody.findNextContentByDoubleLinkedList<SimpleField>(Start, null, MarkerType.Start);

		/// <summary>
		/// Gets or sets a value which indicates whether the field's contents must be recalculated so they are up to date.
		/// <para>
		/// Specifying <c>Dirty = true</c> has the same effect as specifying the \*Dirty switch for this field.
		/// For more information on that switch, see
		/// <see href="https://support.microsoft.com/en-us/office/field-codes-dirty-509b3753-987c-45e6-be09-e5a4e1da706f">Field codes: Dirty</see>.
		/// </para>
		/// </summary>
		public bool IsDirty
		{
			// Null reads as false; IsDirtySet tells whether the flag was given at all.
			get => dirty == true;
			set => dirty = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this field is locked.
		/// <para>
		/// Specifying <c>Locked = true</c> has the same effect as specifying the \*Lock switch for this field.
		/// For more information on that switch, see
		/// <see href="https://support.microsoft.com/en-us/office/field-codes-lock-8b4e8d70-7cba-4de2-bbd0-13af8ea8fc06">Field codes: Lock</see>.
		/// </para>
		/// </summary>
		public bool Locked
		{
			get => locked == true;
			set => locked = value;
		}

		/// <summary>
		/// Gets or sets the field code of this field.
		/// </summary>
		public string Code
		{
			// A null code reads as empty, but the null stays stored and is what clones and
			// comparisons use.
			get => fieldCode ?? string.Empty;
			set => fieldCode = value;
		}

		/// <summary>
		/// A string in which you can put whatever you want.
		/// </summary>
		public string CustomData
		{
			get => customData;
			set => customData = value;
		}

		/// <summary>
		/// Inserts a simple field in this range and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <returns>The created field.</returns>
		public SimpleField AddSimpleField(string code)
		{
			// Each Add helper adds content inside this field's own range, so the new content
			// becomes a child of the field.
			return GetRange().SimpleFields.Add(code);
		}

		/// <summary>
		/// Inserts a simple field in this range and returns the created field.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">the field result.</param>
		/// <returns> The created field.</returns>
		public SimpleField AddSimpleField(string code, string result)
		{
			return GetRange().SimpleFields.Add(code, result);
		}

		/// <summary>
		/// Adds a blank <see cref="Hyperlink"/> at the end of this range.
		/// </summary>
		/// <returns>The added hyperlink.</returns>
		public Hyperlink AddHyperlink()
		{
			return GetRange().Hyperlinks.Add();
		}

		/// <summary>
		/// Adds a <see cref="Hyperlink"/> at the end of this range.
		/// </summary>
		/// <param name="anchor">The bookmark name to which the hyperlink jumps;
		/// <c>null</c> if this hyperlink does not have a bookmark name.</param>
		/// <param name="text">The hyperlink text for display.</param>
		/// <param name="screenTip">The ScreenTip text to display upon pointing to the hyperlink.</param>
		/// <param name="target">The target frame in which to display the hyperlink; empty string if the default is used.</param>
		/// <returns>The added hyperlink.</returns>
		public Hyperlink AddHyperlink(string anchor, string text, string screenTip = null, string target = null)
		{
			return GetRange().Hyperlinks.Add(anchor, text, screenTip, target);
		}

		/// <summary>
		/// Adds a <see cref="Hyperlink"/> at the end of this range.
		/// </summary>
		/// <param name="address">The URL address to which the hyperlink jumps;
		/// <c>null</c> if this hyperlink does not have a URL address.</param>
		/// <param name="anchor">The bookmark name to which the hyperlink jumps;
		/// <c>null</c> if this hyperlink does not have a bookmark name.</param>
		/// <param name="text">The hyperlink text for display.</param>
		/// <param name="screenTip">The ScreenTip text to display upon pointing to the hyperlink.</param>
		/// <param name="target">The target frame in which to display the hyperlink; empty string if the default is used.</param>
		/// <returns>The added hyperlink.</returns>
		public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = null, string target = null)
		{
			return GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);
		}

		/// <summary>
		/// Inserts a blank <see cref="BidirectionalOverride"/> at the end of this range.
		/// </summary>
		/// <returns>The added bidirectional override.</returns>
		public BidirectionalOverride AddBidirectionalOverride()
		{
			return GetRange().BidirectionalOverrides.Add();
		}

		/// <summary>
		/// Inserts a <see cref="BidirectionalOverride"/> at the end of this range.
		/// </summary>
		/// <param name="direction">The direction setting for the text.</param>
		/// <returns>The added bidirectional override.</returns>
		public BidirectionalOverride AddBidirectionalOverride(BiDirection direction)
		{
			return GetRange().BidirectionalOverrides.Add(direction);
		}

		/// <summary>
		/// Inserts a blank <see cref="OMathParagraph"/> at the end of this range.
		/// </summary>
		/// <returns>The added mathematical paragraph.</returns>
		public OMathParagraph AddOMathParagraph()
		{
			return GetRange().OMathParagraphs.Add();
		}

		/// <summary>
		/// Inserts a <see cref="OMathParagraph"/> at the end of this range.
		/// </summary>
		/// <param name="equation">Built-in equations.</param>
		/// <returns>The added mathematical paragraph.</returns>
		public OMathParagraph AddOMathParagraph(OMathBuiltInEquation equation)
		{
			return GetRange().OMathParagraphs.Add(equation);
		}

		/// <summary>
		/// Inserts a blank <see cref="OMath"/> at the end of this range.
		/// </summary>
		/// <returns>The added mathematical.</returns>
		public OMath AddOMath()
		{
			return GetRange().OMaths.Add();
		}

		/// <summary>
		/// Inserts a <see cref="OMath"/> at the end of this range.
		/// </summary>
		/// <param name="equation">Built-in equations.</param>
		/// <returns>The added mathematical.</returns>
		public OMath AddOMath(OMathBuiltInEquation equation)
		{
			return GetRange().OMaths.Add(equation);
		}

		/// <summary>
		/// Inserts an empty paragraph gluing run at the end of this range.
		/// </summary>
		/// <returns>The added run.</returns>
		public Run AddRun()
		{
			return GetRange().Runs.Add();
		}

		/// <summary>
		/// Inserts a <see cref="Run"/> at the end of this range.
		/// </summary>
		/// <param name="text">The text which is to be inserted to the paragraph.</param>
		/// <returns>The added run.</returns>
		public Run AddRun(string text)
		{
			return GetRange().Runs.Add(text);
		}

		/// <summary>
		/// Inserts an empty <see cref="Run"/> at the end of this range.
		/// </summary>
		/// <param name="style">The style of the run.</param>
		/// <returns>The added run.</returns>
		public Run AddRun(Style style)
		{
			return GetRange().Runs.Add(style);
		}

		/// <summary>
		/// Inserts a <see cref="Run"/> with the specified text and style at the end of this range.
		/// </summary>
		/// <param name="text">The text of the run.</param>
		/// <param name="style">The style of the run.</param>
		/// <returns>The added run.</returns>
		public Run AddRun(string text, Style style)
		{
			return GetRange().Runs.Add(text, style);
		}

		/// <summary>
		/// Adds a footnote after the last footnote in the document body and returns the created footnote.
		/// </summary>
		/// <param name="text">The text of the footnote.</param>
		/// <returns>The created footnote.</returns>
		public Footnote AddFootnote(string text = null)
		{
			return GetRange().Footnotes.Add(text);
		}

		/// <summary>
		/// Adds a new footnote with the specified reference (shown in the footnote and the reference in the body text)
		/// after the last footnote and returns the created footnote.
		/// </summary>
		/// <param name="text">The text of the footnote.</param>
		/// <param name="reference">The reference of the footnote, which will be shown in the footnote and the reference in the body text.</param>
		/// <returns>The created footnote.</returns>
		public Footnote AddFootnote(string text, string reference)
		{
			return GetRange().Footnotes.Add(text, reference);
		}

		/// <summary>
		/// Adds a new footnote with a custom reference mark consisting of a single character in the specified font
		/// after the last footnote and returns the created footnote.
		/// </summary>
		/// <param name="text">The text of the footnote.</param>
		/// <param name="referenceCharacter">The character of the reference mark.</param>
		/// <param name="referenceFontName">The font name of the reference mark.</param>
		/// <returns>The created footnote.</returns>
		public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName)
		{
			return GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);
		}

		/// <summary>
		/// Adds a endnote after the last endnote in the document body and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <returns>The created endnote.</returns>
		public Endnote AddEndnote(string text = null)
		{
			return GetRange().Endnotes.Add(text);
		}

		/// <summary>
		/// Adds a new endnote with the specified reference (shown in the endnote and the reference in the body text)
		/// after the last endnote and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="reference">The reference of the endnote, which will be shown in the endnote and the reference in the body text.</param>
		/// <returns>The created endnote.</returns>
		public Endnote AddEndnote(string text, string reference)
		{
			return GetRange().Endnotes.Add(text, reference);
		}

		/// <summary>
		/// Adds a new endnote with a custom reference mark consisting of a single character in the specified font
		/// after the last endnote and returns the created endnote.
		/// </summary>
		/// <param name="text">The text of the endnote.</param>
		/// <param name="referenceCharacter">The character of the reference mark.</param>
		/// <param name="referenceFontName">The font name of the reference mark.</param>
		/// <returns>The created endnote.</returns>
		public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName)
		{
			return GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);
		}

		/// <summary>
		/// Inserts a <see cref="ComplexField"/> at the end of this range.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <returns>The added complex field.</returns>
		public ComplexField AddComplexField(string code)
		{
			return GetRange().ComplexFields.Add(code, null);
		}

		/// <summary>
		/// Inserts a <see cref="ComplexField"/> at the end of this range.
		/// </summary>
		/// <param name="code">The field code.</param>
		/// <param name="result">The field result. Do not insert a field separator if the value is null.</param>
		/// <returns>The added complex field.</returns>
		public ComplexField AddComplexField(string code, string result)
		{
			return GetRange().ComplexFields.Add(code, result);
		}

		/// <summary>
		/// Inserts a <see cref="ContentControl"/> at the end of this range.
		/// </summary>
		/// <param name="type">Type of the new content control.</param>
		/// <param name="fillContent">
		/// If true, this method insert the text, <see cref="SmartTag"/>, <see cref="DataBinding"/>, AlternateContent and <see cref="MarkupProperties.Placeholder"/> in the new content control.
		/// </param>
		/// <returns>The added content control.</returns>
		public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
		{
			return GetRange().ContentControls.Add(type, fillContent);
		}

		internal override ContentKind ContentKind => ContentKind.SimpleField;
		internal override Type[] AllowedParentTypes => canParents;
		internal override ContentControlLevel[] AllowedControlLevels => controlLevels;
		internal override bool IsSplittable => false;
		/// <summary>
		/// The field cannot be split, so splitting returns the field itself.
		/// </summary>
		internal override ContentObject Split2() => this;
		internal override ContentCategory ParentRelation => ContentCategory.Container;

		/// <summary>
		/// Copies the raw nullable flags and code so an unset flag stays unset in the clone.
		/// </summary>
		internal override ContentObject Clone(Body body) => new SimpleField(body)
		{
			locked = locked,
			dirty = dirty,
			fieldCode = fieldCode,
			CustomData = CustomData
		};

		/// <summary>
		/// Compares the raw nullable flags, so an unset flag and an explicit false do not match.
		/// </summary>
		internal override bool MatchesStructure(ContentObject content)
		{
			var sf = (SimpleField)content;
			if (dirty != sf.dirty)
			{
				return false;
			}
			if (locked != sf.locked)
			{
				return false;
			}
			if (CustomData != sf.CustomData)
			{
				return false;
			}
			return fieldCode == sf.fieldCode;
		}

		/// <summary>
		/// Simple fields may nest inside other simple fields, hyperlinks, content controls,
		/// overrides and math.
		/// </summary>
		private static readonly Type[] canParents = new Type[]
		{
			typeof(Paragraph),
			typeof(SimpleField),
			typeof(Hyperlink),
			typeof(ControlContent),
			typeof(BidirectionalOverride),
			typeof(OMath),
			typeof(OMathElement)
		};
		/// <summary>
		/// Only inline content-control placement is allowed.
		/// </summary>
		private static readonly ContentControlLevel[] controlLevels = new ContentControlLevel[]
		{
			ContentControlLevel.Inline
		};

		internal bool IsDirtySet { get => dirty != null; }
		internal bool IsLockedSet { get => locked != null; }
	}
}
