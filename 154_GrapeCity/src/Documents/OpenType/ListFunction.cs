/*
 * Function keyed PropertyKeys.f whose eight-part sequence, wrapped in pc.e, pairs qn members with
 * single-operand keys: gws with i and again with g (HexOperandAlt, HexOperand), cx with n, cm with
 * k, ay with h, az with j, bj with m and gwx with l.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class ListFunction : ArgumentFunction
	{
		internal ListFunction() : base(PropertyKeys.f, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.e(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gws), new string[] { PropertyKeys.i }), pc.k(pc.j(qn.cx), new string[] { PropertyKeys.n }), pc.k(pc.j(qn.gws), new string[] { PropertyKeys.g }), pc.k(pc.j(qn.cm), new string[] { PropertyKeys.k }), pc.k(pc.j(qn.ay), new string[] { PropertyKeys.h }), pc.k(pc.j(qn.az), new string[] { PropertyKeys.j }), pc.k(pc.j(qn.bj), new string[] { PropertyKeys.m }), pc.k(pc.j(qn.gwx), new string[] { PropertyKeys.l }) })));
	}
}
