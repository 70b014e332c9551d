/*
 * Evaluates a pivot-data lookup. The first argument names a data field, the second is a reference
 * that must lie inside a pivot table, and any further arguments come in field-name/item pairs. The
 * pairs are sorted into row and column key lists ordered by field Position. The pivot table then
 * writes the matching value into result through ExtractValue. An unmatched reference, unknown
 * field, repeated field, or field that is neither a row nor a column field ends in #REF!.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions {
	internal sealed class GetPivotDataFunctionExpression : MultiArgumentsFunctionExpression2 {
		public GetPivotDataFunctionExpression(Function function, Expression[] args)
			: base(function, args) {
		}

		/// <summary>
		/// Only the first two arguments, the data field name and the pivot reference, are forced to
		/// array evaluation.
		/// </summary>
		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex) {
			return expressionIndex <= 1;
		}

		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild) {
			var argCount = ExpressionCount;
			// Accepts exactly two arguments or an even count above two, so every field name has a
			// paired item; three or five arguments fall through to #REF!.
			if (argCount == 2 || (argCount > 2 && (argCount & 1) == 0)) {
				var text = ((PrimitiveValue)context.GetValue(startIndex)).GetText(context, true);
				var value1 = context.GetValue(startIndex + 1);
				switch (((PrimitiveValue)value1)._valueType) {
					case ValueType.Reference:
					case ValueType.Union:
						// Only a reference whose source is a Worksheet is searched for a pivot
						// table; any other source ends in #REF!.
						if (value1.GetReferenceSource(context, 0) is Worksheet worksheet) {
							var reference = value1.GetReference();
							var pivotTable = worksheet.FindPivotTable(reference.Row, reference.Column, reference.Row2, reference.Column2);
							if (pivotTable != null) {
								var dataField = pivotTable.GetDataField(text);
								if (dataField != null) {
									List<(PivotField Field, Value Value)> rowKeys, columnKeys;
									// With just two arguments, null key lists are passed to
									// ExtractValue instead of empty ones.
									if (argCount == 2) {
										rowKeys = null;
										columnKeys = null;
									} else {
										rowKeys = new List<(PivotField, Value)>();
										columnKeys = new List<(PivotField, Value)>();
										// Steps two at a time: index i holds the field name and i
										// + 1 its item value.
										for (var i = 2; i < argCount; i += 2) {
											var index = startIndex + i;
											var fieldName = ((PrimitiveValue)context.GetValue(index)).GetText(context, true);
											var field = pivotTable.PivotFields[fieldName];
											if (field == null) {
												goto error;
											}
											switch (field.Orientation) {
												case PivotFieldOrientation.Row: {
													// A non-negative position means this field was
													// already given, which is an error; otherwise its
													// complement is the insertion point that keeps the
													// list ordered by Position.
													var pos = BinarySearch(rowKeys, field);
													if (pos >= 0) {
														goto error;
													}
													pos = ~pos;
													var value = context.GetValue(index + 1);
													rowKeys.Insert(pos, (field, value));
												}
													break;
												case PivotFieldOrientation.Column: {
													var pos = BinarySearch(columnKeys, field);
													if (pos >= 0) {
														goto error;
													}
													pos = ~pos;
													var value = context.GetValue(index + 1);
													columnKeys.Insert(pos, (field, value));
												}
													break;
												default:
													goto error;
											}
										}
									}
									var spreadContext = (SpreadEvaluationContext)context;
									// On rebuild, the pivot table's whole layout range is
									// registered as a precedent with the recalculation flag, not
									// just the referenced cells.
									if (rebuild) {
										var layout = pivotTable.Layout;
										var range = layout.Range;
										spreadContext.AppendPrecedent(worksheet, range.Row, range.Column, range.Row2, range.Column2, PrecedentFlags.ContentsReference2 | PrecedentFlags.IsNeededToBeRecalculated);
									}
									pivotTable.ExtractValue(dataField, rowKeys, columnKeys, spreadContext, result);
									return;
								}
							}
						}
						break;
				}
			}
		error:
			context.Error = CalcError.Ref;
		}

		/// <summary>
		/// Searches keys ordered by field Position but matches by object identity. It returns the
		/// found index, or the bitwise complement of the insertion index; an empty list gives -1,
		/// that is ~0. Example: with Positions [1, 4] and a field at 3, mid 0 moves left to 1, then
		/// mid 1 moves right to 0, so ~1 is returned and the field is inserted at index 1.
		/// </summary>
		private int BinarySearch(List<(PivotField Field, Value Value)> rowKeys, PivotField field) {
			int left = 0, right = rowKeys.Count - 1;
			if (left > right) {
				return -1;
			}
			var mid = (left + right) >> 1;
			do {
				var currentField = rowKeys[mid].Field;
				if (ReferenceEquals(currentField, field)) {
					return mid;
				}
				if (currentField.Position < field.Position) {
					left = mid + 1;
				} else {
					right = mid - 1;
				}
				mid = (left + right) >> 1;
			} while (left <= right);
			return ~left;
		}
	}
}
