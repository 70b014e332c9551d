/*
 * Function keyed PropertyKeys.ar whose parser reuses other operands' pieces: qn.dk for au, then a
 * qn.c group holding OffsetOperand.Syntax for av and the two empty-array Syntax fields under pc.v
 * for aw and as, then IndexOperand.Syntax for at. Editing any of those Syntax fields changes this
 * parser as well.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class CompositeFunction : ArgumentFunction
	{
		internal CompositeFunction() : base(PropertyKeys.ar, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.dk), new string[] { PropertyKeys.au }), qn.c(new IShapeFactory[]{ pc.k(pc.j(OffsetOperand.Syntax), new string[] { PropertyKeys.av }), pc.k(pc.j(pc.v(EmptyArrayOperandAlt.Syntax)), new string[] { PropertyKeys.aw }), pc.k(pc.j(pc.v(EmptyArrayOperand.Syntax)), new string[] { PropertyKeys.@as }) }), pc.k(pc.j(IndexOperand.Syntax), new string[] { PropertyKeys.at }) }));
	}
}
