using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{

    /// <summary>
    /// Represents a document section
    /// </summary>
    public class Section : IBrowsable<Section>
    {
        private bool? isProtectedForForms;
#pragma warning disable CA1506
        HeaderFooterCollection _headers;
        HeaderFooterCollection _footers;
        PageSetup _pageSetup;
        SectionRevisionId _revisionId;
        Marker _start;
        Marker _end;
        readonly Body _owner;
        string _guid;

        internal Section(Body owner)
        {
            _owner = owner;
            // Every Section gets a new id when constructed. Clones therefore never share a Guid
            // with their source.
            Guid = BrabeVelDocument.NextId();
        }

        /// <summary>
        /// Sections are linked through their boundary markers. The start marker's EndSection is the
        /// section before this one, and the end marker's StartSection is the one after.
        /// </summary>
        public Section Previous => Start.EndSection;
        public Section Next => End.StartSection;

        [Navigation]
        public Marker Start 
        { 
            get => _start; 
            internal set => _start = value; 
        }
        [Navigation]
        public Marker End 
        { 
            get => _end; 
            internal set => _end = value; 
        }
        [Navigation]
        public Body ParentBody => _owner;
        [Navigation]
        public DocumentBase Document => ParentBody.Document;
        [Navigation]
        public IEnumerable<ContentObject> Children
        {
            get
            {
                // The content is enumerated lazily on each pass, so changes to the section between
                // passes are seen.
                var marker = new SectionContentEnumerator<ContentObject>(this);
                while (marker.MoveNext())
                    yield return marker.Current;
            }
        }
        [Navigation]
        public IReadOnlyList<T> GetChildren<T>()
            where T : ContentObject
        {
            // Unlike Children, this copies the matching content into a list at call time.
            var marker = new SectionContentEnumerator<T>(this);
            var list = new List<T>();
            while (marker.MoveNext())
                list.Add(marker.Current);
            return list;
        }
        public Range GetRange()
            => new Range(ParentBody, Start, End);

        /// <summary>
        /// Represents the headers for a document, and it's HeaderFooterCollection collection.
        /// </summary>
        public HeaderFooterCollection Headers
        {
            get
            {
                if (_headers == null)
                    _headers = new HeaderFooterCollection(this, true);
                return _headers;
            }
        }
        /// <summary>
        /// Represents the footers for a document, and it's HeaderFooterCollection collection.
        /// </summary>
        public HeaderFooterCollection Footers
        {
            get
            {
                if (_footers == null)
                    _footers = new HeaderFooterCollection(this, false);
                return _footers;
            }
        }
        /// <summary>
        /// Returns a PageSetup object, which controls the page setup for a specified section.
        /// </summary>
        public PageSetup PageSetup
        {
            get
            {
                // The header, footer and page setup objects are created on first access. After
                // that, the Has* checks report true even when nothing was set.
                if (_pageSetup == null)
                        _pageSetup = new PageSetup(this);
                return _pageSetup;
            }
        }
        public SectionRevisionId RevisionId
        {
            get
            {
                if (_revisionId == null)
                    _revisionId = new SectionRevisionId();
                return _revisionId;
            }
        }

        /// <summary>
        /// Gets or sets a Boolean value that represents whether protection is on for this section, which limits input to editing in form fields and adding or changing comments.
        /// </summary>
        public bool ProtectedForForms
        {
            get
            {
                if (!isProtectedForForms.HasValue)
                    return false;
                return isProtectedForForms.Value;
            }
            set { isProtectedForForms = value; }
        }

        /// <summary>
        /// Removes a section from its document.
        /// A document must contain at least one section.
        /// </summary>
        public void Delete()
        {
            // A document must keep at least one section. Deleting fails when this is the only one.
            if (ParentBody.Sections.First.Next == null)
                throw new InvalidOperationException(LocalizedMessages.Message045);

            // The range to delete starts after this section's start marker, so the break before
            // the section survives.
            var firstMarker = Start.Next;

            // A null Content on the end marker means this is the last section, which has no
            // closing break. It is merged into the previous section first, so that the previous
            // section's break is removed and the deletion below does not leave it without an end.
            if (End.Content == null)
            {
                MergeWithPrevious();
            }
            // The last section's end marker has no content, so the range stops at the marker
            // before it.
            var lastMarker = End.Content == null ? End.Previous : End;

            using (var pr = ParentBody.GetPersistentRange(firstMarker, lastMarker))
                pr.Delete();
        }

        /// <summary>
        /// Merge the current section with the previous section in the document.
        /// </summary>
        /// <returns>Returns the section that emerges from the merge.</returns>
        public Section MergeWithPrevious()
        {
            if(Previous == null)
                throw new InvalidOperationException(LocalizedMessages.Message046);
            var prev = Previous;

            // The start marker is unlinked from both sections before the break is deleted. This
            // keeps SectionBreak.Remove from rewiring the boundary a second time.
            Start.EndSection = null;
            Start.StartSection = null;
            Start.Content.Delete();

            // The previous section takes over this section's end marker, and this section is no
            // longer reachable.
            End.EndSection = prev;
            prev.End = End;
            return prev;
        }

       /// <summary>
       /// Merge the current section with the next section in the document
       /// </summary>
       /// <returns>Returns the section that emerges from the merge.</returns>
        public Section MergeWithNext()
        {
            if (Next == null)
                throw new InvalidOperationException(LocalizedMessages.Message047);
            // The boundary pointers are rewired first, so the following deletion of the break
            // finds End.StartSection null and does not rewire again.
            var next = RemoveNextBoundary();
            End.Content.Delete();
            return next;
        }

        /// <summary>
        /// Adds a paragraph to the end of the section, and returns a Paragraph object representing the new paragraph.
        /// </summary>
        public Paragraph AddParagraph()
        {
            return GetRange().Paragraphs.Add();
        }

        /// <summary>
        /// Adds a paragraph to the end of the section, and returns the added Paragraph object.
        /// </summary>
        /// <param name="text">The text to add to the paragraph.</param>
        public Paragraph AddParagraph(string text)
        {
            return GetRange().Paragraphs.Add(text);
        }

        /// <summary>
        /// Adds a paragraph, with Style <paramref name="style"/>, to the end of the section.
        /// </summary>
        /// <param name="style">The Style assigned to the Paragraph.</param>
        public Paragraph AddParagraph(Style style)
        {
            return GetRange().Paragraphs.Add(style);
        }

        /// <summary>
        /// Adds a paragraph, with Text <paramref name="text"/> and Style <paramref name="style"/>, to the end of the section.
        /// </summary>
        /// <param name="text">The text to add to the paragraph.</param>
        /// <param name="style">The Style assigned to the Paragraph.</param>
        public Paragraph AddParagraph(string text, Style style)
        {
            return GetRange().Paragraphs.Add(text, style);
        }

        /// <summary>
        /// Adds a Table at the end of the section.
        /// </summary>
        public Table AddTable()
        {
            return GetRange().Tables.Add();
        }

        /// <summary>
        /// Adds a Table with Style <paramref name="style"/> at the end of the section.
        /// </summary>
        /// <param name="style">The Style assigned to the Table.</param>
        public Table AddTable(Style style)
        {
            return GetRange().Tables.Add(style);
        }

        /// <summary>
        /// Adds a Table at the end of the section with <paramref name="columns"/> columns and <paramref name="rows"/> rows.
        /// </summary>
        public Table AddTable(int columns, int rows)
        {
            return GetRange().Tables.Add(columns, rows);
        }

        /// <summary>
        /// Adds a Table with Style <paramref name="style"/> at the end of the section with <paramref name="columns"/> columns and <paramref name="rows"/> rows.
        /// </summary>
        /// <param name="style">The Style assigned to the Table.</param>
        public Table AddTable(int columns, int rows, Style style)
        {
            return GetRange().Tables.Add(columns, rows, style);
        }

        /// <summary>
        /// Adds a Table at the end of the section with Texts specified by <paramref name="texts"/>.
        /// </summary>
        /// <param name="texts">
        /// An array that specifies Table texts. The count of the first dimension determines the number
        /// of Rows, and the count of the second dimension determines the number of Columns.
        /// If null, an empty Table with one Row and one Column is added.
        /// </param>
        public Table AddTable(string[][] texts)
        {
            return GetRange().Tables.Add(texts, (Style)null);
        }

        /// <summary>
        /// Adds a Table with Style <paramref name="style"/> at the end of the section and
        /// formats the Table with Texts specified by <paramref name="texts"/>.
        /// </summary>
        /// <param name="texts">
        /// An array that specifies Table texts. The count of the first dimension determines the number
        /// of Rows, and the count of the second dimension determines the number of Columns.
        /// If null, an empty Table with one Row and one Column is added.
        /// </param>
        /// <param name="style">The Style assigned to the Table.</param>
        public Table AddTable(string[][] texts, Style style)
        {
            return GetRange().Tables.Add(texts, style);
        }

        /// <summary>
        /// Adds a new content control to a section and returns new content control.
        /// </summary>
        /// <param name="type">A value that specifies the type of the content control to add.</param>
        /// <param name="fillContent">true to fill content with an initial value; otherwise, false.</param>
        /// <returns></returns>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return GetRange().ContentControls.Add(type, fillContent);
        }

        /// <summary>
        /// Returns a value that indicates whether this Section can contain an object of the specified type.
        /// </summary>
        /// <param name="contentObjectType">
        /// A Paragraph, Table, or ContentControl.
        /// The ContentControl must not be of type CheckBoxContentControl or DropDownListContentControl.
        /// </param>
        /// <returns>
        /// <c>true</c> if the content object of the specified type can be added; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAdd(Type contentObjectType)
        {
            return CanAdd(contentObjectType, out _);
        }

        /// <summary>
        /// Returns a value that indicates whether this Section can contain an object of the specified type.
        /// </summary>
        /// <param name="contentObjectType">
        /// A Paragraph, Table, or ContentControl.
        /// The ContentControl must not be of type CheckBoxContentControl or DropDownListContentControl.
        /// </param>
        /// <param name="ex">Gets the reason why adding is not allowed. This property is read-only.</param>
        /// <returns>
        /// <c>true</c> if the content object of the specified type can be added; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAdd(Type contentObjectType, out Exception ex)
        {
            return GetRange().CheckInsertPositionIsValid(contentObjectType, InsertLocation.End, out ex);
        }

        /// <summary>
        /// Returns a value that indicates whether this section can contain the specified content control.
        /// </summary>
        /// <param name="type">The type of the content control to add.</param>
        /// <returns>
        /// <c>true</c> if the content object of the specified type can be added; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAddContentControl(ContentControlType type)
        {
            return CanAddContentControl(type, out _);
        }

        /// <summary>
        /// Returns a value that indicates whether this section can contain the specified content control.
        /// </summary>
        /// <param name="type">The type of the content control to add.</param>
        /// <param name="ex">Gets the reason why adding is not allowed. This property is read-only.</param>
        /// <returns>
        /// <c>true</c> if the content object of the specified type can be added; otherwise, <c>false</c>.
        /// </returns>
        public bool CanAddContentControl(ContentControlType type, out Exception ex)
        {
            return GetRange().CheckInsertPosition(type, InsertLocation.End, out ex);
        }

        internal virtual Section CloneInto(Body parentBody)
        {
            Section clone = new Section(parentBody);
            // Headers and footers are not cloned, only page setup, revision ids and form
            // protection. The clone's markers stay unset for the caller to assign.
            clone._pageSetup = _pageSetup == null ? null : _pageSetup.CloneForSection(clone);
            clone._revisionId = _revisionId == null ? null : _revisionId.Clone();
            clone.isProtectedForForms = isProtectedForForms;

            return clone;
        }
        /// <summary>
        /// Returns true when this section carries no headers, footers, direct page setup or form
        /// protection. Sections reported this way add nothing beyond the defaults.
        /// </summary>
        internal bool HasNoSettings()
        {
            if(HasFooters && Footers.Entries.Count != 0)
                return false;
            if(HasHeaders && Headers.Entries.Count != 0)
                return false;
            if(HasPageSetup && !PageSetup.HasNoDirectFormatting())
                return false;
            bool? isPFF = isProtectedForForms;
            var expected = true;
            // Only an explicit true for form protection counts as a setting. Null and false are
            // both treated as unset.
            if((isPFF.GetValueOrDefault() == expected) & isPFF.HasValue)
                return false;
            return true;
        }
        internal bool HasHeaders => _headers != null;

        internal bool HasFooters => _footers != null;

        internal bool HasPageSetup => _pageSetup != null;

        internal bool HasSectionRevisionId => _revisionId != null;

        /// <summary>
        /// This section absorbs the next one. Its end marker is unlinked, and its start marker
        /// becomes the next section's start. The next section survives and is returned, and this
        /// section is dropped from the chain.
        /// </summary>
        internal Section RemoveNextBoundary()
        {
            var next = Next;
            End.EndSection = null;
            End.StartSection = null;
            Start.StartSection = next;
            next.Start = Start;
            return next;
        }

        [Navigation]
        public string Guid 
        { 
            get => _guid;
            internal set => _guid = value;
        }

        public override string ToString()
        {
            // The Guid is left out of the text when the document-wide flag asks for it, which
            // gives stable text output.
            if (BrabeVelDocument.HideGuidsInPrint)
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: ", GetType().Name);
            else
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", GetType().Name, Guid);
        }
#pragma warning restore CA1506
    }

    /// <summary>
    /// A class for manipulating a collection of Section objects.
    /// </summary>
    public class SectionCollection : ContentCollection<Section>
    {
        internal SectionCollection(RangeBase range)
            : base(range)
        {
        }

        internal override ContentSource<Section> CreateCursor()
        {
            return new SectionEnumerator(this.Range);
        }
    }

    public class SectionBreak : ContentObject
    {
        static readonly Type[] _allowedParentTypes = new[]
        {
            typeof(Body),
            typeof(ControlContent),
        };

        /// <summary>
        /// The single entry is the enum's default value. The section break is allowed only at that
        /// control level.
        /// </summary>
        static readonly ContentControlLevel[] _contentControlLevels = new ContentControlLevel[1];

        /// <summary>
        /// The second base argument is passed as true for section breaks only, unlike Run.
        /// </summary>
        internal SectionBreak(Body parentBody)
            :base(parentBody, true)
        {
        }
        public Section PreviousSection => Start.EndSection;
        public Section NextSection => End.StartSection;

        internal override ContentKind ContentKind => ContentKind.SectionBreak;

        internal override Type[] AllowedParentTypes => _allowedParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => _contentControlLevels;

        internal override ContentObject Clone(Body document)
        {
            return new SectionBreak(document);
        }

        internal override void Remove(bool merge)
        {
            // Before the break is removed, the sections on either side are joined. The section
            // before the break takes over the next one's start marker. When there is no section
            // after the break, or none before it, nothing is rewired.
            End.StartSection?.Previous?.RemoveNextBoundary();
            base.Remove(merge);
        }

        internal override void AppendText(System.Text.StringBuilder sb)
        {
            // A section break appears as a single newline in extracted text.
            sb.Append('\n');
        }
    }
}
