/*
 * Operand for PropertyKeys.q, with a parser built from pc.e(qn.ax) and SvgWritingMode.a;
 * SelectorFunction pairs qn.ax with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class LevelOperand : FormulaOperand
	{
		internal LevelOperand() : base(PropertyKeys.q, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.ax), SvgWritingMode.a);
	}
}
