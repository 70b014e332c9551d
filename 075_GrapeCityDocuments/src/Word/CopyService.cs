/*
 * Copies a range of document content into a target range. Each content object is cloned with its
 * children, and the paired constructs whose start and end marks are met separately during the walk
 * are rebuilt: bookmarks, comments, editable ranges, complex fields and linked text frames.
 * CopyRangeCore sets up a cursor over the ancestor chain below the common container, prepares the
 * formatting copiers and resolves the insertion markers. It then walks sibling content, handing
 * each object to CopyContent, which recurses through CopyChildren. A start mark records an open
 * copy in ContentRangeCopies under the source owner and its end mark closes and removes it, so
 * entries left after the walk are deleted, or raise for fields. The static Expand helpers widen a
 * template range to whole containers and to the bounds of any complex field it cuts across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// 提供复制内容的方法。
    /// </summary>
    public class CopyService
    {
        /// <summary>
        /// Shared by every instance; when true, CopyChildren does not append a trailing paragraph
        /// to copied cells even when fixCells is set.
        /// </summary>
        internal static bool SkipCellParagraphs = false;
        /// <summary>
        /// GetMarkKind compares a mark's exact runtime type with these entries, so a subclass of
        /// one of them is classed as Other.
        /// </summary>
        private static readonly Type[] endMarkTypes = new Type[]
        {
            typeof(BookmarkEnd),
            typeof(CommentEnd),
            typeof(EditableRangeEnd)
        };

        /// <summary>
        /// Counterparts of endMarkTypes at the same index; a mark of one of these types opens a
        /// range that CopyRangeStart records as open.
        /// </summary>
        private static readonly Type[] startMarkTypes = new Type[]
        {
            typeof(BookmarkStart),
            typeof(CommentStart),
            typeof(EditableRangeStart)
        };

        /// <summary>
        /// Snapshot used by one expansion step: both endpoint contents, the deepest content holding
        /// both (may be null), and each endpoint's ancestor chain from that container down to the
        /// endpoint.
        /// </summary>
        private readonly struct RangeCopyContext
        {
            private readonly ContentObject startObject;

            private readonly ContentObject endObject;

            private readonly ContentObject commonObject;

            private readonly LinkedList<ContentObject> startChain;

            private readonly LinkedList<ContentObject> endChain;

            public RangeCopyContext(RangeBase range)
            {
                startObject = range.Start.Content;
                endObject = range.End.Content;
                // A null result means no shared container was found; ExpandToRuns throws and
                // ExpandToTemplateContent falls back to root-level content in that case.
                commonObject = range.subcontent<ContentObject>(range.Start, range.End, null, false);
                // BuildAncestorChain puts commonObject first when it is not null and the endpoint
                // content last, so First is the outermost element of the chain.
                startChain = CopyService.BuildAncestorChain(range.Start.Content, commonObject);
                endChain = CopyService.BuildAncestorChain(range.End.Content, commonObject);
            }

            public ContentObject StartObject => startObject;

            public ContentObject EndObject => endObject;

            public ContentObject CommonObject => commonObject;

            public LinkedList<ContentObject> StartChain => startChain;

            public LinkedList<ContentObject> EndChain => endChain;
        }
        /// <summary>
        /// CopyContent calls this with PartKind.Header right after a clone is inserted and again
        /// with PartKind.Notes once its children are copied.
        /// </summary>
        internal delegate void ContentCopiedHandler(ContentObject source, ContentObject copy, CopyOptions options);

        /// <summary>
        /// CopyContent calls this with PartKind.None before the source is cloned; it is not called
        /// for structure reused from the target.
        /// </summary>
        internal delegate void ContentFormatHandler(ContentObject source, CopyOptions options);

        private enum ContentMarkKind
        {
            Start,
            End,
            Other
        }

        /// <summary>
        /// Ranges whose start mark has been copied but whose end mark has not yet, keyed by source
        /// owner; filled by CopyRangeStart and CopyFieldChar and emptied as end marks arrive.
        /// </summary>
        private Dictionary<ContentRange, ContentRange> contentRangeCopies;

        /// <summary>
        /// Comments whose copy is complete, either closed by their end mark or created from a
        /// reference alone; LinkCommentAncestors reads it after the walk.
        /// </summary>
        private Dictionary<Comment, Comment> commentCopies;

        /// <summary>
        /// Source list template to the template given to copies; CopyRangeCore never clears it, so
        /// the mapping lasts for the life of this instance.
        /// </summary>
        private Dictionary<ListTemplate, ListTemplate> listTemplateCopies;

        /// <summary>
        /// Source shape to its clone, recorded by CloneContent.
        /// </summary>
        private Dictionary<Shape, Shape> shapeCopies;

        /// <summary>
        /// Source text frame to its clone; RelinkLinkedFrames uses it to point copied linked frames
        /// at copied frames.
        /// </summary>
        private Dictionary<TextFrame, TextFrame> textFrameCopies;

        /// <summary>
        /// Source linked frame to its clone; cleared together with TextFrameCopies after relinking.
        /// </summary>
        private Dictionary<LinkedTextFrame, LinkedTextFrame> linkedFrameCopies;

        /// <summary>
        /// Created anew by each CopyRangeCore before any content is cloned; ApplyFormatting relies
        /// on it being set.
        /// </summary>
        private FormattingCopier formattingCopier;

        private ShapeFormatCopier shapeFormatCopier;

        private HandlerRegistry handlers;

        private ContentCopiedHandler contentCopiedHandler;

        private ContentFormatHandler contentFormatHandler;

        /// <summary>
        /// Set at the start of each CopyRangeCore; CopyBookmark picks its bookmark policy from it.
        /// </summary>
        private ToggleMode bookmarkMode;

        private FormattingCopyStrategy formattingCopy;

        /// <summary>
        /// 使用指定的复制方式创建 <see cref="T:GrapeCity.Documents.Word.CopyService" /> 类的新实例。
        /// </summary>
        /// <param name="styleCopyStrategy"><see cref="T:GrapeCity.Documents.Word.FormattingCopyStrategy" />，指定复制方式。</param>
        public CopyService(FormattingCopyStrategy styleCopyStrategy)
        {
            FormattingCopy = styleCopyStrategy;
            // The registry hands back through out parameters the two delegates that
            // OnContentCopying and OnContentCopied invoke; both methods check them for null.
            handlers = new HandlerRegistry(out contentFormatHandler, out contentCopiedHandler);
            handlers.Register(new StructUpdateHandler(), ContentKind.Structure, PartKind.Notes);
            handlers.Register(new ElementValidator(), ContentKind.at, PartKind.None);
        }

        /// <summary>
        /// 获取或设置复制内容时采用的复制方式。
        /// </summary>
        /// <value>
        /// <see cref="T:GrapeCity.Documents.Word.FormattingCopyStrategy" />，指定内容时采用的复制方式。
        /// </value>
        public FormattingCopyStrategy FormattingCopy
        {
            get
            {
                return formattingCopy;
            }
            set
            {
                formattingCopy = value;
            }
        }

        /// <summary>
        /// 复制内容。
        /// </summary>
        /// <param name="from"><see cref="T:GrapeCity.Documents.Word.RangeBase" />，指定要复制的内容。</param>
        /// <param name="to"><see cref="T:GrapeCity.Documents.Word.RangeBase" />，指定要插入的位置。</param>
        /// <param name="insertLocation">
        /// <see cref="T:GrapeCity.Documents.Word.InsertLocation" />，指定该内容插入到目标的位置。
        /// </param>
        /// <returns>
        /// 已经插入的 <see cref="T:GrapeCity.Documents.Word.Range" />。
        /// </returns>
        public Range CopyTo(RangeBase from, RangeBase to, InsertLocation insertLocation = InsertLocation.End)
        {
            // The public path always copies bookmarks in ToggleMode.Off and never reuses target
            // structure; cell fixing stays on by default.
            return CopyRange(from, to, insertLocation, ToggleMode.Off, false);
        }

        internal HandlerRegistry CopyHandlers => handlers;

        /// <summary>
        /// Lets internal callers choose the bookmark mode and structure reuse; fixCells keeps its
        /// default of true.
        /// </summary>
        internal Range CopyRange(RangeBase source, RangeBase target, InsertLocation location, ToggleMode mode, bool reuseStructure)
        {
            return CopyRangeCore(source, target, location, mode, reuseStructure);
        }

        /// <summary>
        /// Climbs ParentContent from content until it reaches stopAt, adding each object at the
        /// front so the list runs outermost first. With stopAt null the climb goes up to the root.
        /// Example: paragraph P in cell C in row R with stopAt R gives R, C, P; if content is
        /// stopAt itself the list holds only stopAt.
        /// </summary>
        internal static LinkedList<ContentObject> BuildAncestorChain(ContentObject content, ContentObject stopAt)
        {
            LinkedList<ContentObject> linkedList = new LinkedList<ContentObject>();
            for (ContentObject parentContent = content; parentContent != stopAt; parentContent = parentContent.ParentContent)
            {
                linkedList.AddFirst(parentContent);
            }
            if (stopAt != null)
            {
                linkedList.AddFirst(stopAt);
            }
            return linkedList;
        }

        /// <summary>
        /// Returns the first item of GetCommonContentChain: the common container when the range
        /// starts on it, otherwise the container's child on the start side.
        /// </summary>
        internal ContentObject FindCommonContent(RangeBase range)
        {
            return GetCommonContentChain(range).Item1;
        }

        /// <summary>
        /// Loops because widening to a field can cut into another field. Example: a range starting
        /// inside field A moves back to A's begin mark, and if that point lies inside field B the
        /// next pass moves to B. The loop stops once no field is reported on either side.
        /// </summary>
        internal static RangeBase ExpandToFieldBoundaries(TemplateCopyModeEnum mode, RangeBase range)
        {
            bool flag;
            do
            {
                range = ExpandForMode(mode, range);
                ValueTuple<ComplexField, ComplexField> valueTuple = FindOverlappingFields(range);
                ComplexField item = valueTuple.Item1;
                ComplexField item2 = valueTuple.Item2;
                flag = item != null || item2 != null;
                if (flag)
                {
                    // Item1 moves the start to that field's begin mark and Item2 moves the end to
                    // that field's end mark; the null-coalescing keeps a side unchanged when only
                    // the other side crossed a field.
                    range = new Range(range.OwnerBody, item?.Start.Start ?? range.Start, item2?.End.End ?? range.End);
                }
            }
            while (flag);
            return range;
        }

        /// <summary>
        /// Builds a fresh RangeCopyContext for the current range on each pass; an unknown mode
        /// throws InvalidOperationException.
        /// </summary>
        private static GrapeCity.Documents.Word.Range ExpandForMode(TemplateCopyModeEnum mode, RangeBase range)
        {
            CopyService.RangeCopyContext context = new CopyService.RangeCopyContext(range);
            switch (mode)
            {
                case TemplateCopyModeEnum.Default:
                    return ExpandToTemplateContent(range, context);
                case TemplateCopyModeEnum.ParagraphOnly:
                    return ExpandToParagraphs(range, context);
                case TemplateCopyModeEnum.RunOnly:
                    return ExpandToRuns(range, context);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Both endpoints must sit in the same cell or the Label067 message is thrown. An endpoint
        /// of kind ContentKind.e keeps its own bounds; any other endpoint is widened to the bounds
        /// of its nearest Paragraph ancestor.
        /// </summary>
        private static Range ExpandToParagraphs(RangeBase range, CopyService.RangeCopyContext context)
        {
            ContentObject startObject = context.StartObject;
            ContentObject endObject = context.EndObject;
            Cell cell = startObject.FindAncestor<Cell>();
            Cell endCell = endObject.FindAncestor<Cell>();
            if (cell == null || cell != endCell)
            {
                throw new InvalidTemplateStructureException(LocalizedMessages.Label067);
            }
            return new Range(range.OwnerBody, (startObject.ContentKind == ContentKind.e) ? startObject.Start : startObject.FindAncestor<Paragraph>().Start, (endObject.ContentKind == ContentKind.e) ? endObject.End : endObject.FindAncestor<Paragraph>().End);
        }

        /// <summary>
        /// Needs a common container, or Label069 is thrown. For ContentKind.i the range widens to
        /// its parent, which must be ContentKind.h. For ContentKind.e, h and ac the range is kept
        /// as given, and any other kind throws.
        /// </summary>
        private static Range ExpandToRuns(RangeBase range, CopyService.RangeCopyContext context)
        {
            if (context.CommonObject == null)
            {
                throw new InvalidTemplateStructureException(LocalizedMessages.Label069);
            }
            ContentKind kind = context.CommonObject.ContentKind;
            switch (kind)
            {
                case ContentKind.i:
                    if (context.CommonObject.ParentContent.ContentKind != ContentKind.h)
                    {
                        throw new InvalidTemplateStructureException(LocalizedMessages.Label069);
                    }
                    return new Range(range.OwnerBody, context.CommonObject.ParentContent.Start, context.CommonObject.ParentContent.End);
                default:
                    if (kind != ContentKind.e && kind != ContentKind.h && kind != ContentKind.ac)
                    {
                        throw new InvalidTemplateStructureException(LocalizedMessages.Label069);
                    }
                    return new Range(range.OwnerBody, range.Start, range.End);
            }
        }

        /// <summary>
        /// Picks start and end containers from the common container's kind and returns a range from
        /// the start container's Start to the end container's End.
        /// </summary>
        private static Range ExpandToTemplateContent(RangeBase range, CopyService.RangeCopyContext context)
        {
            ContentObject contentObject = context.StartObject;
            ContentObject contentObject2 = context.EndObject;
            if (context.CommonObject == null)
            {
                // With no common container both chains run to the root, so First is the top-level
                // content holding each endpoint.
                return new Range(range.OwnerBody, context.StartChain.First.Value.Start, context.EndChain.First.Value.End);
            }
            switch (context.CommonObject.ContentKind)
            {
                // Uses the container itself for an endpoint that lies on it; otherwise RemoveFirst
                // drops the container, so First becomes its direct child on that endpoint's path.
                case ContentKind.Section2:
                    if (range.Start.Content == context.CommonObject)
                    {
                        contentObject = range.Start.Content;
                    }
                    else
                    {
                        context.StartChain.RemoveFirst();
                        contentObject = context.StartChain.First.Value;
                    }
                    if (range.End.Content == context.CommonObject)
                    {
                        contentObject2 = range.End.Content;
                    }
                    else
                    {
                        context.EndChain.RemoveFirst();
                        contentObject2 = context.EndChain.First.Value;
                    }
                    break;
                case ContentKind.c:
                case ContentKind.ak:
                    // When the start content is a Cell2 sharing a parent with the end content,
                    // that parent is copied whole; otherwise the common container is.
                    if (contentObject.ContentKind == ContentKind.Cell2 && contentObject.ParentContent == contentObject2.ParentContent)
                    {
                        contentObject = contentObject.ParentContent;
                        contentObject2 = contentObject;
                    }
                    else
                    {
                        contentObject = context.CommonObject;
                        contentObject2 = context.CommonObject;
                    }
                    break;
                default:
                    // Other kinds climb to the nearest supported template container, which becomes
                    // both start and end.
                    contentObject2 = (contentObject = FindTemplateContainer(context.CommonObject, TemplateNode.SupportedKinds));
                    break;
            }
            return new Range(range.OwnerBody, contentObject.Start, contentObject2.End);
        }

        /// <summary>
        /// Finds the complex fields the range cuts across, returning one for the start side (Item1)
        /// and one for the end side (Item2). Both orderings scan every field, and re-seeing a field
        /// already kept changes nothing. Among candidates, UpdateEarliest keeps the one with the
        /// greatest start position seen so far and UpdateLatest keeps the one with the smallest end
        /// position.
        /// </summary>
        private static ValueTuple<ComplexField, ComplexField> FindOverlappingFields(RangeBase range)
        {
            ComplexField earliestField = null;
            ComplexField latestField = null;
            // A body without complex fields returns (null, null), which ends the expansion loop in
            // ExpandToFieldBoundaries.
            if (!range.OwnerBody.ComplexFields.Any())
            {
                return new ValueTuple<ComplexField, ComplexField>(null, null);
            }
            range.CompareLocationWith(range);
            IOrderedEnumerable<ComplexField> orderedEnumerable = range.OwnerBody.ComplexFields.OrderBy(x => x.End.End.Position);
            IOrderedEnumerable<ComplexField> orderedEnumerable2 = range.OwnerBody.ComplexFields.OrderByDescending(x => x.Start.Start.Position);
            ScanOrderedFields(orderedEnumerable);
            ScanOrderedFields(orderedEnumerable2);
            return new ValueTuple<ComplexField, ComplexField>(earliestField, latestField);

            void ScanOrderedFields(IOrderedEnumerable<ComplexField> fields)
            {
                foreach (ComplexField field in fields)
                {
                    Range fieldRange = field.GetRange();
                    // Only the relations listed below count; any other relation leaves both
                    // results unchanged.
                    switch (range.CompareLocationWith(fieldRange))
                    {
                        case LocationRelation.InsideStart:
                        case LocationRelation.OverlapsBefore:
                            UpdateLatest(field, fieldRange);
                            break;
                        case LocationRelation.InsideEnd:
                        case LocationRelation.OverlapsAfter:
                            UpdateEarliest(field, fieldRange);
                            break;
                        case LocationRelation.Inside:
                            UpdateEarliest(field, fieldRange);
                            UpdateLatest(field, fieldRange);
                            break;
                    }
                }
            }

            void UpdateEarliest(ComplexField field, Range fieldRange)
            {
                if (earliestField == null || earliestField.Start.Start.Position < fieldRange.Start.Position)
                {
                    earliestField = field;
                }
            }

            void UpdateLatest(ComplexField field, Range fieldRange)
            {
                if (latestField == null || latestField.End.End.Position > fieldRange.End.Position)
                {
                    latestField = field;
                }
            }
        }

        /// <summary>
        /// Climbs from content through ParentContent to the first object whose kind is in kinds. A
        /// ContentKind.e match counts only when that object, read as a Paragraph, has a list
        /// template. If nothing matches, the root (the object with no parent) is returned.
        /// </summary>
        private static ContentObject FindTemplateContainer(ContentObject content, IEnumerable<ContentKind> kinds)
        {
            ContentObject contentObject = content;
            while (true)
            {
                foreach (ContentKind kind in kinds)
                {
                    if (contentObject.ContentKind == kind)
                    {
                        if (kind != ContentKind.e)
                        {
                            return contentObject;
                        }
                        if ((contentObject as Paragraph).ListFormat.Template != null)
                        {
                            return contentObject;
                        }
                    }
                }
                if (contentObject.ParentContent == null)
                {
                    break;
                }
                contentObject = contentObject.ParentContent;
            }
            return contentObject;
        }

        /// <summary>
        /// Like the other copy dictionaries, this one is created on first access; the Has
        /// properties below test without allocating.
        /// </summary>
        private Dictionary<ListTemplate, ListTemplate> ListTemplateCopies
        {
            get
            {
                if (listTemplateCopies == null)
                {
                    listTemplateCopies = new Dictionary<ListTemplate, ListTemplate>();
                }
                return listTemplateCopies;
            }
        }
        /// <summary>
        /// False both when the dictionary was never created and when it is empty.
        /// </summary>
        private bool HasTextFrameCopies
        {
            get
            {
                return textFrameCopies != null && textFrameCopies.Any<KeyValuePair<TextFrame, TextFrame>>();
            }
        }

        private Dictionary<TextFrame, TextFrame> TextFrameCopies
        {
            get
            {
                if (textFrameCopies == null)
                {
                    textFrameCopies = new Dictionary<TextFrame, TextFrame>();
                }
                return textFrameCopies;
            }
        }

        private Dictionary<Shape, Shape> ShapeCopies
        {
            get
            {
                if (shapeCopies == null)
                {
                    shapeCopies = new Dictionary<Shape, Shape>();
                }
                return shapeCopies;
            }
        }
        private bool HasLinkedFrameCopies
        {
            get
            {
                return linkedFrameCopies != null && linkedFrameCopies.Any<KeyValuePair<LinkedTextFrame, LinkedTextFrame>>();
            }
        }

        private Dictionary<LinkedTextFrame, LinkedTextFrame> LinkedFrameCopies
        {
            get
            {
                if (linkedFrameCopies == null)
                {
                    linkedFrameCopies = new Dictionary<LinkedTextFrame, LinkedTextFrame>();
                }
                return linkedFrameCopies;
            }
        }
        private Dictionary<ContentRange, ContentRange> ContentRangeCopies
        {
            get
            {
                if (contentRangeCopies == null)
                {
                    contentRangeCopies = new Dictionary<ContentRange, ContentRange>();
                }
                return contentRangeCopies;
            }
        }
        private bool HasContentRangeCopies
        {
            get
            {
                return contentRangeCopies != null && contentRangeCopies.Any<KeyValuePair<ContentRange, ContentRange>>();
            }
        }

        private Dictionary<Comment, Comment> CommentCopies
        {
            get
            {
                if (commentCopies == null)
                {
                    commentCopies = new Dictionary<Comment, Comment>();
                }
                return commentCopies;
            }
        }
        private bool HasCommentCopies
        {
            get
            {
                return commentCopies != null && commentCopies.Any<KeyValuePair<Comment, Comment>>();
            }
        }

        /// <summary>
        /// Exact type match against the two tables; any type listed in neither, such as comment
        /// references or field chars, is Other.
        /// </summary>
        private static CopyService.ContentMarkKind GetMarkKind(ContentMark mark)
        {
            Type type = mark.GetType();
            if (endMarkTypes.Contains(type))
            {
                return CopyService.ContentMarkKind.End;
            }
            if (startMarkTypes.Contains(type))
            {
                return CopyService.ContentMarkKind.Start;
            }
            return CopyService.ContentMarkKind.Other;
        }

        /// <summary>
        /// Creates the copy of a range at the target's end and records it as open under the source
        /// owner. A null bookmark copy is not recorded, so its end mark is later ignored. A comment
        /// that is already open raises ArgumentException. Owners of other types are ignored here.
        /// </summary>
        private void CopyRangeStart(ContentMark mark, RangeBase target)
        {
            ContentRange owner = mark.Owner;
            Bookmark bookmark = owner as Bookmark;
            if (bookmark != null)
            {
                Bookmark bookmark2 = CopyBookmark(bookmark, target);
                if (bookmark2 == null)
                {
                    return;
                }
                ContentRangeCopies[bookmark] = bookmark2;
                return;
            }
            else
            {
                EditableRange editableRange = owner as EditableRange;
                if (editableRange != null)
                {
                    ContentRangeCopies[editableRange] = CopyEditableRange(editableRange, target);
                    return;
                }
                Comment comment = owner as Comment;
                if (comment == null)
                {
                    return;
                }
                if (ContentRangeCopies.Keys.Contains(comment))
                {
                    throw new ArgumentException(LocalizedMessages.Message104);
                }
                ContentRangeCopies[comment] = CopyComment(comment, target, false);
                return;
            }
        }

        /// <summary>
        /// End marks whose owner is not open are dropped. This covers ranges whose start lay before
        /// the source range and bookmarks skipped in CopyBookmark.
        /// </summary>
        private void CopyContentMark(ContentMark mark, RangeBase target)
        {
            switch (GetMarkKind(mark))
            {
                case CopyService.ContentMarkKind.Start:
                    CopyRangeStart(mark, target);
                    return;
                case CopyService.ContentMarkKind.Other:
                    CopyOtherMark(mark, target);
                    return;
                case CopyService.ContentMarkKind.End:
                    if (mark.Owner != null && ContentRangeCopies.ContainsKey(mark.Owner))
                    {
                        // The copy's end is fixed at the current end of the target, which is where
                        // content copied so far ends.
                        ContentRangeCopies[mark.Owner].SetEnd(target.End, true);
                        Comment comment = mark.Owner as Comment;
                        if (comment != null)
                        {
                            // The finished comment moves to CommentCopies so that
                            // LinkCommentAncestors can link replies after the walk.
                            CommentCopies[comment] = (Comment)ContentRangeCopies[comment];
                        }
                        ContentRangeCopies.Remove(mark.Owner);
                        return;
                    }
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Comment references and field chars need their copied owners resolved; any other mark is
        /// cloned and inserted as is.
        /// </summary>
        private void CopyOtherMark(ContentMark mark, RangeBase target)
        {
            CommentReference commentReference = mark as CommentReference;
            if (commentReference != null)
            {
                CopyCommentReference(commentReference, target);
                return;
            }
            FieldChar fieldChar = mark as FieldChar;
            if (fieldChar != null)
            {
                CopyFieldChar(fieldChar, target);
                return;
            }
            ContentObject copy = mark.Clone(target.OwnerBody);
            InsertCopy(copy, target, true);
        }

        /// <summary>
        /// When the target lies on a single content object, the copy is appended inside it.
        /// Otherwise the type-specific static insert method is invoked by reflection with the copy,
        /// InsertLocation.End, the target and isRoot.
        /// </summary>
        private void InsertCopy(ContentObject copy, RangeBase target, bool isRoot)
        {
            if (target.Start.Content != null && target.Start.Content == target.End.Content)
            {
                copy.Insert(target.Start.Content, InsertLocation.End, isRoot, false);
                return;
            }
            try
            {
                ContentObjectCollection<ContentObject>.GetInsertMethod(copy).Invoke(null, new object[]
                {
                    copy,
                    InsertLocation.End,
                    target,
                    isRoot
                });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // Rethrows the inner exception with its original stack trace, so callers see it
                // rather than the reflection wrapper; the throw below is not reached.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Rebuilds a field from its three marks. Begin creates and registers a new field under the
        /// source field, while Separator and End need that registration or
        /// ComplexFieldCopyException is thrown. Example: a source range starting between begin and
        /// separator reaches Separator unregistered and throws. End removes the registration.
        /// </summary>
        private void CopyFieldChar(FieldChar fieldChar, RangeBase target)
        {
            ComplexField complexField = null;
            switch (fieldChar.Type)
            {
                case FieldCharType.Begin:
                    complexField = new ComplexField(target.OwnerBody);
                    complexField.Start = (FieldChar)fieldChar.Clone(target.OwnerBody);
                    complexField.BeginChar.Field = complexField;
                    InsertCopy(complexField.BeginChar, target, true);
                    ContentRangeCopies[fieldChar.Field] = complexField;
                    return;
                case FieldCharType.Separator:
                    if (!ContentRangeCopies.ContainsKey(fieldChar.Field))
                    {
                        throw new ComplexFieldCopyException(LocalizedMessages.Message101);
                    }
                    complexField = (ComplexField)ContentRangeCopies[fieldChar.Field];
                    complexField.SeparatorChar = (FieldChar)fieldChar.Clone(complexField.ParentBody);
                    complexField.SeparatorChar.Field = complexField;
                    InsertCopy(complexField.SeparatorChar, target, true);
                    return;
                case FieldCharType.End:
                    if (!ContentRangeCopies.ContainsKey(fieldChar.Field))
                    {
                        throw new ComplexFieldCopyException(LocalizedMessages.Message101);
                    }
                    complexField = (ComplexField)ContentRangeCopies[fieldChar.Field];
                    complexField.End = (FieldChar)fieldChar.Clone(target.OwnerBody);
                    complexField.EndChar.Field = complexField;
                    InsertCopy(complexField.EndChar, target, true);
                    ContentRangeCopies.Remove(fieldChar.Field);
                    return;
                default:
                    // A field char type other than Begin, Separator or End is rejected with
                    // Message102.
                    throw new ComplexFieldCopyException(LocalizedMessages.Message102);
            }
        }

        /// <summary>
        /// Recursive step per source object. Objects the cursor rejects are skipped, and marks go
        /// to CopyContentMark without recursion. Otherwise the object is cloned, inserted and
        /// notified about, its children are copied into it, and a final notification follows.
        /// </summary>
        private void CopyContent(ContentObject source, RangeBase target, ContentCursor cursor, bool reuseStructure, bool fixCells, bool isChild = false)
        {
            if (!cursor.Accept(source))
            {
                return;
            }
            ContentMark mark = source as ContentMark;
            if (mark != null)
            {
                CopyContentMark(mark, target);
                return;
            }
            ContentObject contentObject;
            // With reuse on and BoundaryState.b, the container already at the target is filled
            // instead of cloning a new one; if none exists, InvalidOperationException is thrown.
            if (reuseStructure && source.BoundaryKind == BoundaryState.b)
            {
                contentObject = target.subcontent<ContentObject>(target.Start, target.End, null, false);
                if (contentObject == null)
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                OnContentCopying(source, new CopyOptions(isChild, PartKind.None));
                contentObject = CloneContent(source, target);
                if (contentObject == null)
                {
                    // A null clone, as for section breaks, stops here, so neither children nor the
                    // copied notifications are processed.
                    return;
                }
                InsertCopy(contentObject, target, !isChild);
                OnContentCopied(source, contentObject, new CopyOptions(isChild, PartKind.Header));
            }
            CopyChildren(source, contentObject, cursor, reuseStructure, fixCells);
            OnContentCopied(source, contentObject, new CopyOptions(isChild, PartKind.Notes));
        }

        /// <summary>
        /// Adds each header and footer type the source section has and the target lacks, then
        /// copies its body. A separate CopyService is used so the nested copy has its own
        /// dictionaries and formatting copiers.
        /// </summary>
        private void CopyMissingHeadersFooters(Section source, Section target)
        {
            if (source.HasHeaders)
            {
                foreach (HeaderFooterType current in source.Headers.Entries.Keys)
                {
                    if (!target.Headers.Entries.Keys.Contains(current))
                    {
                        HeaderFooter headerFooter = source.Headers[current];
                        HeaderFooter headerFooter2 = target.Headers.Add(new HeaderFooter.HeaderFooterStory(target.Document.Document, true, null), current);
                        CopyService copyService = new CopyService(FormattingCopyStrategy.Copy);
                        copyService.CopyTo(headerFooter.Story.Body, headerFooter2.Story.Body, InsertLocation.End);
                    }
                }
            }
            if (source.HasFooters)
            {
                foreach (HeaderFooterType current2 in source.Footers.Entries.Keys)
                {
                    if (!target.Footers.Entries.Keys.Contains(current2))
                    {
                        HeaderFooter headerFooter3 = source.Footers[current2];
                        HeaderFooter headerFooter4 = target.Footers.Add(new HeaderFooter.HeaderFooterStory(target.Document.Document, true, null), current2);
                        CopyService copyService2 = new CopyService(FormattingCopyStrategy.Copy);
                        copyService2.CopyTo(headerFooter3.Story.Body, headerFooter4.Story.Body, InsertLocation.End);
                    }
                }
            }
        }

        /// <summary>
        /// A section break is not cloned as content. A new break is inserted after the target's
        /// last paragraph, carrying a clone of the preceding source section and its section-start
        /// setting. Returning null keeps CopyContent from inserting anything; a target without
        /// paragraphs drops the break.
        /// </summary>
        private ContentObject CopySectionBreak(SectionBreak sectionBreak, RangeBase target)
        {
            if (!target.Paragraphs.Any<Paragraph>())
            {
                return null;
            }
            Section previousSection = sectionBreak.PreviousSection;
            Section section = target.Paragraphs.Last.InsertSectionBreak(previousSection.CloneInto(target.OwnerBody), previousSection.PageSetup.SectionStart);
            CopyMissingHeadersFooters(previousSection, section);
            return null;
        }

        /// <summary>
        /// Clones source into the target body and records clones that need relinking after the
        /// walk.
        /// </summary>
        private ContentObject CloneContent(ContentObject source, RangeBase target)
        {
            SectionBreak sectionBreak = source as SectionBreak;
            if (sectionBreak != null)
            {
                return CopySectionBreak(sectionBreak, target);
            }
            ContentObject contentObject = source.Clone(target.OwnerBody);
            TextFrame textFrame = contentObject as TextFrame;
            if (textFrame != null)
            {
                TextFrameCopies[(TextFrame)source] = textFrame;
                // Frame links are cleared on copy; RelinkLinkedFrames rebuilds them from the two
                // frame dictionaries.
                textFrame.LinkedFrames?.Clear();
            }
            Shape shape = contentObject as Shape;
            if (shape != null)
            {
                ShapeCopies[(Shape)source] = shape;
            }
            LinkedTextFrame linkedTextFrame = contentObject as LinkedTextFrame;
            if (linkedTextFrame != null)
            {
                LinkedFrameCopies[(LinkedTextFrame)source] = linkedTextFrame;
                linkedTextFrame.TextFrame = null;
            }
            FieldCode fieldCode = source as FieldCode;
            // A field code is repointed to the copied field, which must already be open, meaning
            // its begin char was copied earlier in this walk.
            if (fieldCode != null && ((FieldCode)source).Field != null)
            {
                if (!ContentRangeCopies.ContainsKey(fieldCode.Field))
                {
                    throw new ComplexFieldCopyException(LocalizedMessages.Message101);
                }
                ((FieldCode)contentObject).Field = (ComplexField)ContentRangeCopies[fieldCode.Field];
            }
            CopyFormatting(source, contentObject);
            return contentObject;
        }

        /// <summary>
        /// Clear strips formatting from the copy's range. Other strategies that pass the difference
        /// check against Copy go to ApplyFormatting, and any remaining value throws.
        /// </summary>
        private void CopyFormatting(ContentObject source, ContentObject copy)
        {
            FormattingCopyStrategy formattingCopyStrategy = FormattingCopy;
            if (formattingCopyStrategy != FormattingCopyStrategy.Clear)
            {
                if (formattingCopyStrategy - FormattingCopyStrategy.Copy <= 1)
                {
                    ApplyFormatting(source, copy);
                    return;
                }
                throw new InvalidOperationException();
            }
            else
            {
                copy.GetRange().ClearFormatting();
            }
        }

        /// <summary>
        /// No mapping is done when source and copy share a document. Otherwise the work depends on
        /// the copy's type, and paragraphs also get their list template resolved in a fixed order
        /// described below.
        /// </summary>
        private void ApplyFormatting(ContentObject source, ContentObject copy)
        {
            if (copy.ParentBody.Document == source.ParentBody.Document)
            {
                return;
            }
            ContentControl contentControl = copy as ContentControl;
            if (contentControl != null)
            {
                formattingCopier.CopyContentControlFormatting(source as ContentControl, contentControl);
                return;
            }
            Shape shape = copy as Shape;
            if (shape != null)
            {
                shapeFormatCopier.CopyShapeFormat(source as Shape, shape);
                return;
            }
            Paragraph paragraph = copy as Paragraph;
            if (paragraph != null)
            {
                Paragraph paragraph2 = (Paragraph)source;
                formattingCopier.CopyParagraphFormatting(paragraph2, paragraph);
                // Mark formatting is copied only when the source mark has a style name.
                if (paragraph2.HasMarkFormatting && ((FormattedMark)paragraph2.Mark).StyleName != null)
                {
                    formattingCopier.CopyParagraphMarkFormatting(paragraph2.Mark, paragraph.Mark);
                }
                if (paragraph2.HasFormatting && paragraph2.Format.IsListFormatDirect && paragraph2.Format.ListFormatInternal.HasDirectTemplateId && paragraph2.ListFormat.Template != null)
                {
                    ListTemplate listTemplate;
                    // First choice: the template already resolved for this source template earlier
                    // in this instance.
                    if (ListTemplateCopies.TryGetValue(paragraph2.ListFormat.Template, out listTemplate))
                    {
                        paragraph.ListFormat.Template = listTemplate;
                        return;
                    }
                    // Second choice, for templates with a style reference: a fresh copy is added
                    // and recorded. Its name is cleared when the collection holds a template with
                    // an equal name.
                    if (paragraph2.ListFormat.Template.StyleReferenceId != null)
                    {
                        ListTemplate copiedTemplate = CreateListTemplateCopy(paragraph.Document, paragraph2.ListFormat.Template);
                        paragraph.Document.ListTemplates.AddTemplate(copiedTemplate);
                        paragraph.ListFormat.Template = copiedTemplate;
                        formattingCopier.CopyListTemplateFormatting(paragraph2.ListFormat.Template, paragraph.ListFormat.Template);
                        if (copiedTemplate.Name != null && copiedTemplate.Document.ListTemplates.FirstOrDefault(listTemplate2 => copiedTemplate.Name.Equals(listTemplate2.Name)) != null)
                        {
                            copiedTemplate.Name = null;
                        }
                        ListTemplateCopies[paragraph2.ListFormat.Template] = copiedTemplate;
                        return;
                    }
                    // Third choice: an equivalent template already in the target document, which
                    // is then recorded.
                    using (IEnumerator<ListTemplate> enumerator = paragraph.Document.ListTemplates.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ListTemplate listTemplate3 = enumerator.Current;
                            if (paragraph2.ListFormat.Template.IsEquivalentTo(listTemplate3))
                            {
                                paragraph.ListFormat.Template = listTemplate3;
                                ListTemplateCopies[paragraph2.ListFormat.Template] = listTemplate3;
                                return;
                            }
                        }
                    }
                    // Last choice: a fresh copy that is not recorded in ListTemplateCopies, so the
                    // next paragraph with this source template searches again.
                    ListTemplate listTemplate4 = CreateListTemplateCopy(paragraph.Document, paragraph2.ListFormat.Template);
                    paragraph.Document.ListTemplates.AddTemplate(listTemplate4);
                    paragraph.ListFormat.Template = listTemplate4;
                    return;
                }
            }
            else
            {
                Run run = copy as Run;
                if (run != null)
                {
                    formattingCopier.CopyRunFormatting(source as Run, run);
                    return;
                }
                Table table = copy as Table;
                if (table != null)
                {
                    formattingCopier.CopyTableFormatting(source as Table, table);
                }
            }
        }

        /// <summary>
        /// Builds a template from the source in the target document with its picture bullets.
        /// ListIndex is reset to -1 and a new Id comes from the target's template collection.
        /// </summary>
        private ListTemplate CreateListTemplateCopy(DocumentBase document, ListTemplate template)
        {
            ListTemplate listTemplate = new ListTemplate(document, template);
            listTemplate.CopyPictureBullets(template);
            listTemplate.ListIndex = -1;
            listTemplate.Id = document.ListTemplates.NextTemplateId();
            return listTemplate;
        }

        /// <summary>
        /// Walks source.Children into copy when the cursor allows it, moving the cursor one level
        /// down around each child and marking the child ended afterwards. The walk stops as soon as
        /// the cursor is finished.
        /// </summary>
        private void CopyChildren(ContentObject source, ContentObject copy, ContentCursor cursor, bool reuseStructure, bool fixCells)
        {
            if (copy == null)
            {
                return;
            }
            if (!cursor.AcceptReverse(source))
            {
                // When the cursor rejects the children, a copied cell still gets a paragraph if
                // fixCells is set, so it is not left empty.
                if (fixCells && !(source is ContentMark))
                {
                    AddCellParagraph(copy);
                }
                return;
            }
            // Copies reporting IsWhole take no children from the source.
            if (!copy.IsWhole)
            {
                foreach (ContentObject current in source.Children)
                {
                    cursor.Advance();
                    CopyContent(current, copy.GetRange(), cursor, reuseStructure, fixCells, true);
                    cursor.Retreat();
                    cursor.MarkEnded(current);
                    if (cursor.IsFinished())
                    {
                        break;
                    }
                }
            }
            // After its children, a copied cell is made to end with a ContentKind.e object unless
            // SkipCellParagraphs is set.
            if (!CopyService.SkipCellParagraphs && fixCells && copy.ContentKind == ContentKind.Cell2)
            {
                EnsureCellEndsWithParagraph((Cell)copy);
            }
        }

        /// <summary>
        /// Adds a paragraph to the cell's range; any other content is left unchanged.
        /// </summary>
        private void AddCellParagraph(ContentObject content)
        {
            Cell cell = content as Cell;
            if (cell != null)
            {
                cell.GetRange().Paragraphs.Add();
            }
        }

        /// <summary>
        /// The clone is placed at the target's end and its state is cleared before return.
        /// </summary>
        private EditableRange CopyEditableRange(EditableRange source, RangeBase target)
        {
            EditableRange editableRange = source.Clone(target.OwnerBody);
            target.EditableRanges.InsertAtLocation(editableRange, RangeLocation.End, target);
            editableRange.ClearState();
            return editableRange;
        }

        /// <summary>
        /// Before is used by CopyCommentReference when a comment's start mark was not copied, so
        /// the comment is placed ahead of its reference.
        /// </summary>
        private Comment CopyComment(Comment source, RangeBase target, bool before = false)
        {
            Comment comment = source.CloneTo(target.OwnerBody, FormattingCopy);
            if (before)
            {
                target.Comments.InsertAtLocation(comment, RangeLocation.Before, target);
            }
            else
            {
                target.Comments.InsertAtLocation(comment, RangeLocation.End, target);
            }
            comment.ClearState();
            return comment;
        }

        /// <summary>
        /// Takes the open copy of the comment first, then a completed one. If neither exists, a
        /// comment is created before the target and recorded as complete. The new reference goes at
        /// the end of the target's start content, or at the end of the target when that content is
        /// null.
        /// </summary>
        private CommentReference CopyCommentReference(CommentReference source, RangeBase target)
        {
            Comment comment = null;
            if (!ContentRangeCopies.ContainsKey(source.Owner) && !CommentCopies.ContainsKey((Comment)source.Owner))
            {
                comment = CopyComment((Comment)source.Owner, target, true);
                CommentCopies[(Comment)source.Owner] = comment;
            }
            else
            {
                comment = (ContentRangeCopies.ContainsKey(source.Owner) ? ((Comment)ContentRangeCopies[source.Owner]) : CommentCopies[(Comment)source.Owner]);
            }
            CommentReference commentReference = new CommentReference(target.OwnerBody, comment);
            if (target.Start.Content != null)
            {
                commentReference.Insert(target.Start.Content, InsertLocation.End, false, false);
            }
            else
            {
                target.Insert4(commentReference, InsertLocation.End);
            }
            return commentReference;
        }

        /// <summary>
        /// Off uses CopyIfNameFree and On uses BookmarkCopies.CopyBookmark; other modes throw. A
        /// null copy is returned without insertion and CopyRangeStart then skips it.
        /// </summary>
        private Bookmark CopyBookmark(Bookmark source, RangeBase target)
        {
            Bookmark bookmark;
            switch (bookmarkMode)
            {
                case ToggleMode.Off:
                    bookmark = source.CopyIfNameFree(target.OwnerBody);
                    break;
                case ToggleMode.On:
                    bookmark = BookmarkCopies.CopyBookmark(target.OwnerBody, source);
                    break;
                default:
                    throw new InvalidOperationException();
            }
            if (bookmark == null)
            {
                return bookmark;
            }
            target.Bookmarks.InsertAtLocation(bookmark, RangeLocation.End, target);
            bookmark.ClearState();
            return bookmark;
        }

        /// <summary>
        /// Returns a start item and the chain below the common container. Example: common table T
        /// and start in paragraph P in cell C in row R gives chain T, R, C, P; dropping T leaves R,
        /// C, P with item R. When the container is null or the range starts on it, the full chain
        /// is returned with the container as item.
        /// </summary>
        private ValueTuple<ContentObject, LinkedList<ContentObject>> GetCommonContentChain(RangeBase range)
        {
            ContentObject contentObject = range.subcontent<ContentObject>(range.Start, range.End, null, false);
            if (contentObject == null)
            {
                return new ValueTuple<ContentObject, LinkedList<ContentObject>>(contentObject, CopyService.BuildAncestorChain(range.Start.Content, contentObject));
            }
            if (range.Start.Content == contentObject)
            {
                return new ValueTuple<ContentObject, LinkedList<ContentObject>>(contentObject, CopyService.BuildAncestorChain(range.Start.Content, contentObject));
            }
            LinkedList<ContentObject> linkedList = CopyService.BuildAncestorChain(range.Start.Content, contentObject);
            linkedList.RemoveFirst();
            return new ValueTuple<ContentObject, LinkedList<ContentObject>>(linkedList.First.Value, linkedList);
        }

        /// <summary>
        /// Main copy routine. It prepares the cursor and formatting copiers, resolves the insertion
        /// span and walks top-level content from the first chain element. Afterwards it deletes
        /// unclosed copies, links comments and frames, and fixes the final section.
        /// </summary>
        private Range CopyRangeCore(RangeBase source, RangeBase target, InsertLocation location, ToggleMode mode, bool reuseStructure, bool fixCells = true)
        {
            bookmarkMode = mode;
            LinkedList<ContentObject> item = GetCommonContentChain(source).Item2;
            // An end is outside when its marker is not the matching boundary of its content,
            // meaning the range begins or ends inside that object.
            bool startOutside = source.Start.Content != null && source.Start.Content.Start != source.Start;
            bool endOutside = source.End.Content != null && source.End.Content.End != source.End;
            // A collapsed range lying on content is treated as outside at both ends.
            if (source.Start == source.End && source.Start.Content != null)
            {
                startOutside = true;
                endOutside = true;
            }
            BoundaryMarkers range = new BoundaryMarkers(source.Start, source.End, startOutside, endOutside);
            ContentCursor cursor = new ContentCursor(item.First, range);
            // The walk begins at the outermost object of the start chain, so content above the
            // start point is reached and the cursor filters what lies inside it.
            Marker marker = (item.First != null) ? item.First.Value.Start : source.Start;
            Marker marker2 = source.End;
            using (source.OwnerBody.GetPersistentRange(marker, marker2))
            {
                // Both copiers are built while the persistent range over the walk span exists, and
                // it is disposed once they are ready.
                formattingCopier = new FormattingCopier(source, target.Document, FormattingCopy);
                formattingCopier.Apply();
                shapeFormatCopier = new ShapeFormatCopier(source, target.Document, FormattingCopy);
                shapeFormatCopier.BuildMappings();
            }
            // When copying into the source's own body at its own start with InsertLocation.End,
            // the target start is moved back to the walk's first marker as well.
            if (source.OwnerBody == target.OwnerBody && source.Start == target.Start && location == InsertLocation.End && marker != source.Start)
            {
                target = new Range(target.OwnerBody, marker, target.End);
            }
            Marker start;
            Marker end;
            // ResolveMarkers turns the insert location into concrete start and end markers; the
            // returned range excludes these two markers.
            target.ResolveMarkers(null, location, out start, out end);
            target = new Range(target.OwnerBody, start, end);
            while (true)
            {
                // Markers without content are stepped over one at a time until the end marker is
                // reached. Content is copied and the walk jumps past its end marker.
                if (marker == null)
                {
                    break;
                }
                ContentObject content = marker.Content;
                if (content == null)
                {
                    if (marker2 == marker)
                    {
                        break;
                    }
                    marker = marker.Next;
                }
                else
                {
                    CopyContent(content, target, cursor, reuseStructure, fixCells);
                    // The walk ends when the cursor finishes or the content under the end marker
                    // has just been copied.
                    if (cursor.IsFinished() || marker2.Content == marker.Content)
                    {
                        break;
                    }
                    marker = content.End.Next;
                }
            }
            // Entries left here had their start copied but not their end. A field raises
            // ComplexFieldCopyException, and any other copy is deleted so no half-open range
            // remains.
            if (HasContentRangeCopies)
            {
                foreach (ContentRange current in ContentRangeCopies.Keys)
                {
                    if (current is ComplexField)
                    {
                        throw new ComplexFieldCopyException(LocalizedMessages.Message101);
                    }
                    ContentRangeCopies[current].Delete();
                }
                ContentRangeCopies.Clear();
            }
            if (HasCommentCopies)
            {
                LinkCommentAncestors();
                CommentCopies.Clear();
            }
            if (HasLinkedFrameCopies)
            {
                RelinkLinkedFrames();
                LinkedFrameCopies.Clear();
                TextFrameCopies.Clear();
            }
            // Runs when the whole main body is copied to the end of another main body whose last
            // section has no settings. The source's last section is cloned over it, and missing
            // headers and footers are added.
            if (source.OwnerBody.IsMainBody && target.OwnerBody.IsMainBody && source.End == source.OwnerBody.End && target.End == target.OwnerBody.End && target.End.EndSection.HasNoSettings())
            {
                Section section = source.OwnerBody.Sections.Last.CloneInto(target.OwnerBody);
                AttachSection(target.OwnerBody.Sections.Last, section);
                CopyMissingHeadersFooters(source.End.EndSection, target.End.EndSection);
            }
            // Next and Previous exclude the boundary markers resolved earlier, leaving only the
            // inserted content.
            return new Range(target.OwnerBody, target.Start.Next, target.End.Previous);
        }

        /// <summary>
        /// Scans back from the cell end to the last marker with content. If that content is not
        /// ContentKind.e, a paragraph is inserted after it; for example, a cell whose last child is
        /// a nested table gets a paragraph after the table.
        /// </summary>
        private static void EnsureCellEndsWithParagraph(Cell cell)
        {
            Marker marker = cell.End.Previous;
            bool flag = false;
            while (marker != cell.Start)
            {
                if (marker.Content != null)
                {
                    flag = (marker.Content.ContentKind == ContentKind.e);
                    break;
                }
                marker = marker.Previous;
            }
            if (!flag)
            {
                Paragraph paragraph = new Paragraph(marker.Content.ParentBody);
                paragraph.Insert(marker.Content, InsertLocation.After, false, false);
            }
        }

        /// <summary>
        /// The new section takes over the existing section's span. If the body has a section break,
        /// found by searching back from the body end, the section starts at that break's end
        /// instead. The boundary markers are then pointed at the new section.
        /// </summary>
        private Section AttachSection(Section existing, Section section)
        {
            section.Start = existing.Start;
            section.End = existing.End;
            SectionBreak sectionBreak = section.ParentBody.findPreviousContentByDoubleLinkedList<SectionBreak>(section.ParentBody.End, section.ParentBody.Start, new MarkerType?(MarkerType.End));
            if (sectionBreak != null)
            {
                sectionBreak.End.StartSection = section;
                section.Start = sectionBreak.End;
            }
            section.Start.StartSection = section;
            section.End.EndSection = section;
            return section;
        }

        /// <summary>
        /// A copied reply gets the copy of its ancestor only when that ancestor was also copied;
        /// otherwise its Ancestor stays as cloned.
        /// </summary>
        private void LinkCommentAncestors()
        {
            foreach (Comment current in CommentCopies.Keys)
            {
                if (current.Ancestor != null && CommentCopies.Keys.Contains(current.Ancestor))
                {
                    CommentCopies[current].Ancestor = CommentCopies[current.Ancestor];
                }
            }
        }

        /// <summary>
        /// Visits copied linked frames in Index order. A frame whose text frame was copied is
        /// pointed at that copy, takes its ID as LinkIndex and is renumbered 1, 2 and so on per
        /// frame. Example: two linked frames of one copied frame get Index 1 and 2.
        /// </summary>
        private void RelinkLinkedFrames()
        {
            Dictionary<TextFrame, ushort> dictionary = new Dictionary<TextFrame, ushort>();
            using (IEnumerator<LinkedTextFrame> enumerator = LinkedFrameCopies.Values.OrderBy(x => x.Index).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    LinkedTextFrame linkedFrame = enumerator.Current;
                    // Finds the source of this copy by value, then reads that source's text frame.
                    TextFrame textFrame = LinkedFrameCopies.FirstOrDefault(pair => pair.Value == linkedFrame).Key?.TextFrame;
                    if (HasTextFrameCopies && TextFrameCopies.ContainsKey(textFrame))
                    {
                        TextFrame textFrame2 = TextFrameCopies[textFrame];
                        if (!dictionary.ContainsKey(textFrame2))
                        {
                            dictionary[textFrame2] = 0;
                        }
                        linkedFrame.TextFrame = textFrame2;
                        linkedFrame.LinkIndex = textFrame2.ID;
                        ushort index = (ushort)(dictionary[textFrame2] + 1);
                        dictionary[textFrame2] = index;
                        linkedFrame.Index = index;
                    }
                    else
                    {
                        // When the text frame was not copied, the linked frame is replaced by a
                        // new empty TextFrame inserted right after it and is then deleted.
                        linkedFrame.TextFrame = null;
                        TextFrame textFrame3 = new TextFrame(linkedFrame.ParentBody);
                        linkedFrame.ParentContent.GetRange().TextFrames.Insert2(textFrame3, linkedFrame.End, linkedFrame.End.Next);
                        linkedFrame.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Skips notification when the registry supplied no copied handler.
        /// </summary>
        private void OnContentCopied(ContentObject source, ContentObject copy, CopyOptions options)
        {
            if (contentCopiedHandler == null)
            {
                return;
            }
            contentCopiedHandler(source, copy, options);
        }

        /// <summary>
        /// Skips notification when the registry supplied no pre-copy handler.
        /// </summary>
        private void OnContentCopying(ContentObject source, CopyOptions options)
        {
            if (contentFormatHandler == null)
            {
                return;
            }
            contentFormatHandler(source, options);
        }
    }
}
