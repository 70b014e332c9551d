/*
 * Holds a workbook's ordered list of sheets, creating Worksheet or Chartsheet objects on add and
 * routing add, remove and move through workbook hooks. Each structural change dirties the
 * workbook's worksheet cache for worksheets and raises Count, Item[] and collection-changed events
 * here and on workbook.Worksheets. Add and remove are also recorded through a static ChangeInfo
 * table whose context carries only the workbook. The IList Add, Insert and indexer setter refuse,
 * so sheets enter only through Add(string, SheetType).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
    // object model
    [DebuggerDisplay("Count = {Count}")]
    public sealed class SheetCollection : IList<Sheet>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        #region Member Variables

        /// <summary>
        /// AddID and RemoveID index _ChangeInfos; NextID is the table length, so a new entry would
        /// take the value 2 and NextID would become 3.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int NextID = 2;

        /// <summary>
        /// Shared by every collection instance and built once by the static constructor.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;

        private readonly ChangeInfoContext _changeInfoContext;
        private List<Sheet> sheets;
        private Workbook workbook;

        #endregion

        #region Constructor

        static SheetCollection()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        internal SheetCollection(Workbook parentWorkbook)
        {
            this._changeInfoContext = new ChangeInfoContext(parentWorkbook);
            this.workbook = parentWorkbook;
            this.sheets = new List<Sheet>();
        }

        #endregion

        #region Interfaces

        void ICollection<Sheet>.Add(Sheet item)
        {
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_CantAddWorksheet"));
        }

        void ICollection<Sheet>.Clear()
        {
            this.Clear();
        }

        bool ICollection<Sheet>.Contains(Sheet item)
        {
            return this.Contains(item);
        }

        void ICollection<Sheet>.CopyTo(Sheet[] array, int arrayIndex)
        {
            this.sheets.CopyTo(array, arrayIndex);
        }

        int ICollection<Sheet>.Count
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Reports writable because Clear and Remove work, even though Add, Insert and the indexer
        /// setter throw.
        /// </summary>
        bool ICollection<Sheet>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<Sheet>.Remove(Sheet item)
        {
            return this.Remove(item);
        }

        IEnumerator<Sheet> IEnumerable<Sheet>.GetEnumerator()
        {
            return this.sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Sheet>)this).GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        void IList<Sheet>.Insert(int index, Sheet item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Properties

        public int Count
        {
            get { return this.sheets.Count; }
        }

        public Sheet this[int index]
        {
            get
            {
                // Rejects a negative or past-the-end index with the collection's own message
                // before the list is touched.
                if (index < 0 || this.Count <= index)
                    throw Utilities.CreateArgumentOutOfRangeException(
                        "index", index,
                        Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex")
                        );

                return this.sheets[index];
            }
        }

        /// <summary>
        /// Matching is case-insensitive under the workbook's resolved culture, so "sheet1" finds
        /// "Sheet1"; the first match wins. A missing name throws rather than returning null, so use
        /// Exists to test first.
        /// </summary>
        public Sheet this[string name]
        {
            get
            {
                foreach (Sheet sheet in this.sheets)
                {
                    if (Infragistics.Documents.Core.StringUtilities.StringCompare(sheet.Name, name, this.workbook.CultureResolved,
                            System.Globalization.CompareOptions.IgnoreCase) == 0)
                        return sheet;
                }

                throw new InvalidOperationException(Utilities.GetString("LER_Exception_KeyNotFound"));
            }
        }

        Sheet IList<Sheet>.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The new sheet gets a fresh id from the workbook and is appended at the end.
        /// </summary>
        public Sheet Add(string name, SheetType type)
        {
            return this.Add(name, this.workbook.GetNewSheetId(), type);
        }

        internal Sheet Add(string name, ushort sheetId, SheetType type)
        {
            return this.Insert(this.sheets.Count, name, sheetId, type);
        }

        /// <summary>
        /// Walking from the last index down keeps the indexes of sheets not yet removed valid.
        /// Per-sheet events are suppressed, and a single Reset is raised on both collections after
        /// the cache is dirtied.
        /// </summary>
        public void Clear()
        {
            // remove all sheets
            //
            for (int i = this.sheets.Count - 1; i >= 0; i--)
                this.RemoveAtInternal(i, false);

            // then let others know
            //
            this.workbook.Worksheets.DirtyWorksheetCache();

            this.RaiseResetNotification();
            this.workbook.Worksheets.RaiseResetNotification();
        }

        /// <summary>
        /// Removes only Worksheet-type sheets; for example [Chart, Ws, Ws] becomes [Chart]. The
        /// cache reset and Reset events happen only if at least one worksheet was removed.
        /// </summary>
        internal void ClearWorksheets()
        {
            bool hadSheets = false;
            for (int i = this.sheets.Count - 1; i >= 0; i--)
            {
                Sheet sheet = this.sheets[i];
                if (sheet.Type == SheetType.Worksheet)
                {
                    hadSheets = true;
                    this.RemoveAtInternal(i, false);
                }
            }

            if ( hadSheets )
            {
                // then let others know
                //
                this.workbook.Worksheets.DirtyWorksheetCache();

                this.RaiseResetNotification();
                this.workbook.Worksheets.RaiseResetNotification();
            }
        }

        public bool Contains(Sheet sheet)
        {
            return this.sheets.Contains(sheet);
        }

        public bool Exists(string name)
        {
            foreach (Sheet sheet in this.sheets)
            {
                if (Infragistics.Documents.Core.StringUtilities.StringCompare(sheet.Name, name, this.workbook.CultureResolved,
                        System.Globalization.CompareOptions.IgnoreCase) == 0)
                    return true;
            }

            return false;
        }

        public int IndexOf(Sheet sheet)
        {
            return this.sheets.IndexOf(sheet);
        }

        /// <summary>
        /// The name's format and uniqueness are checked before any sheet is built, so a rejected
        /// name leaves the list unchanged. Chart support is verified only while the workbook is not
        /// loading. An unknown type throws InvalidEnumArgumentException.
        /// </summary>
        internal Sheet Insert(int newIndex, string name, ushort sheetId, SheetType type)
        {
            Sheet.VerifyNameIsValid(name, "name");
            this.workbook.VerifySheetName(null, name, "name");

            Sheet newSheet;
            switch (type)
            {
                case SheetType.Worksheet:
                    newSheet = new Worksheet(name, this.workbook, sheetId);
                    break;

                case SheetType.Chartsheet:
                    if (!this.workbook.IsLoading)
                        this.workbook.VerifyChartSupport();

                    newSheet = new Chartsheet(name, this.workbook, sheetId);
                    break;

                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException("type", (int)type, typeof(SheetType));
            }

            this.InternalAdd(newSheet, newIndex);
            return newSheet;
        }

        /// <summary>
        /// The insert and the cache reset happen before WorksheetIndex is read, so the index
        /// reported to Worksheets is the sheet's position after insertion. The workbook hook, then
        /// the change record (old null, new sheet), then the events follow in that order.
        /// </summary>
        private void InternalAdd(Sheet sheet, int index)
        {
            this.sheets.Insert(index, sheet);

            // then let others know
            //
            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.DirtyWorksheetCache();

            int worksheetIndex = sheet.WorksheetIndex;

            this.workbook.OnSheetAdded(sheet);
			_ChangeInfos[AddID].OnChangeProcessed(this._changeInfoContext, null, sheet);
            this.RaiseAddOrRemoveNotification(true, index, sheet);

            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.RaiseAddOrRemoveNotification(true, worksheetIndex, (Worksheet)sheet);
        }

        /// <summary>
        /// Implemented as a remove followed by an insert, each with its own notifications, rather
        /// than a single move event. newIndex applies to the list after removal: moving index 0 to
        /// 2 in [A, B, C] gives [B, C, A]. The original worksheet index is captured first and
        /// passed to OnSheetMoved.
        /// </summary>
        internal void MoveSheet(int index, int newIndex)
        {
            Sheet sheet = this.sheets[index];
            int originalWorksheetIndex = sheet.WorksheetIndex;

            // first remove it from its existing position
            this.sheets.RemoveAt(index);

            // notify listeners
            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.DirtyWorksheetCache();

            this.RaiseAddOrRemoveNotification(false, index, sheet);
            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.RaiseAddOrRemoveNotification(false, originalWorksheetIndex, (Worksheet)sheet);

            // now insert it in its new position
            this.sheets.Insert(newIndex, sheet);

            // notify listeners
            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.DirtyWorksheetCache();

            int newWorksheetIndex = sheet.WorksheetIndex;

            // notify listeners
            this.workbook.OnSheetMoved(sheet, originalWorksheetIndex);
            this.RaiseAddOrRemoveNotification(true, newIndex, sheet);

            if ( sheet.Type == SheetType.Worksheet )
                this.workbook.Worksheets.RaiseAddOrRemoveNotification(true, newWorksheetIndex, (Worksheet)sheet);
        }

        /// <summary>
        /// List.IndexOf finds the sheet; an absent sheet returns false without side effects,
        /// otherwise the removal raises full events.
        /// </summary>
        public bool Remove(Sheet sheet)
        {
            int index = this.sheets.IndexOf(sheet);
            if (index < 0)
                return false;

            this.RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if (index < 0 || this.Count <= index)
                throw Utilities.CreateArgumentOutOfRangeException(
                    "index", index,
                    Utilities.GetString("LE_ArgumentOutOfRangeException_CollectionIndex")
                );

            this.RemoveAtInternal(index, true);
        }

        /// <summary>
        /// The worksheet index is captured before the list removal because the events and
        /// OnSheetRemoved report the sheet's former position. The workbook is told before and after
        /// the sheet's own OnRemovedFromCollection, and the change record stores the old sheet with
        /// a null new value. Clear and ClearWorksheets pass false here and raise one Reset instead.
        /// </summary>
        private void RemoveAtInternal(int index, bool raiseChangeEvemts)
        {
            Sheet sheet = this.sheets[index];
            int worksheetIndex = sheet.WorksheetIndex;

            this.sheets.RemoveAt(index);

            // then let others know
            //
            if (sheet.Type == SheetType.Worksheet)
                this.workbook.Worksheets.DirtyWorksheetCache();

            // notify that we're removing it
            this.workbook.OnSheetRemoving(sheet);

            // remove the sheet
            sheet.OnRemovedFromCollection();

            // notify us that we removed it
            this.workbook.OnSheetRemoved(sheet, worksheetIndex);

			_ChangeInfos[RemoveID].OnChangeProcessed<ChangeInfoContext, Sheet>(_changeInfoContext, sheet, null);

            if (raiseChangeEvemts)
            {
                this.RaiseAddOrRemoveNotification(false, index, sheet);
                if (sheet.Type == SheetType.Worksheet)
                    this.workbook.Worksheets.RaiseAddOrRemoveNotification(false, worksheetIndex, (Worksheet)sheet);
            }
        }

        /// <summary>
        /// Each sheet adds its own violations for the tested format to the shared limitErrors.
        /// </summary>
        internal void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
        {
            foreach (Sheet sheet in this)
                sheet.VerifyFormatLimits(limitErrors, testFormat);
        }

        /// <summary>
        /// These records carry no getter or setter and are neither undoable nor transactional;
        /// permission defaults to EditObjects.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, WorksheetPermissions permissionsRequired = WorksheetPermissions.EditObjects)
        {
            return new ChangeInfo<ChangeInfoContext, TValue>(name, changeType, null, null, null, false, permissionsRequired, false);
        }

        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, AddID,
                CreateChangeInfo<Sheet>("Add", ExcelChangeAction.SheetAdd));

            ChangeInfo.PopulateArray(changeInfos, RemoveID,
                CreateChangeInfo<Sheet>("Remove", ExcelChangeAction.SheetRemove));

            return changeInfos;
        }

        /// <summary>
        /// The property changes precede the collection event, which carries the single sheet and
        /// its index in this collection.
        /// </summary>
        private void RaiseAddOrRemoveNotification(bool isAdd, int index, Sheet sheet)
        {
            this.RaisePropertyChanged("Count");
            this.RaisePropertyChanged("Item[]");
            this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(isAdd ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove, sheet, index));
        }

        /// <summary>
        /// With no subscribers nothing is raised.
        /// </summary>
        private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, args);
        }

        private void RaisePropertyChanged(string propname)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propname));
        }

        private void RaiseResetNotification()
        {
            this.RaisePropertyChanged("Count");
            this.RaisePropertyChanged("Item[]");
            this.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region ChangeInfoContext struct

        /// <summary>
        /// Context for the add and remove records: Sheet is null, and Source is the workbook.
        /// </summary>
        private struct ChangeInfoContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
        {
            private readonly Workbook _workbook;

            public ChangeInfoContext(Workbook workbook)
            {
                this._workbook = workbook;
            }

            public Workbook Workbook
            {
                get { return this._workbook; }
            }

            public Sheet Sheet
            {
                get { return null; }
            }

            public object Source
            {
                get { return this._workbook; }
            }
        }

        #endregion
    }
}
