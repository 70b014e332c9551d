using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Reads the searchable text of a range and maps text positions back to the content objects
    /// that hold them. Texts (and breaks, tabs and symbols) give their value; a page break, a
    /// paragraph mark and a section break give the character of their find token (ObjectTokenMap),
    /// so a pattern can name them with "&amp;m", "&amp;p" and "&amp;b".
    /// </summary>
    internal class RangeTextReader
    {
        private RangeBase _range;
        private List<(ContentObject, int, int)> _segments;
        private StringCursor _cursor;

        internal RangeTextReader(RangeBase range, bool backwards)
        {
            Initialize(range, backwards);
        }

        internal string Text { get; private set; }

        internal bool HasText => !string.IsNullOrEmpty(Text);

        internal DocumentBase Document => _range.Document;

        /// <summary>
        /// Reads the range again, after the document changed.
        /// </summary>
        internal void Initialize(RangeBase range, bool backwards)
        {
            _range = range;
            _segments = new List<(ContentObject, int, int)>();
            var builder = new StringBuilder();
            var node = range.Start.ListNode;
            var last = range.End.ListNode;
            while (node != null)
            {
                var marker = node.Value;
                if (marker.Type != MarkerType.Start && marker.Content != null)
                {
                    string value = GetText(marker.Content);
                    if (!string.IsNullOrEmpty(value))
                    {
                        _segments.Add((marker.Content, builder.Length, builder.Length + value.Length - 1));
                        builder.Append(value);
                    }
                }
                if (node == last)
                    break;
                node = node.Next;
            }
            Text = builder.ToString();
            _cursor = new StringCursor(Text, _segments);
        }

        /// <summary>
        /// Gives the range of the content objects that hold the text from index on for length
        /// characters, with the first and last text index of the match.
        /// </summary>
        internal RangeSpan GetRange(int index, int length)
        {
            var first = _cursor.SegmentAt(index);
            var last = _cursor.SegmentAt(index + length - 1);
            var range = new Word.Range(_range.OwnerBody, first.Item1.Start, last.Item1.End);
            return new RangeSpan(range, index, index + length - 1);
        }

        /// <summary>
        /// Gives the content objects that hold the text from index on for length characters, each
        /// with the number of its characters before the text (skip start) and after it (skip end).
        /// </summary>
        internal IEnumerable<(ContentObject, int, int)> GetSegments(int index, int length)
        {
            var result = new List<(ContentObject, int, int)>();
            if (length <= 0 || !_cursor.IsActive)
                return result;
            int end = index + length - 1;
            for (int i = _cursor.Map.ToSegmentIndex(index); i < _segments.Count; i++)
            {
                var (content, start, stop) = _segments[i];
                if (start > end)
                    break;
                result.Add((content, Math.Max(0, index - start), Math.Max(0, stop - end)));
            }
            return result;
        }

        private static string GetText(ContentObject content)
        {
            switch (content)
            {
                case Break breakObject when breakObject.Type == BreakType.Page:
                    return ObjectTokenMap.CharOf(typeof(ObjectTokenMap.PageBreakMarker)).ToString();
                case Word.Text text:
                    return text.Value;
                case Paragraph _:
                    return ObjectTokenMap.CharOf(typeof(Paragraph)).ToString();
                case SectionBreak _:
                    return ObjectTokenMap.CharOf(typeof(SectionBreak)).ToString();
                default:
                    return null;
            }
        }
    }
}
