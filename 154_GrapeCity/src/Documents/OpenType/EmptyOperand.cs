/*
 * Operand for PropertyKeys.br parsed by pc.q(qn.cl); TextFunction pairs qn.cl with this key, and
 * IsOptional is true.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class EmptyOperand : FormulaOperand
	{
		internal EmptyOperand() : base(PropertyKeys.br, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.cl);
	}
}
