/*
 * Operand for PropertyKeys.co, deriving from FormulaOperand directly. pc.h joins two alternatives:
 * qn.dj followed by a qn.c group of pc.i over qn.dj, qn.q and qn.q again, or pc.f<oh>(qv.aj). The
 * result is paired with oh.a.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class TypeCheckFunction : FormulaOperand
	{
		internal TypeCheckFunction() : base(PropertyKeys.co, SvgFontFlags.ifAssignedNotCheckForDefaults) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.h(pc.m(qn.dj, qn.c(new IShapeFactory[]{ pc.i(qn.dj), pc.i(qn.q), pc.i(qn.q) })), pc.f<oh>(qv.aj)), oh.a);
	}
}
