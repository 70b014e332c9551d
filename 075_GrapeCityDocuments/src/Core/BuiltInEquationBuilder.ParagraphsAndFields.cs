/*
 * Converts paragraph-level content in both directions between Open XML WordprocessingML elements
 * and the GrapeCity Word object model. Each Convert method reads an Open XML element, builds the
 * matching Word object, inserts it under a parent at an optional location and passes child
 * elements to ConvertElement. Each Append method does the reverse: it appends a new Open XML
 * element to a parent and passes the model's children to ConvertContent. A complex field spans
 * several sibling elements, so ConvertFieldChar and ConvertFieldCode share complexFieldStack: a
 * begin char pushes a field, a separator or field code peeks at it, and an end char pops it, so a
 * begin must come first. Paragraph conversion also reads and updates builder state shared with
 * other members: the comment maps, currentSection and CurrentParagraph.
 */
using System;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using Body = GrapeCity.Documents.Word.Body;
using Paragraph = GrapeCity.Documents.Word.Paragraph;
using WParagraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace GrapeCity.Documents.Core
{
	// The spreadsheet engine's ParagraphProperties stands in the global namespace, which outranks this file's usings.
	using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;

	internal partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Maps one character to a run child and returns the appended element. '\r' and '\n' each
		/// become their own CarriageReturn, so "\r\n" produces two of them. Tab, U+2011, U+00AD and
		/// U+000B get dedicated elements. Any other character becomes a one-character Text, either
		/// a math Text or a WordprocessingML Text depending on isMath.
		/// </summary>
		private OpenXmlElement AppendCharacter(OpenXmlElement parent, char character, bool isMath)
		{
			OpenXmlElement element = character switch
			{
				'\r' or
				'\n' => new CarriageReturn(),
				'\t' => new TabChar(),
				'\u2011' => new NoBreakHyphen(),
				'\u00AD' => new SoftHyphen(),
				'\u000B' => new DocumentFormat.OpenXml.Wordprocessing.Break(),
				_ => isMath ? new DocumentFormat.OpenXml.Math.Text(character.ToString(CultureInfo.InvariantCulture)) : new DocumentFormat.OpenXml.Wordprocessing.Text(character.ToString(CultureInfo.InvariantCulture)),
			};
			return parent.AppendChild(element);
		}

		private GrapeCity.Documents.Word.Text ConvertTabChar(TabChar element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// A tab char is kept in the model as plain text holding a single '\t'.
			var text = new GrapeCity.Documents.Word.Text(body, '\t'.ToString(CultureInfo.InvariantCulture));
			text.Insert(parent, location);
			return text;
		}

		private Word.Tab ConvertPositionalTab(PositionalTab element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var tab = new Word.Tab(body);
			// Each attribute is copied only when it is present in the XML, so an absent attribute
			// leaves the Tab's own value untouched.
			if (element.Alignment != null) tab.Alignment = (GrapeCity.Documents.Word.TabAlignment)(element.Alignment.Value);
			if (element.Leader != null) tab.Leader = (GrapeCity.Documents.Word.TabLeader)(element.Leader.Value);
			if (element.RelativeTo != null) tab.RelativeTo = (GrapeCity.Documents.Word.TabRelativeTo)(element.RelativeTo.Value);
			tab.Insert(parent, location);
			return tab;
		}

		private PositionalTab AppendPositionalTab(OpenXmlElement parent, Word.Tab tab)
		{
			// Unlike ConvertPositionalTab, this writes all three attributes every time, even when
			// they hold the model's unchanged values.
			var element = parent.AppendChild(new PositionalTab());
			element.Alignment = (DocumentFormat.OpenXml.Wordprocessing.AbsolutePositionTabAlignmentValues)(tab.Alignment);
			element.Leader = (DocumentFormat.OpenXml.Wordprocessing.AbsolutePositionTabLeaderCharValues)(tab.Leader);
			element.RelativeTo = (DocumentFormat.OpenXml.Wordprocessing.AbsolutePositionTabPositioningBaseValues)(tab.RelativeTo);
			return element;
		}

		private Word.Break ConvertBreak(DocumentFormat.OpenXml.Wordprocessing.Break element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var brk = new Word.Break(body);
			// As with tabs, the type and clear attributes are copied only when present.
			if (element.Type != null) brk.Type = (GrapeCity.Documents.Word.BreakType)(element.Type.Value);
			if (element.Clear != null) brk.Clear = (GrapeCity.Documents.Word.BreakClear)(element.Clear.Value);
			brk.Insert(parent, location);
			return brk;
		}

		private DocumentFormat.OpenXml.Wordprocessing.Break AppendBreak(OpenXmlElement parent, Word.Break brk)
		{
			var element = parent.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Break());
			// A TextWrapping type and a None clear are left out of the XML, so a plain line break
			// is written as a bare break element with no attributes.
			if (brk.Type != BreakType.TextWrapping)
				element.Type = (DocumentFormat.OpenXml.Wordprocessing.BreakValues)(brk.Type);
			if (brk.Clear != BreakClear.None)
				element.Clear = (DocumentFormat.OpenXml.Wordprocessing.BreakTextRestartLocationValues)(brk.Clear);
			return element;
		}

		private GrapeCity.Documents.Word.Text ConvertCarriageReturn(CarriageReturn element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// A carriage return becomes Environment.NewLine, which is "\r\n" on Windows and "\n"
			// on other platforms.
			var text = new GrapeCity.Documents.Word.Text(body, Environment.NewLine);
			text.Insert(parent, location);
			return text;
		}

		private GrapeCity.Documents.Word.Text ConvertNoBreakHyphen(NoBreakHyphen element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// Stored as the literal non-breaking hyphen U+2011, the same character that
			// AppendCharacter maps back to NoBreakHyphen.
			var text = new GrapeCity.Documents.Word.Text(body, '‑'.ToString(CultureInfo.InvariantCulture));
			text.Insert(parent, location);
			return text;
		}

		private GrapeCity.Documents.Word.Text ConvertSoftHyphen(SoftHyphen element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var text = new GrapeCity.Documents.Word.Text(body, '\u00AD'.ToString(CultureInfo.InvariantCulture));
			text.Insert(parent, location);
			return text;
		}

		private Word.Symbol ConvertSymbolChar(SymbolChar element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var symbol = new Word.Symbol(body);
			if (element.Font != null) symbol.FontName = element.Font;
			// The Char attribute holds hex digits. For example, "F0B7" parses to 0xF0B7, and that
			// number is narrowed to the char U+F0B7.
			if (element.Char != null) symbol.Character = (char)int.Parse(element.Char.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			symbol.Insert(parent, location);
			return symbol;
		}

		private SymbolChar AppendSymbolChar(OpenXmlElement parent, Word.Symbol symbol)
		{
			var element = parent.AppendChild(new SymbolChar());
			// The reverse of ConvertSymbolChar: the code is written as uppercase hex padded to at
			// least four digits, so 'A' becomes "0041" and U+F0B7 becomes "F0B7".
			element.Char = Convert.ToInt32(symbol.Character).ToString("X4", CultureInfo.InvariantCulture);
			element.Font = symbol.FontName;
			return element;
		}

		private Paragraph ConvertParagraph(WParagraph element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var paragraph = new Paragraph(body);
			// Each rsid attribute is parsed as hex, so "00A1B2C3" gives 0xA1B2C3. When an
			// attribute is absent or fails to parse, that revision id is left unset. The out
			// variable revision is reused by each of the following checks.
			if (element.RsidParagraphAddition != null && int.TryParse(element.RsidParagraphAddition.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var revision))
				paragraph.RevisionId.AdditionId = revision;
			if (element.RsidParagraphDeletion != null && int.TryParse(element.RsidParagraphDeletion.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out revision))
				paragraph.RevisionId.DeletionId = revision;
			if (element.RsidParagraphProperties != null && int.TryParse(element.RsidParagraphProperties.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out revision))
				paragraph.RevisionId.PropertiesId = revision;
			if (element.RsidRunAdditionDefault != null && int.TryParse(element.RsidRunAdditionDefault.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out revision))
				paragraph.RevisionId.DefaultRunId = revision;
			if (element.RsidParagraphMarkRevision != null && int.TryParse(element.RsidParagraphMarkRevision.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out revision))
				paragraph.RevisionId.MarkerPropertiesId = revision;
			// The paragraph id and text id are also hex; they are stored as CommentNumber and
			// TrackingNumber respectively.
			if (element.ParagraphId != null && uint.TryParse(element.ParagraphId.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var id))
				paragraph.CommentNumber = id;
			if (element.TextId != null && uint.TryParse(element.TextId.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id))
				paragraph.TrackingNumber = id;
			if (element.NoSpellError != null)
				paragraph.Tracked = element.NoSpellError.Value;
			// While a comment is being read, the paragraph is registered under its id in
			// commentsById. A paragraph whose id is 0 is not registered.
			if (CurrentComment != null && paragraph.CommentNumber != 0)
				commentsById[paragraph.CommentNumber] = CurrentComment;
			// When there is no parent, the paragraph is appended to the end of currentSection.
			if (parent != null) paragraph.Insert(parent, location);
			else paragraph.Insert(currentSection, InsertLocation.End);
			// Children are converted only after the paragraph has been inserted, so every child is
			// inserted into a paragraph that is already in the tree.
			foreach (var child in element.Elements())
				ConvertParagraphElement(child, paragraph, body);
			return paragraph;
		}

		private WParagraph AppendParagraph(OpenXmlElement parent, Paragraph paragraph)
		{
			// Counts one element for each paragraph that is written.
			ParsedElementCount++;
			var element = parent.AppendChild(new WParagraph());
			if (paragraph.HasRevisionId)
			{
				var revisionId = paragraph.RevisionId;
				// A zero id counts as unset and is skipped. Every other id is written as eight
				// uppercase hex digits; for example, 0xA1B2C3 becomes "00A1B2C3".
				if (revisionId.AdditionId != 0)
					element.RsidParagraphAddition = revisionId.AdditionId.ToString("X8", CultureInfo.InvariantCulture);
				if (revisionId.DeletionId != 0)
					element.RsidParagraphDeletion = revisionId.DeletionId.ToString("X8", CultureInfo.InvariantCulture);
				if (revisionId.PropertiesId != 0)
					element.RsidParagraphProperties = revisionId.PropertiesId.ToString("X8", CultureInfo.InvariantCulture);
				if (revisionId.DefaultRunId != 0)
					element.RsidRunAdditionDefault = revisionId.DefaultRunId.ToString("X8", CultureInfo.InvariantCulture);
				if (revisionId.MarkerPropertiesId != 0)
					element.RsidParagraphMarkRevision = revisionId.MarkerPropertiesId.ToString("X8", CultureInfo.InvariantCulture);
			}
			if (paragraph.Tracked)
				element.NoSpellError = paragraph.Tracked;
			// When writing inside a comment, a paragraph with no id is first given a new one from
			// the document's comment store. This lets commentIds map the comment to a nonzero
			// paragraph id.
			if (CurrentComment != null)
			{
				if (paragraph.CommentNumber == 0)
				{
					paragraph.CommentNumber = paragraph.Document.CommentStore.GenerateSI1ID();
				}
				commentIds[CurrentComment] = paragraph.CommentNumber;
			}
			// The text id is written only when the paragraph id is also written.
			if (paragraph.CommentNumber != 0)
			{
				element.ParagraphId = paragraph.CommentNumber.ToString("X8", CultureInfo.InvariantCulture);
				if (paragraph.TrackingNumber != 0)
				{
					element.TextId = paragraph.TrackingNumber.ToString("X8", CultureInfo.InvariantCulture);
				}
			}
			element.ParagraphProperties = CreateParagraphProperties(paragraph);
			// When a paragraph closes a section, it carries that section's properties, and
			// currentSection is then set to paragraph.End.StartSection.
			if (paragraph.End.EndSection != null)
			{
				AttachSectionProperties(element, paragraph.End.EndSection);
				currentSection = paragraph.End.StartSection;
			}
			foreach (var child in paragraph.Children)
			{
				ConvertContent(element, child);
			}
			// CurrentParagraph is recorded only while ElementCounter is zero.
			if (ElementCounter == 0)
				CurrentParagraph = element;
			return element;
		}

		private void ConvertParagraphElement(OpenXmlElement element, Paragraph paragraph, Body body)
		{
			// Paragraph properties go to ImportParagraphProperties instead of becoming content.
			// Every other child goes to the general ConvertElement dispatch.
			if (element.LocalName == "pPr")
			{
				ImportParagraphProperties(element as DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties, paragraph);
				return;
			}
			ConvertElement(element, paragraph, body);
		}

		private Word.SimpleField ConvertSimpleField(DocumentFormat.OpenXml.Wordprocessing.SimpleField element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			var field = new Word.SimpleField(body);
			// Each flag and value is copied only when it is present. The field is inserted before
			// its child runs are converted into it.
			if (element.Instruction != null)
				field.Code = element.Instruction.Value;
			if (element.FieldLock != null)
				field.Locked = element.FieldLock.Value;
			if (element.Dirty != null)
				field.IsDirty = element.Dirty.Value;
			if (element.FieldData != null)
				field.CustomData = element.FieldData.InnerText;
			field.Insert(parent, location);
			foreach (var child in element.Elements())
			{
				ConvertElement(child, field, body);
			}
			return field;
		}

		private DocumentFormat.OpenXml.Wordprocessing.SimpleField AppendSimpleField(OpenXmlElement parent, Word.SimpleField field)
		{
			// The element is filled in before it is appended. Lock and dirty are written only when
			// they were explicitly set, so flags that were never set stay absent.
			var element = new DocumentFormat.OpenXml.Wordprocessing.SimpleField();
			if (field.Code != null)
				element.Instruction = field.Code;
			if (field.IsLockedSet)
				element.FieldLock = field.Locked;
			if (field.IsDirtySet)
				element.Dirty = field.IsDirty;
			if (field.CustomData != null)
				element.FieldData = new FieldData(field.CustomData);
			parent.AppendChild(element);
			foreach (var child in field.Children)
			{
				ConvertContent(element, child);
			}
			return element;
		}

		private Word.FieldChar ConvertFieldChar(DocumentFormat.OpenXml.Wordprocessing.FieldChar element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// A field char with no type attribute yields null, and its children are not converted.
			if (element.FieldCharType == null)
				return null;
			ComplexField field = null;
			Word.FieldChar fieldChar = null;
			switch (element.FieldCharType.Value)
			{
				// A begin char creates the field, pushes it as the innermost open field and
				// inserts it. The field's own Start becomes the returned char.
				case DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Begin:
					field = new ComplexField(body);
					if (element.FieldLock != null)
						field.Locked = element.FieldLock;
					if (element.Dirty != null)
						field.IsDirty = element.Dirty;
					if (element.FieldData != null)
						field.CustomData = element.FieldData.InnerText;
					complexFieldStack.Push(field);
					field.Insert(parent, location);
					fieldChar = (Word.FieldChar)field.Start;
					break;
				// A separator attaches to the innermost open field, so with nested fields the
				// order begin A, begin B, end, separate, end pops B first, then gives A its
				// separator, then pops A.
				case DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.Separate:
					field = complexFieldStack.Peek();
					fieldChar = new Word.FieldChar(body, field, FieldCharType.Separator);
					fieldChar.Insert(parent, location);
					field.SetSeparator(fieldChar.End, false);
					break;
				// An end char closes the innermost open field and removes it from the stack. Its
				// End becomes the returned char.
				case DocumentFormat.OpenXml.Wordprocessing.FieldCharValues.End:
					field = complexFieldStack.Pop();
					field.InsertEnd(parent, location);
					fieldChar = (Word.FieldChar)field.End;
					break;
			}
			// Form field data is attached to whichever char was produced, wrapped in an
			// AdjustValueCollection.
			if (element.FormFieldData != null)
			{
				fieldChar.Reference = new AdjustValueCollection(element.FormFieldData);
			}
			foreach (var child in element.Elements())
			{
				ConvertElement(child, fieldChar, body);
			}
			return fieldChar;
		}

		private OpenXmlElement AppendFieldChar(OpenXmlElement parent, Word.FieldChar fieldChar)
		{
			ComplexField field = fieldChar.Field;
			var element = new DocumentFormat.OpenXml.Wordprocessing.FieldChar();
			element.FieldCharType = (DocumentFormat.OpenXml.Wordprocessing.FieldCharValues)(fieldChar.Type);
			// Only a begin char writes lock, dirty, field data and form field data. A separator or
			// end char writes just its type.
			if (fieldChar.Type == FieldCharType.Begin && field != null)
			{
				if (field.IsLockedSet)
				{
					element.FieldLock = field.Locked;
				}
				if (field.IsDirtySet)
				{
					element.Dirty = field.IsDirty;
				}
				if (field.CustomData != null)
				{
					element.FieldData = new FieldData(field.CustomData);
				}
				if (fieldChar.Reference != null)
				{
					element.FormFieldData = (FormFieldData)fieldChar.Reference.Clone().Element;
				}
			}
			parent.AppendChild(element);
			foreach (var child in fieldChar.Children)
			{
				ConvertContent(element, child);
			}
			return element;
		}

		private Word.FieldCode ConvertFieldCode(DocumentFormat.OpenXml.Wordprocessing.FieldCode element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// A field code belongs to the innermost open field, so it has to appear after that
			// field's begin char.
			var field = complexFieldStack.Peek();
			// The xml:space="preserve" flag is recorded so that it can be written back when the
			// field code is appended again.
			var preserveSpace = element.Space != null && element.Space.Value == SpaceProcessingModeValues.Preserve;
			var fieldCode = new Word.FieldCode(body, element.InnerText, preserveSpace, field);
			fieldCode.Insert(parent, location);
			return fieldCode;
		}

		private DocumentFormat.OpenXml.Wordprocessing.FieldCode AppendFieldCode(OpenXmlElement parent, Word.FieldCode fieldCode)
		{
			// A null field code value is written as empty instruction text.
			var element = parent.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.FieldCode(fieldCode.Value ?? string.Empty));
			if (fieldCode.PreserveSpace)
				element.Space = SpaceProcessingModeValues.Preserve;
			return element;
		}

		private Word.Hyperlink ConvertHyperlink(DocumentFormat.OpenXml.Wordprocessing.Hyperlink element, ContentObject parent, Body body, InsertLocation? location = null)
		{
			// The matcher holds the element so that its Matches method can act as the predicate
			// when searching the part's hyperlink relationships.
			var matcher = new HyperlinkIdMatcher();
			matcher.hyperlink = element;
			var hyperlink = new Word.Hyperlink(body);
			if (matcher.hyperlink.Id != null)
			{
				// When no relationship matches, FirstOrDefault returns null and reading Uri
				// throws. The empty catch then leaves the hyperlink without an Address or
				// CachedText. On a match, the relationship is removed from hyperlinkRelationships.
				try
				{
					var relationship = currentPart.HyperlinkRelationships.FirstOrDefault(matcher.Matches);
					hyperlink.Address = relationship.Uri;
					hyperlink.CachedText = matcher.hyperlink.Id.Value;
					hyperlinkRelationships.Remove(relationship);
				}
				catch { }
			}
			// Each remaining attribute is copied only when present. Children are converted after
			// insertion, with the hyperlink as their parent.
			if (matcher.hyperlink.Anchor != null)
				hyperlink.Anchor = matcher.hyperlink.Anchor.Value;
			if (matcher.hyperlink.Tooltip != null)
				hyperlink.ScreenTip = matcher.hyperlink.Tooltip.Value;
			if (matcher.hyperlink.TargetFrame != null)
				hyperlink.Target = matcher.hyperlink.TargetFrame.Value;
			if (matcher.hyperlink.DocLocation != null)
				hyperlink.Location = matcher.hyperlink.DocLocation.Value;
			if (matcher.hyperlink.History != null)
				hyperlink.Viewed = matcher.hyperlink.History.Value;
			hyperlink.Insert(parent, location);
			foreach (var child in matcher.hyperlink.Elements())
			{
				ConvertElement(child, hyperlink, body);
			}
			return hyperlink;
		}
	}
}
