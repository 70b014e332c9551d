/*
 * Operand for PropertyKeys.fp, deriving from FormulaOperand directly, whose parser feeds
 * pc.o(qn.a(Defaults.e, nc.a), Defaults.i, nc.c) to pc.r with nc.a.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TextValueFunction : FormulaOperand
	{
		internal TextValueFunction() : base(PropertyKeys.fp, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.o(qn.a(Defaults.e, nc.a), Defaults.i, nc.c), nc.a);
	}
}
