/*
 * Operand for PropertyKeys.ad, with a parser built from qn.dw and true;
 * ifAssignedNotCheckForDefaults makes IsPublic true and NeedsRefresh true while empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class BooleanTrueOperandAlt : FormulaOperand
	{
		internal BooleanTrueOperandAlt() : base(PropertyKeys.ad, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dw, true);
	}
}
