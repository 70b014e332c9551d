/*
 * Operand for PropertyKeys.ey, with a parser built from qn.l and the int 2; NeedsRefresh is true
 * while it is empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TwoOperand : FormulaOperand
	{
		internal TwoOperand() : base(PropertyKeys.ey, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.l, 2);
	}
}
