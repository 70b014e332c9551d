/*
 * Operand for PropertyKeys.ho, with a parser built from qn.cs and Defaults.e; IsReadOnly and
 * IsOptional are true through its two flags.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextOperandG : FormulaOperand
	{
		internal TextOperandG() : base(PropertyKeys.ho, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.cs, Defaults.e);
	}
}
