/*
 * Operand for PropertyKeys.ac whose parser passes qn.gwq to pc.d with 1 and 2, then pairs it with
 * @add.hek; NeedsRefresh is true while empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class CountOperand : FormulaOperand
	{
		internal CountOperand() : base(PropertyKeys.ac, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.d(qn.gwq, 1, 2), @add.hek);
	}
}
