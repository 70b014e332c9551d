/*
 * Operand for PropertyKeys.eu, with a parser built from qn.w and @add.hek; only isStringProperty
 * is set, so only IsOptional is true.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FlagOperandH : FormulaOperand
	{
		internal FlagOperandH() : base(PropertyKeys.eu, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.w, @add.hek);
	}
}
