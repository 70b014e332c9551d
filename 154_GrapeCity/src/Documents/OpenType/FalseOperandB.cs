/*
 * Operand for PropertyKeys.by, with a parser built by pc.r from qn.dy and false, and no flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FalseOperandB : FormulaOperand
	{
		internal FalseOperandB() : base(PropertyKeys.by, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dy, false);
	}
}
