/*
 * Operand for PropertyKeys.bx, with a parser built from qn.gwp and @add.e; only IsOptional is
 * true, and ColorFunctionAlt lists this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class SizeOperandD : FormulaOperand
	{
		internal SizeOperandD() : base(PropertyKeys.bx, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.gwp, @add.e);
	}
}
