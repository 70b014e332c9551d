using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// An equation zone placed inline within a paragraph or another inline container, adding text,
	/// notes, fields, links and formula structures at its own end through its range.
	/// </summary>
	public class OMath : ContentObject, IBrowsable<OMath>
	{
		#region static

		/// <summary>
		/// Container types this element may be nested in; the base class reads this through
		/// AllowedParentTypes.
		/// </summary>
		private static readonly Type[] _allowed = new Type[]
        {
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(OMathParagraph)
        };

		/// <summary>
		/// Only inline-level content controls may wrap an equation zone.
		/// </summary>
		private static readonly ContentControlLevel[] _cclevels = new ContentControlLevel[]
        {
            ContentControlLevel.Inline
        };

		#endregion static

		/// <summary>
		/// Initializes a new instance of the <see cref="OMath"/> class.
		/// </summary>
		/// <param name="parentBody">The body containing the content.</param>
		internal OMath(Body parentBody) : base(parentBody)
		{
		}

		/// <summary>
		/// Searches the body from this element's start marker, so the result depends on document
		/// order rather than on the parent.
		/// </summary>
		public OMath Previous => ParentBody.findPreviousContentByDoubleLinkedList<OMath>(Start, null, MarkerType.Start);

		public OMath Next => ParentBody.findNextContentByDoubleLinkedList<OMath>(Start, null, MarkerType.Start);

		/// <summary>
		/// Null when the parent is not an equation paragraph, for example when the zone sits
		/// directly in an ordinary paragraph.
		/// </summary>
		public OMathParagraph ParentOMathParagraph => ParentContent as OMathParagraph;

		/// <summary>
		/// Display when the zone is inside an equation paragraph or is the only real content of its
		/// parent; Inline as soon as the parent holds anything besides markers and other equation
		/// zones.
		/// </summary>
		public OMathMode Mode
		{
			get
			{
				// Inside an equation paragraph the zone is always shown as a display equation.
				if (ParentContent.ContentKind == ContentKind.OMathParagraph)
					return OMathMode.Display;

				// A paragraph holding only equation zones and content markers still counts as
				// display; any text run or other object beside them makes the zone inline.
				foreach(var c in ParentContent.Children)
				{
					// Markers are ignored because they carry no visible content; other equation
					// zones are ignored so that several zones alone in one paragraph stay in
					// display mode.
					if (!(c is ContentMark) && !(c is OMath))
						return OMathMode.Inline;
				}

				// Also reached when the parent has no children at all.
				return OMathMode.Display;
			}
		}

		/// <summary>
		/// Adds a new field to the end of this oMath element.
		/// </summary>
		/// <param name="code">The field definition.</param>
		/// <returns>The added field.</returns>
		public SimpleField AddSimpleField(string code)
		{
			// Every Add method works through a fresh range over this zone, so new content always
			// goes to the end of the zone.
			return GetRange().SimpleFields.Add(code);
		}


		/// <summary>
		/// Adds a new field described by the parameters to the end of this oMath element.
		/// </summary>
		/// <param name="code">The field definition.</param>
		/// <param name="result">The field result.</param>
		/// <returns></returns>
		public SimpleField AddSimpleField(string code, string result)
		{
			return GetRange().SimpleFields.Add(code, result);
		}


		#region IBrowsable

		/// <summary>
		/// Creates a new hyperlink at the end of the element without anchors and text.
		/// </summary>
		/// <returns>Hyperlink.</returns>
		public Hyperlink AddHyperlink()
		{
			return GetRange().Hyperlinks.Add();
		}


		/// <summary>
		/// Creates a new hyperlink at the end of the orMath with the specified anchor, text, or the URI to document, a tipscreen, and defines a target frame where the given <see cref="Address"/> is called.
		/// </summary>
		/// <param name="anchor">Link destination - the specified anchor within a document.</param>
		/// <param name="text">The given text.</param>
		/// <param name="screenTip">The tipscreen (hint) that will be displayed when the cursor is over the indicated hyperlink. If null, the tipscreen will be not created.</param>
		/// <param name="target">The target frame where the given address will be called. <see cref="Hyperlink.Target"/>.</param>
		/// <returns>Hyperlink.</returns>
		public Hyperlink AddHyperlink(string anchor, string text, string screenTip = default, string target = default)
		{
			return GetRange().Hyperlinks.Add(anchor, text, screenTip, target);
		}


		/// <summary>
		/// Creates a new hyperlink at the end of the orMath with the specified Address, anchor, text, or the URI to document, a tipscreen, and defines a target frame where the given <see cref="Address"/> is called.
		/// </summary>
		/// <param name="address">The given URI.</param>
		/// <param name="anchor">Link destination - the specified anchor within a document.</param>
		/// <param name="text">The given text.</param>
		/// <param name="screenTip">The tipscreen (hint) that will be displayed when the cursor is over the indicated hyperlink. If null, the tipscreen will be not created.</param>
		/// <param name="target">The target frame where the given address will be called. <see cref="Hyperlink.Target"/>.</param>
		/// <returns>Hyperlink.</returns>
		public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = default, string target = default)
		{
			return GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);
		}

		#endregion IBrowsable


		#region IEditable

		/// <summary>
		/// Adds an empty run to the end of this oMath.
		/// </summary>
		public Run AddRun()
		{
			return GetRange().Runs.Add();
		}

		/// <summary>
		/// Adds the specified paragraph text to the end of this range.
		/// </summary>
		/// <param name="text">The text.</param>
		public Run AddRun(string text)
		{
			return GetRange().Runs.Add(text);
		}

		/// <summary>
		/// Adds the specified paragraph text indicated by the style to the end of this range.
		/// </summary>
		/// <param name="style">The style.</param>
		public Run AddRun(Style style)
		{
			return GetRange().Runs.Add(style);
		}

		/// <summary>
		/// Adds the specified paragraph text indicated by the style to the end of this range.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="style">The style.</param>
		public Run AddRun(string text, Style style)
		{
			return GetRange().Runs.Add(text, style);
		}

		#endregion IEditable


		#region Notes

		/// <summary>
		/// Adds the specified footnote text indicated by the style to the end of this orMath.
		/// </summary>
		/// <param name="text">The text.</param>
		public Footnote AddFootnote(string text = default)
		{
			return GetRange().Footnotes.Add(text);
		}


		/// <summary>
		/// Adds the specified footnote indicated by the style and reference to the end of this orMath.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="reference">The reference to the footnote. If null or empty, replaced by the numbers sequentially.</param>
		public Footnote AddFootnote(string text, string reference)
		{
			return GetRange().Footnotes.Add(text, reference);
		}


		/// <summary>
		/// Adds the specified footnote with the given text, reference, and font name to the footnote collection.
		/// </summary>
		/// <param name="text">The text for the footnote.</param>
		/// <param name="referenceCharacter">The bookmark for the footnote.</param>
		/// <param name="referenceFontName">The font name for the footnote.</param>
		/// <returns>A new instance of the <see cref="Footnote"/> class representing the added footnote.</returns>
		public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName)
		{
			return GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);
		}


		/// <summary>
		/// Adds the specified endnote text indicated by the style to the end of this orMath.
		/// </summary>
		/// <param name="text">The text.</param>
		public Endnote AddEndnote(string text = default)
		{
			return GetRange().Endnotes.Add(text);
		}


		/// <summary>
		/// Adds the specified endnote indicated by the style and reference to the end of this orMath.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="reference">The reference to the endnote. If null or empty, replaced by the numbers sequentially.</param>
		public Endnote AddEndnote(string text, string reference)
		{
			return GetRange().Endnotes.Add(text, reference);
		}


		/// <summary>
		/// Adds the specified endnote with the given text, reference, and font name to the endnote collection.
		/// </summary>
		/// <param name="text">The text for the endnote.</param>
		/// <param name="referenceCharacter">The bookmark for the endnote.</param>
		/// <param name="referenceFontName">The font name for the endnote.</param>
		/// <returns>A new instance of the <see cref="Endnote"/> class representing the added endnote.</returns>
		public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName)
		{
			return GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);
		}

		#endregion


		#region Structs

		/// <summary>
		/// Adds a new complex field to the end of this range.
		/// </summary>
		/// <param name="code">The field definition.</param>
		/// <returns>The added field.</returns>
		public ComplexField AddComplexField(string code)
		{
			// A null result means the field is added with only its code.
			return GetRange().ComplexFields.Add(code, null);
		}


		/// <summary>
		/// Adds a new complex field described by the parameters to the end of this range.
		/// </summary>
		/// <param name="code">The field definition.</param>
		/// <param name="result">The field result.</param>
		/// <returns>The added field.</returns>
		public ComplexField AddComplexField(string code, string result)
		{
			return GetRange().ComplexFields.Add(code, result);
		}


		/// <summary>
		/// Adds a content control from range type with or without placeholder text.
		/// </summary>
		/// <param name="type">The content control type.</param>
		/// <param name="fillContent">Whether to fill with placeholder content or not.</param>
		public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
		{
			return GetRange().ContentControls.Add(type, fillContent);
		}

		#endregion Structs

		/// <summary>
		/// The parameterless structure methods add the structure with its empty argument slots; the
		/// overloads taking text fill those slots as well.
		/// </summary>
		public OMathAccent AddAccent()
		{
			return GetRange().OMathStructs.AddAccent();
		}

		public OMathBar AddBar()
		{
			return GetRange().OMathStructs.AddBar();
		}

		public OMathBorderBox AddBorderBox()
		{
			return GetRange().OMathStructs.AddBorderBox();
		}

		public OMathBox AddBox()
		{
			return GetRange().OMathStructs.AddBox();
		}

		public OMathDelimiter AddDelimiter()
		{
			return GetRange().OMathStructs.AddDelimiter();
		}

		public OMathEquationArray AddEquationArray()
		{
			return GetRange().OMathStructs.AddEquationArray();
		}

		public OMathFraction AddFraction()
		{
			return GetRange().OMathStructs.AddFraction();
		}

		public OMathFunction AddFunction()
		{
			return GetRange().OMathStructs.AddFunction();
		}

		public OMathGroupCharacter AddGroupCharacter()
		{
			return GetRange().OMathStructs.AddGroupCharacter();
		}

		public OMathLimitLower AddLimitLower()
		{
			return GetRange().OMathStructs.AddLimitLower();
		}

		public OMathLimitUpper AddLimitUpper()
		{
			return GetRange().OMathStructs.AddLimitUpper();
		}

		public OMathMatrix AddMatrix()
		{
			return GetRange().OMathStructs.AddMatrix();
		}

		public OMathNary AddNary()
		{
			return GetRange().OMathStructs.AddNary();
		}

		public OMathPhantom AddPhantom()
		{
			return GetRange().OMathStructs.AddPhantom();
		}

		public OMathPreSubSuperscript AddPreSubSuperscript()
		{
			return GetRange().OMathStructs.AddPreSubSuperscript();
		}

		public OMathRadical AddRadical()
		{
			return GetRange().OMathStructs.AddRadical();
		}

		public OMathSubscript AddSubscript()
		{
			return GetRange().OMathStructs.AddSubscript();
		}

		public OMathSubSuperscript AddSubSuperscript()
		{
			return GetRange().OMathStructs.AddSubSuperscript();
		}

		public OMathSuperscript AddSuperscript()
		{
			return GetRange().OMathStructs.AddSuperscript();
		}

		/// <summary>
		/// A null character leaves the structure's default character in place.
		/// </summary>
		public OMathAccent AddAccent(string baseText, string character = null)
		{
			return GetRange().OMathStructs.AddAccent(baseText, character);
		}

		public OMathBar AddBar(string baseText)
		{
			return GetRange().OMathStructs.AddBar(baseText);
		}

		public OMathBorderBox AddBorderBox(string baseText)
		{
			return GetRange().OMathStructs.AddBorderBox(baseText);
		}

		public OMathBox AddBox(string baseText)
		{
			return GetRange().OMathStructs.AddBox(baseText);
		}

		/// <summary>
		/// Each string in itemsText becomes one item between the delimiters; null characters keep
		/// the delimiter defaults.
		/// </summary>
		public OMathDelimiter AddDelimiter(string[] itemsText, string beginCharacter = null, string endCharacter = null, string separatorCharacter = null)
		{
			return GetRange().OMathStructs.AddDelimiter(itemsText, beginCharacter, endCharacter, separatorCharacter);
		}

		public OMathEquationArray AddEquationArray(string[] itemsText)
		{
			return GetRange().OMathStructs.AddEquationArray(itemsText);
		}

		public OMathFraction AddFraction(string numeratorText, string denominatorText, OMathFractionType? fractionType = null)
		{
			return GetRange().OMathStructs.AddFraction(numeratorText, denominatorText, fractionType);
		}

		public OMathFunction AddFunction(string nameText, string argumentText)
		{
			return GetRange().OMathStructs.AddFunction(nameText, argumentText);
		}

		public OMathGroupCharacter AddGroupCharacter(string baseText, string character = null)
		{
			return GetRange().OMathStructs.AddGroupCharacter(baseText, character);
		}

		public OMathLimitLower AddLimitLower(string baseText, string limitText)
		{
			return GetRange().OMathStructs.AddLimitLower(baseText, limitText);
		}

		public OMathLimitUpper AddLimitUpper(string baseText, string limitText)
		{
			return GetRange().OMathStructs.AddLimitUpper(baseText, limitText);
		}

		/// <summary>
		/// Creates an empty matrix of the given size; the overloads below take both the size and
		/// the contents from the array's dimensions.
		/// </summary>
		public OMathMatrix AddMatrix(int rows, int columns)
		{
			return GetRange().OMathStructs.AddMatrix(rows, columns);
		}

		public OMathMatrix AddMatrix(string[,] cellsText)
		{
			return GetRange().OMathStructs.AddMatrix(cellsText);
		}

		/// <summary>
		/// Null cells stay empty.
		/// </summary>
		public OMathMatrix AddMatrix(int?[,] cellsValue)
		{
			return GetRange().OMathStructs.AddMatrix(cellsValue);
		}

		public OMathNary AddNary(string baseText, string subscriptText, string superscriptText, string character = null)
		{
			return GetRange().OMathStructs.AddNary(baseText, subscriptText, superscriptText, character);
		}

		public OMathPhantom AddPhantom(string argumentText, bool smash)
		{
			return GetRange().OMathStructs.AddPhantom(argumentText, smash);
		}

		public OMathPreSubSuperscript AddPreSubSuperscript(string baseText, string subscriptText, string superscriptText)
		{
			return GetRange().OMathStructs.AddPreSubSuperscript(baseText, subscriptText, superscriptText);
		}

		public OMathRadical AddRadical(string radicandText, string degreeText)
		{
			return GetRange().OMathStructs.AddRadical(radicandText, degreeText);
		}

		public OMathSubscript AddSubscript(string baseText, string subscriptText)
		{
			return GetRange().OMathStructs.AddSubscript(baseText, subscriptText);
		}

		public OMathSubSuperscript AddSubSuperscript(string baseText, string subscriptText, string superscriptText)
		{
			return GetRange().OMathStructs.AddSubSuperscript(baseText, subscriptText, superscriptText);
		}

		public OMathSuperscript AddSuperscript(string baseText, string superscriptText)
		{
			return GetRange().OMathStructs.AddSuperscript(baseText, superscriptText);
		}

		/// <summary>
		/// General entry point when the structure kind is only known at run time.
		/// </summary>
		public OMathStruct AddOMathStruct(OMathStructType type)
		{
			return GetRange().OMathStructs.Add(type);
		}


		#region Internal


		internal override ContentKind ContentKind => ContentKind.OMath;

		internal override Type[] AllowedParentTypes => _allowed;

		internal override ContentControlLevel[] AllowedControlLevels => _cclevels;

		/// <summary>
		/// An equation zone is never divided, so Split2 returns the element itself.
		/// </summary>
		internal override bool IsSplittable => false;

		internal override ContentObject Split2()
		{
			return this;
		}

		internal override ContentCategory ParentRelation => ContentCategory.Container;

		/// <summary>
		/// Copies only the element shell; the content is not copied here.
		/// </summary>
		internal override ContentObject Clone(Body parent)
		{
			return new OMath(parent);
		}


		#endregion Internal
	}

	/// <summary>
	/// Equation zones within a range; new zones are created in the range's owner body.
	/// </summary>
	public class OMathCollection : ContentObjectCollection<OMath>
    {
		internal OMathCollection(RangeBase range)
			: base(range)
		{
		}


		internal OMathCollection(RangeBase range, Func<ContentSource<OMath>> getMarks) : base(range, getMarks)
		{
		}


		#region Public


		/// <summary>
		/// Adds a new OMath at the end of this container.
		/// </summary>
		/// <returns>The OMath instance.</returns>
		public OMath Add()
		{
			return Insert(InsertLocation.End);
		}


		/// <summary>
		/// Adds an equation zone at the end and fills it with the chosen built-in equation.
		/// </summary>
		public OMath Add(OMathBuiltInEquation equation)
		{
			return Insert(equation, InsertLocation.End);
		}


		/// <summary>
		/// Inserts a new OMath element at the specified location.
		/// </summary>
		/// <param name="location">The location, which is relative to this container.</param>
		/// <returns>The OMath instance.</returns>
		public OMath Insert(InsertLocation location)
		{
			var m = new OMath(Range.OwnerBody);
			return Insert4(m, location);
		}


		public OMath Insert(OMathBuiltInEquation equation, InsertLocation location)
		{
			// The zone must already be in the document before the builder writes into it, since
			// writing goes through the zone's own Add methods.
			var m = Insert(location);
			var builder = new BuiltInEquationBuilder();
			builder.AppendBuiltInEquation(equation, m);
			return m;
		}


		#endregion Public


		#region Internal

		/// <summary>
		/// Reports failure through e instead of throwing, for callers that only need to test
		/// whether an equation zone may be placed at the location.
		/// </summary>
		internal bool TryInsert(InsertLocation location, out Exception e)
		{
			return TryInsert(new OMath(Range.OwnerBody), location, out e);
		}

		#endregion Internal
	}
}
