/*
 * Implements several spreadsheet functions as expression nodes: a probability sum over paired
 * value and probability lists, a product over arguments, ranges and arrays, two quartile variants,
 * and a random-array generator. Each class overrides base-expression hooks that tell the engine
 * which argument indexes may be reduced to a single cell or implicitly intersected. Each class
 * then computes its result from the evaluated values. The probability and quartile functions
 * collect their numbers into the context's shared double buffer: they open a segment, add numbers
 * and restore the saved state afterwards, so the buffer returns to its prior fill. Errors are
 * reported by setting the context's error rather than through the return value.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions {
	/// <summary>
	/// Evaluates the probability-sum function. Arguments 0 and 1 are the value range and the
	/// probability range, argument 2 is the lower bound and an optional argument 3 is the upper
	/// bound.
	/// </summary>
	sealed class ProbFunctionExpression : MultiArgumentsFunctionExpression {
		public ProbFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		/// <summary>
		/// The base evaluation may change the context's single-cell flag; saving and restoring it
		/// leaves the caller's setting intact after this call.
		/// </summary>
		internal override void EvaluateCore(
			EvaluationContext context, Value result, bool allowSpilling) {
			bool old = context._isCalculatingSingleCellFormula;
			base.EvaluateCore(context, result, allowSpilling);
			context._isCalculatingSingleCellFormula = old;
		}

		/// <summary>
		/// Same save-and-restore as EvaluateCore, for the rebuild pass.
		/// </summary>
		internal override void EvaluateRebuild(
			EvaluationContext context, Value result) {
			bool old = context._isCalculatingSingleCellFormula;
			base.EvaluateRebuild(context, result);
			context._isCalculatingSingleCellFormula = old;
		}

		/// <summary>
		/// Only the bound arguments (index 2 and up) may collapse to one cell. The two ranges must
		/// stay whole so their elements can be paired.
		/// </summary>
		internal override bool IsSingleCellAllowable(
			EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			return 1 < expressionIndex;
		}

		/// <summary>
		/// Wrapping and implicit intersection follow the same rule: the two ranges at indexes 0 and
		/// 1 are left as they are.
		/// </summary>
		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return 1 < expressionIndex;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return 1 < expressionIndex;
		}

		/// <summary>
		/// Per-cell re-evaluation is needed only when a bound argument holds a reference;
		/// references in the two ranges do not trigger it because they are read whole.
		/// </summary>
		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) {
			for (int i = 2, length = _arguments.Length; i < length; i++) {
				if (_arguments[i].ContainsReference()) {
					return true;
				}
			}
			return false;
		}

		protected override void EvaluateAsMultiCellsCore(
			EvaluationContext context, int startIndex, ref CellValue result, bool rebuild) {
			// Both range operands must be numbers, arrays or single-area references. An error
			// value propagates, empty, logical, text or multi-area operands give #VALUE!, and 3D
			// multi-references give #REF!.
			Value operand1 = context.GetValue(startIndex);
			switch (operand1._valueType) {
			case ValueType.Error:
				context.Error = ((PrimitiveValue)operand1)._error;
				return;
			case ValueType.Empty:
			case ValueType.Boolean:
			case ValueType.String:
			case ValueType.MultiReference:
				context.Error = CalcError.Value; // Returns #VALUE!
				return;
			case ValueType.MultiReference3D:
				context.Error = CalcError.Reference;
				return;
			}
			Value operand2 = context.GetValue(startIndex +1);
			switch (operand2._valueType) {
			case ValueType.Error:
				context.Error = ((PrimitiveValue)operand2)._error;
				return;
			case ValueType.Empty:
			case ValueType.Boolean:
			case ValueType.String:
			case ValueType.MultiReference:
				context.Error = CalcError.Value; // Returns #VALUE!
				return;
			case ValueType.MultiReference3D:
				context.Error = CalcError.Reference;
				return;
			}
			// Bounds are read directly from Values and only an error is rejected here; conversion
			// to a number happens later through GetNumber.
			Value operand3 = context.Values[startIndex + 2];
			if (operand3._valueType == ValueType.Error) {
				context.Error = ((PrimitiveValue)operand3)._error;
				return;
			}
			double result1 = 0;
			double sum = 0;
			Value operand4;
			// With three arguments operand4 stays null and the upper bound equals the lower bound,
			// so only x values exactly equal to it are counted.
			if (_arguments.Length == 4) {
				operand4 = context.Values[startIndex + 3];
				if (operand4._valueType == ValueType.Error) {
					context.Error = ((PrimitiveValue)operand4)._error;
					return;
				}
			} else {
				operand4 = null;
			}

			// Two consecutive segments are opened: the first receives operand1's numbers (the x
			// values), the second operand2's (the probabilities). dpOptions1 is kept so one
			// Restore at the end drops both segments.
			DoubleArray.State dpOptions1 = context._doubleArray.StartNewSegment();
			context.AddNumbers(operand1, ref GettingNumberOptions.Default);
			DoubleArray.State dpOptions2 = context._doubleArray.StartNewSegment();
			context.AddNumbers(operand2, ref GettingNumberOptions.Default);
			double lowerBound = ((PrimitiveValue)operand3).GetNumber(context, true);
			double upperBound = (ReferenceEquals(operand4, null) ? lowerBound : ((PrimitiveValue)operand4).GetNumber(context, true));
			// Element counts come from the shape (rows times columns) for arrays and references,
			// and are 1 for a scalar. These count cells, not the numbers actually collected.
			int length1 = ValueType.ValuesArray <= operand1._valueType
				? operand1.GetRowCount(context, false) * operand1.GetColumnCount(context) : 1;
			int length2 = ValueType.ValuesArray <= operand2._valueType
				? operand2.GetRowCount(context, false) * operand2.GetColumnCount(context) : 1;
			// Mismatched shapes give #VALUE! when either side is a single referenced cell,
			// otherwise #N/A.
			if (length1 != length2) {
				context.SetErrorDirect(operand1.IsReferredOneCell() || operand2.IsReferredOneCell()
					? CalcError.Value : CalcError.NotApplicable); // Returns #VALUE! or #N/A
			} else if (context.Error == CalcError.None) {
				// The state saved when the second segment opened brackets the first segment, so
				// left is the count of x values. right is the count in the current segment, which
				// holds the probabilities.
				int left = dpOptions2.UsedCount - dpOptions2.StartIndex;
				int right = context._doubleArray.UsedCount - context._doubleArray.StartIndex;
				// A scalar-sized side that yielded no number gives #VALUE!; a larger side with no
				// numbers gives InvalidCalculation.
				if ((length1 == 1 && left == 0) || (length2 == 1 && right == 0)) {
					context.Error = CalcError.Value; // Returns #VALUE!
				} else if (left == 0 || right == 0) {
					context.Error = CalcError.InvalidCalculation;
				} else {
					// If text or blanks were skipped on either side, the collected counts differ
					// from the shapes. The error is recorded, yet the loop below still walks left
					// pairs by position.
					if (left != length1 || right != length2) {
						context.Error = CalcError.NonBreakingSpace;
					}
					double[] doubles = context._doubleArray.Values;
					// Each probability must lie in (0, 1], and x contributes its p when lowerBound
					// <= x <= upperBound. Example: x = {1, 2, 3} and p = {0.2, 0.5, 0.3} with
					// bounds 2 and 3 give 0.5 + 0.3 = 0.8; with only the bound 2 the result is
					// 0.5.
					for (int i = 0; i < left; i++) {
						double x = doubles[i + dpOptions2.StartIndex];
						double p = doubles[i + context._doubleArray.StartIndex];
						if (p <= 0.0 || 1.0 < p) {
							context.Error = CalcError.NonBreakingSpace;
							// Restoring to dpOptions1 before the early return releases both
							// segments, as at the normal exit.
							context._doubleArray.Restore(ref dpOptions1);
							return;
						}
						if (lowerBound <= x && x <= upperBound) {
							result1 += p;
						}
						sum += p;
					}
					// The probabilities must add up to exactly 1.0, with no tolerance; only then
					// is the in-range sum stored as the result.
					if (sum != 1.0) {
						context.Error = CalcError.NonBreakingSpace;
					} else {
						result.SetValue(context, result1);
					}
				}
			}
			context._doubleArray.Restore(ref dpOptions1);
		}
	}

	/// <summary>
	/// Evaluates the product function over any number of arguments. Every argument is read whole,
	/// with no single-cell wrapping or implicit intersection.
	/// </summary>
	sealed class ProductFunctionExpression : MultiArgumentsFunctionExpression {
		public ProductFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return false;
		}

		/// <summary>
		/// The formula is exported as an array formula when any argument carries an explicit
		/// implicit-intersection operator.
		/// </summary>
		internal override bool ShouldExportAsArray(int contextRow, int contextColumn) {
			for (int i = 0, length = ExpressionCount; i < length; i++) {
				if (GetExpression(i).IsImplicitIntersectionOperatorAdded()) {
					return true;
				}
			}
			return false;
		}

		internal override void EvaluateCore(
			EvaluationContext context, Value result, bool allowSpilling) {
			EvaluateCoreInternal(context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			EvaluateCoreInternal(context, result, true);
		}

		/// <summary>
		/// Inside an array formula, the context is asked for single-cell evaluation while the
		/// arguments are computed, and the previous flag value is put back afterwards. Outside an
		/// array formula the flag is left untouched.
		/// </summary>
		void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild) {
			bool old = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
			result.SetValue(context, Calculate(context, result, _arguments, 0,
				ref GettingNumberOptions.Default, rebuild));
			if (context.IsCalculatingArrayFormula) {
				context._isCalculatingSingleCellFormula = old;
			}
		}

		/// <summary>
		/// Multiplies values already computed and stored in the context, starting at
		/// argumentStartIndex, and stops at the first error. If no argument contributed a number,
		/// the result is 0 rather than 1.
		/// </summary>
		internal static double Calculate(EvaluationContext context,
			int argumentStartIndex, int argumentLength, ref GettingNumberOptions options) {
			double product = 1;
			bool isSet = false;
			for (int i = argumentStartIndex, end = argumentStartIndex + argumentLength; i < end; i++) {
				Value result = context.GetValue(i);
				product = Calculate(context, result, ref options, product, ref isSet);
				if (context.Error != CalcError.None) {
					return product;
				}
			}
			if(!isSet) {
				return 0;
			}
			return product;
		}

		/// <summary>
		/// Evaluates each argument into the shared result value and folds it into the running
		/// product. It stops on an error, or on a circular reference the context is not set to
		/// continue through. Example: 2 and an array {3, "x"} give 6, since non-numeric array items
		/// are skipped.
		/// </summary>
		internal static double Calculate(EvaluationContext context, Value result,
			Expression[] _arguments, int startIndex,
			ref GettingNumberOptions options, bool rebuild) {
			double product = 1;
			bool isSet = false;
			for (int i = startIndex, end = _arguments.Length; i < end; i++) {
				if (rebuild) {
					_arguments[i].EvaluateRebuild(context, result);
				} else {
					_arguments[i].EvaluateCore(context, result, true);
				}
				product = Calculate(context, result, ref options, product, ref isSet);
				if(context._calcError != CalcError.None
					|| !context._continueIfCircular && context._circularDetected) {
					// When stopping early during a rebuild, the remaining arguments are still
					// rebuilt, so every argument gets its rebuild pass even though the result is
					// already decided.
					if (rebuild) {
						for (; ++i < end;) {
							_arguments[i].EvaluateRebuild(context, result);
						}
					}
					return product;
				}
			}
			// isSet stays false when nothing numeric was met, such as a range holding only blanks
			// or text; the function then returns 0.
			if (!isSet) {
				return 0;
			}
			return product;
		}

		/// <summary>
		/// Folds one evaluated value into product and sets isSet once a number is consumed. The
		/// caller checks context.Error afterwards.
		/// </summary>
		internal static double Calculate(EvaluationContext context, Value result,
			ref GettingNumberOptions options, double product, ref bool isSet) {
			// With AllowOnlyReference, any value type ordered before Reference is rejected with 0.
			// The error is the value's own error if it is one, otherwise #VALUE!.
			if (options.AllowOnlyReference && result._valueType < ValueType.Reference) {
				if (result._valueType == ValueType.Error) {
					context.Error = ((PrimitiveValue)result)._error;
				} else {
					context.Error = CalcError.Value;
				}
				return 0;
			}
			switch (result._valueType) {
			case ValueType.Error:
				context.Error = ((PrimitiveValue)result)._error;
				return product;
			// A single-area reference is multiplied over its accessible range, on the value's own
			// sheet, or on the context's sheet when the value has none.
			case ValueType.Reference:
			case ValueType.AdjustableReference:
			case ValueType.Reference3D: {
				RangeReference reference = result.GetAccessibleReference(context);
				product *= Product(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
					reference.Row, reference.Column,
					reference.Row2, reference.Column2, out _, ref options, ref isSet);
				break;
			}
			case ValueType.MultiReference: {
				WorksheetBase refSource = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
				for (int i = 0, length = result.ReferenceCount; i < length; i++) {
					RangeReference reference = result.GetAccessibleMultiReference(context, i);
					product *= Product(context, refSource,
						reference.Row, reference.Column,
						reference.Row2, reference.Column2, out _, ref options, ref isSet);
				}
				break;
			}
			// A 3D reference is walked sheet by sheet from Start3DReferenceIndex to
			// End3DReferenceIndex inclusive, each sheet contributing its product over the same
			// area.
			case ValueType.MultiReference3D: {
				for (int i = result.Start3DReferenceIndex, end = result.End3DReferenceIndex; i <= end; i++) {
					WorksheetBase refSource = (WorksheetBase)context.GetReferenceSource(i);
					RangeReference reference = result.GetAccessibleReference3D(context, refSource);
					product *= Product(context, refSource,
						reference.Row, reference.Column,
						reference.Row2, reference.Column2, out _, ref options, ref isSet);
				}
				break;
			}
			case ValueType.ValuesArray:
				product *= Product(context, result.GetValuesArray(), out _, ref isSet);
				break;
			// Any other scalar is converted with GetNumber and marks isSet, so a literal 0 yields
			// 0 through the multiplication, not through the empty fallback.
			default:
				product *= ((PrimitiveValue)result).GetNumber(context, true);
				isSet = true;
				break;
			}
			return product;
		}

		/// <summary>
		/// Only numeric items are multiplied and counted, and items of other types are skipped. The
		/// first error item sets the context error and returns 0.
		/// </summary>
		static double Product(EvaluationContext context, ArrayConstants valuesArray, out double count, ref bool isSet) {
			CellValue[] arrayItems = valuesArray.GetArrayItems();
			double r = 1;
			count = 0;
			for (int i = 0, length = valuesArray.Length; i < length; i++) {
				switch (arrayItems[i]._valueType) {
				case ValueType.Error:
					context.Error = arrayItems[i]._error;
					return 0;
				case ValueType.Number:
					break;
				default:
					continue;
				}
				isSet = true;
				r *= arrayItems[i]._number;
				count += 1;
			}
			return r;
		}

		/// <summary>
		/// Multiplies the numeric cells of a rectangle on one sheet and reports the number of
		/// consumed cells in count. InitAggregateFunction returns the start row of the first block,
		/// its end in rowIndex, and a layout used to step over hidden rows unless AllowHidden is
		/// set.
		/// </summary>
		static double Product(EvaluationContext context, WorksheetBase worksheet,
			int row, int column, int row2, int column2, out double count,
			ref GettingNumberOptions options, ref bool isSet) {
			bool continueIfCircular = context._continueIfCircular;
			// If a circular reference was already found and evaluation should not continue through
			// it, no cell is read and 0 is returned.
			if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected) {
				count = 0;
				return 0;
			}
			row = AggregateFunctionExpression.InitAggregateFunction(
				worksheet, row, row2, ref options, out int rowIndex, out var layout);
			double product = 1;
			count = 0;

			ColumnDataJumper jumper = default;
			bool spillEnabled = context._enableSpilledArray;
			while (rowIndex <= row2) {
				// With spilling enabled, the whole block is calculated up front instead of formula
				// by formula below. A circle found at this point stops the scan with 0.
				if(spillEnabled) {
					worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, row, column, rowIndex, column2,
						true, true, true, false);
					if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected) {
						return 0;
					}
				}
				ColumnData columnData = jumper.Init(worksheet, column, column2, row, rowIndex, false, options.AllowAggregateFunctions);
				while (columnData != null) {
					// Each block holds cells of one data type. Numeric-like blocks are multiplied
					// by the helper in one step, and count grows by the block length.
					while (jumper.MoveNextBlock()) {
						switch (jumper.DataType) {
						default: {
							product *= ColumnDataJumperHelper.Product(ref jumper,
								context._date1904, context.ExcelDateTimeCompatible, ref isSet);
							count += jumper.Length;
							break;
						}
						case ColumnData.DataType.Empty:
						case ColumnData.DataType.Object:
						case ColumnData.DataType.Boolean:
						case ColumnData.DataType.String:
						case ColumnData.DataType.InternedString: {
							break;
						}
						// Stored error cells are skipped unless IncludeError is set. Otherwise the
						// reported error is computed from the cell's position in the area, and the
						// scan ends.
						case ColumnData.DataType.Error: {
							if (!options.IncludeError) {
								break;
							}
							context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper,
								worksheet, row, columnData.ColumnIndex + 1,
								jumper.RowIndex - 1, column2, jumper.RowIndex,
								(CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);
							// Note: To avoid finalize process of DataStorage.
							if (jumper._isUsedDataBinding) {
								jumper.ColumnData.ReleaseInternedStrings();
							}
							return product;
						}
						// Formula cells are handled one by one because each may hold a different
						// result type.
						case ColumnData.DataType.Formula: {
							CalcError error;
							int length, arrayIndex, rowIndexInner;
							SpreadEvaluationContext evalContext = (SpreadEvaluationContext)context;
							FormulaData[] formulaDataHeap = columnData._formulaDataHeap.Values;
							ExpressionRange[] ranges = options.AllowAggregateFunctions
								? null : worksheet._workbookSet._calcEngine._expressionRanges;
							for (rowIndexInner = jumper.RowIndex, arrayIndex = jumper.ArrayIndex,
								length = arrayIndex + jumper.Length;
								arrayIndex < length; arrayIndex++, rowIndexInner++) {
								// When aggregate functions are not allowed, formulas whose
								// expression contains one are left out of the product.
								if (!options.AllowAggregateFunctions &&
									ranges[formulaDataHeap[arrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction()) {
									continue;
								}
								// Without spilling, each formula is calculated on demand here. The
								// return value selects either the circular-reference handling
								// below or an immediate exit with 0.
								if (false == spillEnabled) {
									switch (formulaDataHeap[arrayIndex].EnsureCalculated(
										evalContext, columnData, rowIndexInner)) {
									case 1:
										if (context._detectingCircularReferences) {
											// Note: To avoid finalize process of DataStorage.
											if (jumper._isUsedDataBinding) {
												jumper.ColumnData.ReleaseInternedStrings();
											}
											if (options.IncludeError) {
												CalcError error3 = formulaDataHeap[arrayIndex]._valueType == FormulaData.ValueType.Error
													|| formulaDataHeap[arrayIndex]._valueType == FormulaData.ValueType.SpilledArrayError
													? formulaDataHeap[arrayIndex].Error : CalcError.None;
												// When scanning continues past the circle, a copy of
												// the jumper is passed, so any change the ref call
												// makes lands on the copy and the live jumper keeps
												// its place.
												if(continueIfCircular) {
													ColumnDataJumper jumper2 = jumper;
													error3 = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper2,
														worksheet, row, columnData.ColumnIndex + 1,
														rowIndexInner - 1, column2, rowIndexInner, error3);
												} else {
													error3 = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper,
														worksheet, row, columnData.ColumnIndex + 1,
														rowIndexInner - 1, column2, rowIndexInner, error3);
												}
												// An error that survives the compatibility check is
												// reported; otherwise only the circular flag is set.
												if (error3 != CalcError.None) {
													context.Error = error3;
												} else {
													context._circularDetected = true;
												}
											} else if (context._calcError == CalcError.None) {
												context._circularDetected = true;
											}
											if (continueIfCircular == false) {
												return 0;
											}
										}
										break;
									case 2:
										// Note: To avoid finalize process of DataStorage.
										if (jumper._isUsedDataBinding) {
											jumper.ColumnData.ReleaseInternedStrings();
										}
										return 0;
									}
								}
								// Dates and time spans multiply in their serial-number form, and a
								// Zero result forces the product to 0.
								switch (formulaDataHeap[arrayIndex]._valueType) {
								case FormulaData.ValueType.Number:
									product *= formulaDataHeap[arrayIndex].Value;
									isSet = true;
									continue;
								case FormulaData.ValueType.Date:
									product *= CalcHelper.ToNumber(formulaDataHeap[arrayIndex].Date, context.Date1904, context.ExcelDateTimeCompatible);
									continue;
								case FormulaData.ValueType.TimeSpan:
									product *= CalcHelper.ToNumber(formulaDataHeap[arrayIndex].TimeSpan);
									continue;
								case FormulaData.ValueType.Zero:
									product = 0;
									isSet = true;
									continue;
								case FormulaData.ValueType.Error:
									error = formulaDataHeap[arrayIndex].Error;
									break;
								case FormulaData.ValueType.SpilledArrayError:
									error = CalcError.Spill;
									break;
								// For a spilled array only its first value takes part. Text and
								// logical values are skipped, and a reference there counts as
								// #VALUE!.
								case FormulaData.ValueType.SpilledArray: {
									CellValue cellValue = formulaDataHeap[arrayIndex].ArrayReference.FirstValue;
									switch (cellValue._valueType) {
									case ValueType.Boolean:
									case ValueType.String:
										continue;
									case ValueType.Error:
										error = cellValue._error;
										break;
									case ValueType.Reference:
										error = CalcError.Value;
										break;
									case ValueType.Number:
										product *= cellValue._number;
										isSet = true;
										continue;
									case ValueType.Date:
										product *= CalcHelper.ToNumber(cellValue._date, context.Date1904, context.ExcelDateTimeCompatible);
										continue;
									case ValueType.TimeSpan:
										product *= CalcHelper.ToNumber(cellValue._timeSpan);
										continue;
									default:
										continue;
									}
									if (!options.IncludeError) {
										continue;
									}
									context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper,
										worksheet, row, columnData.ColumnIndex + 1,
										rowIndexInner - 1, column2, rowIndexInner, error);
									// Note: To avoid finalize process of DataStorage.
									if (jumper._isUsedDataBinding) {
										jumper.ColumnData.ReleaseInternedStrings();
									}
									return product;
								}
								default:
									continue;
								}
								// Formula errors, including #SPILL!, stop the scan only when
								// IncludeError is set; otherwise the cell is skipped.
								if (!options.IncludeError) {
									continue;
								}
								context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper,
									worksheet, row, columnData.ColumnIndex + 1,
									rowIndexInner - 1, column2, rowIndexInner, error);
								// Note: To avoid finalize process of DataStorage.
								if (jumper._isUsedDataBinding) {
									jumper.ColumnData.ReleaseInternedStrings();
								}
								return product;
							}
							break;
						}
						}
					}
					// The scan moves to the next column with data in the span; the row block is
					// finished when MoveNextNonEmptyColumn returns null.
					columnData = jumper.MoveNextNonEmptyColumn();
				}
				// With AllowHidden a single block is processed. Otherwise the next visible row
				// block is fetched until none remain.
				if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out row, ref rowIndex, row2, layout)) {
					break;
				}
			}
			return product;
		}
	}
	/// <summary>
	/// Computes a quartile of the numbers in argument 0, with the quart taken from argument 1. It
	/// matches Quartile_IncFunctionExpression except for the last flag passed to
	/// GetPercentileQuartile.
	/// </summary>
	sealed class Quartile_ExcFunctionExpression : TwoArgumentsFunctionExpression {
		public Quartile_ExcFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		/// <summary>
		/// Argument 0 is read whole. Only the quart argument may be reduced to one cell, wrapped or
		/// intersected, and a reference there triggers per-cell re-evaluation.
		/// </summary>
		internal override bool IsSingleCellAllowable(
			EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			return expressionIndex != 0;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return 0 != expressionIndex;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return 0 != expressionIndex;
		}

		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) {
			return SecondArgument.ContainsReference();
		}

		protected override void EvaluateAsMultiCellsCore(
			EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
			var options = GettingNumberOptions.DefaultWithoutDirect;
			result.SetValue(context, Calculate(context, operand1, operand2, ref options));
		}

		/// <summary>
		/// An error in the data argument is returned first, and the quart is converted before any
		/// number is collected. A conversion error leaves the buffer untouched and returns 0.
		/// Otherwise the numbers are gathered in a fresh segment, GetPercentileQuartile works on
		/// it, and the segment is released before returning.
		/// </summary>
		internal static double Calculate(EvaluationContext context, Value operand1, Value operand2, ref GettingNumberOptions options) {
			if (operand1._valueType == ValueType.Error) {
				context.Error = ((PrimitiveValue)operand1)._error;
				return 0;
			}
			double number2 = ((PrimitiveValue)operand2).GetNumber(context, true);
			if (context.Error == CalcError.None) {
				var dpOptions = context._doubleArray.StartNewSegment();
				context.AddNumbers(operand1, ref options);
				double result = context.GetPercentileQuartile(number2, true, true);
				context._doubleArray.Restore(ref dpOptions);
				return result;
			}
			return 0;
		}
	}
	/// <summary>
	/// Same structure as Quartile_ExcFunctionExpression; only the final GetPercentileQuartile flag
	/// differs, being false here.
	/// </summary>
	sealed class Quartile_IncFunctionExpression : TwoArgumentsFunctionExpression {
		public Quartile_IncFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		internal sealed override bool IsSingleCellAllowable(
			EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
			return expressionIndex != 0;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return 0 != expressionIndex;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return 0 != expressionIndex;
		}

		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) {
			return SecondArgument.ContainsReference();
		}

		protected override void EvaluateAsMultiCellsCore(
			EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
			var options = GettingNumberOptions.DefaultWithoutDirect;
			result.SetValue(context, Calculate(context, operand1, operand2, ref options));
		}

		internal static double Calculate(EvaluationContext context, Value operand1, Value operand2, ref GettingNumberOptions options) {
			if (operand1._valueType == ValueType.Error) {
				context.Error = ((PrimitiveValue)operand1)._error;
				return 0;
			}
			double number2 = ((PrimitiveValue)operand2).GetNumber(context, true);
			if (context.Error == CalcError.None) {
				var dpOptions = context._doubleArray.StartNewSegment();
				context.AddNumbers(operand1, ref options);
				double result = context.GetPercentileQuartile(number2, true, false);
				context._doubleArray.Restore(ref dpOptions);
				return result;
			}
			return 0;
		}
	}

	/// <summary>
	/// Random-array function with optional arguments for rows, columns, min, max and a whole-number
	/// flag. Their defaults are 1, 1, 0, 1 and false.
	/// </summary>
	sealed class RandArrayFunctionExpression : MultiArgumentsFunctionExpression {
		public RandArrayFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			EvaluateCore(context, result, true, true);
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
			EvaluateCore(context, result, false, allowSpilling);
		}

		/// <summary>
		/// Arguments are evaluated in order into the same result value, which serves as scratch and
		/// is read into a local after each step; the final value is written last. The rows and
		/// columns arguments use the rebuild variant that also affects dependencies, the others use
		/// plain rebuild. A blank rows, columns, min or max keeps its default.
		/// </summary>
		void EvaluateCore(EvaluationContext context, Value result, bool rebuild, bool allowSpilling) {
			var arguments = _arguments;
			int argumentLength = arguments == null ? 0 : arguments.Length;
			int rows = 1, cols = 1;
			double min = 0;
			double max = 1;
			var wholeNumber = false;
			if (argumentLength > 0) {
				if (rebuild) {
					arguments[0].EvaluateRebuildWithAffectToDependencies(context, result);
				} else {
					arguments[0].EvaluateCore(context, result, true);
				}
				rows = result._valueType == ValueType.Empty ? 1 : context.CastToInt(((PrimitiveValue)result).GetNumber(context, true));
				if (argumentLength > 1) {
					if (rebuild) {
						arguments[1].EvaluateRebuildWithAffectToDependencies(context, result);
					} else {
						arguments[1].EvaluateCore(context, result, true);
					}
					cols = result._valueType == ValueType.Empty ? 1 : context.CastToInt(((PrimitiveValue)result).GetNumber(context, true));
					if (argumentLength > 2) {
						if (rebuild) {
							arguments[2].EvaluateRebuild(context, result);
						} else {
							arguments[2].EvaluateCore(context, result, true);
						}
						if (result._valueType != ValueType.Empty) {
							min = ((PrimitiveValue)result).GetNumber(context, true);
						}
						if (argumentLength > 3) {
							if (rebuild) {
								arguments[3].EvaluateRebuild(context, result);
							} else {
								arguments[3].EvaluateCore(context, result, true);
							}
							if (result._valueType != ValueType.Empty) {
								max = ((PrimitiveValue)result).GetNumber(context, true);
							}
							if (argumentLength > 4) {
								if (rebuild) {
									arguments[4].EvaluateRebuild(context, result);
								} else {
									arguments[4].EvaluateCore(context, result, true);
								}
								wholeNumber = ((PrimitiveValue)result).GetLogical(context, true);
							}
						}
					}
				}
			}

			// Zero or negative sizes give InvalidNumber, and min above max gives #VALUE!. min
			// equal to max is allowed and yields that constant.
			if (rows <= 0 || cols <= 0) {
				context.Error = CalcError.InvalidNumber;
				return;
			}
			if (min > max) {
				context.Error = CalcError.Value;
				return;
			}

			// A 1-by-1 request returns a scalar instead of an array. Example: min 1, max 6, whole
			// numbers and Rand 0.5 give 1 + 0.5 * 5 = 3.5, rounded away from zero to 4.
			if (rows == 1 && cols == 1) {
				var d = min + context.Rand() * (max - min);
				((PrimitiveValue)result).SetValue(wholeNumber ? Math.Round(d, MidpointRounding.AwayFromZero) : d);
				return;
			}

			var r = result.CreateValuesArray(rows, cols);
			var items = r.GetArrayItems();
			var diff = max - min;
			// Each item is drawn independently as min + Rand * diff, and the whole-number flag is
			// tested once outside the loop.
			if (wholeNumber) {
				for (int i = 0; i < items.Length; i++) {
					items[i].SetValue(Math.Round(min + context.Rand() * diff, MidpointRounding.AwayFromZero));
				}
			} else {
				for (int i = 0; i < items.Length; i++) {
					items[i].SetValue(min + context.Rand() * diff);
				}
			}
			result.SetValue(r);
		}
	}
}
