/*
 * Implements GETPIVOTDATA. The worksheet resolves the data field name, a single pivot reference
 * and optional field/item pairs into the cells that hold the requested value. GetFieldFilters
 * turns the pairs into a dictionary before the lookup, and the first number among the resolved
 * cells is returned. Problems with the shape or type of the arguments yield #REF!.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class GetPivotDataFunction : NumberFunction
    {
        public GetPivotDataFunction()
          : base(new[] { "GETPIVOTDATA" })
        {
            FixedArguments = new OperandList(new[] { ArgumentValueFlags.Text, ArgumentValueFlags.Reference });
            VariableArguments = new OperandList(new[] { ArgumentValueFlags.Text, ArgumentValueFlags.Text });
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // The arguments are the data field, the pivot reference and then field/item pairs, so
            // the count must be at least 2 and even. For example, 4 arguments are valid and 3 give
            // #REF!.
            if (args.Count < 2 || args.Count % 2 == 1)
            {
                context.Error = CalcError.Ref;
                return 0.0;
            }
            var dataField = args.EvaluateAt(context, 0);
            if (dataField == null)
            {
                context.Error = CalcError.Ref;
                return 0.0;
            }
            string fieldName;
            // Only a text data field is accepted. An error value is passed through, and any other
            // type gives #REF!.
            switch (dataField.ValueType)
            {
                case ValueKind2.Text:
                    fieldName = dataField.TextValue;
                    break;
                case ValueKind2.Error:
                    context.Error = dataField.ErrorValue;
                    return 0.0;
                default:
                    context.Error = CalcError.Ref;
                    return 0.0;
            }
            if (dataField.ValueType == ValueKind2.Error)
            {
                context.Error = dataField.ErrorValue;
                return 0.0;
            }
            var pivotTable = args.EvaluateAt(context, 1);
            // The pivot argument must be a reference to exactly one range.
            if (pivotTable == null || pivotTable.RefKind != ReferenceKind2.Reference || pivotTable.Ranges.Count() != 1)
            {
                context.Error = CalcError.Ref;
                return 0.0;
            }
            var cellReference = pivotTable.Ranges.First();
            // A range whose SheetIndex is above 0 is rejected with #REF!.
            if (cellReference.SheetIndex > 0)
            {
                context.Error = CalcError.Ref;
                return 0.0;
            }
            // GetFieldFilters may return null, but only together with an error on the context,
            // which is checked right after.
            var keyValuePairs = this.GetFieldFilters(context, args);
            if (context.Error != CalcError.None)
                return 0.0;
            IWorksheet3 worksheet;
            if (string.IsNullOrEmpty(cellReference.SheetName))
                worksheet = context.Sheet;
            else
                worksheet = context.Sheet.Workbook.Sheets[cellReference.SheetName];
            // The reference is made absolute against the row and column offsets of the context and
            // then parsed, so relative addresses resolve to fixed cells before the lookup. The
            // last row and column are start + count − 1.
            var range = CellRange4.Parse(cellReference.ToAbsoluteAddress(context.RowOffset, context.ColumnOffset, null));
            var pivotCell = new CellReference
            {
                SheetName = worksheet.Name,
                Row = range.Row,
                Column = range.Column,
                LastRow = range.Row + range.RowCount - 1,
                LastColumn = range.Column + range.ColumnCount - 1
            };
            var calcError = CalcError.None;
            var cells = worksheet.ResolveRanges(fieldName, pivotCell, keyValuePairs, ref calcError);
            // A lookup error is reported as it is, while an empty result without an error becomes
            // #REF!.
            if (calcError != CalcError.None || cells == null || cells.Count == 0)
            {
                if (calcError != CalcError.None)
                    context.Error = calcError;
                else
                    context.Error = CalcError.Ref;
                return 0.0;
            }
            // The first number among the resolved cells is the result. If there is none, an error
            // in the first cell is passed through; otherwise 0 is returned.
            var list = worksheet.EnumerateNumbers(cells).ToList();
            if (list == null || list.Count == 0)
            {
                var value = worksheet.GetCellValueData(cells[0].Row, cells[0].Column);
                if (value.Type == ValueKind2.Error)
                    context.Error = value.ErrorValue;
                return 0.0;
            }
            return list[0];
        }

        /// <summary>
        /// Builds the field-to-item map from the arguments at index 2, 4 and so on, reading each
        /// item from the next index. An error while reading a field name returns null with that
        /// error set, and a null field name gives #REF!. An error while reading an item is cleared,
        /// and the item is kept as GetTextAt returned it. A field may repeat with the same item,
        /// but a different item sets #VALUE!, which the caller then sees on the context.
        /// </summary>
        private Dictionary<string, string> GetFieldFilters(EvalContext context, ArgumentReader args)
        {
            var values = new Dictionary<string, string>();
            for (var index = 2; index < args.Count; index += 2)
            {
                var field = args.GetTextAt(context, index);
                if (context.Error != CalcError.None)
                    return null;
                if (field == null)
                {
                    context.Error = CalcError.Ref;
                    return null;
                }
                var item = args.GetTextAt(context, index + 1);
                if (context.Error != CalcError.None)
                    context.ResetError();
                if (!values.ContainsKey(field))
                {
                    values.Add(field, item);
                }
                else
                {
                    var existingItem = "";
                    values.TryGetValue(field, out existingItem);
                    if (!string.Equals(item, existingItem))
                        context.Error = CalcError.Value;
                }
            }
            return values;
        }
    }
}
