/*
 * Keeps source text that could not be parsed as a leaf node with no children, and writes that text
 * back unchanged when the formula is turned into text again.
 */
using System.Text;

namespace GrapeCity.CalcEngine
{
	internal sealed class InvalidSyntaxExpression : Expression
	{
		private string? _text;

		public InvalidSyntaxExpression(string? text) : base(ExpressionTypes.Unknown, ExpressionFlags.InvalidSyntax) => _text = text;

		protected internal override int ExpressionCount => 0;

		/// <summary>
		/// Equal only to the same instance, so two invalid nodes with identical text still compare
		/// unequal.
		/// </summary>
		public override bool Equals(Expression? other) => other == this;

		protected internal override Expression Clone(FormulaEngine engine) => this;

		protected internal override Expression? GetExpression(int index) => null;

		protected internal override void SetExpression(int index, Expression expression) { }

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb) => sb.Append(_text);
	}
}
