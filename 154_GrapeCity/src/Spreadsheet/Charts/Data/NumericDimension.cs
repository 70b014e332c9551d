/*
 * Represents a numDim element of chart data: a formula-bound numeric source with a dimension type,
 * a formula direction and a list of levels. It reads and writes these as OpenXml. A ChartData
 * owner is set through SetOwner, which must happen before the source is dirtied or ShowNaAsEmpty
 * is read, since both dereference _chartData. Clone and Duplicate produce copies carrying the same
 * levels, type and direction.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts.Data
{
    internal class NumericDimension : NumericDataSource, INumberFormats
    {
        private ChartData _chartData;
        private DynamicArray<NumericLevel> _lvl;
        private NumericDimensionType _type;
        private FormulaDirection _dir;

        public NumericDimension(FormulaDirection dir = FormulaDirection.Unknown)
        {
            _lvl = new DynamicArray<NumericLevel>(0);
            _dir = dir;
        }

        public NumericDimension(NumericDimensionType type, FormulaDirection dir = FormulaDirection.Unknown)
            : this(dir)
        {
            _type = type;
        }

        internal override PrecedentFlags GetPrecedentFlags()
        {
            return base.GetPrecedentFlags() | PrecedentFlags.Chart;
        }

        private protected override CellRangeDataSource<double> CreateInstance() => new NumericDimension();

        /// <summary>
        /// When the clone keeps its formula and this source is bound to a hidden defined name, the
        /// clone gets that name's own formula text instead of the name. Levels, type and direction
        /// are then copied.
        /// </summary>
        internal override CellRangeDataSource<double> Clone(bool cloneFormula)
        {
            var result = (NumericDimension)base.Clone(cloneFormula);
            if (cloneFormula && IsAttachedToCalcEngine() && _expression._exprType == ExpressionTypes.DefinedName)
            {
                var dn = ((DefinedNameExpression)_expression).GetDefinedName();
                if (dn is DefinedName name && !name.Visible)
                {
                    result._refersTo = name.GetRefersTo(0, 0, DefinedName.ResolveExpressionToWorkbook(_expression, _workbook), null);
                }
            }
            this.CopyTo(result);
            return result;
        }

        private void CopyTo(NumericDimension numericDimension)
        {
            numericDimension._lvl = _lvl.Clone();
            numericDimension._type = _type;
            numericDimension._dir = _dir;
        }

        /// <summary>
        /// When attached and ChartHelper.DuplicateDefinedName returns formula text, a new
        /// unattached dimension is built with that text and the copied settings. Otherwise this
        /// falls back to Clone(true).
        /// </summary>
        internal NumericDimension Duplicate()
        {
            if (IsAttachedToCalcEngine())
            {
                var oldExpr = ChartHelper.DuplicateDefinedName(_expression);
                if (oldExpr != null)
                {
                    var result = new NumericDimension() { _refersTo = oldExpr };
                    this.CopyTo(result);
                    return result;
                }
            }
            return (NumericDimension)Clone(true);
        }

        private protected override bool AllowMultiRanges => true;

        internal NumericDimensionType Type { get => _type; set => _type = value; }

        /// <summary>
        /// Text cells count as zero. Hidden cells are never shown, and blanks are always
        /// NotPlotted, so EmptyValue here is always NaN.
        /// </summary>
        private protected override bool TextAsZero => true;

        internal override double EmptyValue => DisplayBlanksAs == DisplayBlanksAs.Zero ? 0 : Double.NaN;

        private protected override bool DisplayHidden => false;

        private protected override DisplayBlanksAs DisplayBlanksAs => DisplayBlanksAs.NotPlotted;

        private protected override bool ShowNaAsEmpty => _chartData.ChartObject.ShowNaAsEmpty;

        /// <summary>
        /// Takes the format of the reference's top-left cell, or General when there is no
        /// reference.
        /// </summary>
        internal NumberFormat GetLinkedNumberFormat()
        {
            var wsRef = Reference;
            if (!wsRef.IsEmpty)
            {
                return wsRef.WorksheetInternal.GetNumberFormat(wsRef.Row, wsRef.Column);
            }
            return NumberFormat.GeneralInternal;
        }

        /// <summary>
        /// Returns the same linked format for every index.
        /// </summary>
        NumberFormat INumberFormats.GetNumberFormat(int index) => GetLinkedNumberFormat();

        internal void SetOwner(ChartData data)
        {
            _chartData = data;
            SetOwner(data.ChartObject);
        }

        /// <summary>
        /// Clears the owning ChartData's cache before the base dirty handling, so chart data built
        /// from this dimension is rebuilt.
        /// </summary>
        protected internal override void OnDirtied()
        {
            _chartData.ResetCache();
            base.OnDirtied();
        }

        /// <summary>
        /// Reads the type attribute first, then the children. For the f element, a dir attribute of
        /// "col" gives Column and any other value gives Row. The formula text is then passed to
        /// TryAttach. Each lvl element is appended in document order.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            _type = Extensions.ParseNumericDimensionType(reader.GetAttribute("type"));
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "f":
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        switch (reader.LocalName)
                                        {
                                            case "dir":
                                                _dir = reader.Value == "col" ? FormulaDirection.Column : FormulaDirection.Row;
                                                break;
                                        }
                                    } while (reader.MoveToNextAttribute());
                                }
                                TryAttach(null, reader.ReadContentText(), true);
                                break;
                            case "lvl":
                                var lvl = new NumericLevel();
                                lvl.Import(reader);
                                _lvl.Add(lvl);
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Always writes the f element, even when it is empty. The dir attribute is omitted while
        /// the direction is Unknown, and levels are written in stored order.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, string prefix = "c")
        {
            writer.WriteStartElement(prefix, "numDim", null);
            writer.WriteAttributeString("type", _type.GetNumericDimensionType());
            writer.WriteStartElement(prefix, "f", null);
            if (_dir != FormulaDirection.Unknown)
            {
                writer.WriteAttributeString("dir", _dir == FormulaDirection.Column ? "col" : "row");
            }
            var refersTo = GetRefersTo(0, 0, context);
            if (!String.IsNullOrEmpty(refersTo))
            {
                writer.WriteString(refersTo);
            }
            writer.WriteEndElement();
            for (int i = 0, count = _lvl.Length; i < count; i++)
            {
                _lvl._innerArray[i].Export(writer, packagePart, context, prefix);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Runs only while the direction is Unknown, using the first range of a multi-range
        /// reference. A range taller than it is wide gives Column, and anything else gives Row. For
        /// example, A1:A5 (column span 0, row span 4) gives Column, while A1:E1 or a single cell
        /// gives Row.
        /// </summary>
        internal void DetectFormulaDirection()
        {
            if (_dir == FormulaDirection.Unknown)
            {
                var wsRef = GetReference(returnFirstOfMultiRange: true);
                var wsDir = wsRef.Column2 - wsRef.Column < wsRef.Row2 - wsRef.Row
                    ? FormulaDirection.Column
                    : FormulaDirection.Row;
                _dir = wsDir;
            }
        }
    }
}
