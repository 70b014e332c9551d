/*
 * Operand for PropertyKeys.cs, with a parser built by pc.r from qn.dt and true; IsPublic holds, so
 * NeedsRefresh is true while it is empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class BooleanFalseOperand : FormulaOperand
	{
		internal BooleanFalseOperand() : base(PropertyKeys.cs, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dt, true);
	}
}
