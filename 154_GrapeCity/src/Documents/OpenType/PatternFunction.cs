/*
 * Function keyed PropertyKeys.ae that gives qn.au to pc.g under bf, bh, bi and bg, the keys of
 * ShapeOperandC, ShapeOperandB, ShapeOperand and ShapeOperandAlt.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class PatternFunction : ArgumentFunction
	{
		internal PatternFunction() : base(PropertyKeys.ae, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.g(qn.au, new string[]{ PropertyKeys.bf, PropertyKeys.bh, PropertyKeys.bi, PropertyKeys.bg }));
	}
}
