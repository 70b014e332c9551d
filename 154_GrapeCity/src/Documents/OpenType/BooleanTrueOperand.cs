/*
 * Operand for PropertyKeys.ca, with a parser built by pc.r from qn.du and true, and no flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class BooleanTrueOperand : FormulaOperand
	{
		internal BooleanTrueOperand() : base(PropertyKeys.ca, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.du, true);
	}
}
