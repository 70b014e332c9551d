/*
 * Operand for PropertyKeys.p parsed by pc.q(qn.db); SelectorFunction's fullParser pairs qn.db with
 * this key, and both IsHidden2 and IsOptional are true.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class DefaultInstanceOperand : FormulaOperand
	{
		internal DefaultInstanceOperand() : base(PropertyKeys.p, SvgFontFlags.isParsingCaseSensitive | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.db);
	}
}
