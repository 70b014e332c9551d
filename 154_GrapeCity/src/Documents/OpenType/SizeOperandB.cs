/*
 * Operand for PropertyKeys.bl, with a parser built from qn.gwp and @add.e; IsReadOnly and
 * IsOptional are true, and LineFunction, FontFunction and WidthFunction list it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class SizeOperandB : FormulaOperand
	{
		internal SizeOperandB() : base(PropertyKeys.bl, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.gwp, @add.e);
	}
}
