/*
 * Operand whose key is given by the caller and whose Evaluator returns qn.ea on every read.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextOperand : FormulaOperand
	{
		internal TextOperand(string dpt) : base(dpt, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => qn.ea;
	}
}
