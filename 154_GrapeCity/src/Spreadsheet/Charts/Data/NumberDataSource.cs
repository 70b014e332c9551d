/*
 * Holds chart numeric data either as a worksheet formula reference (_numRef) or as a literal list
 * of values (_numLit). It reads and writes that data as an OpenXml element whose children are
 * numRef or numLit. Most members check _numRef first and fall back to _numLit, so a reference
 * takes precedence when both are set; GetReference asserts that at most one is set. SetFormula and
 * SetSeriesValues call CleanData first, deleting any existing reference before installing new
 * data. LoadFormulaBindings, AttachToCalcEngine and DetachFormula forward to the reference and do
 * nothing when only literal data is held.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal class NumberDataSource : INumberFormats, INumberDataSource
    {
        private protected NumberData _numLit;
        private protected NumberReference _numRef;

        public NumberDataSource()
        {
        }

        public NumberDataSource(NumberReference numRef)
        {
            _numRef = numRef;
        }

        public NumberDataSource(NumberData numLit)
        {
            _numLit = numLit;
        }

        /// <summary>
        /// Returns the number format of the cell behind the value at the given position, counted
        /// from the reference's top-left cell. In a one-row range the position moves along columns;
        /// otherwise it moves down rows. For example, with range A1:A5 and index 2 the format comes
        /// from A3. Literal data or an empty reference yields the general format.
        /// </summary>
        public NumberFormat GetNumberFormat(int index)
        {
            if (_numRef != null)
            {
                WorksheetReference wsRef = _numRef.Reference;
                if (!wsRef.IsEmpty)
                {
                    // True when the range spans a single row (Row equals Row2), so the index is
                    // added to the column instead of the row.
                    bool rowBrace = wsRef.Row == wsRef.Row2;
                    return wsRef.WorksheetInternal.GetNumberFormat(
                        rowBrace ? wsRef.Row : (wsRef.Row + index),
                        rowBrace ? (wsRef.Column + index) : wsRef.Column);
                }
            }
            return NumberFormat.GeneralInternal;
        }

        /// <summary>
        /// Takes the format of the reference's top-left cell only, whatever the size of the range.
        /// </summary>
        public virtual NumberFormat GetLinkedNumberFormat()
        {
            if (_numRef != null)
            {
                WorksheetReference wsRef = _numRef.Reference;
                if (!wsRef.IsEmpty)
                {
                    return wsRef.WorksheetInternal.GetNumberFormat(wsRef.Row, wsRef.Column);
                }
            }
            return NumberFormat.GeneralInternal;
        }

        /// <summary>
        /// A reference's cached data wins over the literal list; this is null when neither is set.
        /// </summary>
        public NumberData Data => _numRef != null ? _numRef.Data : _numLit;

        /// <summary>
        /// With a reference, the blank value follows the chart's blanks setting; literal data uses
        /// NumberValue.Null.
        /// </summary>
        public NumberValue EmptyValue => _numRef != null ? _numRef.EmptyValue : NumberValue.Null;

        /// <summary>
        /// Reads the child elements of the current element. A numRef or numLit child replaces the
        /// matching field, and unknown children are skipped. The method returns at the first end
        /// tag met at this level.
        /// </summary>
        internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "numRef":
                                _numRef = new NumberReference();
                                _numRef.Import(reader);
                                break;
                            case "numLit":
                                _numLit = new NumberData(Double.NaN);
                                _numLit.Import(reader);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // end
                        return;
                }
            }
        }

        /// <summary>
        /// Writes a wrapper element whose name is supplied by the caller. The reference is written
        /// first, then the literal; whichever field is null is skipped.
        /// </summary>
        internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string name, string prefix = "c")
        {
            writer.WriteStartElement(prefix, name, null);
            _numRef?.Export(writer, packagePart, context, parent, prefix);
            _numLit?.Export(writer, packagePart, context, parent, prefix, "numLit");
            writer.WriteEndElement();
        }

        internal virtual void LoadFormulaBindings(Workbook workbook, ChartObject chartObj, GrapeCity.Spreadsheet.Data.ICellRangeDataSourceOwner<NumberValue> owner = null)
        {
            _numRef?.LoadFormulaBindings(workbook, chartObj, true, owner);
        }

        public string GetFormula(bool isA1)
        {
            return GetFormula(isA1, false, false);
        }

        /// <summary>
        /// A reference produces A1 text (via GetRefersTo(0, 0)) or R1C1 text. A union of ranges is
        /// wrapped in parentheses so that it reads as one argument, e.g.
        /// "(Sheet1!A1:A3,Sheet1!C1:C3)". Without a reference, and unless formulaOnly is set,
        /// literal values become an array constant such as {1,2.5,3}. Invariant culture keeps the
        /// decimal point a period and the comma free as separator. An empty or missing literal
        /// yields null.
        /// </summary>
        internal virtual string GetFormula(bool isA1, bool formulaOnly, bool asOneParam = false)
        {
            if (_numRef != null)
            {
                var formula = isA1 ? _numRef.GetRefersTo(0, 0) : _numRef.RefersToR1C1;

                var expr = _numRef.Expression;
                if (expr?._exprType == ExpressionTypes.RangeUnion)
                    return "(" + formula + ")";
                return formula;
            }
            if (!formulaOnly && _numLit != null)
            {
                int count = _numLit.Count;
                if (count > 0)
                {
                    var sb = StringBuilderCache.Acquire(16);
                    sb.Append('{');
                    sb.Append(_numLit.GetDoubleValue(0).ToString(CultureInfo.InvariantCulture));
                    for (int i = 1; i < count; i++)
                    {
                        sb.Append(',');
                        sb.Append(_numLit.GetDoubleValue(i).ToString(CultureInfo.InvariantCulture));
                    }
                    sb.Append('}');
                    return StringBuilderCache.GetStringAndRelease(sb);
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every value of Data into a new array, so later changes to the source do not
        /// affect the result. Returns null when there is no data.
        /// </summary>
        public double[] GetSeriesValues()
        {
            var data = Data;
            if (data != null)
            {
                double[] arr = new double[data.Count];
                for (int i = 0; i < arr.Length; i++)
                {
                    arr[i] = data.GetDoubleValue(i);
                }
                return arr;
            }
            return null;
        }

        /// <summary>
        /// Replaces whatever was held, including a reference, with a literal list. Each value is
        /// tagged with its position, so values {4, 7} become NumberValue(4, 0) and NumberValue(7,
        /// 1).
        /// </summary>
        internal void SetSeriesValues(double[] values)
        {
            CleanData();
            var numLit = new NumberData(Double.NaN);
            var values2 = new NumberValue[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values2[i] = new NumberValue(values[i], i);
            }
            numLit.Cache(values2);
            _numLit = numLit;
        }

        /// <summary>
        /// Deletes the reference from its host before dropping it, then clears the literal too,
        /// leaving the source empty.
        /// </summary>
        internal virtual void CleanData()
        {
            if (_numRef != null)
            {
                _numRef.DeleteInternal(false);
                _numRef = null;
            }
            _numLit = null;
        }

        /// <summary>
        /// Unlike CleanData, this deletes the reference but keeps both fields set.
        /// </summary>
        public virtual void Delete()
        {
            _numRef?.DeleteInternal(false);
        }

        /// <summary>
        /// Reports false without a reference; otherwise it returns whatever SetDirty on the
        /// reference reports.
        /// </summary>
        internal bool ResetCache()
        {
            return _numRef != null && _numRef.SetDirty(true, false);
        }

        /// <summary>
        /// Copies the reference's cached state into other's reference. Other must hold a reference
        /// whenever this one does, because the target is cast and dereferenced.
        /// </summary>
        internal virtual void DumpData(NumberDataSource other)
        {
            if (_numRef != null)
            {
                _numRef.DumpData(other._numRef);
            }
        }

        /// <summary>
        /// First tries to bind the text as a worksheet reference. If binding fails, the text is
        /// parsed as an array constant with the engine temporarily set to the requested A1 or R1C1
        /// style, and the numbers are stored as a literal list, which removes the reference. If the
        /// text is neither bindable nor an array constant, the unbound reference stays in place.
        /// </summary>
        public void SetFormula(ChartObject chartObject, Series series, string formula, bool isA1)
        {
            CleanData();
            _numRef = new NumberReference(formula);

            var workbook = chartObject.Worksheet.Workbook;
            if (!_numRef.LoadFormulaBindings(workbook, chartObject, isA1))
            {
                var engine = workbook.FormulaEngine;
                // XOR is true only when the requested style differs from the engine's current
                // style, so the engine is switched here and switched back after parsing.
                var isA1Changed = isA1 ^ engine._isA1Reference;
                if (isA1Changed)
                    engine._isA1Reference = isA1;

                if (engine.Parse(formula, out Expression expr, true) && expr._exprType == ExpressionTypes.Array)
                {
                    // An Array expression is an ArrayConstantsExpression, whose constant array is
                    // converted to doubles.
                    var values = ((ConstantExpression<ArrayConstants>)(ArrayConstantsExpression)expr).ConstantValue;
                    var arr = values.ToDoubleArray();
                    SetSeriesValues(arr);
                }

                if (isA1Changed)
                    engine._isA1Reference = !isA1;
            }
        }

        private protected virtual NumberDataSource CreateInstance() => new NumberDataSource();

        INumberDataSource INumberDataSource.Clone() => Clone(cloneAsFormula: true);

        /// <summary>
        /// A reference is cloned, optionally keeping its formula, and otherwise the literal is
        /// cloned. CreateInstance lets derived types return their own type from the same logic.
        /// </summary>
        public virtual NumberDataSource Clone(bool cloneAsFormula)
        {
            var result = CreateInstance();
            if (_numRef != null)
                result._numRef = (NumberReference)_numRef.Clone(cloneAsFormula);
            else
                result._numLit = _numLit?.Clone();

            return result;
        }

        internal virtual Expression GetSourceExpression()
        {
            return _numRef?.Expression;
        }

        internal virtual void DetachFormula()
        {
            _numRef?.DetachFromCalcEngine();
        }

        internal virtual void AttachToCalcEngine()
        {
            _numRef?.AttachToCalcEngine();
        }

        internal WorksheetReference Reference => GetReference(false);

        /// <summary>
        /// Literal data has no worksheet range, so it yields WorksheetReference.Empty. With a
        /// multi-range reference, returnFirstIfMulti is passed through to choose the first range.
        /// </summary>
        internal WorksheetReference GetReference(bool returnFirstIfMulti)
        {
            Debug.Assert(_numLit == null || _numRef == null);
            if (_numRef != null)
            {
                return _numRef.GetReference(returnFirstIfMulti);
            }
            return WorksheetReference.Empty;
        }
    }
}
