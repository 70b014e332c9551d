using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// A structured reference to a table: Table1[Column], Table1[[#Headers],[A]:[B]], Table1[@Column],
    /// Table1[#All]. Columns are kept by id, so the reference follows a renamed or moved column.
    /// </summary>
    internal class StructuredReferenceExpression : Expression
    {
        internal const string ItemSpecifiers_All = "#All";
        internal const string ItemSpecifiers_Data = "#Data";
        internal const string ItemSpecifiers_Headers = "#Headers";
        internal const string ItemSpecifiers_Totals = "#Totals";
        internal const string ItemSpecifiers_ThisRow = "#This Row";
        internal const string ItemSpecifiers_RowHeaders = "#RowHeaders";
        internal const string ItemSpecifiers_Data_Japanese = "#データ";
        internal const string ItemSpecifiers_Headers_Japanese = "#見出し";
        internal const string ItemSpecifiers_Totals_Japanese = "#集計";
        internal const string ItemSpecifiers_RowHeaders_Japanese = "#行見出し";

        internal IStructuredObject _structuredObj;
        internal StructuredItemSpecifiers _itemSpecifiers;
        internal int _columnId;
        internal int _columnId2;
        internal bool _hasOuterSpace;
        internal bool _hasInnerSpace;

        internal StructuredReferenceExpression(IStructuredObject structuredObject)
            : this(structuredObject, StructuredItemSpecifiers.Default, -1, -1)
        {
        }

        internal StructuredReferenceExpression(IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId)
            : this(structuredObject, itemSpecifiers, columnId, -1)
        {
        }

        internal StructuredReferenceExpression(IStructuredObject structuredObject, StructuredItemSpecifiers itemSpecifiers, int columnId, int columnId2)
            : base(ExpressionTypes.StructuredReference, ExpressionFlags.StructuredReference | ExpressionFlags.Reference)
        {
            _structuredObj = structuredObject;
            _itemSpecifiers = itemSpecifiers;
            _columnId = columnId;
            _columnId2 = columnId2;
        }

        public IStructuredObject StructuredObject => _structuredObj;

        internal StructuredItemSpecifiers ItemSpecifiers
        {
            get => _itemSpecifiers;
            set => _itemSpecifiers = value;
        }

        internal int ColumnId
        {
            get => _columnId;
            set => _columnId = value;
        }

        internal int ColumnId2
        {
            get => _columnId2;
            set => _columnId2 = value;
        }

        /// <summary>
        /// True for the bare "Name[]" form that a defined name can also be read as.
        /// </summary>
        internal bool ContainsNameOnly() => _itemSpecifiers == StructuredItemSpecifiers.Default && _columnId == -1 && _columnId2 == -1;

        internal virtual bool IsValidItemSpecifiers(StructuredItemSpecifiers itemSpecifiers)
        {
            switch (itemSpecifiers)
            {
                case StructuredItemSpecifiers.Default:
                case StructuredItemSpecifiers.All:
                case StructuredItemSpecifiers.Data:
                case StructuredItemSpecifiers.Headers:
                case StructuredItemSpecifiers.Totals:
                case StructuredItemSpecifiers.ThisRow:
                case StructuredItemSpecifiers.Headers | StructuredItemSpecifiers.Data:
                case StructuredItemSpecifiers.Data | StructuredItemSpecifiers.Totals:
                    return true;
            }
            return false;
        }

        protected internal override int ExpressionCount => 0;

        protected internal override Expression GetExpression(int index) => null;

        protected internal override void SetExpression(int index, Expression expression)
        {
        }

        /// <summary>
        /// The table's whole range (headers and totals rows included).
        /// </summary>
        protected virtual RangeReference GetStructuredObjectRange(out IReferenceSource refSource)
        {
            refSource = _structuredObj.ReferenceSource;
            return _structuredObj.Range;
        }

        /// <summary>
        /// The cells the reference stands for: the rows its item specifiers select (the data rows by
        /// default, the context row for [@...]) and its columns (all of them when none is named).
        /// </summary>
        protected internal virtual RangeReference EvaluateReference(EvaluationContext context, out IReferenceSource refSource, StructuredReferenceThisRowMode thisRowMode)
        {
            var range = GetStructuredObjectRange(out refSource);
            if (_structuredObj.IsUndefined() || range.IsEmpty())
            {
                context.Error = CalcError.Reference;
                return RangeReference.EmptyInternal;
            }
            int top = range.Row, bottom = range.Row2, headers = _structuredObj.HeaderRowCount, totals = _structuredObj.TotalsRowCount;
            int dataTop = top + headers, dataBottom = bottom - totals;
            int row1, row2;
            var specifiers = _itemSpecifiers == StructuredItemSpecifiers.Default ? StructuredItemSpecifiers.Data : _itemSpecifiers;
            if ((specifiers & StructuredItemSpecifiers.ThisRow) != 0)
            {
                if (thisRowMode == StructuredReferenceThisRowMode.IgnoreContextRow || thisRowMode == StructuredReferenceThisRowMode.ConvertToRange
                    || thisRowMode == StructuredReferenceThisRowMode.ConvertToRangeFromDefinedName)
                {
                    row1 = dataTop;
                    row2 = dataBottom;
                }
                else if (context._contextRow < dataTop || context._contextRow > dataBottom)
                {
                    context.Error = CalcError.Value;
                    return RangeReference.EmptyInternal;
                }
                else
                    row1 = row2 = context._contextRow;
            }
            else
            {
                row1 = (specifiers & StructuredItemSpecifiers.Headers) != 0 ? top : (specifiers & StructuredItemSpecifiers.Data) != 0 ? dataTop : dataBottom + 1;
                row2 = (specifiers & StructuredItemSpecifiers.Totals) != 0 ? bottom : (specifiers & StructuredItemSpecifiers.Data) != 0 ? dataBottom : top + headers - 1;
            }
            int column1 = range.Column, column2 = range.Column2;
            if (_columnId != -1)
            {
                int index = _structuredObj.GetColumnIndex(_columnId);
                int index2 = _columnId2 != -1 ? _structuredObj.GetColumnIndex(_columnId2) : index;
                if (index < 0 || index2 < 0)
                {
                    context.Error = CalcError.Reference;
                    return RangeReference.EmptyInternal;
                }
                column1 = range.Column + Math.Min(index, index2);
                column2 = range.Column + Math.Max(index, index2);
            }
            if (row1 > row2)
            {
                context.Error = CalcError.Reference;
                return RangeReference.EmptyInternal;
            }
            return new RangeReference(row1, column1, row2, column2);
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            var range = EvaluateReference(context, out IReferenceSource refSource, context._structuredReferenceThisRowMode);
            if (context._calcError != CalcError.None)
            {
                result.SetValue(context._calcError);
                return;
            }
            SetAbsoluteReference(context, refSource, range, result);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            var range = EvaluateReference(context, out IReferenceSource refSource, StructuredReferenceThisRowMode.Standard);
            if (context._calcError != CalcError.None)
            {
                result.SetValue(context._calcError);
                return;
            }
            if (SetAdjustableAbsoluteReference(context, refSource, ref range, result))
                context.AppendPrecedent(result);
        }

        /// <summary>
        /// A copy on newObject in place of oldObject (a table's copy or its stand-in): columns follow
        /// by their names in oldObject; a stand-in (undefined) object keeps the ids, its column slots.
        /// </summary>
        internal Expression ChangeStructuredObject(IStructuredObject oldObject, IStructuredObject newObject)
        {
            int columnId = _columnId, columnId2 = _columnId2;
            if (!newObject.IsUndefined())
            {
                if (columnId != -1)
                    columnId = newObject.GetColumnId(oldObject.GetColumnName(columnId));
                if (columnId2 != -1)
                    columnId2 = newObject.GetColumnId(oldObject.GetColumnName(columnId2));
            }
            return new StructuredReferenceExpression(newObject, _itemSpecifiers, columnId, columnId2)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace
            };
        }

        /// <summary>
        /// The reference on another object, its columns found by name (as the external form does).
        /// </summary>
        internal virtual Expression ReplaceObject(IStructuredObject newObject, FormulaEngine engine)
        {
            int columnId = _columnId != -1 ? newObject.GetColumnId(_structuredObj.GetColumnName(_columnId)) : -1;
            int columnId2 = _columnId2 != -1 ? newObject.GetColumnId(_structuredObj.GetColumnName(_columnId2)) : -1;
            return new StructuredReferenceExpression(newObject, _itemSpecifiers, columnId, columnId2);
        }

        /// <summary>
        /// The cells the reference stands for as a plain range (a table turned into a range; [@..]
        /// takes the whole data rows, as ConvertToRange evaluates it); #REF! when the table is gone.
        /// withSource (choice: no caller sets it) puts the table's sheet before the range.
        /// </summary>
        internal Expression ConvertToRangeExpression(EvaluationContext context, FormulaEngine engine, bool withSource)
        {
            var range = EvaluateReference(context, out IReferenceSource refSource, StructuredReferenceThisRowMode.ConvertToRange);
            Expression result;
            if (context._calcError != CalcError.None)
            {
                result = new ErrorExpression(context._calcError);
                context._calcError = CalcError.None;
            }
            else
            {
                result = new RangeAbsoluteReferenceExpression(range);
                if (withSource && refSource != null)
                    result = new SourceOperatorExpression(refSource.GetReferenceExpression(engine), result);
            }
            result._prefixWhitespace = _prefixWhitespace;
            result._suffixWhitespace = _suffixWhitespace;
            return result;
        }

        /// <summary>
        /// The item specifiers Unparse writes.
        /// </summary>
        protected virtual StructuredItemSpecifiers GetUnparseItemSpecifiers() => _itemSpecifiers;

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            sb.Append(_structuredObj.Name);
            sb.Append('[');
            var itemSpecifiers = GetUnparseItemSpecifiers();
            bool japanese = engine._languagePackage != null && engine._languagePackage.IsJapanese;
            string column1 = _columnId != -1 ? _structuredObj.GetColumnName(_columnId) : null;
            string column2 = _columnId2 != -1 ? _structuredObj.GetColumnName(_columnId2) : null;
            if (itemSpecifiers == StructuredItemSpecifiers.ThisRow && column1 != null && column2 == null)
            {
                sb.Append('@');
                AppendColumn(sb, column1, !IsSimpleColumnName(column1));
            }
            else if (itemSpecifiers == StructuredItemSpecifiers.Default && column2 == null)
            {
                if (column1 != null)
                    AppendColumn(sb, column1, false);
            }
            else
            {
                bool first = true;
                foreach (var specifier in new[] { StructuredItemSpecifiers.All, StructuredItemSpecifiers.Headers, StructuredItemSpecifiers.Data, StructuredItemSpecifiers.Totals, StructuredItemSpecifiers.ThisRow })
                {
                    bool has = specifier == StructuredItemSpecifiers.All ? itemSpecifiers == StructuredItemSpecifiers.All
                        : itemSpecifiers != StructuredItemSpecifiers.All && (itemSpecifiers & specifier) != 0;
                    if (!has)
                        continue;
                    if (!first)
                        sb.Append(engine._listSeparator);
                    sb.Append('[').Append(GetItemSpecifierName(specifier, japanese)).Append(']');
                    first = false;
                }
                if (column1 != null)
                {
                    if (!first)
                        sb.Append(engine._listSeparator);
                    AppendColumn(sb, column1, true);
                    if (column2 != null)
                    {
                        sb.Append(':');
                        AppendColumn(sb, column2, true);
                    }
                }
            }
            sb.Append(']');
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }

        private static string GetItemSpecifierName(StructuredItemSpecifiers specifier, bool japanese)
        {
            switch (specifier)
            {
                case StructuredItemSpecifiers.Headers: return japanese ? ItemSpecifiers_Headers_Japanese : ItemSpecifiers_Headers;
                case StructuredItemSpecifiers.Data: return japanese ? ItemSpecifiers_Data_Japanese : ItemSpecifiers_Data;
                case StructuredItemSpecifiers.Totals: return japanese ? ItemSpecifiers_Totals_Japanese : ItemSpecifiers_Totals;
                case StructuredItemSpecifiers.ThisRow: return ItemSpecifiers_ThisRow;
            }
            return ItemSpecifiers_All;
        }

        private static bool IsSimpleColumnName(string name)
        {
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return false;
            return name.Length > 0;
        }

        /// <summary>
        /// Writes a column name in brackets when asked, escaping the characters that have a meaning
        /// in structured references with "'".
        /// </summary>
        internal static void AppendColumn(StringBuilder sb, string name, bool bracketed)
        {
            if (bracketed)
                sb.Append('[');
            foreach (char c in name)
            {
                switch (c)
                {
                    case '[':
                    case ']':
                    case '#':
                    case '\'':
                        sb.Append('\'');
                        break;
                }
                sb.Append(c);
            }
            if (bracketed)
                sb.Append(']');
        }

        public override bool Equals(Expression other)
        {
            if (ReferenceEquals(this, other))
                return true;
            return other is StructuredReferenceExpression s && s._exprType == _exprType
                && s._structuredObj == _structuredObj && s._itemSpecifiers == _itemSpecifiers
                && s._columnId == _columnId && s._columnId2 == _columnId2
                && string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
                && string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)ExpressionTypes.StructuredReference, _structuredObj?.Name?.GetHashCode() ?? 0),
                (byte)_itemSpecifiers, MathOptimizer.ComputeHash(_columnId, _columnId2));
        }

        protected internal override Expression Clone(FormulaEngine engine)
        {
            return new StructuredReferenceExpression(_structuredObj, _itemSpecifiers, _columnId, _columnId2)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace,
                _hasInnerSpace = _hasInnerSpace,
                _hasOuterSpace = _hasOuterSpace
            };
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            var structuredObject = engine.ResolveStructuredObject(_structuredObj);
            return new StructuredReferenceExpression(structuredObject ?? _structuredObj, _itemSpecifiers, _columnId, _columnId2)
            {
                _prefixWhitespace = _prefixWhitespace,
                _suffixWhitespace = _suffixWhitespace,
                _hasInnerSpace = _hasInnerSpace,
                _hasOuterSpace = _hasOuterSpace
            };
        }
    }
}
