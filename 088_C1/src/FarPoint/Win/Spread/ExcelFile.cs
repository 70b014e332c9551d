using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ExcelCellType = NPOI.SS.UserModel.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>Excel workbooks in and out of the grid, through NPOI (.xls and .xlsx).</summary>
    internal static class ExcelFile
    {
        /// <summary>One worksheet a sheet, cell for cell: the values, dates as dates, and the formulas with their values.</summary>
        public static bool Save(RalraNo spread, string fileName, bool openXml)
        {
            IWorkbook book = openXml ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ICellStyle dateStyle = book.CreateCellStyle();
            dateStyle.DataFormat = book.CreateDataFormat().GetFormat("yyyy/mm/dd hh:mm:ss");
            foreach (SheetView sheet in spread.Sheets)
            {
                ISheet target = book.CreateSheet(sheet.SheetName);
                for (int r = 0; r < sheet.RowCount; r++)
                {
                    IRow row = target.CreateRow(r);
                    for (int c = 0; c < sheet.ColumnCount; c++)
                    {
                        object value = sheet.GetValue(r, c);
                        ICell cell = row.CreateCell(c);
                        string formula = sheet.GetFormula(r, c);
                        if (formula.Length > 0)
                            cell.SetCellFormula(formula);
                        if (value is bool b) cell.SetCellValue(b);
                        else if (value is DateTime d) { cell.SetCellValue(d); cell.CellStyle = dateStyle; }
                        else if (value != null && value != DBNull.Value && IsNumber(value)) cell.SetCellValue(Convert.ToDouble(value));
                        else if (value != null && value != DBNull.Value) cell.SetCellValue(sheet.GetText(r, c));
                    }
                }
            }
            try
            {
                using (var file = File.Create(fileName))
                    book.Write(file, false);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Reads one worksheet of a workbook into the sheet, which takes its size.</summary>
        public static bool Open(SheetView sheet, string fileName, int sheetIndex)
        {
            IWorkbook book;
            try
            {
                using (var file = File.OpenRead(fileName))
                    book = WorkbookFactory.Create(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || Unreadable(e))
            {
                return false;
            }
            if (sheetIndex < 0 || sheetIndex >= book.NumberOfSheets)
                return false;
            Fill(sheet, book.GetSheetAt(sheetIndex));
            return true;
        }

        /// <summary>Reads every worksheet of a workbook into new sheets that replace the grid's, the workbook's active one active.</summary>
        public static bool OpenAll(RalraNo spread, Stream stream)
        {
            IWorkbook book;
            try
            {
                book = WorkbookFactory.Create(stream);
            }
            catch (Exception e) when (e is IOException || Unreadable(e))
            {
                return false;
            }
            if (book.NumberOfSheets == 0)
                return false;
            var sheets = new SheetView[book.NumberOfSheets];
            for (int i = 0; i < sheets.Length; i++)
            {
                sheets[i] = new SheetView(book.GetSheetName(i));
                Fill(sheets[i], book.GetSheetAt(i));
            }
            spread.StopCellEditing();
            spread.Sheets.Clear();
            spread.Sheets.AddRange(sheets);
            spread.ActiveSheetIndex = Math.Max(0, Math.Min(book.ActiveSheetIndex, sheets.Length - 1));
            return true;
        }

        /// <summary>The names of a workbook's worksheets, in order; none when it can't be read.</summary>
        public static string[] SheetNames(string fileName)
        {
            IWorkbook book;
            try
            {
                using (var file = File.OpenRead(fileName))
                    book = WorkbookFactory.Create(file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || Unreadable(e))
            {
                return new string[0];
            }
            var names = new string[book.NumberOfSheets];
            for (int i = 0; i < names.Length; i++)
                names[i] = book.GetSheetName(i);
            return names;
        }

        /// <summary>Whether the file is a workbook NPOI reads (.xls or .xlsx).</summary>
        public static bool IsWorkbook(string fileName)
        {
            try
            {
                using (var file = File.OpenRead(fileName))
                    WorkbookFactory.Create(file);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || Unreadable(e))
            {
                return false;
            }
        }

        /// <summary>The worksheet's values and formulas into the sheet, which takes its size.</summary>
        private static void Fill(SheetView sheet, ISheet source)
        {
            int columns = 0;
            for (int r = 0; r <= source.LastRowNum; r++)
                columns = Math.Max(columns, source.GetRow(r)?.LastCellNum ?? 0);
            sheet.RowCount = 0;
            sheet.RowCount = source.LastRowNum + 1;
            sheet.ColumnCount = columns;
            for (int r = 0; r <= source.LastRowNum; r++)
            {
                IRow row = source.GetRow(r);
                for (int c = 0; row != null && c < row.LastCellNum; c++)
                {
                    ICell cell = row.GetCell(c);
                    if (cell == null)
                        continue;
                    ExcelCellType type = cell.CellType == ExcelCellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
                    object value = type == ExcelCellType.Numeric ? (DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue)
                        : type == ExcelCellType.Boolean ? cell.BooleanCellValue
                        : type == ExcelCellType.String ? cell.StringCellValue : null;
                    sheet.SetValue(r, c, value);
                    // a formula the grid can't read keeps its last value
                    if (cell.CellType == ExcelCellType.Formula)
                        try { sheet.SetFormula(r, c, cell.CellFormula); }
                        catch (FormatException) { }
                }
            }
        }

        /// <summary>What NPOI throws for data that is no workbook (neither OLE2 nor OOXML, or damaged).</summary>
        private static bool Unreadable(Exception e)
        {
            return e is NPOI.POIFS.FileSystem.NotOLE2FileException || e is InvalidDataException || e is NPOI.OpenXml4Net.Exceptions.InvalidFormatException;
        }

        private static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;
        }
    }

    public partial class RalraNo
    {
        /// <summary>Reads all worksheets of an .xls or .xlsx file into the grid (its sheets are replaced); false when it can't be read.</summary>
        public bool OpenExcel(string fileName, FarPoint.Excel.ExcelOpenFlags flags)
        {
            try
            {
                using (var file = File.OpenRead(fileName))
                    return ExcelFile.OpenAll(this, file);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>Reads all worksheets of a workbook stream into the grid (its sheets are replaced); false when it can't be read.</summary>
        public bool OpenExcel(Stream stream, FarPoint.Excel.ExcelOpenFlags flags)
        {
            return ExcelFile.OpenAll(this, stream);
        }

        /// <summary>Whether the file is an Excel workbook the grid can open.</summary>
        public bool IsExcelFile(string fileName)
        {
            return ExcelFile.IsWorkbook(fileName);
        }
    }

    public partial class SheetView
    {
        /// <summary>Reads a worksheet (by position) of an .xls or .xlsx file into this sheet; false when it can't be read.</summary>
        public bool OpenExcel(string fileName, int sheetIndex)
        {
            return ExcelFile.Open(this, fileName, sheetIndex);
        }

        /// <summary>The names of the worksheets of an .xls or .xlsx file, in order (for picking one to open); none when it can't be read.</summary>
        public string[] GetExcelSheetNames(string fileName)
        {
            return ExcelFile.SheetNames(fileName);
        }
    }
}
