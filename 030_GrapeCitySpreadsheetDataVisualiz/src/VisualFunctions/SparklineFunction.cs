/*
 * Base for sparkline formula functions: it turns evaluated formula arguments into drawing objects,
 * numeric series, strings and axis bounds. An argument may be a scalar, an inline values array or
 * a cell range. Derived functions call these helpers during evaluation with an IEvaluationContext
 * or IArguments. Ranges are read through the argument's IReferenceSource, and arrays are indexed
 * as [row, column]. Several converters report an error argument by copying it into the context's
 * Error and returning null. ComputeMinMaxRange writes its bounds into value slots of the context
 * instead of returning them. The class also supplies default IntelliSense answers and a nested
 * exporter that renders a cell as an image.
 */
using FarPoint.Win.Spread.Visualization;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using static GrapeCity.Spreadsheet.Data.BuiltInConverters;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Color = GrapeCity.Spreadsheet.Color;
using Math = System.Math;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SparklineFunction : VisualFunction, IIntelliSenseFunction
    {
        /// <inheritdoc/>
        public virtual int Overloads => 1;

        /// <inheritdoc/>
        protected SparklineFunction(string visualizerName, int minArgs, int maxArgs, FunctionAttributes attributes, IFunctionVisualizer visualizer, bool appendPrefix = true) : base(visualizerName, minArgs, maxArgs, attributes, visualizer, appendPrefix)
        {
        }

        /// <summary>
        /// Returns the row-major position of the cell being evaluated inside an array formula. The
        /// position is the context's ArrayRowOffset times the width of the argument, plus
        /// ArrayColumnOffset. For example, with a width of 3, a row offset of 1 and a column offset
        /// of 2, the result is 5. Scalars and any other value types give 0.
        /// </summary>
        private protected int GetArrayOffset(IEvaluationContext a, IValue b)
        {
            switch (b.ValueType)
            {
                case ValueType.ValuesArray:
                    IValuesArray c = b.GetValuesArray();
                    // Width here is the array's ColumnCount.
                    return a.ArrayRowOffset * c.ColumnCount + a.ArrayColumnOffset;
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    RangeReference d = b.GetAccessibleReference(a, 0);
                    // For a reference, the width is Column2 - Column + 1 of the first accessible
                    // area.
                    return a.ArrayRowOffset * (d.Column2 - d.Column + 1) + a.ArrayColumnOffset;

            }
            return 0;
        }

        /// <summary>
        /// Reads the element at index c of argument b into d, so a series can be walked one element
        /// at a time. With e true (vector mode), a single-row or single-column input is indexed
        /// along its length. A 1x1 input returns the same value for every index. With e false, the
        /// input is flattened row by row. An index past the end stores CalcError.ValueNotAvailable
        /// in d. An index of -1 leaves d untouched.
        /// </summary>
        private protected void FetchElementValue(IEvaluationContext a, IValue b, int c, ref CellValue d, bool e = true)
        {
            // Index -1 means there is no element, so d keeps whatever it already holds.
            if (c != -1)
            {
                switch (b.ValueType)
                {
                    case ValueType.Empty:
                        // An empty argument yields an empty value at every index.
                        d.Reset();
                        break;
                    case ValueType.ValuesArray:
                        IValuesArray k = b.GetValuesArray();
                        int l = k.RowCount;
                        int m = k.ColumnCount;
                        IPrimitiveValue f;
                        if (e)
                        {
                            // In vector mode, a single column is walked down its rows. Any wider
                            // array is walked along row 0, so rows after the first are ignored.
                            if (m == 1)
                            {
                                // A 1x1 array broadcasts its one value to every index.
                                if (l == 1)
                                    f = k[0, 0];
                                else if (c < l)
                                    f = k[c, 0];
                                else
                                {
                                    d.Error = CalcError.ValueNotAvailable;
                                    break;
                                }
                            }
                            else if (c < m)
                                f = k[0, c];
                            else
                            {
                                d.Error = CalcError.ValueNotAvailable;
                                break;
                            }
                        }
                        else if (c < l * m)
                            f = k[c / m, c % m];
                        else
                        {
                            d.Error = CalcError.ValueNotAvailable;
                            break;
                        }
                        // All array branches that find an element end here. The out-of-range
                        // branches break out before this line, leaving only the error in d.
                        f.GetValue(a, ref d, true);
                        break;
                    case ValueType.RangeReference:
                    case ValueType.AreaReference:
                        RangeReference j = b.GetAccessibleReference(a, 0);
                        IReferenceSource g = b.GetReferenceSource(a);
                        if (e)
                        {
                            // Same rules as the array case, but in sheet coordinates: a single
                            // column steps down from j.Row, and a wider range steps right from
                            // j.Column along its first row.
                            if (j.Column == j.Column2)
                            {
                                if (j.Row == j.Row2)
                                    g.GetValue(a, j.Row, j.Column, ref d);
                                else
                                {
                                    int h = j.Row + c;
                                    if (h > j.Row2)
                                        d.Error = CalcError.ValueNotAvailable;
                                    else
                                        g.GetValue(a, h, j.Column, ref d);
                                }
                            }
                            else
                            {
                                int i = j.Column + c;
                                if (i > j.Column2)
                                    d.Error = CalcError.ValueNotAvailable;
                                else
                                    g.GetValue(a, j.Row, i, ref d);
                            }
                        }
                        else
                        {
                            // Row-major flattening over the reference's own height and width,
                            // offset from its top-left cell.
                            m = j.Column2 - j.Column + 1;
                            l = j.Row2 - j.Row + 1;
                            if (c < l * m)
                                g.GetValue(a, j.Row + c / m, j.Column + c % m, ref d);
                            else
                                d.Error = CalcError.ValueNotAvailable;
                        }
                        break;
                    default:
                        // A scalar has no elements, so it gives the same value for every index.
                        b.GetValue(a, ref d, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Converts an argument to a Pen. Empty returns null, and any other value goes through
        /// ConvertPrimitiveToPen.
        /// </summary>
        private protected Pen ToPen(IEvaluationContext a, IValue b)
        {
            if (b.ValueType != ValueType.Empty)
            {
                IPrimitiveValue f = b.GetPrimitiveValue(a);
                return ConvertPrimitiveToPen(a, f);
            }
            return null;
        }

        /// <summary>
        /// Builds a Pen from a number, a Pen object or text. A number must lie in 0..4294967295
        /// (the uint range) and is truncated to an integer color. Values of 0xFF000000 (4278190080)
        /// or more are read as ARGB, and smaller values as RGB. For example, 16711680 gives an RGB
        /// color and a 1.0-wide pen. Text is parsed by PenConverter against the workbook. An error
        /// value is copied into the context and null is returned. Out-of-range numbers and other
        /// types also return null.
        /// </summary>
        private protected Pen ConvertPrimitiveToPen(IEvaluationContext a, IPrimitiveValue b)
        {
            switch (b.ValueType)
            {
                case PrimitiveValueType.Number:
                    {
                        double c = b.GetNumber(a, true);
                        if (c >= 0.0 && c <= 4294967295)
                        {
                            uint d = (uint)c;
                            // The uint to int cast keeps the bit pattern, so ARGB values above
                            // int.MaxValue become negative ints carrying the same 32 bits.
                            var e = d >= 4278190080 ? SchemeColor.CreateArgbColor((int)d) : SchemeColor.CreateRgbColor((int)d);
                            return new Pen(e, 1.0);
                        }
                    }
                    break;
                case PrimitiveValueType.ObjectData:
                    if (b.GetObject(a, true) is Pen h)
                        return h;
                    break;
                case PrimitiveValueType.Text:
                    string i = b.GetText(a, true);
                    var j = PenConverter.Convert(i, GetWorkbook(a)) as Pen;
                    // A parsed pen of width 0 is widened to 1.0, matching the width given to
                    // numeric colors.
                    if (j.Width == 0.0)
                        j.Width = 1.0;
                    return j;
                case PrimitiveValueType.Err:
                    a.Error = b.GetError(null);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Converts an argument to a TextFormat. Empty returns null. Used both directly and by the
        /// font helpers below.
        /// </summary>
        internal static TextFormat ToTextFormat(IEvaluationContext a, IValue b)
        {
            if (b.ValueType != ValueType.Empty)
            {
                IPrimitiveValue f = b.GetPrimitiveValue(a);
                return ConvertPrimitiveToTextFormat(a, f);
            }
            return null;
        }

        /// <summary>
        /// A number becomes a TextFormat whose only set property is FontSize; for example, 12 gives
        /// a 12-point format. Text is parsed by TextFormatConverter with no workbook context. A
        /// TextFormat object is returned as is. An error value is copied into the context. Every
        /// other case returns null.
        /// </summary>
        private protected static TextFormat ConvertPrimitiveToTextFormat(IEvaluationContext a, IPrimitiveValue b)
        {
            switch (b.ValueType)
            {
                case PrimitiveValueType.Number:
                    return new TextFormat() { FontSize = b.GetNumber(a, true) };
                case PrimitiveValueType.Text:
                    string c = b.GetText(a, true);
                    return TextFormatConverter.Convert(c, null) as TextFormat;
                case PrimitiveValueType.ObjectData:
                    if (b.GetObject(a, true) is TextFormat d)
                        return d;
                    break;
                case PrimitiveValueType.Err:
                    a.Error = b.GetError(null);
                    break;
            }
            return null;
        }

        /// <summary>
        /// Returns one Font per element, in row-major order, or null when the argument is neither a
        /// reference nor an array. For example, a 2x2 range gives a 4-element array ordered
        /// top-left, top-right, bottom-left, bottom-right.
        /// </summary>
        internal static GrapeCity.Spreadsheet.Font[] ToFontArray(IEvaluationContext a, IValue b)
        {
            switch (b.ValueType)
            {
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    RangeReference c = b.GetAccessibleReference(a, 0);
                    IReferenceSource d = b.GetReferenceSource(a);
                    int e = c.Row, f = c.Row2, g = c.Column, h = c.Column2;
                    GrapeCity.Spreadsheet.Font[] i = new GrapeCity.Spreadsheet.Font[(f - e + 1) * (h - g + 1)];
                    int j = 0;
                    // One scratch value is taken from the context for the whole loop and released
                    // once afterwards. The AllocValue and DeallocValue calls must stay paired.
                    IValue k = a.AllocValue();
                    for (; e <= f; e++)
                    {
                        // The column has to be reset at the start of each row, because the inner
                        // loop leaves g one past Column2.
                        g = c.Column;
                        for (; g <= h; g++)
                        {
                            // Each cell is read into the scratch value, so an empty cell becomes
                            // Font.Empty through ToFont.
                            d.GetValue(a, e, g, k as IPrimitiveValue);
                            i[j++] = ToFont(a, k);
                        }
                    }
                    a.DeallocValue();
                    return i;
                case ValueType.ValuesArray:
                    IValuesArray l = b.GetValuesArray();
                    // The variables are reused for the array's own size, with rows and columns
                    // counted from 0.
                    f = l.RowCount;
                    h = l.ColumnCount;
                    i = new GrapeCity.Spreadsheet.Font[f * h];
                    j = 0;
                    e = 0;
                    for (; e < f; e++)
                    {
                        g = 0;
                        for (; g < h; g++)
                        {
                            i[j++] = ConvertPrimitiveToFont(a, l[e, g]);
                        }
                    }
                    return i;
            }
            return null;
        }

        /// <summary>
        /// Empty values become Font.Empty rather than null, so every slot of the font array is
        /// filled.
        /// </summary>
        private static GrapeCity.Spreadsheet.Font ToFont(IEvaluationContext a, IValue b)
        {
            if (b.ValueType != ValueType.Empty)
            {
                IPrimitiveValue c = b.GetPrimitiveValue(a);
                return ConvertPrimitiveToFont(a, c);
            }
            return GrapeCity.Spreadsheet.Font.Empty;
        }

        /// <summary>
        /// A font is built from a TextFormat. Number, text and TextFormat inputs therefore all pass
        /// through ConvertPrimitiveToTextFormat first, and the workbook is supplied for the font
        /// creation.
        /// </summary>
        private static GrapeCity.Spreadsheet.Font ConvertPrimitiveToFont(IEvaluationContext a, IPrimitiveValue b)
        {
            TextFormat c = ConvertPrimitiveToTextFormat(a, b);
            return SparklineShapes.CreateSpreadsheetFont(GetWorkbook(a), c);
        }

        /// <summary>
        /// Converts an argument to a Brush. Empty returns null.
        /// </summary>
        private protected Brush ToBrush(IEvaluationContext a, IValue b)
        {
            if (b.ValueType != ValueType.Empty)
            {
                IPrimitiveValue f = b.GetPrimitiveValue(a);
                return ConvertPrimitiveToBrush(a, f);
            }
            return null;
        }

        /// <summary>
        /// Same rules as ConvertPrimitiveToPen, but the result is a brush. A number in the uint
        /// range becomes a SolidColorBrush, with ARGB used at 0xFF000000 and above and RGB below
        /// it. Text is parsed by BrushConverter against the workbook. A Brush object is passed
        /// through. An error value is copied into the context, and everything else returns null.
        /// </summary>
        private protected Brush ConvertPrimitiveToBrush(IEvaluationContext a, IPrimitiveValue b)
        {
            switch (b.ValueType)
            {
                case PrimitiveValueType.Number:
                    {
                        double c = b.GetNumber(a, true);
                        if (c >= 0.0 && c <= 4294967295)
                        {
                            var d = (uint)c;
                            var e = d >= 0xFF000000 ? SchemeColor.CreateArgbColor((int)d) : SchemeColor.CreateRgbColor((int)d);
                            return new SolidColorBrush(e);
                        }
                    }
                    break;
                case PrimitiveValueType.ObjectData:
                    if (b.GetObject(a, true) is Brush f)
                        return f;
                    break;
                case PrimitiveValueType.Text:
                    string g = b.GetText(a, true);
                    return BrushConverter.Convert(g, GetWorkbook(a)) as Brush;
                case PrimitiveValueType.Err:
                    a.Error = b.GetError(null);
                    break;
            }
            return null;
        }

        /// <summary>
        /// The same conversion as ConvertPrimitiveToBrush, applied to a CellValue already read from
        /// a cell. An error in the cell is not copied into the context; it simply gives null, as do
        /// out-of-range numbers.
        /// </summary>
        private protected Brush CellValueToBrush(IEvaluationContext a, ref CellValue b)
        {
            switch (b.Type2)
            {
                case ValueType.Number:
                    {
                        double c = b.Number;
                        if (c >= 0.0 && c <= 4294967295)
                        {
                            var d = (uint)c;
                            var e = d >= 0xFF000000 ? SchemeColor.CreateArgbColor((int)d) : SchemeColor.CreateRgbColor((int)d);
                            return new SolidColorBrush(e);
                        }
                    }
                    break;
                case ValueType.ObjectData:
                    if (b.Object is Brush f)
                        return f;
                    break;
                case ValueType.Text:
                    return BrushConverter.Convert(b.Text, GetWorkbook(a)) as Brush;
            }
            return null;
        }

        /// <summary>
        /// Converts a value to a SchemeColor and falls back to SchemeColor.Default, never null.
        /// Numbers use the same RGB/ARGB split at 4278190080. An object must itself be a
        /// SchemeColor. Text is parsed as a brush using the context's ReferenceSource, and that
        /// brush's scheme color is taken.
        /// </summary>
        internal static SchemeColor ToSchemeColor(IEvaluationContext a, IPrimitiveValue b)
        {
            switch (b.ValueType)
            {
                case PrimitiveValueType.Number:
                    {
                        double c = b.GetNumber(a, true);
                        if (c >= 0.0 && c <= 4294967295)
                        {
                            uint d = (uint)c;
                            if (d < 4278190080)
                                return SchemeColor.CreateRgbColor((int)d);
                            else
                                return SchemeColor.CreateArgbColor((int)d);
                        }
                    }
                    break;
                case PrimitiveValueType.ObjectData:
                    object e = b.GetObject(a, true);
                    if (e is SchemeColor f)
                        return f;
                    break;
                case PrimitiveValueType.Text:
                    string g = b.GetText(a, true);
                    return SparklineShapes.GetBrushSchemeColor(BrushConverter.Convert(g, a.ReferenceSource) as Brush);
            }
            return SchemeColor.Default;
        }

        /// <summary>
        /// The CellValue form of ToSchemeColor, with two differences. An object value must be a
        /// Brush, and its scheme color is extracted. Text is parsed with no workbook context.
        /// Unconvertible values give SchemeColor.Default.
        /// </summary>
        private protected static SchemeColor CellValueToSchemeColor(ref CellValue a)
        {
            switch (a.Type2)
            {
                case ValueType.Number:
                    {
                        double b = a.Number;
                        if (b >= 0.0 && b <= 4294967295)
                        {
                            uint c = (uint)b;
                            if (c < 4278190080)
                                return SchemeColor.CreateRgbColor((int)c);
                            else
                                return SchemeColor.CreateArgbColor((int)c);
                        }
                    }
                    break;
                case ValueType.ObjectData:
                    if (a.Object is Brush d)
                        return SparklineShapes.GetBrushSchemeColor(d);
                    break;
                case ValueType.Text:
                    return SparklineShapes.GetBrushSchemeColor(BrushConverter.Convert(a.Text, null) as Brush);
            }
            return SchemeColor.Default;
        }

        /// <summary>
        /// Converts a CellValue to a plain Color. A number in the uint range is passed whole to
        /// Color.FromArgb as one 32-bit int, without the RGB/ARGB threshold used by the other
        /// converters. Text goes through ColorConverter, and other cases give Color.Empty.
        /// </summary>
        private protected static Color CellValueToColor(ref CellValue a)
        {
            switch (a.Type2)
            {
                case ValueType.Number:
                    {
                        double b = a.Number;
                        if (b >= 0.0 && b <= 4294967295)
                        {
                            int c = (int)(uint)b;
                            return Color.FromArgb(c);
                        }
                    }
                    break;
                case ValueType.ObjectData:
                    object d = a.Object;
                    if (d is Color e)
                        return e;
                    break;
                case ValueType.Text:
                    return ColorConverter.Convert(a.Text, null);
            }
            return Color.Empty;
        }

        /// <summary>
        /// Finds the lower and upper bounds of the data argument at index c. The lower bound goes
        /// into context slot f+g and the upper into slot f+h. The return value is the number of
        /// data points counted. Optional explicit bounds come from arguments d and e, with i and j
        /// as defaults. When a is true, bounds are taken over the running sum instead of the raw
        /// values. When k is true, explicit bounds are widened to include the data. When l is true,
        /// the last element of a single row or column is excluded.
        /// </summary>
        private protected int ComputeMinMaxRange(bool a, IArguments b, int c, int d, int e, int f, int g, int h, double? i = null, double? j = null, bool k = true, bool l = false)
        {
            int m;
            IEvaluationContext n = b.EvaluationContext;
            // These two are slots owned by the evaluation context, not arguments. Callers read the
            // bounds back from positions f+g and f+h after this returns.
            IValue o = n.GetValue(f + g);
            IValue p = n.GetValue(f + h);
            int q = b.Count;
            double? r = null;
            double? s = null;
            double ar, bk, bl = 0.0, bm;
            IValue bn, bo; IPrimitiveValue bp, bq;
            // The max argument at e is only examined when the min argument at d exists, so e is
            // expected to follow d. An empty argument leaves that bound unset.
            if (q > d)
            {
                bo = b[d];
                if (bo.ValueType != ValueType.Empty)
                {
                    bp = bo.GetPrimitiveValue(n);
                    r = bp.GetNumber(n, true);
                }
                if (q > e)
                {
                    bo = b[e];
                    if (bo.ValueType != ValueType.Empty)
                    {
                        bq = bo.GetPrimitiveValue(n);
                        s = bq.GetNumber(n, true);
                    }
                }
            }
            // The bounds start at opposite infinities. If no numeric element is seen, they stay
            // infinite, and that is later reported as ValueOverflow.
            ar = double.PositiveInfinity;
            bk = double.NegativeInfinity;
            bn = b[c];
            switch (bn.ValueType)
            {
                case ValueType.ValuesArray:
                    IValuesArray br = bn.GetValuesArray();
                    int bs = br.RowCount, bt = br.ColumnCount;
                    // A single 1x1 value with both defaults given skips the scan. Any explicit
                    // bound wins and the defaults fill the rest, so the data value itself does not
                    // move the bounds.
                    if (bs == 1 && bt == 1 && i.HasValue && j.HasValue)
                    {
                        if (!r.HasValue)
                            r = i;
                        if (!s.HasValue)
                            s = j;
                        m = 1;
                        break;
                    }
                    // Trimming one element: a 1x5 row scans 4 columns and a 5x1 column scans 4
                    // rows. Arrays with more than one row and column are not trimmed.
                    if (l)
                    {
                        if (bs == 1)
                            bt--;
                        else if (bt == 1)
                            bs--;
                    }
                    // The count includes the non-numeric cells that the scan below skips.
                    m = bs * bt;
                    for (int cd = 0, ce = bs; cd < ce; cd++)
                    {
                        for (int cf = 0, cg = bt; cf < cg; cf++)
                        {
                            IPrimitiveValue ch = br[cd, cf];
                            switch (ch.ValueType)
                            {
                                case PrimitiveValueType.Number:
                                    bm = ch.GetNumber(n, true);
                                    break;
                                case PrimitiveValueType.DateTime:
                                    // Dates and times are turned into serial numbers using the
                                    // workbook's 1904 setting and compatibility mode, so they can
                                    // be compared with plain numbers.
                                    bm = CalcHelper.ToNumber(ch.GetDate(n, true), n.Date1904, n.ExcelDateTimeCompatible);
                                    break;
                                case PrimitiveValueType.TimeSpan:
                                    bm = CalcHelper.ToNumber(ch.GetTime(n, true));
                                    break;
                                default:
                                    // Text, booleans and errors in an array are skipped. They do
                                    // not count as zero.
                                    continue;
                            }
                            // Cumulative mode tracks the running total. For example, for 3, -5, 4
                            // the sums are 3, -2, 2, giving min -2 and max 3. Without it the
                            // bounds are -5 and 4.
                            if (a)
                            {
                                bl += bm;
                                if (ar > bl)
                                    ar = bl;
                                if (bk < bl)
                                    bk = bl;
                            }
                            else
                            {
                                if (ar > bm)
                                    ar = bm;
                                if (bk < bm)
                                    bk = bm;
                            }
                        }
                    }
                    break;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    // For a lone scalar, defaults given for both bounds take priority over the
                    // value itself, and any explicit bound still wins over its default.
                    if (i.HasValue && j.HasValue)
                    {
                        r = r.HasValue ? r.Value : i;
                        s = s.HasValue ? s.Value : j;
                        m = 1;
                        break;
                    }
                    if (bn.ValueType == ValueType.Number)
                        bm = ((IPrimitiveValue)bn).GetNumber(n, true);
                    else if (bn.ValueType == ValueType.DateTime)
                        bm = CalcHelper.ToNumber(((IPrimitiveValue)bn).GetDate(n, true), n.Date1904, n.ExcelDateTimeCompatible);
                    else
                        bm = CalcHelper.ToNumber(((IPrimitiveValue)bn).GetTime(n, true));
                    // bl starts at 0, so this stores the scalar itself as both running min and max
                    // whichever mode is chosen.
                    bl += bm;
                    if (ar > bl)
                        ar = bl;
                    if (bk < bl)
                        bk = bl;
                    m = 1;
                    break;
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    CellValue bv = new CellValue();
                    IReferenceSource bw = bn.GetReferenceSource(n);
                    Reference bx = (Reference)bn.GetAccessibleReference(n, 0);
                    // The referenced block is calculated before its cells are read, so the bounds
                    // see current values.
                    bw.EnsureCalculated(n, bx.Row, bx.Column, bx.Row2, bx.Column2);
                    if (bx.IsOneCell() && i.HasValue && j.HasValue)
                    {
                        if (!r.HasValue)
                            r = i;
                        if (!s.HasValue)
                            s = j;
                        m = 1;
                        break;
                    }
                    // by and bz are the last column and row to scan, possibly reduced by one
                    // below.
                    int by = bx.Column2;
                    int bz = bx.Row2;
                    if (l)
                    {
                        if (bx.Row == bz)
                            by--;
                        else if (bx.Column == by)
                            bz--;
                    }
                    m = (bz - bx.Row + 1) * (by - bx.Column + 1);
                    // This loop walks columns outermost, unlike the row-major order of the other
                    // helpers. That order only changes the result in cumulative mode.
                    for (int ca= bx.Column; ca<= by; ca++)
                    {
                        for (int cb= bx.Row; cb<= bz; cb++)
                        {
                            bw.GetValue(n, cb, ca, ref bv);
                            switch (bv.Type2)
                            {
                                case ValueType.Number:
                                    bm = bv.Number;
                                    break;
                                case ValueType.Empty:
                                    // Unlike the array branch, an empty cell counts as 0. This
                                    // matters for both the minimum and the running total.
                                    bm = 0.0;
                                    break;
                                case ValueType.DateTime:
                                    bm = CalcHelper.ToNumber(bv.DateTime, n.Date1904, n.ExcelDateTimeCompatible);
                                    break;
                                case ValueType.TimeSpan:
                                    bm = CalcHelper.ToNumber(bv.TimeSpan);
                                    break;
                                default:
                                    continue;
                            }
                            if (a)
                            {
                                bl += bm;
                                if (ar > bl)
                                    ar = bl;
                                if (bk < bl)
                                    bk = bl;
                            }
                            else
                            {
                                if (ar > bm)
                                    ar = bm;
                                if (bk < bm)
                                    bk = bm;
                            }
                        }
                    }
                    break;
                default:
                    // Any other argument type (text, error, empty) has no data. Each bound falls
                    // back to its explicit argument, then to its default, and otherwise becomes
                    // #VALUE!.
                    if (r.HasValue)
                        ((IPrimitiveValue)o).SetValue(r.Value, false);
                    else if (i.HasValue)
                        ((IPrimitiveValue)o).SetValue(i.Value, false);
                    else
                        ((IPrimitiveValue)o).SetValue(CalcError.Value);
                    if (s.HasValue)
                        ((IPrimitiveValue)p).SetValue(s.Value, false);
                    else if (j.HasValue)
                        ((IPrimitiveValue)p).SetValue(j.Value, false);
                    else
                        ((IPrimitiveValue)p).SetValue(CalcError.Value);
                    m = 1;
                    return m;
            }
            // With k true the explicit minimum only extends the data range; for example, data min
            // -5 with explicit 0 still gives -5. With k false the explicit value is used as is.
            // With no explicit value and no numbers found, the bound is ValueOverflow.
            if (r.HasValue)
                ((IPrimitiveValue)o).SetValue(k ? Math.Min(ar, r.Value) : r.Value, false);
            else if (double.IsInfinity(ar))
                ((IPrimitiveValue)o).SetValue(CalcError.ValueOverflow);
            else
                ((IPrimitiveValue)o).SetValue(ar, false);
            if (s.HasValue)
                ((IPrimitiveValue)p).SetValue(k ? Math.Max(bk, s.Value) : s.Value, false);
            else if (double.IsInfinity(bk))
                ((IPrimitiveValue)p).SetValue(CalcError.ValueOverflow);
            else
                ((IPrimitiveValue)p).SetValue(bk, false);
            return m;
        }

        /// <summary>
        /// Returns the numeric values of argument b as a flat array. The argument is passed to
        /// NumericDataSource.CollectValues, with c and d handed through together with the context.
        /// </summary>
        private protected double[] CollectNumbers(IArguments a, int b, double c = 0.0, bool d = false)
        {
            return NumericDataSource.CollectValues(a.EvaluationContext, a[b], c, d, false);
        }

        /// <summary>
        /// Splits argument b into x values c and y values d of equal length. A taller-than-wide
        /// input uses column 0 for x and column 1 for y. A wider input uses row 0 and row 1. A
        /// single column or row supplies only y, and x becomes 1, 2, 3 and so on. Extra columns or
        /// rows are ignored. Both outputs are null when the argument is neither an array nor a
        /// reference.
        /// </summary>
        private protected void CollectNumericPairs(IArguments a, int b, out double[] c, out double[] d)
        {
            List<double>[] e = new List<double>[] { new List<double>(), new List<double>() };
            IEvaluationContext f = a.EvaluationContext;
            IValue g = a[b];
            switch (g.ValueType)
            {
                case ValueType.ValuesArray:
                    {
                        bool h = false;
                        IValuesArray k = g.GetValuesArray();
                        // l and m are the last row and column index, so comparing them is the same
                        // as comparing height with width. A square array is treated as columns.
                        int l = k.RowCount - 1, m = k.ColumnCount - 1;
                        if (l >= m)
                        {
                            if (m == 0)
                            {
                                AddArrayNumbers(f, k, 0, 0, l, 0, e[1]);
                                h = true;
                            }
                            else
                            {
                                AddArrayNumbers(f, k, 0, 0, l, 0, e[0]);
                                AddArrayNumbers(f, k, 0, 1, l, 1, e[1]);
                            }
                        }
                        else
                        {
                            if (l == 0)
                            {
                                AddArrayNumbers(f, k, 0, 0, 0, m, e[1]);
                                h = true;
                            }
                            else
                            {
                                AddArrayNumbers(f, k, 0, 0, 0, m, e[0]);
                                AddArrayNumbers(f, k, 1, 0, 1, m, e[1]);
                            }
                        }
                        if (h)
                        {
                            // Generated x values are 1-based positions. For example, y of 10, 20,
                            // 30 gets x of 1, 2, 3.
                            List<double> n = e[0];
                            for (int o = 1, p = e[1].Count; o <= p; o++)
                            {
                                n.Add(o);
                            }
                        }
                    }
                    break;
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    {
                        bool h = false;
                        Reference j = (Reference)g.GetAccessibleReference(f, 0);
                        IReferenceSource q = g.GetReferenceSource(f);
                        // The block is calculated before reading, as in ComputeMinMaxRange.
                        q.EnsureCalculated(f, j.Row, j.Column, j.Row2, j.Column2);
                        int r, s;
                        if (j.RowCount >= j.ColumnCount)
                        {
                            r = j.Column;
                            if (j.ColumnCount == 1)
                            {
                                AddReferenceNumbers(f, q, j.Row, r, j.Row2, r, e[1]);
                                h = true;
                            }
                            else
                            {
                                AddReferenceNumbers(f, q, j.Row, r, j.Row2, r, e[0]);
                                r++;
                                AddReferenceNumbers(f, q, j.Row, r, j.Row2, r, e[1]);
                            }
                        }
                        else
                        {
                            s = j.Row;
                            if (j.RowCount == 1)
                            {
                                AddReferenceNumbers(f, q, s, j.Column, s, j.Column2, e[1]);
                                h = true;
                            }
                            else
                            {
                                AddReferenceNumbers(f, q, s, j.Column, s, j.Column2, e[0]);
                                s++;
                                AddReferenceNumbers(f, q, s, j.Column, s, j.Column2, e[1]);
                            }
                        }
                        if (h)
                        {
                            List<double> n = e[0];
                            for (int o = 1, p = e[1].Count; o <= p; o++)
                            {
                                n.Add(o);
                            }
                        }
                    }
                    break;
                default:
                    c = d = null;
                    return;
            }

            c = e[0].ToArray();
            d = e[1].ToArray();
        }

        /// <summary>
        /// Appends every element of the array rectangle from (c, d) to (e, f) inclusive to g, row
        /// by row. Dates and times become serial numbers, and anything else becomes 0, so positions
        /// stay aligned between the x and y lists.
        /// </summary>
        private void AddArrayNumbers(IEvaluationContext a, IValuesArray b, int c, int d, int e, int f, List<double> g)
        {
            for (int h = c; h <= e; h++)
            {
                for (int i = d; i <= f; i++)
                {
                    IPrimitiveValue l = b[h, i];
                    double k;
                    switch (l.ValueType)
                    {
                        case PrimitiveValueType.Number:
                            k = l.GetNumber(a, true);
                            break;
                        case PrimitiveValueType.DateTime:
                            k = CalcHelper.ToNumber(l.GetDate(a, true), a.Date1904, a.ExcelDateTimeCompatible);
                            break;
                        case PrimitiveValueType.TimeSpan:
                            k = CalcHelper.ToNumber(l.GetTime(a, true));
                            break;
                        default:
                            k = 0.0;
                            break;
                    }
                    g.Add(k);
                }
            }
        }

        /// <summary>
        /// The reference form of AddArrayNumbers. It reads sheet cells from (c, d) to (e, f)
        /// inclusive, row by row, and stores 0 for anything that is not a number, date or time.
        /// </summary>
        private void AddReferenceNumbers(IEvaluationContext a, IReferenceSource b, int c, int d, int e, int f, List<double> g)
        {
            // One CellValue is reused for every read, which GetValue overwrites each time.
            CellValue h = new CellValue();
            for (int i = c; i <= e; i++)
            {
                for (int j = d; j <= f; j++)
                {
                    b.GetValue(a, i, j, ref h);
                    double k;
                    switch (h.Type2)
                    {
                        case ValueType.Number:
                            k = h.Number;
                            break;
                        case ValueType.DateTime:
                            k = CalcHelper.ToNumber(h.DateTime, a.Date1904, a.ExcelDateTimeCompatible);
                            break;
                        case ValueType.TimeSpan:
                            k = CalcHelper.ToNumber(h.TimeSpan);
                            break;
                        default:
                            k = 0.0;
                            break;
                    }
                    g.Add(k);
                }
            }
        }

        /// <summary>
        /// Collects brushes from argument b, in row-major order. Parameter c caps the count, and
        /// zero or below means all cells. For example, a 2x3 range with c = 4 gives the 3 brushes
        /// of row 1 and then the first of row 2. Out parameter d is set to true only when the
        /// argument itself is an error; that error is then copied into the context and null is
        /// returned.
        /// </summary>
        private protected Brush[] GetBrushes(IArguments a, int b, int c, out bool d)
        {
            d = false;
            IEvaluationContext e = a.EvaluationContext;
            Brush[] f = null;
            IValue g = a[b];
            Reference h; IReferenceSource i; int j, k, l; CellValue m; IValuesArray n; Brush o;
            switch (g.ValueType)
            {
                case ValueType.Error:
                    d = true;
                    e.Error = g.GetError(e);
                    return null;
                case ValueType.Text:
                case ValueType.Number:
                case ValueType.ObjectData:
                    // A scalar that cannot be converted falls through and returns null rather than
                    // an empty array.
                    if ((o = ToBrush(e, g)) != null)
                        return new Brush[] { o };
                    break;
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    h = (Reference)g.GetAccessibleReference(e, 0);
                    i = g.GetReferenceSource(e);
                    j = h.RowCount; k = h.ColumnCount; l = j * k;
                    c = c <= 0 ? l : Math.Min(c, l);
                    f = new Brush[c];
                    m = new CellValue();
                    int q = h.Row, r = q + j; int s = 0;
                    // The outer test on s and the inner break together stop both loops as soon as
                    // c brushes are filled. Cells that cannot be converted leave null entries.
                    for (; q < r && s < c; q++)
                    {
                        int sa = h.Column;
                        for (int bk = sa + k; sa < bk; sa++)
                        {
                            i.GetValue(e, q, sa, ref m);
                            f[s++] = CellValueToBrush(e, ref m);
                            if (s >= c)
                                break;
                        }
                    }
                    break;
                case ValueType.ValuesArray:
                    n = g.GetValuesArray();
                    j = n.RowCount; k = n.ColumnCount; l = j * k;
                    c = c <= 0 ? l : Math.Min(c, l);
                    f = new Brush[c];
                    int a1 = 0, b1 = 0;
                    // The same capped, row-major walk as the reference case, applied to array
                    // elements.
                    for (; a1 < j && b1 < c; a1++)
                    {
                        for (int b2 = 0; b2 < k; b2++)
                        {
                            f[b1++] = ConvertPrimitiveToBrush(e, n[a1, b2]);
                            if (b1 >= c)
                                break;
                        }
                    }
                    break;
            }
            return f;
        }

        /// <summary>
        /// Collects texts from argument b in row-major order. Parameter c caps the count, and the
        /// default of -1 means all elements. For a scalar it returns a one-element array, or null
        /// when its text is null.
        /// </summary>
        private protected string[] GetStrings(IArguments a, int b, int c = -1)
        {
            IEvaluationContext d = a.EvaluationContext;
            string[] e = null;
            IValue f = a[b];
            Reference g; IReferenceSource h; int i, j, k; IValuesArray l; string m;
            switch (f.ValueType)
            {
                case ValueType.RangeReference:
                case ValueType.AreaReference:
                    g = (Reference)f.GetAccessibleReference(d, 0);
                    h = f.GetReferenceSource(d);
                    i = g.RowCount; j = g.ColumnCount; k = i * j;
                    c = c <= 0 ? k : Math.Min(c, k);
                    e = new string[c];
                    int n = g.Row, o = n + i; int p = 0;
                    for (; n < o && p < c; n++)
                    {
                        int q = g.Column;
                        for (int r = q + j; q < r; q++)
                        {
                            // Cell text is read straight from the reference source for each cell.
                            e[p++] = h.GetText(d, n, q);
                            if (p >= c)
                                break;
                        }
                    }
                    break;
                case ValueType.ValuesArray:
                    l = f.GetValuesArray();
                    i = l.RowCount; j = l.ColumnCount; k = i * j;
                    c = c <= 0 ? k : Math.Min(c, k);
                    e = new string[c];
                    int s = 0, t = 0;
                    for (; s < i && t < c; s++)
                    {
                        for (int u = 0; u < j; u++)
                        {
                            e[t++] = l[s, u].GetText(d, true);
                            if (t >= c)
                                break;
                        }
                    }
                    break;
                default:
                    m = f.GetText(d, true);
                    if (m != null)
                        return new string[] { m };
                    break;
            }
            return e;
        }

        /// <summary>
        /// Finds the workbook behind the evaluation. It is either the worksheet's workbook or the
        /// workbook itself, and null for any other reference source. The result is passed to the
        /// pen and brush converters and to font creation.
        /// </summary>
        private protected static IWorkbook GetWorkbook(IEvaluationContext a)
        {
            switch (a.ReferenceSource)
            {
                case IWorksheet b:
                    return b.Workbook;
                case IWorkbook c:
                    return c;
            }
            return null;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetArgumentCount"/>
        public virtual int GetArgumentCount(int argsCount, int overload, out bool limited)
        {
            // By default the argument count is fixed at MaxArgs and marked as limited, whatever
            // the overload or current count.
            limited = true;
            return MaxArgs;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetGroupedArguments"/>
        public virtual bool GetGroupedArguments(int index, out int lowerIndex, out int upperIndex)
        {
            // No arguments are grouped by default, so both bounds are 0 and the method returns
            // false.
            lowerIndex = 0;
            upperIndex = 0;
            return false;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetDescription"/>
        public virtual string GetDescription(LanguagePackage languagePackage)
        {
            return string.Empty;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetDescription2"/>
        public virtual string GetDescription2(LanguagePackage languagePackage)
        {
            // The second description repeats the first unless a derived function overrides it.
            return GetDescription(languagePackage);
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetArgumentName"/>
        public virtual string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            return string.Empty;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetArgumentType"/>
        public virtual ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            return ValueType.Empty;
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetArgumentOptions"/>
        public virtual object[] GetArgumentOptions(LanguagePackage languagePackage, int index)
        {
            return new object[] { };
        }

        /// <inheritdoc cref="IIntelliSenseFunction.GetArgumentDescription"/>
        public virtual string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            return string.Empty;
        }

        /// <inheritdoc/>
        protected internal override bool IsArrayParameter(int argIndex)
        {
            // No argument is declared as an array parameter.
            return false;
        }

        /// <summary>
        /// Exporter that writes a sparkline cell out as an image.
        /// </summary>
        internal class SparklineImageExporter : FunctionVisualizer, INotSupportedParams, ICellExporter
        {
            internal const int ExportTag = -14869219;
            public virtual bool Export(ExportContext a, int b, int c, object d, Expression e, int f, IPrimitiveValue g)
            {
                // Only the export context, the two position values, the object and the primitive
                // value are passed on to ExportAsImage. The expression and parameter f are not
                // used.
                return base.ExportAsImage(a, b, c, d, g);
            }
        }
    }
}
