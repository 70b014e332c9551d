/*
 * Operand for PropertyKeys.ak parsed by pc.q(qn.di), with IsOptional true through
 * isStringProperty.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class SpanOperand : FormulaOperand
	{
		internal SpanOperand() : base(PropertyKeys.ak, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.di);
	}
}
