/*
 * Operand for PropertyKeys.t parsed by pc.q(qn.dl); SelectorFunction's sequences list key t first.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class NullOperand : FormulaOperand
	{
		internal NullOperand() : base(PropertyKeys.t, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.dl);
	}
}
