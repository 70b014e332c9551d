/*
 * Implements CHOOSEROWS and CHOOSECOLS through one evaluation path, picked by the function id.
 * EvaluateAsMultiCells reads the source array or range first. It then walks every index argument
 * in order and appends one output row per index to a DynamicArrayConstants accumulator through
 * CopyRow or CopyColumn. An index argument may be a scalar, a one-row or one-column array, or a
 * one-row or one-column reference. Chosen columns are gathered as rows and the accumulator is
 * transposed at the end, so both functions share the row-appending code. A bad index or argument
 * shape sets #VALUE! and returns without setting result.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
	/// <summary>
	/// Returns specific rows and columns from an array.
	/// </summary>
	internal sealed class ChooseRows_ColsFunctionExpression : MultiArgumentsFunctionExpression2
	{
		public ChooseRows_ColsFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// always evaluate the first argument as an array formula.
		/// </summary>
		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			// Returns true for every argument index, the index arguments included.
			return true;
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			// Returns false for every argument index.
			return false;
		}

		/// <summary>
		/// Adjusts flags on the precedent nodes that an argument recorded in context.PrecedentNodes
		/// from fromIndex up to toIndexExclusive. This only happens when the source argument is a
		/// direct reference. For the source, its last recorded node is flagged ReferenceOnly unless
		/// it is an anchor cell, while CopyRow and CopyColumn append precedents for the exact rows
		/// or columns they read when rebuild is set. For the index arguments, every recorded node
		/// is flagged AffectToDependencies.
		/// </summary>
		private protected override void ProcessArgumentPrecedents(EvaluationContext context, int argIndex,
			Value argumentResult, int fromIndex, int toIndexExclusive)
		{
			if (argIndex == 0)
			{
				// Acts only when the source recorded at least one node; the decrement then points
				// at the last of them.
				if (fromIndex < toIndexExclusive)
				{
					var arg0 = GetExpression(0);
					if (arg0.IsDirectReferenceExpression(false))
					{
						toIndexExclusive--;
						if ((context.PrecedentNodes[toIndexExclusive].Flags & PrecedentFlags.AnchorCell) == 0)
						{
							context.PrecedentNodes[toIndexExclusive].Flags |= PrecedentFlags.ReferenceOnly;
						}
					}
				}
			}
			else
			{
				var arg0 = GetExpression(0);
				if (arg0.IsDirectReferenceExpression(false))
				{
					context.MarkPrecedents(fromIndex, toIndexExclusive, PrecedentFlags.AffectToDependencies);
				}
			}
		}

		/// <summary>
		/// Appends one source row, chosen by a 1-based index, to array. Positive indices count from
		/// the top and negative ones from the bottom: with maxIndex 5, index 2 maps to offset 1 and
		/// index -1 maps to offset 4. For 0 or a magnitude beyond maxIndex it returns false and
		/// appends nothing. Callers check the index with IsInvalidIndex first.
		/// </summary>
		private bool CopyRow(EvaluationContext context, Value operand, int row, int maxIndex, DynamicArrayConstants array,
			bool rebuild)
		{
			if (row == 0 || row > maxIndex || row < -maxIndex)
			{
				return false;
			}

			if (row > 0)
			{
				row--;
			}
			else
			{
				row += maxIndex;
			}

			// AddRow's return value is used as the destination offset into array._items for the
			// cells copied below.
			int addRow = array.AddRow();
			switch (operand._valueType)
			{
				case ValueType.ValuesArray:
				{
					var av = operand.GetValuesArray();
					int columns = av._columnCount;
					// Values arrays are row-major, so row r of a c-column array starts at r*c. For
					// example, offset 1 of a 3-column array copies items 3 to 5.
					Array.Copy(av._items, row * columns, array._items, addRow, columns);
					break;
				}
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				{
					var rangeRef = operand.GetAccessibleReference(context);
					// Converts the zero-based offset within the range into an absolute row on the
					// reference source.
					row += rangeRef.Row;
					var refSrc = operand.GetReferenceSource(context, 0);
					refSrc.GetValue(context, row, rangeRef.Column, row, rangeRef.Column2, array._items, addRow);
					if (rebuild)
					{
						// Registers only the single row that was read, so after a rebuild the
						// formula depends on the chosen rows rather than on the whole range.
						context.AppendPrecedent(refSrc, row, rangeRef.Column, row, rangeRef.Column2,
							PrecedentFlags.RelativeReference);
					}
					break;
				}
				// A scalar source acts as a 1x1 array: only ±1 is accepted, and the value becomes
				// a one-cell row.
				default:
					array.GetArrayItemRef(addRow, 0).SetPrimitiveValue(operand);
					break;
			}

			return true;
		}

		/// <summary>
		/// Appends one source column, chosen and bounds-checked exactly as in CopyRow, as a new row
		/// of array. EvaluateAsMultiCells transposes these rows back into columns once every index
		/// has been processed.
		/// </summary>
		private bool CopyColumn(EvaluationContext context, Value operand, int column, int maxIndex, DynamicArrayConstants array,
			bool rebuild)
		{
			if (column == 0 || column > maxIndex || column < -maxIndex)
			{
				return false;
			}

			if (column > 0)
			{
				column--;
			}
			else
			{
				column += maxIndex;
			}

			int addRow = array.AddRow();
			switch (operand._valueType)
			{
				case ValueType.ValuesArray:
				{
					var av = operand.GetValuesArray();
					int columns = av._columnCount;
					var src = av._items;
					var dst = array._items;
					int maxcolumn = av.Length;
					// Steps down the column through the row-major items by adding the column count
					// each time. For example, column offset 1 of a 3x3 array copies items 1, 4 and
					// 7.
					while (column < maxcolumn)
					{
						dst[addRow++] = src[column];
						column += columns;
					}

					break;
				}
				case ValueType.Reference:
				case ValueType.AdjustableReference:
				{
					var rangeRef = operand.GetAccessibleReference(context);
					column += rangeRef.Column;
					var refSrc = operand.GetReferenceSource(context, 0);
					// Reads the whole height Row to Row2 of the one absolute column into the new
					// row.
					refSrc.GetValue(context, rangeRef.Row, column, rangeRef.Row2, column, array._items, addRow);
					if (rebuild)
					{
						context.AppendPrecedent(refSrc, rangeRef.Row, column, rangeRef.Row2, column,
							PrecedentFlags.RelativeReference);
					}
					break;
				}
				default:
					array.GetArrayItemRef(addRow, 0).SetPrimitiveValue(operand);
					break;
			}

			return true;
		}

		/// <summary>
		/// Applies the same rule as CopyRow: 0 or a magnitude above maxIndex is invalid.
		/// Int32.MinValue is rejected up front because negating it overflows back to itself, which
		/// would then pass the magnitude test.
		/// </summary>
		private bool IsInvalidIndex(int index, int maxIndex)
		{
			if (index < 0)
			{
				if (index == Int32.MinValue)
				{
					return true;
				}
				index = -index;
			}
			return index == 0 || index > maxIndex;
		}

		protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
		{
			int index;
			bool isChoose_Row = _function._functionId == BuiltinFunction.CHOOSEROWS;
			var exprCount = ExpressionCount;
			Value operand = context.GetValue(startIndex);
			switch (operand._valueType)
			{
				case ValueType.Empty:
				case ValueType.MultiReference:
				case ValueType.Reference3D:
					context.Error = CalcError.Value;
					break;
				default:
				{
					// maxIndex0 is the length of each accumulated row (source width for
					// CHOOSEROWS, height for CHOOSECOLS). maxIndex is how many rows or columns can
					// be chosen. For a 4-row, 3-column source, CHOOSECOLS builds rows of 4 cells
					// and accepts indices ±1 to ±3.
					int maxIndex0 = isChoose_Row ? operand.GetHorizontalCount(context) : operand.GetVerticalCount(context);
					int maxIndex = isChoose_Row ? operand.GetVerticalCount(context) : operand.GetHorizontalCount(context);
					var array = new DynamicArrayConstants(maxIndex0);
					for (int i = 1; i < exprCount; i++)
					{
						Value operand1 = context.GetValue(startIndex + i);
						switch (operand1._valueType)
						{
							case ValueType.ValuesArray:
							{
								var av = operand1.GetValuesArray();
								// An index array must be a single row or a single column. Its
								// items are used in storage order, and repeated indices append the
								// same row again.
								if (av._rowCount != 1 && av._columnCount != 1)
								{
									context.Error = CalcError.Value;
									return;
								}
								else
								{
									var items = av._items;
									for (int j = 0, len = av.Length; j < len; j++)
									{
										index = context.CastToInt(items[j].GetNumber(context));
										if (IsInvalidIndex(index, maxIndex))
										{
											context.Error = CalcError.Value;
											return;
										}

										if (isChoose_Row)
										{
											CopyRow(context, operand, index, maxIndex, array, rebuild);
										}
										else
										{
											CopyColumn(context, operand, index, maxIndex, array, rebuild);
										}
									}
								}

								break;
							}
							case ValueType.Reference:
							case ValueType.AdjustableReference:
							{
								var rangeRef = operand1.GetAccessibleReference(context);
								int rows0 = rangeRef.RowCount, columns0 = rangeRef.ColumnCount;
								if (rows0 != 1 && columns0 != 1)
								{
									context.Error = CalcError.Value;
									return;
								}
								else
								{
									var cv = new CellValue();
									var refSrc = operand1.GetReferenceSource(context, 0);
									// A 1x1 reference also takes this branch. Each cell is read,
									// converted to a number and cast to an int index.
									if (rows0 == 1)
									{
										int rowIndex = rangeRef.Row, column2 = rangeRef.Column2;
										for (int colIndex = rangeRef.Column; colIndex <= column2; colIndex++)
										{
											refSrc.GetValue(context, rowIndex, colIndex, ref cv);
											index = context.CastToInt(cv.GetNumber(context));
											if (IsInvalidIndex(index, maxIndex))
											{
												context.Error = CalcError.Value;
												return;
											}

											if (isChoose_Row)
											{
												CopyRow(context, operand, index, maxIndex, array, rebuild);
											}
											else
											{
												CopyColumn(context, operand, index, maxIndex, array, rebuild);
											}
										}
									}
									else
									{
										int colIndex = rangeRef.Column;
										int row2 = rangeRef.Row2;
										for (int rowIndex = rangeRef.Row; rowIndex <= row2; rowIndex++)
										{
											refSrc.GetValue(context, rowIndex, colIndex, ref cv);
											index = context.CastToInt(cv.GetNumber(context));
											if (IsInvalidIndex(index, maxIndex))
											{
												context.Error = CalcError.Value;
												return;
											}

											if (isChoose_Row)
											{
												CopyRow(context, operand, index, maxIndex, array, rebuild);
											}
											else
											{
												CopyColumn(context, operand, index, maxIndex, array, rebuild);
											}
										}
									}
								}

								break;
							}
							case ValueType.Empty:
							case ValueType.MultiReference:
							case ValueType.Reference3D:
								// These shapes cannot supply indices, so the whole call fails.
								context.Error = CalcError.Value;
								return;
							default:
							{
								// A scalar index argument contributes exactly one row.
								index = context.CastToInt(operand1.GetNumber(context, true));
								if (IsInvalidIndex(index, maxIndex))
								{
									context.Error = CalcError.Value;
									return;
								}

								if (isChoose_Row)
								{
									CopyRow(context, operand, index, maxIndex, array, rebuild);
								}
								else
								{
									CopyColumn(context, operand, index, maxIndex, array, rebuild);
								}

								break;
							}
						}
					}

					// Nothing was appended, for example when only the source argument was given.
					if (array._rowCount == 0 || array._columnCount == 0)
					{
						context.Error = CalcError.Value;
					}
					else
					{
						if (!isChoose_Row)
						{
							// Turns the accumulated rows, one per chosen column, back into
							// columns.
							array.Transpose();
						}
						result.SetValue(array);
					}
					break;
				}
			}
		}
	}
}
