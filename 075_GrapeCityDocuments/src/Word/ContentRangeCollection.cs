using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the content ranges of one type (bookmarks, comments, editable ranges, complex
    /// fields) that overlap a range.
    /// </summary>
    /// <typeparam name="T">The type of the content ranges.</typeparam>
    public class ContentRangeCollection<T> : ContentCollection<T> where T : ContentRange
    {
        internal ContentRangeCollection(RangeBase range) : base(range)
        {
        }

        internal override ContentSource<T> CreateCursor()
        {
            return new RangeContentRangeEnumerator<T>(Range);
        }

        /// <summary>
        /// Places the marks of the item relative to the range: Whole puts them around the range,
        /// Content just inside its bounds, and Before, Start, End and After put both marks
        /// together at that place, so the item starts out empty.
        /// </summary>
        internal void InsertAtLocation(T item, RangeLocation location, RangeBase range)
        {
            GetInsertLocations(location, out var startLocation, out var endLocation);
            ContentObjectCollection<ContentMark>.StaticInsert(item.Start, startLocation, range, true);
            if (endLocation.HasValue)
                ContentObjectCollection<ContentMark>.StaticInsert(item.End, endLocation.Value, range, true);
            else
                ContentObjectCollection<ContentMark>.StaticInsert(item.End, item.Start.Start, item.Start.Start.Next, range, false);
            range.MarkerOrder.AddRange(item);
        }

        /// <summary>
        /// Tells whether the marks of the item could be placed at the location, without placing
        /// them.
        /// </summary>
        internal bool CanInsertAtLocation(T item, RangeLocation location, RangeBase range, out Exception exception)
        {
            GetInsertLocations(location, out var startLocation, out var endLocation);
            if (!ContentObjectCollection<ContentMark>.ResolveInsertionMarkers(item.Start, startLocation, out var left, out var right, range, out exception))
                return false;
            if (!ContentObjectCollection<ContentMark>.TryInsertMarkers(item.Start, left, right, range, out exception))
                return false;
            if (!endLocation.HasValue)
                return true;
            if (!ContentObjectCollection<ContentMark>.ResolveInsertionMarkers(item.End, endLocation.Value, out left, out right, range, out exception))
                return false;
            return ContentObjectCollection<ContentMark>.TryInsertMarkers(item.End, left, right, range, out exception);
        }

        /// <summary>
        /// Gives the insert location of the start mark, and of the end mark when it is placed on
        /// its own (null when it goes right after the start mark).
        /// </summary>
        private static void GetInsertLocations(RangeLocation location, out InsertLocation startLocation, out InsertLocation? endLocation)
        {
            endLocation = null;
            switch (location)
            {
                case RangeLocation.Whole:
                    startLocation = InsertLocation.Before;
                    endLocation = InsertLocation.After;
                    break;
                case RangeLocation.Content:
                    startLocation = InsertLocation.Start;
                    endLocation = InsertLocation.End;
                    break;
                case RangeLocation.Before:
                    startLocation = InsertLocation.Before;
                    break;
                case RangeLocation.Start:
                    startLocation = InsertLocation.Start;
                    break;
                case RangeLocation.End:
                    startLocation = InsertLocation.End;
                    break;
                case RangeLocation.After:
                    startLocation = InsertLocation.After;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(location));
            }
        }
    }
}
