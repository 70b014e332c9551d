/*
 * Operand for PropertyKeys.bj, with a parser built from qn.gwp and @add.e; IsReadOnly and
 * IsOptional are true, and ThemeFunction, FontFunction and WidthFunction list it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class SizeOperandC : FormulaOperand
	{
		internal SizeOperandC() : base(PropertyKeys.bj, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.gwp, @add.e);
	}
}
