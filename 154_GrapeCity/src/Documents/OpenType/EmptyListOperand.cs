/*
 * Operand for PropertyKeys.l parsed by pc.q(pc.p(pc.e(qn.gwx))); ListFunction pairs qn.gwx with
 * the same key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class EmptyListOperand : FormulaOperand
	{
		internal EmptyListOperand() : base(PropertyKeys.l, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.p(pc.e(qn.gwx)));
	}
}
