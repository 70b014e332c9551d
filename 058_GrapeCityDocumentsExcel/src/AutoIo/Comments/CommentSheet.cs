/*
 * Plain data holders for comment and note content, nested by reference. A sheet holds entries made
 * of runs, and an author group holds bodies with whole text and split lines. A group holds items
 * that carry replies, split into parts of runs, plus display options; a section holds blocks of
 * segments, and a note list holds note infos whose style and timing sit in separate objects. No
 * class validates or copies: each setter stores the reference or value it is given, and unset
 * fields stay null. Only CommentNoteInfo adds behaviour, creating its NoteStyle on the first
 * styled write.
 */
using System;
using System.Collections.Generic;

#pragma warning disable

namespace GrapeCity.Documents.Excel.AutoIo.Comments
{
    /// <summary>
    /// Pairs one author name with that author's entries; Comments is null until assigned, so
    /// readers must check before iterating.
    /// </summary>
    class CommentSheet
    {
        private string _Author;
        /// <summary>
        /// Held as IReadOnlyList, so callers cannot add or remove through this property. The setter
        /// still keeps the caller's list object, so later changes made through a mutable reference
        /// to it show up here.
        /// </summary>
        private IReadOnlyList<CommentEntry> _Comments;
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }
        public IReadOnlyList<CommentEntry> Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }
    }

    /// <summary>
    /// Same shape as CommentSheet, but its list holds CommentBody objects, which carry both whole
    /// text and split lines.
    /// </summary>
    class CommentAuthorGroup
    {
        private string _Author;
        private IReadOnlyList<CommentBody> _Comments;
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }
        public IReadOnlyList<CommentBody> Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }
    }

    class CommentBody
    {
        private string _Text;
        /// <summary>
        /// Kept beside Text with no code tying them together; setting one does not update the
        /// other, so writers must keep both consistent themselves.
        /// </summary>
        private IReadOnlyList<string> _Lines;
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public IReadOnlyList<string> Lines
        {
            get { return _Lines; }
            set { _Lines = value; }
        }
    }

    /// <summary>
    /// Named collection of CommentItem objects; the name is not checked for uniqueness here.
    /// </summary>
    class CommentGroup
    {
        private string _Name;
        private IReadOnlyList<CommentItem> _Items;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public IReadOnlyList<CommentItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }
    }

    class CommentItem
    {
        /// <summary>
        /// No format or uniqueness is enforced for the id, so duplicates are stored as given.
        /// </summary>
        private string _Id;
        private string _Author;
        /// <summary>
        /// Created and Modified are separate references; nothing here orders them or requires
        /// Modified to be set.
        /// </summary>
        private IntegerValue _Created;
        private string _Text;
        private IntegerValue _Modified;
        /// <summary>
        /// Each reply carries its own author and a list of parts, so a thread runs from item to
        /// replies to parts to runs.
        /// </summary>
        private IReadOnlyList<CommentReply> _Replies;
        /// <summary>
        /// Null until assigned, so consumers must handle a missing options object as well as null
        /// fields inside it.
        /// </summary>
        private CommentOptions _Options;
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }
        public IntegerValue Created
        {
            get { return _Created; }
            set { _Created = value; }
        }
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public IntegerValue Modified
        {
            get { return _Modified; }
            set { _Modified = value; }
        }
        public IReadOnlyList<CommentReply> Replies
        {
            get { return _Replies; }
            set { _Replies = value; }
        }
        public CommentOptions Options
        {
            get { return _Options; }
            set { _Options = value; }
        }
    }

    /// <summary>
    /// One reply in a thread; its Author is independent of the parent item's Author.
    /// </summary>
    class CommentReply
    {
        private string _Author;
        private IReadOnlyList<ReplyPart> _Parts;
        public string Author
        {
            get { return _Author; }
            set { _Author = value; }
        }
        public IReadOnlyList<ReplyPart> Parts
        {
            get { return _Parts; }
            set { _Parts = value; }
        }
    }

    class CommentTags
    {
        private string _Label;
        private IReadOnlyList<string> _Values;
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public IReadOnlyList<string> Values
        {
            get { return _Values; }
            set { _Values = value; }
        }
    }

    class CommentSection
    {
        private string _Title;
        private IReadOnlyList<CommentBlock> _Blocks;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public IReadOnlyList<CommentBlock> Blocks
        {
            get { return _Blocks; }
            set { _Blocks = value; }
        }
    }

    /// <summary>
    /// Titled list of CommentNoteInfo; each note keeps its style in its own NoteStyle object.
    /// </summary>
    class CommentNoteList
    {
        private string _Title;
        private IReadOnlyList<CommentNoteInfo> _Notes;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public IReadOnlyList<CommentNoteInfo> Notes
        {
            get { return _Notes; }
            set { _Notes = value; }
        }
    }

    /// <summary>
    /// Small standalone holders: nothing in this file refers to NoteAuthor, NoteColorInfo,
    /// NoteInitials, NoteFlags, NoteRange or NoteExtent.
    /// </summary>
    class NoteAuthor
    {
        private string _Name;
        private string _Value;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    class NoteColorInfo
    {
        private string _Label;
        private IntegerValue _Color;
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public IntegerValue Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
    }

    class NoteInitials
    {
        private string _Initials;
        private string _Marker;
        public string Initials
        {
            get { return _Initials; }
            set { _Initials = value; }
        }
        public string Marker
        {
            get { return _Marker; }
            set { _Marker = value; }
        }
    }

    /// <summary>
    /// Backing store for CommentNoteInfo's style accessors; Caption is the one field here that
    /// CommentNoteInfo does not expose.
    /// </summary>
    class NoteStyle
    {
        private string _Caption;
        private string _Label;
        private IntegerValue _Color;
        private string _Size;
        private IntegerValue _Border;
        private DoubleOrTextValue _Fill;
        public string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public IntegerValue Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
        public string Size
        {
            get { return _Size; }
            set { _Size = value; }
        }
        public IntegerValue Border
        {
            get { return _Border; }
            set { _Border = value; }
        }
        public DoubleOrTextValue Fill
        {
            get { return _Fill; }
            set { _Fill = value; }
        }
    }

    class NoteFlags
    {
        private string _Label;
        private DoubleOrTextValue _Flags;
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        public DoubleOrTextValue Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }
    }

    /// <summary>
    /// Start and End are plain strings; nothing here parses them or checks that Start comes before
    /// End.
    /// </summary>
    class NoteRange
    {
        private string _Start;
        private string _End;
        public string Start
        {
            get { return _Start; }
            set { _Start = value; }
        }
        public string End
        {
            get { return _End; }
            set { _End = value; }
        }
    }

    class NoteExtent
    {
        private string _Kind;
        private string _Value;
        public string Kind
        {
            get { return _Kind; }
            set { _Kind = value; }
        }
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    /// <summary>
    /// Flattens a note's style onto itself: Label, Color, Size, Border and Fill read and write
    /// through a private NoteStyle, while Text and Timing are stored directly.
    /// </summary>
    class CommentNoteInfo
    {
        /// <summary>
        /// Starts null and is created by the first styled setter. No code here assigns null to it
        /// afterwards, so once created it stays.
        /// </summary>
        private NoteStyle _Style;
        private string _Text;
        private CommentTiming _Timing;
        public string Label
        {
            // Null-conditional read: while no style exists, each style getter returns null instead
            // of throwing, so reading never creates a style.
            get { return _Style?.Label; }
            set
            {
                // On a fresh note, setting Color to c creates a new NoteStyle and stores c in it.
                // Label then still reads null, because the new style's Label was never set.
                // Assigning null to a style property also creates the style.
                if (_Style == null)
                    _Style = new NoteStyle();
                _Style.Label = value;
            }
        }
        public IntegerValue Color
        {
            get { return _Style?.Color; }
            set
            {
                if (_Style == null)
                    _Style = new NoteStyle();
                _Style.Color = value;
            }
        }
        public string Size
        {
            get { return _Style?.Size; }
            set
            {
                if (_Style == null)
                    _Style = new NoteStyle();
                _Style.Size = value;
            }
        }
        public IntegerValue Border
        {
            get { return _Style?.Border; }
            set
            {
                if (_Style == null)
                    _Style = new NoteStyle();
                _Style.Border = value;
            }
        }
        public DoubleOrTextValue Fill
        {
            get { return _Style?.Fill; }
            set
            {
                if (_Style == null)
                    _Style = new NoteStyle();
                _Style.Fill = value;
            }
        }
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        /// <summary>
        /// Unlike the style, Timing is not created on demand; it stays null until a CommentTiming
        /// is assigned.
        /// </summary>
        public CommentTiming Timing
        {
            get { return _Timing; }
            set { _Timing = value; }
        }
    }

    /// <summary>
    /// Ordered segments plus a marker string; the marker is stored alongside the list and is not
    /// applied to it here.
    /// </summary>
    class CommentBlock
    {
        private IReadOnlyList<CommentEntry2> _Segments;
        private string _Marker;
        public IReadOnlyList<CommentEntry2> Segments
        {
            get { return _Segments; }
            set { _Segments = value; }
        }
        public string Marker
        {
            get { return _Marker; }
            set { _Marker = value; }
        }
    }

    /// <summary>
    /// An ordered list of runs and a kind string, with no check tying the kind to the runs.
    /// </summary>
    class ReplyPart
    {
        private IReadOnlyList<CommentSet> _Runs;
        private string _Kind;
        public IReadOnlyList<CommentSet> Runs
        {
            get { return _Runs; }
            set { _Runs = value; }
        }
        public string Kind
        {
            get { return _Kind; }
            set { _Kind = value; }
        }
    }

    class CommentEntry
    {
        private IReadOnlyList<CommentAnchor> _Runs;
        private string _Text;
        public IReadOnlyList<CommentAnchor> Runs
        {
            get { return _Runs; }
            set { _Runs = value; }
        }
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
    }

    /// <summary>
    /// Every option is nullable, so null means not specified and stays distinct from false or zero.
    /// No range check applies: an Opacity of 1.5 or a negative ZOrder is stored as is.
    /// </summary>
    class CommentOptions
    {
        private bool? _Visible;
        private double? _Opacity;
        private string _Placement;
        private bool? _Locked;
        private int? _ZOrder;
        public bool? Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }
        public double? Opacity
        {
            get { return _Opacity; }
            set { _Opacity = value; }
        }
        public string Placement
        {
            get { return _Placement; }
            set { _Placement = value; }
        }
        public bool? Locked
        {
            get { return _Locked; }
            set { _Locked = value; }
        }
        public int? ZOrder
        {
            get { return _ZOrder; }
            set { _ZOrder = value; }
        }
    }

    /// <summary>
    /// Origin, Duration and Scale are independent; a null Duration or Scale marks that value as
    /// absent, and nothing here combines them.
    /// </summary>
    class CommentTiming
    {
        private string _Origin;
        private long? _Duration;
        private double? _Scale;
        public string Origin
        {
            get { return _Origin; }
            set { _Origin = value; }
        }
        public long? Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }
        public double? Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }
    }
}
