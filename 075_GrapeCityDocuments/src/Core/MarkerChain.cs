using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The ordered chain of markers of one body, from its Start (head) to its End (tail) marker,
    /// with the content ranges (bookmarks, comments, editable ranges, fields) kept in the order of
    /// their start marks. Markers inserted since the last renumbering have no stored position and
    /// estimate it from their neighbours; renumbering gives every marker its index.
    /// </summary>
    internal class MarkerChain
    {
        private readonly LinkedList<Marker> _markers = new LinkedList<Marker>();
        private readonly LinkedList<ContentRange> _ranges = new LinkedList<ContentRange>();
        private int _calcCount;

        /// <summary>
        /// The first marker of the chain (the body's Start marker).
        /// </summary>
        internal Marker Head => _markers.First?.Value;

        /// <summary>
        /// The last marker of the chain (the body's End marker).
        /// </summary>
        internal Marker Tail => _markers.Last?.Value;

        internal Marker Start => Head;

        internal Marker End => Tail;

        /// <summary>
        /// The content ranges of the body, ordered by the position of their start marks.
        /// </summary>
        internal LinkedList<ContentRange> AllRanges => _ranges;

        /// <summary>
        /// Number of chain changes since the markers were last numbered.
        /// </summary>
        internal int MarkerCalcCount => _calcCount;

        internal void AddStart(Marker marker)
        {
            _markers.AddFirst(marker.ListNode);
            ReportContentChange();
        }

        internal void AddEnd(Marker marker)
        {
            _markers.AddLast(marker.ListNode);
            ReportContentChange();
        }

        internal bool CanInsertBefore(Marker anchor, out Exception exception)
        {
            exception = null;
            if (anchor == null || anchor.ListNode.List != _markers || anchor == Head)
            {
                exception = new InvalidInsertPositionException(LocalizedMessages.Message064);
                return false;
            }
            return true;
        }

        internal bool CanInsertAfter(Marker anchor, out Exception exception)
        {
            exception = null;
            if (anchor == null || anchor.ListNode.List != _markers || anchor == Tail)
            {
                exception = new InvalidInsertPositionException(LocalizedMessages.Message064);
                return false;
            }
            return true;
        }

        internal bool CanPlacedBefore(Marker anchor, out Exception exception) => CanInsertBefore(anchor, out exception);

        internal bool CanPlacedAfter(Marker anchor, out Exception exception) => CanInsertAfter(anchor, out exception);

        /// <summary>
        /// Puts the marker just before the anchor. With check set, a place outside the body (before
        /// its head) is refused.
        /// </summary>
        internal void InsertBefore(Marker anchor, Marker marker, bool check)
        {
            if (check && !CanInsertBefore(anchor, out var exception))
                throw exception;
            _markers.AddBefore(anchor.ListNode, marker.ListNode);
            marker.Position = double.NaN;
            ReportContentChange();
        }

        /// <summary>
        /// Puts the marker just after the anchor. With check set, a place outside the body (after
        /// its tail) is refused.
        /// </summary>
        internal void InsertAfter(Marker anchor, Marker marker, bool check)
        {
            if (check && !CanInsertAfter(anchor, out var exception))
                throw exception;
            _markers.AddAfter(anchor.ListNode, marker.ListNode);
            marker.Position = double.NaN;
            ReportContentChange();
        }

        internal void Remove(Marker marker)
        {
            if (marker.ListNode.List != _markers)
                return;
            _markers.Remove(marker.ListNode);
            ReportContentChange();
        }

        internal void ReportContentChange()
        {
            _calcCount++;
        }

        /// <summary>
        /// Numbers every marker by its index, so positions are consecutive integers.
        /// </summary>
        internal void AdjustMarkerPositions()
        {
            _calcCount = 0;
            double position = 0;
            for (var node = _markers.First; node != null; node = node.Next)
                node.Value.Position = position++;
        }

        /// <summary>
        /// Renumbers the markers when the chain changed since the last numbering.
        /// </summary>
        internal void UpdateLocations()
        {
            if (_calcCount > 0)
                AdjustMarkerPositions();
        }

        internal void _IncrementConsecutiveID() => UpdateLocations();

        /// <summary>
        /// Adds the range to the list, after the last range that starts no later than it.
        /// </summary>
        internal void AddRange(ContentRange range)
        {
            RemoveRange(range);
            UpdateLocations();
            double position = range.Start.Start.Position;
            var node = _ranges.Last;
            while (node != null && node.Value.Start.Start.Position > position)
                node = node.Previous;
            if (node == null)
                _ranges.AddFirst(range.RangeNode);
            else
                _ranges.AddAfter(node, range.RangeNode);
        }

        internal void RemoveRange(ContentRange range)
        {
            if (range.RangeNode.List == _ranges)
                _ranges.Remove(range.RangeNode);
        }

        internal string PrintOrder(Marker start, Marker end, bool printPosition, bool printWeakRanges)
        {
            var builder = new StringBuilder();
            for (var marker = start; marker != null; marker = marker.Next)
            {
                builder.AppendLine(marker.ToString(string.Empty, printPosition, printWeakRanges));
                if (marker == end)
                    break;
            }
            return builder.ToString();
        }

        /// <summary>
        /// Prints the markers from the first object to the last one; Before and Start take the
        /// first object's start marker as origin, After and End the last object's end marker, and
        /// Content and Whole span both.
        /// </summary>
        internal string PrintOrder(ContentObject first, ContentObject last, RangeLocation location)
        {
            Marker start = first.Start;
            Marker end = last.End;
            switch (location)
            {
                case RangeLocation.Before:
                case RangeLocation.Start:
                    end = start;
                    break;
                case RangeLocation.After:
                case RangeLocation.End:
                    start = end;
                    break;
            }
            return PrintOrder(start, end, true, true);
        }
    }
}
