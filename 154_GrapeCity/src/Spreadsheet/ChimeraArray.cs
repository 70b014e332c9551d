/*
 * Keeps a growable sequence of T in one array with a movable gap: the first HeadLength slots hold
 * the leading entries, the next EmptyLength slots are unused, and the rest hold the trailing
 * entries. Entry indexes count only used slots, while raw indexes are positions in Values; the
 * index helpers convert between the two and step across the gap. SetUsed inserts a run of entries
 * and Clear removes one, each first sliding the gap to that spot with PrepareUsingChunk, which
 * widens the array through EnsureAllocatingCapacity when the gap is too small. Values must be
 * allocated before any member that reads its length is used.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    [StructLayout(LayoutKind.Auto)]
    internal struct ChimeraArray<T>
    {
        /// <summary>
        /// True when default(T) is null, that is for reference types and nullable value types; only
        /// then are vacated slots reset to default so the array stops holding on to old objects.
        /// </summary>
        private static readonly bool IsReferenceType = (object)default(T) == null;
        public int HeadLength;
        public int EmptyLength;
        public T[] Values;

        internal int Length
        {
            get => this.Values.Length - this.EmptyLength;
            set
            {
                // Only grows: a value not above the current Length is ignored. New entries are
                // appended by moving the gap to the end and taking its first slots, so they read
                // as whatever those gap slots hold.
                int growth = value - this.Length;
                if (growth <= 0)
                    return;
                this.PrepareUsingChunk(this.Length, growth);
                this.HeadLength += growth;
                this.EmptyLength -= growth;
            }
        }

        internal int GetRawIndex(int entryIndex) => entryIndex >= this.HeadLength ? entryIndex + this.EmptyLength : entryIndex;

        /// <summary>
        /// When the raw index is the first tail slot (HeadLength + EmptyLength), the previous entry
        /// is the last head slot; otherwise it is the slot just before. E.g. HeadLength 3,
        /// EmptyLength 2: raw 5 steps back to raw 2.
        /// </summary>
        internal int GetPrevRawIndex(int entryRawIndex) => (entryRawIndex == this.HeadLength + this.EmptyLength ? this.HeadLength : entryRawIndex) - 1;

        internal int GetNextRawIndex(int entryRawIndex)
        {
            ++entryRawIndex;
            // Stepping off the last head slot jumps over the gap: with HeadLength 3 and
            // EmptyLength 2, raw 2 becomes 5 rather than 3.
            return entryRawIndex != this.HeadLength ? entryRawIndex : entryRawIndex + this.EmptyLength;
        }

        /// <summary>
        /// The argument acts as a raw index: a tail position already includes the gap, so adding n
        /// stays in the tail, while a head position equals its entry index, so the gap is added
        /// only if the step crosses it. E.g. HeadLength 3, EmptyLength 2, from 1 with n = 3 gives
        /// 4, past the head, so raw 6.
        /// </summary>
        internal int GetNextRawIndex(int entryIndex, int n)
        {
            if (entryIndex >= this.HeadLength)
                return entryIndex + n;
            entryIndex += n;
            return entryIndex >= this.HeadLength ? entryIndex + this.EmptyLength : entryIndex;
        }

        internal int GetEntryIndex(int rawIndex) => rawIndex >= this.HeadLength ? rawIndex - this.EmptyLength : rawIndex;

        /// <summary>
        /// Moves the gap so that it starts at entry index, after making it at least count slots
        /// wide; entries keep their order and only their raw positions change.
        /// </summary>
        private void PrepareUsingChunk(int index, int count)
        {
            this.EnsureAllocatingCapacity(count);
            if (this.HeadLength == index)
                return;
            if (this.EmptyLength != 0)
            {
                T[] values = this.Values;
                // Target before the gap: head entries from index up to HeadLength shift right by
                // the gap width into the tail, and the slots they left that now belong to the gap
                // are cleared.
                if (index < this.HeadLength)
                {
                    int destinationIndex = index + this.EmptyLength;
                    int length = this.HeadLength - index;
                    Array.Copy(values, index, values, destinationIndex, length);
                    if (ChimeraArray<T>.IsReferenceType)
                        Array.Clear(values, index, Math.Min(length, this.EmptyLength));
                }
                else
                {
                    // Target after the gap: the first index - HeadLength tail entries are pulled
                    // left onto the end of the head. E.g. HeadLength 2, EmptyLength 3, Length 6,
                    // index 4: entries at raw 5 and 6 move to raw 2 and 3, and the gap becomes raw
                    // 4 to 6.
                    int tailStart = this.HeadLength + this.EmptyLength;
                    int oldHeadLength = this.HeadLength;
                    int tailLength = this.Length - oldHeadLength;
                    int length = this.Length - index;
                    int moveLength = tailLength - length;
                    Array.Copy(values, tailStart, values, oldHeadLength, moveLength);
                    if (ChimeraArray<T>.IsReferenceType)
                    {
                        int movedEnd = oldHeadLength + moveLength;
                        // Clears only source slots that now lie inside the new gap, from the
                        // largest of tailStart, the end of the moved block and index, up to the
                        // start of the remaining tail.
                        int clearStart = Math.Max(tailStart, movedEnd);
                        if (clearStart < index)
                            clearStart = index;
                        int clearEnd = values.Length - length;
                        if (clearStart < clearEnd)
                            Array.Clear(values, clearStart, clearEnd - clearStart);
                    }
                }
            }
            this.HeadLength = index;
        }

        private void EnsureAllocatingCapacity(int allocateLength)
        {
            if (allocateLength <= this.EmptyLength)
                return;
            int length = this.Length;
            T[] oldValues = this.Values;
            // New size is the larger of the exact need and 1.5 times the used length: Length 10
            // needing 2 more slots gets 15, needing 8 gets 18. The head stays at the front and the
            // tail is copied to the very end, so every added slot joins the gap.
            T[] newValues = new T[Math.Max(length + allocateLength, length + (length >> 1))];
            int added = newValues.Length - oldValues.Length;
            Array.Copy(oldValues, newValues, this.HeadLength);
            int tailLength = this.Length - this.HeadLength;
            if (tailLength != 0)
                Array.Copy(oldValues, this.HeadLength + this.EmptyLength, newValues, newValues.Length - tailLength, tailLength);
            this.Values = newValues;
            this.EmptyLength += added;
        }

        /// <summary>
        /// Inserts length entries at entryIndex by opening the gap there and moving its first
        /// length slots into the head; the caller fills them through GetRawIndex.
        /// </summary>
        internal void SetUsed(int entryIndex, int length)
        {
            this.PrepareUsingChunk(entryIndex, length);
            this.HeadLength += length;
            this.EmptyLength -= length;
        }

        /// <summary>
        /// Removes length entries starting at entryIndex: their slots are reset for reference-like
        /// T, then the gap is placed so that widening it by length swallows exactly those slots.
        /// </summary>
        internal void Clear(int entryIndex, int length)
        {
            T[] values = this.Values;
            if (ChimeraArray<T>.IsReferenceType)
            {
                for (int index = 0; index < length; ++index)
                    values[this.GetRawIndex(entryIndex + index)] = default(T);
            }
            if (entryIndex + length < this.Length)
            {
                // A run starting in the head: the gap moves to just after it, making the run the
                // last length head slots, which are handed back to the gap. A run starting at or
                // after HeadLength: the gap moves to entryIndex so the run becomes the first tail
                // slots, absorbed by EmptyLength alone.
                if (entryIndex < this.HeadLength)
                    this.PrepareUsingChunk(entryIndex + length, 0);
                else if (entryIndex > this.HeadLength)
                    this.PrepareUsingChunk(entryIndex, 0);
                if (entryIndex == this.HeadLength - length)
                    this.HeadLength -= length;
            }
            else
            {
                // A run ending at or past Length: the gap moves to its end and the head shrinks by
                // length.
                this.PrepareUsingChunk(entryIndex + length, 0);
                this.HeadLength -= length;
            }
            this.EmptyLength += length;
        }
    }
}
