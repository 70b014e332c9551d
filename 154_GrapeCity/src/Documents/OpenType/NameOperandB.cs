/*
 * Operand for PropertyKeys.ap, with a parser built by pc.r from qn.bf and nc.a.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class NameOperandB : FormulaOperand
	{
		internal NameOperandB() : base(PropertyKeys.ap, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.bf, nc.a);
	}
}
