/*
 * Operand for PropertyKeys.fk, with a parser built from qn.w and @add.hek; IsReadOnly and
 * IsOptional are true, and FlagFunctionAlt lists this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FlagOperandD : FormulaOperand
	{
		internal FlagOperandD() : base(PropertyKeys.fk, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.w, @add.hek);
	}
}
