/*
 * Keeps one worksheet column's cells as a block of data entries, each covering a run of rows and
 * pointing into typed heaps such as _formulaDataHeap and _objectHeap. It covers writing formulas,
 * plain values and paste-special arithmetic into those rows, swapping formula results for injected
 * override values and back, and reading or walking entries to mark, calculate or test them.
 * Formula cells link to the calculation engine through an index into its shared _expressionRanges
 * array, stored in each FormulaData slot. StoreExpression either merges a row into a neighbouring
 * range or creates a new one, so heap slots must be reserved before it runs. Range walks start at
 * the entry holding the first row and clip every formula entry to the rows it shares with the
 * request.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
	{
		/// <summary>
		/// Gives rows row..row2 one shared expression during import: it reserves contiguous formula
		/// slots, gets a single expression range index from StoreExpression, and writes that index
		/// into every slot. For row 5 and row2 7 that is three slots all pointing at one range.
		/// </summary>
		internal void SetExpressionRangeDuringImport(int row, int row2, Expression expr)
		{
			CalculationEngine calcEngine = _worksheet._workbookSet._calcEngine;
			int headLength = (_dataBlock.HeadLength == 0) ? 0 : (_dataBlock.HeadLength - 1);
			// Inclusive row count. row2 must not lie below row, because the do-while below always
			// writes at least one slot.
			var length = (row2 - row) + 1;
			// formulaIndex is the heap slot of row; the slots for the following rows come right
			// after it, which is what the loop below relies on.
			var formulaIndex = PrepareMemorySpaceToStorage(row, length, DataType.Formula, ref _formulaDataHeap, true, true, true);

			var expressionIndex = StoreExpression(row, row, expr); // StoreExpression needs ExpressionData, so call this after PrepareMemorySpaceToStorage.
			// Every slot records whether its range belongs to an array formula, together with the
			// range index.
			bool isArrayExpr = expr._exprType == ExpressionTypes.ArrayExpression;
			// Read only after PrepareMemorySpaceToStorage, which takes the heap by ref and may
			// replace it; a copy taken earlier could point at an old array.
			var heap = _formulaDataHeap.Values;
			var exprRanges = calcEngine._expressionRanges;

			int end = formulaIndex + length;
			do
			{
				heap[formulaIndex++].SetExpressionRangeIndex(expressionIndex, isArrayExpr);
			} while (formulaIndex < end);

			// StoreExpression was given only row..row, so the range starts out covering the first
			// row; here its end is stretched to row2, so 5..5 becomes 5..7.
			exprRanges[expressionIndex]._endRow = row2;

			// A range not yet placed in any calc node goes into the untouched node so the engine
			// can pick it up. A range that merged into an existing one keeps the node it already
			// had.
			if (calcEngine._expressionRanges[expressionIndex].CalcNodeType == CalcNodeType.None)
				calcEngine._untouchedCalcNode.AddNewExpressionRange(expressionIndex);
		}

		/// <summary>
		/// Replaces rows row..row2 with an array formula during import but keeps the values already
		/// imported for those rows. They are copied into tempColumnData first, the formula slots
		/// are then built, and each row's old value is read back into its own slot. tempColumnData
		/// is emptied at the end.
		/// </summary>
		internal void OverrideArrayFormulaDuringImport(int row, int row2, Expression expr, ColumnData tempColumnData)
		{
			// CopyTo takes these two arrays by ref; this method does not read them afterwards.
			int[] arr1 = null, arr2 = null;
			var length = (row2 - row) + 1;
			// The existing data is copied to the temporary column.
			CopyTo(tempColumnData, row, row, length, false, CopyRefBehavior.UpdateReferences, true, false, true, null, ref arr1, ref arr2, false, false, false, Worksheet.CopyType.General, PasteSpecialOperation.None);

			// Add the new data.
			var formulaIndex = PrepareMemorySpaceToStorage(row, length, DataType.Formula, ref _formulaDataHeap, true, true, true);
			var expressionIndex = StoreExpression(row, row, expr); // StoreExpression needs ExpressionData, so call this after PrepareMemorySpaceToStorage.
			var calcEngine = _worksheet._workbookSet._calcEngine;
			var heap = _formulaDataHeap.Values;
			var exprRanges = calcEngine._expressionRanges;

			bool isArrayExpr = expr._exprType == ExpressionTypes.ArrayExpression;
			// The range index goes into the first slot before the saved value of row is read into
			// that same slot.
			heap[formulaIndex].SetExpressionRangeIndex(expressionIndex, isArrayExpr);
			tempColumnData.GetValue(row, ref heap[formulaIndex]);
			if (row < row2)
			{
				// The finished first slot serves as the template for every further row. Each row
				// then gets a copy of it, and its own saved value is read over the copy. row is
				// advanced before each read so the temporary row matches the slot: for rows 3..5,
				// slots +1 and +2 read rows 4 and 5.
				var formulaData = heap[formulaIndex++];
				// formulaIndex has already moved past the first slot, so adding row2 - row covers
				// exactly the remaining rows.
				for (int end = formulaIndex + (row2 - row); formulaIndex < end; formulaIndex++)
				{
					heap[formulaIndex] = formulaData;
					tempColumnData.GetValue(++row, ref heap[formulaIndex]);
				}
			}
			exprRanges[expressionIndex]._endRow = row2;
			// The temporary column is disposed and then initialized again, so the caller gets it
			// back empty.
			tempColumnData.Dispose();
			tempColumnData.Initialize();
			// Unlike SetExpressionRangeDuringImport, this adds the range to the untouched node
			// without checking its node type.
			calcEngine._untouchedCalcNode.AddNewExpressionRange(expressionIndex);
		}

		/// <summary>
		/// Returns the expression range index for rows row..row2, whose formula slots must already
		/// exist. It tries to merge with a neighbour: the range just below row2 when row starts its
		/// entry, otherwise the range of the row just above. If the merge fails, it creates a new
		/// range that holds a reference to the expression.
		/// </summary>
		private int StoreExpression(int row, int row2, Expression expression)
		{
			var calcEngine = _worksheet._workbookSet._calcEngine;
			var exprRanges = calcEngine._expressionRanges;
			var dataBlock = _dataBlock;
			// i is the entry that holds row, and r is row's offset inside it; r == 0 means row is
			// the entry's first row.
			var i = GetDataEntryRawIndex(row);
			var r = row - dataBlock.Values[i].RowIndex;
			int idx = 0;
			bool canMerge = true;
			if (r == 0) // if the cell is the head of a group (or an independant group)
			{
				// EndRowIndex is inclusive, so the row below row2 lies inside the entry only when
				// row2 < EndRowIndex. Its slot is ArrayIndex + (row2 - RowIndex) + 1; for an entry
				// over rows 10..20 at slot 100, with row 10 and row2 12, that is slot 103, which
				// holds row 13.
				if (row2 < dataBlock.Values[i].EndRowIndex)
					idx = _formulaDataHeap.Values[dataBlock.Values[i].ArrayIndex + (row2 - dataBlock.Values[i].RowIndex) + 1]._exprRangeIndex;
				else
					canMerge = false;
			}
			else
			{
				// Slot of row - 1, the row directly above, which lies in the same entry because r
				// > 0.
				idx = _formulaDataHeap.Values[dataBlock.Values[i].ArrayIndex + r - 1]._exprRangeIndex;
			}

			// A neighbour is used only when it belongs to this column and MergeRow accepts the
			// row. If, after the merge, the neighbour ends at row and the new block spans more
			// than one row, its end is moved on to row2.
			if (canMerge && exprRanges[idx].Container == this && exprRanges[idx].MergeRow(row, expression))
			{
				// merge with a neighbor or an existing range.
				if (row != row2 && row == exprRanges[idx]._endRow)
					exprRanges[idx]._endRow = row2;
				// A merged range that is not yet attached to the calc graph is first offered to
				// MergeRowToPrecedent. If that fails, the range is marked dirty, and if it is
				// still not attached it is moved to the untouched node so it is not lost.
				if (exprRanges[idx].CalcNodeType < CalcNodeType.Attached)
				{
					if (!calcEngine.MergeRowToPrecedent(idx, row, row2))
					{
						exprRanges[idx].SetDirty(false, true);
						if (exprRanges[idx].CalcNodeType < CalcNodeType.Attached)
							calcEngine.MoveToUntouchedCalcNode(idx);
					}
				}
			}
			else
			{
				// A fresh range is created and takes a reference to the expression object, so the
				// expression's reference count goes up.
				idx = calcEngine.CreateExpressionRange();
				expression.IncreaseRefCount();
				calcEngine._expressionRanges[idx].SetExpression(this, row, row2, expression);
			}
			return idx;
		}

		/// <summary>
		/// Import-time form of StoreExpression for a single row. It looks only at the last entry of
		/// the block (HeadLength - 1, or 0 when the block is empty), so row is expected to fall in
		/// that entry. It merges with the range of the row above when that row is in the same entry
		/// and MergeRow accepts; otherwise it creates a new range.
		/// </summary>
		private int StoreExpressionDuringImport(int row, Expression expression)
		{
			var idx = (_dataBlock.HeadLength == 0) ? 0 : (_dataBlock.HeadLength - 1);
			var r = row - _dataBlock.Values[idx].RowIndex;
			int exprIndex;
			var calcEngine = _worksheet._workbookSet._calcEngine;
			// r == 0 means row opens the entry, so there is no row above it to merge with.
			if (r != 0)
			{
				exprIndex = _formulaDataHeap.Values[_dataBlock.Values[idx].ArrayIndex + r - 1]._exprRangeIndex;
				if (calcEngine._expressionRanges[exprIndex].MergeRow(row, expression))
					return exprIndex;
			}
			exprIndex = calcEngine.CreateExpressionRange();
			expression.IncreaseRefCount();
			calcEngine._expressionRanges[exprIndex].SetExpression(this, row, expression);
			return exprIndex;
		}

		/// <summary>
		/// Always creates a new range for row..row2 and never tries to merge with a neighbour.
		/// </summary>
		private int StoreExpressionWhenAdjusting(int row, int row2, Expression expression)
		{
			var i = GetDataEntryRawIndex(row);
			var exprIndex = _worksheet._workbookSet._calcEngine.CreateExpressionRange();
			expression.IncreaseRefCount();
			_worksheet._workbookSet._calcEngine._expressionRanges[exprIndex].SetExpression(this, row, row2, expression);
			return exprIndex;
		}

		/// <summary>
		/// Applies one pasted FormulaData to count rows starting at row; a count of 0 or less
		/// writes nothing. A single PrimitiveValue holder is passed to every row, so ParseInput,
		/// which takes it by ref, can reuse it across string cells.
		/// </summary>
		public void SetValue(int row, int count, ref FormulaData formulaData, PasteSpecialOperation pasteOperation)
		{
			PrimitiveValue cachedVal = null;
			for (var end = row + count; row < end; row++)
			{
				SetValue(row, ref formulaData, pasteOperation, ref cachedVal);
			}
		}

		/// <summary>
		/// Single-row form; it starts with a fresh, empty parse holder.
		/// </summary>
		public void SetValue(int row, ref FormulaData formulaData, PasteSpecialOperation pasteOperation)
		{
			PrimitiveValue cachedVal = null;
			SetValue(row, ref formulaData, pasteOperation, ref cachedVal);
		}

		/// <summary>
		/// Writes a pasted value into row, or applies paste-special arithmetic to it. The first
		/// switch handles every case that needs no arithmetic and returns; only a Null or Number
		/// paste with an operation gets past it. The second switch turns the current cell into a
		/// number, or rewrites a formula. The last switch combines the two numbers.
		/// </summary>
		private void SetValue(int row, ref FormulaData formulaData, PasteSpecialOperation pasteOperation, ref PrimitiveValue primitiveValue)
		{
			double value;
			switch(formulaData._valueType)
			{
				// Pasting zero: None and Multiply give 0, since x*0 is 0; Divide gives #DIV/0!;
				// Add and Subtract leave the cell as it is, since x±0 is x; any other operation
				// does nothing.
				case FormulaData.ValueType.Zero:
					switch(pasteOperation)
					{
						default: return;
						case PasteSpecialOperation.None:
						case PasteSpecialOperation.Multiply:
							SetValue(row, 0.0);
							return;
						case PasteSpecialOperation.Divide:
							SetValue(row, CalcError.Div0);
							return;
						case PasteSpecialOperation.Add:
						case PasteSpecialOperation.Subtract:
							break;
					}
					return;
				// A Null paste with no operation clears the cell; with an operation it counts as 0
				// in the arithmetic below.
				case FormulaData.ValueType.Null:
					if(pasteOperation == PasteSpecialOperation.None)
					{
						Clear(row, 1, true);
						return;
					}
					value = 0.0;
					break;
				// A number paste with an operation keeps its value for the arithmetic below.
				case FormulaData.ValueType.Number:
					if(pasteOperation == PasteSpecialOperation.None)
					{
						SetValue(row, formulaData.Value);
						return;
					}
					value = formulaData.Value;
					break;
				// Logical and the other non-numeric values only replace the cell when there is no
				// operation. With one they jump to default, which leaves the cell untouched.
				case FormulaData.ValueType.Logical:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.Boolean);
					return;
				case FormulaData.ValueType.Error:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.Error);
					return;
				case FormulaData.ValueType.Text:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.TextValue);
					return;
				// Empty text is written whatever the operation is.
				case FormulaData.ValueType.EmptyText:
					SetValue(row, "");
					return;
				case FormulaData.ValueType.Reference:
					goto default;
				case FormulaData.ValueType.Date:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.Date);
					return;
				case FormulaData.ValueType.TimeSpan:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.TimeSpan);
					return;
				// A spilled array pastes its first value. With an operation, only a numeric first
				// value is wrapped in a new FormulaData and sent through the public overload,
				// which starts with a fresh parse holder; any other first value goes to default.
				case FormulaData.ValueType.SpilledArray:
					if(pasteOperation == PasteSpecialOperation.None)
					{
						SetValue(row, ref formulaData.ArrayReference.FirstValue);
						return;
					}
					ref CellValue cellValue = ref formulaData.ArrayReference.FirstValue;
					if(cellValue._valueType != ValueType.Number)
						goto default;
					var fdata = new FormulaData();
					fdata.SetValue((SpreadEvaluationContext)null, ref cellValue);
					SetValue(row, ref fdata, pasteOperation);
					return;
				case FormulaData.ValueType.SpilledArrayError:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, CalcError.Spill); // #SPILL!
					return;
				case FormulaData.ValueType.Object:
					if(pasteOperation != PasteSpecialOperation.None)
						goto default;
					SetValue(row, formulaData.Obj);
					return;
				// Unknown kinds, and any kind paired with an operation, are ignored unless there
				// is no operation, in which case the cell is cleared.
				default:
					if(pasteOperation == PasteSpecialOperation.None)
						Clear(row, 1, true);
					return;
			}

			// Only a Null paste (value 0) or a Number paste, each with an operation, reaches this
			// point.
			DataType type = GetDataType(row);
			FormulaData cellData;

			switch(type)
			{
				// An empty cell counts as 0: Divide gives 0/value, which is #DIV/0! when value is
				// 0; Multiply gives 0; Subtract gives -value, so pasting 5 gives -5; Add and any
				// other operation give value. A Null paste leaves the cell empty.
				case DataType.Empty:
					if(formulaData._valueType == FormulaData.ValueType.Null)
						return;
					switch(pasteOperation)
					{
						case PasteSpecialOperation.Divide:
							if(value == 0.0)
							{
								SetValue(row, CalcError.Div0);
								return;
							}
							SetValue(row, 0);
							return;
						case PasteSpecialOperation.Multiply:
							SetValue(row, 0);
							return;
						case PasteSpecialOperation.Subtract:
							SetValue(row, -value);
							return;
						default:
							SetValue(row, value);
							return;
					}

				// A single character counts only as a digit. The subtraction is unsigned, so
				// characters below '0' wrap to large numbers and one test rejects both sides: 'A'
				// gives 17 and ' ' gives 4294967280, both above 9, while '7' gives 7.
				case DataType.Char:
					{
						var val = (char)GetValue(row);
						uint t = (uint)(val - '0');
						if(t > 9u)
							return;	// conversion failed.
						cellData = FormulaData.FromNumber(t);
					}
					break;


				// Text joins the arithmetic only when ParseInput, run without formula parsing,
				// accepts it and yields a number. Otherwise the cell is left unchanged.
				case DataType.String:
					{
						cellData = new FormulaData();
						GetValue(row, ref cellData);
						Expression pe;
						int start;
						if(UI.UIHelper.ParseInput((Worksheet)_worksheet, cellData.TextValue, default(bool?), row, ColumnIndex, ref primitiveValue, out pe, out start, UI.ParseInputMode.NoFormula, true, '\0', '\0', false) && primitiveValue._valueType == ValueType.Number)
						{
							// The parsed number replaces the text, so the Value used below is
							// numeric.
							cellData.SetValue(primitiveValue._number);
						}
						else
							return;
					}
					break;

				// These types are read into a FormulaData as stored, and their Value is used as
				// the left-hand operand below.
				case DataType.Boolean:
				case DataType.Error:
				case DataType.DateTime:
				case DataType.Char2:
				case DataType.Char3:
				case DataType.Char4:
				case DataType.Char5:
				case DataType.Char6:
				case DataType.Char7:
					{
						cellData = new FormulaData();
						GetValue(row, ref cellData);
					}
					break;
				// An existing formula is rewritten instead of being evaluated: it is wrapped in
				// parentheses and combined with the pasted constant, so A1+B1 multiplied by 2
				// becomes (A1+B1)*2. Without the parentheses, operator precedence would change the
				// result.
				case DataType.Formula:
					{
						Expression left = GetExpression(row);
						// A Formula-typed row that has no expression is handled like an empty
						// cell.
						if(left == null)
							goto case DataType.Empty;

						left = new ParenthesesExpression(left);
						DoubleExpression right = new DoubleExpression(value);
						switch(pasteOperation)
						{
							default: return;
							case PasteSpecialOperation.Add: left = AddOperatorExpression.Create(left, right); break;
							case PasteSpecialOperation.Divide: left = DivideOperatorExpression.Create(left, right); break;
							case PasteSpecialOperation.Multiply: left = MultiplyOperatorExpression.Create(left, right); break;
							case PasteSpecialOperation.Subtract: left = SubtractOperatorExpression.Create(left, right); break;
						}
						SetExpression(row, left);
						return;
					}
				default:
					return;
			}

			// cellData.Value is the existing number and formulaData.Value the pasted one. For a
			// cell of 10 and a paste of 4: Add gives 14, Subtract 6, Multiply 40, Divide 2.5. A
			// paste of 0 with Divide gives #DIV/0!.
			switch(pasteOperation)
			{
				default:
					return;
				case PasteSpecialOperation.Add:
					SetValue(row, cellData.Value + formulaData.Value);
					break;
				case PasteSpecialOperation.Divide:
					if(formulaData.Value == 0.0)
						SetValue(row, CalcError.Div0);
					else
						SetValue(row, cellData.Value / formulaData.Value);
					break;
				case PasteSpecialOperation.Multiply:
					SetValue(row, cellData.Value * formulaData.Value);
					break;
				case PasteSpecialOperation.Subtract:
					SetValue(row, cellData.Value - formulaData.Value);
					break;
			}
		}

		/// <summary>
		/// Writes an engine CellValue through the typed overloads. AnyObject goes to SetObject,
		/// which skips the boxed-type dispatch of SetValue(object). An embedded string id becomes
		/// #VALUE!, and any other kind, Empty included, clears the row.
		/// </summary>
		public void SetValue(int row, ref CellValue cellValue)
		{
			switch (cellValue._valueType)
			{
				case ValueType.Error:
					SetValue(row, (CalcError)cellValue._error);
					break;
				case ValueType.Logical:
					SetValue(row, cellValue._boolean);
					break;
				case ValueType.TextString:
					SetValue(row, cellValue._text);
					break;
				case ValueType.Number:
					SetValue(row, cellValue._number);
					break;
				case ValueType.Date:
					SetValue(row, cellValue._date);
					break;
				case ValueType.TimeSpan:
					SetValue(row, cellValue._timeSpan);
					break;
				case ValueType.AnyObject:
					SetObject(row, row, cellValue._obj);
					break;
				case ValueType.EmbeddedStringId:
					SetValue(row, CalcError.Value);
					break;
				default:
					Clear(row, 1, true);
					break;
			}
		}

		/// <summary>
		/// Sends a boxed value to the typed overload for its runtime type. null clears the cell.
		/// Anything that matches no branch is stored as-is in an Object slot.
		/// </summary>
		public void SetValue(int row, object value)
		{
			if (value == null)
			{
				Clear(row, 1, true);
				return;
			}
			if (value is IConvertible c)
			{
				switch (c.GetTypeCode())
				{
					case TypeCode.Boolean:
						if (value is bool b)
						{
							SetValue(row, b);
							return;
						}
						break;
					case TypeCode.Char:
						if (value is char c1)
						{
							SetValue(row, c1);
							return;
						}
						break;
					case TypeCode.SByte:
						if (value is sbyte s)
						{
							SetValue(row, s);
							return;
						}
						break;
					case TypeCode.Byte:
						// CalcError is tested under Byte, before byte itself, because a boxed enum
						// reports the type code of its underlying type.
						if (value is CalcError error)
						{
							SetValue(row, error);
							return;
						}
						if (value is byte b1)
						{
							SetValue(row, b1);
							return;
						}
						break;
					case TypeCode.Int16:
						if (value is short s1)
						{
							SetValue(row, s1);
							return;
						}
						break;
					case TypeCode.UInt16:
						if (value is ushort s2)
						{
							SetValue(row, s2);
							return;
						}
						break;
					case TypeCode.Int32:
						if (value is int i)
						{
							SetValue(row, i);
							return;
						}
						break;
					case TypeCode.UInt32:
						if (value is uint i1)
						{
							SetValue(row, i1);
							return;
						}
						break;
					case TypeCode.Int64:
						if (value is long l)
						{
							SetValue(row, l);
							return;
						}
						break;
					case TypeCode.UInt64:
						if (value is ulong l1)
						{
							SetValue(row, l1);
							return;
						}
						break;
					case TypeCode.Single:
						if (value is float f)
						{
							SetValue(row, f);
							return;
						}
						break;
					case TypeCode.Double:
						if (value is double d)
						{
							SetValue(row, d);
							return;
						}
						break;
					case TypeCode.Decimal:
						if (value is decimal d1)
						{
							SetValue(row, d1);
							return;
						}
						break;
					case TypeCode.DateTime:
						if (value is DateTime d2)
						{
							SetValue(row, d2);
							return;
						}
						break;
					case TypeCode.String:
						if (value is string str)
						{
							SetValue(row, str);
							return;
						}
						break;
					// Of the Object type codes, only RichText has its own overload here.
					case TypeCode.Object:
						if (value is RichText richText)
						{
							SetValue(row, richText);
							return;
						}
						break;
				}
			}
			else
			{ 
				// TimeSpan does not implement IConvertible, so it is recognised in this branch.
				if(value is TimeSpan t)
				{
					SetValue(row, t);
					return;
				}
			}
			// Fallback: the object reference itself goes into the object heap.
			var valueIndex = PrepareMemorySpaceToStorage(row, DataType.Object, ref _objectHeap, true, true);
			_objectHeap.Values[valueIndex] = value;
		}

		/// <summary>
		/// Reverses Inject for the injected row. A row that is still a formula gets its saved
		/// result back into its FormulaData slot. Any other row is overwritten with the saved value
		/// as a plain value.
		/// </summary>
		public void Reject(InjectedValue value)
		{
			int rw = value._injectedRow;
			int i = GetDataEntryRawIndex(rw);
			ref var dataEntry = ref _dataBlock.Values[i];
			if(dataEntry.DataType == DataType.Formula)
			{
				int formulaIndex = dataEntry.ArrayIndex + (rw - dataEntry.RowIndex);
				Reject(value, ref _formulaDataHeap.Values[formulaIndex]);
			}
			else
			{
				SetValue(rw, ref value._overrideValue);
			}
		}

		// The value is not assigned here, it is only processed when the cell data is evaluated.
		public void Inject(int row, InjectedValue value)
		{
			// If the row lies in a formula slot, the formula's result is saved in the
			// InjectedValue and the slot is marked as injected. Otherwise the cell's current value
			// is saved and the cell becomes an Object cell that holds the InjectedValue.
			var i = GetDataEntryRawIndex(row);
			ref var dataEntry = ref _dataBlock.Values[i];
			if(dataEntry.DataType == DataType.Formula)
			{
				int r = row - dataEntry.RowIndex;
				// A formula entry can cover rows past its stored slots (r >= Length). Such a row
				// has no FormulaData, so the override value is reset before the plain read below.
				if(r < dataEntry.Length)
				{
					int formulaIndex = dataEntry.ArrayIndex + r;
					Inject(value, ref _formulaDataHeap.Values[formulaIndex]);
					return;
				}
				value._overrideValue.Reset();
			}
			// The cell's current value is kept in the InjectedValue so that Reject can write it
			// back later through SetValue.
			this.GetValue(null, row, ref value._overrideValue);
			var valueIndex = this.PrepareMemorySpaceToStorage(row, DataType.Object, ref _objectHeap, true, true);
			_objectHeap.Values[valueIndex] = value;
		}

		/// <summary>
		/// Undoes Inject(value, ref formulaData): it drops the injected object and flag, then
		/// restores the saved result by type. Empty text and zero use the compact EmptyText and
		/// Zero kinds, so a saved 0 becomes Zero and a saved "" becomes EmptyText; unknown kinds
		/// become Null.
		/// </summary>
		private void Reject(InjectedValue value, ref FormulaData formulaData)
		{
			ref readonly CellValue v = ref value._overrideValue;
			formulaData.Obj = null;
			formulaData._flags &= ~FormulaData.FormulaDataFlags.Injected;
			switch(v._valueType)
			{
				case ValueType.Error:
					formulaData.SetValue(v._error);
					return;
				case ValueType.Logical:
					formulaData.SetValue(v._boolean);
					return;
				case ValueType.TextString:
					if(v._text.Length == 0)
						formulaData._valueType = FormulaData.ValueType.EmptyText;
					else
						formulaData.SetValue(v._text);
					return;
				case ValueType.Number:
					if(v._number == 0.0)
						formulaData._valueType = FormulaData.ValueType.Zero;
					else
						formulaData.SetValue(v._number);
					return;
				case ValueType.Date:
					formulaData.SetValue(v._date);
					return;
				case ValueType.TimeSpan:
					formulaData.SetValue(v._timeSpan);
					return;
				case ValueType.AnyObject:
					formulaData.SetCustomValue(v._obj);
					return;
				case ValueType.SpilledArray:
					formulaData._valueType = FormulaData.ValueType.SpilledArray;
					// For spilled results, the CellRange was kept in the value's object field and
					// becomes the ArrayReference again.
					formulaData.ArrayReference = (CellRange)v._obj;
					return;
				case ValueType.SpilledArrayError:
					formulaData._valueType = FormulaData.ValueType.SpilledArrayError;
					formulaData.ArrayReference = (CellRange)v._obj;
					return;
				default:
					formulaData._valueType = FormulaData.ValueType.Null;
					return;
			}
		}
		/// <summary>
		/// Saves the formula's current result into value._overrideValue, mapping each FormulaData
		/// kind to a CellValue kind (Zero becomes 0.0, EmptyText becomes ""). It then puts the
		/// InjectedValue itself in the slot as an Object result with the Injected flag, which
		/// Reject later clears.
		/// </summary>
		private void Inject(InjectedValue value, ref FormulaData formulaData)
		{
			ref CellValue v = ref value._overrideValue;
			switch(formulaData._valueType)
			{
				case FormulaData.ValueType.Zero:
					v.SetValue(0.0);
					break;
				case FormulaData.ValueType.Number:
					v.SetValue(formulaData.Value);
					break;
				case FormulaData.ValueType.Logical:
					v.SetValue(formulaData.Boolean);
					break;
				case FormulaData.ValueType.Error:
					v.SetValue(formulaData.Error);
					break;
				case FormulaData.ValueType.Text:
					v.SetValue(formulaData.TextValue);
					break;
				case FormulaData.ValueType.EmptyText:
					v.SetValue("");
					break;
				case FormulaData.ValueType.Date:
					v.SetValue(formulaData.Date);
					break;
				case FormulaData.ValueType.TimeSpan:
					v.SetValue(formulaData.TimeSpan);
					break;
				case FormulaData.ValueType.Object:
					v.Object = formulaData.Obj;
					break;
				// Spilled results carry their range in Obj. The value type is set after Object is
				// assigned, so the spilled kind is the one that remains.
				case FormulaData.ValueType.SpilledArray:
					v.Object = formulaData.Obj;
					v._valueType = ValueType.SpilledArray;
					break;
				case FormulaData.ValueType.SpilledArrayError:
					v.Object = formulaData.Obj;
					v._valueType = ValueType.SpilledArrayError;
					break;
				default:
					v.Reset();
					break;
			}

			formulaData.Obj = value;
			formulaData._valueType = FormulaData.ValueType.Object;
			formulaData._flags |= FormulaData.FormulaDataFlags.Injected;
		}

		/// <summary>
		/// Range form of SetValue(object) for rows row..row2 inclusive. It dispatches the same way,
		/// but it checks RichText and TimeSpan for every value that gets through the switch. Any
		/// other object fills all rows with the same reference.
		/// </summary>
		public void SetValue(int row, int row2, object value)
		{
			if (value == null)
			{
				Clear(row, row2 - row + 1, true);
				return;
			}
			if (value is IConvertible c)
			{
				switch (c.GetTypeCode())
				{
					case TypeCode.Boolean:
						if (value is bool b)
						{
							SetValue(row, row2, b);
							return;
						}
						break;
					case TypeCode.Char:
						if (value is char c1)
						{
							SetValue(row, row2, c1);
							return;
						}
						break;
					case TypeCode.SByte:
						if (value is sbyte s)
						{
							SetValue(row, row2, s);
							return;
						}
						break;
					case TypeCode.Byte:
						if (value is CalcError error)
						{
							SetValue(row, row2, error);
							return;
						}
						if (value is byte b1)
						{
							SetValue(row, row2, b1);
							return;
						}
						break;
					case TypeCode.Int16:
						if (value is short s1)
						{
							SetValue(row, row2, s1);
							return;
						}
						break;
					case TypeCode.UInt16:
						if (value is ushort s2)
						{
							SetValue(row, row2, s2);
							return;
						}
						break;
					case TypeCode.Int32:
						if (value is int i)
						{
							SetValue(row, row2, i);
							return;
						}
						break;
					case TypeCode.UInt32:
						if (value is uint i1)
						{
							SetValue(row, row2, i1);
							return;
						}
						break;
					case TypeCode.Int64:
						if (value is long l)
						{
							SetValue(row, row2, l);
							return;
						}
						break;
					case TypeCode.UInt64:
						if (value is ulong l1)
						{
							SetValue(row, row2, l1);
							return;
						}
						break;
					case TypeCode.Single:
						if (value is float f)
						{
							SetValue(row, row2, f);
							return;
						}
						break;
					case TypeCode.Double:
						if (value is double d)
						{
							SetValue(row, row2, d);
							return;
						}
						break;
					case TypeCode.Decimal:
						if (value is decimal d1)
						{
							SetValue(row, row2, d1);
							return;
						}
						break;
					case TypeCode.DateTime:
						if (value is DateTime d2)
						{
							SetValue(row, row2, d2);
							return;
						}
						break;
					case TypeCode.String:
						if (value is string str)
						{
							SetValue(row, row2, str);
							return;
						}
						break;
				}
			}
			if (value is RichText richText)
			{
				SetValue(row, row2, richText);
				return;
			}
			else if(value is TimeSpan t)
			{
				SetValue(row, row2, t);
				return;
			}
			// Inclusive count: rows 4..6 give 3 slots.
			var length = row2 - row + 1;

			// Set value to heap.
			var valueIndex = PrepareMemorySpaceToStorage(row, length, DataType.Object, ref _objectHeap, true, true, true);
			object[] objs = _objectHeap.Values;
			objs[valueIndex] = value;
			int end = valueIndex + length;
			for (valueIndex++; valueIndex < end; valueIndex++)
				objs[valueIndex] = value;
		}

		/// <summary>
		/// Puts one object into every row from row to row2 with no type dispatch. Each slot holds
		/// the same reference.
		/// </summary>
		internal void SetObject(int row, int row2, object value)
		{
			var length = row2 - row + 1;
			// Set value to heap.
			var valueIndex = PrepareMemorySpaceToStorage(row, length, DataType.Object, ref _objectHeap, true, true, true);
			object[] objs = _objectHeap.Values;
			objs[valueIndex] = value;
			int end = valueIndex + length;
			for (valueIndex++; valueIndex < end; valueIndex++)
				objs[valueIndex] = value;
		}

		/// <summary>
		/// This and the read helpers below find the entry that covers row with GetDataEntryRawIndex
		/// and let that entry answer for the row.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public object GetValue(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetValue(this, row);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public object GetValueDirect(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetValueDirect(this, row);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public object GetUnspilledValue(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetUnspilledValue(this, row);
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal string GetText(int row, IFormatter dataFormatter)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetText(this, row, dataFormatter);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool IsText(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].IsText(this, row);
		}

		internal DataType GetDataType(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetDataType(this, row);
		}

		/// <summary>
		/// True when every row from row to row2 is empty or lies inside another formula's spill.
		/// </summary>
		internal bool IsEmptyOrSpilledArray(int row, int row2)
		{
			var values = _dataBlock.Values;
			// Walks the entries from the one that holds row, stopping at the first that starts
			// after row2. Empty entries, and entries whose exclusive BottomRow is at or before
			// row, are skipped. Any other non-formula entry fails the test, and formula entries
			// are checked only on the rows they share with the request: for rows 5..9 and an entry
			// over 3..7, that is rows 5..7.
			for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				ref var entry = ref values[rawIndex];
				if (entry.RowIndex > row2)
					break;
				if (entry.DataType == DataType.Empty || entry.BottomRow <= row)
					continue;
				if (entry.DataType != DataType.Formula)
					return false;
				for (int r = Math.Max(row, entry.RowIndex), end = Math.Min(row2, entry.EndRowIndex); r <= end; r++)
					if (!entry.IsEmptyOrSpilledArray(this, r))
						return false;
			}
			return true;
		}

		internal bool IsEmptyOrSpilledArray(int row) => IsEmptyOrSpilledArray(row, row);

		/// <summary>
		/// True when every row from row to row2 is empty or holds a spill cell of exprRangeIndex
		/// (a spill of that formula may take the rows again). firstColumn, the anchor's column
		/// below the anchor, is not read: no caller shows what it changes.
		/// </summary>
		internal bool IsEmptyOrSameSpilledArray(int row, int row2, bool firstColumn, int exprRangeIndex)
		{
			var values = _dataBlock.Values;
			for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				ref var entry = ref values[rawIndex];
				if (entry.RowIndex > row2)
					break;
				if (entry.DataType == DataType.Empty || entry.BottomRow <= row)
					continue;
				if (entry.DataType != DataType.Formula)
					return false;
				for (int r = Math.Max(row, entry.RowIndex), end = Math.Min(row2, entry.EndRowIndex); r <= end; r++)
				{
					// The slot of row r is the entry's ArrayIndex plus r's offset from the entry's
					// first row.
					ref FormulaData formulaData = ref _formulaDataHeap.Values[entry.ArrayIndex + r - entry.RowIndex];
					if (!formulaData.IsSpilledCell || formulaData._exprRangeIndex != exprRangeIndex)
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The row of the formula a spill cell at row takes its value from: spill cells of the same
		/// expression range are walked up to the anchor, or to the first spill row of this column
		/// when the anchor stands in a column to the left. Other rows are returned as they are.
		/// </summary>
		internal int GetActualFormulaRowIndex(int row)
		{
			// A row outside a formula entry is returned as it is.
			DataEntry entry = _dataBlock.Values[GetDataEntryRawIndex(row)];
			if (entry.DataType != DataType.Formula || !entry.Contains(row))
				return row;

			FormulaData[] formulaDatas = _formulaDataHeap.Values;
			int index = entry.ArrayIndex + row - entry.RowIndex;
			int exprRangeIndex = formulaDatas[index]._exprRangeIndex;
			// Steps up while the current slot is a spill cell and the slot above belongs to the
			// same range, never past the entry's first row. With an anchor at 10 and spill rows 11
			// and 12, row 12 moves to 11 and then to 10, where it stops because row 10 is not a
			// spill cell.
			while (row > entry.RowIndex && formulaDatas[index].IsSpilledCell && formulaDatas[index - 1]._exprRangeIndex == exprRangeIndex)
			{
				index--;
				row--;
			}
			return row;
		}

		/// <summary>
		/// True when every row from row to row2 holds a formula (not a spill cell) equal to
		/// expression.
		/// </summary>
		internal bool IsSameExpression(int row, int row2, Expression expression)
		{
			Expression checkedExpression = null;
			for (int r = row; r <= row2; r++)
			{
				DataEntry entry = _dataBlock.Values[GetDataEntryRawIndex(r)];
				if (entry.DataType != DataType.Formula || !entry.Contains(r))
					return false;
				Expression cellExpression = entry.GetExpression(this, r);
				if (cellExpression == null)
					return false;
				// Rows of one expression range share the expression object: it is compared once.
				if (!ReferenceEquals(cellExpression, checkedExpression))
				{
					if (!cellExpression.Equals(expression))
						return false;
					checkedExpression = cellExpression;
				}
			}
			return true;
		}

		/// <summary>
		/// True when every formula from startRow to endRow is calculated; other cells count as
		/// calculated.
		/// </summary>
		internal bool IsCalculated(int startRow, int endRow)
		{
			var values = _dataBlock.Values;
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				ref var entry = ref values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				// Non-formula entries never fail the test; each formula entry is asked about its
				// overlap rows only.
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow
					&& !entry.IsCalculated(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Marks the formulas from row to row2 dirty, each formula entry for the rows it covers, and
		/// pushes the changed rows onto dependentCellsData.
		/// </summary>
		internal void SetDirty(int row, int row2, ref DependentCellsData dependentCellsData, bool movingUntouched = false)
		{
			// Same walk as the tests above: entries that end at or before row are skipped, and
			// each formula entry is marked over its clipped rows.
			for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > row2)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > row)
					entry.SetDirty(this, Math.Max(row, entry.RowIndex), Math.Min(row2, entry.EndRowIndex), ref dependentCellsData, movingUntouched);
			}
		}

		/// <summary>
		/// Marks the formulas from row to row2 dirty straight in the dependency tree.
		/// </summary>
		internal void SetDirty(int row, int row2, bool directProcess, bool movingUntouched)
		{
			for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > row2)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > row)
					entry.SetDirty(this, Math.Max(row, entry.RowIndex), Math.Min(row2, entry.EndRowIndex), directProcess, movingUntouched);
			}
		}

		/// <summary>
		/// Clears the evaluated values of the formulas from startRow to endRow, each formula entry
		/// for the rows it covers; circular cells keep their state.
		/// </summary>
		internal void SetDirtyOnlyWithCircular(int startRow, int endRow)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.SetDirtyOnlyWithCircular(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex));
			}
		}

		/// <summary>
		/// Marks the formulas from startRow to endRow as calculated circular references.
		/// </summary>
		internal void SetCircularState(int startRow, int endRow)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.SetCircularState(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex));
			}
		}

		/// <summary>
		/// Moves the expression ranges of the formulas from startRow to endRow into the untouched
		/// node.
		/// </summary>
		internal void MoveToUntouchedCalcNode(int startRow, int endRow)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.MoveToUntouchedCalcNode(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex));
			}
		}

		/// <summary>
		/// True when every row from row to row2 holds a value or a formula (no row lies in a gap
		/// between the entries or in an empty entry).
		/// </summary>
		internal bool IsFilled(int row, int row2)
		{
			// next is the first row not yet known to be filled. An entry that starts after next
			// leaves a gap, and an empty entry also fails. Otherwise next jumps to the entry's
			// exclusive BottomRow. For rows 5..9 with entries over 3..6 and 7..12, next goes 5, 7,
			// 13, and the result is true. Running out of entries gives false.
			int next = row;
			for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.BottomRow <= next)
					continue;
				if (entry.RowIndex > next || entry.DataType == DataType.Empty)
					return false;
				next = entry.BottomRow;
				if (next > row2)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Recalculates the formula at row (the formula entry that covers it).
		/// </summary>
		internal void Calculate(int row)
		{
			_dataBlock.Values[GetDataEntryRawIndex(row)].Calculate(this, row);
		}

		/// <summary>
		/// Recalculates the formula at row during iterative calculation; true while its result
		/// still moves by the engine's maximum change.
		/// </summary>
		internal bool CalculateWithIterativeMaxChange(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].CalculateWithIterativeMaxChange(this, row);
		}

		/// <summary>
		/// IExpressionRangeContainer members: this column is its own container, and two columns are
		/// equal only when they are the same instance.
		/// </summary>
		ColumnData IExpressionRangeContainer.ColumnData => this;
		Worksheet IExpressionRangeContainer.GetWorksheet() => (Worksheet)_worksheet;
		Workbook IExpressionRangeContainer.GetWorkbook() => _worksheet._workbook;
		int IExpressionRangeContainer.GetColumnIndex() => ColumnIndex;
		ExpressionRangeType IExpressionRangeContainer.Type => ExpressionRangeType.Cells;
		public bool Equals(ColumnData other) => ReferenceEquals(this, other);

		void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched) => SetDirty(startRow, endRow, directProcess, movingUntouched);
		void IExpressionRangeContainer.SetDirty(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched) => SetDirty(startRow, endRow, ref dependentCellsData, movingUntouched);
		/// <summary>
		/// A rebuild marks dirty with the rebuild flag set; the spill-error variant below sets only
		/// spillErrorOnly.
		/// </summary>
		void IExpressionRangeContainer.SetDirtyRebuild(int startRow, int endRow, ref DependentCellsData dependentCellsData) => SetDirty(startRow, endRow, ref dependentCellsData, false, false, true);
		void IExpressionRangeContainer.SetDirty4SpillErrorCells(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched) => SetDirty(startRow, endRow, ref dependentCellsData, movingUntouched, true, false);

		/// <summary>
		/// Marks the formulas from startRow to endRow dirty, each formula entry for the rows it
		/// covers (the spill-error cells only, or for a rebuild, as the flags say).
		/// </summary>
		void SetDirty(int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched, bool spillErrorOnly, bool rebuild)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.SetDirty(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex), ref dependentCellsData, movingUntouched, spillErrorOnly, rebuild);
			}
		}

		/// <summary>
		/// nextExprRangeIndex is passed by ref to every entry in turn, so all of them share one
		/// cursor.
		/// </summary>
		void IExpressionRangeContainer.SetDirty(int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.SetDirty(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex), directProcess, movingUntouched, ref nextExprRangeIndex);
			}
		}

		void IExpressionRangeContainer.SetDirtyOnly(int startRow, int endRow, bool collapseFirstSpilledColumn)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.SetDirtyOnly(this, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex), collapseFirstSpilledColumn);
			}
		}

		/// <summary>
		/// Marks a single row, and only when it lies in a formula entry before the entry's
		/// BottomRow.
		/// </summary>
		void IExpressionRangeContainer.SetDirty(int rowIndex, bool movingUntouched)
		{
			var entry = _dataBlock.Values[GetDataEntryRawIndex(rowIndex)];
			if (entry.DataType == DataType.Formula && rowIndex < entry.BottomRow)
				entry.SetDirty(this, rowIndex, movingUntouched);
		}

		/// <summary>
		/// A non-formula row returns false without changes.
		/// </summary>
		bool IExpressionRangeContainer.SetDirty(int rowIndex, ref DependentCellsData dependentCellsData)
		{
			var entry = _dataBlock.Values[GetDataEntryRawIndex(rowIndex)];
			return entry.DataType == DataType.Formula && entry.SetDirty(this, rowIndex, ref dependentCellsData);
		}

		// Cell formulas are rewritten in place by the engine when a defined name changes; only
		// external variables take the new expression through their container.
		void IExpressionRangeContainer.OnDefinedNameUpdated(Expression newExpression)
		{
		}

		/// <summary>
		/// Calculates the formulas from startRow to endRow that are not calculated yet.
		/// </summary>
		internal void EnsureCalculated(SpreadEvaluationContext context, int startRow, int endRow)
		{
			for (int rawIndex = GetDataEntryRawIndex(startRow); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
			{
				// Calculation can move the entries, so the entry is read again on every pass.
				var entry = _dataBlock.Values[rawIndex];
				if (entry.RowIndex > endRow)
					break;
				if (entry.DataType == DataType.Formula && entry.BottomRow > startRow)
					entry.EnsureCalculated(this, context, Math.Max(startRow, entry.RowIndex), Math.Min(endRow, entry.EndRowIndex));
			}
		}

		/// <summary>
		/// null for a row that is not in a formula entry, which the paste code above treats as an
		/// empty cell.
		/// </summary>
		internal Expression GetExpression(int row)
		{
			DataEntry entry = _dataBlock.Values[GetDataEntryRawIndex(row)];
			return entry.DataType != DataType.Formula ? null : entry.GetExpression(this, row);
		}

		/// <summary>
		/// How many rows of the spill of the anchor at anchorRow still lie below row (a spill cell
		/// in this column): the rows a copy passes over after row's own. 0 when the anchor holds no
		/// spilled array.
		/// </summary>
		private static int TranslateSpillRow(ref FormulaData anchor, int anchorRow, int row)
		{
			if (anchor._valueType != FormulaData.ValueType.SpilledArray || anchor.ArrayReference == null)
				return 0;
			// Anchor at row 10 with a RowDelta of 4 and row 12 gives 2; row 15 would give -1,
			// which is clamped to 0.
			return Math.Max(0, anchorRow + anchor.ArrayReference.RowDelta - row);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Expression GetDynamicArrayExpression(int row, out int actualRow, out int actualColumn)
		{
			DataEntry entry = _dataBlock.Values[GetDataEntryRawIndex(row)];
			// Both outputs start at this cell, and the entry may move them to the formula that
			// owns the spill.
			actualRow = row;
			actualColumn = ColumnIndex;
			return entry.DataType != DataType.Formula ? null : entry.GetDynamicArrayExpression(this, ref actualRow, ref actualColumn);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal int GetExpressionRangeIndex(int row)
		{
			DataEntry entry = _dataBlock.Values[GetDataEntryRawIndex(row)];
			return entry.GetExpressionRangeIndex(this, row);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void GetValue(GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context, int row, PrimitiveValue result, bool directValue = false)
		{
			_dataBlock.Values[GetDataEntryRawIndex(row)].GetValue(context, this, row, result, directValue);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void GetValueWithStringId(GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context, int row, PrimitiveValue result, bool directValue = false)
		{
			// Reuses the last raw index while that entry still contains row, which saves a lookup
			// on nearby reads. This cursor is shared with GetDataEntryRawIndexCached.
			int index = _cachedEntryRawIndex;
			if (!_dataBlock.Values[index].Contains(row))
				_cachedEntryRawIndex = index = GetDataEntryRawIndex(row);

			_dataBlock.Values[index].GetValueWithStringId(context, this, row, result, directValue);
		}
		internal int GetDataEntryRawIndexCached(int row)
		{
			var index = _cachedEntryRawIndex;
			if(_dataBlock.Values[index].Contains(row))
				return index;
			return _cachedEntryRawIndex = GetDataEntryRawIndex(row);
		}
		internal void ResetCache()
		{
			// Goes back to raw index 0; Contains is checked again before that index is used.
			_cachedEntryRawIndex = 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void GetValue(GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context, int row, ref CellValue result)
		{
			_dataBlock.Values[GetDataEntryRawIndex(row)].GetValue(context, this, row, ref result);
		}

		/// <summary>
		/// Reads rows row..row2 into values[0..]. Empty cells read as zero, as a spill shows them,
		/// unless keepEmptyValue keeps them empty.
		/// </summary>
		internal void GetSpilledValueRange(GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext context, int row, int row2, CellValue[] values, bool keepEmptyValue = false)
		{
			// values is filled from index 0, so it must hold at least row2 - row + 1 items.
			for (int index = 0; row <= row2; row++, index++)
			{
				GetValue(context, row, ref values[index]);
				if (!keepEmptyValue && values[index]._valueType == ValueType.Empty)
					values[index].SetZero();
			}
		}

		internal DataType GetRepresentedDataType(int row)
		{
			return _dataBlock.Values[GetDataEntryRawIndex(row)].GetRepresentedDataType(this, row);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void GetValue(int row, ref FormulaData result)
		{
			_dataBlock.Values[GetDataEntryRawIndex(row)].GetValue(this, row, ref result);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal ref FormulaData GetFormulaDataRef(int row)
		{
			return ref _dataBlock.Values[GetDataEntryRawIndex(row)].GetFormulaDataRef(this, row);
		}

		/// <summary>
		/// The formula data of the row, or (available false) a dummy when the row holds no formula.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		/// <summary>
		/// Calculates the formula at row first when it is not calculated, which can move the formula
		/// heap; returns the heap's array and sets arrayIndex to the row's slot in it.
		/// </summary>
		internal FormulaData[] StartGettingFormulaValue(int row, ref int arrayIndex)
		{
			// arrayIndex must be row's slot on entry. Calculating can move the row's slot, so
			// after EnsureCalculated the index is looked up again, and the heap array is read only
			// after that so the returned array is the current one.
			if ((_formulaDataHeap.Values[arrayIndex]._flags & FormulaData.FormulaDataFlags.Calculated) == 0)
			{
				EnsureCalculated((SpreadEvaluationContext)_worksheet._workbookSet._calcEngine._evaluationContext, row, row);
				arrayIndex = GetArrayIndex(row);
			}
			return _formulaDataHeap.Values;
		}

		/// <summary>
		/// Whether a formula of the entry at entryRawIndex holds a result of the given value type.
		/// </summary>
		internal bool ContainsDataType(int entryRawIndex, FormulaData.ValueType valueType)
		{
			// Scans every stored slot of the entry, which is Length slots from ArrayIndex; a
			// non-formula entry gives false.
			var entry = _dataBlock.Values[entryRawIndex];
			if (entry.DataType != DataType.Formula)
				return false;
			var formulaDatas = _formulaDataHeap.Values;
			for (int i = entry.ArrayIndex, end = entry.ArrayIndex + entry.Length; i < end; i++)
				if (formulaDatas[i]._valueType == valueType)
					return true;
			return false;
		}

		internal ref FormulaData TryGetFormulaDataRef(int row, out bool available)
		{
			// The entry decides what is returned and whether available is set to true.
			return ref _dataBlock.Values[GetDataEntryRawIndex(row)].TryGetFormulaDataRef(this, row, out available);
		}
	}
}
