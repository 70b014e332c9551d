using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;

using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class RangeBase : ContentObjectCollection<ContentObject>
    {
        #region FIELDS

        private SectionCollection _sections;
        private TableCollection _tables;
        private RowCollection _rows;
        private CellCollection _cells;
        private ParagraphCollection _paragraphs;
        private SimpleFieldCollection _simpleFields;
        private ComplexFieldCollection _fields;
        private HyperlinkCollection _hyperlinks;
        private RunCollection _runs;
        private TextCollection _texts;
        private PictureCollection _pictures;
        private BookmarkCollection _bookmarks;
        private CommentCollection _comments;
        private FootnoteCollection _footnotes;
        private EndnoteCollection _endnotes;
        private ContentControlCollection _contentControls;
        private BidirectionalOverrideCollection _bidirOverrides;
        private OMathParagraphCollection _mathParagraphs;
        private OMathCollection _maths;
        private OMathStructCollection _mathStructs;
        private OMathElementCollection _mathElements;
        private OMathMatrixRowCollection _mathMatrixRows;
        private UnknownContentCollection _unknowns;
        private EditableRangeCollection _editableRanges;
        private ShapeCollection _shapes;
        private GroupShapeCollection _groupShapes;
        private CanvasShapeCollection _canvases;
        private InkShapeCollection _inkShapes;
        private TextFrameCollection _textFrames;
        private LinkedTextFrameCollection _shapeLinks;

        private string _id;
        private Body _body;
        private MarkerChain _markerOrder;

        #endregion

        #region CTOR

        internal RangeBase(DocumentBase document)
            : base(null)
        {
            this.Document = document;
            Init(this as Body,
                new Marker(this as Body, MarkerType.Start),
                new Marker(this as Body, MarkerType.End));

            MarkerOrder = new MarkerChain();
            MarkerOrder.AddStart(this.Start);
            MarkerOrder.AddEnd(this.End);
        }

        internal RangeBase(Body body, Marker start, Marker end)
            : base(null)
        {
            this.Document = body.Document;
            Init(body, start, end);
        }

        #endregion

        #region private

        private void Init(Body body, Marker start, Marker end)
        {
            this.Range = this;
            _body = body;
            MarkerOrder = body.MarkerOrder;
            this.Start = start;
            this.End = end;
            _id = BrabeVelDocument.NextId();
        }

        #endregion

        /// <summary>
        /// Clears range formatting and sets default formatting for explicit formatting styles.
        /// </summary>
        public void ClearFormatting()
        {
            foreach (var o in this)
            {
                var fo = o as FormattedContentObject;
                if (fo != null)
                    ((IFormattingChain)fo).DirectFormatting.Clear();
                if (o is Table t)
                {
                    t.StyleName = null;
                    if (t.HasFormatting)
                        t.Format.ClearFormatting();
                    continue;
                }
                if (o is Row r)
                {
                    if (r.HasRowFormatting)
                        r.Format.ClearFormatting();
                    continue;
                }

                if (o is Paragraph p)
                {
                    p.StyleName = null;
                    if (p.HasFormatting)
                        p.Format.ClearFormatting();
                    if (p.HasMarkFormatting)
                    {
                        ((FormattedMark)p.Mark).StyleName = null;
                        p.Mark.ClearFormatting();
                    }

                    continue;
                }

                if (o is Run r1)
                {
                    r1.StyleName = null;
                    if (r1.HasLocalFormatting)
                        r1.Font.ClearFormatting();
                    continue;
                }

                if (o is ContentControl cc)
                {
                    cc.StyleKey = null;
                    if (cc.HasFontFormatting)
                        cc.Font.ClearFormatting();
                    if (cc.HasColorFormatting)
                        cc.Color.ClearFormatting();
                    if (cc.HasEndMarkFormatting)
                        cc.EndMark.ClearFormatting();
                    continue;
                }

                if (o is Picture || o is ContentMark || o is ControlContent || o is GrapeCity.Documents.Word.Text)
                    continue;

                if (o is Cell c)
                {
                    if (c.HasCellFormatting)
                        c.Format.ClearFormatting();
                    continue;
                }
            }
        }

        #region properties

        /// <summary>
        /// The start location of this range in the document content flow.
        /// </summary>
        public Marker Start { get; internal set; }

        /// <summary>
        /// The end location of this range in the document content flow.
        /// </summary>
        public Marker End { get; internal set; }

        /// <summary>
        /// The <see cref="DocumentBase"/> object that contains this range.
        /// </summary>
        public DocumentBase Document { get; private set; }

        /// <summary>
        /// A collection of all the <see cref="Section"/> objects that contain this range.
        /// </summary>
        public SectionCollection Sections
        {
            get
            {
                if (!_body.IsMainBody)
                    return null;
                if (_sections == null)
                    _sections = new SectionCollection(this);
                return _sections;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Table"/> objects that are partially or completely contained in this range.
        /// </summary>
        public TableCollection Tables
        {
            get
            {
                if (_tables == null)
                    _tables = new TableCollection(this);
                return _tables;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Row"/> objects that are partially or completely contained in this range.
        /// </summary>
        public RowCollection Rows
        {
            get
            {
                if (_rows == null)
                    _rows = new RowCollection(this);
                return _rows;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Cell"/> objects that are partially or completely contained in this range.
        /// </summary>
        public CellCollection Cells
        {
            get
            {
                if (_cells == null)
                    _cells = new CellCollection(this);
                return _cells;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Paragraph"/> objects that are partially or completely contained in this range.
        /// </summary>
        public ParagraphCollection Paragraphs
        {
            get
            {
                if (_paragraphs == null)
                    _paragraphs = new ParagraphCollection(this);
                return _paragraphs;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="SimpleField"/> objects within this range.
        /// </summary>
        public SimpleFieldCollection SimpleFields
        {
            get
            {
                if (_simpleFields == null)
                    _simpleFields = new SimpleFieldCollection(this);
                return _simpleFields;
            }
        }

        /// <summary>
        /// The collection of all complex field objects within this range.
        /// </summary>
        public ComplexFieldCollection ComplexFields
        {
            get
            {
                if (_fields == null)
                    _fields = new ComplexFieldCollection(this);
                return _fields;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Hyperlink"/> objects within this range.
        /// </summary>
        public HyperlinkCollection Hyperlinks
        {
            get
            {
                if (_hyperlinks == null)
                    _hyperlinks = new HyperlinkCollection(this);
                return _hyperlinks;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Run"/> objects that are partially or completely contained in this range.
        /// </summary>
        public RunCollection Runs
        {
            get
            {
                if (_runs == null)
                    _runs = new RunCollection(this);
                return _runs;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Text"/> objects within this range.
        /// </summary>
        public TextCollection Texts
        {
            get
            {
                if (_texts == null)
                    _texts = new TextCollection(this);
                return _texts;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Picture"/> objects within this range.
        /// </summary>
        public PictureCollection Pictures
        {
            get
            {
                if (_pictures == null)
                    _pictures = new PictureCollection(this);
                return _pictures;
            }
        }

        /// <summary>
        /// A collection of all the bookmarks that are partially or completely contained in this range.
        /// </summary>
        public BookmarkCollection Bookmarks
        {
            get
            {
                if (_bookmarks == null)
                    _bookmarks = new BookmarkCollection(this);
                return _bookmarks;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Comment"/> objects that are partially or completely contained in this range.
        /// </summary>
        public CommentCollection Comments
        {
            get
            {
                if (!_body.IsMainBody)
                    return null;
                if (_comments == null)
                    _comments = new CommentCollection(this);
                return _comments;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Footnote"/> objects that are partially or completely contained in this range.
        /// </summary>
        public FootnoteCollection Footnotes
        {
            get
            {
                if (!_body.IsMainBody)
                    return null;
                if (_footnotes == null)
                    _footnotes = new FootnoteCollection(this);
                return _footnotes;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Endnote"/> objects that are partially or completely contained in this range.
        /// </summary>
        public EndnoteCollection Endnotes
        {
            get
            {
                if (!_body.IsMainBody)
                    return null;
                if (_endnotes == null)
                    _endnotes = new EndnoteCollection(this);
                return _endnotes;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="ContentControl"/> objects that are partially or completely contained in this range.
        /// </summary>
        public ContentControlCollection ContentControls
        {
            get
            {
                if (_contentControls == null)
                    _contentControls = new ContentControlCollection(this);
                return _contentControls;
            }
        }

        /// <summary>
        /// A collection of bidirectional override elements partially or completely contained in this range.
        /// </summary>
        public BidirectionalOverrideCollection BidirectionalOverrides
        {
            get
            {
                if (_bidirOverrides == null)
                    _bidirOverrides = new BidirectionalOverrideCollection(this);
                return _bidirOverrides;
            }
        }

        /// <summary>
        /// The collection of all child math paragraph objects.
        /// </summary>
        public OMathParagraphCollection OMathParagraphs
        {
            get
            {
                if (_mathParagraphs == null)
                    _mathParagraphs = new OMathParagraphCollection(this);
                return _mathParagraphs;
            }
        }

        /// <summary>
        /// The collection of all child OMath objects in the document.
        /// </summary>
        public OMathCollection OMaths
        {
            get
            {
                if (_maths == null)
                    _maths = new OMathCollection(this);
                return _maths;
            }
        }

        /// <summary>
        /// A collection of all <see cref="OMathStruct"/> objects partially or completely contained in this range.
        /// </summary>
        public OMathStructCollection OMathStructs
        {
            get
            {
                if (_mathStructs == null)
                    _mathStructs = new OMathStructCollection(this);
                return _mathStructs;
            }
        }

        /// <summary>
        /// A collection of all <see cref="OMathElement"/> objects partially or completely contained in this range.
        /// </summary>
        public OMathElementCollection OMathElements
        {
            get
            {
                if (_mathElements == null)
                    _mathElements = new OMathElementCollection(this);
                return _mathElements;
            }
        }

        /// <summary>
        /// A collection of all <see cref="OMathMatrixRow"/> objects partially or completely contained in this range.
        /// </summary>
        public OMathMatrixRowCollection OMathMatrixRows
        {
            get
            {
                if (_mathMatrixRows == null)
                    _mathMatrixRows = new OMathMatrixRowCollection(this);
                return _mathMatrixRows;
            }
        }

        public UnknownContentCollection Unknowns
        {
            get
            {
                if (_unknowns == null)
                    _unknowns = new UnknownContentCollection(this);
                return _unknowns;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="EditableRange"/> objects that are partially or completely contained in this range.
        /// </summary>
        public EditableRangeCollection EditableRanges
        {
            get
            {
                if (_editableRanges == null)
                    _editableRanges = new EditableRangeCollection(this);
                return _editableRanges;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="Shape"/> objects that are not contained in a group shape and are partially or completely contained in this range.
        /// </summary>
        public ShapeCollection Shapes
        {
            get
            {
                if (_shapes == null && _body.IsLayoutBody)
                    _shapes = new ShapeCollection(this);
                return _shapes;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="GroupShape"/> objects that are partially or completely contained in this range.
        /// </summary>
        public GroupShapeCollection GroupShapes
        {
            get
            {
                if (_groupShapes == null && _body.IsLayoutBody)
                    _groupShapes = new GroupShapeCollection(this);
                return _groupShapes;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="CanvasShape"/> objects that are partially or completely contained in this range.
        /// </summary>
        public CanvasShapeCollection CanvasShapes
        {
            get
            {
                if (_canvases == null && _body.IsLayoutBody)
                    _canvases = new CanvasShapeCollection(this);
                return _canvases;
            }
        }

        /// <summary>
        /// A collection of all the <see cref="InkShape"/> objects that are partially or completely contained in this range.
        /// </summary>
        public InkShapeCollection InkShapes
        {
            get
            {
                if (_inkShapes == null && _body.IsLayoutBody)
                    _inkShapes = new InkShapeCollection(this);
                return _inkShapes;

            }
        }

        /// <summary>
        /// A collection of all the <see cref="TextFrame"/> objects that are partially or completely contained in this range.
        /// </summary>
        public TextFrameCollection TextFrames
        {
            get
            {
                if (_textFrames == null && _body.IsLayoutBody)
                    _textFrames = new TextFrameCollection(this);
                return _textFrames;
            }
        }

        /// <summary>
        /// Returns a collection of all the shape objects that are partially or completely contained in this range.
        /// </summary>
        /// <returns>A collection of all the shape objects that are partially or completely contained in this range.</returns>
        public ContentObjectCollection<ShapeBase> GetDrawings()
        {
            return new ContentObjectCollection<ShapeBase>(this);
        }

        /// <summary>
        /// Gets or sets the range text without any formatting or field codes.
        /// </summary>
        public string Text
        {
            get
            {
                var sb = new StringBuilder();
                var node = Start.ListNode;
                if (node.Value.Content == null)
                    node = node.Next;
                while (node != End.ListNode.Next)
                {
                    if (node.Value.Type == MarkerType.End ||
                        node.Value.Type == MarkerType.Whole)
                    {
                        node.Value.Content?.AppendText(sb);
                    }

                    if (node == End.ListNode)
                        break;
                    node = node.Next;
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Indicates if the range is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return Start.ListNode.Next == End.ListNode; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Deletes the copy of this range from the document.
        /// </summary>
        public virtual void Clear()
        {
            ClearRange(false);
        }

        /// <summary>
        /// Gets the “live” copy of the range that can be used after the text in the original range changes.
        /// </summary>
        /// <param name="first">The first content object of the range.</param>
        /// <param name="last">The last content object of the range.</param>
        /// <returns>A persistent <see cref="Range"/> copied from the current <see cref="Range"/>.</returns>
        public PersistentRange GetPersistentRange(ContentObject first, ContentObject last)
        {
            return new PersistentRange(_body, first.Start, last.End);
        }

        /// <summary>
        /// Gets the “live” copy of the range that can be used after the text in the original range changes.
        /// </summary>
        /// <param name="start">The start marker of the range.</param>
        /// <param name="end">The end marker of the range.</param>
        /// <returns>A persistent <see cref="Range"/> copied from the current <see cref="Range"/>.</returns>
        public PersistentRange GetPersistentRange(Marker start, Marker end)
        {
            return new PersistentRange(_body, start, end);
        }

        /// <summary>
        /// Indicates if this range is valid.
        /// </summary>
        public bool IsAlive => Start.ListNode.List != null && End.ListNode.List != null;

        /// <summary>
        /// Compares the location of this range with the location of another one.
        /// </summary>
        /// <param name="range">The range to compare location with.</param>
        /// <returns>The location of this range compared to the other range see <see cref="LocationRelation"/>.</returns>
        public LocationRelation CompareLocationWith(RangeBase range)
        {
            if (_body != range._body)
                return LocationRelation.Unrelated;
            _body.MarkerOrder.UpdateLocations();

            double rangeStart = Start.Position;
            double rangeEnd = End.Position;
            double otherRangeStart = range.Start.Position;
            double otherRangeEnd = range.End.Position;
            return GetLocationRelationship(rangeStart, rangeEnd, otherRangeStart, otherRangeEnd);
        }

        /// <summary>
        /// Copies the content of this range into the specified location of the target range.
        /// </summary>
        /// <param name="to">The range whose location will be the target's one. If contents are not to be inserted in the middle of an entity in the target,
        /// it will be split in two at the inserting location.</param>
        /// <param name="insertLocation">Must be set to InsertLocation.End, InsertLocation.Start, or InsertLocation.Before , and anything else will cause an exception to be thrown.
        /// When InsertLocation.Before is specified, those elements copied completely in the target range will be
        /// inserted outside of the target range, i.e. inserted before the start of the target range.</param>
        /// <param name="copyStrategy">Defines if formatting is to be copied from the source to the target range.</param>
        public Range CopyTo(
            RangeBase to,
            InsertLocation insertLocation,
            FormattingCopyStrategy copyStrategy = FormattingCopyStrategy.Copy)
        {
            return copyTo(to, insertLocation, copyStrategy, null);
        }


        /// <summary>
        /// Moves the content of this range into the specified location of the target range. It will not throw exceptions if an
        /// element could not be deleted. Fields within the source range will not be updated.
        /// </summary>
        /// <param name="to">The range whose location will be the target's one. If contents are not to be inserted in the middle of an entity in the target,
        /// it will be split in two at the inserting location.</param>
        /// <param name="insertLocation">Must be set to InsertLocation.End, InsertLocation.Start, or InsertLocation.Before , and anything else will cause an exception to be thrown.
        /// When InsertLocation.Before is specified, those elements moved completely in the target range will be
        /// inserted outside of the target range, i.e. inserted before the start of the target range.</param>
        /// <param name="copyStrategy">Defines if formatting is to be copied from the source to the target range.</param>
        public Range MoveTo(
            RangeBase to,
            InsertLocation insertLocation,
            FormattingCopyStrategy copyStrategy = FormattingCopyStrategy.Copy)
        {
            return moveTo(to, insertLocation, copyStrategy, null);
        }

        private Func<ContentSource<T>> GetWeakEnumerable<T>(RangeBase range) where T : ContentObject
        {
            return GetWeakEnumerable<T>;
        }

        /// <summary>
        /// Returns a new collection of child content objects of the given type that belong to this collection's parent.
        /// </summary>
        /// <typeparam name="T">The type of child content objects.</typeparam>
        /// <returns>The new collection that contains child content objects of the given type.</returns>
        public ContentObjectCollection<T> GetInnerCollection<T>() where T : ContentObject
        {
            Type type = typeof(T);

            if (type == typeof(UnknownContent))
                return new UnknownContentCollection(Range, GetWeakEnumerableUnknownContents<T>) as ContentObjectCollection<T>;
            if (type == typeof(BidirectionalOverride))
                return new BidirectionalOverrideCollection(Range, GetWeakEnumerableBidirectionalOvereride<T>) as ContentObjectCollection<T>;
            if (type == typeof(ContentControl))
                return new ContentControlCollection(Range, GetWeakEnumerableContentControls<T>) as ContentObjectCollection<T>;
            if (type == typeof(FieldCode))
                return new FieldCodeCollection(Range, GetWeakEnumerableFieldChars<T>) as ContentObjectCollection<T>;
            if (type == typeof(SimpleField))
                return new SimpleFieldCollection(Range, GetWeakEnumerableSimpleField<T>) as ContentObjectCollection<T>;
            if (type == typeof(Hyperlink))
                return new HyperlinkCollection(Range, GetWeakEnumerableHyperlink<T>) as ContentObjectCollection<T>;
            if (type == typeof(Paragraph))
                return new ParagraphCollection(Range, GetWeakEnumerableParagraph<T>) as ContentObjectCollection<T>;
            if (type == typeof(Run))
                return new RunCollection(Range, GetWeakEnumerableRun<T>) as ContentObjectCollection<T>;
            if (type == typeof(Picture))
                return new PictureCollection(Range, GetWeakEnumerablePicture<T>) as ContentObjectCollection<T>;
            if (type == typeof(Cell))
                return new CellCollection(Range, GetWeakEnumerableCell<T>) as ContentObjectCollection<T>;
            if (type == typeof(Row))
                return new RowCollection(Range, GetWeakEnumerableRow<T>) as ContentObjectCollection<T>;
            if (type == typeof(Table))
                return new TableCollection(Range, GetWeakEnumerableTable<T>) as ContentObjectCollection<T>;
            if (type == typeof(Text))
                return new TextCollection(Range, GetWeakEnumerableText<T>) as ContentObjectCollection<T>;
            if (type == typeof(OMathParagraph))
                return new OMathParagraphCollection(Range, GetWeakEnumerableMathParagraph<T>) as ContentObjectCollection<T>;
            if (type == typeof(OMath))
                return new OMathCollection(Range, GetWeakEnumerableMath<T>) as ContentObjectCollection<T>;
            if (type == typeof(OMathStruct))
                return new OMathStructCollection(Range, GetWeakEnumerableMathStruct<T>) as ContentObjectCollection<T>;
            if (type == typeof(OMathElement))
                return new OMathElementCollection(Range, GetWeakEnumerableMathElement<T>) as ContentObjectCollection<T>;
            if (type == typeof(OMathMatrixRow))
                return new OMathMatrixRowCollection(Range, GetWeakEnumerableMathMatrixRow<T>) as ContentObjectCollection<T>;

            if (type == typeof(Footnote))

            {
                if (!_body.IsMainBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new FootnoteCollection(Range, GetWeakEnumerableFootnote<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(Endnote))
            {
                if (!_body.IsMainBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new EndnoteCollection(Range, GetWeakEnumerableEndnote<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(CanvasShape))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new CanvasShapeCollection(Range, GetWeakEnumerableCanvasShape<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(GroupShape))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new GroupShapeCollection(Range, GetWeakEnumerableGroupShape<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(InkShape))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new InkShapeCollection(Range, GetWeakEnumerableInkShape<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(Shape))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new ShapeCollection(Range, GetWeakEnumerableShape<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(TextFrame))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new TextFrameCollection(Range, GetWeakEnumerableTextFrame<T>) as ContentObjectCollection<T>;
            }
            if (type == typeof(LinkedTextFrame))
            {
                if (!_body.IsLayoutBody)
                    throw new ArgumentException(string.Format(LocalizedMessages.Message114, type.Name));
                return new LinkedTextFrameCollection(Range, GetWeakEnumerableLinkedTextFrame<T>) as ContentObjectCollection<T>;
            }
            return new ContentObjectCollection<T>(Range, GetWeakEnumerableGeneratedType<T>);
        }


        /// <summary>
        /// Inserts the specified created math equation into the document at the specified insertion point.
        /// </summary>
        /// <param name="equation">The math object built-in equation.</param>
        /// <param name="location">Location to insert math equation in this range.</param>
        ///<returns> represents the inserted ContentObjects.</returns>
        public ContentObject[] InsertOMathEquation(OMathBuiltInEquation equation, InsertLocation location)
        {
            BuiltInEquationBuilder builder = new BuiltInEquationBuilder();
            return builder.ConvertBuiltInEquation(equation, this, location);
        }

        #endregion

        internal string Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        internal Body OwnerBody
        {
            get { return _body; }
            private set { _body = value; }
        }

        internal MarkerChain MarkerOrder
        {
            get { return _markerOrder; }
            set { _markerOrder = value; }
        }

        internal LinkedTextFrameCollection ShapeLinks
        {
            get
            {
                if (_shapeLinks == null && _body.IsLayoutBody)
                    _shapeLinks = new LinkedTextFrameCollection(this);
                return _shapeLinks;
            }
        }

        internal Range copyTo(
            RangeBase to,
            InsertLocation insertLocation,
            FormattingCopyStrategy copyStrategy,
            Func<CopyService, bool> copyCallback,
            ToggleMode option = ToggleMode.Off)
        {
            RangeBase source = this;
            if (RangeInsertionRules.CanInsertRange(source, to, insertLocation))
            {
                source = to.Document.Document.CopyRange(source, copyStrategy, false);
            }

            CopyService cs = new CopyService(copyStrategy);
            if (copyCallback != null)
            {
                if (!copyCallback(cs))
                    return null;
            }

            return cs.CopyRange(source, to, insertLocation, ToggleMode.On, false);
        }

        internal Range moveTo(
            RangeBase to,
            InsertLocation insertLocation,
            FormattingCopyStrategy copyStrategy,
            Func<CopyService, bool> copyCallback)
        {
            RangeBase source = this;
            LocationRelation relation = CompareLocationWith(to);
            if (relation != LocationRelation.Before &&
                relation != LocationRelation.After &&
                relation != LocationRelation.Inside &&
                relation != LocationRelation.Unrelated &&
                relation != LocationRelation.AdjacentBefore &&
                relation != LocationRelation.AdjacentAfter &&
                relation != LocationRelation.Equal)
                throw new ArgumentException(LocalizedMessages.Message103);
            switch (insertLocation)
            {
                case InsertLocation.Before:
                    if (relation == LocationRelation.AdjacentBefore)
                        throw new ArgumentException(LocalizedMessages.Message103);
                    break;

                case InsertLocation.Start:
                case InsertLocation.End:
                    if (relation == LocationRelation.Equal)
                        throw new ArgumentException(LocalizedMessages.Message103);
                    break;

                case InsertLocation.After:
                    if (relation == LocationRelation.AdjacentAfter)
                        throw new ArgumentException(LocalizedMessages.Message103);
                    break;
            }

            if (relation == LocationRelation.Unrelated)
            {
                var result = source.copyTo(to, insertLocation, copyStrategy, copyCallback);
                ClearRange(true);
                return result;
            }
            source = to.Document.Document.CopyRange(source, copyStrategy, false);

            var result2 = source.copyTo(to, insertLocation, copyStrategy, copyCallback);
            ClearRange(true);
            return result2;
        }

        internal void ClearRange(bool isMove)
        {
            HashSet<ContentObject> openContent = new HashSet<ContentObject>(ReferenceComparer.Instance);
            HashSet<ContentRange> processedRanges = new HashSet<ContentRange>(ReferenceComparer.Instance);
            Marker lastMarker = isMove ? End.Next : End;
            var node = isMove || Start == End ? Start.ListNode : Start.ListNode.Next;
            while (node != null && node.Value != lastMarker)
            {
                var nextNode = node;
                node = nextNode.Next;
                var content = nextNode.Value.Content;
                if (nextNode.Value.Type == MarkerType.Start)
                {
                    if (content != null)
                        content.OnDetached();
                    if (content != null)
                        openContent.Add(content);
                }
                else
                {
                    bool isClosed = false;
                    if (nextNode.Value.Type == MarkerType.Whole)
                    {
                        isClosed = true;
                    }
                    else if (openContent.Contains(content))
                    {
                        isClosed = true;
                        openContent.Remove(content);
                    }

                    if (isClosed && content != null)
                    {
                        content.Remove(false);
                        if (content is ContentMark mark && mark.IsAnchored)
                        {
                            if (!processedRanges.Contains(mark.Owner))
                                processedRanges.Add(mark.Owner);
                            else
                            {
                                processedRanges.Remove(mark.Owner);
                                mark.Owner.RemoveMarks(false);
                            }
                        }
                    }
                }
            }
        }

        internal override ContentSource<ContentObject> CreateCursor()
        {
            return new RangeObjectEnumerator<ContentObject>(this);
        }

        internal T subcontentByDoubleLinkedList<T>(ContentObject first, ContentObject last = null, bool allowClosed = false) where T : ContentObject
        {
            return subcontent<T>(first.Start.ListNode.Previous, first.End.ListNode.Next, last, allowClosed);
        }

        internal T subcontent<T>(Marker firstMarker, Marker lastMarker, ContentObject lastAllowed = null, bool allowClosed = false) where T : ContentObject
        {
            if (firstMarker == null || lastMarker == null)
                return null;

            return subcontent<T>(firstMarker.ListNode, lastMarker.ListNode, lastAllowed, allowClosed);
        }


        internal T subcontent<T>(
            LinkedListNode<Marker> firstNode,
            LinkedListNode<Marker> lastNode,
            ContentObject lastAllowed = null,
            bool allowClosed = false) where T : ContentObject
        {
            while (firstNode != null && lastNode != null)
            {
                if (!(firstNode.Value.Content is T))
                {
                    if (isLastAllowed(firstNode.Value.Content, lastAllowed, allowClosed))
                        return null;
                    firstNode = firstNode.Previous;
                }
                else if (lastNode.Value.Content is T)
                    break;
                else
                {
                    if (isLastAllowed(lastNode.Value.Content, lastAllowed, allowClosed))
                        return null;
                    lastNode = lastNode.Next;
                }
            }

            if (firstNode == null || lastNode == null)
                return null;

            return subcontentForNodes<T>(firstNode, lastNode, lastAllowed, allowClosed);
        }

        private T subcontentForNodes<T>(
            LinkedListNode<Marker> firstNode,
            LinkedListNode<Marker> lastNode,
            ContentObject lastAllowed,
            bool allowClosed) where T : ContentObject
        {
            bool firstIsLast = false;
            bool secondIsLastTry = false;

            HashSet<ContentObject> processedContent = new HashSet<ContentObject>(ReferenceComparer.Instance);

            ContentObject first = firstNode.Value.Content, last = lastNode.Value.Content;
            while (first != null || last != null)
            {
                if (first == last && first is T)
                    return first as T;
                if (processedContent.Contains(first))
                    return first as T;
                if (processedContent.Contains(last))
                    return last as T;

                if (firstIsLast && secondIsLastTry)
                    break;

                if (!firstIsLast && first != null)
                {
                    if (isLastAllowed(first, lastAllowed, allowClosed))
                        firstIsLast = true;
                    else if (first is T)
                        processedContent.Add(first);

                    first = first.ParentContent;
                }

                if (!secondIsLastTry && last != null)
                {
                    if (isLastAllowed(last, lastAllowed, allowClosed))
                        secondIsLastTry = true;
                    else if (last is T)
                        processedContent.Add(last);

                    last = last.ParentContent;
                }
            }

            return null;
        }

        private bool isLastAllowed(ContentObject owner, ContentObject lastAllowed, bool allowClosed)
        {
            return (lastAllowed != null && owner == lastAllowed) ||
                   allowClosed && owner != null && !owner.IsSplittable && owner.IsUnsplittable;
        }

        internal T splitRight<T>(T owner, ContentObject contentMark, InsertLocation location) where T : ContentObject
        {
            Marker mStart, mEnd;
            if (contentMark == null)
            {
                switch (location)
                {
                    case InsertLocation.Start:
                        mStart = owner.Start;
                        mEnd = owner.Start.ListNode.Next.Value;
                        break;
                    case InsertLocation.End:
                        mStart = owner.End.ListNode.Previous.Value;
                        mEnd = owner.End;
                        break;
                    default:
                        throw new InvalidSplitPositionException(LocalizedMessages.Message008);
                }
            }
            else
            {
                var parent = contentMark.ParentContent;
                while (parent != null && parent != owner)
                    parent = parent.ParentContent;
                if (parent == null)
                    throw new InvalidSplitPositionException(LocalizedMessages.Message009);
                switch (location)
                {
                    case InsertLocation.Before:
                        mStart = contentMark.Start.ListNode.Previous.Value;
                        mEnd = contentMark.Start;
                        break;
                    case InsertLocation.Start:
                        mStart = contentMark.Start;
                        mEnd = contentMark.Start.ListNode.Next.Value;
                        break;
                    case InsertLocation.End:
                        mStart = contentMark.End.ListNode.Previous.Value;
                        mEnd = contentMark.End;
                        break;
                    case InsertLocation.After:
                        mStart = contentMark.End;
                        mEnd = contentMark.End.ListNode.Next.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(location));
                }
            }

            return (T)splitRightInt(owner, mStart, mEnd);
        }

        internal ContentObject splitRightInt(ContentObject owner, Marker startMarker, Marker endMarker)
        {
            if (!owner.IsUnsplittable)
                throw new ContentNotSplittableException(owner);

            List<ContentObject> parents = new List<ContentObject>();
            var parent = subcontent<ContentObject>(startMarker, endMarker);
            while (parent != null && parent != owner)
            {
                if (!parent.IsUnsplittable)
                    throw new ContentNotSplittableException(owner, parent);
                parents.Add(parent);
                parent = parent.ParentContent;
            }

            if (parent != owner)
                throw new InvalidSplitPositionException();

            foreach (var p in parents)
            {
                var res = splitRightInt(p, startMarker, endMarker);
                if (res != p)
                {
                    // something was split before this 
                    startMarker = p.End;
                    endMarker = res.Start;
                }
            }

            var newOwner = owner.Split2();
            if (newOwner == owner)
                return newOwner;

            newOwner.ParentContent = owner.ParentContent;
            InsertContent(newOwner, startMarker, endMarker, InsertLocation.Start);

            // properly setup linked list between the markers
            var oldEnd = owner.End;
            var beforeLast = oldEnd.ReplaceListNode(newOwner.Start.ListNode);
            var afterLast = newOwner.End.ReplaceListNode(beforeLast);
            newOwner.Start.ReplaceListNode(afterLast);
            oldEnd.MoveAllRangesTo(newOwner.End);

            // process clone's children & reset contentobject's parent
            foreach (var child in newOwner.Children)
            {
                child.ParentContent = newOwner;
            }

            return newOwner;
        }

        internal bool tryTrimContent(ContentObject owner, Marker startMarker, Marker endMarker, out ContentCategory action, out Exception exception)
        {
            exception = null;
            action = ContentCategory.Atomic;
            if (!owner.IsUnsplittable)
            {
                exception = new ContentNotSplittableException(owner);
                return false;
            }

            List<ContentObject> parents = new List<ContentObject>();
            var parent = subcontent<ContentObject>(startMarker, endMarker);
            while (parent != null && parent != owner)
            {
                if (!parent.IsUnsplittable)
                {
                    exception = new ContentNotSplittableException(owner, parent);
                    return false;
                }
                parents.Add(parent);
                parent = parent.ParentContent;
            }

            if (parent != owner)
            {
                exception = new InvalidSplitPositionException();
                return false;
            }

            foreach (var p in parents)
            {
                if (!tryTrimContent(p, startMarker, endMarker, out action, out exception))
                    return false;
                if (action != ContentCategory.Container)
                    // something was changed before this 
                    startMarker = p.End;
            }

            switch (owner.ParentRelation)
            {
                case ContentCategory.Atomic:
                    exception = new ContentNotSplittableException();
                    return false;

                case ContentCategory.Trimmable:
                    if (startMarker == MarkerOrder.Tail)
                        return MarkerOrder.CanInsertBefore(startMarker, out exception);
                    return MarkerOrder.CanInsertAfter(startMarker, out exception);
            }

            return true;
        }

        internal void InsertContent(ContentObject content, Marker contentStart, Marker contentEnd, InsertLocation location)
        {
            InsertContent(content.Start, content.End, contentStart, contentEnd, location);
        }

        internal void InsertContent(Marker otherStart, Marker otherEnd, Marker contentStart, Marker contentEnd, InsertLocation location)
        {
            switch (location)
            {
                case InsertLocation.Before:
                    if (contentStart == MarkerOrder.Head)
                        MarkerOrder.InsertAfter(contentStart, otherStart, true);
                    else
                        MarkerOrder.InsertBefore(contentStart, otherStart, true);
                    break;

                case InsertLocation.Start:
                    if (contentStart == MarkerOrder.Tail)
                        MarkerOrder.InsertBefore(contentStart, otherStart, true);
                    else
                        MarkerOrder.InsertAfter(contentStart, otherStart, true);
                    break;

                case InsertLocation.End:
                    if (contentEnd == MarkerOrder.Head)
                        MarkerOrder.InsertAfter(contentEnd, otherStart, true);
                    else
                        MarkerOrder.InsertBefore(contentEnd, otherStart, true);
                    break;

                case InsertLocation.After:
                    if (contentEnd == MarkerOrder.Tail)
                        MarkerOrder.InsertBefore(contentEnd, otherStart, true);
                    else
                        MarkerOrder.InsertAfter(contentEnd, otherStart, true);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(location));
            }

            if (otherStart != otherEnd)
                MarkerOrder.InsertAfter(otherStart, otherEnd, false);
        }

        internal bool CanInsertContent(Marker contentStart, Marker contentEnd, InsertLocation location, out Exception exception)
        {
            switch (location)
            {
                case InsertLocation.Before:
                    if (contentStart == MarkerOrder.Head)
                    {
                        return MarkerOrder.CanInsertAfter(contentStart, out exception);
                    }
                    return MarkerOrder.CanInsertBefore(contentStart, out exception);

                case InsertLocation.Start:
                    if (contentStart == MarkerOrder.Tail)
                    {
                        return MarkerOrder.CanInsertBefore(contentStart, out exception);
                    }
                    return MarkerOrder.CanInsertAfter(contentStart, out exception);

                case InsertLocation.End:
                    if (contentEnd == MarkerOrder.Head)
                    {
                        return MarkerOrder.CanInsertAfter(contentEnd, out exception);
                    }
                    return MarkerOrder.CanInsertBefore(contentEnd, out exception);

                case InsertLocation.After:
                    if (contentEnd == MarkerOrder.Tail)
                    {
                        return MarkerOrder.CanInsertBefore(contentEnd, out exception);
                    }

                    return MarkerOrder.CanInsertAfter(contentEnd, out exception);
            }
            exception = new ArgumentOutOfRangeException(nameof(location));
            return false;
        }

        internal bool CheckInsertPositionIsValid(Type contentObjectType, InsertLocation location, out Exception exception)
        {
            if (contentObjectType == null)
            {
                exception = new ArgumentNullException(nameof(contentObjectType));
                return false;
            }

            switch (contentObjectType)
            {
                case Type t when t == typeof(UnknownContent):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;

                //Block level elements

                case Type t when t == typeof(Table):
                    return Tables.TryInsert(location, out exception);
                case Type t when t == typeof(Row):
                    return Rows.TryInsert(location, out exception);

                case Type t when t == typeof(Cell):
                    return Cells.TryInsert(location, out exception);

                case Type t when t == typeof(Paragraph):
                    return Paragraphs.TryInsert(location, out exception);

                case Type t when t == typeof(SimpleField):
                    return SimpleFields.CanInsert(location, out exception);

                case Type t when t == typeof(Hyperlink):
                    return Hyperlinks.TryInsert(location, out exception);

                case Type t when t == typeof(Run):
                    return Runs.TryInsert(location, out exception);
                case Type t when t == typeof(Text):
                    return Texts.TryInsert(location, out exception);
                case Type t when t == typeof(Tab):
                    return Texts.TryInsert(location, out exception);
                case Type t when t == typeof(Break):
                    return Texts.TryInsert(location, out exception);
                case Type t when t == typeof(Symbol):
                    return Texts.TryInsert(location, out exception);
                case Type t when t == typeof(LastRenderedPageBreak):
                    return Texts.TryInsert(location, out exception);

                case Type t when t == typeof(FieldChar):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(FieldCode):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(Picture):
                    return Pictures.TryInsert(location, out exception);
                case Type t when t == typeof(BookmarkStart):
                    return Bookmarks.TryInsert((RangeLocation)location, out exception);
                case Type t when t == typeof(BookmarkEnd):
                    return Bookmarks.TryInsert((RangeLocation)location, out exception);
                case Type t when t == typeof(CommentStart):
                    if (Comments == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return Comments.TryRemove((RangeLocation)location, out exception);
                case Type t when t == typeof(CommentEnd):
                    if (Comments == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return Comments.TryRemove((RangeLocation)location, out exception);
                case Type t when t == typeof(CommentReference):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(CommentInfo):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(Footnote):
                    if (Footnotes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return Footnotes.TryInsert(location, out exception);
                case Type t when t == typeof(FootnoteReferenceMark):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(SeparatorMark):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(ContinuationSeparatorMark):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(Endnote):
                    if (Endnotes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return Endnotes.CanInsert(location, out exception);
                case Type t when t == typeof(EndnoteReferenceMark):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(ContentControl):
                    exception = new ArgumentException(LocalizedMessages.Message137);
                    return false;
                case Type t when t == typeof(ControlContent):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(EditableRangeStart):
                    return EditableRanges.ValidateInsert((RangeLocation)location, out exception);
                case Type t when t == typeof(EditableRangeEnd):
                    return EditableRanges.ValidateInsert((RangeLocation)location, out exception);

                case Type t when t == typeof(SectionBreak):
                    exception = new InvalidParentContentException();
                    return false;
                case Type t when t == typeof(BidirectionalOverride):
                    return BidirectionalOverrides.TryAdd(location, out exception);
                case Type t when t == typeof(ShapeBase):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(Shape):
                    if (Shapes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return Shapes.TryInsert(location, out exception);
                case Type t when t == typeof(GroupShape):
                    if (GroupShapes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return GroupShapes.TryInsert(location, out exception);
                case Type t when t == typeof(CanvasShape):
                    if (CanvasShapes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return CanvasShapes.TryInsert(location, out exception);
                case Type t when t == typeof(InkShape):
                    if (InkShapes == null)
                    {
                        exception = new ArgumentException(LocalizedMessages.Message138);
                        return false;
                    }
                    return InkShapes.TryInsert(location, out exception);
                case Type t when t == typeof(TextFrame):
                    exception = new InvalidParentContentException();
                    return false;
                case Type t when t == typeof(LinkedTextFrame):
                    exception = new InvalidParentContentException();
                    return false;
                case Type t when t == typeof(OMathParagraph):
                    return OMathParagraphs.TryInsert(location, out exception);

                case Type t when t == typeof(OMath):
                    return OMaths.TryInsert(location, out exception);

                case Type t when t.BaseType == typeof(OMathStruct):
                    return OMathStructs.CanInsert(location, out exception);

                case Type t when t == typeof(OMathElement):
                    return OMathElements.TryInsert(location, out exception);

                case Type t when t == typeof(OMathMatrixRow):
                    return OMathMatrixRows.TryInsert(location, out exception);

                case Type t when t ==  typeof(ContentMark):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
                case Type t when t == typeof(FormattedContentObject):
                    exception = new ArgumentException(LocalizedMessages.Message136);
                    return false;
            }

            exception = new ArgumentException(LocalizedMessages.Message135);
            return false;
        }

        internal bool CheckInsertPosition(ContentControlType type, InsertLocation location, out Exception exception)
        {
            return ContentControls.TryInsert(type, location, out exception);
        }

        internal T findPreviousContentByDoubleLinkedList<T>(Marker marker, Marker lastMarker = null, MarkerType? requiredType = null) where T : ContentObject
        {
            var lastNode = lastMarker != null ? lastMarker.ListNode : null;
            var node = findNearestContent<T>(marker.ListNode, lastNode, false);
            while (node != null)
            {
                if (requiredType.HasValue && node.Value.Type != requiredType.Value)
                {
                    node = findNearestContent<T>(node, lastNode, false);
                    continue;
                }

                return node.Value.Content as T;
            }
            return null;
        }

        internal T findNextContentByDoubleLinkedList<T>(Marker marker, Marker lastMarker = null, MarkerType? requiredType = null) where T : ContentObject
        {
            var lastNode = lastMarker != null ? lastMarker.ListNode : null;
            var node = findNearestContent<T>(marker.ListNode, lastNode, true);
            while (node != null)
            {
                if (requiredType.HasValue && node.Value.Type != requiredType.Value)
                {
                    node = findNearestContent<T>(node, lastNode, true);
                    continue;
                }

                return node.Value.Content as T;
            }
            return null;
        }

        internal bool ExtndWhileAt(InsertLocation location, out ContentObject At, out InsertLocation extendedLocation)
        {
            At = null;
            extendedLocation = location;

            if (Start == End)
                At = Start.Content;
            else
            {
                switch (location)
                {
                    case InsertLocation.Before:
                        At = Start.Content;
                        if (Start.Type == MarkerType.End)
                            extendedLocation = InsertLocation.End;
                        break;
                    case InsertLocation.Start:
                        At = Start.Content;
                        if (Start.Type == MarkerType.End)
                            extendedLocation = InsertLocation.After;
                        break;
                    case InsertLocation.End:
                        At = End.Content;
                        if (End.Type == MarkerType.Start)
                            extendedLocation = InsertLocation.Before;
                        break;
                    case InsertLocation.After:
                        At = End.Content;
                        if (End.Type == MarkerType.Start)
                            extendedLocation = InsertLocation.Start;
                        break;
                }
            }

            return At != null;
        }

        internal static LocationRelation GetLocationRelationship(
            double rangeStart,
            double rangeEnd,
            double otherRangeStart,
            double otherRangeEnd)
        {
            #region Comparing start & end locations and finding relative position of two ranges

            if (rangeStart == otherRangeStart && rangeEnd == otherRangeEnd)
                return LocationRelation.Equal;
            if (rangeStart == otherRangeStart && otherRangeEnd > rangeStart && rangeEnd > otherRangeEnd)
                return LocationRelation.ContainsStart;
            if (rangeStart < otherRangeStart && otherRangeStart < rangeEnd && rangeEnd == otherRangeEnd)
                return LocationRelation.ContainsEnd;
            if (rangeStart < otherRangeStart && rangeEnd > otherRangeEnd)
                return LocationRelation.Contains;
            if (rangeStart == otherRangeStart && rangeEnd > otherRangeStart && rangeEnd < otherRangeEnd)
                return LocationRelation.InsideStart;
            if (rangeStart > otherRangeStart && rangeStart < otherRangeEnd && rangeEnd == otherRangeEnd)
                return LocationRelation.InsideEnd;
            if (rangeStart > otherRangeStart && rangeEnd < otherRangeEnd)
                return LocationRelation.Inside;
            if (rangeStart <= otherRangeStart && rangeEnd == otherRangeStart)
                return LocationRelation.AdjacentBefore;
            if (rangeStart < otherRangeStart && rangeEnd > otherRangeStart && rangeEnd < otherRangeEnd)
                return LocationRelation.OverlapsBefore;
            if (rangeEnd < otherRangeStart)
                return LocationRelation.Before;
            if (rangeStart == otherRangeEnd && rangeEnd >= otherRangeEnd)
                return LocationRelation.AdjacentAfter;
            if (rangeStart > otherRangeStart && rangeStart < otherRangeEnd && rangeEnd > otherRangeEnd)
                return LocationRelation.OverlapsAfter;
            if (rangeStart > otherRangeEnd)
                return LocationRelation.After;
            #endregion
            return LocationRelation.Unrelated;
        }

        internal InsertLocation ConvertRangeLocation(RangeLocation location, bool isOtherRangeEmpty)
        {
            switch (location)
            {
                case RangeLocation.After:
                    return InsertLocation.After;
                case RangeLocation.Before:
                    return InsertLocation.Before;
                case RangeLocation.End:
                    return InsertLocation.End;
                case RangeLocation.Start:
                    return InsertLocation.Start;
                case RangeLocation.Content:
                    return isOtherRangeEmpty ? InsertLocation.End : InsertLocation.Start;
                case RangeLocation.Whole:
                    return isOtherRangeEmpty ? InsertLocation.After : InsertLocation.Before;
                default:
                    throw new ArgumentOutOfRangeException(nameof(location));
            }
        }

        private LinkedListNode<Marker> findNearestContent<T>(LinkedListNode<Marker> node,
            LinkedListNode<Marker> lastNode, bool isForward) where T : ContentObject
        {
            if (isForward)
            {
                for (var n = node.Next; n != null && n != lastNode; n = n.Next)
                {
                    if (n.Value.Content is T)
                        return n;
                }
            }
            else
            {
                for (var n = node.Previous; n != null && n != lastNode; n = n.Previous)
                {
                    if (n.Value.Content is T)
                        return n;
                }
            }

            return null;
        }

        /// <summary>
        /// Prints the range to string.
        /// </summary>
        /// <returns>A string containing a description of ranges elements.</returns>
        /// <seealso cref="DebugPrint"/>
        /// <seealso cref="PrintOrder()"/>
        public override string ToString()
        {
            if (BrabeVelDocument.HideGuidsInPrint)
                return string.Format(CultureInfo.InvariantCulture, "{0}: ", GetType().Name);
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", GetType().Name, _id);
        }

        /// <summary>
        /// Prints the all elements in the range without markers.
        /// </summary>
        /// <returns>A string containing a description of ranges elements.</returns>
        /// <seealso cref="DebugPrint"/>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Print()
        {
            return Print(false);
        }

        /// <summary>
        /// Prints the all elements in the range without markers.
        /// </summary>
        /// <returns>A string containing a description of ranges elements.</returns>
        /// <seealso cref="DebugPrint"/>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Print(bool includeOrder)
        {
            var sb = new StringBuilder();
            sb.AppendLine(ToString());
            sb.AppendLine(base.Print());

            if (Sections != null)
                sb.Append(Sections.Print());
            sb.Append(Tables.Print());
            sb.Append(Rows.Print());
            sb.Append(Cells.Print());
            sb.Append(Paragraphs.Print());
            sb.Append(Runs.Print());
            sb.Append(Texts.Print());
            sb.Append(Pictures.Print());
            sb.Append(SimpleFields.Print());
            sb.Append(ComplexFields.Print());
            sb.Append(Hyperlinks.Print());
            sb.Append(Bookmarks.Print());
            sb.Append(ContentControls.Print());
            if (Comments != null)
                sb.Append(Comments.Print());

            if (Footnotes != null)
                sb.Append(Footnotes.Print());

            if (Endnotes != null)
                sb.Append(Endnotes.Print());

            if (EditableRanges != null)
                sb.Append(EditableRanges.Print());

            if (Shapes != null)
                sb.Append(Shapes.Print());

            if (GroupShapes != null)
                sb.Append(GroupShapes.Print());

            if (CanvasShapes != null)
                sb.Append(CanvasShapes.Print());

            if (InkShapes != null)
                sb.Append(InkShapes.Print());

            if (TextFrames != null)
                sb.Append(TextFrames.Print());

            if (ShapeLinks != null)
                sb.Append(ShapeLinks.Print());

            sb.Append(Unknowns.Print());

            if (includeOrder)
            {
                sb.AppendLine("==== ORDER ====");
                sb.Append(PrintOrder(true, true));
            }

            return sb.ToString();
        }


        /// <summary>
        /// Prints ordered list of elements in the range.
        /// </summary>
        /// <param name="printPosition">Determines if locations are included in the output.</param>
        /// <param name="printWeakRanges">Determines if markers for weak ranges.</param>
        /// <returns>Formatted string with elements in the range.</returns>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PrintOrder(bool printPosition = true, bool printWeakRanges = true)
        {
            return MarkerOrder.PrintOrder(Start, End, printPosition, printWeakRanges);
        }

        /// <summary>
        /// Prints ordered list of elements in the range with origin of each marker located at the specified position.
        /// </summary>
        /// <param name="first">The first content object of the range.</param>
        /// <param name="last">The last content object of the range.</param>
        /// <param name="location">The relative location of the range (output will be bound to the origin which would be a
        /// particular set of marker of the range at this location). Can be set to Content (to bind to the whole range) or
        /// Start, End or it can combine them to combine bindings. The values for combining must be in straight line, so for example
        /// only: Start | After, End | Before are valid.
        /// </param>
        /// <returns>Formatted string with elements in the range.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PrintOrder(ContentObject first, ContentObject last, RangeLocation location)
        {
            return MarkerOrder.PrintOrder(first, last, location);
        }

        /// <summary>
        /// Prints the range to Debug output.
        /// </summary>
        /// <seealso cref="ToString"/>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void DebugPrint()
        {
            DebugPrint(false);
        }

        /// <summary>
        /// Prints the range to Debug output.
        /// </summary>
        /// <seealso cref="ToString"/>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DebugPrint(bool includeOrder)
        {
#if DEBUG
            Debug.WriteLine(Print(includeOrder));
#endif
        }

        /// <summary>
        /// Prints ordered list of elements in the range to Debug output.
        /// </summary>
        /// <seealso cref="ToString"/>
        /// <seealso cref="PrintOrder()"/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DebugPrintOrder()
        {
#if DEBUG
            Debug.WriteLine(PrintOrder());
#endif
        }

        private ContentSource<f> GetWeakEnumerable<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<f>(Range);
        }

        private ContentSource<UnknownContent> GetWeakEnumerableUnknownContents<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<UnknownContent>(Range);
        }

        private ContentSource<BidirectionalOverride> GetWeakEnumerableBidirectionalOvereride<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<BidirectionalOverride>(Range);
        }

        private ContentSource<ContentControl> GetWeakEnumerableContentControls<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<ContentControl>(Range);
        }

        private ContentSource<FieldCode> GetWeakEnumerableFieldChars<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<FieldCode>(Range);
        }

        private ContentSource<SimpleField> GetWeakEnumerableSimpleField<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<SimpleField>(Range);
        }

        private ContentSource<Hyperlink> GetWeakEnumerableHyperlink<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Hyperlink>(Range);
        }

        private ContentSource<Paragraph> GetWeakEnumerableParagraph<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Paragraph>(Range);
        }

        private ContentSource<Run> GetWeakEnumerableRun<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Run>(Range);
        }

        private ContentSource<Picture> GetWeakEnumerablePicture<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Picture>(Range);
        }

        private ContentSource<Cell> GetWeakEnumerableCell<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Cell>(Range);
        }

        private ContentSource<Row> GetWeakEnumerableRow<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Row>(Range);
        }

        private ContentSource<Table> GetWeakEnumerableTable<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Table>(Range);
        }

        private ContentSource<Text> GetWeakEnumerableText<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Text>(Range);
        }

        private ContentSource<OMathParagraph> GetWeakEnumerableMathParagraph<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<OMathParagraph>(Range);
        }

        private ContentSource<OMath> GetWeakEnumerableMath<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<OMath>(Range);
        }

        private ContentSource<OMathStruct> GetWeakEnumerableMathStruct<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<OMathStruct>(Range);
        }

        private ContentSource<OMathElement> GetWeakEnumerableMathElement<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<OMathElement>(Range);
        }

        private ContentSource<OMathMatrixRow> GetWeakEnumerableMathMatrixRow<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<OMathMatrixRow>(Range);
        }

        private ContentSource<Footnote> GetWeakEnumerableFootnote<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Footnote>(Range);
        }

        private ContentSource<Endnote> GetWeakEnumerableEndnote<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Endnote>(Range);
        }

        private ContentSource<CanvasShape> GetWeakEnumerableCanvasShape<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<CanvasShape>(Range);
        }

        private ContentSource<GroupShape> GetWeakEnumerableGroupShape<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<GroupShape>(Range);
        }

        private ContentSource<InkShape> GetWeakEnumerableInkShape<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<InkShape>(Range);
        }

        private ContentSource<Shape> GetWeakEnumerableShape<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<Shape>(Range);
        }

        private ContentSource<TextFrame> GetWeakEnumerableTextFrame<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<TextFrame>(Range);
        }

        private ContentSource<LinkedTextFrame> GetWeakEnumerableLinkedTextFrame<f>() where f : ContentObject
        {
            return new RangeObjectEnumerator<LinkedTextFrame>(Range);
        }


        private ContentSource<f> GetWeakEnumerableGeneratedType<f>() where f : ContentObject

        {
            return new RangeObjectEnumerator<f>(Range);
        }
    }
}
