/*
 * Stores one line of values sparsely as an ordered list of non-overlapping runs, each covering
 * Column up to an exclusive Depth. Doubles go into TypedSpan<double> runs and everything else into
 * ObjectSpan runs, and gaps between runs read as null. Deleting and inserting cut the list with
 * SplitAt, drop or shift a piece, then rejoin it with Append, which merges touching runs of the
 * same kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class SpanChain
    {
        public Line2? Line;

        private List<IValueList> spans = new List<IValueList>();

        public bool IsEmpty
        {
            get
            {
                return spans.Count == 0;
            }
        }

        public void Clear()
        {
            spans.Clear();
        }

        /// <summary>
        /// Finds the first run whose end lies past index, so index is either inside that run or in
        /// the gap before it; returns -1 when index is at or past every end.
        /// </summary>
        private int FindSpan(int index)
        {
            for (int i = 0; i < spans.Count; ++i)
            {
                if (index < spans[i].Depth)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adopts other's list when this chain is empty. Otherwise it joins the boundary runs
        /// through Contains when they touch and share a type, then adds the rest.
        /// </summary>
        private void Append(SpanChain? other)
        {
            if (other == null || other.IsEmpty)
            {
                return;
            }
            if (IsEmpty)
            {
                spans = other.spans;
                return;
            }
            IValueList last = spans[spans.Count - 1];
            IValueList first = other.spans[0];
            if (last.Contains(first))
            {
                for (int i = 1; i < other.spans.Count; ++i)
                {
                    spans.Add(other.spans[i]);
                }
            }
            else
            {
                spans.AddRange(other.spans);
            }
        }

        /// <summary>
        /// Cuts the chain at index: this chain keeps everything before index, and the returned
        /// chain holds everything from index on, slicing any run that straddles it. Returns null
        /// and changes nothing when no value lies at or after index.
        /// </summary>
        private SpanChain? SplitAt(int index)
        {
            int position = FindSpan(index);
            if (position < 0)
            {
                return null;
            }
            List<IValueList> head = new List<IValueList>();
            for (int i = 0; i < position; ++i)
            {
                head.Add(spans[i]);
            }
            List<IValueList> tail = new List<IValueList>();
            IValueList span = spans[position];
            if (index <= span.Column)
            {
                for (int i = position; i < spans.Count; ++i)
                {
                    tail.Add(spans[i]);
                }
            }
            else
            {
                tail.Add(span.Slice(index));
                for (int i = position + 1; i < spans.Count; ++i)
                {
                    tail.Add(spans[i]);
                }
                head.Add(span);
            }
            spans = head;
            SpanChain result = new SpanChain();
            result.spans = tail;
            return result;
        }

        private void Shift(int offset)
        {
            foreach (IValueList span in spans)
            {
                span.RemoveAt(offset);
            }
        }

        /// <summary>
        /// E.g. deleting (3, 2) from one run [0,10) keeps [0,3), drops [3,5), and rejoins [5,10)
        /// unshifted, leaving a gap. When nothing lies past start+count, the split-off part is just
        /// dropped.
        /// </summary>
        public void DeleteSpanRange(int start, int count)
        {
            SpanChain? rest = this.SplitAt(start);
            if (rest == null)
            {
                return;
            }
            SpanChain? tail = rest.SplitAt(start + count);
            if (tail == null)
            {
                return;
            }
            this.Append(tail);
        }

        public void DeleteAndShiftSpans(int start, int count)
        {
            SpanChain? rest = this.SplitAt(start);
            if (rest == null)
            {
                return;
            }
            SpanChain? tail = rest.SplitAt(start + count);
            if (tail == null)
            {
                return;
            }
            // Moving the tail back by count closes the gap, so the same example gives [0,3) and
            // [3,8), which merge.
            tail.Shift(-count);
            this.Append(tail);
        }

        public object ReadItem(int index)
        {
            int position = FindSpan(index);
            if (position < 0)
            {
                return null;
            }
            IValueList span = spans[position];
            if (index < span.Column)
            {
                return null;
            }
            return span.GetItem(index);
        }

        public void InsertSpanGap(int start, int count)
        {
            SpanChain? tail = this.SplitAt(start);
            if (tail == null)
            {
                return;
            }
            // E.g. inserting (4, 3) into [0,10) gives [0,4) and [7,13), which the gap keeps apart.
            tail.Shift(count);
            this.Append(tail);
        }

        public void WriteItem(int index, object value)
        {
            ValueType type = GetValueType(value);
            int position = this.FindSpan(index);
            // Past every run: extends the last run if it ends exactly at index with the same type,
            // otherwise starts a new run.
            if (position < 0)
            {
                if (spans.Count > 0)
                {
                    IValueList last = spans[spans.Count - 1];
                    if (index == last.Depth && type == last.ValueType)
                    {
                        last.Add(value);
                        return;
                    }
                }
                IValueList created = CreateSpan(index, index, type);
                created.Add(value);
                spans.Add(created);
                return;
            }
            IValueList span = spans[position];
            // Inside a run of another type, the single index is cut out; e.g. a string written at
            // 4 into a number run [2,6) gives [2,4), an object run [4,5), and [5,6). An empty head
            // is replaced rather than kept, and an empty tail is not inserted.
            if (index >= span.Column)
            {
                if (span.ValueType == type)
                {
                    span.SetItem(index, value);
                    return;
                }
                IValueList middle = span.Slice(index);
                IValueList tail = middle.Slice(index + 1);
                middle = CreateSpan(index, index, type);
                middle.Add(value);
                if (span.Row == 0)
                {
                    spans[position] = middle;
                }
                else
                {
                    spans.Insert(++position, middle);
                }
                if (tail.Row > 0)
                {
                    spans.Insert(++position, tail);
                }
            }
            else if (index == span.Column - 1)
            {
                if (span.ValueType == type)
                {
                    span.Remove(value);
                }
                else
                {
                    span = CreateSpan(index, index, type);
                    span.Add(value);
                    spans.Insert(position, span);
                }
                if (position == 0)
                {
                    return;
                }
                if (spans[position - 1].Contains(span))
                {
                    spans.RemoveAt(position);
                }
            }
            else
            {
                // In a gap that does not touch the next run: extends the previous run if it ends
                // at index with the same type, otherwise inserts a new run before the next one.
                if (position > 0)
                {
                    IValueList previous = spans[position - 1];
                    if (index == previous.Depth && type == previous.ValueType)
                    {
                        previous.Add(value);
                        return;
                    }
                }
                IValueList created = CreateSpan(index, index, type);
                created.Add(value);
                spans.Insert(position, created);
            }
        }

        /// <summary>
        /// Extends or appends at the end without searching, so index must be at or past the last
        /// run's end to keep the runs ordered.
        /// </summary>
        public void AppendItem(int index, object value)
        {
            ValueType type = GetValueType(value);
            if (spans.Count > 0)
            {
                IValueList last = spans[spans.Count - 1];
                if (index == last.Depth && type == last.ValueType)
                {
                    last.Add(value);
                    return;
                }
            }
            IValueList created = CreateSpan(index, index, type);
            created.Add(value);
            spans.Add(created);
        }

        private ValueType GetValueType(object value)
        {
            // Only boxed doubles count as numbers; an int or a string goes into an ObjectSpan.
            if (value is double)
            {
                return ValueType.Number;
            }
            return ValueType.Object;
        }

        /// <summary>
        /// start equals end, so the new run is empty until Add grows it to one item.
        /// </summary>
        private IValueList CreateSpan(int start, int end, ValueType type)
        {
            if (type == ValueType.Number)
            {
                return new TypedSpan<double>(this, start, end, ValueType.Number);
            }
            return new ObjectSpan(this, start, end);
        }

        /// <summary>
        /// Exclusive end of the last run, e.g. 8 when the highest stored index is 7.
        /// </summary>
        internal int LastIndex()
        {
            if (spans == null || spans.Count == 0)
            {
                return 0;
            }
            return spans[spans.Count - 1].Depth;
        }
    }
}
