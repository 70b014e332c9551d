/*
 * Decides where ranges may be inserted, and models several kinds of Word body content:
 * unrecognised content, bidirectional overrides, the body itself and bookmarks.
 * RangeInsertionRules compares a range's location with another range and looks the result up in a
 * blocked-relation list chosen by the insert location. UnknownContent and BidirectionalOverride
 * live in a body's marker chain, and their Previous/Next walk that chain through the body's
 * double-linked-list finders. Body owns per-body registries: bookmarks by name, editable ranges,
 * named formats and values, and content control ids. Bookmark and BookmarkCollection keep the name
 * registry current: a bookmark is registered through ClearState after it is inserted and
 * unregistered through ResetState when its marks are removed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq.Expressions;
using System.Text;
using System.Globalization;

using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Holds no state: each InsertLocation maps to an array of LocationRelation values that forbid
    /// insertion, and CanInsertRange answers by checking membership in that array.
    /// </summary>
    internal static class RangeInsertionRules
    {
        /// <summary>
        /// Relations of range to other that block insertion Before. Equal is listed, but
        /// CanInsertRange lets it through when the range spans a parent boundary.
        /// </summary>
        private static readonly GrapeCity.Documents.Word.LocationRelation[] BlockedBefore =
            new[]
            {
                GrapeCity.Documents.Word.LocationRelation.Unrelated,
                GrapeCity.Documents.Word.LocationRelation.Equal,
                GrapeCity.Documents.Word.LocationRelation.ContainsStart,
                GrapeCity.Documents.Word.LocationRelation.InsideEnd,
                GrapeCity.Documents.Word.LocationRelation.Inside,
                GrapeCity.Documents.Word.LocationRelation.AdjacentBefore,
                GrapeCity.Documents.Word.LocationRelation.Before,
                GrapeCity.Documents.Word.LocationRelation.OverlapsAfter,
                GrapeCity.Documents.Word.LocationRelation.AdjacentAfter,
                GrapeCity.Documents.Word.LocationRelation.After,
            };

        /// <summary>
        /// Unlike BlockedBefore, this list has ContainsEnd and OverlapsBefore instead of
        /// ContainsStart and OverlapsAfter, leaves out AdjacentAfter, and Equal has no exception
        /// here.
        /// </summary>
        private static readonly GrapeCity.Documents.Word.LocationRelation[] BlockedAfter =
            new[]
            {
                GrapeCity.Documents.Word.LocationRelation.Unrelated,
                GrapeCity.Documents.Word.LocationRelation.Equal,
                GrapeCity.Documents.Word.LocationRelation.ContainsEnd,
                GrapeCity.Documents.Word.LocationRelation.InsideEnd,
                GrapeCity.Documents.Word.LocationRelation.Inside,
                GrapeCity.Documents.Word.LocationRelation.AdjacentBefore,
                GrapeCity.Documents.Word.LocationRelation.OverlapsBefore,
                GrapeCity.Documents.Word.LocationRelation.Before,
                GrapeCity.Documents.Word.LocationRelation.After,
            };

        /// <summary>
        /// For Start insertion only disjoint or merely adjacent relations are blocked. Any overlap
        /// or containment, Equal included, is accepted.
        /// </summary>
        private static readonly GrapeCity.Documents.Word.LocationRelation[] BlockedAtStart =
            new[]
            {
                GrapeCity.Documents.Word.LocationRelation.Unrelated,
                GrapeCity.Documents.Word.LocationRelation.AdjacentBefore,
                GrapeCity.Documents.Word.LocationRelation.Before,
                GrapeCity.Documents.Word.LocationRelation.AdjacentAfter,
                GrapeCity.Documents.Word.LocationRelation.After,
            };

        /// <summary>
        /// End shares the very same array instance as Start, so both locations always accept and
        /// reject the same relations.
        /// </summary>
        private static readonly GrapeCity.Documents.Word.LocationRelation[] BlockedAtEnd = BlockedAtStart;

        /// <summary>
        /// Computes the relation once, then picks the table for the location. For example, location
        /// Before with relation Inside is rejected because Inside is in BlockedBefore, while Start
        /// with Inside is accepted because BlockedAtStart lacks it.
        /// </summary>
        public static bool CanInsertRange(GrapeCity.Documents.Word.RangeBase range, GrapeCity.Documents.Word.RangeBase other,
            GrapeCity.Documents.Word.InsertLocation location)
        {
            // The tables are written against the relation of range to other, so swapping the two
            // arguments can change the answer.
            var relation = range.CompareLocationWith(other);

            switch (location)
            {
                case GrapeCity.Documents.Word.InsertLocation.Before:
                {
                    // Equal is in BlockedBefore, so without the second clause an equal range could
                    // never go Before. The clause admits it only when SpansParentBoundary is true.
                    return
                        !BlockedBefore.Contains(relation) ||
                        (relation == GrapeCity.Documents.Word.LocationRelation.Equal &&
                         RangeInsertionRules.SpansParentBoundary(range));
                }
                case GrapeCity.Documents.Word.InsertLocation.After: return !BlockedAfter.Contains(relation);
                case GrapeCity.Documents.Word.InsertLocation.Start: return !RangeInsertionRules.BlockedAtStart.Contains(relation);
                case GrapeCity.Documents.Word.InsertLocation.End: return !RangeInsertionRules.BlockedAtEnd.Contains(relation);
                // Any other InsertLocation value is not checked and is accepted.
                default: return true;
            }
        }

        /// <summary>
        /// Returns true only if the start content has a parent, the end's parent differs from it,
        /// and the content found between Start and End is not that start parent. Example: start in
        /// a paragraph P1 and end in P2 passes the first two tests, and the result then depends on
        /// the subcontent comparison with P1.
        /// </summary>
        private static bool SpansParentBoundary(GrapeCity.Documents.Word.RangeBase range)
        {
            // A marker with no Content yields a null parent through the null-conditional operator
            // instead of throwing.
            var startParent = range.Start.Content?.ParentContent;
            var endParent = range.End.Content?.ParentContent;

            // A null start parent returns false at once; this also covers the case where both
            // parents are null.
            if (startParent == null)
            {
                return false;
            }

            // Start and end sit in the same container, so the range does not cross a boundary.
            if (startParent == endParent)
            {
                return false;
            }

            // If subcontent over Start..End returns the start's parent itself, the range counts as
            // not spanning and false is returned.
            return range.subcontent<GrapeCity.Documents.Word.ContentObject>(range.Start, range.End, null, false) != startParent;
        }
    }
}

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Holds a ContentKind fixed at construction and an optional XML source exposed as OuterXml.
    /// Splitting returns the same instance, cloning copies kind, IsWhole and XML, and structural
    /// matching compares the XML text only.
    /// </summary>
    public class UnknownContent : ContentObject, IBrowsable<UnknownContent>
    {
        /// <summary>
        /// Set only by the constructor and carried into copies by Clone.
        /// </summary>
        private readonly ContentKind kind;
        /// <summary>
        /// May be null; OuterXml is then null as well.
        /// </summary>
        private AdjustValueCollection xmlSource;

        #region ** ctor

        /// <summary>
        /// isWhole goes to the base; Clone passes base.IsWhole back in, so copies keep it.
        /// </summary>
        internal UnknownContent(Body parentBody, bool isWhole, ContentKind kind)
            : base(parentBody, isWhole)
        {
            this.kind = kind;
        }

        #endregion ** ctor

        #region ** object model

        /// <summary>
        /// Walks the body's marker chain back from Start to the nearest UnknownContent, passing
        /// MarkerType.End. Next walks forward from End with MarkerType.Start. Both pass a null
        /// filter argument.
        /// </summary>
        public UnknownContent Previous => ParentBody.findPreviousContentByDoubleLinkedList<UnknownContent>(Start, null, MarkerType.End);

        public UnknownContent Next => ParentBody.findNextContentByDoubleLinkedList<UnknownContent>(End, null, MarkerType.Start);

        public string OuterXml => XmlSource?.OuterXml;

        #endregion ** object model

        #region ** internal classification

        internal ContentKind Kind => kind;

        #endregion ** internal classification

        #region ** internal object model

        internal AdjustValueCollection XmlSource
        {
            get { return xmlSource; }
            set { xmlSource = value; }
        }

        /// <summary>
        /// Returns this instance rather than a copy, unlike BidirectionalOverride, whose Split2
        /// clones.
        /// </summary>
        internal override ContentObject Split2() => this;

        internal override ContentCategory ParentRelation => ContentCategory.Container;

        /// <summary>
        /// Calls Clone on the XML source instead of assigning the same reference; a null source
        /// stays null.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            return new UnknownContent(body, base.IsWhole, this.Kind) { XmlSource = XmlSource?.Clone() };
        }

        /// <summary>
        /// Two unknown contents match when their OuterXml strings are equal, which includes both
        /// being null.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            UnknownContent q = other as UnknownContent;
            return OuterXml == q.OuterXml;
        }

        #endregion ** internal object model
    }

    public class UnknownContentCollection : ContentObjectCollection<UnknownContent>
    {
        internal UnknownContentCollection(RangeBase range)
            : base(range)
        {
        }

        internal UnknownContentCollection(RangeBase range, Func<ContentSource<UnknownContent>> source)
            : base(range, source)
        {
        }
    }

    #region BidirectionalOverride

    /// <summary>
    /// An inline formatted container whose Value sets the text direction and mirrors it into
    /// Font.RightToLeft. Each Add* helper goes through GetRange() and that range's typed
    /// collection, so new content is inserted relative to this override's own range.
    /// </summary>
    public class BidirectionalOverride : FormattedContentObject, IBrowsable<BidirectionalOverride>
    {
        /// <summary>
        /// Created lazily by the Font property; HasCustomFont uses its non-null state as one
        /// signal.
        /// </summary>
        private Font font;
        private BiDirection direction;

        #region ** ctor

        public BidirectionalOverride(Body parentBody)
            : base(parentBody)
        {
        }

        #endregion ** ctor

        #region ** object model

        /// <summary>
        /// The getter returns only the stored field, so setting Font.RightToLeft directly does not
        /// change Value.
        /// </summary>
        public BiDirection Value
        {
            get {  return direction; }
            set
            {
                direction = value;
                // RightToLeft maps to true and any other direction to false. Reading Font here
                // creates the font object, so after any Value assignment HasCustomFont is true.
                Font.RightToLeft = direction == BiDirection.RightToLeft;
            }
        }

        /// <summary>
        /// Delegates to the body's splitRight with this override, the child and the location;
        /// virtual so subclasses can change it.
        /// </summary>
        public virtual BidirectionalOverride Split(ContentObject child, InsertLocation location)
        {
            return ParentBody.splitRight(this, child, location);
        }

        /// <summary>
        /// Every Add* helper from here on builds a fresh range for this object with GetRange() and
        /// forwards the arguments unchanged, so placement follows the target collection's Add.
        /// </summary>
        public SimpleField AddSimpleField(string code)
        {
            return GetRange().SimpleFields.Add(code);
        }

        public SimpleField AddSimpleField(string code, string result)
        {
            return GetRange().SimpleFields.Add(code, result);
        }

        public Hyperlink AddHyperlink()
        {
            return GetRange().Hyperlinks.Add();
        }

        public Hyperlink AddHyperlink(string anchor, string text, string screenTip = null, string target = null)
        {
            return GetRange().Hyperlinks.Add(anchor, text, screenTip, target);
        }

        public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = null,
            string target = null)
        {
            return GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);
        }

        /// <summary>
        /// Nesting is permitted because BidirectionalOverride is itself one of ParentTypes.
        /// </summary>
        public BidirectionalOverride AddBidirectionalOverride()
        {
            return GetRange().BidirectionalOverrides.Add();
        }

        public BidirectionalOverride AddBidirectionalOverride(BiDirection direction)
        {
            return GetRange().BidirectionalOverrides.Add(direction);
        }

        public OMathParagraph AddOMathParagraph()
        {
            return GetRange().OMathParagraphs.Add();
        }

        public OMathParagraph AddOMathParagraph(OMathBuiltInEquation equation)
        {
            return GetRange().OMathParagraphs.Add(equation);
        }

        public OMath AddOMath()
        {
            return GetRange().OMaths.Add();
        }

        public OMath AddOMath(OMathBuiltInEquation equation)
        {
            return GetRange().OMaths.Add(equation);
        }

        public Run AddRun()
        {
            return GetRange().Runs.Add();
        }

        public Run AddRun(string text)
        {
            return GetRange().Runs.Add(text);
        }

        public Run AddRun(Style style)
        {
            return GetRange().Runs.Add(style);
        }

        public Run AddRun(string text, Style style)
        {
            return GetRange().Runs.Add(text, style);
        }

        /// <summary>
        /// A null text is passed through as is; the footnote collection decides how it is handled.
        /// </summary>
        public Footnote AddFootnote(string text = null)
        {
            return GetRange().Footnotes.Add(text);
        }

        public Footnote AddFootnote(string text, string reference)
        {
            return GetRange().Footnotes.Add(text, reference);
        }

        public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName)
        {
            return GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);
        }

        public Endnote AddEndnote(string text = null)
        {
            return GetRange().Endnotes.Add(text);
        }

        public Endnote AddEndnote(string text, string reference)
        {
            return GetRange().Endnotes.Add(text, reference);
        }

        public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName)
        {
            return GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);
        }

        public ComplexField AddComplexField(string code)
        {
            return GetRange().ComplexFields.Add(code);
        }

        public ComplexField AddComplexField(string code, string result)
        {
            return GetRange().ComplexFields.Add(code, result);
        }

        /// <summary>
        /// fillContent defaults to true and is passed straight to the content control collection.
        /// </summary>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return GetRange().ContentControls.Add(type, fillContent);
        }

        public BidirectionalOverride Previous => ParentBody.findPreviousContentByDoubleLinkedList<BidirectionalOverride>(Start, null, MarkerType.End);

        public BidirectionalOverride Next => ParentBody.findNextContentByDoubleLinkedList<BidirectionalOverride>(End, null, MarkerType.Start);

        /// <summary>
        /// Created on first access and cached in the field, so later reads return the same object.
        /// </summary>
        internal Font Font => font ?? (font = new Font(this, string.Empty));

        #endregion ** object model

        #region ** internal object model

        internal override ContentKind ContentKind => ContentKind.ah;

        /// <summary>
        /// The five container types this override may sit in, exposed through AllowedParentTypes.
        /// </summary>
        private static readonly Type[] ParentTypes =
        {
            typeof (BidirectionalOverride),
            typeof (Hyperlink),
            typeof (Paragraph),
            typeof (SimpleField),
            typeof (ControlContent)
        };

        /// <summary>
        /// Split produces a new override on the same body via Clone. The copy is built from the
        /// body alone, so its Value starts at the enum default and it has no font yet.
        /// </summary>
        internal override ContentObject Split2() => Clone(ParentBody);

        internal override ContentCategory ParentRelation => ContentCategory.c;

        internal override ContentObject Clone(Body body) => new BidirectionalOverride(body);

        internal override Type[] AllowedParentTypes => ParentTypes;

        /// <summary>
        /// Content controls around an override may only be inline-level.
        /// </summary>
        private static readonly ContentControlLevel[] ControlLevels =
        {
            ContentControlLevel.Inline
        };

        internal override ContentControlLevel[] AllowedControlLevels => ControlLevels;

        /// <summary>
        /// Checks direction first, so overrides with different Value never match regardless of
        /// their children.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            if ((other as BidirectionalOverride).Value != this.Value) return false;
            return base.MatchesStructure(other);
        }

        /// <summary>
        /// Writes U+202D (left-to-right override) for LeftToRight and U+202E (right-to-left
        /// override) for any other value, then the children's text. No closing control character is
        /// added here.
        /// </summary>
        internal override void AppendText(StringBuilder builder)
        {
            builder.Append(Value == BiDirection.LeftToRight ? '\x202D' : '\x202E');
            base.AppendText(builder);
        }

        /// <summary>
        /// True when the lazy font object exists or direct formatting is stored under
        /// FontBase.FontKey.
        /// </summary>
        internal bool HasCustomFont => font != null || ((IFormattingSource2)this).HasDirectFormatting(FontBase.FontKey);

        #endregion ** internal object model
    }

    #endregion BidirectionalOverride

    //---------------------------------------------------------------------------

    public class BidirectionalOverrideCollection : ContentObjectCollection<BidirectionalOverride>
    {
        internal BidirectionalOverrideCollection(RangeBase range)
            : base(range)
        {
        }

        internal BidirectionalOverrideCollection(RangeBase range, Func<ContentSource<BidirectionalOverride>> source)
            : base(range, source)
        {
        }

        /// <summary>
        /// Add is Insert at InsertLocation.End.
        /// </summary>
        public BidirectionalOverride Add()
        {
            return Insert(InsertLocation.End);
        }

        /// <summary>
        /// Creates the override on the range's owner body and hands it with the location to
        /// Insert4.
        /// </summary>
        public BidirectionalOverride Insert(InsertLocation location)
        {
            return Insert4(
                new BidirectionalOverride(Range.OwnerBody), location);
        }

        public BidirectionalOverride Add(BiDirection direction)
        {
            return Insert(direction, InsertLocation.End);
        }

        /// <summary>
        /// Direction is applied after insertion, so Font.RightToLeft is set on the object that is
        /// now in the document.
        /// </summary>
        public BidirectionalOverride Insert(BiDirection direction, InsertLocation location)
        {
            var x = Insert(location);
            x.Value = direction;
            return x;
        }

        /// <summary>
        /// Builds a new override on the owner body and passes it to TryInsert, which reports any
        /// problem through error.
        /// </summary>
        internal bool TryAdd(InsertLocation location, out Exception error)
        {
            return TryInsert(
                new BidirectionalOverride(Range.OwnerBody), location, out error);
        }
    }

    //---------------------------------------------------------------------------

    #region Body

    public class Body : RangeBase
    {
        /// <summary>
        /// Per-body generator, used only by NewUniqueId.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// Null until the first NewUniqueId call, which seeds it from the ids of the existing
        /// content controls.
        /// </summary>
        private HashSet<int> controlIds;
        /// <summary>
        /// Null for BuildingBlock bodies; NamedItemMap and NamedValueMap send those bodies to the
        /// glossary document's maps instead.
        /// </summary>
        private Dictionary<string, FormatDefinition> namedItems;
        private Dictionary<string, string> namedValues;
        /// <summary>
        /// Set once EnsureTextFrame has relinked text frames, so the relink runs at most once per
        /// body while this stays true.
        /// </summary>
        private bool textFramesLinked;


        private BodyType bodyType;
        /// <summary>
        /// Name-to-bookmark index. The Name setter, ClearState and ResetState keep it current, and
        /// BookmarkCollection looks names up here first.
        /// </summary>
        private Dictionary<string, Bookmark> bookmarksByName;
        private HashSet<int> bookmarkIds;
        /// <summary>
        /// Editable ranges keyed by id; NextEditableRangeId chooses ids not yet used as keys.
        /// </summary>
        private Dictionary<int, EditableRange> editableRanges;

        #region ** ctor

        /// <summary>
        /// The registries are created before CreateInitialSection; the named maps are allocated
        /// only when the body is not a building block.
        /// </summary>
        internal Body(DocumentBase document, BodyType type) : base(document)
        {
            Type = type;
            BookmarksByName = new Dictionary<string, Bookmark>();
            BookmarkIds = new HashSet<int>();
            EditableRangeMap = new Dictionary<int, EditableRange>();
            // Uses the Start and End markers, which must already exist when the constructor runs.
            CreateInitialSection();
            if (type != BodyType.BuildingBlock)
            {
                namedItems = new Dictionary<string, FormatDefinition>();
                namedValues = new Dictionary<string, string>();
            }
        }

        #endregion ** ctor

        public BodyType Type
        {
            get => bodyType;
            private set => bodyType = value;
        }

        /// <summary>
        /// Resets the body to an empty state. For a BuildingBlock body, NamedItemMap and
        /// NamedValueMap are the glossary's StyleMap and TextMap, so those shared maps are emptied
        /// too.
        /// </summary>
        public override void Clear()
        {
            NamedItemMap.Clear();
            NamedValueMap.Clear();
            BookmarksByName.Clear();
            EditableRangeMap.Clear();
            // A new chain must exist before the markers are added. Start is added before End, and
            // CreateInitialSection runs last because it binds the section to the new markers.
            MarkerOrder = new MarkerChain();
            Start = new Marker(this, MarkerType.Start);
            End = new Marker(this, MarkerType.End);
            MarkerOrder.AddStart(Start);
            MarkerOrder.AddEnd(End);
            CreateInitialSection();
        }

        /// <summary>
        /// A lazy iterator: nothing is enumerated until the caller iterates, and each iteration
        /// creates a new ContentEnumerator.
        /// </summary>
        public IEnumerable<ContentObject> Children
        {
            get
            {
                var enumerator = new ContentEnumerator<ContentObject>(this);
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }

        /// <summary>
        /// Unlike Children, this runs the enumerator to the end at once and returns a list that
        /// does not follow later edits.
        /// </summary>
        [Navigation]
        public IReadOnlyList<T> GetChildren<T>() where T : ContentObject
        {
            var enumerator = new ContentEnumerator<T>(this);
            var l = new List<T>();

            while (enumerator.MoveNext())
            {
                l.Add(enumerator.Current);
            }

            return l;
        }

        public Paragraph AddParagraph()
        {
            return Paragraphs.Add();
        }

        public Paragraph AddParagraph(string text)
        {
            return Paragraphs.Add(text);
        }

        public Paragraph AddParagraph(Style style)
        {
            return Paragraphs.Add(style);
        }

        public Paragraph AddParagraph(string text, Style style)
        {
            return Paragraphs.Add(text, style);
        }

        public Table AddTable()
        {
            return Tables.Add();
        }

        public Table AddTable(Style style)
        {
            return Tables.Add(style);
        }

        public Table AddTable(int columns, int rows)
        {
            return Tables.Add(columns, rows);
        }

        public Table AddTable(int columns, int rows, Style style)
        {
            return Tables.Add(columns, rows, style);
        }

        public Table AddTable(string[][] texts)
        {
            return Tables.Add(texts);
        }

        public Table AddTable(string[][] texts, Style style)
        {
            return Tables.Add(texts, style);
        }

        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return ContentControls.Add(type, fillContent);
        }

        /// <summary>
        /// Tests insertion at InsertLocation.End and discards the reason for a refusal.
        /// </summary>
        public bool CanAdd(Type contentObjectType)
        {
            System.Exception ex;
            return CanAdd(contentObjectType, out ex);
        }

        public bool CanAdd(Type contentObjectType, out Exception ex)
        {
            return CheckInsertPositionIsValid(contentObjectType, InsertLocation.End, out ex);
        }

        public bool CanAddContentControl(ContentControlType type)
        {
            System.Exception ex;
            return CanAddContentControl(type, out ex);
        }

        /// <summary>
        /// Content control types get their own check, CheckInsertPosition, again at
        /// InsertLocation.End.
        /// </summary>
        public bool CanAddContentControl(ContentControlType type, out Exception ex)
        {
            return CheckInsertPosition(type, InsertLocation.End, out ex);
        }


        /// <summary>
        /// Building-block bodies count as main bodies, so they also get the initial section.
        /// </summary>
        internal bool IsMainBody => Type == BodyType.Main || Type == BodyType.BuildingBlock;

        internal bool AllowsAnyContent => true;

        /// <summary>
        /// Main, building-block, header and footer bodies; EnsureTextFrame does nothing for any
        /// other type.
        /// </summary>
        internal bool IsLayoutBody => 
            Type == BodyType.Main || Type == BodyType.BuildingBlock || 
            Type == BodyType.Header || Type == BodyType.Footer;

        /// <summary>
        /// Building-block bodies share their maps through the GlossaryDocument, so every building
        /// block of one glossary sees the same entries.
        /// </summary>
        internal Dictionary<string, FormatDefinition> NamedItemMap
            => Type == BodyType.BuildingBlock ? (Document as GlossaryDocument).StyleMap : namedItems;

        internal Dictionary<string, string> NamedValueMap
            => Type == BodyType.BuildingBlock ? (Document as GlossaryDocument).TextMap : namedValues;

        internal Dictionary<string, Bookmark> BookmarksByName
        {
            get { return bookmarksByName; }
            private set { bookmarksByName = value; }
        }

        internal HashSet<int> BookmarkIds
        {
            get { return bookmarkIds; }
            private set { bookmarkIds = value; }
        }

        /// <summary>
        /// Draws random ids until one is unused and records it. Random.Next excludes its upper
        /// bound, so ids fall in [-999999999, 999999998]. Example: existing control ids {5, 7} seed
        /// the set, and a draw of 5 or 7 is simply repeated.
        /// </summary>
        internal int NewUniqueId()
        {
            if (controlIds == null)
            {
                controlIds = new HashSet<int>();
                foreach (var ctrl in ContentControls)
                {
                    controlIds.Add(ctrl.Id);
                }
            }

            int id;
            do
            {
                // Each draw also advances the shared Random instance, so ids depend on how many
                // have been requested.
                id = random.Next(-999999999, 999999999);
            } while (controlIds.Contains(id));

            controlIds.Add(id);
            return id;
        }

        internal void EnsureTextFrame()
        {
            if (!IsLayoutBody) return;
            if (textFramesLinked) return;
            TextFrame.RelinkAll(this);
            textFramesLinked = true;
        }

        internal Dictionary<int, EditableRange> EditableRangeMap
        {
            get { return editableRanges; }
            private set { editableRanges = value; }
        }

        /// <summary>
        /// Starts at Count and pre-increments before testing, so the first candidate is Count+1.
        /// Examples: keys {1, 2, 5} give Count 3, and 4 is free, so 4. An empty map gives 1. Keys
        /// {1, 2, 3} give 4.
        /// </summary>
        internal int NextEditableRangeId()
        {
            var ranges = EditableRangeMap;
            var id = ranges.Count;
            for (;;)
            {
                if (!ranges.ContainsKey(++id)) return id;
            }
        }

        #region ** implementation

        /// <summary>
        /// Only main and building-block bodies get a section. It spans the whole body, and the
        /// body's own markers point back at it as start and end section.
        /// </summary>
        private void CreateInitialSection()
        {
            if (!IsMainBody) return;
            var section = new Section(this) {Start = Start, End = End};

            Start.StartSection = section;
            End.EndSection = section;
        }

        #endregion ** implementation
    }

    #endregion Body

    //---------------------------------------------------------------------------

    public class Bookmark : ContentRange, IBrowsable<Bookmark>
    {
        /// <summary>
        /// Also the key under which this bookmark sits in ParentBody.BookmarksByName once
        /// registered.
        /// </summary>
        private string bookmarkName;
        private DisplacedByCustomXml startDisplaced = DisplacedByCustomXml.None;
        private DisplacedByCustomXml endDisplaced = DisplacedByCustomXml.None;
        /// <summary>
        /// -1 by default; both copy methods carry the column fields over.
        /// </summary>
        private int firstCoveredColumn = -1;
        private int lastCoveredColumn = -1;

        #region ** ctor

        /// <summary>
        /// The id the bookmark has in the file (w:id), which pairs its start and end.
        /// </summary>
        internal string XmlId { get; set; }

        internal Bookmark(Body parentBody, string name) : base(parentBody)
        {
            bookmarkName = name;
        }

        #endregion ** ctor

        #region ** object model

        /// <summary>
        /// Finds the nearest BookmarkStart before this bookmark's start mark and returns its owning
        /// bookmark, or null when none exists.
        /// </summary>
        public Bookmark Previous
        {
            get
            {
                var l = ParentBody.findPreviousContentByDoubleLinkedList<BookmarkStart>(Start.Start);
                if (l == null) return null;
                return (Bookmark)l.Owner;
            }
        }

        /// <summary>
        /// Gets the next bookmark at the specified range.
        /// </summary>
        public Bookmark Next
        {
            get
            {
                // Also searches from Start.Start, the start mark, moving forward.
                var l = ParentBody.findNextContentByDoubleLinkedList<BookmarkStart>(Start.Start);
                if (l == null) return null;
                return (Bookmark)l.Owner;
            }
        }

        /// <summary>
        /// Setting the same name does nothing, a blank name throws, and a name already in the body
        /// map throws ArgumentException with the map unchanged. Otherwise the old key is removed
        /// and the new one added before the field changes. Names are compared case-sensitively,
        /// since the map uses the default string comparer.
        /// </summary>
        public string Name
        {
            get { return bookmarkName; }
            set
            {
                if (bookmarkName == value) return;
                if (string.IsNullOrWhiteSpace(value)) throw new PropertyNullOrWhiteSpaceException();
                var map = ParentBody.BookmarksByName;
                if (map.ContainsKey(value)) throw new ArgumentException(string.Format(LocalizedMessages.Message061, value));
                if (map.ContainsKey(bookmarkName)) map.Remove(bookmarkName);
                map.Add(value, this);
                bookmarkName = value;
            }
        }

        public override void Delete()
        {
            base.Delete();
        }

        public DisplacedByCustomXml StartDisplacedByCustomXml
        {
            get { return startDisplaced; }
            set { startDisplaced = value; }
        }

        public DisplacedByCustomXml EndDisplacedByCustomXml
        {
            get { return endDisplaced; }
            set { endDisplaced = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies zero-indexed column where a row is determined to start within the corresponding table
        /// (by the specified range that contains this instance).
        /// </summary>
        public int FirstCoveredColumn
        {
            get { return firstCoveredColumn; }
            set { firstCoveredColumn = value; }
        }

        /// <summary>
        /// Gets or sets a value that specifies zero-indexed column where a row is determined to end within the corresponding table
        /// (by the specified range that contains this instance).
        /// </summary>
        public int LastCoveredColumn
        {
            get { return lastCoveredColumn; }
            set { lastCoveredColumn = value; }
        }

        #endregion ** object model

        #region ** internal object model

        /// <summary>
        /// Both marks carry this bookmark as Owner; Previous, Next and the marks' ToString cast
        /// Owner back to Bookmark.
        /// </summary>
        internal override ContentMark CreateStartMark(Body body)
        {
            return new BookmarkStart(body, this);
        }

        internal override ContentMark CreateEndMark(Body body)
        {
            return new BookmarkEnd(body, this);
        }

        /// <summary>
        /// After the base insert, ClearState registers the name, deleting any other bookmark that
        /// held it.
        /// </summary>
        internal override void Insert(ContentObject content, InsertLocation location)
        {
            base.Insert(content, location);
            ClearState();
        }

        internal override void Insert(Section section, InsertLocation location)
        {
            base.Insert(section, location);
            ClearState();
        }

        /// <summary>
        /// Returns null when the target body already has the name. The copy takes the displacement
        /// and column settings but not XmlId, and the constructor does not register it in any map.
        /// </summary>
        internal Bookmark CopyIfNameFree(Body body)
        {
            if (body.BookmarksByName.ContainsKey(Name)) return null;
            return new Bookmark(body, Name)
            {
                StartDisplacedByCustomXml = StartDisplacedByCustomXml,
                EndDisplacedByCustomXml = EndDisplacedByCustomXml,
                FirstCoveredColumn = FirstCoveredColumn,
                LastCoveredColumn = LastCoveredColumn,
            };
        }

        /// <summary>
        /// Does not check for a name clash; if the copy is later registered through ClearState, the
        /// current holder of the name is deleted.
        /// </summary>
        internal Bookmark CopyWithName(Body body, string name)
        {
            return new Bookmark(body, name)
            {
                StartDisplacedByCustomXml = StartDisplacedByCustomXml,
                EndDisplacedByCustomXml = EndDisplacedByCustomXml,
                FirstCoveredColumn = FirstCoveredColumn,
                LastCoveredColumn = LastCoveredColumn,
            };
        }

        /// <summary>
        /// Deletes whichever bookmark currently holds Name, then adds this one. Dictionary.Add
        /// throws on a key that is still present, so deleting the holder must also drop its entry.
        /// </summary>
        internal override void ClearState()
        {
            Bookmark existing;
            if (ParentBody.BookmarksByName.TryGetValue(Name, out existing))
            {
                existing.Delete();
            }

            ParentBody.BookmarksByName.Add(Name, this);
        }

        /// <summary>
        /// Removes the entry by name only and leaves the map alone when the name is absent.
        /// </summary>
        internal override void ResetState()
        {
            if (ParentBody.BookmarksByName.ContainsKey(Name))
            {
                ParentBody.BookmarksByName.Remove(Name);
            }
        }

        /// <summary>
        /// Once the marks are removed, the name is freed for reuse.
        /// </summary>
        internal override void RemoveMarks(bool flag)
        {
            base.RemoveMarks(flag);
            ResetState();
        }

        #endregion ** internal object model

        #region ** Object override

        /// <summary>
        /// Produces type name, Label and Name, formatted with the invariant culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}", GetType().Name, Label, Name);
        }

        #endregion ** Object override
    }

    //---------------------------------------------------------------------------

    #region BookmarkCollection

    public class BookmarkCollection : ContentRangeCollection<Bookmark>
    {
        internal BookmarkCollection(RangeBase range) : base(range)
        {
        }

        /// <summary>
        /// Looks the name up in the body-wide map, then confirms that a bookmark with that name is
        /// within this collection's range. It throws KeyNotFoundException when either step fails,
        /// even if the name exists elsewhere in the body.
        /// </summary>
        public Bookmark this[string name]
        {
            get
            {
                Bookmark mark;
                if (Range.OwnerBody.BookmarksByName.TryGetValue(name, out mark))
                {
                    foreach (var x in this)
                    {
                        if (x.Name == mark.Name) return mark;
                    }
                }

                throw new KeyNotFoundException();
            }
        }

        /// <summary>
        /// The map lookup rejects unknown names cheaply before the scan of the range's bookmarks.
        /// </summary>
        public bool Contains(string name)
        {
            if (!Range.OwnerBody.BookmarksByName.ContainsKey(name)) return false;

            foreach (var bookmark in this)
            {
                if (bookmark.Name == name) return true;
            }

            return false;
        }

        /// <summary>
        /// Same two-step check as the indexer, but it returns false instead of throwing; bookmark
        /// is null whenever the result is false.
        /// </summary>
        public bool TryGetValue(string name, out Bookmark bookmark)
        {
            Bookmark found;
            bookmark = null;
            if (!Range.OwnerBody.BookmarksByName.TryGetValue(name, out found)) return false;
            if (this.FirstOrDefault(x => x.Name == found.Name) == null) return false;
            bookmark = found;
            return true;
        }

        /// <summary>
        /// Adds a bookmark to the document with a specified name.
        /// Note that bookmark names are case-sensitive.
        /// </summary>
        /// <param name="name">The name of the bookmark.</param>
        /// <returns>The new bookmark.</returns>
        public Bookmark Add(string name)
        {
            // Add places the bookmark at RangeLocation.Content of this collection's range.
            return Insert(name, RangeLocation.Content);
        }

        /// <summary>
        /// Adds a bookmark to the document with a specified name.
        /// Note that bookmark names are case-sensitive.
        /// </summary>
        /// <param name="name">The name of the bookmark.</param>
        /// <param name="location">The location to insert bookmark relative to the specified range.</param>
        /// <returns>The new bookmark.</returns>
        public Bookmark Insert(string name, RangeLocation location)
        {
            // Only blank names are rejected here. A duplicate name is accepted, and ClearState
            // below deletes the bookmark that held it.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(string.Format(LocalizedMessages.Message043, "name"));
            }

            var bookmark = new Bookmark(Range.OwnerBody, name);
            base.InsertAtLocation(bookmark, location, Range);
            // Registration happens after placement, so the name map only refers to bookmarks that
            // are in the document.
            bookmark.ClearState();
            return bookmark;
        }

        internal bool TryInsert(RangeLocation location, out Exception error)
        {
            // A probe bookmark is built only to test the location; ClearState is not called, so
            // nothing is registered in the name map.
            return CanInsertAtLocation(new Bookmark(Range.OwnerBody, String.Empty), location, Range, out error);
        }
    }

    #endregion BookmarkCollection

    //---------------------------------------------------------------------------

    #region BookmarkEnd

    public class BookmarkEnd : ContentMark
    {
        #region ** ctor

        internal BookmarkEnd(Body parentBody, Bookmark owner) : base(parentBody, owner)
        {
        }

        #endregion ** ctor

        #region ** internal object model

        internal override ContentKind ContentKind => ContentKind.r;

        /// <summary>
        /// The cloned mark is created without an owning bookmark.
        /// </summary>
        internal override ContentObject Clone(Body body) => new BookmarkEnd(body, null);

        #endregion ** internal object model

        #region ** Object override

        public override string ToString()
        {
            // Shows type name, the mark's Guid and the owner's name; it casts Owner to Bookmark.
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}", GetType().Name, Guid, ((Bookmark)Owner).Name);
        }

        #endregion ** Object override
    }

    #endregion BookmarkEnd

    //---------------------------------------------------------------------------

    #region BookmarkStart

    public class BookmarkStart : ContentMark
    {
        #region ** ctor

        internal BookmarkStart(Body parentBody, Bookmark owner) : base(parentBody, owner)
        {
        }

        #endregion ** ctor

        #region ** internal object model

        internal override ContentKind ContentKind => ContentKind.q;

        /// <summary>
        /// Like BookmarkEnd, the clone starts with no owning bookmark.
        /// </summary>
        internal override ContentObject Clone(Body body) => new BookmarkStart(body, null);

        #endregion ** internal object model

        #region ** Object override

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}", GetType().Name, Guid, ((Bookmark)Owner).Name);
        }

        #endregion ** Object override
    }

    #endregion BookmarkStart
}
