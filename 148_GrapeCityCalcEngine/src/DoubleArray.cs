/*
 * Growable buffer of doubles with a parallel buffer of counts, used for sorting, collecting
 * distinct values and counting repeats. Data is split into nested segments. StartNewSegment begins
 * an empty segment at the current end and returns a State, and Restore goes back to that State.
 * Each lookup, sort and insert works only on the current segment, from StartIndex to UsedCount.
 * Repeats[RepeatStartIndex + k] counts the occurrences of Values[StartIndex + k]. That pairing
 * holds only while the segment is filled through the AddRepeatedValue methods, which add to both
 * buffers together.
 */
namespace GrapeCity.CalcEngine
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto)]
    internal struct DoubleArray
    {
        private const int DefaultCapacity = 16;
        /// <summary>
        /// Element count at or above which Clear drops the buffers entirely instead of keeping
        /// them.
        /// </summary>
        private const int MaxBufferSize = 85000;

        public double[] Values;
        public int[] Repeats;

        /// <summary>
        /// Length and RepeatLength track the capacity this struct considers usable. Clear sets both
        /// to 0, so the next add resizes the buffer again.
        /// </summary>
        public int Length;
        public int RepeatLength;
        public int UsedCount;
        public int RepeatUsedCount;

        public int StartIndex;
        public int RepeatStartIndex;

        /// <summary>
        /// Creates a value buffer of the given size and an empty repeat buffer, which grows only
        /// when repeated values are added.
        /// </summary>
        public DoubleArray(int intialCapacity)
        {
            this.Values = new double[intialCapacity];
            this.Repeats = Array.Empty<int>();
            this.Length = intialCapacity;
            this.RepeatLength = 0;
            this.UsedCount = this.RepeatUsedCount = this.StartIndex = this.RepeatStartIndex = 0;
        }

        public int SegmentLength => this.UsedCount - this.StartIndex;

        /// <summary>
        /// Empties every segment. Counts and capacities go to 0, and buffers of 85000 or more
        /// elements are replaced with empty arrays.
        /// </summary>
        public void Clear()
        {
            this.UsedCount = this.RepeatUsedCount = this.StartIndex = this.RepeatStartIndex = 0;
            this.Length = this.RepeatLength = 0;
            if (this.Values.Length >= MaxBufferSize)
            {
                this.Values = Array.Empty<double>();
                this.Repeats = Array.Empty<int>();
            }
        }

        /// <summary>
        /// Appends with no duplicate check. Capacity doubles when full, with a floor of 16, so 0
        /// becomes 16 and 16 becomes 32.
        /// </summary>
        public void AddValue(double value)
        {
            if (this.UsedCount == this.Length)
            {
                int n = Math.Max(this.Length << 1, DefaultCapacity);
                Array.Resize(ref this.Values, this.Length = n);
            }

            this.Values[this.UsedCount++] = value;
        }

        /// <summary>
        /// Appends length copies of value. Growth is the larger of double the capacity and the size
        /// needed; for example, capacity 16 with 10 used and 20 added grows to max(32, 30) = 32.
        /// </summary>
        public void FillValue(double value, int length)
        {
            if (this.UsedCount + length > this.Length)
            {
                int n = Math.Max(this.Length << 1, this.UsedCount + length);
                Array.Resize(ref this.Values, this.Length = n);
            }

            // Zero is written through Array.Clear; any other value is written in a loop.
            if (value == 0)
            {
                Array.Clear(this.Values, this.UsedCount, length);
                this.UsedCount += length;
            }
            else
            {
                int endIndex = this.UsedCount + length;
                for (int i = this.UsedCount; i < endIndex; i++)
                    this.Values[i] = value;
                this.UsedCount = endIndex;
            }
        }

        public void Sort()
        {
            Array.Sort(this.Values, this.StartIndex, this.UsedCount - this.StartIndex);
        }

        /// <summary>
        /// Sorts the range recorded in state, which is the segment that was current when that State
        /// was returned by StartNewSegment.
        /// </summary>
        public void Sort(ref State state)
        {
            Array.Sort(this.Values, state.StartIndex, state.UsedCount - state.StartIndex);
        }

        /// <summary>
        /// Linear search of the current segment. If the value is found, its count goes up by one;
        /// otherwise it is appended with a count of 1. Both buffers grow on their own, doubling
        /// with a floor of 16.
        /// </summary>
        public void AddRepeatedValue(double value)
        {
            for (int i = this.StartIndex; i < this.UsedCount; i++)
            {
                if (this.Values[i] == value)
                {
                    this.Repeats[i - this.StartIndex + this.RepeatStartIndex]++;
                    return;
                }
            }

            if (this.UsedCount == this.Length)
            {
                this.Length = Math.Max(this.Length << 1, DefaultCapacity);
                Array.Resize(ref this.Values, this.Length);
            }

            if (this.RepeatUsedCount == this.RepeatLength)
            {
                this.RepeatLength = Math.Max(this.RepeatLength << 1, DefaultCapacity);
                Array.Resize(ref this.Repeats, this.RepeatLength);
            }

            this.Values[this.UsedCount++] = value;
            this.Repeats[this.RepeatUsedCount++] = 1;
        }

        /// <summary>
        /// Same as the single-count version, but adds count occurrences; for example, adding 5 with
        /// count 3 and then again with count 2 gives 5 a count of 5.
        /// </summary>
        public void AddRepeatedValue(double value, int count)
        {
            for (int i = this.StartIndex; i < this.UsedCount; i++)
            {
                if (this.Values[i] == value)
                {
                    this.Repeats[i - this.StartIndex + this.RepeatStartIndex] += count;
                    return;
                }
            }

            if (this.UsedCount == this.Length)
            {
                this.Length = Math.Max(this.Length << 1, DefaultCapacity);
                Array.Resize(ref this.Values, this.Length);
            }

            if (this.RepeatUsedCount == this.RepeatLength)
            {
                this.RepeatLength = Math.Max(this.RepeatLength << 1, DefaultCapacity);
                Array.Resize(ref this.Repeats, this.RepeatLength);
            }

            this.Values[this.UsedCount++] = value;
            this.Repeats[this.RepeatUsedCount++] = count;
        }

        /// <summary>
        /// Returns the value in the current segment with the largest count, and that count. On a
        /// tie, the first one in the segment wins, since only a strictly larger count replaces the
        /// best so far. An empty segment returns NaN with count -1.
        /// </summary>
        public double GetMaxRepeatedValue(out int count)
        {
            int maxRepeate = -1;
            int maxIndex = 0;
            for (int i = this.StartIndex; i < this.UsedCount; i++)
            {
                if (this.Repeats[i - this.StartIndex + this.RepeatStartIndex] > maxRepeate)
                {
                    maxRepeate = this.Repeats[i - this.StartIndex + this.RepeatStartIndex];
                    maxIndex = i;
                }
            }

            count = maxRepeate;
            if (maxRepeate == -1)
                return double.NaN;

            return this.Values[maxIndex];
        }

        /// <summary>
        /// Keeps the current segment sorted and free of duplicates, assuming it already is.
        /// Example: with [1,3,5], adding 4 puts it at index 2, giving [1,3,4,5]; adding 3 or 5
        /// changes nothing.
        /// </summary>
        public void AddSortedUnrepeatedValue(double value)
        {
            if (this.UsedCount == 0)
            {
                this.AddValue(value);
                return;
            }

            // A value equal to the last one of the current segment is already present.
            if (this.UsedCount > this.StartIndex && value == this.Values[this.UsedCount - 1])
                return;

            // A value not below the last stored value is appended. In an empty segment this
            // compares with the previous segment's last value, but a smaller value still lands at
            // the end, because the binary search over zero elements returns StartIndex, which
            // equals UsedCount.
            if (value >= this.Values[this.UsedCount - 1])
            {
                if (this.UsedCount == this.Length)
                {
                    int n = Math.Max(this.Length << 1, DefaultCapacity);
                    Array.Resize(ref this.Values, this.Length = n);
                }

                this.Values[this.UsedCount++] = value;
            }
            else
            {
                // Binary search over the current segment only. A match means the value is already
                // present and nothing is added; a negative result is the bitwise complement of the
                // position to insert at.
                int index = Array.BinarySearch(this.Values, this.StartIndex, this.UsedCount - this.StartIndex, value);
                if (index < 0)
                {
                    index = ~index;
                    if (this.UsedCount == this.Length)
                    {
                        // If the buffer is full and the insertion is inside the used range, a
                        // larger array is built with a one-element gap at index. This avoids
                        // resizing and then shifting.
                        if (index < this.UsedCount)
                        {
                            this.Length = Math.Max(this.Length << 1, DefaultCapacity);
                            double[] newValues = new double[this.Length];

                            if (index > 0)
                                Array.Copy(this.Values, 0, newValues, 0, index);
                            Array.Copy(this.Values, index, newValues, index + 1, this.UsedCount - index);

                            this.Values = newValues;
                        }
                        else
                        {
                            int n = Math.Max(this.Length << 1, DefaultCapacity);
                            Array.Resize(ref this.Values, this.Length = n);
                        }
                    }
                    else if (index < this.UsedCount)
                    {
                        // There is room, so the tail is shifted up one place to open index.
                        Array.Copy(this.Values, index, this.Values, index + 1, this.UsedCount - index);
                    }

                    this.Values[index] = value;
                    this.UsedCount++;
                }
            }
        }

        /// <summary>
        /// Begins a nested segment at the current end of both buffers. The returned State holds the
        /// old counts and starts so Restore can return to them. Values from outer segments stay in
        /// place but lie outside the new segment.
        /// </summary>
        public State StartNewSegment()
        {
            State state = new State
            {
                UsedCount = this.UsedCount,
                RepeatUsedCount = this.RepeatUsedCount,
                StartIndex = this.StartIndex,
                RepeatStartIndex = this.RepeatStartIndex
            };

            this.StartIndex = this.UsedCount;
            this.RepeatStartIndex = this.RepeatUsedCount;

            return state;
        }

        /// <summary>
        /// Returns to a saved State by resetting counters only; values written after it are left in
        /// the buffers and later overwritten. If the saved State had nothing used, a full Clear is
        /// done instead.
        /// </summary>
        public void Restore(ref State state)
        {
            if ((this.UsedCount = state.UsedCount) == 0)
            {
                this.Clear();
                return;
            }

            this.RepeatUsedCount = state.RepeatUsedCount;
            this.StartIndex = state.StartIndex;
            this.RepeatStartIndex = state.RepeatStartIndex;
        }

        /// <summary>
        /// Snapshot of the counters taken by StartNewSegment. Capacities are not part of it.
        /// </summary>
        public struct State
        {
            public int UsedCount;
            public int RepeatUsedCount;

            public int StartIndex;
            public int RepeatStartIndex;

            public int SegmentLength => this.UsedCount - this.StartIndex;
        }
    }
}
