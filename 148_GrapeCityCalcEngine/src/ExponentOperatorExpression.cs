/*
 * Builds and evaluates the ^ operator node of a formula tree. Create inspects both operands and
 * picks a nested subclass. Two numeric literals fold into a constant or error node. A literal base
 * gets its own variant. Literal exponents 2, 0.5 and 3 get fast paths, and any other literal
 * exponent gets a general constant-power node. Only when neither side is a literal does Create
 * return the plain class. The specialised evaluators share one pattern: evaluate the non-literal
 * operand into one of two context value slots, put the literal in the other, compute either
 * through the single-cell path or through EvaluateAsMultiCells, then free the slots.
 */
using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents a ^-expression.
    /// </summary>
    internal class ExponentOperatorExpression : BinaryOperatorExpression
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ExponentOperatorExpression class.
		/// </summary>
		private ExponentOperatorExpression(Expression leftExpr, Expression rightExpr) :
			base(leftExpr, rightExpr, ExpressionTypes.Exponent, ExpressionFlags.Number | ExpressionFlags.Spillable)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// gets the operator symbol.
		/// </summary>
		protected internal sealed override string Symbol
		{
			get { return "^"; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Calculates the hash code for the Expression.
		/// </summary>
		/// <returns>The hash code for the Expression.</returns>
		public override int GetHashCode()
		{
			// Combines a fixed seed with both operand hashes. No nested subclass overrides this,
			// so a folded constant node and a plain node over the same operands hash alike.
			return MathOptimizer.ComputeHash(0x11, _leftExpr.GetHashCode(), _rightExpr.GetHashCode());
		}

		/// <summary>
		/// Clones the Expression.
		/// </summary>
		/// <param name="engine">The formula engine that creates the clone.</param>
		/// <returns>The cloned Expression.</returns>
		protected internal override Expression Clone(FormulaEngine engine)
		{
			// Shallow clone: the copy shares the same operand objects and stays the plain class.
			// CloneDeeply differs, because it runs Create again.
			ExponentOperatorExpression instance = new ExponentOperatorExpression(_leftExpr, _rightExpr);
			instance._prefixWhitespace = _prefixWhitespace;
			instance._suffixWhitespace = _suffixWhitespace;
			return instance;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			// Runs Create again on deep copies of the operands, so the copy is specialised anew.
			// Create moves the copied operands' outer whitespace onto its result, and the two
			// assignments below then replace it with this node's own whitespace.
			Expression instance = Create(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
			instance._prefixWhitespace = _prefixWhitespace;
			instance._suffixWhitespace = _suffixWhitespace;
			return instance;
		}

		internal sealed override Expression CreateWhenAdjusting(Expression left, Expression right, ref AdjustExpressionData adjustData)
		{
			// Rebuilds through Create after the operands were adjusted, so changed operands can
			// select a different nested subclass than before.
			Expression expr = Create(left, right);
			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		/// <summary>
		/// Creates an ExponentOperatorExpression.
		/// </summary>
		public static ExponentOperatorExpression Create(Expression leftExpr, Expression rightExpr)
		{
			ExponentOperatorExpression result;
			double left;
			// A Double or Integer literal supplies its value. Any other operand is marked with
			// positive infinity, which the branches below read as "not a literal".
			if (leftExpr._exprType == ExpressionTypes.Double)
				left = ((DoubleExpression)leftExpr).ConstantValue;
			else if (leftExpr._exprType == ExpressionTypes.Integer)
				left = ((IntegerExpression)leftExpr).ConstantValue;
			else
				left = double.PositiveInfinity;


			double right;
			if (rightExpr._exprType == ExpressionTypes.Double)
				right = ((DoubleExpression)rightExpr).ConstantValue;
			else if (rightExpr._exprType == ExpressionTypes.Integer)
				right = ((IntegerExpression)rightExpr).ConstantValue;
			else
				right = double.PositiveInfinity;

			// Base is a literal. If the exponent is also a literal, the power is folded now.
			// Otherwise the base is kept in an ExponentValueConstantOperatorExpression and only
			// the exponent is evaluated at run time.
			if (left != double.PositiveInfinity)
			{
				if (right != double.PositiveInfinity)
				{
					// Folds with MathOptimizer.Power. A positive-infinity result becomes a Number
					// error node, negative infinity becomes a DivideByZero error node, and any
					// other value becomes a constant node that stores it.
					left = MathOptimizer.Power(left, right);
					if (left == double.PositiveInfinity)
						result = new ExponentErrorOperatorExpression(leftExpr, rightExpr, CalcError.Number);
					else if (left == double.NegativeInfinity)
						result = new ExponentErrorOperatorExpression(leftExpr, rightExpr, CalcError.DivideByZero);
					else
						result = new ExponentConstantOperatorExpression(leftExpr, rightExpr, left);
				}
				else
					result = new ExponentValueConstantOperatorExpression(leftExpr, rightExpr, left);
			}
			else
			{
				// Only the exponent is a literal. The values 2, 0.5 and 3 get dedicated evaluators
				// that square, take Math.Sqrt or cube. Any other literal, such as 1.5, is stored
				// as a fixed power for context.Power. When neither side is a literal, the plain
				// node is returned at once and skips the whitespace transfer below.
				if (right != double.PositiveInfinity)
				{
					if (right == 2.0)
						result = new Exponent2OperatorExpression(leftExpr, rightExpr);
					else if (right == 0.5)
						result = new Exponent0_5OperatorExpression(leftExpr, rightExpr);
					else if (right == 3.0)
						result = new Exponent3OperatorExpression(leftExpr, rightExpr);
					else
						result = new ExponentPowerConstantOperatorExpression(leftExpr, rightExpr, right);
				}
				else
					return new ExponentOperatorExpression(leftExpr, rightExpr);
			}

			// Moves the leftmost and rightmost outer whitespace from the operands onto the
			// specialised node and clears it on the operands, so it is held in one place only.
			result._prefixWhitespace = leftExpr._prefixWhitespace;
			result._suffixWhitespace = rightExpr._suffixWhitespace;
			leftExpr._prefixWhitespace = null;
			rightExpr._suffixWhitespace = null;
			return result;
		}

		internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
		{
			// Converts both operands with GetNumber(context, true) and raises one to the other
			// with context.Power. The constant-base and constant-exponent subclasses override this
			// to use their stored literal instead.
			result.SetValue(context.Power(operand1.GetNumber(context, true), operand2.GetNumber(context, true)));
		}

		protected internal sealed override void Unparse(FormulaEngine engine, System.Text.StringBuilder sb)
		{
			// Writes the node's leading whitespace, then both operands joined by '^', then its
			// trailing whitespace. This is where the whitespace that Create moved off the operands
			// is written back.
			string whitespace = _prefixWhitespace;
			if (whitespace != null)
				sb.Append(whitespace);
			_leftExpr.Unparse(engine, sb);
			sb.Append('^');
			_rightExpr.Unparse(engine, sb);
			whitespace = _suffixWhitespace;
			if (whitespace != null)
				sb.Append(whitespace);
		}

		internal sealed override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			// Derives a format code from the operands' codes. The left code selects a group, the
			// right code is then fetched, and the result is either the left code (when the pair
			// qualifies) or 0. isFromCell always reflects the left operand; the right operand's
			// flag stays local.
			int leftType = _leftExpr.GetAutoFormatting(worksheet, row, column, out isFromCell);
			int rightType;
			bool isFromCell2;
			switch (leftType)
			{
				// In this group the left code survives only when the right code is 0 and the left
				// code came from a cell.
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
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 0 && isFromCell)
						return leftType;
					else
						return 0;

				// Kept only when the right code is also 9 or 10; for example, left 9 with right 10
				// returns 9.
				case 9:
				case 10:
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 9 || rightType == 10)
						return leftType;
					return 0;

				// Kept when the right code is 0, 12 or 13. Otherwise the break reaches the final
				// return 0.
				case 12:
				case 13:
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 0 || rightType == 12 || rightType == 13)
						return leftType;
					break;

				// Kept when the right code is 0 or 11. Otherwise the break reaches the final
				// return 0.
				case 11:
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 0 || rightType == 11)
						return leftType;
					break;

				// With a right code of 0, the left code is kept only if it came from a cell.
				// Otherwise it is kept only when the right code came from a cell and is one of the
				// first group's codes.
				case 14:
				case 15:
				case 16:
				case 17:
				case 22:
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 0)
						return isFromCell ? leftType : 0;
					if (isFromCell2)
					{
						switch (rightType)
						{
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
								return leftType;
						}
					}
					return 0;

				// When the left code came from a cell, a right code in 0..4 or 9..13 keeps it.
				// When it did not, the same cell-sourced first-group test as above applies.
				case 18:
				case 19:
				case 20:
				case 21:
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (isFromCell)
					{
						if ((rightType >= 0 && rightType <= 4) || (rightType >= 9 && rightType <= 13))
							return leftType;
						return 0;
					}
					if (isFromCell2)
					{
						switch (rightType)
						{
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
								return leftType;
						}
					}
					return 0;

				// Returned without fetching the right operand's code at all.
				case 49: return leftType;

				default:
					// Any other left code is kept when the right code is 0 or equal to it; for
					// example, left 3 with right 3 gives 3.
					rightType = _rightExpr.GetAutoFormatting(worksheet, row, column, out isFromCell2);
					if (rightType == 0 || rightType == leftType)
						return leftType;
					break;
			}

			return 0;
		}

		internal override ExpressionFlags ReturnedType()
		{
			return ReturnArrayOrOtherType();
		}

		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			// Implicit intersection is applied to this node as a whole when needed, while
			// AddImplicitIntersectionOperator below applies it to each operand instead.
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

		internal override bool BreakNewLineAutoIndent => false;

		#endregion

		#region ExponentErrorOperatorExpression

		/// <summary>
		/// Node for two literals whose folded power hit an infinity. It is flagged Constant and
		/// reports a stored error instead of a value.
		/// </summary>
		private sealed class ExponentErrorOperatorExpression : ExponentOperatorExpression
		{
			#region Fields

			/// <summary>
			/// Either Number or DivideByZero, as chosen in Create from the sign of the infinite
			/// result.
			/// </summary>
			private CalcError _error;

			#endregion

			#region Constructors

			public ExponentErrorOperatorExpression(Expression leftExpr, Expression rightExpr, CalcError error) :
				base(leftExpr, rightExpr)
			{
				_error = error;
				AddFlags(ExpressionFlags.Constant);
			}

			#endregion

			#region Methods

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				// In single-cell or array formula mode the operands are evaluated in full through
				// the base path, with spilling allowed. Otherwise only the stored error is set on
				// the context and result is not written.
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
				{
					base.EvaluateCore(context, result, true);
				}
				else
				{
					context.Error = _error;
				}
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				if (context._isCalculatingSingleCellFormula || context.IsCalculatingArrayFormula)
				{
					base.EvaluateRebuild(context, result);
				}
				else
				{
					context.Error = _error;
					// While the error is set, both operands are still passed through
					// EvaluatePrecedents, so a rebuild does not skip them.
					_leftExpr.EvaluatePrecedents(context, result);
					_rightExpr.EvaluatePrecedents(context, result);
				}
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				// Keeps the stored error. CloneDeeply is inherited, so a deep copy goes back
				// through Create and recomputes both the node kind and the error.
				ExponentOperatorExpression instance = new ExponentErrorOperatorExpression(_leftExpr, _rightExpr, _error);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
			{
				// Only worksheet removal is passed to the base handler. Any other position change
				// leaves this node of two literals as it is.
				if (adjustData.Type == AdjustType.RemoveWorksheet)
					return base.OnReferenceSourcePositionChanged(ref adjustData);

				return this;
			}
			
			#endregion
		}

		#endregion

		#region ExponentConstantOperatorExpression

		/// <summary>
		/// Folded numeric result. Evaluation and rebuild both write _result without touching either
		/// operand.
		/// </summary>
		private sealed class ExponentConstantOperatorExpression : ExponentOperatorExpression
		{
			#region Fields

			private double _result;

			#endregion

			#region Constructors

			public ExponentConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double result) :
				base(leftExpr, rightExpr)
			{
				_result = result;
				AddFlags(ExpressionFlags.Constant);
			}

			#endregion

			#region Methods

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				result.SetValue(_result);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				result.SetValue(_result);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new ExponentConstantOperatorExpression(_leftExpr, _rightExpr, _result);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				// Unlike the inherited CloneDeeply, this carries the folded value over directly
				// instead of recomputing it through Create.
				Expression instance = new ExponentConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _result);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			/// <summary>
			/// Both operands are literals, so structured-reference and position changes cannot
			/// alter the node, and it is returned unchanged.
			/// </summary>
			internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}

			internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
			{
				return this;
			}

			#endregion
		}

		#endregion

		#region Exponent2OperatorExpression

		/// <summary>
		/// Literal exponent 2: squares the evaluated base by multiplication instead of calling a
		/// general power function.
		/// </summary>
		private sealed class Exponent2OperatorExpression : ExponentOperatorExpression
		{
			#region Constructors

			public Exponent2OperatorExpression(Expression leftExpr, Expression rightExpr) :
				base(leftExpr, rightExpr)
			{

			}

			#endregion

			#region Methods

			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				// For example, a base of 3 gives 3 * 3 = 9, stored through the context-taking
				// SetValue overload.
				double temp = operand1.GetNumber(context, true);
				result.SetValue(context, temp * temp);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new Exponent2OperatorExpression(_leftExpr, _rightExpr);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression instance = new Exponent2OperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Shared by EvaluateCore and EvaluateRebuild. The rebuild flag selects which
			/// evaluation the base receives, and whether a direct-reference base is recorded as a
			/// precedent.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				// Operand1
				CalcError oldError = context.Error;
				bool isArrayFormula = context.IsCalculatingArrayFormula;
				bool isArrayOperand = isArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				// For an array formula with an array-typed base, single-cell evaluation is
				// requested. The flag it returns is kept so that _isCalculatingSingleCellFormula
				// is restored to it on both exits.
				bool isSingleCellFormula = isArrayOperand && context.RequestSingleCellEvaluating();
				// Clears the error so that any error seen after the base is evaluated came from
				// the base. The caller's error is already saved in oldError.
				context.SetErrorDirect(CalcError.None);
				// Allocates two consecutive slots: newIndex for the base and newIndex + 1 for the
				// exponent. Both exits free them with DeallocValue(2).
				int newIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(newIndex);
				if (rebuild)
					_leftExpr.EvaluateRebuild(context, operand1);
				else
					_leftExpr.EvaluateCore(context, operand1, true);

				// With FullStack set, an error from the base aborts at once and leaves result
				// unwritten.
				if (context.Error != CalcError.None && context.FullStack)
				{
					context.DeallocValue(2);
					if (isArrayOperand)
						context._isCalculatingSingleCellFormula = isSingleCellFormula;
					return;
				}

				// Without FullStack, the error becomes the base's value so the calculation
				// continues. If no error was pending before, this one is what gets restored next.
				if (context.Error != CalcError.None && !context.FullStack)
				{
					if (oldError == CalcError.None)
						oldError = context.Error;
					operand1.SetValue(context.Error);
					context.SetErrorDirect(CalcError.None);
				}

				//Operand 2
				context.SetErrorDirect(oldError);
				// The exponent slot receives 2.0, so that EvaluateAsSingleCells sees a complete
				// pair of operands.
				Value operand2 = context.GetValue(newIndex + 1);
				operand2.SetValue(2.0);
				// Checks the base as operand index 0. If single-cell evaluation is required, it
				// runs over the two slots. Otherwise a direct-reference base is recorded as a
				// precedent during rebuild, and the square is computed once.
				if (IsRequiredSingleCell(context, _leftExpr, 0, newIndex))
				{
					EvaluateAsSingleCells(context, newIndex, result);
				}
				else
				{
					if (rebuild && operand1.IsDirectReferenceType())
						AppendPrecedent(context, 0, newIndex, operand1, context.PrecedentNodeLength);

					CellValue returnResult = new CellValue();
					EvaluateAsMultiCells(context, operand1, operand2, ref returnResult);
					result.SetValue(ref returnResult);
				}
				context.DeallocValue(2);
				if (isArrayOperand)
					context._isCalculatingSingleCellFormula = isSingleCellFormula;
			}

			#endregion
		}

		#endregion

		#region Exponent3OperatorExpression

		private sealed class Exponent3OperatorExpression : ExponentOperatorExpression
		{
			#region Constructors

			public Exponent3OperatorExpression(Expression leftExpr, Expression rightExpr) :
				base(leftExpr, rightExpr)
			{

			}

			#endregion

			#region Methods

			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				double temp = operand1.GetNumber(context, true);
				// For example, 2 gives 2 * 2 * 2 = 8.
				result.SetValue(context, temp * temp * temp);
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new Exponent3OperatorExpression(_leftExpr, _rightExpr);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression instance = new Exponent3OperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Follows the same slot, error and restore sequence as the squaring variant, with 3.0
			/// placed in the exponent slot.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				// Operand1
				CalcError oldError = context.Error;
				bool isArrayFormula = context.IsCalculatingArrayFormula;
				bool isArrayOperand = isArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				bool isSingleCellFormula = isArrayOperand && context.RequestSingleCellEvaluating();
				context.SetErrorDirect(CalcError.None);
				int newIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(newIndex);
				if (rebuild)
					_leftExpr.EvaluateRebuild(context, operand1);
				else
					_leftExpr.EvaluateCore(context, operand1, true);

				if (context.Error != CalcError.None && context.FullStack)
				{
					context.DeallocValue(2);
					if (isArrayOperand)
						context._isCalculatingSingleCellFormula = isSingleCellFormula;
					return;
				}

				if (context.Error != CalcError.None && !context.FullStack)
				{
					if (oldError == CalcError.None)
						oldError = context.Error;
					operand1.SetValue(context.Error);
					context.SetErrorDirect(CalcError.None);
				}

				//Operand 2
				context.SetErrorDirect(oldError);
				Value operand2 = context.GetValue(newIndex + 1);
				operand2.SetValue(3.0);
				if (IsRequiredSingleCell(context, _leftExpr, 0, newIndex))
				{
					EvaluateAsSingleCells(context, newIndex, result);
				}
				else
				{
					if (rebuild && operand1.IsDirectReferenceType())
						AppendPrecedent(context, 0, newIndex, operand1, context.PrecedentNodeLength);

					CellValue returnResult = new CellValue();
					EvaluateAsMultiCells(context, operand1, operand2, ref returnResult);
					result.SetValue(ref returnResult);
				}
				context.DeallocValue(2);
				if (isArrayOperand)
					context._isCalculatingSingleCellFormula = isSingleCellFormula;
			}

			#endregion
		}

		#endregion

		#region Exponent0_5OperatorExpression

		private sealed class Exponent0_5OperatorExpression : ExponentOperatorExpression
		{
			#region Constructors

			public Exponent0_5OperatorExpression(Expression leftExpr, Expression rightExpr) :
				base(leftExpr, rightExpr)
			{

			}

			#endregion

			#region Methods

			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				// Math.Sqrt stands in for the exponent 0.5; for example, 16 gives 4.
				result.SetValue(context, Math.Sqrt(operand1.GetNumber(context, true)));
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new Exponent0_5OperatorExpression(_leftExpr, _rightExpr);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression instance = new Exponent0_5OperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine));
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Follows the same slot, error and restore sequence as the squaring variant, with 0.5
			/// placed in the exponent slot.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				// Operand1
				CalcError oldError = context.Error;
				bool isArrayFormula = context.IsCalculatingArrayFormula;
				bool isArrayOperand = isArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				bool isSingleCellFormula = isArrayOperand && context.RequestSingleCellEvaluating();
				context.SetErrorDirect(CalcError.None);
				int newIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(newIndex);
				if (rebuild)
					_leftExpr.EvaluateRebuild(context, operand1);
				else
					_leftExpr.EvaluateCore(context, operand1, true);

				if (context.Error != CalcError.None && context.FullStack)
				{
					context.DeallocValue(2);
					if (isArrayOperand)
						context._isCalculatingSingleCellFormula = isSingleCellFormula;
					return;
				}

				if (context.Error != CalcError.None && !context.FullStack)
				{
					if (oldError == CalcError.None)
						oldError = context.Error;
					operand1.SetValue(context.Error);
					context.SetErrorDirect(CalcError.None);
				}

				//Operand 2
				context.SetErrorDirect(oldError);
				Value operand2 = context.GetValue(newIndex + 1);
				operand2.SetValue(0.5);
				if (IsRequiredSingleCell(context, _leftExpr, 0, newIndex))
				{
					EvaluateAsSingleCells(context, newIndex, result);
				}
				else
				{
					if (rebuild && operand1.IsDirectReferenceType())
						AppendPrecedent(context, 0, newIndex, operand1, context.PrecedentNodeLength);

					CellValue returnResult = new CellValue();
					EvaluateAsMultiCells(context, operand1, operand2, ref returnResult);
					result.SetValue(ref returnResult);
				}
				context.DeallocValue(2);
				if (isArrayOperand)
					context._isCalculatingSingleCellFormula = isSingleCellFormula;
			}

			#endregion
		}

		#endregion

		#region ExponentPowerConstantOperatorExpression

		private sealed class ExponentPowerConstantOperatorExpression : ExponentOperatorExpression
		{
			#region Fields

			/// <summary>
			/// Literal exponent other than 2, 0.5 or 3, for example 1.5 in x^1.5.
			/// </summary>
			private double _power;

			#endregion

			#region Constructors

			public ExponentPowerConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double power) :
				base(leftExpr, rightExpr)
			{
				_power = power;
			}

			#endregion

			#region Methods

			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				// Only the base is read from the operands; the exponent is always _power, whatever
				// operand2 holds.
				result.SetValue(context.Power(operand1.GetNumber(context, true), _power));
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new ExponentPowerConstantOperatorExpression(_leftExpr, _rightExpr, _power);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression instance = new ExponentPowerConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _power);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Follows the same sequence as the squaring variant, with _power placed in the
			/// exponent slot.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				// Operand1
				CalcError oldError = context.Error;
				bool isArrayFormula = context.IsCalculatingArrayFormula;
				bool isArrayOperand = isArrayFormula && (_leftExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				bool isSingleCellFormula = isArrayOperand && context.RequestSingleCellEvaluating();
				context.SetErrorDirect(CalcError.None);
				int newIndex = context.AllocValue(2);
				Value operand1 = context.GetValue(newIndex);
				if (rebuild)
					_leftExpr.EvaluateRebuild(context, operand1);
				else
					_leftExpr.EvaluateCore(context, operand1, true);

				if (context.Error != CalcError.None && context.FullStack)
				{
					context.DeallocValue(2);
					if (isArrayOperand)
						context._isCalculatingSingleCellFormula = isSingleCellFormula;
					return;
				}

				if (context.Error != CalcError.None && !context.FullStack)
				{
					if (oldError == CalcError.None)
						oldError = context.Error;
					operand1.SetValue(context.Error);
					context.SetErrorDirect(CalcError.None);
				}

				//Operand 2
				context.SetErrorDirect(oldError);
				Value operand2 = context.GetValue(newIndex + 1);
				operand2.SetValue(_power);
				if (IsRequiredSingleCell(context, _leftExpr, 0, newIndex))
				{
					EvaluateAsSingleCells(context, newIndex, result);
				}
				else
				{
					if (rebuild && operand1.IsDirectReferenceType())
						AppendPrecedent(context, 0, newIndex, operand1, context.PrecedentNodeLength);

					CellValue returnResult = new CellValue();
					EvaluateAsMultiCells(context, operand1, operand2, ref returnResult);
					result.SetValue(ref returnResult);
				}
				context.DeallocValue(2);
				if (isArrayOperand)
					context._isCalculatingSingleCellFormula = isSingleCellFormula;
			}

			#endregion
		}

		#endregion

		#region ExponentValueConstantOperatorExpression

		private sealed class ExponentValueConstantOperatorExpression : ExponentOperatorExpression
		{
			#region Fields

			/// <summary>
			/// Literal base, raised at run time to the evaluated exponent.
			/// </summary>
			private double _value;

			#endregion

			#region Constructors

			public ExponentValueConstantOperatorExpression(Expression leftExpr, Expression rightExpr, double value) :
				base(leftExpr, rightExpr)
			{
				_value = value;
			}

			#endregion

			#region Methods

			internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
			{
				// Only the exponent is read from the operands; the base is always _value.
				result.SetValue(context.Power(_value, operand2.GetNumber(context, true)));
			}

			protected internal override Expression Clone(FormulaEngine engine)
			{
				ExponentOperatorExpression instance = new ExponentValueConstantOperatorExpression(_leftExpr, _rightExpr, _value);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override Expression CloneDeeply(FormulaEngine engine)
			{
				Expression instance = new ExponentValueConstantOperatorExpression(_leftExpr.CloneDeeply(engine), _rightExpr.CloneDeeply(engine), _value);
				instance._prefixWhitespace = _prefixWhitespace;
				instance._suffixWhitespace = _suffixWhitespace;
				return instance;
			}

			internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
			{
				EvaluateCoreInternal(context, result, false);
			}

			internal override void EvaluateRebuild(EvaluationContext context, Value result)
			{
				EvaluateCoreInternal(context, result, true);
			}

			/// <summary>
			/// Mirrors the constant-exponent evaluators. The exponent is evaluated into slot
			/// newIndex + 1 and the base slot newIndex gets _value. The array test, the single-cell
			/// check and precedent recording all use the right operand, with index 1.
			/// </summary>
			private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
			{
				// Operand 2
				CalcError oldError = context.Error;
				bool isArrayFormula = context.IsCalculatingArrayFormula;
				bool isArrayOperand = isArrayFormula && (_rightExpr._exprFlags & ExpressionFlags.ValueTypeMask) == ExpressionFlags.Array;
				bool isSingleCellFormula = isArrayOperand && context.RequestSingleCellEvaluating();
				context.SetErrorDirect(CalcError.None);
				int newIndex = context.AllocValue(2);
				Value operand2 = context.GetValue(newIndex + 1);
				if (rebuild)
					_rightExpr.EvaluateRebuild(context, operand2);
				else
					_rightExpr.EvaluateCore(context, operand2, true);

				if (context.Error != CalcError.None && context.FullStack)
				{
					context.DeallocValue(2);
					if (isArrayOperand)
						context._isCalculatingSingleCellFormula = isSingleCellFormula;
					return;
				}

				if (context.Error != CalcError.None && !context.FullStack)
				{
					if (oldError == CalcError.None)
						oldError = context.Error;
					// The error is stored as the exponent's value. The error itself is not cleared
					// here; the next statement replaces it with oldError.
					operand2.SetValue(context.Error);
				}

				// Operand 1
				context.SetErrorDirect(oldError);
				Value operand1 = context.GetValue(newIndex);
				operand1.SetValue(_value);
				if (IsRequiredSingleCell(context, _rightExpr, 1, newIndex))
				{
					EvaluateAsSingleCells(context, newIndex, result);
				}
				else
				{
					if (rebuild && operand2.IsDirectReferenceType())
						AppendPrecedent(context, 1, newIndex, operand2, context.PrecedentNodeLength);

					CellValue returnResult = new CellValue();
					EvaluateAsMultiCells(context, operand1, operand2, ref returnResult);
					result.SetValue(ref returnResult);
				}
				context.DeallocValue(2);
				if (isArrayOperand)
					context._isCalculatingSingleCellFormula = isSingleCellFormula;
			}

			#endregion
		}

		#endregion
	}
}
