/*
 * Presents worksheets and sheet collections with one-based positions by wrapping zero-based
 * ISheets and ISheet objects. SheetsBase1 lowers integer indexes by one before the lookup. Its
 * indexers wrap a found sheet in a new SheetBase1 and a found collection in a new SheetsBase1, so
 * callers stay in the one-based view while navigating. SheetBase1 raises Index by one, lowers Copy
 * and Move positions by one, and forwards the rest. Worksheet-only data such as tab color, view
 * and drawing is read through its Worksheet reference.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// One-based wrapper over a sheet collection. It holds no state except the wrapped collection.
    /// </summary>
    internal sealed class SheetsBase1 : ISheets
    {
        private ISheets _sheets;
        public SheetsBase1(ISheets sheets)
        {
            _sheets = sheets;
        }
        public bool Delete()
        {
            return _sheets.Delete();
        }

        /// <summary>
        /// A one-based target position, as in SheetBase1.Copy: 1 becomes the wrapped 0.
        /// </summary>
        public void Copy(int position)
        {
            _sheets.Copy(position - 1);
        }

        public ISheet this[int index]
        {
            get
            {
                // One-based to zero-based: index 1 looks up the wrapped collection's item 0. A
                // null result is returned as null and never wrapped.
                var sheet = _sheets[index - 1];
                // The explicit cast to Worksheet throws InvalidCastException if the found sheet is
                // some other ISheet.
                return sheet == null ? null : new SheetBase1((Worksheet)sheet);
            }
        }

        public ISheet this[string name]
        {
            get
            {
                var sheet = _sheets[name];
                return sheet == null ? null : new SheetBase1((Worksheet)sheet);
            }
        }

        public ISheets this[params int[] indexes]
        {
            get
            {
                // The decrements below act on the array returned by ArrayHelper.Clone, not on the
                // array the caller passed.
                indexes = ArrayHelper.Clone(indexes);
                // Each index is lowered by one, so { 1, 3 } becomes { 0, 2 }. An empty array skips
                // the loop and is forwarded empty.
                for (var i = 0; i < indexes.Length; i++)
                {
                    indexes[i]--;
                }
                var sheets = _sheets[indexes];
                return sheets == null ? null : new SheetsBase1(sheets);
            }
        }

        public ISheets this[params string[] names]
        {

            get
            {
                var sheets = _sheets[names];
                return sheets == null ? null : new SheetsBase1(sheets);
            }
        }

        public int Count
        {
            get
            {
                return _sheets.Count;
            }
        }

        public IWorkbookSet WorkbookSet
        {
            get
            {
                return new WorkbookSetBase1(_sheets.WorkbookSet);
            }
        }

        /// <summary>
        /// Enumeration yields the wrapped collection's sheets as it returns them, with no
        /// SheetBase1 around each one.
        /// </summary>
        IEnumerator<ISheet> IEnumerable<ISheet>.GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }

        void ISheets.Select(bool replace)
        {
            _sheets.Select(replace);
        }
    }
    /// <summary>
    /// One-based wrapper over a single worksheet. Its members are virtual so a derived wrapper can
    /// replace them.
    /// </summary>
    internal class SheetBase1 : ISheet
    {
        /// <summary>
        /// _sheet and _worksheet hold the same object. _sheet serves the ISheet members, and
        /// _worksheet serves the members that need Worksheet-only data such as TabColor, View and
        /// Drawing.
        /// </summary>
        private ISheet _sheet;
        internal Worksheet _worksheet;
        public SheetBase1(Worksheet worksheet)
        {
            _sheet = worksheet;
            _worksheet = worksheet;
        }

        public virtual IWorkbook Workbook
        {
            get
            {
                return new WorkbookBase1(_sheet.Workbook);
            }
        }

        public virtual int Index
        {
            get
            {
                // Zero-based position plus one, so the first sheet reports 1.
                return _sheet.Index + 1;
            }
        }

        public virtual string Name
        {
            get
            {
                return _sheet.Name;
            }
            set
            {
                _sheet.Name = value;
            }
        }

        public virtual ISheet Next
        {
            get
            {
                // The as-cast gives null when the neighbour is not a Worksheet, and this getter
                // then returns null, the same as when there is no next sheet. Previous below works
                // the same way.
                var sheet = _sheet.Next as Worksheet;
                return sheet == null ? null : new SheetBase1(sheet);
            }
        }

        public virtual WorksheetType Type
        {
            get
            {
                return _sheet.Type;
            }
        }

        public virtual ISheet Previous
        {
            get
            {
                var sheet = _sheet.Previous as Worksheet;
                return sheet == null ? null : new SheetBase1(sheet);
            }
        }

        public virtual GrapeCity.Spreadsheet.Printing.IPageSetup PageSetup
        {
            get
            {
                return _sheet.PageSetup;
            }
        }

        public virtual bool ProtectDrawingObjects
        {
            get
            {
                return _sheet.ProtectDrawingObjects;
            }
        }

        public virtual ProtectionMode ProtectionMode
        {
            get
            {
                return _sheet.ProtectionMode;
            }
        }

        public virtual SheetVisibility Visible
        {
            get
            {
                return _sheet.Visible;
            }
            set
            {
                _sheet.Visible = value;
            }
        }

        GrapeCity.Spreadsheet.Color ISheet.TabColor
        {
            get
            {
                return _worksheet.TabColor;
            }
            set
            {
                ((ISheet)_worksheet).TabColor = value;
            }
        }

        ISheetView ISheet.View
        {
            get
            {
                return _worksheet.View;
            }
        }

        public virtual void Activate()
        {
            _sheet.Activate();
        }

        /// <summary>
        /// One-based target position: 1 becomes the wrapped 0. Move below applies the same shift.
        /// </summary>
        public virtual void Copy(int position)
        {
            _sheet.Copy(position - 1);
        }

        public virtual bool Delete()
        {
            return _sheet.Delete();
        }

        public virtual void Move(int position)
        {
            _sheet.Move(position - 1);
        }

        public virtual bool Protect(string password = null)
        {
            return _sheet.Protect(password);
        }

        public virtual void Select(bool replace)
        {
            _sheet.Select(replace);
        }

        public virtual bool Unprotect(string password)
        {
            return _sheet.Unprotect(password);
        }

        public virtual bool SaveAs(Stream stream, FileFormat fileFormat, string password, GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions options = GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.None)
        {
            return _sheet.SaveAs(stream, fileFormat, password, options);
        }

        public virtual bool SaveAs(string filename, FileFormat fileFormat, string password, GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions options = GrapeCity.Spreadsheet.IO.OpenXml.ExportOptions.None)
        {
            return _sheet.SaveAs(filename, fileFormat, password, options);
        }


        GrapeCity.Spreadsheet.FormControls.IButtons ISheet.Buttons
        {
            // Every form-control property builds a new WorksheetDrawingBase1 over the same Drawing
            // on each read. The wrappers differ, but all of them see the same controls.
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.IDropDowns ISheet.DropDowns
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.ICheckBoxes ISheet.CheckBoxes
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.ISpinners ISheet.Spinners
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.IListBoxes ISheet.ListBoxes
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.IOptionButtons ISheet.OptionButtons
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.IGroupBoxes ISheet.GroupBoxes
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.ILabels ISheet.Labels
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }

        GrapeCity.Spreadsheet.FormControls.IScrollBars ISheet.ScrollBars
        {
            get { return new WorksheetDrawingBase1(_worksheet.Drawing); }
        }
    }
}
