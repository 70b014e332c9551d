using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// The worksheets of a workbook, in tab order. This is a view on <see cref="Workbook.Sheets"/>
    /// that skips the chart sheets; adding, removing and moving go through the sheet list, which
    /// tells this view when its cached list is stale and which events to raise.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    public sealed class WorksheetCollection : IList<Worksheet>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Workbook workbook;
        private List<Worksheet> cache;

        internal WorksheetCollection(Workbook workbook)
        {
            this.workbook = workbook;
        }

        #region Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events

        #region Properties

        public int Count { get { return this.Worksheets.Count; } }

        public Worksheet this[int index]
        {
            get
            {
                List<Worksheet> list = this.Worksheets;
                if (index < 0 || list.Count <= index)
                    throw Utilities.CreateArgumentOutOfRangeException(
                        "index", index,
                        Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex"));

                return list[index];
            }
        }

        /// <summary>Returns the worksheet with the name, ignoring case; a missing name throws.</summary>
        public Worksheet this[string name]
        {
            get
            {
                Worksheet worksheet = this.Find(name);
                if (worksheet == null)
                    throw new InvalidOperationException(Utilities.GetString("LER_Exception_KeyNotFound"));

                return worksheet;
            }
        }

        Worksheet IList<Worksheet>.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        bool ICollection<Worksheet>.IsReadOnly { get { return false; } }

        private List<Worksheet> Worksheets
        {
            get
            {
                if (this.cache == null)
                {
                    List<Worksheet> list = new List<Worksheet>();
                    foreach (Sheet sheet in (IEnumerable<Sheet>)this.workbook.Sheets)
                    {
                        Worksheet worksheet = sheet as Worksheet;
                        if (worksheet != null)
                            list.Add(worksheet);
                    }

                    this.cache = list;
                }

                return this.cache;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>Adds a worksheet with the name after the last sheet.</summary>
        public Worksheet Add(string name)
        {
            return (Worksheet)this.workbook.Sheets.Add(name, SheetType.Worksheet);
        }

        void ICollection<Worksheet>.Add(Worksheet item)
        {
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CantAddWorksheet"));
        }

        void IList<Worksheet>.Insert(int index, Worksheet item)
        {
            throw new NotSupportedException();
        }

        /// <summary>Removes the worksheets; chart sheets stay.</summary>
        public void Clear()
        {
            this.workbook.Sheets.ClearWorksheets();
        }

        public bool Contains(Worksheet worksheet)
        {
            return this.IndexOf(worksheet) >= 0;
        }

        public void CopyTo(Worksheet[] array, int arrayIndex)
        {
            this.Worksheets.CopyTo(array, arrayIndex);
        }

        public bool Exists(string name)
        {
            return this.Find(name) != null;
        }

        public int IndexOf(Worksheet worksheet)
        {
            return this.Worksheets.IndexOf(worksheet);
        }

        public bool Remove(Worksheet worksheet)
        {
            if (this.IndexOf(worksheet) < 0)
                return false;

            return this.workbook.Sheets.Remove(worksheet);
        }

        public void RemoveAt(int index)
        {
            this.workbook.Sheets.Remove(this[index]);
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return this.Worksheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        internal void DirtyWorksheetCache()
        {
            this.cache = null;
        }

        /// <summary>
        /// Moves the worksheet at one worksheet index to another. The sheet takes the place in the
        /// sheet list of the worksheet it displaces, so chart sheets between them keep their order.
        /// </summary>
        internal void MoveWorksheet(int index, int newIndex)
        {
            if (index == newIndex)
                return;

            List<Worksheet> list = this.Worksheets;
            SheetCollection sheets = this.workbook.Sheets;
            int sheetIndex = sheets.IndexOf(list[index]);
            int newSheetIndex = sheets.IndexOf(list[newIndex]);
            sheets.MoveSheet(sheetIndex, newSheetIndex);
        }

        internal void RaiseAddOrRemoveNotification(bool added, int index, Worksheet worksheet)
        {
            NotifyCollectionChangedEventHandler handler = this.CollectionChanged;
            if (handler != null)
            {
                handler(this, new NotifyCollectionChangedEventArgs(
                    added ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove,
                    worksheet, index));
            }

            this.RaisePropertyChanged("Count");
            this.RaisePropertyChanged("Item[]");
        }

        internal void RaiseResetNotification()
        {
            NotifyCollectionChangedEventHandler handler = this.CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            this.RaisePropertyChanged("Count");
            this.RaisePropertyChanged("Item[]");
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private Worksheet Find(string name)
        {
            foreach (Worksheet worksheet in this.Worksheets)
            {
                if (string.Compare(worksheet.Name, name, this.workbook.CultureResolved, System.Globalization.CompareOptions.IgnoreCase) == 0)
                    return worksheet;
            }

            return null;
        }

        #endregion // Methods
    }
}
