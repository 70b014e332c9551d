/*
 * Operand for PropertyKeys.o, with a parser built from pc.e(qn.av) and SvgOverflow2.c;
 * SelectorFunction pairs qn.av with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ModeOperand : FormulaOperand
	{
		internal ModeOperand() : base(PropertyKeys.o, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.av), SvgOverflow2.c);
	}
}
