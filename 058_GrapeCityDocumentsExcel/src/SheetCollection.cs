using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The workbook's sheets in tab order (WorkbookDocument.Sheets, and HiddenSheets), found by
    /// position or by name (names compare case-insensitively, as sheet names do). The sheets are
    /// children of the workbook in its tree. As a SheetList it gives the sheets' cell models
    /// (Worksheet3.Calculator), which the calculation side (WorkbookContext4) reads; as an
    /// IList of IWorksheet2 (IWorkbook2.Worksheets) the sheets themselves.
    /// </summary>
    internal class SheetCollection : OwnedList2<Worksheet3>, WorksheetCollection2, SheetList, IList<IWorksheet2>
    {
        private readonly Dictionary<string, Worksheet3> byName = new Dictionary<string, Worksheet3>(StringComparer.OrdinalIgnoreCase);

        public SheetCollection(WorkbookDocument owner)
            : base(owner)
        {
        }

        /// <summary>The sheet of that name, or null.</summary>
        public Worksheet3 this[string name]
        {
            get
            {
                if (name == null)
                    return null;
                if (byName.TryGetValue(name, out Worksheet3 sheet) && string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase) && Contains(sheet))
                    return sheet;
                Rebuild();
                return byName.TryGetValue(name, out sheet) ? sheet : null;
            }
        }

        /// <summary>A sheet was renamed.</summary>
        public void ChangeName(string oldName, string newName)
        {
            if (oldName != null && byName.TryGetValue(oldName, out Worksheet3 sheet))
            {
                byName.Remove(oldName);
                if (newName != null)
                    byName[newName] = sheet;
            }
        }

        /// <summary>Builds the name index again from the sheets' names.</summary>
        public void Rebuild()
        {
            byName.Clear();
            foreach (Worksheet3 sheet in Items)
            {
                if (sheet?.Name != null && !byName.ContainsKey(sheet.Name))
                    byName.Add(sheet.Name, sheet);
            }
        }

        /// <summary>Moves the sheet at from to position to.</summary>
        public void Shift(int from, int to)
        {
            MoveItem(from, to);
        }

        protected override void OnItemAdded(Worksheet3 item)
        {
            if (item.Name != null && !byName.ContainsKey(item.Name))
                byName.Add(item.Name, item);
        }

        protected override void OnItemRemoved(Worksheet3 item)
        {
            if (item.Name != null && byName.TryGetValue(item.Name, out Worksheet3 sheet) && sheet == item)
                byName.Remove(item.Name);
        }

        Worksheet4 WorksheetCollection2.this[int index] => this[index];

        Worksheet4 WorksheetCollection2.this[string worksheetName] => this[worksheetName];

        int WorksheetCollection2.IndexOf(Worksheet4 worksheet) => IndexOf(worksheet as Worksheet3);

        bool WorksheetCollection2.Contains(Worksheet4 worksheet) => worksheet is Worksheet3 sheet && Contains(sheet);

        IEnumerator<Worksheet4> IEnumerable<Worksheet4>.GetEnumerator()
        {
            foreach (Worksheet3 sheet in Items)
                yield return sheet;
        }

        Worksheet5 SheetList.this[int index] => this[index].Calculator;

        Worksheet5 SheetList.this[string worksheetName] => this[worksheetName]?.Calculator;

        int SheetList.IndexOf(Worksheet5 worksheet) => IndexOf(worksheet?.Owner as Worksheet3);

        bool SheetList.Contains(Worksheet5 worksheet) => worksheet?.Owner is Worksheet3 sheet && Contains(sheet);

        IEnumerator<Worksheet5> IEnumerable<Worksheet5>.GetEnumerator()
        {
            foreach (Worksheet3 sheet in Items)
                yield return sheet.Calculator;
        }

        IWorksheet2 IList<IWorksheet2>.this[int index]
        {
            get => this[index];
            set => this[index] = (Worksheet3)value;
        }

        int IList<IWorksheet2>.IndexOf(IWorksheet2 item) => IndexOf(item as Worksheet3);

        void IList<IWorksheet2>.Insert(int index, IWorksheet2 item) => Insert(index, (Worksheet3)item);

        void ICollection<IWorksheet2>.Add(IWorksheet2 item) => Add((Worksheet3)item);

        bool ICollection<IWorksheet2>.Contains(IWorksheet2 item) => item is Worksheet3 sheet && Contains(sheet);

        void ICollection<IWorksheet2>.CopyTo(IWorksheet2[] array, int arrayIndex)
        {
            foreach (Worksheet3 sheet in Items)
                array[arrayIndex++] = sheet;
        }

        bool ICollection<IWorksheet2>.Remove(IWorksheet2 item) => item is Worksheet3 sheet && Remove(sheet);

        bool ICollection<IWorksheet2>.IsReadOnly => false;

        IEnumerator<IWorksheet2> IEnumerable<IWorksheet2>.GetEnumerator()
        {
            foreach (Worksheet3 sheet in Items)
                yield return sheet;
        }
    }
}
