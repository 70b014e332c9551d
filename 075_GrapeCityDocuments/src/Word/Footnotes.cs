using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a Footnote.
    /// </summary>
    /// <seealso cref="Document.Footnotes" />
    public class Footnote : ContentObject, Core.NoteEntry, IBrowsable<Footnote>
    {
        /// <summary>
        /// The ID is the key in the document's NotesById table, and it stays fixed for the life of
        /// the object.
        /// </summary>
        private readonly long id;
        private readonly Body body;
        private bool isAuto;
        private bool isAttached;

        internal Footnote(Body parentBody, long id)
            : base(parentBody, true)
        {
            this.id = id;
            // Every footnote has its own body of type Footnote. Collection lookups check that type
            // to skip other entries.
            this.body = new Body(parentBody.Document, BodyType.Footnote);
            this.IsAuto = true;
        }

        private static readonly Type[] contentTypes = new Type[] { typeof(Run) };

        /// <summary>
        /// Gets the previous <see cref="Footnote" /> object that is in the same <see cref="Body" /> as this <see cref="Footnote" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="Footnote" /> 
        /// and then use these values in <see cref="Body.GetPrevious&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public Footnote Previous
        {
            get
            {
                return ParentBody.findPreviousContentByDoubleLinkedList<Footnote>(this.Start, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// Gets the next <see cref="Footnote" /> object that is in the same <see cref="Body" /> as this <see cref="Footnote" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="Footnote" />
        /// and then use these values in <see cref="Body.GetNext&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public Footnote Next
        {
            get
            {
                return ParentBody.findNextContentByDoubleLinkedList<Footnote>(this.End, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// Identifier of the footnote.
        /// </summary>
        public long ID
        {
            get { return id; }
        }

        /// <summary>
        /// Content of the footnote.
        /// </summary>
        public Body Body
        {
            get { return this.body; }
        }

        /// <summary>
        /// Specifies whether footnote numbering is automatic.
        /// </summary>
        public bool IsAuto
        {
            get { return this.isAuto; }
            internal set { this.isAuto = value; }
        }

        /// <summary>
        /// The <see cref="Run" /> that contains this <see cref="Footnote" />.
        /// </summary>
        public Run ParentRun
        {
            get
            {
                return ParentContent as Run;
            }
        }

        internal override Core.ContentKind ContentKind
        {
            get { return Core.ContentKind.w; }
        }

        internal override Type[] AllowedParentTypes
        {
            get { return contentTypes; }
        }

        internal override void Insert(ContentObject target, InsertLocation location, bool validateParent = false, bool parentAsTarget = false)
        {
            // Registers the footnote by ID once it is placed. A later entry with the same ID
            // overwrites the earlier one.
            base.Insert(target, location, validateParent, parentAsTarget);
            this.Document.FootnoteStore.NotesById[this.ID] = this;
        }

        internal override void Remove(bool fixOwner)
        {
            base.Remove(fixOwner);
            // The check keeps removal harmless when the footnote was never registered.
            if (this.Document.FootnoteStore.NotesById.ContainsKey(this.ID))
                this.Document.FootnoteStore.NotesById.Remove(this.ID);
        }

        internal override ContentObject Clone(Body parentBody)
        {
            // A clone gets a new free ID so it cannot collide with the source in NotesById. Its
            // body content is copied with formatting.
            Footnote copy = new Footnote(parentBody, parentBody.Document.FootnoteStore.NextFreeId());
            this.Body.CopyTo(copy.Body, InsertLocation.Start, FormattingCopyStrategy.Copy);
            copy.IsAuto = this.IsAuto;
            copy.IsAttached = this.IsAttached;
            return copy;
        }

        internal bool IsAttached
        {
            get { return this.isAttached; }
            set { this.isAttached = value; }
        }

        public override string ToString()
        {
            return $"{base.ToString()}: ID: {ID}";
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="Footnote" /> objects in a <see cref="RangeBase" /> object.
    /// </summary>
    /// <seealso cref="Paragraph.Footnotes" />
    /// <seealso cref="Field.Footnotes" />
    /// <seealso cref="Document.Footnotes" />
    public class FootnoteCollection : ContentObjectCollection<Footnote>
    {
        internal FootnoteCollection(RangeBase ownerRange)
            : base(ownerRange)
        { }

        /// <summary>
        /// The item source factory lets a caller supply which footnotes the collection lists.
        /// </summary>
        internal FootnoteCollection(RangeBase ownerRange, Func<Core.ContentSource<Footnote>> ct_items)
            : base(ownerRange, ct_items)
        { }

        /// <summary>
        /// Gets the separator for footnotes. 
        /// </summary>
        public Body Separator
        {
            get
            {
                // Reading this property creates the separator note on first access, so a getter
                // can change the document.
                this.EnsureSeparator(BodyType.FootnoteSeparator);
                return this.Range.Document.FootnoteStore.Separator.Body;
            }
        }

        /// <summary>
        /// Gets the continuation separator for footnotes. 
        /// </summary>
        public Body ContinuationSeparator
        {
            get
            {
                this.EnsureSeparator(BodyType.FootnoteContinuationSeparator);
                return this.Range.Document.FootnoteStore.ContinuationSeparator.Body;
            }
        }

        /// <summary>
        /// Gets the continuation notice for footnotes. 
        /// </summary>
        public Body ContinuationNotice
        {
            get
            {
                this.EnsureSeparator(BodyType.FootnoteContinuationNotice);
                return this.Range.Document.FootnoteStore.ContinuationNotice.Body;
            }
        }

        /// <summary>
        /// Gets the <see cref="Footnote" /> object from the collection with the specified <see cref="Footnote.ID" />.
        /// </summary>
        /// <returns>The <see cref="Footnote" /> object from the collection with the specified <see cref="Footnote.ID" />.</returns>
        /// <exception cref="KeyNotFoundException">
        /// The collection does not contain a footnote with the specified id.
        /// </exception>
        /// <seealso cref="Contains(long)" />
        public Footnote GetByID(long id)
        {
            // Throws KeyNotFoundException when the ID is not registered at all.
            var footnote = this.Range.Document.FootnoteStore.NotesById[id];
            
            // we should not return any cloned or from a paragraph deleted footnote
            foreach (Footnote f in this)
                if (f.ID == footnote.ID && f.Body.Type == BodyType.Footnote)
                    return footnote as Footnote;
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Determines whether the collection contains a <see cref="Footnote" /> object with the specified <see cref="Footnote.ID" />.
        /// </summary>
        /// <returns><c>True</c> if collection contains the specified <see cref="Footnote" />; <c>false</c> otherwise.</returns>
        /// <seealso cref="GetByID(long)" />
        public bool Contains(long id)
        {
            // Checks the table first so that IDs that were never registered skip the scan.
            if (!this.Range.Document.FootnoteStore.NotesById.ContainsKey(id))
                return false;
            
            // we should not return any cloned or from a paragraph deleted footnote
            foreach (Footnote f in this)
                if (f.ID == id && f.Body.Type == BodyType.Footnote)
                    return true;
            return false;
        }

        /// <summary>
        /// Creates a <see cref="Footnote" /> object that represents a footnote at the end of this <see cref="FootnoteCollection" />.
        /// When a footnote is created, the footnote mark is placed in the text in a <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a footnote mark <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <param name="text">Text content of the footnote.</param>
        public Footnote Add(string text = null)
        {
            return Insert(text, InsertLocation.End);
        }

        /// <summary>
        /// Creates an empty <see cref="Footnote" /> object that represents a footnote in the specified location.
        /// </summary>
        /// <param name="location"> Where to insert the specified footnote relative to this <see cref="FootnoteCollection" />.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Insert(string, InsertLocation)" />
        /// <seealso cref="Add(string)" />
        public Footnote Insert(InsertLocation location)
        {
            return Insert((string)null, location);
        }

        /// <summary>
        /// Creates a <see cref="Footnote" /> object that represents a footnote in the specified location.
        /// When a footnote is created, the footnote mark is placed in the text in a <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a footnote mark <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <param name="text">Text content of the footnote.</param>
        /// <param name="location"> Where to insert the specified footnote relative to this <see cref="FootnoteCollection" />.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Insert(InsertLocation)" />
        /// <seealso cref="Add(string)" />
        /// <seealso cref="BuiltInStyle.FootnoteReference"/>
        /// <seealso cref="BuiltInStyle.FootnoteText"/>
        public Footnote Insert(string text, InsertLocation location)
        {
            // The mark in the body is an automatic reference mark, which leaves IsAuto true.
            Footnote footnote = this.CreateFootnote(null, location);
            Run run = this.CreateBodyRun(footnote.Body, text);
            new FootnoteReferenceMark(footnote.Body).Insert(run, InsertLocation.End, false);
            return footnote;
        }

        /// <summary>
        /// Creates a numbered <see cref="Footnote" /> object that represents a footnote at the end of this <see cref="FootnoteCollection" /> with the specified mark.
        /// When a footnote is created, the footnote mark is placed in the text in a text <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a footnote mark <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <param name="text">Text content of the footnote.</param>
        /// <param name="reference">The footnote text content.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Add(string, char, string)" />
        /// <seealso cref="Insert(string, string, InsertLocation)" />
        public Footnote Add(string text, string reference)
        {
            return Insert(text, reference, InsertLocation.End);
        }

        /// <summary>
        /// Creates a numbered <see cref="Footnote" /> object that represents a footnote at the specified location with the specified mark.
        /// When a footnote is created, the footnote mark is placed in the text in a text <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a footnote mark <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <param name="text">Text content of the footnote.</param>
        /// <param name="reference">The footnote text content.</param>
        /// <param name="location">Where to insert the specified footnote relative to this <see cref="FootnoteCollection" />.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Add(string, string)" />
        /// <seealso cref="Insert(string, char, string, InsertLocation)" />
        public Footnote Insert(string text, string reference, InsertLocation location)
        {
            // A custom mark must be non-empty, because its text becomes both the reference run and
            // the mark inside the body.
            if (string.IsNullOrEmpty(reference))
                throw new ArgumentException(string.Format(Core.LocalizedMessages.Message043, nameof(reference)));
            Footnote footnote = this.CreateFootnote(reference, location);
            Run run = this.CreateBodyRun(footnote.Body, text);
            new Text(footnote.Body, reference).Insert(run, InsertLocation.End, false);
            // A custom mark turns off automatic numbering.
            footnote.IsAuto = false;
            return footnote;
        }

        /// <summary>
        /// Creates a <see cref="Footnote" /> object that represents a footnote at the end of this <see cref="FootnoteCollection" /> with the specified mark and font name.
        /// When a footnote is created, the footnote mark is placed in the text in a text and symbol <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the footnote <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a symbol <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <param name="text">Text content of the footnote.</param>
        /// <param name="referenceCharacter">The footnote text character.</param>
        /// <param name="referenceFontName">The footnote text font.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Insert(string, char, string, InsertLocation)" />
        /// <seealso cref="Add(string, string)" />
        public Footnote Add(string text, char referenceCharacter, string referenceFontName)
        {
            return Insert(text, referenceCharacter, referenceFontName, InsertLocation.End);
        }

        /// <summary>
        /// Creates a <see cref="Footnote" /> object that represents a footnote at the specified location with the specified mark and font name.
        /// When a footnote is created, the footnote mark is placed in the text in a text and symbol <see cref="Run"/> with a <see cref="BuiltInStyle.FootnoteReference"/> character style,
        /// and the footnote <see cref="Footnote.Body"/> of the footnote contains a <see cref="Text"/> object and a symbol <see cref="Run"/> with 
        /// <see cref="BuiltInStyle.FootnoteReference"/> and <see cref="BuiltInStyle.FootnoteText"/> styles, respectively.
        /// </summary>
        /// <param name="text">Text content of the footnote.</param>
        /// <param name="referenceCharacter">The footnote text character.</param>
        /// <param name="referenceFontName">The footnote text font.</param>
        /// <param name="location">Where to insert the specified footnote relative to this <see cref="FootnoteCollection" />.</param>
        /// <returns>A <see cref="Footnote" /> object that represents the footnote.</returns>
        /// <seealso cref="Add(string, char, string)" />
        /// <seealso cref="Insert(string, string, InsertLocation)" />
        public Footnote Insert(string text, char referenceCharacter, string referenceFontName, InsertLocation location)
        {
            Footnote footnote = this.CreateFootnote(null, location);

            // The symbol goes into the reference run in the main text, so the reference shows the
            // symbol.
            var s1 = new Symbol(this.Range.OwnerBody, referenceCharacter, referenceFontName);
            s1.Insert(footnote.ParentRun, InsertLocation.End, false);

            Run run = this.CreateBodyRun(footnote.Body, text);
            // The body gets its own Symbol object, because content objects belong to a single
            // body.
            new Symbol(footnote.Body, referenceCharacter, referenceFontName).Insert(run, InsertLocation.End, false);
            footnote.IsAuto = false;
            return footnote;
        }

        internal bool TryInsert(InsertLocation location, out Exception error)
        {
            return this.Range.Runs.TryInsert(location, out error);
        }

        private Footnote CreateFootnote(string reference, InsertLocation location)
        {
            // The separators are created before the first footnote, so a document that has
            // footnotes always has all three separator notes.
            this.EnsureSeparators();
            var run = this.Range.Runs.Insert(reference, location);
            // The reference run is inserted at the given location and styled before the footnote
            // object is attached to it.
            run.Style = this.Range.Document.Styles[BuiltInStyleId.FootnoteReference];
            Footnote footnote = new Footnote(this.Range.OwnerBody, this.NextNoteId());
            // The footnote goes at the end of its run, after any reference text.
            footnote.Insert(run, InsertLocation.End, true, false);
            footnote.IsAttached = true;
            return footnote;
        }

        /// <summary>
        /// Adds the text paragraph with the FootnoteText style, then puts an empty reference-styled
        /// run at the start of the first paragraph to hold the mark.
        /// </summary>
        private Run CreateBodyRun(Body body, string text)
        {
            StyleCollection styles = this.Range.Document.Styles;
            Text.InsertAtEnd(body, text, styles[BuiltInStyleId.FootnoteText]);
            return body.Paragraphs.First.GetRange().Runs.Insert(styles[BuiltInStyleId.FootnoteReference], InsertLocation.Start);
        }

        private void EnsureSeparators()
        {
            EnsureSeparator(BodyType.FootnoteSeparator);
            EnsureSeparator(BodyType.FootnoteContinuationSeparator);
            EnsureSeparator(BodyType.FootnoteContinuationNotice);
        }

        /// <summary>
        /// Gets or lazily builds the separator note of the given type, together with a single
        /// paragraph and a single run. Any other body type gives a null result, and a new note is
        /// then built but stored in no slot.
        /// </summary>
        private Core.SeparatorNote EnsureSeparator(BodyType type)
        {
            Core.DocumentNotes notes = this.Range.Document.FootnoteStore;
            Core.SeparatorNote note = null;
            switch (type)
            {
                case BodyType.FootnoteContinuationNotice: note = notes.ContinuationNotice; break;
                case BodyType.FootnoteContinuationSeparator: note = notes.ContinuationSeparator; break;
                case BodyType.FootnoteSeparator: note = notes.Separator; break;
            }
            if (note == null)
            {
                note = new Core.SeparatorNote(this.Range.Document, this.NextNoteId(), type);
                var p1 = note.Body.Paragraphs.Add();
                Spacing sp = p1.Format.Spacing;
                // Zero space after and single automatic line spacing keep the separator paragraph
                // compact.
                sp.SpaceAfter = 0;
                sp.LineSpacingRule = LineSpacingRule.Auto;
                sp.LineSpacing = 1;
                var r1 = new Run(note.Body);
                r1.Insert(p1, InsertLocation.End, false);
                switch (type)
                {
                    case BodyType.FootnoteContinuationNotice: notes.ContinuationNotice = note; break;
                    case BodyType.FootnoteContinuationSeparator:
                        // Only the two separator types get a mark character; the continuation
                        // notice keeps an empty run.
                        new ContinuationSeparatorMark(note.Body).Insert(r1, InsertLocation.End, false);
                        notes.ContinuationSeparator = note;
                        break;
                    case BodyType.FootnoteSeparator:
                        new SeparatorMark(note.Body).Insert(r1, InsertLocation.End, false);
                        notes.Separator = note;
                        break;
                }
                // Separator notes share the ID space with footnotes so that NextFreeId skips their
                // IDs too.
                notes.NotesById.Add(note.ID, note);
                // The note is flagged as initialized only after it has been stored and registered.
                note.IsInitialized = true;
            }
            return note;
        }

        private long NextNoteId()
        {
            return this.Range.Document.FootnoteStore.NextFreeId();
        }
    }
}
