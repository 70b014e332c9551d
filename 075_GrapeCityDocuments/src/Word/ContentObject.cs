/*
 * Models one piece of document content as a pair of markers (or a single shared marker) in its
 * parent Body's marker order, plus a link to the enclosing content. Navigation, validation,
 * insertion, removal, equivalence and merging all work by walking or rearranging those markers.
 * ValidateChild decides whether content may sit under a given parent, using the allowed parent
 * types, control levels and the owning ContentControl. Insert then places the markers through the
 * Body and records the new parent. MergeWith folds a neighbouring object of the same kind into
 * this one by moving children, boundary markers and the ranges that point at them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a content object.
    /// </summary>
    public class ContentObject
    {
        #region Constructors

        /// <summary>
        /// Creates content that is not whole, so it gets separate start and end markers and is
        /// marked unsplittable through the next constructor.
        /// </summary>
        internal ContentObject(Body parent) : this(parent, false)
        {
        }

        /// <summary>
        /// The third argument is the inverse of whole: whole content gets IsUnsplittable false, and
        /// two-marker content gets true.
        /// </summary>
        internal ContentObject(Body parent, bool whole) : this(parent, whole, !whole)
        {
        }

        internal ContentObject(Body parent, bool whole, bool splittable)
        {
            _parentBody = parent;
            IsWhole = whole;
            IsUnsplittable = splittable;
            // Whole content owns one marker that serves as both Start and End, so Start == End
            // holds for it; Remove, _Remove and IsEquivalentTo test that equality to tell the two
            // shapes apart.
            if (IsWhole)
            {
                _startMarker = new Marker(this, MarkerType.Whole, true, true);
                _endMarker = Start;
            }
            else
            {
                _startMarker = new Marker(this, MarkerType.Start, true, !whole);
                _endMarker = new Marker(this, MarkerType.End, !whole, true);
            }

            // Every instance gets a fresh identifier at construction, and ToString prints it
            // unless guids are hidden.
            Guid = BrabeVelDocument.NextId();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets a range of this object.
        /// </summary>
        public Range GetRange()
        {
            // The range runs from Start to End in the parent body; for whole content both ends are
            // the same marker.
            return new Range(ParentBody, Start, End);
        }

        /// <summary>
        /// Gets a persistent range of this object.
        /// </summary>
        public PersistentRange GetPersistentRange()
        {
            return new PersistentRange(ParentBody, Start, End);
        }

        /// <summary>
        /// Deletes this object and its contents.
        /// </summary>
        public virtual void Delete()
        {
            // Deletion is routed through Remove, so subclasses that override Remove also change
            // what Delete does.
            Remove(true);
        }

        /// <summary>
        /// Gets a value indicating whether a content object of the specified type can be added to this content object.
        /// </summary>
        /// <param name="contentObjectType">The content object type to add.</param>
        /// <returns><c>True</c> if this object can be added to this content object, otherwise <c>False</c>.</returns>
        public bool CanAdd(Type contentObjectType)
        {
            Exception exc;
            return CanAdd(contentObjectType, out exc);
        }

        /// <summary>
        /// Gets a value indicating whether a content object of the specified type can be added to this content object.
        /// </summary>
        /// <param name="contentObjectType">The content object type to add.</param>
        /// <param name="ex">The exception.</param>
        /// <returns><c>True</c> if this object can be added to this content object, otherwise <c>False</c>.</returns>
        public bool CanAdd(Type contentObjectType, out Exception ex)
        {
            // Checks an insertion at the end of this object's range; the reason for a refusal
            // comes back in ex.
            return CanAddAt(contentObjectType, InsertLocation.End, out ex);
        }

        /// <summary>
        /// Gets a value indicating whether a content control of the specified type can be added to this content object.
        /// </summary>
        /// <param name="type">The content control type.</param>
        /// <returns><c>True</c> if this content control can be added, otherwise <c>False</c>.</returns>
        public bool CanAddContentControl(ContentControlType type)
        {
            Exception exc;
            return CanAddContentControl(type, out exc);
        }

        /// <summary>
        /// Gets a value indicating whether a content control of the specified type can be added to this content object.
        /// </summary>
        /// <param name="type">The content control type.</param>
        /// <param name="ex">The exception.</param>
        /// <returns><c>True</c> if this content control can be added, otherwise <c>False</c>.</returns>
        public bool CanAddContentControl(ContentControlType type, out Exception ex)
        {
            // Like CanAdd, this checks the end of this object's range, but it tests a content
            // control type rather than a content object type.
            return CanAddControlAt(type, InsertLocation.End, out ex);
        }
        #endregion


        #region Public properties
        /// <summary>
        /// Gets the first marker.
        /// </summary>
        /// <value>The start marker.</value>
        [Navigation]
        public Marker Start
        {
            get { return _startMarker; }
        }
        /// <summary>
        /// Gets the last marker.
        /// </summary>
        /// <value>The end marker.</value>
        [Navigation]
        public Marker End
        {
            get { return _endMarker; }
        }
        /// <summary>
        /// Gets the parent body.
        /// </summary>
        /// <value>The parent body.</value>
        [Navigation]
        public Body ParentBody
        {
            get { return _parentBody; }
        }
        /// <summary>
        /// Gets the parent content.
        /// </summary>
        /// <remarks>Internal use.</remarks>
        [Navigation]
        public ContentObject ParentContent
        {
            get { return _parentContent; }
            internal set { _parentContent = value; }
        }
        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <value>The document.</value>
        [Navigation]
        public DocumentBase Document
        {
            get { return ParentBody.Document; }
        }

        /// <summary>
        /// Gets the children of this content object.
        /// </summary>
        /// <value>The children.</value>
        [Navigation]
        public IEnumerable<ContentObject> Children
        {
            get
            {
                // The iterator is lazy: every enumeration of Children builds a new
                // ContentEnumerator and reads the current markers, so changes made between
                // enumerations are seen.
                var enumerator = new ContentEnumerator<ContentObject>(this);
                while (enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
            }
        }

        /// <summary>
        /// Gets the children of this content object that are of the specified type.
        /// </summary>
        /// <typeparam name="T">The content object type.</typeparam>
        [Navigation]
        public IReadOnlyList<T> GetChildren<T>() where T : ContentObject
        {
            // Unlike Children, this copies the matching children into a list at call time, so
            // later edits to the document do not change the returned list.
            var enumerator = new ContentEnumerator<T>(this);

            List<T> list = new List<T>();

            while (enumerator.MoveNext())
            {
                list.Add(enumerator.Current);
            }

            return list;
        }

        #endregion

        #region Internal's
        internal bool IsWhole
        {
            get { return _whole; }
            set { _whole = value; }
        }

        internal bool IsUnsplittable
        {
            get { return _splittable; }
            set { _splittable = value; }
        }

        /// <summary>
        /// Whether any child content has a defined content kind.
        /// </summary>
        internal bool HasTypedChildren
        {
            get
            {
                // Stops at the first child whose ContentKind is not Undefined; with no children it
                // returns false.
                foreach (var child in Children)
                {
                    if (child.ContentKind != ContentKind.Undefined) return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 自內容(不包含自身)是否存在子元件.
        /// </summary>
        internal bool HasChildren
        {
            get
            {
                return Children.Any();
            }
        }

        internal BoundaryState BoundaryKind
        {
            get
            {
                // Structural kinds such as sections, rows, cells and tables are always block
                // boundaries, and mark kinds are neutral. Control-related kinds depend on the
                // control's level, and every other kind counts as inline.
                switch (ContentKind)
                {
                    case ContentKind.Section2:
                    case ContentKind.Row:
                    case ContentKind.Cell2:
                    case ContentKind.Group:
                    case ContentKind.HeadersFooters:
                    case ContentKind.HeadersFootersItem:
                    case ContentKind.Table2:
                        return BoundaryState.Block;
                    case ContentKind.Control:
                        // A content control is a block boundary at any level other than Inline.
                        return ((ContentControl)this).Level != ContentControlLevel.Inline
                            ? BoundaryState.Block : BoundaryState.Inline;
                    case ContentKind.Paragraph2:
                        // For Paragraph2 the level comes from the owning control of the
                        // ControlContent, so this cast assumes only ControlContent reports that
                        // kind.
                        return ((ControlContent)this).Control.Level != ContentControlLevel.Inline
                            ? BoundaryState.Block : BoundaryState.Inline;
                    case ContentKind.ContentMark:
                    case ContentKind.FieldMark:
                    case ContentKind.FormDataMark:
                    case ContentKind.ListMark:
                    case ContentKind.BookmarkMark:
                    case ContentKind.CommentMark:
                        return BoundaryState.Neutral;
                    default:
                        return BoundaryState.Inline;
                }
            }
        }

        internal virtual ContentKind ContentKind
        {
            get { return ContentKind.Undefined; }
        }

        /// <summary>
        /// 取得指定 <see cref="ContentObject"/> 類型的祖先內容物件.
        /// </summary>
        /// <typeparam name="T"><see cref="ContentObject"/> 派生類型.</typeparam>
        /// <remarks>若無則返回 <c> null </c>.</remarks>
        internal T FindAncestor<T>() where T : ContentObject
        {
            ContentObject ancestor;
            // Matches the exact runtime type only, so an ancestor of a subclass of T is skipped
            // and the search goes on upward.
            for (ancestor = ParentContent; ancestor != null; ancestor = ancestor.ParentContent)
            {
                if (ancestor.GetType() == typeof(T)) return ancestor as T;
            }
            return null;
        }
        internal T FindAncestorBefore<T>(ContentObject ignoreAncestor) where T : ContentObject
        {
            ContentObject ancestor;
            for (ancestor = ParentContent; ancestor != null; ancestor = ancestor.ParentContent)
            {
                if (ancestor.GetType() == typeof(T)) return ancestor as T;
                // The type test runs first, so ignoreAncestor itself is still returned when its
                // type is T; only ancestors above it are cut off.
                if (ancestor == ignoreAncestor) return null;
            }
            return null;
        }
        internal ContentObject FindAncestorOfKind(ContentKind type)
        {
            ContentObject ancestor;
            for (ancestor = ParentContent; ancestor != null; ancestor = ancestor.ParentContent)
            {
                if (ancestor.ContentKind == type) return ancestor;
            }
            return null;
        }
        #endregion

        #region Protected's

        /// <summary>
        /// Gets the allowed types of parent content.
        /// Null for all parent types.
        /// </summary>
        internal virtual Type[] AllowedParentTypes { get { return null; } }

        internal virtual ContentControlLevel[] AllowedControlLevels
        {
            get { return null; }
        }
        internal virtual bool AcceptsChild(ContentObject parentContent)
        {
            if (AllowedParentTypes == null)
                return true;
            // A null parent means top-level placement and is checked as the Body type; a null
            // AllowedParentTypes allows any parent.
            Type type = parentContent?.GetType() ?? typeof(Body);
            return AllowedParentTypes.Contains(type);
        }
        internal virtual bool AcceptsControlLevel(ContentObject parentContent, out ContentControlLevel level)
        {
            level = ContentControlLevel.Inline;
            if (AllowedControlLevels == null)
                return true;
            // Only a ControlContent parent limits the level; for any other parent, level stays
            // Inline and the check passes.
            if (!(parentContent is ControlContent controlContent))
                return true;

            level = controlContent.Control.Level;
            return AllowedControlLevels.Contains(level);
        }
        internal ContentControl ParentControl2
        {
            get { return FindAncestor<ContentControl>(); }
        }
        /// <summary>
        /// Checks whether this content can be a child of the specified parent content,
        /// validating the content control level and the owner <see cref="ContentControl"/> as well.
        /// </summary>
        /// <param name="parentContent">父 <see cref="ContentObject"/>.</param>
        /// <param name="splitable">Whether a parent of the same type may be split.</param>
        /// <param name="ex">錯誤說明.</param>
        internal virtual bool ValidateChild(ContentObject parentContent, bool splitable, out Exception ex)
        {
            // When AllowedParentTypes is null the level and owner checks are skipped as well,
            // because the method returns true at once.
            ex = null;
            if (AllowedParentTypes == null)
                return true;

            Type type = parentContent?.GetType() ?? typeof(Body);
            if (!AcceptsChild(parentContent))
            {
                // A parent of this object's own type is accepted when the caller allows splitting
                // and the parent reports IsSplittable. For example, a paragraph inserted into a
                // paragraph passes here, and the checks below still apply.
                if (splitable && type == GetType())
                {
                    if (!parentContent.IsSplittable)
                    {
                        ex = new ContentNotSplittableException(this, parentContent);
                        return false;
                    }
                }
                else
                {
                    ex = new InvalidParentContentException(this, type);
                    return false;
                }
            }

            // The reported level is the parent control's level; for any parent that is not a
            // ControlContent the level check always passes.
            if (!AcceptsControlLevel(parentContent, out ContentControlLevel controlLevel))
            {
                ex = new InvalidParentContentException(this, controlLevel);
                return false;
            }

            // The nearest ContentControl above the parent has the final say, and its exception is
            // passed back as ex.
            var owner = parentContent?.ParentControl2;
            if (owner != null)
            {
                if (!owner.TryValidateChild(parentContent, this, out var r))
                {
                    ex = r.Item2;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With the two-argument constructor, whole content is never unsplittable, so IsWholeOnly
        /// is true for it; it is false for content with two markers.
        /// </summary>
        internal virtual bool IsWholeOnly { get { return IsWhole && !IsUnsplittable; } }

        /// <summary>
        /// Returns the stored IsUnsplittable flag unchanged; ValidateChild and
        /// ResolveInsertionMarkers read these flags.
        /// </summary>
        internal virtual bool IsSplittable { get { return IsUnsplittable; } }

        internal virtual ContentObject Split2()
        {
            throw new ContentNotSplittableException();
        }

        internal virtual ContentCategory ParentRelation { get { return ContentCategory.None; } }

        internal virtual ContentObject Clone(Body parentBody)
        {
            throw new ContentNotCloneableException();
        }

        internal virtual void Insert(ContentObject parentContent, InsertLocation? location = null)
        {
            // Validation only happens when the caller passes a location explicitly; without one,
            // the object is placed at End unchecked.
            Insert(parentContent, location ?? InsertLocation.End, location != null, false);
        }
        internal virtual void Insert(ContentObject parentContent, InsertLocation location, bool validateParent = false, bool parentAsTarget = false)
        {
            var newParettentContent = parentContent;
            if (newParettentContent != null)
            {
                switch (location)
                {
                    case InsertLocation.Before:
                    case InsertLocation.After:
                        // Before and After make the object a sibling of parentContent, so the
                        // recorded parent moves one level up, while the markers still come from
                        // parentContent itself.
                        newParettentContent = newParettentContent.ParentContent;
                        break;
                }
            }

            if (validateParent && !ValidateChild(newParettentContent, parentAsTarget, out var valEx))
                throw valEx;

            // A null parentContent means the whole body, so the body's own start and end markers
            // bound the insertion.
            Marker left = parentContent?.Start ?? ParentBody.Start;
            Marker right = parentContent?.End ?? ParentBody.End;
            ParentBody.InsertContent(this, left, right, location);
            // The parent link is set only after the Body has placed the markers; a failed
            // validation throws before anything changes.
            ParentContent = newParettentContent;
        }
        internal virtual void Insert(Section parentContent, InsertLocation? location = null)
        {
            Insert(parentContent, location ?? InsertLocation.End);
        }
        /// <summary>
        /// The Section overloads skip validation and do not set ParentContent, so the caller must
        /// set the parent link itself if needed.
        /// </summary>
        internal virtual void Insert(Section parentContent, InsertLocation location)
        {
            Marker left = parentContent?.Start ?? ParentBody.Start;
            Marker right = parentContent?.End ?? ParentBody.End;
            ParentBody.InsertContent(this, left, right, location);
        }

        internal virtual bool CanAddAt(Type contentObjectType, InsertLocation location, out Exception ex)
        {
            // Both CanAdd paths ask the range spanning this object whether the position is valid,
            // so nothing is inserted.
            return GetRange().CheckInsertPositionIsValid(contentObjectType, location, out ex);
        }

        internal bool CanAddControlAt(ContentControlType type, InsertLocation location, out Exception ex)
        {
            return GetRange().CheckInsertPosition(type, location, out ex);
        }

        internal virtual void OnDetached()
        {
        }

        internal virtual void Remove(bool fixOwner)
        {
            // For two-marker content, the enclosed range is cleared first, then every content
            // still between the markers is handed to this object's parent, so nothing keeps a link
            // to the removed object.
            if (Start != End)
            {
                GetRange().Clear();
                for (Marker m = Start.Next; m != End; m = m.Next)
                {
                    m.Content.ParentContent = ParentContent;
                }
            }
            // The markers leave the body's order last; a whole object has one marker, so it is
            // removed only once.
            ParentBody.MarkerOrder.Remove(Start);
            if (Start != End)
            {
                ParentBody.MarkerOrder.Remove(End);
            }
        }

        internal virtual void AppendText(System.Text.StringBuilder buf)
        {
        }

        internal void Replace(ContentObject content)
        {
            // Children are handed over to content before this object's markers are taken out;
            // unlike Remove, the range is not cleared.
            _MigrateTo(content);
            _Remove();
        }

        /// <summary>
        /// Two objects are equivalent when their kinds match, MatchesStructure accepts the other
        /// object, and for non-whole content their children match pairwise in order.
        /// </summary>
        internal bool IsEquivalentTo(ContentObject other)
        {
            if (other == null)
                return false;

            if (ContentKind != other.ContentKind)
                return false;

            if (!MatchesStructure(other))
                return false;

            // Whole content has no children between its markers, so the structural match decides
            // the result.
            if (IsWhole)
                return true; // 不需比較 Whole content.

            // recursive check

            var leftContents = Children.GetEnumerator();
            // The two child sequences are walked in step, so a child missing on either side makes
            // the result false.
            var rightContents = other.Children.GetEnumerator();

            while (leftContents.MoveNext())
            {
                if (!rightContents.MoveNext())
                    return false;

                if (!leftContents.Current.IsEquivalentTo(rightContents.Current))
                    return false;
            }

            // A right side with more children than the left is not equivalent either.
            if (rightContents.MoveNext())
                return false;

            return true;
        }

        internal virtual bool MatchesStructure(ContentObject other)
        {
            // The base class never matches, so IsEquivalentTo is false for any type that does not
            // override this.
            return false;
        }

        internal virtual bool CanMerge { get { return false; } }

        internal ContentObject MergeWith(ContentObject other)
        {
            // In both accepted orders this object is passed as the base, so the returned object is
            // always this and other is the one removed.
            if (ParentBody != other.ParentBody)
                throw new MergeContentException(LocalizedMessages.Message156);

            // Only positions fully before or after, touching or not, can merge; overlapping or
            // nested ranges fall through to the exception.
            switch (GetRange().CompareLocationWith(other.GetRange()))
            {
                case LocationRelation.Before:
                case LocationRelation.AdjacentBefore:
                    return _MergeImpl(this, other, false);
                case LocationRelation.After:
                case LocationRelation.AdjacentAfter:
                    return _MergeImpl(other, this);
            }

            throw new MergeContentException(LocalizedMessages.Message157);
        }

        /// <summary>
        /// forward true means left is merged into right, and false means right is merged into left.
        /// The markers strictly between the two objects are scanned from the merged object's inner
        /// edge toward the base.
        /// </summary>
        ContentObject _MergeImpl(ContentObject left, ContentObject right, bool forward = true)
        {
            if (left.ParentBody != right.ParentBody)
                throw new MergeContentException(LocalizedMessages.Message156);
            if (left.ContentKind != right.ContentKind)
                throw new MergeContentException(LocalizedMessages.Message158);
            if (!left.CanMerge)
                throw new MergeContentException(string.Format(LocalizedMessages.Message159, left.GetType().Name));

            ContentObject merge;
            ContentObject @base;

            Action<ContentObject, ContentObject> adjustMarkers;
            Func<Marker, Marker> nextFunc;
            Marker sMarker;
            Marker eMarker; // 不會被 remove 的 Marker

            // Forward example: order mS a mE b bS c bE scans b, moves bS to just after mS, then
            // drops mS and mE, leaving bS a b c bE.
            if (forward)
            {
                merge = left;
                @base = right;
                adjustMarkers = MoveStartMarker;
                nextFunc = (x) => x.Next;
                sMarker = merge.End.Next;
                eMarker = @base.Start;
            }
            else
            {
                merge = right;
                @base = left;
                adjustMarkers = MoveEndMarker;
                nextFunc = (x) => x.Previous;
                sMarker = merge.Start.Previous;
                eMarker = @base.End;
            }

            // 檢查是否範圍中有不被允許 merge 的內容物
            List<ContentMark> extraEndMarkers = null;
            // Only marks may sit between the two objects, and field characters are never allowed
            // there; any other content stops the merge before anything has been changed.
            for (Marker m = sMarker; m != eMarker; m = nextFunc(m))
            {
                var content = m.Content;
                if (!(content is ContentMark) || content is FieldChar)
                    throw new MergeContentException(LocalizedMessages.Message157);
                // Marks that may not live inside the merged object's type are collected, so the
                // objects they belong to can be moved out of the joined span.
                if (!content.AllowedParentTypes.Contains(merge.GetType()))
                {
                    var mark = (ContentMark)content;
                    if (extraEndMarkers == null)
                        extraEndMarkers = new List<ContentMark>();
                    extraEndMarkers.Add(mark);
                }
            }
            // 調整其他要互斥類型的擁有者
            if (extraEndMarkers != null)
            {
                foreach (var m in extraEndMarkers)
                {
                    if (forward)
                    {
                        // The owner's boundary marker between the two objects is moved to the
                        // merged object's outer marker with SetEnd or SetStart. The Start check is
                        // skipped when the owner's Start and End are the same marker.
                        if ((object)m.Owner.End == m)
                        {
                            m.Owner.SetEnd(merge.Start, true);

                        }
                        else if ((object)m.Owner.Start == m && m.Owner.Start != m.Owner.End)
                        {
                            m.Owner.SetStart(merge.Start, true);
                        }

                    }
                    else
                    {
                        if ((object)m.Owner.End == m)
                        {
                            m.Owner.SetEnd(merge.End, false);
                        }
                        else if ((object)m.Owner.Start == m && m.Owner.Start != m.Owner.End)
                        {
                            m.Owner.SetStart(merge.End, false);
                        }
                    }
                }
            }
            // 子內容移動至 base
            merge._MigrateTo(@base);
            // 互斥內容移動至被 merge 範圍
            adjustMarkers(merge, @base);

            // Runs only after the base boundary has been moved and the ranges have been carried
            // over, so removing the merged object's markers leaves no range pointing at them.
            merge._Remove();

            return @base;
        }

        /// <summary>
        /// Only the direct children found by Children are re-pointed; deeper descendants keep their
        /// own parents.
        /// </summary>
        void _MigrateTo(ContentObject target)
        {
            foreach (var child in Children)
            {
                child.ParentContent = target;
            }
        }

        /// <summary>
        /// Takes the markers out without clearing the range, so the contents between them stay in
        /// place.
        /// </summary>
        void _Remove()
        {
            ParentBody.MarkerOrder.Remove(Start);
            if (Start != End)
            {
                ParentBody.MarkerOrder.Remove(End);
            }
        }

        /// <summary>
        /// Moves marker at to sit next to anchor, before or after it, and recomputes its content's
        /// parent from the new position. It then moves every range anchored at anchor over to at,
        /// so ranges survive when anchor is later removed.
        /// </summary>
        void _RemoveMarker(Marker at, Marker anchor, bool before = true)
        {
            var mngr = at.Content.ParentBody.MarkerOrder;
            mngr.Remove(at);
            if (before)
                mngr.InsertBefore(anchor, at, false);
            else
                mngr.InsertAfter(anchor, at, false);
            at.Content.ParentContent = at.Content.ParentBody.subcontentByDoubleLinkedList<ContentObject>(at.Content, null, false);
            anchor.MoveAllRangesTo(at);
        }

        bool IsFragmentRemovable(Range range, InsertLocation location)
        {
            // Only a Run, or content with an exact Run ancestor, can qualify; anything else, or a
            // body with no complex fields, gives false.
            if ((this as Run ?? FindAncestor<Run>()) == null)
                return false;
            // Fields lying outside the range are skipped; the first other field decides the result.
            foreach (ComplexField field in ParentBody.ComplexFields)
            {
                var compareResult = field.GetRange().CompareLocationWith(range);
                switch (compareResult)
                {
                    case LocationRelation.Unrelated:
                    case LocationRelation.AdjacentBefore:
                    case LocationRelation.Before:
                    case LocationRelation.AdjacentAfter:
                    case LocationRelation.After:
                        continue;
                    case LocationRelation.ContainsStart:
                    case LocationRelation.ContainsEnd:
                    case LocationRelation.Contains:
                        return false;
                    // A field that crosses into the range from one side allows only the opposite
                    // location: a field covering the range's start permits End, and one covering
                    // its end permits Start.
                    case LocationRelation.InsideStart:
                    case LocationRelation.OverlapsBefore:
                        return location == InsertLocation.End;
                    case LocationRelation.InsideEnd:
                    case LocationRelation.OverlapsAfter:
                        return location == InsertLocation.Start;
                    case LocationRelation.Equal:
                    case LocationRelation.Inside:
                        return true;

                    default:
                        throw new ArgumentException(nameof(compareResult));
                }
            }
            return false;
        }

        /// <summary>
        /// Forward merges put the base's start right after the merged object's start, so the base
        /// grows backward over it.
        /// </summary>
        void MoveStartMarker(ContentObject merge, ContentObject @base)
        {
            _RemoveMarker(@base.Start, merge.Start, false);
        }

        /// <summary>
        /// Backward merges put the base's end right after the merged object's end, so the base
        /// grows forward over it.
        /// </summary>
        void MoveEndMarker(ContentObject merge, ContentObject @base)
        {
            _RemoveMarker(@base.End, merge.End, false);
        }
        #endregion

        #region Data

        private readonly Marker _startMarker;
        private readonly Marker _endMarker;
        private readonly Body _parentBody;
        /// <summary>
        /// Parent link only; it is set by Insert, Remove, merging and collection inserts, and it is
        /// not read back from the markers.
        /// </summary>
        private ContentObject _parentContent;
        private bool _whole;
        private bool _splittable;

        #endregion

        /// <summary>
        /// Set at construction from BrabeVelDocument.NextId(); the setter lets internal code replace
        /// it.
        /// </summary>
        [Navigation]
        public string Guid { get; internal set; }

        /// <summary>
        /// The text includes the whole parent chain, because each parent's ToString is called in
        /// turn.
        /// </summary>
        public override string ToString()
        {
            if (BrabeVelDocument.HideGuidsInPrint)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
                    GetType().Name, _parentContent != null ? _parentContent.ToString() : string.Empty);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}",
                    GetType().Name, Guid, _parentContent != null ? _parentContent.ToString() : string.Empty);
            }
        }
    }
}
