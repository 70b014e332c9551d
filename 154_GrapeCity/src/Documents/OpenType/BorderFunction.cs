/*
 * Function keyed PropertyKeys.ab that passes qn.db through pc.g under four keys, bb, bd, be and
 * bc, which belong to ColorOperandC, ColorOperandB, ColorOperand and ColorOperandAlt; IsHidden2 is
 * true through isParsingCaseSensitive.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class BorderFunction : ArgumentFunction
	{
		internal BorderFunction() : base(PropertyKeys.ab, SvgFontFlags.isParsingCaseSensitive | SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(pc.g(qn.db, new string[]{ PropertyKeys.bb, PropertyKeys.bd, PropertyKeys.be, PropertyKeys.bc }));
	}
}
