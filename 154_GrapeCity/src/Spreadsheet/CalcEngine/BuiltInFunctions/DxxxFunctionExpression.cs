/*
 * Evaluates the spreadsheet database functions DSUM, DCOUNT, DCOUNTA, DAVERAGE, DMIN, DMAX,
 * DSTDEV, DSTDEVP, DVAR, DVARP, DGET and DPRODUCT over a database range, a field selector and a
 * criteria range. The three arguments are evaluated in order into one shared Value. The first
 * resolves to a database reference, the second to a field name or 1-based column number, and the
 * third to a criteria reference. CriteriaTable then parses the criteria grid and maps each
 * criteria header to a database column by header text. Each MoveNext call finds the next database
 * row that fully satisfies any one criteria row and loads that row's field cell into Current. Each
 * aggregate method drains that cursor and writes its result into the same Value, or sets an error
 * on the context.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// One expression node serves every database function; the function id of the Function passed
	/// in selects which aggregate runs.
	/// </summary>
	internal sealed class DxxxFunctionExpression : ThreeArgumentsFunctionExpression
	{
		public DxxxFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// Only the field argument (index 1) may take implicit intersection. The database and
		/// criteria arguments must stay whole references, so they are excluded whatever the base
		/// would decide.
		/// </summary>
		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return expressionIndex == 1 && base.IsAppliedImplicitIntersection(expressionIndex);
		}

		/// <summary>
		/// As with implicit intersection, only the field argument may be wrapped; wrapping a range
		/// argument would collapse it before it is read as a reference.
		/// </summary>
		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return expressionIndex == 1 && base.ShouldWrapBySingleFunction(expressionIndex);
		}

		/// <summary>
		/// allowSpilling is not passed on; normal evaluation runs the shared path with rebuild
		/// turned off.
		/// </summary>
		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			this.EvaluateCoreInternal(context, result, false);
		}

		/// <summary>
		/// Rebuild runs the same path but keeps evaluating later arguments after a bad database or
		/// field, recording the error on the context instead.
		/// </summary>
		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			this.EvaluateCoreInternal(context, result, true);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			// Inside an array formula, the value returned by RequestSingleCellEvaluating is kept
			// so it can be written back to the context flag once evaluation ends.
			bool isSingleCellEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
			// A false return becomes an invalid-value error. In rebuild mode the helper may
			// already have set that error itself and carried on.
			if (!this.TryEvaluateDatabaseFunction(context, result, rebuild))
			{
				context.Error = CalcError.InvalidValue;
			}
			if (context.IsCalculatingArrayFormula)
			{
				context._isCalculatingSingleCellFormula = isSingleCellEvaluating;
			}
		}

		private bool TryEvaluateDatabaseFunction(EvaluationContext context, Value result, bool rebuild)
		{
			// Stays empty when the first argument is not a usable reference.
			RangeReference databaseRef = RangeReference.Empty;
			if (rebuild)
			{
				this.FirstArgument.EvaluateRebuild(context, result);
			}
			else
			{
				this.FirstArgument.EvaluateCore(context, result, true);
			}
			IReferenceSource databaseWorksheetSource = null;
			// The database must lie on one sheet. A plain or external reference uses its own
			// source, falling back to the context's sheet. A 3D reference qualifies only when it
			// spans a single sheet and a single area.
			switch (result._valueType)
			{
			case ValueType.Reference:
			case ValueType.ExternalReference:
				databaseRef = result.GetAccessibleReference(context);
				databaseWorksheetSource = (result._refSource ?? context._contextRefSource);
				break;
			case ValueType.Reference3D when result.Start3DReferenceIndex == result.End3DReferenceIndex && result.ReferenceCount == 1:
				databaseWorksheetSource = context.GetReferenceSource(result.Start3DReferenceIndex);
				databaseRef = result.GetAccessibleReference3D(context, databaseWorksheetSource);
				break;
			default:
				// Outside rebuild, a bad database aborts at once. In rebuild, the error is
				// recorded and the remaining arguments are still evaluated.
				if (!rebuild)
				{
					return false;
				}
				context.Error = CalcError.InvalidValue;
				break;
			}
			string field = null;
			int fieldIndex = 0;
			// Both branches evaluate the field argument in rebuild mode, so it is visited even
			// after an earlier error.
			if (rebuild)
			{
				if (context.Error != CalcError.None)
				{
					this.SecondArgument.EvaluateRebuild(context, result);
				}
				else
				{
					this.SecondArgument.EvaluateRebuild(context, result);
				}
			}
			else
			{
				this.SecondArgument.EvaluateCore(context, result, true);
			}
			bool isFieldValid = true;
			// The switch repeats until the field reduces to a primitive: arrays and single-cell
			// references are read down to a value and re-examined. Example: a field given as a
			// cell holding "Sales" passes Reference, then String, giving field "Sales" and
			// fieldIndex -1.
			bool readNextValue = true;
			while (readNextValue)
			{
				readNextValue = false;
				switch (result._valueType)
				{
				case ValueType.String:
					field = result._text;
					// -1 means lookup by header name; the text is matched later in
					// AnalyzeCriterias.
					fieldIndex = -1;
					break;
				case ValueType.Number:
					field = null;
					// Converts the 1-based column number to a 0-based offset: 2 becomes 1, the
					// second database column.
					fieldIndex = context.CastToInt(result._number) - 1;
					break;
				case ValueType.Boolean:
					field = null;
					// TRUE acts as column 1 (offset 0). FALSE gives -1 with a null name, which
					// fails the field check before aggregation.
					fieldIndex = (result._boolean ? 0 : -1);
					break;
				case ValueType.Array:
					result.ReadValueFromNonPrimitive(context, false);
					readNextValue = true;
					break;
				case ValueType.Reference:
				case ValueType.ExternalReference:
				case ValueType.Reference3D:
					// A 3D reference is first reduced to a plain reference on its only sheet;
					// references covering several sheets or areas are rejected.
					if (result._valueType == ValueType.Reference3D)
					{
						if (result.Start3DReferenceIndex != result.End3DReferenceIndex || result.ReferenceCount != 1)
						{
							isFieldValid = false;
							break;
						}
						result.SetReference(result.GetReference(context, 0), context.GetReferenceSource(result.Start3DReferenceIndex));
					}
					if (!result.GetAccessibleReference(context).IsOneCell())
					{
						isFieldValid = false;
						break;
					}
					result.ReadValueFromNonPrimitive(context, false);
					// A field taken from an empty cell is invalid.
					if (result._valueType == ValueType.Nothing)
					{
						isFieldValid = false;
						break;
					}
					readNextValue = true;
					break;
				case ValueType.Nothing:
					// An omitted field is accepted only by DCOUNT and DCOUNTA, and then selects
					// the first database column (offset 0).
					if (this._function._functionId != BuiltinFunction.DCOUNTA && this._function._functionId != BuiltinFunction.DCOUNT)
					{
						isFieldValid = false;
						break;
					}
					field = null;
					fieldIndex = 0;
					break;
				default:
					isFieldValid = false;
					break;
				}
			}
			if (!isFieldValid)
			{
				// Same split as for the database: fail now outside rebuild, otherwise record the
				// error and continue to the criteria.
				if (!rebuild)
				{
					return false;
				}
				context.Error = CalcError.InvalidValue;
			}
			if (rebuild)
			{
				if (context.Error != CalcError.None)
				{
					this.ThirdArgument.EvaluateRebuild(context, result);
				}
				else
				{
					this.ThirdArgument.EvaluateRebuild(context, result);
				}
			}
			else
			{
				this.ThirdArgument.EvaluateCore(context, result, true);
			}
			RangeReference criteriaRef;
			// The criteria must also be a single-sheet reference. Unlike the database and field, a
			// bad criteria argument returns false even in rebuild mode.
			switch (result._valueType)
			{
			case ValueType.Reference:
			case ValueType.ExternalReference:
				criteriaRef = result.GetAccessibleReference(context);
				break;
			case ValueType.Reference3D when result.Start3DReferenceIndex == result.End3DReferenceIndex && result.ReferenceCount == 1:
			{
				IReferenceSource criteriaSource = context.GetReferenceSource(result.Start3DReferenceIndex);
				criteriaRef = result.GetAccessibleReference3D(context, criteriaSource);
				// Stores the sheet on result so that AnalyzeCriterias reads the criteria cells
				// from result.ReferenceSource.
				result.SetReferenceSource(criteriaSource);
				break;
			}
			default:
				return false;
			}
			// Aggregation proceeds only when no error is pending, the field is a name or an offset
			// within the database width, and both ranges have at least two rows (a header plus
			// data). Example: a database on columns 3..6 allows offsets 0..3, so field 5 (offset
			// 4) fails.
			if (context.Error == CalcError.None && ((fieldIndex <= databaseRef.Column2 - databaseRef.Column && fieldIndex >= 0) || field != null) && databaseRef.Row != databaseRef.Row2 && criteriaRef.Row2 != criteriaRef.Row)
			{
				SpreadEvaluationContext spreadContext = (SpreadEvaluationContext)context;
				CriteriaTable criteriaTable = default(CriteriaTable);
				// result becomes the table's Current, so each aggregate writes its answer straight
				// into the caller's Value.
				criteriaTable.AnalyzeCriterias(spreadContext, field, fieldIndex, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource), ref criteriaRef, (WorksheetBase)databaseWorksheetSource, ref databaseRef, result);
				// dFieldColumn stays -1 when no database header matches the field name; that case
				// falls through to false.
				if (criteriaTable.dFieldColumn >= 0)
				{
					switch (this._function._functionId)
					{
					case BuiltinFunction.DCOUNT:
						this.DCOUNT(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DSUM:
						this.DSUM(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DAVERAGE:
						this.DAVERAGE(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DMIN:
						this.DMIN(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DMAX:
						this.DMAX(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DSTDEV:
						this.DSTDEV(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DSTDEVP:
						this.DSTDEVP(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DVAR:
						this.DVAR(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DVARP:
						this.DVARP(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DCOUNTA:
						this.DCOUNTA(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DGET:
						this.DGET(spreadContext, ref criteriaTable);
						return true;
					case BuiltinFunction.DPRODUCT:
						this.DPRODUCT(spreadContext, ref criteriaTable);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Multiplies number, date and time-span field values of matching rows, skipping other
		/// types. With no such value the result is 0, not 1. The first error value becomes the
		/// context error and ends the scan.
		/// </summary>
		private void DPRODUCT(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double product = 1.0;
			bool hasValue = false;
			while (criteriaTable.MoveNext(context))
			{
				ValueType valueType = criteriaTable.Current._valueType;
				if (valueType != ValueType.Number)
				{
					if (valueType == ValueType.Error)
					{
						context.Error = criteriaTable.Current._error;
						return;
					}
					if (valueType == ValueType.Date)
					{
						hasValue = true;
						product *= CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible);
					}
					else if (valueType == ValueType.TimeSpan)
					{
						hasValue = true;
						product *= CalcHelper.ToNumber(criteriaTable.Current._timeSpan);
					}
				}
				else
				{
					hasValue = true;
					product *= criteriaTable.Current._number;
				}
			}
			criteriaTable.Current.SetValue(context, hasValue ? product : 0.0);
		}

		/// <summary>
		/// Population variance from the running sums: (n·Σx² − (Σx)²)/n². Example: values 2 and 4
		/// give n=2, Σx=6, Σx²=20, so (40−36)/4 = 1. Math.Max clamps any negative result from
		/// floating-point cancellation to 0.
		/// </summary>
		private void DVARP(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum;
			double sum2;
			int count;
			this.D_SUM_SUM2_COUNT(context, ref criteriaTable, out sum, out sum2, out count);
			if (count == 0)
			{
				context.Error = CalcError.DivisionByZero;
				return;
			}
			criteriaTable.Current.SetValue(context, Math.Max(0.0, ((double)count * sum2 - sum * sum) / (double)count / (double)count));
		}

		/// <summary>
		/// Sample variance divides by n(n−1), so it needs at least two values. Values 2 and 4 give
		/// (40−36)/2 = 2.
		/// </summary>
		private void DVAR(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum;
			double sum2;
			int count;
			this.D_SUM_SUM2_COUNT(context, ref criteriaTable, out sum, out sum2, out count);
			if (count < 2)
			{
				context.Error = CalcError.DivisionByZero;
				return;
			}
			criteriaTable.Current.SetValue(context, Math.Max(0.0, ((double)count * sum2 - sum * sum) / (double)count / (double)(count - 1)));
		}

		/// <summary>
		/// Square root of the population variance; values 2 and 4 give 1.
		/// </summary>
		private void DSTDEVP(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum;
			double sum2;
			int count;
			this.D_SUM_SUM2_COUNT(context, ref criteriaTable, out sum, out sum2, out count);
			if (count == 0)
			{
				context.Error = CalcError.DivisionByZero;
				return;
			}
			criteriaTable.Current.SetValue(context, Math.Sqrt(Math.Max(0.0, ((double)count * sum2 - sum * sum) / (double)count / (double)count)));
		}

		/// <summary>
		/// Square root of the sample variance; values 2 and 4 give √2 ≈ 1.414.
		/// </summary>
		private void DSTDEV(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum;
			double sum2;
			int count;
			this.D_SUM_SUM2_COUNT(context, ref criteriaTable, out sum, out sum2, out count);
			if (count <= 1)
			{
				context.Error = CalcError.DivisionByZero;
				return;
			}
			criteriaTable.Current.SetValue(context, Math.Sqrt(Math.Max(0.0, ((double)count * sum2 - sum * sum) / ((double)count * ((double)count - 1.0)))));
		}

		/// <summary>
		/// Gathers count, Σx and Σx² for the variance and deviation functions. Dates and time spans
		/// count as their numeric values; other types are skipped. On an error value it sets the
		/// context error and returns with the sums gathered so far.
		/// </summary>
		private void D_SUM_SUM2_COUNT(SpreadEvaluationContext context, ref CriteriaTable criteriaTable, out double sum, out double sum2, out int count)
		{
			sum = 0.0;
			sum2 = 0.0;
			count = 0;
			while (criteriaTable.MoveNext(context))
			{
				switch (criteriaTable.Current._valueType)
				{
				case ValueType.Number:
				{
					double number;
					sum += (number = criteriaTable.Current._number);
					sum2 += number * number;
					count++;
					break;
				}
				case ValueType.Error:
					context.Error = criteriaTable.Current._error;
					return;
				case ValueType.Date:
				{
					double dateNumber;
					sum += (dateNumber = CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible));
					sum2 += dateNumber * dateNumber;
					count++;
					break;
				}
				case ValueType.TimeSpan:
				{
					double timeSpanNumber;
					sum += (timeSpanNumber = CalcHelper.ToNumber(criteriaTable.Current._timeSpan));
					sum2 += timeSpanNumber * timeSpanNumber;
					count++;
					break;
				}
				}
			}
		}

		/// <summary>
		/// Starts at negative infinity so any value replaces it. If no number, date or time span
		/// matches, negative infinity survives and the result becomes 0.
		/// </summary>
		private void DMAX(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double max = double.NegativeInfinity;
			while (criteriaTable.MoveNext(context))
			{
				ValueType valueType = criteriaTable.Current._valueType;
				if (valueType != ValueType.Number)
				{
					if (valueType == ValueType.Error)
					{
						context.Error = criteriaTable.Current._error;
						return;
					}
					double converted;
					if (valueType == ValueType.Date)
					{
						if ((converted = CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible)) > max)
						{
							max = converted;
						}
					}
					else if (valueType == ValueType.TimeSpan && (converted = CalcHelper.ToNumber(criteriaTable.Current._timeSpan)) > max)
					{
						max = converted;
					}
				}
				else
				{
					double number = criteriaTable.Current._number;
					if (number > max)
					{
						max = number;
					}
				}
			}
			criteriaTable.Current.SetValue(context, (max == double.NegativeInfinity) ? 0.0 : max);
		}

		/// <summary>
		/// Mirrors DMAX from positive infinity. If no number, date or time span matches, the result
		/// is 0.
		/// </summary>
		private void DMIN(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double min = double.PositiveInfinity;
			while (criteriaTable.MoveNext(context))
			{
				ValueType valueType = criteriaTable.Current._valueType;
				if (valueType != ValueType.Number)
				{
					if (valueType == ValueType.Error)
					{
						context.Error = criteriaTable.Current._error;
						return;
					}
					double converted;
					if (valueType == ValueType.Date)
					{
						if ((converted = CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible)) < min)
						{
							min = converted;
						}
					}
					else if (valueType == ValueType.TimeSpan && (converted = CalcHelper.ToNumber(criteriaTable.Current._timeSpan)) < min)
					{
						min = converted;
					}
				}
				else
				{
					double number = criteriaTable.Current._number;
					if (number < min)
					{
						min = number;
					}
				}
			}
			criteriaTable.Current.SetValue(context, (min == double.PositiveInfinity) ? 0.0 : min);
		}

		/// <summary>
		/// Averages number, date and time-span values. Example: matches 3, 5 and a text cell give
		/// 8/2 = 4. No qualifying value gives a division-by-zero error.
		/// </summary>
		private void DAVERAGE(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum = 0.0;
			int count = 0;
			while (criteriaTable.MoveNext(context))
			{
				switch (criteriaTable.Current._valueType)
				{
				case ValueType.Number:
					sum += criteriaTable.Current._number;
					count++;
					break;
				case ValueType.Error:
					context.Error = criteriaTable.Current._error;
					return;
				case ValueType.Date:
					sum += CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible);
					count++;
					break;
				case ValueType.TimeSpan:
					sum += CalcHelper.ToNumber(criteriaTable.Current._timeSpan);
					count++;
					break;
				}
			}
			if (count == 0)
			{
				context.Error = CalcError.DivisionByZero;
				return;
			}
			criteriaTable.Current.SetValue(context, sum / (double)count);
		}

		/// <summary>
		/// Sums number, date and time-span values of matching rows. No match gives 0, and an error
		/// value stops the scan.
		/// </summary>
		private void DSUM(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			double sum = 0.0;
			while (criteriaTable.MoveNext(context))
			{
				switch (criteriaTable.Current._valueType)
				{
				case ValueType.Number:
					sum += criteriaTable.Current._number;
					break;
				case ValueType.Error:
					context.Error = criteriaTable.Current._error;
					return;
				case ValueType.Date:
					sum += CalcHelper.ToNumber(criteriaTable.Current._date, context.Date1904, context.ExcelDateTimeCompatible);
					break;
				case ValueType.TimeSpan:
					sum += CalcHelper.ToNumber(criteriaTable.Current._timeSpan);
					break;
				}
			}
			criteriaTable.Current.SetValue(context, sum);
		}

		/// <summary>
		/// Counts matching rows whose field cell is not empty, so text, booleans and error values
		/// are counted too.
		/// </summary>
		private void DCOUNTA(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			int count = 0;
			while (criteriaTable.MoveNext(context))
			{
				if (criteriaTable.Current._valueType != ValueType.Nothing)
				{
					count++;
				}
			}
			criteriaTable.Current.SetValue((double)count);
		}

		/// <summary>
		/// Counts only number, date and time-span values. Error values are neither counted nor stop
		/// the scan.
		/// </summary>
		private void DCOUNT(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			int count = 0;
			while (criteriaTable.MoveNext(context))
			{
				switch (criteriaTable.Current._valueType)
				{
				case ValueType.Number:
				case ValueType.Date:
				case ValueType.TimeSpan:
					count++;
					break;
				}
			}
			criteriaTable.Current.SetValue((double)count);
		}

		/// <summary>
		/// Needs exactly one matching row. The first MoveNext leaves that row's field value in
		/// Current as the result. A second match sets NumericOverflow, and no match sets
		/// InvalidValue.
		/// </summary>
		private void DGET(SpreadEvaluationContext context, ref CriteriaTable criteriaTable)
		{
			if (criteriaTable.MoveNext(context))
			{
				if (criteriaTable.MoveNext(context))
				{
					context.Error = CalcError.NumericOverflow;
				}
				return;
			}
			context.Error = CalcError.InvalidValue;
		}

		/// <summary>
		/// Orders criteria columns by mapped database column. Unmapped columns (-1) come first, and
		/// columns sharing a database column become adjacent, which lets MoveNext read each
		/// database cell once per row.
		/// </summary>
		private sealed class ColumnComparer : IComparer<Column>
		{
			public int Compare(DxxxFunctionExpression.Column x, DxxxFunctionExpression.Column y)
			{
				return x.Index - y.Index;
			}

			public static DxxxFunctionExpression.ColumnComparer Default = new DxxxFunctionExpression.ColumnComparer();
		}

		/// <summary>
		/// Holds the parsed criteria grid and a cursor over database rows. It is passed by ref so
		/// that cursor state advanced by MoveNext persists through each aggregate's loop.
		/// </summary>
		private struct CriteriaTable
		{
			/// <summary>
			/// First reads the criteria header row as names and each lower row as parsed Criteria.
			/// Then it maps the database headers to columns and resolves the field column. On
			/// return, _criteriaColumns is sorted by database column, and _mappedColumnIndexes
			/// holds each entry's original criteria offset.
			/// </summary>
			public void AnalyzeCriterias(SpreadEvaluationContext context, string field, int fieldIndex, WorksheetBase criteriaWorksheet, ref RangeReference criteriaRef, WorksheetBase databaseWorksehet, ref RangeReference databaseRef, Value result)
			{
				this._worksheet = databaseWorksehet;
				this._criteriaWorksheet = criteriaWorksheet;
				int row = criteriaRef.Row;
				int column = criteriaRef.Column;
				int row2 = criteriaRef.Row2;
				int column2 = criteriaRef.Column2;
				int rowCount = row2 - row + 1;
				// Example: criteria A1:B3 gives columnCount 2 and _criteriaRowCount 2, since the
				// header row is excluded.
				int columnCount = column2 - column + 1;
				// _mappedColumnIndexes keeps each criteria column's original offset through the sort.
				this._criteriaColumns = new DxxxFunctionExpression.Column[columnCount];
				this._mappedColumnIndexes = new int[columnCount];
				this._criteriaRowCount = rowCount - 1;
				this._criteriaLeftColumn = criteriaRef.Column;
				this._criteriaTopRow = row + 1;
				// Current also serves as scratch space for reading header and criteria cells here.
				this.Current = result ?? new Value();
				WorksheetDataStorage dataStorage = criteriaWorksheet._dataStorage;
				int lastColumnIndex = column - 1;
				ColumnData data;
				int nextColumn;
				// Only non-empty columns of the criteria sheet are visited; skipped columns are
				// filled in as empty criteria columns.
				long key = dataStorage.NextNonEmptyQuickAccessKey(lastColumnIndex, out data, out nextColumn);
				while (nextColumn <= column2 && nextColumn != -1)
				{
					int columnOffset = nextColumn - column;
					// After a gap, the first skipped offset gets an empty column and the rest
					// share its array. Example: criteria columns 1..5 with data only in 1 and 4
					// leaves offsets 1 and 2 empty.
					if (++lastColumnIndex != nextColumn)
					{
						int emptyOffset = lastColumnIndex - column;
						this.GenerateEmptyColumn(emptyOffset);
						int copyOffset = emptyOffset;
						while (++copyOffset < columnOffset)
						{
							this._criteriaColumns[copyOffset] = this._criteriaColumns[emptyOffset];
						}
					}
					data.GetValue(context, row, this.Current, false);
					this._criteriaColumns[columnOffset].Name = this.Current.GetText(context, true);
					Criteria[] criterias = this._criteriaColumns[columnOffset].Criterias = new Criteria[this._criteriaRowCount];
					for (int i = row + 1; i <= row2; i++)
					{
						int criteriaIndex = i - (row + 1);
						// Text criteria in this cell compare case-insensitively under the current
						// culture.
						criterias[criteriaIndex]._stringComparison = StringComparison.CurrentCultureIgnoreCase;
						Expression expression = data.GetExpression(i);
						// A cell is parsed once here unless it meets three conditions: inside an
						// array formula, with more than one criteria row, and holding a formula
						// with a relative reference. Such cells are marked and re-evaluated for
						// each database row in MoveNext.
						if (expression is null || !context.IsCalculatingArrayFormula || row + 1 == row2 || !expression.ContainsRelativeReference())
						{
							data.GetValue(context, i, this.Current, false);
							criterias[criteriaIndex].Parse(this.Current, context, Criteria.DefaultOperator.And);
						}
						else
						{
							criterias[criteriaIndex]._requiresReEvaluating = true;
						}
					}
					lastColumnIndex = nextColumn;
					key = dataStorage.NextNonEmptyQuickAccessKey(key, out data, out nextColumn);
				}
				// Fills trailing criteria columns after the last non-empty one with a shared empty
				// column.
				if (lastColumnIndex != column2)
				{
					int emptyOffset = lastColumnIndex - column + 1;
					this.GenerateEmptyColumn(emptyOffset);
					int copyOffset = emptyOffset;
					int lastOffset = column2 - column;
					while (++copyOffset <= lastOffset)
					{
						this._criteriaColumns[copyOffset] = this._criteriaColumns[emptyOffset];
					}
				}
				// Headers map case-insensitively. Only the first column with a given header is
				// kept, so duplicate headers resolve to the leftmost.
				this._columnNameDict = new Dictionary<string, int>(16, StringComparer.OrdinalIgnoreCase);
				dataStorage = databaseWorksehet._dataStorage;
				this.dFieldColumn = -1;
				int databaseRow = databaseRef.Row;
				this._currentDRow = databaseRow;
				this._dRow = databaseRow;
				this._dRow2 = databaseRef.Row2;
				int databaseColumn2 = databaseRef.Column2;
				lastColumnIndex = databaseRef.Column - 1;
				key = dataStorage.NextNonEmptyQuickAccessKey(lastColumnIndex, out data, out nextColumn);
				while (nextColumn <= databaseColumn2 && nextColumn != -1)
				{
					// A gap among the database columns stands for an empty header. Only the first
					// such column is recorded, and an empty field name selects it.
					if (++lastColumnIndex != nextColumn && !this._columnNameDict.ContainsKey(string.Empty))
					{
						this._columnNameDict.Add(string.Empty, lastColumnIndex);
						if (this.dFieldColumn == -1)
						{
							if (fieldIndex >= 0)
							{
								this.dFieldColumn = fieldIndex + databaseRef.Column;
							}
							else if (field.Length == 0)
							{
								this.dFieldColumn = lastColumnIndex;
							}
						}
					}
					data.GetValue(context, databaseRow, this.Current, false);
					string text = this.Current.GetText(context, true);
					if (!this._columnNameDict.ContainsKey(text))
					{
						this._columnNameDict.Add(text, nextColumn);
						// A numeric field resolves when the first header is added, as database
						// start column plus offset. A named field resolves to the first header
						// whose text matches, ignoring case.
						if (this.dFieldColumn == -1)
						{
							if (fieldIndex >= 0)
							{
								this.dFieldColumn = fieldIndex + databaseRef.Column;
							}
							else if (string.Equals(text, field, StringComparison.OrdinalIgnoreCase))
							{
								this.dFieldColumn = nextColumn;
							}
						}
					}
					lastColumnIndex = nextColumn;
					key = dataStorage.NextNonEmptyQuickAccessKey(key, out data, out nextColumn);
				}
				// An empty column after the last non-empty database column can also supply the
				// empty header.
				if (++lastColumnIndex <= databaseColumn2 && !this._columnNameDict.ContainsKey(string.Empty))
				{
					this._columnNameDict.Add(string.Empty, lastColumnIndex);
					if (this.dFieldColumn == -1)
					{
						if (fieldIndex >= 0)
						{
							this.dFieldColumn = fieldIndex + databaseRef.Column;
						}
						else if (field.Length == 0)
						{
							this.dFieldColumn = lastColumnIndex;
						}
					}
				}
				// Once a field column is found, each criteria column is mapped to the database
				// column with the same header, or to -1 when none exists.
				if (this.dFieldColumn != -1)
				{
					this._fieldColumnData = dataStorage[this.dFieldColumn];
					for (int j = 0; j < this._criteriaColumns.Length; j++)
					{
						int index;
						this._criteriaColumns[j].Index = (this._columnNameDict.TryGetValue(this._criteriaColumns[j].Name, out index) ? index : -1);
						this._mappedColumnIndexes[j] = j;
					}
					// Sorting both arrays together keeps each criteria column paired with its
					// original offset.
					Array.Sort<DxxxFunctionExpression.Column, int>(this._criteriaColumns, this._mappedColumnIndexes, DxxxFunctionExpression.ColumnComparer.Default);
					return;
				}
				// With no field column, the cursor is parked on the last row so that MoveNext
				// returns false at once.
				this._currentDRow = this._dRow2;
			}

			/// <summary>
			/// Builds a column with an empty name and Criteria.None in every row; by name it can
			/// map to an empty-header database column.
			/// </summary>
			private void GenerateEmptyColumn(int columnIndex)
			{
				this._criteriaColumns[columnIndex].Name = string.Empty;
				Criteria[] criterias = this._criteriaColumns[columnIndex].Criterias = new Criteria[this._criteriaRowCount];
				for (int i = 0; i < this._criteriaRowCount; i++)
				{
					criterias[i] = Criteria.None;
				}
			}

			/// <summary>
			/// Advances from the header toward _dRow2 until some criteria row has every column
			/// matched, loads the field cell into Current and returns true. It returns false once
			/// the last database row is passed.
			/// </summary>
			public bool MoveNext(SpreadEvaluationContext context)
			{
				if (this._currentDRow >= this._dRow2)
				{
					return false;
				}
				WorksheetDataStorage worksheetDataStorage = this._worksheet._dataStorage;
				WorksheetDataStorage dataStorage = this._criteriaWorksheet._dataStorage;
				WorksheetBase criteriaWorksheet = this._criteriaWorksheet;
				// value is a pooled scratch cell, and criteriaValue is allocated at most once.
				// Every exit releases one or two pooled values to match what was taken.
				Value value = context.AllocValue();
				Value criteriaValue = null;
				Criteria[] criterias = null;
				int criteriaLeftColumn = this._criteriaLeftColumn;
				int criteriaTopRow = this._criteriaTopRow;
				do
				{
					this._currentDRow++;
					for (int i = 0; i < this._criteriaRowCount; i++)
					{
						int columnIndex = -1;
						bool isMatched = true;
						for (int j = 0; j < this._criteriaColumns.Length; j++)
						{
							criterias = this._criteriaColumns[j].Criterias;
							// Columns are sorted by database index, so the database cell is reread
							// only when the index changes.
							if (columnIndex != this._criteriaColumns[j].Index)
							{
								columnIndex = this._criteriaColumns[j].Index;
								ColumnData columnData = worksheetDataStorage[columnIndex];
								if (columnData != null)
								{
									columnData.GetValue(context, this._currentDRow, value, false);
								}
								else
								{
									value._valueType = ValueType.Nothing;
								}
							}
							// Re-evaluates the criteria formula as if it sat offset by the
							// database row's distance from the header, so relative references
							// follow each row. Example: with the header on row 10, data row 12
							// evaluates criteria row r at r+1.
							if (criterias[i]._requiresReEvaluating)
							{
								int criteriaColumn = this._mappedColumnIndexes[j] + criteriaLeftColumn;
								ColumnData criteriaColumnData = dataStorage[criteriaColumn];
								int criteriaRow = i + criteriaTopRow;
								if (criteriaValue is null)
								{
									criteriaValue = context.AllocValue();
								}
								Expression expression = criteriaColumnData.GetExpression(criteriaRow);
								context.EnterContext(criteriaWorksheet, criteriaRow + this._currentDRow - this._dRow - 1, criteriaColumn, true);
								expression.EvaluateCore(context, criteriaValue, true);
								context.ExitContext(true);
								criterias[i].Parse(criteriaValue, context, Criteria.DefaultOperator.And);
							}
							// A criteria header with no matching database column fails its row.
							// The exceptions are an empty criteria and a numeric criteria other
							// than 0.
							if (this._criteriaColumns[j].Index == -1)
							{
								ValueType filterValueType = criterias[i].FilterValueType;
								if (filterValueType != ValueType.Nothing && (filterValueType != ValueType.Number || criterias[i].Value._number == 0.0))
								{
									isMatched = false;
									break;
								}
							}
							else if (criterias[i].Operator != CriteriaOperatorType.None && !criterias[i].IsMatched(value, context))
							{
								isMatched = false;
								break;
							}
						}
						// Criteria rows are alternatives: the first row whose columns all match
						// accepts this database row.
						if (isMatched)
						{
							if (this._fieldColumnData != null)
							{
								this._fieldColumnData.GetValue(context, this._currentDRow, this.Current, false);
							}
							else
							{
								this.Current._valueType = ValueType.Nothing;
							}
							if (criteriaValue is not null)
							{
								context.DeallocValue(2);
							}
							else
							{
								context.DeallocValue();
							}
							return true;
						}
					}
				}
				while (this._currentDRow < this._dRow2);
				if (criteriaValue is not null)
				{
					context.DeallocValue(2);
				}
				else
				{
					context.DeallocValue();
				}
				return false;
			}

			/// <summary>
			/// Sorted by Index once AnalyzeCriterias finishes.
			/// </summary>
			private DxxxFunctionExpression.Column[] _criteriaColumns;

			/// <summary>
			/// Entry j is the original criteria offset of _criteriaColumns[j]; MoveNext adds it to
			/// _criteriaLeftColumn to locate a cell to re-evaluate.
			/// </summary>
			private int[] _mappedColumnIndexes;

			private Dictionary<string, int> _columnNameDict;

			/// <summary>
			/// Shared with the caller's result: it holds each matched field value and finally the
			/// aggregate.
			/// </summary>
			public Value Current;

			private WorksheetBase _worksheet;

			private WorksheetBase _criteriaWorksheet;

			private ColumnData _fieldColumnData;

			private int _criteriaRowCount;

			private int _criteriaLeftColumn;

			private int _criteriaTopRow;

			/// <summary>
			/// Database header row, used to offset re-evaluated criteria formulas.
			/// </summary>
			private int _dRow;

			/// <summary>
			/// Last database row; the cursor stops here.
			/// </summary>
			private int _dRow2;

			/// <summary>
			/// Cursor row. It starts on the header row, so the first MoveNext examines the first
			/// data row.
			/// </summary>
			private int _currentDRow;

			/// <summary>
			/// Absolute worksheet column of the field, or -1 when unresolved.
			/// </summary>
			internal int dFieldColumn;
		}

		private struct Column
		{
			public Criteria[] Criterias;

			public string Name;

			/// <summary>
			/// Mapped database column for this criteria header, or -1 when no header matches.
			/// </summary>
			public int Index;
		}
	}
}
