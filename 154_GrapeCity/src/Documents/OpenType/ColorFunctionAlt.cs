/*
 * Function keyed PropertyKeys.bu whose sequence pairs qn.da with bv (DefaultColorOperand), qn.gwp
 * with bx (SizeOperandD) and qn.au with bw (ShapeOperandD), in that order.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class ColorFunctionAlt : ArgumentFunction
	{
		internal ColorFunctionAlt() : base(PropertyKeys.bu, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.d(new IShapeFactory[]{ pc.k(pc.j(qn.da), new string[] { PropertyKeys.bv }), pc.k(pc.j(qn.gwp), new string[] { PropertyKeys.bx }), pc.k(pc.j(qn.au), new string[] { PropertyKeys.bw }) }));
	}
}
