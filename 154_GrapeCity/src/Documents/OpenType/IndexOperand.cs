/*
 * Operand for PropertyKeys.at whose Syntax passes pc.f<SvgVisibility>(qv.x) to pc.d with 1 and 2;
 * CompositeFunction reuses it.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class IndexOperand : FormulaOperand
	{
		internal IndexOperand() : base(PropertyKeys.at, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		/// <summary>
		/// Keep above parser, since static fields initialize in textual order.
		/// </summary>
		internal static readonly IShapeFactory Syntax = pc.d(pc.f<SvgVisibility>(qv.x), 1, 2);
		private static readonly IShapeFactory parser = pc.r(Syntax, SvgVisibility.a);
	}
}
