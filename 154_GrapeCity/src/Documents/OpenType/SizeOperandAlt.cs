/*
 * Operand for PropertyKeys.bk, with a parser built from qn.gwp and @add.e; IsReadOnly and
 * IsOptional are true, and FillFunction, FontFunction and WidthFunction list it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class SizeOperandAlt : FormulaOperand
	{
		internal SizeOperandAlt() : base(PropertyKeys.bk, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.gwp, @add.e);
	}
}
