/*
 * Function keyed PropertyKeys.bo made of three groups: qn.gwp under bj, bl, bm and bk; qn.au under
 * bf, bh, bi and bg; qn.db under bb, bd, be and bc. Taking the first, second, third or fourth key
 * of every group gives exactly the keys that ThemeFunction, LineFunction, ColorFunction and
 * FillFunction list one at a time.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class FontFunction : ArgumentFunction
	{
		internal FontFunction() : base(PropertyKeys.bo, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bj, PropertyKeys.bl, PropertyKeys.bm, PropertyKeys.bk }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bf, PropertyKeys.bh, PropertyKeys.bi, PropertyKeys.bg }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.bb, PropertyKeys.bd, PropertyKeys.be, PropertyKeys.bc }) }));
	}
}
