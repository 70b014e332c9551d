/*
 * Operand for PropertyKeys.fn, with a parser built by pc.r from qn.bg and nc.a, and no flags set.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextValueOperand : FormulaOperand
	{
		internal TextValueOperand() : base(PropertyKeys.fn, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.bg, nc.a);
	}
}
