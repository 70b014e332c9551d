/*
 * Operand for PropertyKeys.n, with a parser built from pc.e(qn.cx) and qv.l[Defaults.fm], looked
 * up once at static initialization; ListFunction pairs qn.cx with n.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class RangeOperand : FormulaOperand
	{
		internal RangeOperand() : base(PropertyKeys.n, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.e(qn.cx), qv.l[Defaults.fm]);
	}
}
