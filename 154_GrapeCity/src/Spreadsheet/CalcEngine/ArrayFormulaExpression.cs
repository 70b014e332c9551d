/*
 * Represents an array formula: one inner expression evaluated over a rectangular cell range, with
 * the range's top-left cell as the evaluation cell and the range size as the array size. Each
 * sheet edit (swap, move, translate, row or column insert and remove) first adjusts the inner
 * expression and then decides whether the range itself shifts. Any replacement is built through
 * the virtual Create, so derived types keep their own type. Where neither part changes, the same
 * instance comes back, and a ReferenceEquals test on the inner expression is how these methods
 * spot a change. A copy made by the copy constructor is linked both ways to its source and reports
 * itself as not accessible.
 */
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	internal class ArrayFormulaExpression : Expression
	{
		internal Expression _expression;
		internal Worksheet _worksheet;
		private int _sheetId;

		/// <summary>
		/// Two-way link between an array formula and a copy made by the copy constructor; Clone
		/// carries the link over one way only, so the partner still points at the original.
		/// </summary>
		internal ArrayFormulaExpression _illusionArrayExpression;

		/// <summary>
		/// Cell range the formula covers. Evaluation uses its top-left cell as the context cell and
		/// its row and column counts as the array size, and it takes part in Equals and
		/// GetHashCode.
		/// </summary>
		internal Reference Range;


		public ArrayFormulaExpression(Worksheet worksheet, Reference rangeRef, Expression expr)
			: this(worksheet, rangeRef, expr, ExpressionTypes.ArrayFormulaExpression) { }

		private protected ArrayFormulaExpression(Worksheet worksheet, Reference rangeRef, Expression expr, ExpressionTypes exprType)
			: base(exprType, (expr._exprFlags & ~(ExpressionFlags.HasImplicitIntersectionOperator)) | ExpressionFlags.IsGeneric | ExpressionFlags.KeepWhitespace | ExpressionFlags.IsDependent)
		{
			_worksheet = worksheet;
			_sheetId = worksheet._sheetId;
			Range = rangeRef;

			_expression = expr;
		}

		/// <summary>
		/// Builds a copy sharing worksheet, range and inner expression, links both objects to each
		/// other, and sets the copy's sheet id to int.MinValue so IsAccessible returns false for
		/// it.
		/// </summary>
		internal ArrayFormulaExpression(ArrayFormulaExpression arrayExpr)
			: this(arrayExpr._worksheet, arrayExpr.Range, arrayExpr._expression)
		{
			_illusionArrayExpression = arrayExpr;
			arrayExpr._illusionArrayExpression = this;
			_sheetId = int.MinValue;
		}

		/// <summary>
		/// Every adjustment and clone path builds its replacement here, so a derived class
		/// overriding this gets its own type back.
		/// </summary>
		private protected virtual ArrayFormulaExpression Create(Worksheet worksheet, Reference rangeRef, Expression expr)
		{
			return new ArrayFormulaExpression(worksheet, rangeRef, expr);
		}

		internal override Expression Duplicate()
		{
			return new ArrayFormulaExpression(this);
		}

		/// <summary>
		/// Unlike Duplicate(), this gives a plain new formula over another range with no link to
		/// this one.
		/// </summary>
		internal virtual ArrayFormulaExpression Duplicate(ref Reference newRange)
		{
			return new ArrayFormulaExpression(_worksheet, newRange, _expression);
		}

		/// <summary>
		/// _sheetId is only set in the constructors, so this is false only for copies made by the
		/// copy constructor.
		/// </summary>
		internal bool IsAccessible()
		{
			return _sheetId != int.MinValue;
		}

		protected internal sealed override int ExpressionCount
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Mutates the range in place, which also changes Equals and GetHashCode results for this
		/// instance.
		/// </summary>
		internal void SetColumn2(int col2)
		{
			Range.Column2 = col2;
		}
		
		protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			_expression.Unparse(engine, sb);
		}

		internal sealed override Expression Swap(ref AdjustExpressionData adjustData)
		{
			int contextColumn = adjustData.ContextColumn;
			Reference currentRange = Range;
			// The inner expression is adjusted with the context column set to the range's first
			// column, and the caller's value is restored right after.
			adjustData.ContextColumn = currentRange.Column;
			Expression arrayExpr = _expression.Swap(ref adjustData);
			adjustData.ContextColumn = contextColumn;

			if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource))
			{
				// Both blocks cover RowCount by ColumnCount cells. The range must lie wholly
				// inside the source block or wholly inside the destination block to move.
				bool contained = adjustData.Row <= currentRange.Row &&
						currentRange.Row2 < adjustData.Row + adjustData.RowCount &&
						adjustData.Column <= currentRange.Column &&
						currentRange.Column2 < adjustData.Column + adjustData.ColumnCount;

				bool containedTo = adjustData.ToRow <= currentRange.Row &&
						currentRange.Row2 < adjustData.ToRow + adjustData.RowCount &&
						adjustData.ToColumn <= currentRange.Column &&
						currentRange.Column2 < adjustData.ToColumn + adjustData.ColumnCount;

				if (containedTo || contained)
				{
					// Example: Row 2, ToRow 10, RowCount 3. Range rows 3–4 is contained (3 ≥ 2, 4
					// < 5), so rowTrans is 8 and it goes to rows 11–12. Range rows 10–11 is only
					// containedTo, so rowTrans is −8 and it goes to rows 2–3.
					int rowTrans = contained ? adjustData.ToRow - adjustData.Row : adjustData.Row - adjustData.ToRow;
					int columnTrans = contained ? adjustData.ToColumn - adjustData.Column : adjustData.Column - adjustData.ToColumn;

					Reference newRange = new Reference(currentRange.Row + rowTrans,
									   currentRange.Column + columnTrans,
									   currentRange.Row2 + rowTrans,
									   currentRange.Column2 + columnTrans);
					return Create(_worksheet, newRange, arrayExpr);
				}
			}

			// The range stayed put but the inner expression changed, so a new formula is built
			// over the same range.
			if (!ReferenceEquals(arrayExpr, _expression))
			{
				return Create(_worksheet, currentRange, arrayExpr);
			}

			return this;
		}

		internal sealed override Expression Move(ref AdjustExpressionData adjustData)
		{
			// When copying to another workbook set, neither the inner expression nor the range is
			// adjusted, and this instance is returned.
			if (!adjustData.IsCopyingToOtherWorkbookSet)
			{
				int contextColumn = adjustData.ContextColumn;
				Reference currentRange = Range;
				adjustData.ContextColumn = currentRange.Column;
				Expression arrayExpr = _expression.Move(ref adjustData);
				adjustData.ContextColumn = contextColumn;

				Expression newExpr = null;
				if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource))
				{
					// Range lies wholly in the moved block: it shifts by the translated offsets
					// and the new formula is placed on the target sheet.
					if (adjustData.Row <= currentRange.Row &&
						currentRange.Row2 < adjustData.Row + adjustData.RowCount &&
						adjustData.Column <= currentRange.Column &&
						currentRange.Column2 < adjustData.Column + adjustData.ColumnCount)
					{
						int rowTrans = adjustData.TranslatedRows;
						int columnTrans = adjustData.TranslatedColumns;

						Reference newRange = new Reference(currentRange.Row + rowTrans,
										   currentRange.Column + columnTrans,
										   currentRange.Row2 + rowTrans,
										   currentRange.Column2 + columnTrans);
						newExpr = Create((Worksheet)adjustData.TargetSource, newRange, arrayExpr);
					}
					else if (adjustData.ToRow <= currentRange.Row &&
						currentRange.Row2 < adjustData.ToRow + adjustData.RowCount &&
						adjustData.ToColumn <= currentRange.Column &&
						currentRange.Column2 < adjustData.ToColumn + adjustData.ColumnCount &&
						!adjustData.AdjustBothSourceAndTargetRange)
					{
						// Range lies wholly in the destination block while only the source is
						// adjusted, so null is returned instead of an expression.
						return null;
					}
				}
				if ((object)newExpr == null && (object)arrayExpr != _expression)
				{
					// Only the inner expression changed. The formula goes to the target sheet only
					// if this sheet is the one changing and the range lies in the moved source.
					newExpr = Create(ReferenceEquals(adjustData.ChangingSource, _worksheet) && adjustData.IsRangeInSource((RangeReference)currentRange) ? (Worksheet)adjustData.TargetSource : _worksheet, currentRange, arrayExpr);
				}

				if ((object)newExpr != null)
				{
					// Whitespace is copied onto whichever replacement was built, so unparsing
					// keeps the original spacing.
					newExpr._prefixWhitespace = _prefixWhitespace;
					newExpr._suffixWhitespace = _suffixWhitespace;

					return newExpr;
				}
			}
			return this;
		}

		internal void GetTranslatedRange(ref AdjustExpressionData adjustData, out int row, out int column, out int row2, out int column2)
		{
			Reference currentRange = Range;
			row = currentRange.Row;
			column = currentRange.Column;
			row2 = currentRange.Row2;
			column2 = currentRange.Column2;
			// The range is changed only when it overlaps the inclusive area Row..Row2 by
			// Column..Column2; otherwise its own corners come back as they are.
			if (row2 >= adjustData.Row && row <= adjustData.Row2 && column2 >= adjustData.Column && column <= adjustData.Column2)
			{
				if (adjustData._tranpose)
				{
					// Transpose path: the range is first clipped to the area, then transposed from
					// the area's origin to ToRow/ToColumn.
					if (row < adjustData.Row)
					{
						row = adjustData.Row;
					}

					if (row2 > adjustData.Row2)
					{
						row2 = adjustData.Row2;
					}

					if (column < adjustData.Column)
					{
						column = adjustData.Column;
					}

					if (column2 > adjustData.Column2)
					{
						column2 = adjustData.Column2;
					}
					currentRange = new Reference(row, column, row2, column2);
					currentRange = currentRange.Transpose(adjustData.Row, adjustData.Column, adjustData.ToRow, adjustData.ToColumn);
					row = currentRange.Row;
					column = currentRange.Column;
					row2 = currentRange.Row2;
					column2 = currentRange.Column2;
				}
				else
				{
					int rowTrans = adjustData.TranslatedRows;
					int columnTrans = adjustData.TranslatedColumns;

					// Shift path: each edge outside the area is clamped to the area edge before
					// shifting. Example: range rows 1–5, area rows 3–4, shift 10 gives rows 13–14.
					if (row < adjustData.Row)
					{
						row = adjustData.Row + rowTrans;
					}
					else
					{
						row = row + rowTrans;
					}

					if (column < adjustData.Column)
					{
						column = adjustData.Column + columnTrans;
					}
					else
					{
						column = column + columnTrans;
					}

					if (row2 > adjustData.Row2)
					{
						row2 = adjustData.Row2 + rowTrans;
					}
					else
					{
						row2 = row2 + rowTrans;
					}

					if (column2 > adjustData.Column2)
					{
						column2 = adjustData.Column2 + columnTrans;
					}
					else
					{
						column2 = column2 + columnTrans;
					}
				}
			}
		}

		internal sealed override Expression Translate(ref AdjustExpressionData adjustData)
		{
			// The inner expression is only translated when flagged as translated or affected. A
			// new formula is always built on the changing sheet with the translated range.
			Expression innerExpr = _expression.IsTranslatedOrAffected ?
				   _expression.Translate(ref adjustData) :
				   _expression;
			GetTranslatedRange(ref adjustData, out var row, out var column, out var row2, out var column2);
			Expression newExpr = Create((Worksheet)adjustData.ChangingSource, new Reference(row, column, row2, column2), innerExpr);
			newExpr._prefixWhitespace = _prefixWhitespace;
			newExpr._suffixWhitespace = _suffixWhitespace;
			return newExpr;
		}

		internal sealed override Expression InsertColumns(ref AdjustExpressionData adjustData)
		{
			int contextColumn = adjustData.ContextColumn;
			Reference currentRange = Range;
			adjustData.ContextColumn = currentRange.Column;
			Expression arrayExpr = _expression.InsertColumns(ref adjustData);
			adjustData.ContextColumn = contextColumn;

			// The range stays as it is when the edit is on another sheet or starts right of the
			// range's last column. Otherwise the whole range shifts by ColumnCount; for example,
			// columns 2–4 with 2 columns inserted become 4–6.
			bool expand = !ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) || adjustData.Column > currentRange.Column2;
			if (expand && ReferenceEquals(arrayExpr, _expression))
			{
				// no change
				return this;
			}

			Reference newRange = expand ? currentRange : new Reference(currentRange.Row,
					   currentRange.Column + adjustData.ColumnCount,
					   currentRange.Row2,
					   currentRange.Column2 + adjustData.ColumnCount);
			return Create(_worksheet, newRange, arrayExpr);
		}

		internal sealed override Expression RemoveColumns(ref AdjustExpressionData adjustData)
		{
			int contextColumn = adjustData.ContextColumn;
			Reference currentRange = Range;
			adjustData.ContextColumn = currentRange.Column;
			Expression arrayExpr = _expression.RemoveColumns(ref adjustData);
			adjustData.ContextColumn = contextColumn;

			// Same test as for inserting columns; when it fails, the whole range moves left by
			// ColumnCount.
			bool expand = !ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) || adjustData.Column > currentRange.Column2;
			if (expand && ReferenceEquals(arrayExpr, _expression))
			{
				// no change
				return this;
			}

			Reference newRange = expand ? currentRange : new Reference(currentRange.Row,
					   currentRange.Column - adjustData.ColumnCount,
					   currentRange.Row2,
					   currentRange.Column2 - adjustData.ColumnCount);
			return Create(_worksheet, newRange, arrayExpr);
		}

		internal sealed override Expression InsertRows(ref AdjustExpressionData adjustData)
		{
			// Unlike the column paths, the context column is left untouched while the inner
			// expression is adjusted for rows.
			Expression arrayExpr = _expression.InsertRows(ref adjustData);
			Reference currentRange = Range;

			// The range stays when the edit is on another sheet or starts below the last row.
			// Otherwise both row edges shift down by RowCount.
			bool expand = !ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) || adjustData.Row > currentRange.Row2;
			if (expand && ReferenceEquals(arrayExpr, _expression))
			{
				// no change
				return this;
			}

			Reference newRange = expand ? currentRange : new Reference(currentRange.Row + adjustData.RowCount,
					   currentRange.Column,
					   currentRange.Row2 + adjustData.RowCount,
					   currentRange.Column2);
			return Create(_worksheet, newRange, arrayExpr);
		}

		internal sealed override Expression RemoveRows(ref AdjustExpressionData adjustData)
		{
			Expression arrayExpr = _expression.RemoveRows(ref adjustData);
			Reference currentRange = Range;

			// Same test as for inserting rows; when it fails, both row edges move up by RowCount.
			bool expand = !ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) || adjustData.Row > currentRange.Row2;
			if (expand && ReferenceEquals(arrayExpr, _expression))
			{
				// no change
				return this;
			}

			Reference newRange = expand ? currentRange : new Reference(currentRange.Row - adjustData.RowCount,
					   currentRange.Column,
					   currentRange.Row2 - adjustData.RowCount,
					   currentRange.Column2);
			return Create(_worksheet, newRange, arrayExpr);
		}

		/// <summary>
		/// An array formula never receives an implicit intersection operator, so the next method
		/// returns this instance unchanged.
		/// </summary>
		protected internal sealed override bool IsImplicitIntersectionOperatorAdded()
		{
			return false;
		}

		internal sealed override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			return this;
		}

		internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, false);
		}

		internal sealed override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, true);
		}

		private protected virtual void OnEvaluateInitialization(EvaluationContext context)
		{
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			int oldArrayRowCount = context._arrayRowCount;
			int oldArrayColumnCount = context._arrayColumnCount;
			Reference range = Range;
			// Offsets of the current cell within the range must be taken before the context cell
			// is reset to the top-left. Example: context row 5, range row 3 gives row offset 2.
			context._arrayRowOffset = context._contextRow - range.Row;
			context._arrayColumnOffset = context._contextColumn - range.Column;
			context._arrayRowCount = range.RowCount;
			context._arrayColumnCount = range.ColumnCount;
			context._contextRow = range.Row;
			context._contextColumn = range.Column;
			context._isCalculatingCseArrayFormula = true;
			OnEvaluateInitialization(context);

			Expression innerExpr = _expression;
			// Single-cell evaluation is requested only when the inner expression may hold a range
			// reference; the value returned is written back to the single-cell flag at the end.
			bool mayHaveRangeReference = (innerExpr._exprFlags & (ExpressionFlags.HasReference | ExpressionFlags.MayHaveRangeReference)) != 0;
			bool origCalcSingleCell = mayHaveRangeReference && context.RequestSingleCellEvaluating();

			if (rebuild)
			{
				innerExpr.EvaluateRebuild(context, result);
			}
			else
			{
				innerExpr.EvaluateCore(context, result, true);
			}

			// A reference result is read into a plain value when the inner expression has no
			// reference flag. A non-primitive result is read the same way when the inner
			// expression is flagged as able to produce one.
			if (((result._valueType == GrapeCity.CalcEngine.ValueType.Reference || result._valueType == GrapeCity.CalcEngine.ValueType.GreedyReference) &&
				(innerExpr._exprFlags & ExpressionFlags.HasReference) == 0) ||
					((innerExpr._exprFlags & ExpressionFlags.HasNonPrimitiveValue) != 0 && result.IsNonPrimitiveValue()))
			{
				result.ReadValueFromNonPrimitive(context, true);
			}

			// Only the array row and column counts are saved and restored here.
			context._arrayRowCount = oldArrayRowCount;
			context._arrayColumnCount = oldArrayColumnCount;
			if (mayHaveRangeReference)
			{
				context._isCalculatingSingleCellFormula = origCalcSingleCell;
			}
		}

		/// <summary>
		/// The index is ignored because there is one child. Flags are recomputed from the new
		/// expression's bubbleable flags, and the cached hash is cleared.
		/// </summary>
		protected internal sealed override void SetExpression(int index, Expression expression)
		{
			_exprFlags = GetBubbleableFlags(_expression = expression) | (ExpressionFlags.IsGeneric | ExpressionFlags.KeepWhitespace |
				ExpressionFlags.IsDependent);
			_cachedHashCode = false;
		}

		protected internal sealed override Expression GetExpression(int index)
		{
			return _expression;
		}

		public sealed override bool Equals(Expression other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Type and flags must match. Then both must use the same worksheet instance, or both
			// have no worksheet and the same sheet id. Range, inner expression and both whitespace
			// strings, compared ordinally, must also match.
			if (other._exprType == _exprType && _exprFlags == other._exprFlags)
			{
				var other2 = (ArrayFormulaExpression)other;
				if (((_worksheet != null) && ReferenceEquals(_worksheet, other2._worksheet)) || (_worksheet == null && other2._worksheet == null && _sheetId == other2._sheetId))
				{
					if (Range.Equals(other2.Range) && _expression.Equals(other2._expression) &&
						string.Equals(_prefixWhitespace, other._prefixWhitespace, System.StringComparison.Ordinal) && string.Equals(_suffixWhitespace, other._suffixWhitespace, System.StringComparison.Ordinal))
					{
						return true;
					}
				}
			}
			return false;
		}

		public sealed override int GetHashCode()
		{
			// Combines type, range, inner expression hash and sheet id; the worksheet and
			// whitespace do not take part.
			return MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash((int)_exprType) + 1103515245 + 12345, Range.GetHashCode()), _expression.GetHashCode(), _sheetId);
		}

		protected internal sealed override Expression Clone(FormulaEngine engine)
		{
			// Shallow clone: the inner expression and range are reused as they are, with the
			// illusion link and whitespace copied.
			ArrayFormulaExpression cloned = Create(_worksheet, Range, _expression);
			cloned._illusionArrayExpression = _illusionArrayExpression;
			cloned._prefixWhitespace = _prefixWhitespace;
			cloned._suffixWhitespace = _suffixWhitespace;
			return cloned;
		}

		internal sealed override Expression CloneDeeply(FormulaEngine engine)
		{
			// The sheet is looked up by name in the given engine. If no worksheet of that name
			// resolves, a no-reference error expression with the same whitespace is returned in
			// its place.
			var refSource = engine.ResolveReferenceSource(null, null, _worksheet.Name) as Worksheet;
			if (refSource != null)
			{
				Expression newArrayExpr = Create(refSource, Range, _expression.CloneDeeply(engine));

				newArrayExpr._prefixWhitespace = _prefixWhitespace;
				newArrayExpr._suffixWhitespace = _suffixWhitespace;

				return newArrayExpr;
			}
			return ErrorExpression.Get(CalcError.NoReference, _prefixWhitespace, _suffixWhitespace);
		}

		internal Reference AdjustRangeRef(ref AdjustExpressionData adjustData)
		{
			// Gives the adjusted range alone, without building an expression. Insert and remove
			// cases leave the range as it is when the edit starts past its last row or column, or
			// is on another sheet.
			switch (adjustData.Type)
			{
				case (AdjustType.InsertRows):
					{
						if (adjustData.Row > Range.Row2)
						{
							return Range;
						}
						if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) && adjustData.Row <= Range.Row2)
						{
							return new Reference(Range.Row + adjustData.RowCount, Range.Column, Range.Row2 + adjustData.RowCount, Range.Column2);
						}
						return Range;
					}
				case (AdjustType.InsertColumns):
					{
						if (adjustData.Column > Range.Column2)
						{
							return Range;
						}
						if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) && adjustData.Column <= Range.Column2)
						{
							return new Reference(Range.Row, Range.Column + adjustData.ColumnCount, Range.Row2, Range.Column2 + adjustData.ColumnCount);
						}
						return Range;
					}
				case (AdjustType.RemoveRows):
					{
						if (adjustData.Row > Range.Row2)
						{
							return Range;
						}
						if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) && adjustData.Row <= Range.Row2)
						{
							return new Reference(Range.Row - adjustData.RowCount, Range.Column, Range.Row2 - adjustData.RowCount, Range.Column2);
						}
						return Range;
					}
				case (AdjustType.RemoveColumns):
					{
						if (adjustData.Column > Range.Column2)
						{
							return Range;
						}
						if (ReferenceEquals(adjustData.ChangingSource, adjustData.CellSource) && adjustData.Column <= Range.Column2)
						{
							return new Reference(Range.Row, Range.Column - adjustData.ColumnCount, Range.Row2, Range.Column2 - adjustData.ColumnCount);
						}
						return Range;
					}
				case (AdjustType.SourceMove):
					{
						if (adjustData.IsRangeInSource((RangeReference)Range))
						{
							return Range.Translate(adjustData.TranslatedRows, adjustData.TranslatedColumns);
						}
						return Range;
					}
				// Within a workbook, a range in the moved source shifts forward, and any other
				// range shifts back by the negated offsets.
				case (AdjustType.SourceMoveWithinWorkbook):
					{
						if (adjustData.IsRangeInSource((RangeReference)Range))
						{
							return Range.Translate(adjustData.TranslatedRows, adjustData.TranslatedColumns);
						}
						return Range.Translate(-adjustData.TranslatedRows, -adjustData.TranslatedColumns);
					}
			}

			// Any other adjustment type leaves the range as it is.
			return Range;
		}

		internal virtual void Delete()
		{
			// Removes the array-formula observer for this range from the sheet's action manager
			// and detaches the sheet, so a second call does nothing.
			if (_worksheet != null)
			{
				_worksheet._actionManager.RemoveRange(Range.Row, Range.Column, Range.Row2, Range.Column2, ActionObserverType.ArrayFormula);
				_worksheet = null;
			}
		}

		internal sealed override int GetAutoFormatting(GrapeCity.CalcEngine.ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			// Automatic formatting for the cell comes from the inner expression alone.
			return _expression.GetAutoFormatting(worksheet, row, column, out isFromCell);
		}
	}
}
