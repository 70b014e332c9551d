using System;
using System.Collections;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
    /// Collection that stores <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheet</see> objects.
    /// <seealso cref="DDSheet">DDSheet Class</seealso>
    /// <seealso cref="GrapeCity.Spread.SpreadBuilder.WorkbookCore.Sheets">Workbook.Sheets Property</seealso>
    /// <seealso cref="GrapeCity.SpreadBuilder.DDSheets">DDSheets Collection</seealso>
    public class DDSheets : IEnumerable
    {
        /// <summary>
        /// Owner objcet
        /// </summary>
        private Workbook m_ownerBook;

        /// <summary>
        /// Owner <see cref="GrapeCity.SpreadBuilder.Workbook">Workbook</see> object.
        /// </summary>
        internal Workbook OwnerBook { get { return m_ownerBook; } }

        /// <summary>
        /// Used for fast sheet iteration, storage
        /// </summary>
        private readonly List<DDSheet> m_sheetsArray = new List<DDSheet>(4);
        /// <summary>
        /// Name lookup, kept beside the ordered list; keys ignore case, so "Sheet1" and "SHEET1"
        /// clash. Every add, rename and remove must update both.
        /// </summary>
        private readonly IDictionary<string, DDSheet> _sheets = new Dictionary<string, DDSheet>(4, StringComparer.OrdinalIgnoreCase);

        internal DDSheets(Workbook ownerBook)
        {
            m_ownerBook = ownerBook;
        }

        #region IEnumerable Members

        /// <summary>
        /// See <see cref="IEnumerable">IEnumerable</see>
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator reads through the indexer by position, so it reflects moves and
            // removals made during iteration rather than failing.
            return new DDSheetsEnumerator(this);
        }

        /// <summary>
        /// Returns the number of <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheet</see> objects in the collection.
        /// </summary>
        public int Count => m_sheetsArray.Count;

        /// <summary>
        /// Indexer,
        /// </summary>
        public DDSheet this[int iIndex]
        {
            get
            {
                if (iIndex < 0 || iIndex >= Count)
                    throw new ArgumentOutOfRangeException("iIndex", iIndex, Resources.INDEXERROR);
                return m_sheetsArray[iIndex];
            }
        }

        /// <summary>
        /// Indexer, '
        /// </summary>
        public DDSheet this[string sheetName]
        {
            get
            {
                // An unknown name returns null rather than throwing; a null name throws from the
                // dictionary.
                _sheets.TryGetValue(sheetName, out var ddSheet);
                return ddSheet;
            }
        }

        /// <summary>
        /// Appends a sheet named from the workbook's SheetName, or "Sheet" when that is empty, plus
        /// the lowest free number.
        /// </summary>
        public DDSheet AddNew()
        {
            var name = GetUniqueSheetName();
            DDSheet newSheet = new DDSheet(this, name);
            m_sheetsArray.Add(newSheet);
            _sheets[name] = newSheet;
            return newSheet;
        }

        private string GetUniqueSheetName()
        {
            // With SheetName "Data" and sheets "Data1" and "data2" present, the loop tries Data1,
            // Data2, then returns "Data3"; the case-insensitive lookup makes "data2" count as
            // taken.
            string t = string.IsNullOrEmpty(m_ownerBook.SheetName) ? "Sheet" : m_ownerBook.SheetName;
            int i = 1;
            bool exists = true;
            string name = null;
            while (exists)
            {
                name = t + i;
                exists = _sheets.ContainsKey(name);
                if (exists)
                    i++;
            }
            return name;
        }

        /// <summary>
        /// Unlike AddNew, the name is not checked: a duplicate name replaces the dictionary entry
        /// while both sheets stay in the list.
        /// </summary>
        internal void Add(DDSheet sheet)
        {
            m_sheetsArray.Add(sheet);
            this._sheets[sheet.Name] = sheet;
        }

        /// <summary>
        /// Called on rename. The new key is checked first so a clash throws before anything
        /// changes; an unknown old key leaves the dictionary untouched.
        /// </summary>
        internal void UpdateKey(string oldKey, string newKey)
        {
            if (_sheets.ContainsKey(newKey))
                throw new DDSheetNameAlreadyExistsException();

            if (_sheets.ContainsKey(oldKey))
            {
                // Add before Remove so the sheet is never absent from the lookup. When the names
                // differ only in case, ContainsKey above already throws.
                _sheets.Add(newKey, _sheets[oldKey]);
                _sheets.Remove(oldKey);
            }
        }

        /// <summary>
        /// Remove the <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheet</see> object at the indicated zero-based index position within this collection. 
        /// </summary>
        /// <param name="iIndex">The index of the sheet you want to remove.</param>
        /// <remarks>There must be at least one sheet in the Sheets collection.</remarks>
        public void RemoveAt(int iIndex)
        {
            // The name is read before removal because the list entry is gone afterwards. An
            // out-of-range index throws from the list before either store changes.
            string key = m_sheetsArray[iIndex].Name;
            m_sheetsArray.RemoveAt(iIndex);
            _sheets.Remove(key);
        }

        /// <summary>
        /// Moves the <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheet</see> to a new position within this collection. 
        /// </summary>
        /// <param name="sName">The name of the sheet you want to move. Case insensitive.</param>
        /// <param name="newPosition">The new position for the sheet you want to move.</param>
        public void Move(string sName, short newPosition)
        {
            // The search ignores case and moves only the first match; a missing name throws
            // ArgumentException.
            for (short i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].Name, sName, StringComparison.OrdinalIgnoreCase))
                {
                    Move(i, newPosition);
                    return;
                }
            }
            throw new ArgumentException(Resources.SHEETNOTFOUND, "sName");
        }

        /// <summary>
        /// Moves the <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheet</see> to a new position within this collection. 
        /// </summary>
        /// <param name="oldPosition">The old position of the sheet you want to move.</param>
        /// <param name="newPosition">The new position for the sheet you want to move.</param>
        public void Move(short oldPosition, short newPosition)
        {
            // Only the source position is validated; the target is clamped, so Move(0, 99) on
            // three sheets puts the sheet last at index 2.
            if (oldPosition < 0 || oldPosition >= Count)
            {
                throw new ArgumentOutOfRangeException("oldPosition", oldPosition, Resources.ARGUMENTOUTSIDEOFBOUNDS);
            }

            if (newPosition < 0)
            {
                newPosition = 0;
            }
            else if (newPosition >= Count)
            {
                newPosition = (short)(Count - 1);
            }

            DDSheet toMove = this[oldPosition];
            // Removing first shifts later items down, so newPosition is measured in the list
            // without the moved sheet; Count - 1 stays a valid index.
            m_sheetsArray.RemoveAt(oldPosition);
            // Only the ordered list changes; the dictionary is keyed by name, so order does not
            // affect it.
            m_sheetsArray.Insert(newPosition, toMove);
        }

        /// <summary>
        /// Remove all the <see cref="GrapeCity.SpreadBuilder.DDSheet">DDSheets</see> objects in this collection.
        /// </summary>
        public void Clear()
        {
            m_sheetsArray.Clear();
            _sheets.Clear();
        }

        /// <summary>
        /// Selects the indicated sheet. 
        /// </summary>
        /// <param name="sheetName">The name of the sheet to select. Case insensitive.</param>
        public void Select(string sheetName)
        {
            for (short i = 0; i < Count; i++)
            {
                if (string.Equals(this[i].Name, sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    Select(i);
                    return;
                }
            }
            throw new ArgumentException(Resources.SHEETNAMENOTFOUND, "sheetName");
        }

        /// <summary>
        /// Selects the indicated sheet. 
        /// </summary>
        /// <param name="sheetIndex">The index of the sheet to select.</param>
        public void Select(int sheetIndex)
        {
            if (sheetIndex < 0 || sheetIndex > Count - 1)
            {
                throw new ArgumentOutOfRangeException("sheetIndex", sheetIndex, Resources.INDEXOUTSIDEOFBOUNDS);
            }
            // Exactly one sheet ends up selected; every other sheet's Selected flag is cleared.
            for (int i = 0; i < Count; i++) this[i].Selected = (i == sheetIndex);
        }

        /// <summary>
        /// Gets indexes of selected sheets. If there is  no selected sheets, initialize it.
        /// </summary>
        /// <returns></returns>
        internal IList<int> GetAndInitSelectedIndexes()
        {
            IList<int> selIndexes = new List<int>();
            int count = m_sheetsArray.Count;
            if (count > 0)
            {
                for (int index = 0; index < count; index++)
                {
                    if (m_sheetsArray[index].Selected)
                    {
                        selIndexes.Add(index);
                    }
                }

                if (selIndexes.Count == 0)
                {
                    m_sheetsArray[0].Selected = true;
                    selIndexes.Add(0);
                }
            }
            return selIndexes;
        }

        /// <summary>
        /// The IEnumerator object for this class.
        /// </summary>
        /// <seealso cref="DDSheets">DDSheets Class</seealso>
        /// <seealso cref="IEnumerator.MoveNext()">IEnumerator.MoveNext( ) Method</seealso>
        public class DDSheetsEnumerator : IEnumerator
        {
            private DDSheets m_sheets;
            private int m_index = -1;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="theCollection"></param>
            public DDSheetsEnumerator(DDSheets theCollection)
            {
                m_index = -1;
                m_sheets = theCollection;
            }

            /// <summary>
            /// Advance to next
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                // After the end, Current throws the indexer's ArgumentOutOfRangeException rather
                // than InvalidOperationException.
                ++m_index;
                return (m_index < m_sheets.Count);
            }

            /// <summary>
            /// Reset
            /// </summary>
            public void Reset()
            {
                m_index = -1;
            }

            /// <summary>
            /// Gets the current element in the collection. 
            /// </summary>
            public object Current => m_sheets[m_index];
        }
        #endregion
    }
}
