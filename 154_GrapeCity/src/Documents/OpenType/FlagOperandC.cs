/*
 * Operand for PropertyKeys.ek, with a parser built from qn.cs and @add.hek; IsReadOnly and
 * IsOptional are true, and FlagFunction lists this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FlagOperandC : FormulaOperand
	{
		internal FlagOperandC() : base(PropertyKeys.ek, SvgFontFlags.isUrlWithRelativeConversion | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.cs, @add.hek);
	}
}
