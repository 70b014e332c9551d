/*
 * Operand for PropertyKeys.ai, with a parser built from qn.dn and @add.hek; IsOptional is true
 * through isStringProperty.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ValueOperand : FormulaOperand
	{
		internal ValueOperand() : base(PropertyKeys.ai, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.dn, @add.hek);
	}
}
