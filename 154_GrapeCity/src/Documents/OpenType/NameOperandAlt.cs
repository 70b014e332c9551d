/*
 * Operand for PropertyKeys.ao, with a parser built by pc.r from qn.be and nc.a, like NameOperand.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class NameOperandAlt : FormulaOperand
	{
		internal NameOperandAlt() : base(PropertyKeys.ao, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.be, nc.a);
	}
}
