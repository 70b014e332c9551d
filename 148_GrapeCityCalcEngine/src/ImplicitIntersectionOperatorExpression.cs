/*
 * Wraps an expression in the implicit intersection operator @ within the formula tree. Evaluation,
 * rebuild and unparsing of the wrapped expression are delegated to static helpers on
 * SingleFunctionExpression. RemoveImplicitIntersectionOperatorIfNoNeeded decides whether the @ can
 * be dropped. Literals and plain cell references lose it, range operands and defined names that
 * resolve to ranges keep it, and other expressions are judged by spillability and guessed return
 * type.
 */
using System.Text;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents an implicit intersection operator(@) for array calculating.
    /// </summary>
    internal sealed class ImplicitIntersectionOperatorExpression : UnaryOperatorExpression
	{
		#region Constructors

	    /// <summary>
        /// Initializes a new instance of the ImplicitIntersectionOperatorExpression class.
        /// </summary>
        /// <param name="expr">The expression.</param>
		public ImplicitIntersectionOperatorExpression(Expression expr) :
            base(expr, ExpressionTypes.ImplicitIntersection, ExpressionFlags.CellReference)
        {
            // The node is flagged as a cell reference and has Spillable cleared, so the wrapped
            // result is not flagged as spillable.
            _exprFlags &= ~ExpressionFlags.Spillable;
        }

	    #endregion

		#region Properties

	    /// <summary>
		/// Gets the operator symbol.
		/// </summary>
		protected internal override string Symbol
		{
			get { return "@";}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Calculates the hash code for the Expression.
		/// </summary>
		/// <returns>The hash code for the Expression.</returns>
		public override int GetHashCode()
		{
			// Combines a fixed seed with the single operand's hash.
			return MathOptimizer.ComputeHash(0x1B, _expr.GetHashCode());
		}

		/// <summary>
		/// Clones the Expression.
		/// </summary>
		/// <param name="engine">The formula engine that creates the clone.</param>
		/// <returns>The cloned Expression.</returns>
		protected internal override Expression Clone(FormulaEngine engine)
		{
		    Expression instance = new ImplicitIntersectionOperatorExpression(_expr);
		    instance._prefixWhitespace = _prefixWhitespace;
		    instance._suffixWhitespace = _suffixWhitespace;
            return instance;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			Expression instance = new ImplicitIntersectionOperatorExpression(_expr.CloneDeeply(engine));
		    instance._prefixWhitespace = _prefixWhitespace;
		    instance._suffixWhitespace = _suffixWhitespace;
            return instance;
        }

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			// Both evaluation paths hand the inner expression to SingleFunctionExpression, which
			// computes the intersected value.
			SingleFunctionExpression.EvaluateRebuild(context, _expr, result); 
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			SingleFunctionExpression.EvaluateCore(context, _expr, result);
		}

		internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand, ref CellValue result)
		{
			// nothing to do.
		}

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			string s;
			if ((s = _prefixWhitespace) != null)
				sb.Append(s);
			// The inner expression is written through SingleFunctionExpression.Unparse, surrounded
			// by this node's own whitespace.
			SingleFunctionExpression.Unparse(engine, _expr, sb);
			if ((s = _suffixWhitespace) != null)
				sb.Append(s);
		}

		protected internal override bool IsImplicitIntersectionOperatorAdded()
		{
			// This reports false, and both Add methods below return this, so an existing @ node is
			// never wrapped in another one.
			return false;
		}

		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			return this;
		}

		internal override Expression AddImplicitIntersectionOperator()
		{
			return this;
		}

        /// <summary>
        /// Returns the inner expression when the @ can be dropped, this node when it must stay, or
        /// whatever the inner expression's own removal returns.
        /// </summary>
        internal override Expression RemoveImplicitIntersectionOperatorIfNoNeeded(FormulaEngine engine)
        {
		    Expression expr = _expr;
		    ExpressionTypes exprType = expr._exprType;
            switch (exprType)
            {
				case ExpressionTypes.Empty:
				case ExpressionTypes.Boolean:
				case ExpressionTypes.CalcError:
				case ExpressionTypes.Integer:
				case ExpressionTypes.String:
				case ExpressionTypes.Double:
				case ExpressionTypes.CellReference:
					// Literals and single cell references are returned with @ dropped.
					return _expr;
				case ExpressionTypes.SourceOperator:
					// For a source operator only the right operand matters. A range reference
					// keeps the @ through default, a defined name is checked by the DefinedName
					// case as if it stood alone, and anything else keeps the @.
					Expression rightExpr = ((BinaryOperatorExpression)expr)._rightExpr;
					switch (rightExpr._exprType)
					{
						case ExpressionTypes.RangeReference:
							goto default;
						case ExpressionTypes.DefinedName:
							expr = (DefinedNameExpression)rightExpr;
							goto case ExpressionTypes.DefinedName;
						default:
							return this;
					}
				case ExpressionTypes.DefinedName:
					// An unresolved name keeps the @, and a name with no expression drops it.
					// Otherwise the loop walks right through chained source operators. A type at
					// or before RangeReference in the enum, or a cell reference, keeps the @; any
					// other type drops it.
					IDefinedName definedName = ((DefinedNameExpression)expr).GetDefinedName();
					if (definedName != null)
					{
						expr = definedName.Expression;
						if (expr != null)
						{
							while (true)
							{
								ExpressionTypes type = expr._exprType;
								if (type <= ExpressionTypes.RangeReference || type == ExpressionTypes.CellReference)
									return this;
								if (type != ExpressionTypes.SourceOperator)
									return _expr;
								expr = ((BinaryOperatorExpression)expr)._rightExpr;
							}
						}
						return _expr;
					}
					return this;
				default:
					// A spillable inner expression, or one whose guessed type is a reference, an
					// array or a spilled array, is asked to run its own removal. This wrapper is
					// then replaced by whatever that call returns.
					if ((_expr._exprFlags & ExpressionFlags.Spillable) != 0)
						return expr.RemoveImplicitIntersectionOperatorIfNoNeeded(engine);

					ExpressionFlags exprFlags = _expr.GuessReturnType();
					// When the inner expression cannot return a reference or an array, it is
					// treated like a literal and @ is dropped.
					if (exprFlags != ExpressionFlags.Reference && exprFlags != ExpressionFlags.Array && exprFlags != ExpressionFlags.SpilledArray)
						goto case ExpressionTypes.Empty;

					return expr.RemoveImplicitIntersectionOperatorIfNoNeeded(engine);
			}
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
		{
			// True exactly when the inner expression itself reports an added @.
			return _expr.IsImplicitIntersectionOperatorAdded();
		}

		#endregion
	}
}
