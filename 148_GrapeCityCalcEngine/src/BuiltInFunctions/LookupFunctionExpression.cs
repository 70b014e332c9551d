/*
 * Implements LOOKUP on top of the match logic. It finds the key's position in the second argument
 * and returns the item at that position from the third argument or, with only two arguments, from
 * the last row or column of the second. Positions in arrays yield values directly, while positions
 * in references become a one-cell reference. Inside an array formula, each evaluation runs in
 * single-cell mode and the previous mode is restored afterwards.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	internal class LookupFunctionExpression : MatchFunctionExpression
	{
		public LookupFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		internal override bool IsEnforedVector(int expressionIndex)
		{
			// Only the lookup argument, at index 1, is treated as a vector.
			return expressionIndex == 1;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			bool flag = context.IsCalculatingArrayFormula;
			bool isCalculatingSingleCellFormula = flag && context.RequestSingleCellEvaluating();
			base.EvaluateCore(context, result, allowSpilling);
			if (flag)
			{
				context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
			}
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			bool flag = context.IsCalculatingArrayFormula;
			bool isCalculatingSingleCellFormula = flag && context.RequestSingleCellEvaluating();
			base.EvaluateRebuild(context, result);
			if (flag)
			{
				context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
			}
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			Value value = context.GetValue(startIndex);
			// GetFindKey can fail with the error already set, in which case nothing is assigned.
			if (!GetFindKey(context, value))
			{
				return;
			}
			Value value2 = context.GetValue(startIndex + 1);
			// -1 means not found and becomes #N/A in GetResultFromTargetContainer.
			int num = -1;
			switch (value2._valueType)
			{
			case ValueType.Error:
				context.Error = value2._error;
				return;
			case ValueType.Empty:
			case ValueType.Logical:
			case ValueType.Text:
			case ValueType.Reference3D:
				context.Error = CalcError.Value;
				return;
			case ValueType.Number:
				// A scalar lookup value matches at position 0 only if the key has the same type
				// and is not smaller than it; every other case stays not found.
				if (value._valueType == ValueType.Number && value._number >= value2._number)
				{
					num = 0;
				}
				break;
			case ValueType.DateTime:
				if (value._valueType == ValueType.DateTime && value._date >= value2._date)
				{
					num = 0;
				}
				break;
			case ValueType.TimeSpan:
				if (value._valueType == ValueType.TimeSpan && value._timeSpan >= value2._timeSpan)
				{
					num = 0;
				}
				break;
			case ValueType.ValuesArray:
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				// Arrays and references are searched with find_index_bisection.
				num = find_index_bisection(value, value2, context, 1);
				break;
			case ValueType.MultiReference:
				context.Error = CalcError.NotAvailable;
				return;
			}
			// With a third argument, the result comes from it and it must be a single row or
			// column; without one, value2 is still the lookup argument and the result comes from
			// there.
			if (_arguments.Length == 3)
			{
				value2 = context.GetValue(startIndex + 2);
				switch (value2._valueType)
				{
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				case ValueType.ValuesArray:
					if (value2.GetRowCount(context) > 1 && value2.GetColumnCount(context) > 1)
					{
						context.Error = CalcError.NotAvailable;
						return;
					}
					break;
				}
			}
			if (context.Error == CalcError.None)
			{
				GetResultFromTargetContainer(value2, num, context);
			}
			// value2 now holds the found item or reference and is copied into the caller's result.
			value2.AssignValue(context, ref result, true, true);
		}

		/// <summary>
		/// Picks the row or column the result comes from when no result vector is given: the last
		/// column when rows &gt;= columns, otherwise the last row. A 5x2 area gives column index 1,
		/// and a 2x5 area gives row index 1.
		/// </summary>
		internal virtual int GetResultIndexNumber(EvaluationContext context, Value result)
		{
			int rowCount = result.GetRowCount(context);
			int columnCount = result.GetColumnCount(context);
			if (rowCount >= columnCount)
			{
				return columnCount - 1;
			}
			return rowCount - 1;
		}

		internal void GetResultFromTargetContainer(Value result, int offset, EvaluationContext context)
		{
			if (offset < 0)
			{
				context.Error = CalcError.NotAvailable;
				return;
			}
			// Number, date and time containers can answer only offset 0, while text, logical,
			// empty and 3D values give #VALUE!.
			switch (result._valueType)
			{
			case ValueType.Error:
				context.Error = result._error;
				break;
			case ValueType.Empty:
			case ValueType.Logical:
			case ValueType.Text:
			case ValueType.Reference3D:
				context.Error = CalcError.Value;
				break;
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				GetResultFromReference(result, offset, context);
				break;
			case ValueType.ValuesArray:
				GetResultFromValueArray(result, offset, context);
				break;
			case ValueType.Number:
			case ValueType.DateTime:
			case ValueType.TimeSpan:
				if (offset != 0)
				{
					context.Error = CalcError.NotAvailable;
				}
				break;
			case ValueType.MultiReference:
				context.Error = CalcError.NotAvailable;
				break;
			}
		}

		private void GetResultFromValueArray(Value result, int offset, EvaluationContext context)
		{
			ArrayConstants valuesArray = result.GetValuesArray();
			int rowCount = valuesArray._rowCount;
			int columnCount = valuesArray._columnCount;
			// FindVertical decides from the dimensions whether the offset runs down the rows or
			// across the columns; the other coordinate comes from GetResultIndexNumber.
			bool num = FindVertical(rowCount, columnCount);
			if ((num && offset >= rowCount) || (!num && offset >= columnCount))
			{
				context.Error = CalcError.NotAvailable;
				return;
			}
			int rowIndex;
			int columnIndex;
			if (num)
			{
				columnIndex = GetResultIndexNumber(context, result);
				if (columnIndex >= columnCount)
				{
					context.Error = CalcError.Reference;
					return;
				}
				rowIndex = offset;
			}
			else
			{
				rowIndex = GetResultIndexNumber(context, result);
				if (rowIndex >= rowCount)
				{
					context.Error = CalcError.Reference;
					return;
				}
				columnIndex = offset;
			}
			ref CellValue arrayItemRef = ref valuesArray.GetArrayItemRef(rowIndex, columnIndex);
			switch (arrayItemRef._valueType)
			{
			case ValueType.Error:
				context.Error = arrayItemRef._error;
				break;
			case ValueType.Logical:
				result.SetValue(arrayItemRef._boolean);
				break;
			case ValueType.Number:
				result.SetValue(context, arrayItemRef._number);
				break;
			case ValueType.DateTime:
				result.SetValue(arrayItemRef._date);
				break;
			case ValueType.TimeSpan:
				result.SetValue(arrayItemRef._timeSpan);
				break;
			case ValueType.Text:
				result.SetValue(context, arrayItemRef._text);
				break;
			}
		}

		/// <summary>
		/// Uses the same selection as for arrays, but the result is a one-cell reference built from
		/// the container's top-left position, on the container's own reference source or, if it has
		/// none, the context's.
		/// </summary>
		private void GetResultFromReference(Value targetContainer, int offset, EvaluationContext context)
		{
			int rowCount = targetContainer.GetRowCount(context);
			int columnCount = targetContainer.GetColumnCount(context);
			bool num = FindVertical(rowCount, columnCount);
			IReferenceSource referenceSource = targetContainer.ReferenceSource ?? context._contextRefSource;
			RangeReference accessibleReference = targetContainer.GetAccessibleReference(context);
			// An offset past the end of a reference is allowed, and the result moves beyond the
			// range in its last row or last column. For a 2x3 range at row 0, column 0, offset 5
			// gives the cell at row 1, column 5.
			if ((offset >= rowCount && num) || (offset >= columnCount && !num))
			{
				if (rowCount <= columnCount)
				{
					// If that cell would lie past the source's last column, or past its last row
					// in the branch below, the result is the number 0.
					if (accessibleReference.Column + offset >= referenceSource.ColumnCount)
					{
						targetContainer.SetValue(0.0);
						return;
					}
					int num2 = accessibleReference.Row + rowCount - 1;
					int num3 = accessibleReference.Column + offset;
					targetContainer.SetReference(num2, num3, num2, num3, referenceSource);
				}
				else
				{
					if (accessibleReference.Row + offset >= referenceSource.RowCount)
					{
						targetContainer.SetValue(0.0);
						return;
					}
					int num4 = accessibleReference.Row + offset;
					int num5 = accessibleReference.Column + columnCount - 1;
					targetContainer.SetReference(num4, num5, num4, num5, referenceSource);
				}
				return;
			}
			int resultIndexNumber = GetResultIndexNumber(context, targetContainer);
			if (num)
			{
				if (resultIndexNumber >= columnCount)
				{
					context.Error = CalcError.Reference;
					return;
				}
				int num6 = accessibleReference.Row + offset;
				int num7 = accessibleReference.Column + resultIndexNumber;
				targetContainer.SetReference(num6, num7, num6, num7, referenceSource);
			}
			else
			{
				if (resultIndexNumber >= rowCount)
				{
					context.Error = CalcError.Reference;
					return;
				}
				int num8 = accessibleReference.Row + resultIndexNumber;
				int num9 = accessibleReference.Column + offset;
				targetContainer.SetReference(num8, num9, num8, num9, referenceSource);
			}
		}
	}
}
