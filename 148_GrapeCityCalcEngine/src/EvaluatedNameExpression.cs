/*
 * Represents a parameter or local name inside a formula-defined function. Evaluation looks the
 * name up in the EvaluationContext and copies the bound value, giving #N/A when no binding exists.
 * The optional content expression, set through ContentExpression, drives the node's flags, its
 * guessed return type and its indentation. The node itself has no child expressions. Unparse
 * writes the name plain, in brackets when it is optional in a parameter list, or with a prefix
 * when exporting.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace GrapeCity.CalcEngine {
	/// <summary>
	/// Shows the bare name in the debugger.
	/// </summary>
	[DebuggerDisplay("{_name,nq}")]
	internal sealed class EvaluatedNameExpression : Expression
	{
		private const long UncalcedContentFlags = 0x4000000000000000L;

		private const long ContentFlagsMask = 0x78000000FFBFFFFAL;

		private const byte FirstReferenceValueType = 18;

		internal string _name;

		private Expression _contentExpression;

		internal bool _optional;

		/// <summary>
		/// Setting content also replaces this node's flags. Null content gives
		/// UncalcedContentFlags. Otherwise the content's flags are masked with ContentFlagsMask, so
		/// only those bits are taken over from the content.
		/// </summary>
		internal Expression ContentExpression {
			get {
				return this._contentExpression;
			}
			set {
				this._exprFlags = (value == null) ? (ExpressionFlags)UncalcedContentFlags : (ExpressionFlags)((long)value._exprFlags & ContentFlagsMask);
				this._contentExpression = value;
			}
		}

		public EvaluatedNameExpression(string name, bool optional)
			: base(ExpressionTypes.EvaluatedName, ExpressionFlags.Variant) {
			this._name = name;
			this._optional = optional;
		}

		/// <summary>
		/// The value types from FirstReferenceValueType upward are treated as references. In
		/// rebuild mode, such a value is also recorded as an absolute precedent, so cells depending
		/// on it are tracked. When the name is unbound, the result is #N/A.
		/// </summary>
		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			EvaluatedNameValue evaluatedNameValue;
			if (context.TryGetEvaluatedValue(this._name, out evaluatedNameValue)) {
				result.SetValue(context, (PrimitiveValue)evaluatedNameValue);
				if ((byte)result._valueType >= FirstReferenceValueType) {
					context.AppendAbsolutePrecedent(result);
					return;
				}
			} else {
				context.Error = CalcError.NotAvailable;
			}
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
			EvaluatedNameValue evaluatedNameValue;
			if (context.TryGetEvaluatedValue(this._name, out evaluatedNameValue)) {
				result.SetValue(context, (PrimitiveValue)evaluatedNameValue);
				return;
			} else {
				context.Error = CalcError.NotAvailable;
			}
		}

		protected override internal int ExpressionCount {
			get { return 0; }
		}

		/// <summary>
		/// Content must be both absent or equal. The name is compared ignoring case, while
		/// whitespace must match exactly. The optional flag must also match.
		/// </summary>
		public override bool Equals(Expression other) {
			if (other._exprType == ExpressionTypes.EvaluatedName) {
				Expression contentExpression = this._contentExpression;
				EvaluatedNameExpression evaluatedNameExpression = (EvaluatedNameExpression)other;
				if (contentExpression == null) {
					if (evaluatedNameExpression._contentExpression != null) {
						return false;
					}
				} else if (evaluatedNameExpression._contentExpression == null || !contentExpression.Equals(evaluatedNameExpression._contentExpression)) {
					return false;
				}
				return this._optional == evaluatedNameExpression._optional && string.Equals(evaluatedNameExpression._name, this._name, StringComparison.OrdinalIgnoreCase) && string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) && string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
			}
			return false;
		}

		/// <summary>
		/// The clone carries the name, the optional flag and the whitespace but no content.
		/// DuplicateInternal is the copy that keeps the content, and it goes through the setter so
		/// the flags follow.
		/// </summary>
		protected override internal Expression Clone(FormulaEngine engine) {
			return new EvaluatedNameExpression(this._name, this._optional) {
				_prefixWhitespace = this._prefixWhitespace,
				_suffixWhitespace = this._suffixWhitespace
			};
		}

		internal sealed override Expression Duplicate() {
			return this.DuplicateInternal();
		}

		internal EvaluatedNameExpression DuplicateInternal() {
			EvaluatedNameExpression evaluatedNameExpression = new EvaluatedNameExpression(this._name, this._optional);
			if (this._contentExpression != null) {
				evaluatedNameExpression.ContentExpression = this._contentExpression;
			}
			return evaluatedNameExpression;
		}

		/// <summary>
		/// A name containing a dot is rejected.
		/// </summary>
		internal static bool IsValidArgumentName(string text) {
			return !text.Contains(".");
		}

		protected override internal Expression GetExpression(int index) {
			return null;
		}

		protected override internal void SetExpression(int index, Expression expression) {
		}

		public override int GetHashCode() {
			return MathOptimizer.ComputeHash(43, this._name.GetHashCode(), this._optional ? 1 : 0);
		}

		protected override internal void Unparse(FormulaEngine engine, StringBuilder sb) {
			string prefixWhitespace = this._prefixWhitespace;
			if (prefixWhitespace != null) {
				sb.Append(prefixWhitespace);
			}
			// When exporting, an optional name that is being unparsed as a parameter gets
			// "_xlop."; every other name gets "_xlpm.". Outside export, optional parameters show
			// as [name].
			if (engine.IsExporting) {
				sb.Append((this._optional && engine._isUnparsingParameters) ? "_xlop." : "_xlpm.");
				sb.Append(this._name);
			} else if (this._optional && engine._isUnparsingParameters) {
				sb.Append('[');
				sb.Append(this._name);
				sb.Append(']');
			} else {
				sb.Append(this._name);
			}
			prefixWhitespace = this._suffixWhitespace;
			if (prefixWhitespace != null) {
				sb.Append(prefixWhitespace);
			}
		}

		/// <summary>
		/// An array or spilled-array guess gives Array. A reference guess gives Array unless the
		/// content is a single cell reference, so a range bound to the name is treated as an array.
		/// Missing content, or content that is an implicit intersection, gives Variant.
		/// </summary>
		internal override ExpressionFlags GuessReturnTypeCore() {
			Expression contentExpression = this._contentExpression;
			if (contentExpression != null && contentExpression._exprType != ExpressionTypes.ImplicitIntersection) {
				ExpressionFlags expressionFlags = contentExpression.GuessReturnType();
				if (expressionFlags != ExpressionFlags.Reference) {
					if (expressionFlags == ExpressionFlags.Array || expressionFlags == ExpressionFlags.SpilledArray) {
						return ExpressionFlags.Array;
					}
				} else if (contentExpression._exprType != ExpressionTypes.CellReference) {
					return ExpressionFlags.Array;
				}
			}
			return ExpressionFlags.Variant;
		}

		internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit) {
			return this._contentExpression != null && this._contentExpression.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
		}

		/// <summary>
		/// Only the content is indented. The node returned by the base class gets the indented
		/// content assigned directly, without going through ContentExpression.
		/// </summary>
		internal override Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit) {
			EvaluatedNameExpression evaluatedNameExpression = (EvaluatedNameExpression)base.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
			if (this._contentExpression != null) {
				evaluatedNameExpression._contentExpression = this._contentExpression.AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
			}
			return evaluatedNameExpression;
		}
	}
}
