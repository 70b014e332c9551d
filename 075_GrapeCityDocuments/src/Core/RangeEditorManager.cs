/*
 * Manages which users or groups may edit one document range, by reading and rewriting the editable
 * ranges stored in the owning body's EditableRangeMap. Editors is recomputed on every read by
 * Detect, so AddEditor, RemoveEditor and ReconcileAll all see the body's current ranges. AddEditor
 * creates a range for a new editor over the managed range's content, then calls Merge. Merge folds
 * all of that editor's ranges into as few ranges as possible. RemoveEditor trims, splits or
 * deletes that editor's ranges so they no longer cover the managed range. Range comparisons first
 * widen each boundary outward past markers whose kinds are not in EDITABLE_LOCATIONS.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class RangeEditorManager
    {
        RangeBase _range = null;
        List<RangeEditor> _editors = null;

        /// <summary>
        /// Content kinds at which a boundary walk stops. Markers of any other kind are stepped over
        /// when a range is widened outward.
        /// </summary>
        ContentKind[] EDITABLE_LOCATIONS =
        {
            ContentKind.Section2,
            ContentKind.Row,
            ContentKind.Cell2,
            ContentKind.Run,
            ContentKind.BookmarkStart,
            ContentKind.BookmarkEnd,
            ContentKind.AreaRangeStart,
            ContentKind.AreaRangeEnd,
            ContentKind.AreaStart,
            ContentKind.AreaEnd,
            ContentKind.CommentRangeStart,
            ContentKind.CommentRangeEnd,
            ContentKind.EndnoteAnchor,
        };

        public RangeEditorManager(Range range)
        {
            // _range is assigned before the check, but the exception still leaves the caller with
            // no manager to use.
            _range = range;
            if (!range.OwnerBody.AllowsAnyContent)
                throw new InvalidParentContentException();
        }

        public RangeEditorManager(PersistentRange range)
        {
            _range = range;
            if (!range.OwnerBody.AllowsAnyContent)
                throw new InvalidParentContentException();
        }

        public IReadOnlyList<RangeEditor> Editors
        {
            get
            {
                // Not cached: each read rescans the body's whole map, so results from earlier
                // calls go stale after any edit.
                UpdateEditors();
                return _editors;
            }
        }

        public RangeProtectionResult AddEditor(RangeEditor editor)
        {
            if (!_range.OwnerBody.AllowsAnyContent)
                return RangeProtectionResult.NoProtection;

            if (editor is UserEditor)
            {
                // This duplicate test ignores case, whereas UserEditor.Equals, which Merge and
                // RemoveEditor use, compares names exactly.
                if (Editors.FirstOrDefault(e => e is UserEditor && string.Equals((e as UserEditor).Name, (editor as UserEditor).Name, StringComparison.InvariantCultureIgnoreCase)) != null)
                    return RangeProtectionResult.NoChange;
            }
            else
            {
                if (Editors.FirstOrDefault(e => e is GroupEditor && (e as GroupEditor).Group == (editor as GroupEditor).Group) != null)
                    return RangeProtectionResult.NoChange;
            }
                
            InsertEditor(editor);
            return RangeProtectionResult.Success;
        }

        public RangeProtectionResult RemoveEditor(RangeEditor editor)
        {
            if (!_range.OwnerBody.AllowsAnyContent)
                return RangeProtectionResult.NoProtection;

            IEnumerable<EditableRange> ranges = _range.EditableRanges[editor];
            if (!ranges.Any())
                return RangeProtectionResult.NoChange;

            List<EditableRange> toDelete = new List<EditableRange>();
            foreach (EditableRange r in ranges)
            {
                // Each case compares the existing editable range r with the managed range and then
                // trims, splits or deletes r so that it no longer covers the managed range.
                switch (r.GetRange().CompareLocationWith(_range))
                {
                    case LocationRelation.Equal:
                        toDelete.Add(r);
                        break;
                    case LocationRelation.ContainsStart:
                        r.SetStart(_range.End, true);
                        break;
                    case LocationRelation.ContainsEnd:
                        r.SetEnd(_range.Start, true);
                        break;
                    // Splits r in two. The new range takes r's old end and starts at the managed
                    // range's end. r is then cut back to end at the managed range's start.
                    case LocationRelation.Contains:
                        var newRange = _range.EditableRanges.CreateRange(r.RangeEditor);
                        newRange.SetEnd(r.End.Start, true);
                        newRange.SetStart(_range.End, false);
                        r.SetEnd(_range.Start, true);
                        break;
                    case LocationRelation.InsideStart:
                        toDelete.Add(r);
                        break;
                    case LocationRelation.InsideEnd:
                        toDelete.Add(r);
                        break;
                    case LocationRelation.Inside:
                        toDelete.Add(r);
                        break;
                    case LocationRelation.OverlapsBefore:
                        r.SetEnd(_range.Start, true);
                        break;
                    case LocationRelation.OverlapsAfter:
                        r.SetStart(_range.End, false);
                        break;
                    case LocationRelation.Unrelated:
                    case LocationRelation.After:
                        break;
                }
            }
            // Deletion waits until after the loop, so ranges are not deleted while the lazy
            // enumeration of ranges is still being walked.
            foreach (EditableRange r in toDelete)
            {
                r.Delete();
            }
            return RangeProtectionResult.Success;
        }

        public void ReconcileAll()
        {
            foreach (RangeEditor editor in Editors)
            {
                Merge(editor);
            }
        }

        // Detects the editors for a range
        void UpdateEditors()
        {
            _editors = Detect(_range);
        }

        List<RangeEditor> Detect(RangeBase range)
        {
            List<RangeEditor> result = new List<RangeEditor>();
            // The same editor is added once per matching range, so the list can hold duplicates.
            foreach (EditableRange r in range.OwnerBody.EditableRangeMap.Values)
            {
                var location = RelativeLocation(range, r.GetRange());
                if (location == LocationRelation.InsideStart ||
                    location == LocationRelation.InsideEnd ||
                    location == LocationRelation.Inside ||
                    location == LocationRelation.Equal)
                    result.Add(r.RangeEditor);
            }
            return result;
        }

        void InsertEditor(RangeEditor editor)
        {
            // The range must exist in the map before Merge runs, because Merge reads the body's
            // map and not this collection.
            _range.EditableRanges.CreateRange(editor);
            Merge(editor);
        }

        void Merge(RangeEditor editor)
        {
            IEnumerable<EditableRange> editableRanges = _range.OwnerBody.EditableRangeMap.Values.Where(r => r.RangeEditor.Equals(editor));

            // Sorting by start position means every later node starts at or after l. Relations
            // where r would come first are therefore handled as invalid.
            var ranges = new LinkedList<EditableRange>(editableRanges.OrderBy(r => r.GetRange().Start.Position));
            var toDelete = new List<LinkedListNode<EditableRange>>();

            for (var l = ranges.First; l != null; l = l.Next)
            {
                // Each l is compared with every later r. An absorbed r is deleted from the
                // document at once but stays in the list until the inner loop ends, because r.Next
                // is still needed.
                for (var r = l.Next; r != null; r = r.Next)
                {
                    switch (ExpandedRelativeLocation(l.Value.GetRange(), r.Value.GetRange()))
                    {
                        case LocationRelation.Before:
                            break;
                        case LocationRelation.Unrelated:
                            throw new InvalidRangePositionException();
                        case LocationRelation.Equal:
                        case LocationRelation.ContainsStart:
                        case LocationRelation.ContainsEnd:
                        case LocationRelation.Contains:
                            // l already starts no later than r, so l only grows when r ends
                            // further on.
                            if (r.Value.GetRange().End.Position > l.Value.GetRange().End.Position)
                            {
                                l.Value.SetEnd(r.Value.GetRange().End, true);
                            }
                            r.Value.Delete();
                            toDelete.Add(r);

                            break;
                        case LocationRelation.InsideEnd:
                        case LocationRelation.Inside:
                        case LocationRelation.AdjacentAfter:
                        case LocationRelation.OverlapsAfter:
                        case LocationRelation.After:
                            throw new InvalidRangePositionException();
                        // In these cases r starts within l or right after it, so l is extended to
                        // r's end and r is absorbed.
                        case LocationRelation.InsideStart:
                        case LocationRelation.AdjacentBefore:
                        case LocationRelation.OverlapsBefore:
                            l.Value.SetEnd(r.Value.GetRange().End, true);
                            r.Value.Delete();
                            toDelete.Add(r);
                            break;
                        default:
                            throw new InvalidRangePositionException();
                    }
                }
                foreach (var e in toDelete)
                    ranges.Remove(e);

                toDelete.Clear();
            }
        }

        Tuple<double, double> GetConsecutiveIDs(RangeBase range)
        {
            Marker m1 = range.Start;
            double m1ID = m1.Position;
            // Walks backward from the start marker until it reaches the head or a marker of an
            // editable kind. If the start marker itself has an editable kind, it is kept as it is.
            while (range.OwnerBody.MarkerOrder.Head.Position != m1.Position)
            {
                if (EDITABLE_LOCATIONS.Contains(m1.Content.ContentKind))
                    break;
                m1 = m1.Previous;
            }
            m1ID = m1.Position;

            Marker m2 = range.End;
            double m2ID = m2.Position;
            // Mirrors the start walk, moving forward until it reaches the tail or a marker of an
            // editable kind.
            while (range.OwnerBody.MarkerOrder.Tail.Position != m2.Position)
            {
                if (EDITABLE_LOCATIONS.Contains(m2.Content.ContentKind))
                    break;
                m2 = m2.Next;
            }
            m2ID = m2.Position;

            return new Tuple<double, double>(m1ID, m2ID);
        }

        LocationRelation ExpandedRelativeLocation(RangeBase range, RangeBase target)
        {
            var (start, end) = GetConsecutiveIDs(range);
            var (startExcludingTarget, endExcludingTarget) = GetConsecutiveIDs(target);

            // Counts ranges that touch without a gap as meeting. For example, if range ends at 5
            // and target starts at 6, end becomes 6 before the two are compared.
            if (startExcludingTarget - end == 1)
                end += 1;

            return RangeBase.GetLocationRelationship(start, end, startExcludingTarget, endExcludingTarget);
        }

        LocationRelation RelativeLocation(RangeBase range1, RangeBase range2)
        {
            if (range1.OwnerBody != range2.OwnerBody)
                return LocationRelation.Unrelated;

            // Runs before any Position below is read, so all compared values come after this call.
            range1.OwnerBody.MarkerOrder._IncrementConsecutiveID();

            double start = range1.Start.Position;
            double end = range1.End.Position;
            double start2 = range2.Start.Position;
            double end2 = range2.End.Position;

            Marker m1 = range2.Start;
            // Unlike GetConsecutiveIDs, this walk is bounded by range1's start. The test happens
            // before each step back, so m1 can stop one marker below start.
            while (range1.OwnerBody.MarkerOrder.Head.Position != m1.Position && m1.Position >= start)
            {
                if (EDITABLE_LOCATIONS.Contains(m1.Content.ContentKind))
                    break;
                m1 = m1.Previous;
            }
            start2 = m1.Position;

            Marker m2 = range2.End;
            // Likewise bounded by range1's end, so m2 can stop one marker past end.
            while (range1.OwnerBody.MarkerOrder.Tail.Position != m2.Position && m2.Position <= end)
            {
                if (EDITABLE_LOCATIONS.Contains(m2.Content.ContentKind))
                    break;
                m2 = m2.Next;
            }
            end2 = m2.Position;

            return RangeBase.GetLocationRelationship(start, end, start2, end2);
        }
    }
}
