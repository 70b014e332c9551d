/*
 * Operand for PropertyKeys.k, with a parser built from pc.e(qn.cm) and 1f; ListFunction pairs
 * qn.cm with this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class FloatOperand : FormulaOperand
	{
		internal FloatOperand() : base(PropertyKeys.k, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.cm), 1f);
	}
}
