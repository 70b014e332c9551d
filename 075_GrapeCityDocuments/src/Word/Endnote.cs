using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a basic unit of content, which provides note information.
    /// </summary>
    public class Endnote : ContentObject, Core.NoteEntry, IBrowsable<Endnote>
    {
        private readonly long id;
        private readonly Body body;
        private bool isAuto = false;

        internal Endnote(Body parent, long id)
            : base(parent, true)
        {
            this.id = id;
            // Each endnote owns a separate Body for its note text, separate from the body that
            // holds the anchor.
            body = new Body(parent.Document, BodyType.Endnote);
            // New endnotes use automatic numbering by default.
            IsAuto = true;
        }

        /// <summary>
        /// Gets the Endnote before the range in the body.
        /// </summary>
        [Core.Navigation]
        public Endnote Previous
        {
            get
            {
                return ParentBody.findPreviousContentByDoubleLinkedList<Endnote>(Start);
            }
        }

        /// <summary>
        /// Gets the Endnote after the range in the body.
        /// </summary>
        [Core.Navigation]
        public Endnote Next
        {
            get
            {
                // The search starts from End, whereas Previous searches from Start.
                return ParentBody.findNextContentByDoubleLinkedList<Endnote>(End);
            }
        }

        /// <summary>
        /// Gets the unique ID for an endnote.
        /// </summary>
        public long ID { get { return id; } }

        /// <summary>
        /// Gets the main text of an endnote.
        /// </summary>
        public Body Body
        {
            get
            {
                return body;
            }
        }

        /// <summary>
        /// Gets or sets whether automatic numbering is in effect for an endnote in an omml, mathml, or ooxml file.
        /// </summary>
        public bool IsAuto
        {
            get
            {
                return isAuto;
            }
            internal set
            {
                isAuto = value;
            }
        }

        /// <summary>
        /// Gets the reference to the run in which an endnote is anchored.
        /// </summary>
        public Run ParentRun => ParentContent as Run;

        internal override Core.ContentKind ContentKind => Core.ContentKind.EndnoteAnchor;

        internal override Type[] AllowedParentTypes => AllowedParents;

        /// <summary>
        /// An endnote anchor can only be placed inside a Run.
        /// </summary>
        static readonly Type[] AllowedParents = new Type[] { typeof(Run) };

        internal override void Insert(ContentObject dest, InsertLocation insertLocation, bool removeListNumbering = false, bool cloneIfRange = false)
        {
            base.Insert(dest, insertLocation, removeListNumbering, cloneIfRange);
            // Registers the endnote with the renderer under its ID after insertion, replacing any
            // existing entry with that ID.
            Document.EndnoteStore.NotesById[ID] = this;
        }

        internal override void Remove(bool removeEMArt)
        {
            base.Remove(removeEMArt);
            if (Document.EndnoteStore.NotesById.ContainsKey(ID))
                Document.EndnoteStore.NotesById.Remove(ID);
        }

        internal override ContentObject Clone(Body parent)
        {
            // The clone receives a new ID from the renderer rather than the source's ID, so both
            // can stay registered at once.
            var result = new Endnote(parent, parent.Document.EndnoteStore.NextId());

            // The note text is copied into the clone's own body with formatting included.
            this.Body.CopyTo(result.Body, InsertLocation.Start, FormattingCopyStrategy.Copy);
            result.IsAuto = this.IsAuto;
            result.IsCopied = IsCopied;
            return result;
        }

        bool _isCopied = false;
        internal bool IsCopied { get => _isCopied; set => _isCopied = value; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: ID: {1}", base.ToString(), ID);
        }
    }
}
