/*
 * Operand for PropertyKeys.gq, with a parser built by pc.r from qn.ds and false.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FalseOperand : FormulaOperand
	{
		internal FalseOperand() : base(PropertyKeys.gq, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.ds, false);
	}
}
