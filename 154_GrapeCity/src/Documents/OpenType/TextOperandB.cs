/*
 * Operand for PropertyKeys.bz, with a parser built from qn.cq and Defaults.e; TextFunction pairs
 * qn.cq with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextOperandB : FormulaOperand
	{
		internal TextOperandB() : base(PropertyKeys.bz, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.cq, Defaults.e);
	}
}
