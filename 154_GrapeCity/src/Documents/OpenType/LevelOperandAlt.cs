/*
 * Operand for PropertyKeys.r, with a parser built from pc.e(qn.ax) and SvgWritingMode.b;
 * SelectorFunction pairs qn.ax with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class LevelOperandAlt : FormulaOperand
	{
		internal LevelOperandAlt() : base(PropertyKeys.r, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.ax), SvgWritingMode.b);
	}
}
