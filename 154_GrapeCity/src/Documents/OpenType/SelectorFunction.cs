/*
 * Function keyed PropertyKeys.y that hands two sequence shapes to pc.h. They match except that
 * fullParser adds a final qn.db element for key p, which is DefaultInstanceOperand's key and
 * parser member. Keys u and s share a qn.c group. Keys x, o, r and q pair with the same qn members
 * that ScopeOperand, ModeOperand, LevelOperandAlt and LevelOperand parse.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class SelectorFunction : ArgumentFunction
	{
		internal SelectorFunction() : base(PropertyKeys.y, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
        /// <summary>
        /// Any change to these six parts must be repeated in fullParser, so the two keep differing
        /// only by the p element.
        /// </summary>
        private static readonly IShapeFactory compactParser = qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.dk), new string[] { PropertyKeys.t }), qn.c(new IShapeFactory[]{ pc.k(pc.j(qn.z), new string[] { PropertyKeys.u }), pc.k(pc.j(pc.v(qn.dq)), new string[] { PropertyKeys.s }) }), pc.k(pc.j(qn.dr), new string[] { PropertyKeys.x }), pc.k(pc.j(qn.av), new string[] { PropertyKeys.o }), pc.k(pc.j(qn.ax), new string[] { PropertyKeys.r }), pc.k(pc.j(qn.ax), new string[] { PropertyKeys.q }) });
        private static readonly IShapeFactory fullParser = qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.dk), new string[] { PropertyKeys.t }), qn.c(new IShapeFactory[]{ pc.k(pc.j(qn.z), new string[] { PropertyKeys.u }), pc.k(pc.j(pc.v(qn.dq)), new string[] { PropertyKeys.s }) }), pc.k(pc.j(qn.dr), new string[] { PropertyKeys.x }), pc.k(pc.j(qn.av), new string[] { PropertyKeys.o }), pc.k(pc.j(qn.ax), new string[] { PropertyKeys.r }), pc.k(pc.j(qn.ax), new string[] { PropertyKeys.q }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.p }) });
        /// <summary>
        /// Declared last because static fields initialize in textual order and both sequences must
        /// already be set here.
        /// </summary>
        private static readonly IShapeFactory parser = pc.q(pc.h(compactParser, fullParser));
	}
}
