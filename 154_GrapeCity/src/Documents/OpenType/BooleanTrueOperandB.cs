/*
 * Operand for PropertyKeys.bs, with a parser built by pc.r from qn.dz and true, and no flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class BooleanTrueOperandB : FormulaOperand
	{
		internal BooleanTrueOperandB() : base(PropertyKeys.bs, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dz, true);
	}
}
