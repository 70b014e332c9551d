/*
 * Function keyed PropertyKeys.bn that gives qn.gwp to pc.g under bj, bl, bm and bk, the keys of
 * SizeOperandC, SizeOperandB, SizeOperand and SizeOperandAlt.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class WidthFunction : ArgumentFunction
	{
		internal WidthFunction() : base(PropertyKeys.bn, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.g(qn.gwp, new string[]{ PropertyKeys.bj, PropertyKeys.bl, PropertyKeys.bm, PropertyKeys.bk }));
	}
}
