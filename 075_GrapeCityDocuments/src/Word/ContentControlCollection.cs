using System;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection of content controls.
	/// </summary>
	public class ContentControlCollection : ContentObjectCollection<ContentControl>
	{
		internal ContentControlCollection(RangeBase range)
			: base(range)
		{
		}

		internal ContentControlCollection(RangeBase range, Func<ContentSource<ContentControl>> functor)
			: base(range, functor)
		{
		}

		/// <summary>
		/// Inserts a content control at the end of this collection.
		/// </summary>
		/// <param name="type"><see cref="ContentControlType"/> value.</param>
		/// <param name="fillContent">Optional parameter. Determines whether to fill the content with a placeholder text or building block. The default value is <c>true</c>.</param>
		/// <returns>Content control object.</returns>
		public ContentControl Add(ContentControlType type, bool fillContent = true)
		{
			return Insert(type, InsertLocation.End, fillContent);
		}

		/// <summary>
		/// Inserts a content control at the specified location in this collection.
		/// </summary>
		/// <param name="type"><see cref="ContentControlType"/> value.</param>
		/// <param name="location">Location where inserted.</param>
		/// <param name="fillContent">Optional parameter. Determines whether to fill the content with a placeholder text or building block. The default value is <c>true</c>.</param>
		/// <returns>Content control object.</returns>
		public ContentControl Insert(ContentControlType type, InsertLocation location, bool fillContent = true)
		{
			// The control is created with its id and default properties before insertion, so
			// Insert4 receives a fully configured control.
			var cc = CreateContentControl(type);

			cc = Insert4(cc, location);

			// Placeholder filling runs after insertion because it needs the control's child
			// content inside the document; EnsureParagraphContent runs either way so the control
			// is never left without paragraph content.
			if (fillContent)
				FillContentWithPlaceholderText(cc);
			cc.EnsureParagraphContent();

			return cc;
		}

		/// <summary>
		/// Creates the control the same way as Insert but never fills placeholder content; failures
		/// come back through error instead of being thrown.
		/// </summary>
		internal bool TryInsert(ContentControlType type, InsertLocation location, out Exception error)
		{
			var cc = CreateContentControl(type);
			return TryInsert(cc, location, out error);
		}

		/// <summary>
		/// Only check boxes, pictures and repeating sections get content here; every other type is
		/// left as prepared by PrepareContent.
		/// </summary>
		internal static void FillContent(ContentControl cc, ContentObject content)
		{
			switch (cc.ControlType)
			{
				case ContentControlType.CheckBox:
					var contentRange = content.GetRange();
					// Inline controls take the run directly; a cell control writes into its first
					// paragraph, and block-level controls get a new paragraph because a run cannot
					// sit directly in block content.
					switch (cc.Level)
					{
						case ContentControlLevel.Inline:
							break;
						case ContentControlLevel.Cell:
							contentRange = contentRange.Paragraphs.First.GetRange();
							break;
						default:
							contentRange = contentRange.Paragraphs.Add().GetRange();
							break;
					}
					var run = contentRange.Runs.Add();
					run.Font.Name = LocalizedMessages.Message152;
					run.Font.HintType = FontHintType.EastAsia;
					// The unchecked glyph is parsed from a hex string with invariant culture, so
					// the shown box matches UncheckedState set in SetDefaultProperties.
					var val = (char)int.Parse(LocalizedMessages.Message151, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
					run.GetRange().Texts.Add(val.ToString(System.Globalization.CultureInfo.InvariantCulture)).PreserveSpace = false;
					break;

				case ContentControlType.Picture:
					contentRange = content.GetRange();
					switch (cc.Level)
					{
						case ContentControlLevel.Inline:
							break;
						case ContentControlLevel.Cell:
							contentRange = contentRange.Paragraphs.First.GetRange();
							break;
						default:
							contentRange = contentRange.Paragraphs.Add().GetRange();
							break;
					}
					var picRange = contentRange.Runs.Add().GetRange();
					// Placeholder image is added at 150 by 150 with a PNG content type.
					var pic = picRange.Pictures.Add(Word.Images.DefaultPlaceholder, "image/png", 150, 150);
					pic.Name = LocalizedMessages.Message144;
					break;

				case ContentControlType.RepeatingSection:
					// A repeating section always starts with one item, which gets its own
					// placeholder when created through Add.
					content.GetRange().ContentControls.Add(ContentControlType.RepeatingSectionItem);
					break;
			}
		}
		private static void FillContentWithPlaceholderText(ContentControl cc)
		{
			var contentObject = PrepareContent(cc);
			FillContent(cc, contentObject);
		}

		/// <summary>
		/// Repeating sections keep their ShowingPlaceholderText as is; other types show placeholder
		/// text only if IsPlaceholderSupported allows it. Content is cleared before the placeholder
		/// is copied in, and left untouched when no placeholder applies.
		/// </summary>
		private static ContentObject PrepareContent(ContentControl cc)
		{
			if (cc.ControlType != ContentControlType.RepeatingSection)
				cc.ShowingPlaceholderText = IsPlaceholderSupported(cc.ControlType);

			var ctrlContent = cc.GetChildTarget();
			if (cc.ShowingPlaceholderText && cc.PlaceholderText != null)
			{
				ctrlContent.GetRange().Clear();
				// The flag tells InsertContent whether the target is inline, so placeholder
				// paragraphs are not placed inside inline content.
				cc.PlaceholderText.InsertContent(ctrlContent, cc.Level == ContentControlLevel.Inline);
				return ctrlContent;
			}
			else
				return ctrlContent;
		}

		/// <summary>
		/// Id comes from the owning body so it is unique there; PlaceholderName stays null for
		/// types without a template.
		/// </summary>
		private ContentControl CreateContentControl(ContentControlType type)
		{
			var template = GetPlaceholderTemplate(type);
			var cc = new ContentControl(Range.OwnerBody)
			{
				ControlType = type,
				Id = Range.OwnerBody.NewUniqueId(),
				PlaceholderName = template?.Name
			};
			SetDefaultProperties(cc);
			return cc;
		}

		/// <summary>
		/// Returns null for types with no placeholder, such as CheckBox, Picture and
		/// RepeatingSection. Otherwise it reuses the glossary building block with the same name and
		/// placeholder type, creating it once, so repeated inserts share one entry.
		/// </summary>
		private BuildingBlock GetPlaceholderTemplate(ContentControlType type)
		{
			string bbName = null;
			string text = null;
			switch (type)
			{
				case ContentControlType.RichText:
				case ContentControlType.Text:
					bbName = "DefaultPlaceholder_-1854013440";
					text = LocalizedMessages.Message139;
					break;
				case ContentControlType.ComboBox:
				case ContentControlType.DropdownList:
					bbName = "DefaultPlaceholder_-1854013438";
					text = LocalizedMessages.Message140;
					break;
				case ContentControlType.Date:
					bbName = "DefaultPlaceholder_-1854013437";
					text = LocalizedMessages.Message141;
					break;
				case ContentControlType.RepeatingSectionItem:
					bbName = "DefaultPlaceholder_-1854013435";
					text = LocalizedMessages.Message142;
					break;
				case ContentControlType.BuildingBlockGallery:
					bbName = "DefaultPlaceholder_-1854013436";
					text = LocalizedMessages.Message143;
					break;
			}

			if (bbName == null)
				return null;

			var glossaryDocument = Range.Document.Document.GlossaryDocument;
			var buildingBlocks = glossaryDocument.BuildingBlocks;
			// Both type and name must match; a same-named block of another type is ignored and a
			// new one is added.
			var bb = buildingBlocks.FirstOrDefault(a => a.Type == BuildingBlockType.ContentControlPlaceholder && a.Name == bbName);
			if (bb != null)
				return bb;

			bb = buildingBlocks.Add(bbName, "General", BuildingBlockGallery.Placeholder, BuildingBlockInsertOptions.Content);
			bb.Type = BuildingBlockType.ContentControlPlaceholder;

			// The placeholder text is styled with the glossary's PlaceholderText style so it
			// renders like placeholder text rather than real content.
			bb.Body.Sections.First.GetRange().Paragraphs.Add().GetRange().Runs.Add(glossaryDocument.Styles[BuiltInStyleId.PlaceholderText]).GetRange().Texts.Add(text).PreserveSpace = false;
			return bb;
		}

		private static bool IsPlaceholderSupported(ContentControlType type)
		{
			switch (type)
			{
				case ContentControlType.RichText:
				case ContentControlType.Text:
				case ContentControlType.Picture:
				case ContentControlType.ComboBox:
				case ContentControlType.DropdownList:
				case ContentControlType.BuildingBlockGallery:
				case ContentControlType.Date:
				case ContentControlType.RepeatingSectionItem:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// AutoUpdateActive is turned off while defaults are assigned and back on afterwards, so
		/// the individual property setters do not trigger updates on a half-configured control.
		/// </summary>
		private void SetDefaultProperties(ContentControl cc)
		{
			cc.AutoUpdateActive = false;
			switch (cc.ControlType)
			{
				case ContentControlType.CheckBox:
					cc.Checked = false;
					cc.CheckedState.FontName = LocalizedMessages.Message152;
					// Checked and unchecked glyphs come from different hex strings but share the
					// same font.
					cc.CheckedState.Character = (char)int.Parse(LocalizedMessages.Message150, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
					cc.UncheckedState.FontName = LocalizedMessages.Message152;
					cc.UncheckedState.Character = (char)int.Parse(LocalizedMessages.Message151, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case ContentControlType.Date:
					cc.DateFormat = LocalizedMessages.Message153;
					cc.DateLocale = LocalizedMessages.Message154;
					cc.DateStorageFormat = DateStorageFormat.DateTime;
					cc.DateCalendar = CalendarType.Gregorian;
					break;
				case ContentControlType.BuildingBlockGallery:
					cc.BuildingBlockGallery = LocalizedMessages.Message155;
					break;
			}
			cc.AutoUpdateActive = true;
		}
	}

	/// <summary>
	/// Represents the content of a content control.
	/// </summary>
	public class ControlContent : ContentObject
	{
		internal ControlContent(Body parentBody)
			: base(parentBody)
		{
		}

		/// <summary>
		/// Puts the control itself inside this content; the only allowed parent type is
		/// ContentControl.
		/// </summary>
		internal ControlContent(ContentControl contentControl)
			: base(contentControl.ParentBody)
		{
			Insert(contentControl, InsertLocation.End, false, false);
		}

		// must not have documentation
		internal override ContentKind ContentKind => ContentKind.Paragraph2;
		// must not have documentation
		internal override Type[] AllowedParentTypes => sAllowedParentTypes;
		static readonly Type[] sAllowedParentTypes = new Type[] { typeof(ContentControl) };

		// must not have documentation
		internal override bool MatchesStructure(ContentObject other) => true;
		// must not have documentation
		internal override bool IsSplittable => false;
		// must not have documentation
		internal override ContentObject Split2() => this;
		// must not have documentation
		internal override ContentCategory ParentRelation => ContentCategory.Container;
		// must not have documentation
		internal override ContentObject Clone(Body parentBody) => new ControlContent(parentBody);

		/// <summary>
		/// Gets the content control this content belongs to.
		/// </summary>
		public ContentControl Control => ParentContent as ContentControl;

		/// <summary>
		/// Adds a paragraph to the end of this content.
		/// </summary>
		/// <returns>Paragraph object added.</returns>
		public Paragraph AddParagraph() => GetRange().Paragraphs.Add();

		/// <summary>
		/// Adds a paragraph to the end of this content.
		/// </summary>
		/// <param name="text">Text of the paragraph.</param>
		/// <returns>Paragraph object added.</returns>
		public Paragraph AddParagraph(string text) => GetRange().Paragraphs.Add(text);

		/// <summary>
		/// Adds a paragraph to the end of this content.
		/// </summary>
		/// <param name="style">Paragraph style.</param>
		/// <returns>Paragraph object added.</returns>
		public Paragraph AddParagraph(Style style) => GetRange().Paragraphs.Add(style);

		/// <summary>
		/// Adds a paragraph to the end of this content.
		/// </summary>
		/// <param name="text">Text of the paragraph.</param>
		/// <param name="style">Paragraph style.</param>
		/// <returns>Paragraph object added.</returns>
		public Paragraph AddParagraph(string text, Style style) => GetRange().Paragraphs.Add(text, style);

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <returns>Table object added.</returns>
		public Table AddTable() => GetRange().Tables.Add();

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <param name="style">Table style</param>
		/// <returns>Table object added.</returns>
		public Table AddTable(Style style) => GetRange().Tables.Add(style);

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <param name="columns">Number of columns.</param>
		/// <param name="rows">Number of rows.</param>
		/// <returns>Table object added.</returns>
		public Table AddTable(int columns, int rows) => GetRange().Tables.Add(columns, rows);

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <param name="columns">Number of columns.</param>
		/// <param name="rows">Number of rows.</param>
		/// <param name="style">Table style.</param>
		/// <returns>Table object added.</returns>
		public Table AddTable(int columns, int rows, Style style) => GetRange().Tables.Add(columns, rows, style);

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <param name="texts">Texts of the cells. Must be a two dimensional array with the format of <c>table[row index][column index]</c>.</param>
		/// <returns>Table object added.</returns>
		public Table AddTable(string[][] texts) => GetRange().Tables.Add(texts);

		/// <summary>
		/// Adds a table to the end of this content.
		/// </summary>
		/// <param name="texts">Texts of the cells. Must be a two dimensional array with the format of <c>table[row index][column index]</c>.</param>
		/// <param name="style">Table style.</param>
		/// <returns>Table object added.</returns>
		public Table AddTable(string[][] texts, Style style) => GetRange().Tables.Add(texts, style);

		/// <summary>
		/// Adds a simple field to this content.
		/// </summary>
		/// <param name="code">Field code.</param>
		/// <returns>Simple field object added.</returns>
		public SimpleField AddSimpleField(string code) => GetRange().SimpleFields.Add(code);

		/// <summary>
		/// Adds a simple field to this content.
		/// </summary>
		/// <param name="code">Field code.</param>
		/// <param name="result">Field result.</param>
		/// <returns>Simple field object added.</returns>
		public SimpleField AddSimpleField(string code, string result) => GetRange().SimpleFields.Add(code, result);

		/// <summary>
		/// Adds a hyperlink to this content.
		/// </summary>
		/// <returns>Hyperlink object added.</returns>
		public Hyperlink AddHyperlink() => GetRange().Hyperlinks.Add();

		/// <summary>
		/// Adds a hyperlink to this content.
		/// </summary>
		/// <param name="anchor">Bookmark name for the link.</param>
		/// <param name="text">Text of the hyperlink.</param>
		/// <param name="screenTip">Screen tip text.</param>
		/// <param name="target">Target frame.</param>
		/// <returns>Hyperlink object added.</returns>
		public Hyperlink AddHyperlink(string anchor, string text, string screenTip = null, string target = null)
			=> GetRange().Hyperlinks.Add(anchor, text, screenTip, target);

		/// <summary>
		/// Adds a hyperlink to this content.
		/// </summary>
		/// <param name="address">URL of the link to open.</param>
		/// <param name="anchor">Bookmark name for the link.</param>
		/// <param name="text">Text of the hyperlink.</param>
		/// <param name="screenTip">Screen tip text.</param>
		/// <param name="target">Target frame.</param>
		/// <returns>Hyperlink object added.</returns>
		public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = null, string target = null)
			=> GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);

		/// <summary>
		/// Adds a bidirectional override to this content.
		/// </summary>
		/// <returns>Bidirectional object added.</returns>
		public BidirectionalOverride AddBidirectionalOverride()
			=> GetRange().BidirectionalOverrides.Add();

		/// <summary>
		/// Adds a bidirectional override to this content.
		/// </summary>
		/// <param name="direction">Direction of text.</param>
		/// <returns>Bidirectional object added.</returns>
		public BidirectionalOverride AddBidirectionalOverride(BiDirection direction)
			=> GetRange().BidirectionalOverrides.Add(direction);

		/// <summary>
		/// Adds a mathematical paragraph to this content.
		/// </summary>
		/// <returns><see cref="OMathParagraph"/> object added.</returns>
		public OMathParagraph AddOMathParagraph() => GetRange().OMathParagraphs.Add();

		/// <summary>
		/// Adds a mathematical object representing a sample equation to this content.
		/// </summary>
		/// <param name="equation">Specifies a built-in equation.</param>
		/// <returns><see cref="OMathParagraph"/> object added.</returns>
		public OMathParagraph AddOMathParagraph(OMathBuiltInEquation equation)
			=> GetRange().OMathParagraphs.Add(equation);

		/// <summary>
		/// Adds a paragraph of mathematical content to this content.
		/// </summary>
		/// <returns><see cref="OMath"/> object added.</returns>
		public OMath AddOMath() => GetRange().OMaths.Add();

		/// <summary>
		/// Adds a paragraph of mathematical content to this content.
		/// </summary>
		/// <param name="equation">Specifies a built-in equation.</param>
		/// <returns><see cref="OMath"/> object added.</returns>
		public OMath AddOMath(OMathBuiltInEquation equation) => GetRange().OMaths.Add(equation);

		/// <summary>
		/// Adds a run to this content.
		/// </summary>
		/// <returns>Run object added.</returns>
		public Run AddRun() => GetRange().Runs.Add();

		/// <summary>
		/// Adds a run of text with the same properties as a specified style to this content.
		/// </summary>
		/// <param name="text">Text of the run.</param>
		/// <returns>Run object added.</returns>
		public Run AddRun(string text) => GetRange().Runs.Add(text);

		/// <summary>
		/// Adds a run with the same properties as a specified style to this content.
		/// </summary>
		/// <param name="style">Character style of the run.</param>
		/// <returns>Run object added.</returns>
		public Run AddRun(Style style) => GetRange().Runs.Add(style);

		/// <summary>
		/// Adds a run of text with the same properties as a specified style to this content.
		/// </summary>
		/// <param name="text">Text of the run.</param>
		/// <param name="style">Character style of the run.</param>
		/// <returns>Run object added.</returns>
		public Run AddRun(string text, Style style) => GetRange().Runs.Add(text, style);

		/// <summary>
		/// Adds a footnote to this content.
		/// </summary>
		/// <param name="text">Text of the footnote.</param>
		/// <returns>Footnote object added.</returns>
		public Footnote AddFootnote(string text = null) => GetRange().Footnotes.Add(text);

		/// <summary>
		/// Adds a footnote to this content.
		/// </summary>
		/// <param name="text">Text of the footnote.</param>
		/// <param name="reference">Custom reference text to display in footnote mark references.</param>
		/// <returns>Footnote object added.</returns>
		public Footnote AddFootnote(string text, string reference) => GetRange().Footnotes.Add(text, reference);

		/// <summary>
		/// Adds a footnote to this content.
		/// </summary>
		/// <param name="text">Text of the footnote.</param>
		/// <param name="referenceCharacter">Custom reference character to display in footnote mark references.</param>
		/// <param name="referenceFontName">Font name of the custom reference character.</param>
		/// <returns>Footnote object added.</returns>
		public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName) => GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);

		/// <summary>
		/// Adds an endnote to this content.
		/// </summary>
		/// <param name="text">Text of the endnote.</param>
		/// <returns>Endnote object added.</returns>
		public Endnote AddEndnote(string text = null) => GetRange().Endnotes.Add(text);

		/// <summary>
		/// Adds an endnote to this content.
		/// </summary>
		/// <param name="text">Text of the endnote.</param>
		/// <param name="reference">Custom reference text to display in endnote mark references.</param>
		/// <returns>Endnote object added.</returns>
		public Endnote AddEndnote(string text, string reference) => GetRange().Endnotes.Add(text, reference);

		/// <summary>
		/// Adds an endnote to this content.
		/// </summary>
		/// <param name="text">Text of the endnote.</param>
		/// <param name="referenceCharacter">Custom reference character to display in endnote mark references.</param>
		/// <param name="referenceFontName">Font name of the custom reference character.</param>
		/// <returns>Endnote object added.</returns>
		public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName) => GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);

		/// <summary>
		/// Adds a complex field.
		/// </summary>
		/// <param name="code">Field code.</param>
		/// <returns><see cref="ComplexField"/> object added.</returns>
		public ComplexField AddComplexField(string code) => GetRange().ComplexFields.Add(code);

		/// <summary>
		/// Adds a complex field.
		/// </summary>
		/// <param name="code">Field code.</param>
		/// <param name="result">Field result.</param>
		/// <returns><see cref="ComplexField"/> object added.</returns>
		public ComplexField AddComplexField(string code, string result) => GetRange().ComplexFields.Add(code, result);

		/// <summary>
		/// Adds a content control to the end of this content.
		/// </summary>
		/// <param name="type"><see cref="ContentControlType"/> value.</param>
		/// <param name="fillContent">Determines whether to fill the content with a placeholder text or building block.</param>
		/// <returns>Content control object added.</returns>
		public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
			=> GetRange().ContentControls.Add(type, fillContent);
	}
}
