/*
 * Operand for PropertyKeys.fv, with a parser built from qn.cs and Defaults.e; IsReadOnly and
 * IsOptional are true through its two flags.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextOperandF : FormulaOperand
	{
		internal TextOperandF() : base(PropertyKeys.fv, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.cs, Defaults.e);
	}
}
