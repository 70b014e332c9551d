/*
 * Represents an omitted value, such as a skipped function argument. It evaluates to an empty
 * result. There is a shared Instance for the common case with no whitespace. Copies are made only
 * when whitespace or index data must be kept, so the shared instance itself is never given
 * whitespace here.
 */
using System.Text;

namespace GrapeCity.CalcEngine {
	internal sealed class EmptyExpression : ConstantExpression<object>
	{
		public static EmptyExpression Instance;

		static EmptyExpression() {
			EmptyExpression.Instance = new EmptyExpression();
		}

		/// <summary>
		/// The reference count starts at 1.
		/// </summary>
		internal EmptyExpression()
			: base(null, ExpressionTypes.Empty, ExpressionFlags.Constant | ExpressionFlags.Variant) {
			this._refCount = 1;
		}

		/// <summary>
		/// Two empty expressions are equal when their leading whitespace matches; trailing
		/// whitespace is not compared. The hash is a fixed constant, so all empty expressions hash
		/// alike, which agrees with this rule.
		/// </summary>
		public override bool Equals(Expression other) {
			return this == other || ((other._exprType == ExpressionTypes.Empty) && this._prefixWhitespace == other._prefixWhitespace);
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn) {
			return false;
		}

		public override int GetHashCode() {
			return -269847112;
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) {
			result.Reset();
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result) {
			result.Reset();
		}

		/// <summary>
		/// Only the leading whitespace is written, so an omitted argument shows as nothing between
		/// its separators.
		/// </summary>
		protected override internal void Unparse(FormulaEngine engine, StringBuilder sb) {
			if (this._prefixWhitespace != null) {
				sb.Append(this._prefixWhitespace);
			}
		}

		/// <summary>
		/// Without leading whitespace, the node is returned as is, which keeps the shared instance
		/// shared.
		/// </summary>
		internal override Expression CloneDeeply(FormulaEngine engine) {
			if (this._prefixWhitespace == null) {
				return this;
			}
			Expression emptyExpression = new EmptyExpression();
			emptyExpression._prefixWhitespace = this._prefixWhitespace;
			return emptyExpression;
		}

		internal override Expression Duplicate() {
			Expression emptyExpression = new EmptyExpression();
			emptyExpression._prefixWhitespace = this._prefixWhitespace;
			emptyExpression._suffixWhitespace = this._suffixWhitespace;
			emptyExpression._indexData = this._indexData;
			return emptyExpression;
		}

		internal override Expression AddImplicitIntersectionOperator() {
			return this;
		}
	}
}
