/*
 * Plain data holders describe comment threads. A CommentSet names one CommentThread, the thread
 * holds an id and an ordered list of CommentEntry2 items, and each entry pairs text with a
 * CommentBody2. CommentBody2 and CommentAnchor store several properties in a private helper
 * object, NoteStyle or CommentItem, that is created on the first write, so those properties read
 * null until then. The other properties are plain fields or list references, stored as given.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Comments
{
    /// <summary>
    /// Five properties forward to one NoteStyle created on first write, so setting any of them
    /// brings it into being. Note and Visual are separate fields that never create it.
    /// </summary>
    internal class CommentBody2
    {
        private NoteAuthor author;
        private NoteColorInfo colorInfo;
        private NoteInitials initials;
        private NoteStyle style;
        private NoteFlags flags;
        private NoteRange range;
        private NoteExtent extent;
        private string note;
        private CommentTiming visual;

        public string Title
        {
            get
            {
                // Reading the field once into a local keeps the null test and the member read on
                // the same object. A body that has only had Note or Visual set still returns null
                // here.
                NoteStyle style = this.style;
                return style != null ? style.Label : (string)null;
            }
            set
            {
                // The style is created even when the assigned value is null. The getter then
                // returns that null, which reads the same as never set.
                if (this.style == null)
                    this.style = new NoteStyle();
                this.style.Label = value;
            }
        }

        public IntegerValue TitleColor
        {
            get
            {
                NoteStyle style = this.style;
                return style != null ? style.Color : (IntegerValue)null;
            }
            set
            {
                if (this.style == null)
                    this.style = new NoteStyle();
                this.style.Color = value;
            }
        }

        public string Caption
        {
            get
            {
                NoteStyle style = this.style;
                return style != null ? style.Size : (string)null;
            }
            set
            {
                if (this.style == null)
                    this.style = new NoteStyle();
                this.style.Size = value;
            }
        }

        public IntegerValue CaptionColor
        {
            get
            {
                NoteStyle style = this.style;
                return style != null ? style.Border : (IntegerValue)null;
            }
            set
            {
                if (this.style == null)
                    this.style = new NoteStyle();
                this.style.Border = value;
            }
        }

        public DoubleOrTextValue Emphasis
        {
            get
            {
                NoteStyle style = this.style;
                return style != null ? style.Fill : (DoubleOrTextValue)null;
            }
            set
            {
                if (this.style == null)
                    this.style = new NoteStyle();
                this.style.Fill = value;
            }
        }

        /// <summary>
        /// A plain field, independent of the style-backed properties above, so a body may carry a
        /// note with no style object at all.
        /// </summary>
        public string Note
        {
            get => this.note;
            set => this.note = value;
        }

        public CommentTiming Visual
        {
            get => this.visual;
            set => this.visual = value;
        }
    }

    /// <summary>
    /// Both members are independent. An entry may carry text with no body, or a body with no text,
    /// and nothing here checks either.
    /// </summary>
    internal class CommentEntry2
    {
        private CommentBody2 body;
        private string text;

        public CommentBody2 Body
        {
            get => this.body;
            set => this.body = value;
        }

        public string Text
        {
            get => this.text;
            set => this.text = value;
        }
    }

    /// <summary>
    /// Entries keeps the caller's list reference without copying. Order and contents are whatever
    /// that list holds, and null is kept as null.
    /// </summary>
    internal class CommentThread
    {
        private CommentNoteList noteList;
        private CommentTags tags;
        private System.Collections.Generic.IReadOnlyList<CommentEntry2> entries;
        private string threadId;

        public System.Collections.Generic.IReadOnlyList<CommentEntry2> Entries
        {
            get => this.entries;
            set => this.entries = value;
        }

        public string ThreadId
        {
            get => this.threadId;
            set => this.threadId = value;
        }
    }

    /// <summary>
    /// Pairs a name with a single thread reference. Because the setter only stores the reference,
    /// several sets can point at the same thread object.
    /// </summary>
    internal class CommentSet
    {
        private string name;
        private CommentThread thread;

        public string Name
        {
            get => this.name;
            set => this.name = value;
        }

        public CommentThread Thread
        {
            get => this.thread;
            set => this.thread = value;
        }
    }

    /// <summary>
    /// Five properties forward to one CommentItem created on first write, while Notes and AnchorId
    /// are plain fields that never create it. Any forwarded property read before that first write
    /// returns null.
    /// </summary>
    internal class CommentAnchor
    {
        private CommentBody body;
        private CommentItem item;
        private System.Collections.Generic.IReadOnlyList<CommentNote> notes;
        private string anchorId;

        public string FontName
        {
            get
            {
                CommentItem item = this.item;
                return item != null ? item.Author : (string)null;
            }
            set
            {
                if (this.item == null)
                    this.item = new CommentItem();
                this.item.Author = value;
            }
        }

        public IntegerValue FontColor
        {
            get
            {
                CommentItem item = this.item;
                return item != null ? item.Created : (IntegerValue)null;
            }
            set
            {
                if (this.item == null)
                    this.item = new CommentItem();
                this.item.Created = value;
            }
        }

        public string Alignment
        {
            get
            {
                CommentItem item = this.item;
                return item != null ? item.Text : (string)null;
            }
            set
            {
                if (this.item == null)
                    this.item = new CommentItem();
                this.item.Text = value;
            }
        }

        public IntegerValue BackColor
        {
            get
            {
                CommentItem item = this.item;
                return item != null ? item.Modified : (IntegerValue)null;
            }
            set
            {
                if (this.item == null)
                    this.item = new CommentItem();
                this.item.Modified = value;
            }
        }

        /// <summary>
        /// Passes the CommentOptions object through unchanged, with the same lazy creation as the
        /// other item-backed properties.
        /// </summary>
        public CommentOptions Size
        {
            get
            {
                CommentItem item = this.item;
                return item != null ? item.Options : (CommentOptions)null;
            }
            set
            {
                if (this.item == null)
                    this.item = new CommentItem();
                this.item.Options = value;
            }
        }

        public System.Collections.Generic.IReadOnlyList<CommentNote> Notes
        {
            get => this.notes;
            set => this.notes = value;
        }

        public string AnchorId
        {
            get => this.anchorId;
            set => this.anchorId = value;
        }
    }

    /// <summary>
    /// Pairs note text with a CommentReply stored under Author. Both are plain fields with no
    /// checks.
    /// </summary>
    internal class CommentNote
    {
        private string text;
        private CommentReply author;

        public string Text
        {
            get => this.text;
            set => this.text = value;
        }

        public CommentReply Author
        {
            get => this.author;
            set => this.author = value;
        }
    }
}
