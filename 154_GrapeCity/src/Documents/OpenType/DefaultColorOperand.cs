/*
 * Operand for PropertyKeys.bv, with a parser built from qn.da and acu.heh; ColorFunctionAlt pairs
 * qn.da with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class DefaultColorOperand : FormulaOperand
	{
		internal DefaultColorOperand() : base(PropertyKeys.bv, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.da, acu.heh);
	}
}
