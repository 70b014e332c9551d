using System;
using System.Text;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a paragraph in a document.
    /// </summary>
    public class Paragraph : FormattedContentObject, IBrowsable<Paragraph>
    {
        private static readonly Type[] _allowedParentTypes =
        {
            typeof(Body),
            typeof(Cell),
            typeof(ControlContent),
            typeof(TextFrame),
        };

        private static readonly ContentControlLevel[] _contentControlLevels =
        {
            ContentControlLevel.Block,
            ContentControlLevel.Cell,
        };

        private ParagraphFormat _format;
        private ParagraphMark _mark;
        private ParagraphRevisionId _revisionId;

        internal Paragraph(Body parentBody)
            : base(parentBody)
        {
        }

        /// <summary>
        /// Gets the previous paragraph, or null if this is the first one in the body.
        /// </summary>
        [Navigation]
        public Paragraph Previous => ParentBody.findPreviousContentByDoubleLinkedList<Paragraph>(Start, null, MarkerType.End);

        /// <summary>
        /// Gets the next paragraph, or null if this is the last one in the body.
        /// </summary>
        [Navigation]
        public Paragraph Next => ParentBody.findNextContentByDoubleLinkedList<Paragraph>(End, null, MarkerType.Start);

        /// <summary>
        /// Gets the direct paragraph formatting of this paragraph.
        /// </summary>
        public ParagraphFormat Format => _format ?? (_format = new ParagraphFormat(this, string.Empty));

        /// <summary>
        /// Gets the formatting of the paragraph mark.
        /// </summary>
        public ParagraphMark Mark => _mark ?? (_mark = new ParagraphMark(this));

        /// <summary>
        /// Gets or sets the paragraph style. Setting null applies the default paragraph style.
        /// </summary>
        [Navigation]
        [MapTo("WordName")]
        public Style Style
        {
            get => GetBaseStyle();
            set
            {
                if (value != null && value.Type != StyleType.Paragraph)
                    throw new ArgumentException(LocalizedMessages.FormatMessage(LocalizedMessages.Message020, "Paragraph", null, "Style"));
                StyleName = value?.StyleIdKey;
            }
        }

        /// <summary>
        /// Gets the list formatting of this paragraph.
        /// </summary>
        public ListFormat ListFormat => Format.ListFormatInternal;

        /// <summary>
        /// Gets the revision identifiers of this paragraph.
        /// </summary>
        public ParagraphRevisionId RevisionId => _revisionId ?? (_revisionId = new ParagraphRevisionId());

        /// <summary>
        /// Adds a new empty run at the end of this paragraph.
        /// </summary>
        public Run AddRun()
        {
            return GetRange().Runs.Add();
        }

        /// <summary>
        /// Adds a new run with the text at the end of this paragraph.
        /// </summary>
        public Run AddRun(string text)
        {
            return GetRange().Runs.Add(text);
        }

        /// <summary>
        /// Adds a new run with the character style at the end of this paragraph.
        /// </summary>
        public Run AddRun(Style style)
        {
            return GetRange().Runs.Add(style);
        }

        /// <summary>
        /// Adds a new run with the text and character style at the end of this paragraph.
        /// </summary>
        public Run AddRun(string text, Style style)
        {
            return GetRange().Runs.Add(text, style);
        }

        /// <summary>
        /// Splits this paragraph at the child object.
        /// </summary>
        /// <param name="child">The child object at which to split.</param>
        /// <param name="location">Where the split occurs relative to the child.</param>
        /// <returns>The new paragraph that holds the content after the split.</returns>
        public Paragraph Split(ContentObject child, InsertLocation location)
        {
            return ParentBody.splitRight<Paragraph>(this, child, location);
        }

        /// <summary>
        /// Ends the section after this paragraph and starts a new section with the start type.
        /// </summary>
        /// <returns>The new section that follows the break.</returns>
        public Section AddSectionBreak(SectionStart start)
        {
            var section = new Section(ParentBody);
            return InsertSectionBreak(section, start);
        }

        /// <summary>
        /// Ends the section after this paragraph; the section given follows the break. The section
        /// that held the paragraph keeps the content before the break.
        /// </summary>
        internal Section InsertSectionBreak(Section next, SectionStart start)
        {
            var sectionBreak = new SectionBreak(ParentBody);
            sectionBreak.Insert(this, InsertLocation.After);
            var marker = sectionBreak.Start;
            var previousStart = marker.Previous;
            while (previousStart.StartSection == null)
                previousStart = previousStart.Previous;
            var current = previousStart.StartSection;
            next.Start = marker;
            next.End = current.End;
            current.End.EndSection = next;
            current.End = marker;
            marker.EndSection = current;
            marker.StartSection = next;
            next.PageSetup.SectionStart = start;
            return next;
        }

        /// <summary>
        /// The paragraph identifier (w14:paraId); zero when none is set.
        /// </summary>
        internal uint CommentNumber { get; set; }

        /// <summary>
        /// The text identifier (w14:textId); zero when none is set.
        /// </summary>
        internal uint TrackingNumber { get; set; }

        /// <summary>
        /// Whether the paragraph is marked as having no spelling error.
        /// </summary>
        internal bool Tracked { get; set; }

        internal bool HasRevisionId => _revisionId != null;

        internal bool HasFormatting => _format != null || ((IFormattingSource2)this).HasDirectFormatting(null);

        internal bool HasMarkFormatting => _mark != null;

        internal override ContentKind ContentKind => ContentKind.Paragraph;

        internal override bool CanMerge => true;

        internal override Type[] AllowedParentTypes => _allowedParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => _contentControlLevels;

        internal override ContentCategory ParentRelation => ContentCategory.Block;

        internal override ContentObject Split2()
        {
            return Clone(ParentBody);
        }

        /// <summary>
        /// The clone takes the style, the direct formatting and the mark formatting, not the
        /// children.
        /// </summary>
        internal override ContentObject Clone(Body parentBody)
        {
            var clone = new Paragraph(parentBody);
            clone.StyleName = StyleName;
            ((IFormattingSource2)this).CopyDirectFormattingTo(clone);
            if (_mark != null)
                clone._mark = _mark.Clone(clone);
            return clone;
        }

        /// <summary>
        /// A missing or unknown style, or one that is not a paragraph style, falls back to the
        /// document's default paragraph style.
        /// </summary>
        internal override Style GetBaseStyle()
        {
            Style style = StyleName != null ? Document.Styles.FindStyle(StyleName) : null;
            if (style != null && style.Type != StyleType.Paragraph)
                style = null;
            return style ?? Document.Styles.GetDefaultStyle(StyleType.Paragraph);
        }

        internal override bool MatchesStructure(ContentObject other)
        {
            var paragraph = (Paragraph)other;
            if (StyleName != paragraph.StyleName)
                return false;
            return base.MatchesStructure(paragraph);
        }

        /// <summary>
        /// A paragraph ends with a paragraph mark, which reads as a line break in plain text.
        /// </summary>
        internal override void AppendText(StringBuilder builder)
        {
            builder.Append("\r\n");
        }
    }

    /// <summary>
    /// Represents the paragraphs that are partially or completely contained in a range.
    /// </summary>
    public class ParagraphCollection : ContentObjectCollection<Paragraph>
    {
        internal ParagraphCollection(RangeBase range)
            : base(range)
        {
        }

        internal ParagraphCollection(RangeBase range, Func<ContentSource<Paragraph>> getCollectionAction)
            : base(range, getCollectionAction)
        {
        }

        /// <summary>
        /// Adds a new empty paragraph at the end of the range, and returns it.
        /// </summary>
        public Paragraph Add()
        {
            return Insert(InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new empty paragraph at the location, and returns it.
        /// </summary>
        public Paragraph Insert(InsertLocation location)
        {
            return Insert4(new Paragraph(Range.OwnerBody), location);
        }

        /// <summary>
        /// Adds a new paragraph holding the text in one run at the end of the range.
        /// </summary>
        public Paragraph Add(string text)
        {
            return Insert(text, null, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new paragraph holding the text in one run at the location.
        /// </summary>
        public Paragraph Insert(string text, InsertLocation location)
        {
            return Insert(text, null, location);
        }

        /// <summary>
        /// Adds a new empty paragraph with the style at the end of the range.
        /// </summary>
        public Paragraph Add(Style style)
        {
            return Insert(null, style, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new empty paragraph with the style at the location.
        /// </summary>
        public Paragraph Insert(Style style, InsertLocation location)
        {
            return Insert(null, style, location);
        }

        /// <summary>
        /// Adds a new paragraph with the style, holding the text in one run, at the end of the range.
        /// </summary>
        public Paragraph Add(string text, Style style)
        {
            return Insert(text, style, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new paragraph with the style, holding the text in one run, at the location.
        /// </summary>
        public Paragraph Insert(string text, Style style, InsertLocation location)
        {
            var paragraph = Insert(location);
            if (style != null)
                paragraph.Style = style;
            if (text != null)
                paragraph.GetRange().Runs.Add(text);
            return paragraph;
        }

        internal bool TryInsert(InsertLocation location, out Exception exception)
        {
            return TryInsert(new Paragraph(Range.OwnerBody), location, out exception);
        }
    }
}
