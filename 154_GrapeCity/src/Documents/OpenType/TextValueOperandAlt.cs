/*
 * Operand for PropertyKeys.fo, with a parser built by pc.r from qn.bg and nc.a, like
 * TextValueOperand.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextValueOperandAlt : FormulaOperand
	{
		internal TextValueOperandAlt() : base(PropertyKeys.fo, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.bg, nc.a);
	}
}
