/*
 * Operand for PropertyKeys.s parsed by pc.q(pc.e(qn.dq)); SelectorFunction pairs pc.v(qn.dq) with
 * this key, and IsOptional is true.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ScopeDefaultOperand : FormulaOperand
	{
		internal ScopeDefaultOperand() : base(PropertyKeys.s, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.e(qn.dq));
	}
}
