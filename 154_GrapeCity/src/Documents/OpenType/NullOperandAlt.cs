/*
 * Operand for PropertyKeys.au parsed by pc.q(qn.dk); CompositeFunction pairs qn.dk with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class NullOperandAlt : FormulaOperand
	{
		internal NullOperandAlt() : base(PropertyKeys.au, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.dk);
	}
}
