/*
 * Operand for PropertyKeys.x, with a parser built from pc.e(qn.dr) and SvgPointerEvents.a;
 * SelectorFunction pairs qn.dr with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ScopeOperand : FormulaOperand
	{
		internal ScopeOperand() : base(PropertyKeys.x, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.dr), SvgPointerEvents.a);
	}
}
