/*
 * Function keyed PropertyKeys.ay whose three-part sequence pairs qn.gwp with bl (SizeOperandB),
 * qn.au with bh (ShapeOperandB) and qn.db with bd (ColorOperandB).
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class LineFunction : ArgumentFunction
	{
		internal LineFunction() : base(PropertyKeys.ay, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bl }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bh }), pc.k(pc.j(qn.db), new string[] { PropertyKeys.bd }) }));
	}
}
