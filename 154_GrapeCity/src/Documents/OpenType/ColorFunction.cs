/*
 * Function keyed PropertyKeys.az whose three-part sequence pairs qn.gwp with bm (SizeOperand),
 * qn.au with bi (ShapeOperand) and qn.db with be (ColorOperand), each matching the member that
 * operand parses.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class ColorFunction : ArgumentFunction
	{
		internal ColorFunction() : base(PropertyKeys.az, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bm }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bi }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.be }) }));
	}
}
