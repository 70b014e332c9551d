/*
 * Operand for PropertyKeys.m, with a parser built from pc.e(qn.bj) and SvgEdgeMode.a; ListFunction
 * pairs qn.bj with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class PatternOperand : FormulaOperand
	{
		internal PatternOperand() : base(PropertyKeys.m, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.bj), SvgEdgeMode.a);
	}
}
