/*
 * Operand whose key comes from the wrapped Evaluator's p, and whose parser is that object's q,
 * read again on each access.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ProxyOperand : FormulaOperand
	{
		private readonly Evaluator evaluator;
		internal ProxyOperand(Evaluator t) : base(t.p, SvgFontFlags.None) { evaluator = t; }
		internal override IShapeFactory Evaluator => evaluator.q;
		/// <summary>
		/// Hides the base bool NeedsRefresh: a ProxyOperand-typed reference gets the wrapped
		/// object, a FormulaOperand reference still gets the bool.
		/// </summary>
		internal new Evaluator NeedsRefresh => evaluator;
	}
}
