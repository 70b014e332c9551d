/*
 * Holds a document's note state: notes keyed by id, up to three separator notes, and two
 * string-keyed maps. FootnoteCollection.EnsureSeparator creates each missing SeparatorNote with an
 * id from NextFreeId, stores it in the matching property and adds it to NotesById. Footnote.Insert
 * and Remove keep footnotes in the same map, so ids from NextFreeId avoid both kinds.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    internal class DocumentNotes
    {
        private string tag;
        private readonly Dictionary<long, NoteEntry> notesById;
        private SeparatorNote separator;
        private SeparatorNote continuationSeparator;
        private SeparatorNote continuationNotice;
        private Dictionary<string, FormatDefinition> styleSets;
        private Dictionary<string, string> aliases;

        internal DocumentNotes()
        {
            this.notesById = new Dictionary<long, NoteEntry>();
            this.styleSets = new Dictionary<string, FormatDefinition>();
            this.aliases = new Dictionary<string, string>();
        }

        public string Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public Dictionary<long, NoteEntry> NotesById
        {
            get { return this.notesById; }
        }

        public SeparatorNote Separator
        {
            get { return this.separator; }
            set { this.separator = value; }
        }

        public SeparatorNote ContinuationSeparator
        {
            get { return this.continuationSeparator; }
            set { this.continuationSeparator = value; }
        }

        public SeparatorNote ContinuationNotice
        {
            get { return this.continuationNotice; }
            set { this.continuationNotice = value; }
        }

        internal Dictionary<string, FormatDefinition> StyleSets
        {
            get { return styleSets; }
            private set { this.styleSets = value; }
        }

        internal Dictionary<string, string> Aliases
        {
            get { return aliases; }
            private set { this.aliases = value; }
        }

        /// <summary>
        /// True once any of the three separator notes is set; footnotes in NotesById do not count.
        /// </summary>
        internal bool HasNotes
        {
            get { return this.Separator != null || this.ContinuationSeparator != null || this.ContinuationNotice != null; }
        }

        /// <summary>
        /// Probes upward from Count + 1 until it finds an unused id, so the result is always above
        /// the current count and never a key in use. With ids {1, 2, 5}, Count is 3 and 4 is
        /// returned; with no notes, 1 is returned.
        /// </summary>
        internal long NextFreeId()
        {
            long id = this.NotesById.Count;
            while (this.NotesById.ContainsKey(++id))
                ;
            return id;
        }
    }

    internal class SeparatorNote : NoteEntry
    {
        private readonly long id;
        private readonly Word.Body body;
        /// <summary>
        /// EnsureSeparator sets this only after the body has its paragraph, run and mark.
        /// </summary>
        private bool isInitialized;

        internal SeparatorNote(Word.DocumentBase document, long id, Word.BodyType type)
        {
            this.id = id;
            this.body = new Word.Body(document, type);
        }

        public long ID
        {
            get { return this.id; }
        }

        public Word.Body Body
        {
            get { return this.body; }
        }

        internal bool IsInitialized
        {
            get { return this.isInitialized; }
            set { this.isInitialized = value; }
        }
    }
}
