/*
 * Represents binary multiplication in a parsed formula tree and picks a specialized node when
 * operands are numeric literals. Create reads each operand as a Double or Integer literal. Two
 * literals fold into a precomputed product, or into an error node when the product overflows. A
 * single literal is kept in a subclass that evaluates only the other operand, and anything else
 * gets the general node. Whitespace around the operands moves onto the new node so Unparse writes
 * it once, GetAutoFormatting combines the operands' format codes, and the remaining overrides
 * defer to helpers of the binary base class.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// General multiplication node, used when neither operand is a numeric literal. Its constructor
	/// is private, so instances come from Create, the clone methods or the nested subclasses.
	/// </summary>
	internal class MultiplyOperatorExpression : BinaryOperatorExpression
	{
		/// <summary>
		/// Every variant is flagged Spillable and Number; the folded subclasses add Constant on
		/// top.
		/// </summary>
		private MultiplyOperatorExpression(Expression leftExpr, Expression rightExpr)
			: base(leftExpr, rightExpr, ExpressionTypes.Multiply, ExpressionFlags.Spillable | ExpressionFlags.Number)
		{
		}

		protected internal sealed override string Symbol
		{
			get { return "*"; }
		}

		/// <summary>
		/// Derived only from a fixed seed and the two children's hashes, so each specialized
		/// subclass built on the same operands hashes the same as the general node.
		/// </summary>
		public override int GetHashCode()
		{
			return MathOptimizer.ComputeHash(15,
				_leftExpr.GetHashCode(), _rightExpr.GetHashCode());
		}

		/// <summary>
		/// Shallow copy: the new node shares the same child instances and copies only its own
		/// whitespace. It always yields the general type, so each subclass overrides it to keep its
		/// own type and stored value.
		/// </summary>
		protected internal override Expression Clone(FormulaEngine engine)
		{
            var expr = new MultiplyOperatorExpression(_leftExpr, _rightExpr);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            // Deep copy goes through Create, so the cloned children are folded again. Create moves
            // the children's outer whitespace onto the node, and the next two lines replace it
            // with this node's own whitespace.
            var expr = Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        public static MultiplyOperatorExpression Create(Expression leftExpr, Expression rightExpr)
		{
			// PositiveInfinity marks "not a literal": any operand that is not a Double or Integer
			// expression leaves its constant at that value.
			double leftConst;
			if (leftExpr._exprType == ExpressionTypes.Double)
				leftConst = ((DoubleExpression)leftExpr).ConstantValue;
			else if (leftExpr._exprType == ExpressionTypes.Integer)
				leftConst = ((IntegerExpression)leftExpr).ConstantValue;
			else
				leftConst = double.PositiveInfinity;

			double rightConst;
			if (rightExpr._exprType == ExpressionTypes.Double)
				rightConst = ((DoubleExpression)rightExpr).ConstantValue;
			else if (rightExpr._exprType == ExpressionTypes.Integer)
				rightConst = ((IntegerExpression)rightExpr).ConstantValue;
			else
				rightConst = double.PositiveInfinity;

			MultiplyOperatorExpression expr;
			// Four outcomes: both literals fold, only the left is a literal, only the right is a
			// literal, or neither is.
			if (leftConst != double.PositiveInfinity)
			{
				if (rightConst != double.PositiveInfinity)
				{
					// Example: Integer 3 * Double 4.5 gives 13.5 and a constant node. 1e200 *
					// 1e200 overflows to infinity and gives an error node with CalcError.Number.
					// Both operands stay as children so Unparse still prints the source text.
					leftConst *= rightConst;
					if (double.IsInfinity(leftConst))
						expr = new MultiplyErrorOperatorExpression(leftExpr, rightExpr, CalcError.Number);
					else
						expr = new MultiplyConstantOperatorExpression(leftExpr, rightExpr, leftConst);
				}
				else
					expr = new MultiplyLeftConstantOperatorExpression(leftExpr, rightExpr, leftConst);
			}
			else if (rightConst != double.PositiveInfinity)
				expr = new MultiplyRightConstantOperatorExpression(leftExpr, rightExpr, rightConst);
			else
				expr = new MultiplyOperatorExpression(leftExpr, rightExpr);

            // The left operand's prefix and the right operand's suffix become the node's own and
            // are cleared on the children. Unparse writes the node's whitespace around the child
            // text, so leaving them set on the children would print them twice.
            expr._prefixWhitespace = leftExpr._prefixWhitespace;
            expr._suffixWhitespace = rightExpr._suffixWhitespace;
            leftExpr._prefixWhitespace = null;
            rightExpr._suffixWhitespace = null;

            return expr;
		}

        /// <summary>
        /// Used when references are adjusted: rebuilding through Create folds the adjusted children
        /// again, then this node's whitespace is restored over what Create moved up from them.
        /// </summary>
        internal override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
        {
            var expr = Create(left, right);
            expr._prefixWhitespace = _prefixWhitespace;
            expr._suffixWhitespace = _suffixWhitespace;
            return expr;
        }

        /// <summary>
        /// The general case hands both operand values to the evaluation context's multiply routine.
        /// The constant subclasses replace this with direct arithmetic against their stored value.
        /// </summary>
        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
		{
			context.Multiply(operand1, operand2, ref result);
		}

		/// <summary>
		/// Writes the prefix whitespace, the left text, '*', the right text, then the suffix
		/// whitespace; no parentheses are added here.
		/// </summary>
		protected internal override sealed void Unparse(FormulaEngine engine, StringBuilder sb)
		{
            var whitespace = _prefixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
			_leftExpr.Unparse(engine, sb);
			sb.Append('*');
			_rightExpr.Unparse(engine, sb);
            whitespace = _suffixWhitespace;
            if (whitespace != null)
                sb.Append(whitespace);
        }

        #region implementation of AutoFormatting

        /// <summary>
        /// Chooses a format code for the product from the codes the operands report, comparing the
        /// numbers as given. The left code selects the branch, and the right operand is queried
        /// only in branches that need it. isFromCell says whether the chosen code came from a cell,
        /// and unmatched combinations give 0.
        /// </summary>
        internal override sealed int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			var leftFormat = _leftExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
			int rightFormat;
			bool rightIsFromCell;

			switch (leftFormat)
			{
			// For this group the left code survives only if it came from a cell and the right code
			// lies in 0–4 or 9–13. Any other right code gives 0.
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
				if (isFromCell)
				{
					rightFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out rightIsFromCell);
					if ((rightFormat >= 0 && rightFormat <= 4) ||
						(rightFormat >= 9 && rightFormat <= 13))
						return leftFormat;
				}
				return 0;

			// Left reports 0: the result takes the right operand's code when it came from a cell
			// and is in the listed set. From here on, isFromCell reflects the right operand.
			case 0:
				leftFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
				if (isFromCell)
				{
					switch (leftFormat)
					{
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
					case 22:
					case 24:
					case 26:
					case 41:
					case 42:
					case 43:
					case 44:
						return leftFormat;
					}
				}
				break;

			// Right codes 9, 10, 12 and 13 keep the left code. Right codes in the second list win
			// only if they came from a cell; otherwise the branch falls through to 0. Example:
			// left 9 with right 24 from a cell returns 24 with isFromCell true.
			case 9:
			case 10:
				rightFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out rightIsFromCell);
				switch (rightFormat)
				{
				case 9:
				case 10:
				case 12:
				case 13:
					return leftFormat;
				case 5:
				case 6:
				case 7:
				case 8:
				case 11:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 24:
				case 26:
				case 41:
				case 42:
				case 43:
				case 44:
					if (rightIsFromCell)
					{
						isFromCell = true;
						return rightFormat;
					}
					break;
				}
				break;

			// Same pattern as the 9/10 branch, except that right 0 keeps the left code and right
			// 9–11 join the cell-only list.
			case 12:
			case 13:
				rightFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out rightIsFromCell);
				switch (rightFormat)
				{
				case 0:
				case 12:
				case 13:
					return leftFormat;
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 24:
				case 26:
				case 41:
				case 42:
				case 43:
				case 44:
					if (rightIsFromCell)
					{
						isFromCell = true;
						return rightFormat;
					}
					break;
				}
				break;

			// Left 11 keeps its code against right codes 0–4 and 9–13; the cell-only list works as
			// in the branches above.
			case 11:
				rightFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out rightIsFromCell);
				switch (rightFormat)
				{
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
					return leftFormat;
				case 5:
				case 6:
				case 7:
				case 8:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 24:
				case 26:
				case 41:
				case 42:
				case 43:
				case 44:
					if (rightIsFromCell)
					{
						isFromCell = true;
						return rightFormat;
					}
					break;
				}
				break;

			// Here a right code from the second list cancels the result to 0 when it came from a
			// cell and otherwise keeps the left code. Right codes not listed also give 0.
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				rightFormat = _rightExpr.GetAutoFormatting(worksheet, row, column, out rightIsFromCell);
				switch (rightFormat)
				{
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
					return leftFormat;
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
					return rightIsFromCell ? 0 : leftFormat;
				}
				return 0;

			// 49 passes through without querying the right operand; isFromCell keeps the left
			// operand's value.
			case 49:
				return 49;
			}

			return 0;
		}

		#endregion

		internal override ExpressionFlags ReturnedType()
		{
			return ReturnArrayOrOtherType();
		}

		/// <summary>
		/// The implicit-intersection and wrapping queries all defer to shared binary-operator logic
		/// in the base class.
		/// </summary>
		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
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

        /// <summary>
        /// Reports false, so this operator requests no automatic line break with indent.
        /// </summary>
        internal override bool BreakNewLineAutoIndent => false;

        #region implementation types

        /// <summary>
        /// Left operand is a numeric literal: its value is stored and only the right operand is
        /// evaluated at run time.
        /// </summary>
        private sealed class MultiplyLeftConstantOperatorExpression : MultiplyOperatorExpression
		{
			private double _value;

			public MultiplyLeftConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
				: base(leftExpr, rightExpr)
			{
				_value = value;
			}

			/// <summary>
			/// operand1 holds the stored constant and is ignored. The right value is coerced with
			/// GetNumber and multiplied; for example 2*A1 with A1 = 7 gives 14.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				result.SetValue(context, _value * operand2.GetNumber(context, true));
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				var expr = new MultiplyLeftConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                var expr = new MultiplyLeftConstantOperatorExpression(_leftExpr.CloneDeeply(engine),
                    _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            /// <summary>
            /// allowSpilling is ignored; the shared routine always lets the child spill.
            /// </summary>
            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Evaluates the right operand into slot index+1 and places the constant in slot index,
			/// so the pair has the same left/right layout as the general case. It then computes
			/// either per cell or over the whole value. The context error from before the call is
			/// saved first and written back afterward, so the earliest error is kept.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				var error = context.Error;

				bool flag;
				// In an array formula with an array-typed right operand, single-cell evaluation is
				// requested here and the previous setting is restored at the end.
				if (context.IsCalculatingArrayFormula)
					flag = (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				else
					flag = false;

				bool requestSingleCellEvaluating;
				if (flag)
				{
					requestSingleCellEvaluating = context.RequestSingleCellEvaluating();
				}
				else
				{
					requestSingleCellEvaluating = false;
				}

				// Clears the error so a failure in the right operand can be told apart from one
				// already pending.
				context.SetErrorDirect(CalcError.None);

				// Two value slots are reserved on the context; DeallocValue(2) below releases them
				// on both branches, including when the multiply is skipped.
				int index = context.AllocValue(2);
				var valueHolder = context.GetValue(index + 1);
				if (rebuild)
					_rightExpr.EvaluateRebuild(context, valueHolder);
				else
					_rightExpr.EvaluateCore(context, valueHolder, true);
				// An operand error skips the multiply only when the context reports FullStack.
				// Otherwise the error is stored in the operand slot as a value and evaluation
				// continues.
				if (context.Error == CalcError.None || !context.FullStack)
				{
					if (context.Error != CalcError.None)
					{
						if (error == CalcError.None)
							error = context.Error;
						valueHolder.SetValue(context.Error);
					}
					context.SetErrorDirect(error);

					var valueHolder1 = context.GetValue(index);
					valueHolder1.SetValue(_value);

					// Argument 1 is the right operand's position, matching the slot it was
					// evaluated into.
					if (IsRequiredSingleCell(context, _rightExpr, 1, index))
					{
						EvaluateAsSingleCells(context, index, result);
					}
					else
					{
	                    if (rebuild)
	                    {
	                        // During a rebuild, a direct-reference operand is recorded as a
	                        // precedent.
	                        if (valueHolder.IsDirectReferenceType())
	                            AppendPrecedent(context, 1, index, valueHolder, context.PrecedentNodeLength);
	                    }

	                    CellValue resultCell = new CellValue();
						EvaluateAsMultiCells(context, valueHolder1, valueHolder, ref resultCell);
						result.SetValue(ref resultCell);
					}
				}
				context.DeallocValue(2);
				// Restores the single-cell flag only when this call requested it.
				if (flag)
					context._isCalculatingSingleCellFormula = requestSingleCellEvaluating;
			}
		}

		/// <summary>
		/// Mirror of the left-constant case: the right operand is the literal, the left is
		/// evaluated into slot index and the constant goes into slot index+1.
		/// </summary>
		private sealed class MultiplyRightConstantOperatorExpression : MultiplyOperatorExpression
		{
			private double _value;

			public MultiplyRightConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
				: base(leftExpr, rightExpr)
			{
				_value = value;
			}

			/// <summary>
			/// The left value is coerced to a number and multiplied by the stored constant;
			/// operand2 holds the constant and is ignored.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				result.SetValue(context, operand1.GetNumber(context, true) * _value);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				var expr = new MultiplyRightConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                var expr = new MultiplyRightConstantOperatorExpression(_leftExpr.CloneDeeply(engine),
                    _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
            {
                EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
                EvaluateCoreInternal(context, result, true);
            }

			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				var error = context.Error;

				bool flag;
				if (context.IsCalculatingArrayFormula)
					flag = (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				else
					flag = false;

				bool requestSingleCellEvaluating;
				if (flag)
				{
					requestSingleCellEvaluating = context.RequestSingleCellEvaluating();
				}
				else
				{
					requestSingleCellEvaluating = false;
				}

				context.SetErrorDirect(CalcError.None);

				int index = context.AllocValue(2);
				var valueHolder = context.GetValue(index);
				if (rebuild)
					_leftExpr.EvaluateRebuild(context, valueHolder);
				else
					_leftExpr.EvaluateCore(context, valueHolder, true);
				// On an operand error without FullStack, the error is kept as the slot's value.
				// The saved or first error is then written back to the context before multiplying.
				if (context.Error == CalcError.None || !context.FullStack)
				{
					if (context.Error != CalcError.None)
					{
						if (error == CalcError.None)
							error = context.Error;
						valueHolder.SetValue(context.Error);
						context.SetErrorDirect(CalcError.None);
					}
					context._calcError = error;

					var valueHolder1 = context.GetValue(index + 1);
					valueHolder1.SetValue(_value);

					// Argument 0 is the left operand's position, matching slot index.
					if (IsRequiredSingleCell(context, _leftExpr, 0, index))
					{
						EvaluateAsSingleCells(context, index, result);
					}
					else
					{
	                    if (rebuild)
	                    {
	                        if (valueHolder.IsDirectReferenceType())
	                            AppendPrecedent(context, 0, index, valueHolder, context.PrecedentNodeLength);
	                    }

	                    CellValue resultCell = new CellValue();
						EvaluateAsMultiCells(context, valueHolder, valueHolder1, ref resultCell);
						result.SetValue(ref resultCell);
					}
				}
				context.DeallocValue(2);
				if (flag)
					context._isCalculatingSingleCellFormula = requestSingleCellEvaluating;
			}
		}

		/// <summary>
		/// Both operands were literals; the product was computed in Create, and evaluation returns
		/// it without touching the children.
		/// </summary>
		private sealed class MultiplyConstantOperatorExpression : MultiplyOperatorExpression
		{
			private double _value;

			public MultiplyConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value)
				: base(leftExpr, rightExpr)
			{
				// Marks the node as fixed when it is built.
				AddFlags(ExpressionFlags.Constant);
				_value = value;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				result.SetValue(_value);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				result.SetValue(_value);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				var expr = new MultiplyConstantOperatorExpression(_leftExpr, _rightExpr, _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            internal override Expression CloneDeeply(FormulaEngine engine)
            {
                var expr = new MultiplyConstantOperatorExpression(_leftExpr.CloneDeeply(engine),
                    _rightExpr.CloneDeeply(engine), _value);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

            /// <summary>
            /// Both children are literals, so structured-reference and position adjustments leave
            /// the node unchanged.
            /// </summary>
            internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}

			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}
		}

		/// <summary>
		/// Both operands were literals whose product overflowed; the stored error is what
		/// evaluation reports.
		/// </summary>
		private sealed class MultiplyErrorOperatorExpression : MultiplyOperatorExpression
		{
			private CalcError _error;

			public MultiplyErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error)
				: base(leftExpr, rightExpr)
			{
				AddFlags(ExpressionFlags.Constant);
				_error = error;
			}

			/// <summary>
			/// In array formulas, operands of List type or above are still read before the stored
			/// error is set; the result value itself is not written.
			/// </summary>
			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				if (context.IsCalculatingArrayFormula)
				{
					if (operand1._valueType >= ValueType.List)
						operand1.ReadValueFromNonPrimitive(context, true);
					if (operand2._valueType >= ValueType.List)
						operand2.ReadValueFromNonPrimitive(context, true);
				}
				context.Error = _error;
			}

			/// <summary>
			/// In single-cell or array-formula mode the inherited evaluation runs; otherwise the
			/// error is set directly without evaluating the operands.
			/// </summary>
			internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
					base.EvaluateCore(context, result, true);
				else
					context.Error = _error;
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				// Outside those modes a rebuild still walks both children for precedents, so
				// dependencies are recorded even though the value is fixed.
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
					base.EvaluateRebuild(context, result);
				else
				{
					context.Error = _error;
					_leftExpr.EvaluatePrecedents(context, result);
					_rightExpr.EvaluatePrecedents(context, result);
				}
			}

			/// <summary>
			/// There is no CloneDeeply override. The inherited one goes through Create, which folds
			/// the cloned literals again and rebuilds this error node.
			/// </summary>
			protected internal override Expression Clone(FormulaEngine engine)
			{
				var expr = new MultiplyErrorOperatorExpression(_leftExpr, _rightExpr, _error);
                expr._prefixWhitespace = _prefixWhitespace;
                expr._suffixWhitespace = _suffixWhitespace;
                return expr;
            }

			/// <summary>
			/// Only worksheet removal goes to the base handling; every other adjustment keeps the
			/// node as it is.
			/// </summary>
			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
			{
				switch (adjustData.Type)
				{
				case AdjustType.RemoveWorksheet:
					return base.OnReferenceSourcePositionChanged(ref adjustData);
				default:
					return this;
				}
			}
		}

		#endregion
	}
}
