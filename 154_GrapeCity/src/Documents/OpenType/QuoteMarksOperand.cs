/*
 * Operand for PropertyKeys.fu, with a parser built from pc.p(qn.gwv) and the two-string array «
 * and »; NeedsRefresh is true while it is empty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class QuoteMarksOperand : FormulaOperand
	{
		internal QuoteMarksOperand() : base(PropertyKeys.fu, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.p(qn.gwv), new string[] { "«", "»" });
	}
}
