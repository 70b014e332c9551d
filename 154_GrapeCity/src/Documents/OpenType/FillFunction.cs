/*
 * Function keyed PropertyKeys.ba whose three-part sequence pairs qn.gwp with bk (SizeOperandAlt),
 * qn.au with bg (ShapeOperandAlt) and qn.db with bc (ColorOperandAlt).
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class FillFunction : ArgumentFunction
	{
		internal FillFunction() : base(PropertyKeys.ba, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bk }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bg }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.bc }) }));
	}
}
