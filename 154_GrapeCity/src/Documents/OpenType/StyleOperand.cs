/*
 * Operand for PropertyKeys.j, with a parser built from pc.e(qn.az) and SvgDisplay.a; ListFunction
 * pairs qn.az with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class StyleOperand : FormulaOperand
	{
		internal StyleOperand() : base(PropertyKeys.j, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.az), SvgDisplay.a);
	}
}
