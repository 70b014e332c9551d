/*
 * Operand for PropertyKeys.bi, with a parser built from qn.au and nr.a; ColorFunction,
 * FontFunction and PatternFunction list it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ShapeOperand : FormulaOperand
	{
		internal ShapeOperand() : base(PropertyKeys.bi, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.au, nr.a);
	}
}
