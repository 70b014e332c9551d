/*
 * Calls a value produced by another expression as a function. The base expression is evaluated
 * first. If it yields a delegate, the call's argument expressions are evaluated straight into that
 * delegate's parameter slots, and then the context runs it. The number of arguments is checked
 * against the parameters, and trailing optional parameters allow shorter calls. Each structural
 * edit is applied both to the arguments, through the base class, and to the base expression. This
 * node is copied only when one of them changed. The base expression's flags are merged into this
 * node's flags so its properties show at the call site.
 */
using System;
using System.Text;

namespace GrapeCity.CalcEngine {
	internal sealed class DelegateExpression : MultiArgumentsFunctionExpression
	{
		private Expression _baseExpr;

		/// <summary>
		/// The base class sees no function, so the type is set to Delegate afterwards. The base
		/// expression's flags are ORed in, so properties such as volatility or defined-name use on
		/// the callee bubble up to this node.
		/// </summary>
		public DelegateExpression(Expression baseExpr, Expression[] args)
			: base(null, args) {
			this._exprType = ExpressionTypes.Delegate;
			this._baseExpr = baseExpr;
			this._exprFlags |= baseExpr._exprFlags;
		}

		internal Expression Expression {
			get { return this._baseExpr; }
			// The flags are rebuilt from scratch: the arguments' bubbleable flags plus the new
			// base's flags. The cached hash is cleared because GetHashCode mixes in the base
			// expression.
			set {
				this._baseExpr = value;
				this._exprFlags = GetBubbleableFlags(this._arguments) | value._exprFlags;
				this.ClearCachedHashCode();
			}
		}

		internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit) {
			// A width limit of -1 forces indentation, without measuring, for every call of this
			// kind.
			if (formatWidthLimit == -1) {
				return true;
			}
			return base.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
			this.EvaluateCoreInternal(context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			this.EvaluateCoreInternal(context, result, true);
		}

		/// <summary>
		/// The base is evaluated with spilling allowed, and its value lands in result. Then the
		/// type of that value chooses the path. A number or object cannot be called and gives
		/// #VALUE. An error value becomes the context error. Any other non-delegate value gives
		/// #REF.
		/// </summary>
		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild) {
			Expression baseExpr = this._baseExpr;
			if (rebuild) {
				baseExpr.EvaluateRebuild(context, result);
			} else {
				baseExpr.EvaluateCore(context, result, true);
			}
			if (context._calcError == CalcError.None)
			{
				switch (result._valueType)
				{
					case ValueType.Number:
					case ValueType.Object:
						context.Error = CalcError.Value;
						break;
					case ValueType.Error:
						context.Error = result._error;
						break;
					// Argument count rules, traced for parameters (a, [b], [c]): num2 is 3, and
					// the loop strips the two trailing optional parameters, so num3 is 1. Zero
					// arguments gives #VALUE, one to three are accepted, and four exceeds num2 and
					// gives #VALUE. An optional parameter followed by a required one is not
					// stripped.
					case ValueType.Delegate:
						if (context._calcError != CalcError.None)
						{
							break;
						}
						DelegateValue delegateValue = result._delegate;
						EvaluatedNameValue[] parameters = delegateValue._parameters;
						int num = this.ExpressionCount;
						int num2 = (parameters == null) ? 0 : parameters.Length;
						if (num > num2)
						{
							context.Error = CalcError.Value;
							break;
						}
						if (num2 != num)
						{
							int num3 = num2;
							for (int i = num2 - 1; i >= 0; i--)
							{
								if (!parameters[i]._optional)
								{
									break;
								}
								num3--;
							}
							if (num < num3)
							{
								context.Error = CalcError.Value;
								break;
							}
						}
						// Each argument is written into the delegate's own parameter object, so
						// these values are state shared with context.Evaluate and must be set
						// before it runs. An argument's error is stored as that parameter's value
						// and the context error is cleared, so one failing argument does not stop
						// the rest or the call.
						Expression[] array = this._arguments;
						for (int j = 0; j < num; j++)
						{
							EvaluatedNameValue evaluatedNameValue = parameters[j];
							if (rebuild)
							{
								array[j].EvaluateRebuild(context, evaluatedNameValue);
							}
							else
							{
								array[j].EvaluateCore(context, evaluatedNameValue, true);
							}
							if (context._calcError != CalcError.None)
							{
								evaluatedNameValue.SetValue(context._calcError);
								context._calcError = CalcError.None;
							}
						}
						// Parameters with no matching argument are reset, so a value left from an
						// earlier call does not leak into this one.
						if (num != num2)
						{
							for (int k = num; k < num2; k++)
							{
								parameters[k].Reset();
							}
						}
						context.Evaluate(delegateValue, result, rebuild);
						return;
					default:
						context.Error = CalcError.Reference;
						break;
				}
			}
			// This point is reached only when the call did not happen. In rebuild mode the
			// arguments' precedents are still recorded, so the cell keeps its dependencies while
			// the call is an error.
			if (rebuild)
			{
				int num4 = this.ExpressionCount;
				if (num4 != 0)
				{
					Expression[] array2 = this._arguments;
					for (int l = 0; l < num4; l++)
					{
						array2[l].EvaluatePrecedents(context, result);
					}
				}
			}
		}

		protected override internal void Unparse(FormulaEngine engine, StringBuilder sb) {
			string prefixWhitespace = this._prefixWhitespace;
			if (prefixWhitespace != null) {
				sb.Append(prefixWhitespace);
			}
			this._baseExpr.Unparse(engine, sb);
			bool isExporting = engine.IsExporting;
			// When exporting, a comma is always used. Otherwise the engine's list separator is
			// used, which may differ by culture.
			char c = isExporting ? ',' : engine._listSeparator;
			sb.Append('(');
			int num = this.ExpressionCount;
			if (num != 0) {
				this.GetExpression(0).Unparse(engine, sb);
				if (num != 1) {
					int num2 = 1;
					do {
						sb.Append(c);
						this.GetExpression(num2).Unparse(engine, sb);
						int num3 = num2 + 1;
						num2 = num3;
					}
					while (num2 != num);
				}
			}
			sb.Append(')');
			prefixWhitespace = this._suffixWhitespace;
			if (prefixWhitespace != null) {
				sb.Append(prefixWhitespace);
			}
		}

		/// <summary>
		/// The seed is mixed with the argument count, then with each argument's hash in order, and
		/// last with the base expression's hash. The cases for one to six arguments are unrolled
		/// forms of the same sequence as the default loop, so they give the same values. With no
		/// arguments, only the seed and the base hash are used.
		/// </summary>
		public override int GetHashCode() {
			int num;
			if ((num = this.ExpressionCount) == 0) {
				return 2056277062 + MathOptimizer.ComputeHash(this._baseExpr.GetCachableHashCode());
			}
			int num2 = 2056277062 + MathOptimizer.ComputeHash(num);
			switch (num) {
				case 1:
					num2 = MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode());
					break;
				case 2:
					num2 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode()), this._arguments[1].GetCachableHashCode());
					break;
				case 3:
					num2 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode()), this._arguments[1].GetCachableHashCode()), this._arguments[2].GetCachableHashCode());
					break;
				case 4:
					num2 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode()), this._arguments[1].GetCachableHashCode()), this._arguments[2].GetCachableHashCode()), this._arguments[3].GetCachableHashCode());
					break;
				case 5:
					num2 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode()), this._arguments[1].GetCachableHashCode()), this._arguments[2].GetCachableHashCode()), this._arguments[3].GetCachableHashCode()), this._arguments[4].GetCachableHashCode());
					break;
				case 6:
					num2 = MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(MathOptimizer.ComputeHash(num2, this._arguments[0].GetCachableHashCode()), this._arguments[1].GetCachableHashCode()), this._arguments[2].GetCachableHashCode()), this._arguments[3].GetCachableHashCode()), this._arguments[4].GetCachableHashCode()), this._arguments[5].GetCachableHashCode());
					break;
				default:
					for (int i = 0; i < num; i++) {
						num2 = MathOptimizer.ComputeHash(num2, this._arguments[i].GetCachableHashCode());
					}
					break;
			}
			return MathOptimizer.ComputeHash(num2, this._baseExpr.GetCachableHashCode());
		}

		/// <summary>
		/// Equality needs the same base expression and, in order, equal arguments. Both argument
		/// arrays may be null, but not just one. The whitespace around the node must also match
		/// exactly, so formulas that differ only in spacing are not equal.
		/// </summary>
		public override bool Equals(Expression other) {
			if (other._exprType == ExpressionTypes.Delegate) {
				DelegateExpression delegateExpression = (DelegateExpression)other;
				if (this._baseExpr.Equals(delegateExpression._baseExpr)) {
					Expression[] array = this._arguments;
					Expression[] array2 = delegateExpression._arguments;
					int num;
					if (array == null) {
						return array2 == null;
					}
					if (array2 == null) {
						return false;
					}
					if ((num = array.Length) == array2.Length) {
						for (int i = 0; i < num; i++) {
							if (!array[i].Equals(array2[i])) {
								return false;
							}
						}
						if (string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal)) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// If the callee is a defined name flagged as undefined, its name is tried against the
		/// engine's function resolvers. When a known function accepts this many arguments, the deep
		/// clone becomes a CustomFunctionExpression over the cloned arguments instead of a delegate
		/// call. Otherwise both the base and the arguments are deep-cloned.
		/// </summary>
		internal override Expression CloneDeeply(FormulaEngine engine) {
			Expression expression = null;
			Expression expression2 = this._baseExpr;
			Expression[] array = this._arguments;
			int num = ((array == null) ? 0 : array.Length);
			Expression[] array2;
			if (array == null) {
				array2 = null;
			} else {
				array2 = new Expression[num];
				for (int i = 0; i < num; i++) {
					array2[i] = array[i].CloneDeeply(engine);
				}
			}
			if (expression2._exprType == ExpressionTypes.DefinedName && (expression2._exprFlags & ExpressionFlags.UndefinedName) != 0) {
				DefinedNameExpression definedNameExpression = (DefinedNameExpression)expression2;
				Function function = engine.ResolveFunctionByResolvers(definedNameExpression.GetDefinedName().Name);
				if (function != Function.UnknownFunction.Default && function.IsAcceptedArgumentCount(num)) {
					expression = new CustomFunctionExpression(function, array2);
				}
			}
			if (expression == null) {
				expression = new DelegateExpression(expression2.CloneDeeply(engine), array2);
			}
			expression._prefixWhitespace = this._prefixWhitespace;
			expression._suffixWhitespace = this._suffixWhitespace;
			return expression;
		}

		/// <summary>
		/// Each argument is cloned one level, but the new node keeps the same base expression
		/// instance.
		/// </summary>
		protected override internal Expression Clone(FormulaEngine engine) {
			Expression expression;
			if (this._arguments != null) {
				Expression[] array = this._arguments;
				int num = array.Length;
				Expression[] array2 = new Expression[num];
				for (int i = 0; i < num; i++) {
					array2[i] = array[i].Clone(engine);
				}
				expression = new DelegateExpression(this._baseExpr, array2);
			} else {
				expression = new DelegateExpression(this._baseExpr, null);
			}
			expression._prefixWhitespace = this._prefixWhitespace;
			expression._suffixWhitespace = this._suffixWhitespace;
			return expression;
		}

		private protected override sealed Expression DuplicateCore(ref AdjustExpressionData adjustData, Expression[] expressions) {
			return new DelegateExpression(this._baseExpr, expressions);
		}

		/// <summary>
		/// Flags are rebuilt only when the replaced argument's bubbleable flags differ from the new
		/// one's. The rebuild keeps this node's Uncompleted bit and adds the base flags and all
		/// arguments' bubbleable flags. The hash cache is always invalidated.
		/// </summary>
		protected override internal void SetExpression(int index, Expression expression) {
			ExpressionFlags bubbleableFlags = Expression.GetBubbleableFlags(this._arguments[index]);
			ExpressionFlags bubbleableFlags2 = Expression.GetBubbleableFlags(expression);
			this._arguments[index] = expression;
			if (bubbleableFlags != bubbleableFlags2) {
				this._exprFlags = (this._exprFlags & ExpressionFlags.Uncompleted) | this._baseExpr._exprFlags | Expression.GetBubbleableFlags(this._arguments);
			}
			this._cachedHashCode = false;
		}

		/// <summary>
		/// Whether the call must be re-evaluated depends only on volatility flags of the callee,
		/// not of the arguments.
		/// </summary>
		internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) {
			return (this._baseExpr._exprFlags & (ExpressionFlags.Volatile | ExpressionFlags.UnobviousVolatile)) != ExpressionFlags.None;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
			return (this._baseExpr._exprFlags & ExpressionFlags.Spillable) != ExpressionFlags.None && Expression.IsAppliedImplicitIntersection(this.GetExpression(expressionIndex));
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
			return (this._baseExpr._exprFlags & ExpressionFlags.Spillable) != ExpressionFlags.None && this.IsAppliedImplicitIntersectionCore(expressionIndex);
		}

		/// <summary>
		/// This walks the children of the base expression, not the call's own arguments. A base
		/// with no children returns this unchanged. Children that are always evaluated as array
		/// formulas are skipped. The base is cloned at most once, on the first child that changes,
		/// and later changes go into that same clone. A changed base is then placed into a clone of
		/// this node.
		/// </summary>
		internal override Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine) {
			int num = this._baseExpr.ExpressionCount;
			if (num == 0) {
				return this;
			}
			int num2 = 0;
			bool flag = true;
			Expression expression = this._baseExpr;
			DelegateExpression delegateExpression;
			Expression expression2;
			Expression expression3;
			do {
				if (!this._baseExpr.IsAlwaysEvaluatedAsArrayFormula(num2)) {
					expression2 = this._baseExpr.GetExpression(num2);
					expression3 = expression2.AddImplicitIntersectionOperatorIfNeeded(engine);
					if (expression2 == expression3) {
						// A child left unchanged by its own rewrite still gets an implicit
						// intersection operator when the base asks for a single-value wrapper at
						// that position.
						if (this._baseExpr.ShouldWrapBySingleFunction(num2)) {
							expression3 = expression2.AddImplicitIntersectionOperator();
						}
						if (expression2 != expression3) {
							if (flag) {
								expression = this._baseExpr.Clone(engine);
								flag = false;
							}
							expression.SetExpression(num2, expression3);
						}
					} else {
						if (flag) {
							expression = this._baseExpr.Clone(engine);
							flag = false;
						}
						expression.SetExpression(num2, expression3);
					}
				}
				int num4 = num2 + 1;
				num2 = num4;
			}
			while (num2 != num);
			if (expression != this._baseExpr) {
				delegateExpression = (DelegateExpression)this.Clone(engine);
				delegateExpression._baseExpr = expression;
				return delegateExpression;
			}
			return this;
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn) {
			return true;
		}

		/// <summary>
		/// The callee is searched only when excludeDelegate is false and it is flagged as using
		/// defined names. The arguments are then searched with excludeDelegate forced to false.
		/// </summary>
		internal override bool ContainsDefinedName(IDefinedName definedName, bool excludeDelegate) {
			if (!excludeDelegate && (this._baseExpr._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None && this._baseExpr.ContainsDefinedName(definedName, excludeDelegate)) {
				return true;
			}
			return base.ContainsDefinedName(definedName, false);
		}

		/// <summary>
		/// Arguments are handled by the base class first, then the callee. If the callee is removed
		/// (null) and the arguments are unchanged, the whole call is dropped. If the callee is
		/// replaced, this node is cloned unless the base class already returned a new node, and the
		/// new callee is stored in it.
		/// </summary>
		internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine) {
			Expression expression = base.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
			Expression baseExpr = this._baseExpr;
			if ((baseExpr._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None) {
				Expression expression2 = baseExpr.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
				if (expression2 == null) {
					if (expression == this) {
						return null;
					}
				} else if (expression2 != baseExpr) {
					if (expression == this) {
						expression = this.Clone(engine);
					}
					((DelegateExpression)expression)._baseExpr = expression2;
				}
			}
			return expression;
		}

		/// <summary>
		/// Same pattern as OnRemovedDefinedName, except that a null result from the callee is
		/// simply stored as the new base.
		/// </summary>
		internal override Expression RefreshDefinedName(IDefinedName definedName, IReferenceSource refSource, FormulaEngine engine, bool allDefinedName, ref bool movedToUntouch, bool namesAdjusting) {
			Expression expression = base.RefreshDefinedName(definedName, refSource, engine, allDefinedName, ref movedToUntouch, namesAdjusting);
			Expression baseExpr = this._baseExpr;
			if ((baseExpr._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None) {
				Expression expression2 = baseExpr.RefreshDefinedName(definedName, refSource, engine, allDefinedName, ref movedToUntouch, namesAdjusting);
				if (expression2 != baseExpr) {
					if (expression == this) {
						expression = this.Clone(engine);
					}
					((DelegateExpression)expression)._baseExpr = expression2;
				}
			}
			return expression;
		}

		/// <summary>
		/// Shared pattern for the edit methods that follow. If the arguments changed, the new node
		/// gets the adjusted base through the Expression setter, which also rebuilds its flags. If
		/// only the base changed, a new call is made that reuses the original argument array.
		/// </summary>
		internal override Expression Move(ref AdjustExpressionData adjustData) {
			Expression expression = base.Move(ref adjustData);
			Expression expression2 = this._baseExpr.Move(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments) {
					_prefixWhitespace = this._prefixWhitespace,
					_suffixWhitespace = this._suffixWhitespace
				};
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to a swap of ranges.
		/// </summary>
		internal override Expression Swap(ref AdjustExpressionData adjustData) {
			Expression expression = base.Swap(ref adjustData);
			Expression expression2 = this._baseExpr.Swap(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to inserted rows.
		/// </summary>
		internal override Expression InsertRows(ref AdjustExpressionData adjustData) {
			Expression expression = base.InsertRows(ref adjustData);
			Expression expression2 = this._baseExpr.InsertRows(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to inserted columns.
		/// </summary>
		internal override Expression InsertColumns(ref AdjustExpressionData adjustData) {
			Expression expression = base.InsertColumns(ref adjustData);
			Expression expression2 = this._baseExpr.InsertColumns(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to removed rows.
		/// </summary>
		internal override Expression RemoveRows(ref AdjustExpressionData adjustData) {
			Expression expression = base.RemoveRows(ref adjustData);
			Expression expression2 = this._baseExpr.RemoveRows(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to removed columns.
		/// </summary>
		internal override Expression RemoveColumns(ref AdjustExpressionData adjustData) {
			Expression expression = base.RemoveColumns(ref adjustData);
			Expression expression2 = this._baseExpr.RemoveColumns(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move, applied to a change in a structured reference.
		/// </summary>
		internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData) {
			Expression expression = base.OnStructuredReferenceChanged(ref adjustData);
			Expression expression2 = this._baseExpr.OnStructuredReferenceChanged(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments);
			}
			return this;
		}

		/// <summary>
		/// Same adjustment pattern as Move. Like Move, it also copies the surrounding whitespace
		/// onto a newly built node.
		/// </summary>
		internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData) {
			Expression expression = base.OnReferenceSourcePositionChanged(ref adjustData);
			Expression expression2 = this._baseExpr.OnReferenceSourcePositionChanged(ref adjustData);
			if (expression != this) {
				((DelegateExpression)expression).Expression = expression2;
				return expression;
			}
			if (expression2 != this._baseExpr) {
				return new DelegateExpression(expression2, this._arguments) {
					_prefixWhitespace = this._prefixWhitespace,
					_suffixWhitespace = this._suffixWhitespace
				};
			}
			return this;
		}

		/// <summary>
		/// The base is refreshed before the arguments. If the arguments produced a new node, the
		/// refreshed base is written into it. Otherwise a new call is made only when the base
		/// changed.
		/// </summary>
		internal override Expression UpdateBubbleFlags(FormulaEngine formulaEngine) {
			Expression expression = this._baseExpr.UpdateBubbleFlags(formulaEngine);
			Expression expression2 = base.UpdateBubbleFlags(formulaEngine);
			if (expression2 == this) {
				if (expression != this._baseExpr) {
					return new DelegateExpression(expression, this._arguments);
				}
				return this;
			} else {
				((DelegateExpression)expression2)._baseExpr = expression;
				return expression2;
			}
		}

		/// <summary>
		/// The base class result is cast back to a delegate call, and its callee is replaced by an
		/// indented copy. With an unlimited width, indentation whitespace is first added to the
		/// callee, and then it is indented like the arguments.
		/// </summary>
		internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit) {
			DelegateExpression delegateExpression = (DelegateExpression)base.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
			Expression expression = this._baseExpr;
			if (maxWidth == int.MaxValue) {
				expression = this._baseExpr.AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, 0, 0, maxWidth, true, true);
			}
			delegateExpression._baseExpr = expression.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
			return delegateExpression;
		}
	}
}
