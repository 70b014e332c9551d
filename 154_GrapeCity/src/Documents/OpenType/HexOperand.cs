/*
 * Operand for PropertyKeys.g, with a parser built from pc.e(qn.gws) and adu.hex; ListFunction
 * pairs qn.gws with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class HexOperand : FormulaOperand
	{
		internal HexOperand() : base(PropertyKeys.g, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.gws), adu.hex);
	}
}
