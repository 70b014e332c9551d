/*
 * Defines the contract a pivot cache uses to read its source data, and the calculated items a
 * pivot table adds to a field. PivotCacheSource exposes the source's shape, column names, cell
 * values and number formats, plus hooks for moves, inserts, deletes and table range changes.
 * PivotCalculatedItem pairs a formula with the PivotArea that says which field items it covers. It
 * parses the formula lazily through the pivot formula engine and caches the result until Formula
 * is set again.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    abstract class PivotCacheSource
    {
        protected internal abstract bool IsDate1904 { get; }
        protected internal abstract int RowCount { get; }
        protected internal abstract int ColumnCount { get; }
        protected internal abstract int Row { get; }
        protected internal abstract int Column { get; }
        protected internal abstract string GetColumnName(int index);
        protected internal abstract PivotValue GetValue(int row, int column);
        protected internal abstract PivotCacheField CreatePivotCacheField();
        protected internal abstract void Export(System.Xml.XmlWriter writer);
        protected internal abstract void EnsureData(Workbook workbook);
        internal abstract bool IsAvailable();
        protected internal abstract PivotCacheRecords LoadCacheRecords();
        protected internal abstract void OnSourceRangeMoved(Worksheet worksheet, Reference from, Worksheet targetWorksheet, Reference to);
        protected internal abstract void OnSourceRangeModified(bool isDeleteAction, bool isRow, int startIndex, int count);
        internal abstract int GetNumberFormat(int column);
        protected internal abstract void OnChangeTableRange();
    }

    class PivotCalculatedItem : GrapeCity.CalcEngine.ICloneable<PivotCalculatedItem>
    {
        internal string _formula;
        /// <summary>
        /// -1 means no field is set, and Export then leaves out the field attribute.
        /// </summary>
        private int _field;
        private GrapeCity.CalcEngine.Expression _expression;
        internal PivotArea _pivotArea;
        public PivotCalculatedItem()
        {
            this._field = -1;
        }
        public PivotCalculatedItem(string formula, PivotArea pivotArea)
        {
            this._field = -1;
            this._formula = formula;
            this._pivotArea = pivotArea;
        }

        internal int Order { get; set; }

        internal void Export(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("calculatedItem");
            if (_field >= 0)
            {
                writer.WriteAttributeString("field", _field.ToString());
            }

            if (this._formula != null)
            {
                writer.WriteAttributeString("formula", _formula);
            }
            _pivotArea.Export(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns true when any reference in the pivot area for fieldIndex lists itemIndex; for
        /// example, a reference on field 2 with items [1, 4] matches (2, 4) but not (2, 3) or (3,
        /// 4).
        /// </summary>
        internal bool IsMatch(int fieldIndex, int itemIndex)
        {
            for (int i = 0, length = _pivotArea.ReferenceLength; i < length; i++)
            {
                var reference = _pivotArea.GetReference(i);
                if (reference._field == fieldIndex)
                {
                    for (int j = 0, lengthjj = reference._itemIndexes.Length; j < lengthjj; j++)
                    {
                        if (reference._itemIndexes._innerArray[j] == itemIndex)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Parses at most once per formula. An empty formula caches EmptyExpression, a failed parse
        /// caches a Ref error expression, and later calls return the cached value until the Formula
        /// setter clears it.
        /// </summary>
        internal Expression GetExpression(PivotTables.CalcEngine.PivotTableFormulaEngine formulaEngine)
        {
            var expression = _expression;
            if (expression is null)
            {
                if (string.IsNullOrEmpty(_formula))
                {
                    return _expression = EmptyExpression.Instance;
                }
                if (!formulaEngine.Parse(_formula, out _expression, false))
                {
                    return _expression = ErrorExpression.Get(CalcError.Ref);
                }
                return _expression;
            }
            return expression;
        }

        internal int Field { get => _field; set => _field = value; }
        internal string Formula { get => _formula; set { _formula = value; _expression = null; } }

        /// <summary>
        /// The pivot area is cloned, but the parsed expression object is shared with the original
        /// rather than parsed again.
        /// </summary>
        public PivotCalculatedItem Clone()
        {
            var clonedObject = new PivotCalculatedItem();
            clonedObject._field = this._field;
            clonedObject._expression = this._expression;
            clonedObject._formula = this._formula;
            clonedObject._pivotArea = this._pivotArea.Clone();
            return clonedObject;
        }

        /// <summary>
        /// Hands the remapping of cache field indexes to the pivot area, whose references hold the
        /// field numbers that IsMatch compares against.
        /// </summary>
        internal void OnUpdateCacheFieldIndex(int[] newFieldIndexes)
        {
            _pivotArea.OnUpdateCacheFieldIndex(newFieldIndexes);
        }
    }
}
