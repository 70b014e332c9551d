/*
 * Function keyed PropertyKeys.bq whose two-part sequence pairs qn.cq with bz (TextOperandB) and
 * qn.cl with br (EmptyOperand), the members those operands parse.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class TextFunction : ArgumentFunction
	{
		internal TextFunction() : base(PropertyKeys.bq, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.cq), new string[] { PropertyKeys.bz }), pc.k(pc.j(qn.cl), new string[] { PropertyKeys.br }) }));
	}
}
