/*
 * Converts between a form control's stored link text and worksheet ranges, and between linked cell
 * content and control values. The link is kept as an address in the control state's Caption and
 * mirrored to the VML Format field. ResolveRangeReference turns that address back into a range.
 * The Get methods then read the range's top-left cell and convert its value to a number, an
 * integer or a tri-state bool. The class also reads and writes the control state field that
 * controls use for 3D shading.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Helper functions for linked form controls.
    /// </summary>
    internal class FormCellLinkHelper
    {
        /// <summary>
        /// Create a Range from a formula string.
        /// </summary>
        internal static IRange ResolveRangeReference(string refs, FormControlCollection fsf)
        {
            // Text of one character or less can never be resolved, so it gives no range.
            if (refs == null || refs.Length < 2)
            {
                return null;
            }
            IWorksheet destinationWorksheet;
            // Without '!', the text is taken as an address on the control's own worksheet and
            // passed unchanged to CellRange, for example "B3".
            if (refs.IndexOf('!') == -1)
            {
                destinationWorksheet = fsf.Worksheet;
            }
            else if (refs.Length >= 5)
            {
                // A sheet-qualified reference such as "Sheet2!A1" is parsed as a formula in the
                // workbook's culture, and the first cell range token found is used.
                FormulaParser parser = new FormulaParser();
                IWorkbook workbook = fsf.Worksheet.Workbook;
                WorkbookDocument wb = (WorkbookDocument)((Workbook)workbook).WorkbookModel;
                ArrayFormulaAnalyzer result = parser.Parse(refs, new FormulaOptions2((IWorkbookModel)wb.SheetModel, 0, 0, FormulaContext3.General, false, false, false, false, wb.Culture));
                if (result == null)
                {
                    return null;
                }
                CellRangeToken fr = result.GetNodes<CellRangeToken>().FirstOrDefault();
                if (fr == null)
                {
                    return null;
                }
                CellReference cellAddress = fr.Reference;
                string saved = cellAddress.SheetName;
                // The sheet name is cleared before the address is rebuilt, so refs becomes an
                // absolute address without a sheet prefix, which CellRange applies on the chosen
                // worksheet.
                cellAddress.SheetName = null;
                refs = cellAddress.ToAbsoluteAddress(0, 0, null);
                if (string.IsNullOrEmpty(saved))
                {
                    return null;
                }
                int book = cellAddress.SheetIndex;
                // A sheet index of 0 or below means this workbook, and the sheet is looked up by
                // name. A positive index refers to an external workbook, which is handed to
                // ResolveExternalWorkbook but never returned as a range.
                if (book <= 0)
                {
                    destinationWorksheet = workbook.Worksheets[saved];
                    if (destinationWorksheet == null)
                    {
                        return null;
                    }
                }
                else
                {
                    wb.ResolveExternalWorkbook(book, false, saved);
                    return null;
                }
            }
            else
            {
                // Text that contains '!' but has fewer than five characters gives no range.
                return null;
            }
            return new CellRange((Worksheet2)destinationWorksheet, refs);
        }

        internal static IRange GetLinkedRange(ShapeBinding fg, FormControlCollection fsf)
        {
            return ResolveRangeReference(fg.ControlState.Caption, fsf);
        }

        /// <summary>
        /// A multi-cell link yields its top-left cell, so every single-cell read goes through one
        /// cell.
        /// </summary>
        internal static IRange GetLinkedSingleCell(ShapeBinding fg, FormControlCollection fsf)
        {
            IRange r = GetLinkedRange(fg, fsf);
            if (r == null)
            {
                return null;
            }
            if (r.RowCount == 1 && r.ColumnCount == 1)
            {
                return r;
            }
            return r[0, 0];
        }

        internal static void SetCellValue(IRange range, object obj)
        {
            if (range == null)
            {
                return;
            }
            if (range.RowCount == 1 && range.ColumnCount == 1)
            {
                range.Value = obj;
                return;
            }
            range[0, 0].Value = obj;
        }

        internal static int? GetLinkedInteger(ShapeBinding fg, FormControlCollection fsf)
        {
            double value = GetLinkedNumber(fg, fsf);
            // NaN, which covers no link and unreadable values, gives null, and so does any value
            // outside the Int32 range. Other values are truncated toward zero: 3.9 gives 3 and
            // -3.9 gives -3.
            if (double.IsNaN(value) || value > int.MaxValue || value < int.MinValue)
            {
                return null;
            }
            return (int)Math.Truncate(value);
        }

        /// <summary>
        /// A number is used as it is. For a string, the NumberParser call with the workbook culture
        /// decides, and a false result gives NaN. A date becomes its serial number. #N/A, an empty
        /// cell and false give 0, and true gives 1. Other errors, other types and no link give NaN.
        /// </summary>
        internal static double GetLinkedNumber(ShapeBinding fg, FormControlCollection fsf)
        {
            IRange range = GetLinkedSingleCell(fg, fsf);
            double value = double.NaN;
            if (range != null)
            {
                if (range.Value is double d)
                {
                    value = d;
                }
                else if (range.Value is string text)
                {
                    if (!new NumberParser().c(text, out value, out string unused, ((Workbook)fsf.Worksheet.Workbook).WorkbookModel.Culture))
                    {
                        value = double.NaN;
                    }
                }
                else if (range.Value is DateTime dateTime)
                {
                    value = DateSerial.DateTimeToSerialRounded(dateTime);
                }
                else if (range.Value is CalcError error)
                {
                    if (error == CalcError.NA)
                    {
                        value = 0;
                    }
                }
                else if (range.Value is bool b)
                {
                    value = b ? 1 : 0;
                }
                else if (range.Value == null)
                {
                    value = 0;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns true when the cell gives a definite result: a bool as it is, #N/A as null
        /// (mixed), an empty cell as false, and a number, date or string as decided by the
        /// threshold below. No link, other errors, and strings for which the NumberParser call
        /// returns false all give false with null.
        /// </summary>
        internal static bool TryGetLinkedBool(ShapeBinding fg, FormControlCollection fsf, out bool? sel)
        {
            IRange range = GetLinkedSingleCell(fg, fsf);
            double value = double.NaN;
            bool have = false;
            if (range == null)
            {
                sel = null;
                return false;
            }
            if (range.Value is double d)
            {
                value = d;
                have = true;
            }
            else if (range.Value is string text)
            {
                have = new NumberParser().c(text, out value, out string unused, ((Workbook)fsf.Worksheet.Workbook).WorkbookModel.Culture);
            }
            else if (range.Value is DateTime dateTime)
            {
                value = DateSerial.DateTimeToSerialRounded(dateTime);
                have = true;
            }
            else if (range.Value is bool b)
            {
                sel = b;
                return true;
            }
            else if (range.Value is CalcError error)
            {
                if (error == CalcError.NA)
                {
                    sel = null;
                    return true;
                }
            }
            else if (range.Value == null)
            {
                sel = false;
                return true;
            }
            if (!have)
            {
                sel = null;
                return false;
            }
            // Example: 1 and -1 give true, while 0 and 0.5 give false.
            sel = value >= 0.999999761465 || value < -1.192675e-07;
            return true;
        }

        /// <summary>
        /// Stores the same address, built with the worksheet, in both the control state's Caption
        /// (which GetLinkedRange reads) and the VML client info Format; a null range clears both.
        /// </summary>
        internal static void SetLinkedRange(ShapeBinding fg, IRange r, IWorksheet wb)
        {
            if (r == null)
            {
                fg.ControlState.Caption = null;
                fg.VmlShape.ClientInfo.Format = null;
            }
            else
            {
                string fi = ((CellRange)r).GetAddressWithSheet(true, true, ReferenceStyle.A1, null, wb);
                fg.ControlState.Caption = fi;
                fg.VmlShape.ClientInfo.Format = fi;
            }
        }

        /// <summary>
        /// Returns false only when Column is 1; null or any other value gives true.
        /// SetSelectionState stores 1 for false and null for true, so a value set through it reads
        /// back unchanged.
        /// </summary>
        internal static bool IsShadingDisabled(ShapeBinding fg)
        {
            return !(fg.ControlState.Column.GetValueOrDefault() == 1);
        }

        /// <summary>
        /// isButton picks which VML flag takes the inverted value: ShowBorder for buttons, Wrap
        /// otherwise.
        /// </summary>
        internal static void SetSelectionState(ShapeBinding fg, bool value, bool isButton)
        {
            fg.ControlState.Column = !value ? 1 : (int?)null;

            NoteFormat fp = fg.VmlShape.ClientInfo;
            if (isButton)
            {
                fp.ShowBorder = !value;
            }
            else
            {
                fp.Wrap = !value;
            }
        }
    }
}
