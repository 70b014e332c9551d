/*
 * Operand for PropertyKeys.u, with a parser built from pc.e(qn.z) and adj.a; SelectorFunction
 * pairs qn.z with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class KindOperand : FormulaOperand
	{
		internal KindOperand() : base(PropertyKeys.u, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.z), adj.a);
	}
}
