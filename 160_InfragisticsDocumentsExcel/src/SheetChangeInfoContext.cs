/*
 * Wraps one sheet as the context object that change records read from and write to, also exposing
 * that sheet's workbook and its Worksheet form. Create adapts typed sheet getters and setters into
 * delegates over this context, so each call casts the context's Sheet to the requested sheet type.
 */
using System;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
    internal struct SheetChangeInfoContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider, IRaisePropChangeEvent
    {
        private readonly Sheet _sheet;

        public SheetChangeInfoContext(Sheet sheet)
        {
            this._sheet = sheet;
        }

        public Sheet Sheet
        {
            get { return this._sheet; }
        }

        public Workbook Workbook
        {
            get { return this._sheet.Workbook; }
        }

        public Worksheet Worksheet
        {
            // The 'as' cast yields null when the wrapped sheet is not a Worksheet, for example a
            // Chartsheet.
            get { return this._sheet as Worksheet; }
        }

        public object Source
        {
            get { return this._sheet; }
        }

        #region IRaisePropChangeEvent Members

        void IRaisePropChangeEvent.RaisePropertyChanged(string property)
        {
            this._sheet.RaisePropertyChanged(property);
        }

        #endregion

        /// <summary>
        /// The cast to TSheet inside each lambda happens when the delegate runs, not here, so a
        /// context holding another sheet type fails only at that call. Note that ChangeInfo
        /// receives isUndoable, permissionsRequired and isTransactional in a different order from
        /// this method's parameters.
        /// </summary>
        internal static ChangeInfo Create<TSheet, TValue>(
            string name, ExcelChangeAction action, Func<TSheet, TValue> getter, Action<TSheet, TValue> setter,
            Action<TSheet, TValue> setterCore = null, bool isUndoable = true, bool isTransactional = true,
            WorksheetPermissions permissionsRequired = WorksheetPermissions.None)
            where TSheet : Sheet
        {
            Action<SheetChangeInfoContext, TValue> coreChanger = null;
            // The core setter is optional; when none is given, a null core changer is passed on.
            if (setterCore != null)
            {
                coreChanger = (c, v) => setterCore((TSheet)c.Sheet, v);
            }

            return new ChangeInfo<SheetChangeInfoContext, TValue>(
                name, action,
                c => getter((TSheet)c.Sheet),
                (c, v) => setter((TSheet)c.Sheet, v), coreChanger,
                isUndoable, permissionsRequired, isTransactional);
        }
    }
}
