/*
 * Operand for PropertyKeys.am, with a parser built by pc.r from qn.dx and false, and no flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FalseOperandAlt : FormulaOperand
	{
		internal FalseOperandAlt() : base(PropertyKeys.am, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dx, false);
	}
}
