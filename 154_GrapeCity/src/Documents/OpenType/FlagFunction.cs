/*
 * Function keyed PropertyKeys.em that gives qn.cs to pc.g under ek, ei, el and ej, the keys of
 * FlagOperandC, FlagOperandB, FlagOperand and FlagOperandAlt, then pairs the result with @add.hek.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class FlagFunction : ArgumentFunction
	{
		internal FlagFunction() : base(PropertyKeys.em, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.g(qn.cs, new string[]{ PropertyKeys.ek, PropertyKeys.ei, PropertyKeys.el, PropertyKeys.ej }), @add.hek);
	}
}
