/*
 * Operand for PropertyKeys.ht, with a parser built from qn.k and the int 2; NeedsRefresh is true
 * while it is empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TwoOperandAlt : FormulaOperand
	{
		internal TwoOperandAlt() : base(PropertyKeys.ht, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.k, 2);
	}
}
