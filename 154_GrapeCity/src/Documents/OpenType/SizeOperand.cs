/*
 * Operand for PropertyKeys.bm, with a parser built from qn.gwp and @add.e; IsReadOnly and
 * IsOptional are true, and ColorFunction, FontFunction and WidthFunction list it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class SizeOperand : FormulaOperand
	{
		internal SizeOperand() : base(PropertyKeys.bm, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.gwp, @add.e);
	}
}
