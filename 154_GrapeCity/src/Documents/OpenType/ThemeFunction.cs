/*
 * Function keyed PropertyKeys.ax whose three-part sequence pairs qn.gwp with bj (SizeOperandC),
 * qn.au with bf (ShapeOperandC) and qn.db with bb (ColorOperandC).
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class ThemeFunction : ArgumentFunction
	{
		internal ThemeFunction() : base(PropertyKeys.ax, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bj }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bf }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.bb }) }));
	}
}
