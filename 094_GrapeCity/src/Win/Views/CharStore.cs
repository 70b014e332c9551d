/*
 * Splits a text into text elements and enumerates them in a scrambled order while counting how
 * many the shared filter accepts. Elements are taken in blocks of 256: positions inside each full
 * block come from the fixed mappingList256 table, and those in the final partial block come from
 * mappingList, a random permutation built when the store is created. Each read of the enumerator's
 * Current raises CurrentRetrieved, and the store's handler tests that element against the filter
 * and bumps validCount, which the Count getter returns. GetEnumerator resets the counters, so each
 * enumeration counts from zero.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;

    using GrapeCity.Win.Text.Filters;

    internal class CharStore : IEnumerable
    {
        private const int BlockLength = 0x100;
        private int fakeCount;
        private Random random = new Random();
        private CharFormatValidator _owner;
        private TextCompositeFilter2012 _filter;
        /// <summary>
        /// Offset table for full 256-element blocks: index i inside a full block reads the element
        /// at the block start plus mappingList256[i % 256].
        /// </summary>
        private int[] mappingList256 = new int[] { 
            127, 75, 147, 67, 214, 87, 33, 108, 123, 161, 190, 63, 66, 191, 51, 202, 
            144, 83, 213, 118, 64, 136, 49, 255, 243, 114, 60, 244, 4, 11, 153, 253, 
            103, 16, 37, 226, 199, 111, 174, 218, 104, 48, 122, 80, 182, 55, 215, 69, 
            72, 61, 164, 231, 194, 38, 241, 85, 250, 59, 249, 207, 126, 205, 152, 187, 
            43, 128, 177, 232, 197, 99, 237, 223, 29, 0, 137, 160, 166, 192, 13, 130, 
            88, 179, 154, 240, 184, 24, 222, 42, 211, 78, 178, 200, 228, 6, 5, 140, 
            138, 115, 79, 206, 107, 124, 82, 2, 201, 143, 76, 227, 94, 28, 53, 204, 
            235, 112, 44, 22, 234, 25, 23, 68, 248, 208, 93, 70, 212, 54, 239, 86, 
            141, 109, 229, 14, 45, 106, 139, 185, 236, 129, 65, 246, 252, 56, 105, 7, 
            135, 146, 30, 95, 148, 102, 170, 230, 39, 117, 18, 193, 238, 247, 132, 221, 
            62, 225, 50, 203, 77, 196, 172, 125, 100, 156, 183, 131, 32, 84, 110, 26, 
            198, 220, 8, 73, 168, 149, 116, 151, 167, 155, 134, 120, 27, 165, 46, 21, 
            101, 52, 169, 195, 9, 15, 219, 57, 173, 71, 89, 209, 171, 189, 36, 251, 
            163, 1, 162, 133, 224, 40, 150, 92, 159, 19, 96, 188, 58, 74, 145, 35, 
            180, 175, 142, 245, 158, 17, 97, 181, 20, 31, 157, 176, 98, 119, 10, 47, 
            113, 3, 242, 254, 12, 81, 41, 210, 217, 216, 186, 34, 91, 90, 121, 233
         };
        /// <summary>
        /// Random order for the partial tail block, of length mapLen; stays null when the element
        /// count is a multiple of 256, including zero.
        /// </summary>
        private int[] mappingList;
        /// <summary>
        /// Size of the partial tail block, the element count mod 256; 300 elements give 44.
        /// </summary>
        private int mapLen;
        private List<string> _textElementList;
        /// <summary>
        /// Number of elements the filter accepted during the current enumeration; reset in
        /// GetEnumerator and raised only by OnEnumeratorGetCurrent.
        /// </summary>
        private int validCount;

        public CharStore(CharFormatValidator owner, string text)
        {
            this._owner = owner;
            // Null becomes empty, so the element enumerator gets a string and the store simply
            // holds no elements.
            if (string.IsNullOrEmpty(text))
            {
                text = string.Empty;
            }
            this._textElementList = GenerateTextElementList(text);
            this.UpdateMappingList();
        }

        private static List<string> GenerateTextElementList(string text)
        {
            List<string> list = new List<string>();
            TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(text);
            textElementEnumerator.Reset();
            while (textElementEnumerator.MoveNext())
            {
                list.Add(textElementEnumerator.GetTextElement());
            }
            return list;
        }

        public IEnumerator GetEnumerator()
        {
            // Counters reset here, so Count after a foreach reflects that pass only; the handler
            // subscription below is what makes reading Current update validCount.
            this.validCount = 0;
            this.fakeCount = 0;
            CharStore.TextEnumerator enumerator = new CharStore.TextEnumerator(this);
            enumerator.CurrentRetrieved += new EventHandler(this.OnEnumeratorGetCurrent);
            return enumerator;
        }

        /// <summary>
        /// Walks the element with the filter. IsValid reports how many chars it consumed at i, and
        /// the loop jumps past them, stopping at the first rejected position; the element counts
        /// only if every step passed.
        /// </summary>
        private void OnEnumeratorGetCurrent(object sender, EventArgs e)
        {
            CharStore.TextEnumerator enumerator = sender as CharStore.TextEnumerator;
            if (enumerator != null)
            {
                int length;
                string current = enumerator.current;
                bool valid = false;
                for (int i = 0; i < current.Length; i++)
                {
                    valid = this.Filter.IsValid(current, i, out length);
                    if (!valid)
                    {
                        break;
                    }
                    i += length - 1;
                }
                if (valid)
                {
                    this.validCount++;
                }
            }
        }

        /// <summary>
        /// Builds the tail permutation: it starts with the identity 0..mapLen-1, then does mapLen
        /// random swaps.
        /// </summary>
        private void UpdateMappingList()
        {
            this.mapLen = 0;
            if (this._textElementList.Count > 0)
            {
                // Only the tail after the last full block needs a permutation; 600 elements give
                // 88, while 512 give 0 and no list.
                this.mapLen = this._textElementList.Count % 0x100;
                if (this.mapLen != 0)
                {
                    this.mappingList = new int[this.mapLen];
                    for (int k = 0; k < this.mapLen; k++)
                    {
                        this.mappingList[k] = k;
                    }
                    for (int i = 0; i < this.mapLen; i++)
                    {
                        int index = this.random.Next(this.mapLen);
                        int other = this.random.Next(this.mapLen);
                        // XOR swapping a slot with itself would zero it, so the swap runs only for
                        // two distinct slots.
                        if (index != other)
                        {
                            this.mappingList[index] = this.mappingList[index] ^ this.mappingList[other];
                            this.mappingList[other] = this.mappingList[other] ^ this.mappingList[index];
                            this.mappingList[index] = this.mappingList[index] ^ this.mappingList[other];
                        }
                    }
                }
            }
        }

        public List<string> TextElementList
        {
            get
            {
                if (this._textElementList == null)
                {
                    this._textElementList = new List<string>();
                }
                return this._textElementList;
            }
        }

        public TextCompositeFilter2012 Filter
        {
            get
            {
                if ((this._filter == null) && (this._owner != null))
                {
                    this._filter = this._owner.Filter;
                }
                return this._filter;
            }
        }

        public int Count
        {
            get
            {
                return this.validCount;
            }
            set
            {
                this.fakeCount = value;
            }
        }

        /// <summary>
        /// Maps each sequential index to a scrambled position within its 256-block and notifies the
        /// store whenever Current is read.
        /// </summary>
        private class TextEnumerator : IEnumerator
        {
            internal string current;
            private CharStore _owner;
            private List<string> _textElementList;
            private int index;
            private int edge;

            public TextEnumerator(CharStore owner)
            {
                this._owner = owner;
                this._textElementList = owner.TextElementList;
                this.index = -1;
                // First index of the partial tail block; indices below it use mappingList256 and
                // those at or above use mappingList. With 600 elements, edge is 512.
                this.edge = this._textElementList.Count - (this._textElementList.Count % 0x100);
            }

            private string GetCurrent()
            {
                // Reading Current before MoveNext or after the end throws. A valid read raises
                // CurrentRetrieved first, so each access, not each move, is counted; reading
                // Current twice counts the element twice.
                if ((this.index >= 0) && (this.index < this._textElementList.Count))
                {
                    if (this.CurrentRetrieved != null)
                    {
                        this.CurrentRetrieved(this, EventArgs.Empty);
                    }
                    return this.current;
                }
                throw new ArgumentOutOfRangeException();
            }

            internal event EventHandler CurrentRetrieved;

            public bool MoveNext()
            {
                // Past the last element the index is parked at Count, so later Current reads
                // throw.
                if (this.index >= (this._textElementList.Count - 1))
                {
                    this.index = this._textElementList.Count;
                    return false;
                }
                this.index++;
                // With 600 elements, index 5 lies in a full block and takes mappingList256[5];
                // index 520 lies past edge 512 and takes mappingList[8], a value below 88.
                int offset = (this.index >= this.edge) ? this._owner.mappingList[this.index % 0x100] : this._owner.mappingList256[this.index % 0x100];
                // Final position is the start of the index's 256-block plus the offset.
                this.current = this._textElementList[(0x100 * (this.index / 0x100)) + offset];
                return true;
            }

            public void Reset()
            {
                // Reset keeps the same mappingList, so a rerun visits elements in the same order.
                this.current = string.Empty;
                this.index = -1;
            }

            public object Current
            {
                get
                {
                    return this.GetCurrent();
                }
            }
        }
    }

}
