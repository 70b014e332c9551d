/*
 * Operand for PropertyKeys.hp, with a parser built by pc.r from qn.bh and SvgStretch.a, and no
 * flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class EnumOperand : FormulaOperand
	{
		internal EnumOperand() : base(PropertyKeys.hp, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.bh, SvgStretch.a);
	}
}
