/*
 * Operand for PropertyKeys.et parsed by pc.q(qn.cr), with IsOptional true; LineOperand uses the
 * same parser.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class LineOperandAlt : FormulaOperand
	{
		internal LineOperandAlt() : base(PropertyKeys.et, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.cr);
	}
}
