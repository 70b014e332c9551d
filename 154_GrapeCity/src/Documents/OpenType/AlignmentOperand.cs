/*
 * Operand for key PropertyKeys.h, with its parser built from pc.e(qn.ay) and SvgAnchor.a;
 * ListFunction pairs qn.ay with the same key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class AlignmentOperand : FormulaOperand
	{
		internal AlignmentOperand() : base(PropertyKeys.h, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.ay), SvgAnchor.a);
	}
}
