/*
 * Contract through which drawing code reads a worksheet: cell formats, values, formulas and
 * display text by index, reference parsing and evaluation, sizes and distances, unit conversion,
 * and JSON for shapes. It also gives access to the sheet's drawing session, workbook and
 * collections. GetSheet returns another IExcelSheet, so callers move between sheets through the
 * same contract.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IExcelSheet
    {
        IShapes Shapes { get; }
        IExcelSheet GetSheet(string a);
        /// <summary>
        /// Rectangular reads take four ints and return two-dimensional arrays; GetRangeValues has
        /// the same signature and return type as GetRange.
        /// </summary>
        CellFormat3[,] GetRange(int a, int b, int c, int d);
        CellFormat3[,] GetRangeValues(int a, int b, int c, int d);
        CellFormat3 GetCell(int a, int b);
        CellFormat3 GetCellsFromAddresses(IEnumerable<CellRange4> a);
        /// <summary>
        /// The optional trailing flags on GetValues and GetFormulas default to false, and the one
        /// on GetValue defaults to true.
        /// </summary>
        object[,] GetValues(int a, int b, int c, int d, bool e = false);
        object[,] GetFormulas(int a, int b, int c, int d, bool e = false);
        object GetValue(int a, int b, bool c = true);
        string GetDisplayText(int a, int b);
        ITableBinding ResolveRange(string a, int b, int c, bool d, bool e = false);
        void SetRange(ITableBinding a);
        /// <summary>
        /// The bool? parameter here and in FormatValue defaults to null, which gives callers a
        /// third state besides true and false.
        /// </summary>
        object GetFormulaValue(string a, int b, int c, bool? d = null, bool e = false);
        string FormatValue(object a, int b, int c, bool? d = null);
        object Evaluate(string a, bool b = true);
        /// <summary>
        /// Returns a CellReference and also reports two ints through out parameters.
        /// </summary>
        CellReference TryParseReference(string a, TableRegion2 b, string c, string d, out int e, out int f);
        /// <summary>
        /// Overloaded by arity, taking either one int or two ints.
        /// </summary>
        double GetSize(int a);
        double GetSize(int a, int b);
        double GetColumnWidth(int a);
        double GetDistance(int a, int b);
        IDrawingSession Drawing { get; }
        /// <summary>
        /// Objects is typed ICommentCollection, Names2 INoteCollection and Charts
        /// IHyperlinkCollection; go by these declared types, not the property names.
        /// </summary>
        ICommentCollection Objects { get; }
        INoteCollection Names2 { get; }
        IRange UsedRange { get; }
        IHyperlinkCollection Charts { get; }
        IRangeProvider Range { get; }
        IList<CellRange4> GetCellAddresses(IRange a);
        /// <summary>
        /// Overloaded for one CellRange4 or a sequence of them; GetCellAddresses goes the other
        /// way, from an IRange to a list.
        /// </summary>
        IRange GetRangeOf(IEnumerable<CellRange4> a);
        IRange GetRangeOf(CellRange4 a);
        IWorkbook Workbook { get; }
        IComments Comments { get; }
        IRange Cells { get; }
        string Name { get; }
        RangeSet GetSelection(bool a);
        /// <summary>
        /// Both conversions take an ExportFormat, return an int and pass a double out.
        /// </summary>
        int ConvertToUnit(double a, ExportFormat b, out double c);
        int ConvertFromUnit(double a, ExportFormat b, out double c);
        /// <summary>
        /// FromJson and ToJson form a pair over ShapeBase and string.
        /// </summary>
        void FromJson(ShapeBase a, string b);
        string ToJson(ShapeBase a);
    }
}
