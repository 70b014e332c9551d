/*
 * Implements the binary minus operator in the formula expression tree: it builds the nodes, folds
 * constants, evaluates operands, writes the formula text back out and works out a format code for
 * the result. Create is the factory used to build nodes, to clone deeply and to rebuild after
 * adjustment. It picks one of five node kinds from the operands: a generic node, a folded
 * constant, a folded error when the difference overflows, or a node that caches the one numeric
 * literal operand. The cached-literal kinds evaluate only the other child into a pair of context
 * value slots and combine the two through EvaluateAsMultiCells.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Generic node, used when neither operand is a double or integer literal; the nested classes
	/// specialise it for the literal cases.
	/// </summary>
	internal class SubtractOperatorExpression : BinaryOperatorExpression
	{
		/// <summary>
		/// Protected so that other code builds nodes through Create and gets constant folding;
		/// every node is flagged as spillable and numeric.
		/// </summary>
		protected SubtractOperatorExpression(Expression leftExpr, Expression rightExpr
			)
			: base(leftExpr, rightExpr, ExpressionTypes.Subtract, ExpressionFlags.Spillable
				 | ExpressionFlags.Number)
		{
		}

		protected internal sealed override string Symbol
		{
			get
			{
				return "-";
			}
		}

		/// <summary>
		/// Combines a fixed seed with both child hashes, so two trees with equal children hash
		/// alike whichever subclass Create chose.
		/// </summary>
		public override int GetHashCode()
		{
			return MathOptimizer.ComputeHash(14, _leftExpr.GetHashCode(), _rightExpr
				.GetHashCode());
		}

		/// <summary>
		/// Shallow copy: the new node shares the same child instances and keeps only this node's
		/// whitespace.
		/// </summary>
		protected internal override Expression Clone(FormulaEngine engine)
		{
			Expression expr = new SubtractOperatorExpression(_leftExpr, _rightExpr);
			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		/// <summary>
		/// Clones both children and then goes back through Create, so folding is done again on the
		/// copies.
		/// </summary>
		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			Expression expr = SubtractOperatorExpression.Create(_leftExpr.CloneDeeply(engine
				), _rightExpr.CloneDeeply(engine));
			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		/// <summary>
		/// Rebuilds through Create from the adjusted children, so a subtraction whose operands
		/// become literals gets folded; the original whitespace is kept.
		/// </summary>
		internal override Expression CreateWhenAdjusting(Expression left, Expression right
			, ref AdjustExpressionData adjustData)
		{
			Expression expr = SubtractOperatorExpression.Create(left, right);
			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		/// <summary>
		/// Literal operands are read as doubles, and positive infinity marks "not a literal".
		/// Example: 5 - 3 gives a SubtractConstantOperatorExpression holding 2; 5 - A1 gives a
		/// left-literal node holding 5; A1 - 3 gives a right-literal node holding 3.
		/// </summary>
		public static SubtractOperatorExpression Create(Expression leftExpr, Expression rightExpr
			)
		{
			double d1;
			if (leftExpr._exprType == ExpressionTypes.Double)
			{
				d1 = ((DoubleExpression)leftExpr).ConstantValue;
			}
			else
			{
				if (leftExpr._exprType == ExpressionTypes.Integer)
				{
					d1 = ((IntegerExpression)leftExpr).ConstantValue;
				}
				else
				{
					d1 = double.PositiveInfinity;
				}
			}
			double d2;
			if (rightExpr._exprType == ExpressionTypes.Double)
			{
				d2 = ((DoubleExpression)rightExpr).ConstantValue;
			}
			else
			{
				if (rightExpr._exprType == ExpressionTypes.Integer)
				{
					d2 = ((IntegerExpression)rightExpr).ConstantValue;
				}
				else
				{
					d2 = double.PositiveInfinity;
				}
			}
			SubtractOperatorExpression result;
			if (d1 != double.PositiveInfinity)
			{
				if (d2 != double.PositiveInfinity)
				{
					d1 -= d2;
					// Overflow case: 1E308 - (-1E308) = 2E308, which exceeds double.MaxValue and
					// becomes infinity, so the node stores CalcError.Number instead of a value.
					if (double.IsInfinity(d1))
					{
						result = new SubtractOperatorExpression.SubtractErrorOperatorExpression(leftExpr
							, rightExpr, CalcError.Number);
					}
					else
					{
						result = new SubtractOperatorExpression.SubtractConstantOperatorExpression(leftExpr
							, rightExpr, d1);
					}
				}
				else
				{
					result = new SubtractOperatorExpression.SubtractLeftConstantOperatorExpression(leftExpr
						, rightExpr, d1);
				}
			}
			else
			{
				if (d2 != double.PositiveInfinity)
				{
					result = new SubtractOperatorExpression.SubtractRightConstantOperatorExpression(leftExpr
						, rightExpr, d2);
				}
				else
				{
					result = new SubtractOperatorExpression(leftExpr, rightExpr);
				}
			}
			// Whitespace moves from the outer edges of the children onto this node and is cleared
			// on the children, so Unparse writes it once, around the whole expression.
			result._prefixWhitespace = leftExpr._prefixWhitespace;
			result._suffixWhitespace = rightExpr._suffixWhitespace;
			leftExpr._prefixWhitespace = null;
			rightExpr._suffixWhitespace = null;
			return result;
		}

		/// <summary>
		/// Arrays and both reference kinds have to be read into a plain value before their type can
		/// be tested for date/time arithmetic.
		/// </summary>
		private static bool IsNonPrimitive(ValueType type)
		{
			return type == ValueType.ValuesArray || type == ValueType.Reference || type == ValueType
				.AdjustableReference;
		}

		/// <summary>
		/// Loops until the operand types settle. DateTime - TimeSpan and TimeSpan - TimeSpan are
		/// computed directly; any other combination goes to context.Subtract.
		/// </summary>
		internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1
			, Value operand2, ref CellValue result)
		{
			for (; ; )
			{
				ValueType type1 = operand1._valueType;
				// A date or time-span left operand is checked against the right operand before the
				// left operand itself is read.
				if (type1 == ValueType.DateTime || type1 == ValueType.TimeSpan)
				{
					ValueType type2 = operand2._valueType;
					if (type2 == ValueType.TimeSpan)
					{
						if (type1 == ValueType.DateTime)
						{
							result.SetValue(operand1._date - operand2._timeSpan);
						}
						else
						{
							result.SetValue(operand1._timeSpan - operand2._timeSpan);
						}
						return;
					}
					// A right operand that is primitive but not a TimeSpan stops the date
					// arithmetic and falls through to the general subtraction.
					if (!IsNonPrimitive(type2))
					{
						break;
					}
					// Once a non-primitive right operand has been read, the loop runs again so its
					// new type is tested.
					operand2.ReadValueFromNonPrimitive(context, true);
					continue;
				}
				// A primitive left operand that is not a date or time span goes straight to the
				// general subtraction; a non-primitive one is read, and the loop runs again.
				if (!IsNonPrimitive(type1))
				{
					break;
				}
				operand1.ReadValueFromNonPrimitive(context, true);
			}
			context.Subtract(operand1, operand2, ref result);
		}

		/// <summary>
		/// Writes the outer whitespace, the left text, a bare '-', the right text, then the
		/// trailing whitespace, which restores the whitespace that Create moved.
		/// </summary>
		protected internal sealed override void Unparse(FormulaEngine engine, StringBuilder
			 sb)
		{
			string s = _prefixWhitespace;
			if (s != null)
			{
				sb.Append(s);
			}
			_leftExpr.Unparse(engine, sb);
			sb.Append('-');
			_rightExpr.Unparse(engine, sb);
			s = _suffixWhitespace;
			if (s != null)
			{
				sb.Append(s);
			}
		}

		internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, 
			int column, out bool isFromCell)
		{
			return GetAutoFormatting4SubtractAdd(_leftExpr, _rightExpr, worksheet, row, column
				, out isFromCell);
		}

		/// <summary>
		/// Combines the format codes of the two operands through a fixed table. If either side
		/// reports 49, the result is 49. isFromCell comes from the last GetAutoFormatting call
		/// made, which is the left operand's only when the left code is 49.
		/// </summary>
		internal static int GetAutoFormatting4SubtractAdd(Expression leftExpr, Expression
			 rightExpr, ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			// A string literal on either side means no format, and neither operand is queried.
			if (leftExpr._exprType == ExpressionTypes.String || rightExpr._exprType == ExpressionTypes
				.String)
			{
				isFromCell = false;
				return 0;
			}
			int m1 = leftExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
			int m2;
			switch (m1)
			{
				// For 14-17 on the left: a right code in the listed set keeps the left code, 18-21
				// gives 22, and anything else, including another code from 14-17, gives 0.
				// Example: 15 with 19 gives 22; 15 with 16 gives 0.
				case 14:
				case 15:
				case 16:
				case 17:
					{
						int m2right = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell
							);
						switch (m2right)
						{
							case 24:
							case 26:
							case 41:
							case 42:
							case 43:
							case 44:
							case 5:
							case 6:
							case 7:
							case 8:
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
							case 9:
							case 10:
							case 11:
							case 12:
							case 13:
								{
									return m1;
								}

							// A left code in 14-17 paired with a right code in 18-21 gives 22; the
							// group at 363 makes the same pairing the other way round.
							case 18:
							case 19:
							case 20:
							case 21:
								{
									return 22;
								}

							case 49:
								{
									return 49;
								}

							default:
								{
									return 0;
								}
						}
					}

				// For these left codes, any right code from 0 to 21 or from the listed set keeps
				// the left code; other codes such as 22 give 0.
				case 5:
				case 6:
				case 7:
				case 8:
				case 24:
				case 26:
				case 41:
				case 42:
				case 43:
				case 44:
					{
						int m2right = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell
							);
						switch (m2right)
						{
							case 24:
							case 26:
							case 41:
							case 42:
							case 43:
							case 44:
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							case 10:
							case 11:
							case 12:
							case 13:
							case 14:
							case 15:
							case 16:
							case 17:
							case 18:
							case 19:
							case 20:
							case 21:
								{
									return m1;
								}

							case 49:
								{
									return 49;
								}

							default:
								{
									return 0;
								}
						}
					}

				// For 18-21 on the left: a right code in 14-17 gives 22, a right code in 18-21
				// keeps the left code, and unlisted codes give 0. Example: 18 with 20 gives 18.
				case 18:
				case 19:
				case 20:
				case 21:
					{
						int m2right = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell
							);
						switch (m2right)
						{
							case 24:
							case 26:
							case 41:
							case 42:
							case 43:
							case 44:
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							case 10:
							case 11:
							case 12:
							case 13:
							case 18:
							case 19:
							case 20:
							case 21:
								{
									return m1;
								}

							case 14:
							case 15:
							case 16:
							case 17:
								{
									return 22;
								}

							case 49:
								{
									return 49;
								}

							default:
								{
									return 0;
								}
						}
					}

				// A left code of 49 returns without querying the right operand.
				case 49:
					{
						return 49;
					}

				// A left operand with code 0 passes the right operand's code through unchanged.
				case 0:
					{
						return rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
					}

				// For 1-4 on the left: a right code in {0, 1, 2, 3, 4, 12, 13} keeps the left
				// code, and any other right code is returned as it is. Example: 2 with 7 gives 7.
				case 1:
				case 2:
				case 3:
				case 4:
					{
						m2 = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
						if (m2 != 0 && m2 != 1 && m2 != 12 && m2 != 2 && m2 != 13 && m2 != 3 && m2 != 4)
						{
							if (m2 == 49)
							{
								return 49;
							}
							return m2;
						}
						return m1;
					}

				// For 12 or 13 on the left: a right code of 0 or 12-21 keeps the left code, and
				// any other right code, such as 1, replaces it.
				case 12:
				case 13:
					{
						m2 = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
						if (m2 != 0 && m2 != 12 && m2 != 13 && m2 != 14 && m2 != 15 && m2 != 16 && m2 != 
							17 && m2 != 18 && m2 != 19 && m2 != 20 && m2 != 21)
						{
							if (m2 == 49)
							{
								return 49;
							}
							return m2;
						}
						return m1;
					}

				// For 11 on the left: a right code of 0, 1-4 or 12-21 keeps 11, and any other
				// right code replaces it.
				case 11:
					{
						m2 = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
						if (m2 != 0 && m2 != 1 && m2 != 2 && m2 != 3 && m2 != 4 && m2 != 12 && m2 != 13
							 && m2 != 14 && m2 != 15 && m2 != 16 && m2 != 17 && m2 != 18 && m2 != 19 && m2
							 != 20 && m2 != 21)
						{
							if (m2 == 49)
							{
								return 49;
							}
							return m2;
						}
						return m1;
					}

				// Every other left code, 9 and 10 among them, is kept unless the right code is 49.
				default:
					{
						m2 = rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
						if (m2 == 49)
						{
							return 49;
						}
						return m1;
					}
			}
		}

		internal override ExpressionFlags ReturnedType()
		{
			return ReturnArrayOrOtherType();
		}

		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine
			 engine)
		{
			return AddImplicitIntersectionToThis(engine);
		}

		internal override Expression AddImplicitIntersectionOperator()
		{
			return AddImplicitIntersectionToChildren();
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return BinaryShouldWrapBySingleFunction(expressionIndex);
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return BinaryIsAppliedImplicitIntersection(expressionIndex);
		}

		internal override bool BreakNewLineAutoIndent
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Used when only the left operand is a literal; _value holds that literal as a double.
		/// </summary>
		private sealed class SubtractLeftConstantOperatorExpression : SubtractOperatorExpression
		{
			private double _value;

			public SubtractLeftConstantOperatorExpression(Expression leftExpr, Expression rightExpr
				, double value)
				: base(leftExpr, rightExpr)
			{
				_value = value;
			}

			/// <summary>
			/// Ignores operand1, which is the slot holding the literal, and subtracts the number
			/// read from operand2 from the cached value.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1
				, Value operand2, ref CellValue result)
			{
				result.SetValue(context, _value - operand2.GetNumber(context, true));
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractLeftConstantOperatorExpression
					(_leftExpr, _rightExpr, _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractLeftConstantOperatorExpression
					(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool
				 allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Evaluates only the right child. When an array formula is being calculated and the
			/// right child is array-typed, single-cell evaluation is requested here and the
			/// previous state is restored at the end.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild
				)
			{
				CalcError errorBak = context.Error;
				bool isArrayFormulaArrayType;
				bool isCalculatingSingleCell = context.IsCalculatingArrayFormula;
				if (isCalculatingSingleCell)
				{
					isArrayFormulaArrayType = (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask)
						 == ExpressionFlags.Array;
				}
				else
				{
					isArrayFormulaArrayType = false;
				}
				// Whatever RequestSingleCellEvaluating returns is written back into
				// _isCalculatingSingleCellFormula at the end, so the flag does not leak to sibling
				// expressions.
				bool isInSingleCellEvaluationBak = isArrayFormulaArrayType && context.RequestSingleCellEvaluating
					();
				context.SetErrorDirect(CalcError.None);
				// Two slots in operand order: baseIndex holds the left literal and baseIndex + 1
				// receives the evaluated right child, matching the index 1 passed to
				// IsRequiredSingleCell and AppendPrecedent.
				int baseIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(baseIndex + 1);
				if (rebuild)
				{
					_rightExpr.EvaluateRebuild(context, operand1);
				}
				else
				{
					_rightExpr.EvaluateCore(context, operand1, true);
				}
				// An error raised while the context stack is full abandons the evaluation; result
				// is left untouched, but the slots are still released.
				bool aborted = context.Error != CalcError.None && context.FullStack;
				if (!aborted)
				{
					// Any other error from the child becomes the operand's value, and the first
					// error seen is kept as the context error.
					if (context.Error != CalcError.None)
					{
						if (errorBak == CalcError.None)
						{
							errorBak = context.Error;
						}
						operand1.SetValue(context.Error);
					}
					context.SetErrorDirect(errorBak);
					Value operand2 = context.GetValue(baseIndex);
					operand2.SetValue(_value);
					// If the right operand must be handled one cell at a time, the slots are
					// evaluated through EvaluateAsSingleCells; otherwise the whole value is
					// combined directly.
					if (IsRequiredSingleCell(context, _rightExpr, 1, baseIndex))
					{
						EvaluateAsSingleCells(context, baseIndex, result);
					}
					else
					{
						// During a rebuild, a direct reference operand is recorded as a precedent
						// before the value is computed.
						if (rebuild && operand1.IsDirectReferenceType())
						{
							AppendPrecedent(context, 1, baseIndex, operand1, context.PrecedentNodeLength
								);
						}
						CellValue r = new CellValue();
						// The arguments are passed in operand order (literal slot first), so the
						// override above reads the right operand from its second parameter.
						EvaluateAsMultiCells(context, operand2, operand1, ref r);
						result.SetValue(ref r);
					}
				}
				// Releases the two slots reserved by AllocValue on every path, aborted or not.
				context.DeallocValue(2);
				if (isArrayFormulaArrayType)
				{
					context._isCalculatingSingleCellFormula = isInSingleCellEvaluationBak;
				}
			}
		}

		/// <summary>
		/// Mirror of the left-literal node: only the left child is evaluated, into slot baseIndex,
		/// and the right literal goes into baseIndex + 1.
		/// </summary>
		private sealed class SubtractRightConstantOperatorExpression : SubtractOperatorExpression
		{
			private double _value;

			public SubtractRightConstantOperatorExpression(Expression leftExpr, Expression rightExpr
				, double value)
				: base(leftExpr, rightExpr)
			{
				_value = value;
			}

			/// <summary>
			/// Reads operand1 as a number and subtracts the cached right literal; operand2 is not
			/// read.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1
				, Value operand2, ref CellValue result)
			{
				result.SetValue(context, operand1.GetNumber(context, true) - _value);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractRightConstantOperatorExpression
					(_leftExpr, _rightExpr, _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractRightConstantOperatorExpression
					(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool
				 allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Follows the same sequence as the left-literal EvaluateCoreInternal, with the
			/// array-type test and the slot roles swapped to the left child.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild
				)
			{
				CalcError errorBak = context.Error;
				bool isArrayFormulaArrayType;
				bool isCalculatingSingleCell = context.IsCalculatingArrayFormula;
				if (isCalculatingSingleCell)
				{
					isArrayFormulaArrayType = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask)
						 == ExpressionFlags.Array;
				}
				else
				{
					isArrayFormulaArrayType = false;
				}
				bool isInSingleCellEvaluationBak = isArrayFormulaArrayType && context.RequestSingleCellEvaluating
					();
				context.SetErrorDirect(CalcError.None);
				int baseIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(baseIndex);
				if (rebuild)
				{
					_leftExpr.EvaluateRebuild(context, operand1);
				}
				else
				{
					_leftExpr.EvaluateCore(context, operand1, true);
				}
				bool aborted = context.Error != CalcError.None && context.FullStack;
				if (!aborted)
				{
					if (context.Error != CalcError.None)
					{
						if (errorBak == CalcError.None)
						{
							errorBak = context.Error;
						}
						operand1.SetValue(context.Error);
						context.SetErrorDirect(CalcError.None);
					}
					context.SetErrorDirect(errorBak);
					Value operand2 = context.GetValue(baseIndex + 1);
					operand2.SetValue(_value);
					if (IsRequiredSingleCell(context, _leftExpr, 0, baseIndex))
					{
						EvaluateAsSingleCells(context, baseIndex, result);
					}
					else
					{
						if (rebuild && operand1.IsDirectReferenceType())
						{
							AppendPrecedent(context, 0, baseIndex, operand1, context.PrecedentNodeLength
								);
						}
						CellValue r = new CellValue();
						EvaluateAsMultiCells(context, operand1, operand2, ref r);
						result.SetValue(ref r);
					}
				}
				context.DeallocValue(2);
				if (isArrayFormulaArrayType)
				{
					context._isCalculatingSingleCellFormula = isInSingleCellEvaluationBak;
				}
			}
		}

		/// <summary>
		/// Result of folding two literals; the difference is computed once in Create and returned
		/// on every evaluation.
		/// </summary>
		private sealed class SubtractConstantOperatorExpression : SubtractOperatorExpression
		{
			private double _value;

			public SubtractConstantOperatorExpression(Expression leftExpr, Expression rightExpr
				, double value)
				: base(leftExpr, rightExpr)
			{
				_value = value;
				// Marked Constant, so the node is flagged as a constant expression.
				AddFlags(ExpressionFlags.Constant);
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool
				 allowSpilling)
			{
				result.SetValue(_value);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				result.SetValue(_value);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractConstantOperatorExpression
					(_leftExpr, _rightExpr, _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractConstantOperatorExpression
					(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			/// <summary>
			/// Both operands are literals, so structured-reference and position changes return this
			/// node unchanged.
			/// </summary>
			internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData
				 adjustData)
			{
				return this;
			}

			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData
				 adjustData)
			{
				return this;
			}
		}

		/// <summary>
		/// Result of folding two literals whose difference overflowed; it carries the CalcError
		/// chosen by Create instead of a value.
		/// </summary>
		private sealed class SubtractErrorOperatorExpression : SubtractOperatorExpression
		{
			private CalcError _error;

			public SubtractErrorOperatorExpression(Expression leftExpr, Expression rightExpr
				, CalcError error)
				: base(leftExpr, rightExpr)
			{
				_error = error;
				AddFlags(ExpressionFlags.Constant);
			}

			/// <summary>
			/// During array formula calculation, reference and array operands (value types ordered
			/// at or above Reference) are read first; the stored error is then set in every case.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1
				, Value operand2, ref CellValue result)
			{
				if (context.IsCalculatingArrayFormula)
				{
					if (operand1._valueType >= ValueType.Reference)
					{
						operand1.ReadValueFromNonPrimitive(context, true);
					}
					if (operand2._valueType >= ValueType.Reference)
					{
						operand2.ReadValueFromNonPrimitive(context, true);
					}
				}
				context.Error = _error;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool
				 allowSpilling)
			{
				// Inside single-cell or array formula calculation, it falls back to the inherited
				// evaluation path; otherwise it only sets the stored error.
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
				{
					base.EvaluateCore(context, result, true);
					return;
				}
				context.Error = _error;
			}

			/// <summary>
			/// Outside those modes, a rebuild sets the error and also visits the precedents of both
			/// children.
			/// </summary>
			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
				{
					base.EvaluateRebuild(context, result);
					return;
				}
				context.Error = _error;
				_leftExpr.EvaluatePrecedents(context, result);
				_rightExpr.EvaluatePrecedents(context, result);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				Expression expr = new SubtractOperatorExpression.SubtractErrorOperatorExpression
					(_leftExpr, _rightExpr, _error);
				expr._prefixWhitespace = _prefixWhitespace;
				expr._suffixWhitespace = _suffixWhitespace;
				return expr;
			}

			/// <summary>
			/// Only worksheet removal goes through the inherited adjustment; every other adjustment
			/// leaves this node as it is.
			/// </summary>
			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData
				 adjustData)
			{
				if (adjustData.Type == AdjustType.RemoveWorksheet)
				{
					return base.OnReferenceSourcePositionChanged(ref adjustData);
				}
				return this;
			}
		}
	}
}
