/*
 * Operand for PropertyKeys.an, with a parser built by pc.r from qn.be and nc.a.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class NameOperand : FormulaOperand
	{
		internal NameOperand() : base(PropertyKeys.an, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.be, nc.a);
	}
}
