/*
 * Operand for PropertyKeys.av whose Syntax is five parts: qn.cv with a new @add(100f, @add.cok.p)
 * through pc.l, qn.cv three more times, then qn.a(Defaults.hr, true) with false; CompositeFunction
 * reuses Syntax.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class OffsetOperand : FormulaOperand
	{
		internal OffsetOperand() : base(PropertyKeys.av, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		/// <summary>
		/// Keep above parser, since static fields initialize in textual order.
		/// </summary>
		internal static readonly IShapeFactory Syntax = qn.d(new IShapeFactory[]{ pc.l(qn.cv, new @add(100f, @add.cok.p)), pc.j(qn.cv), pc.j(qn.cv), pc.j(qn.cv), pc.l(qn.a(Defaults.hr, true), false) });
		private static readonly IShapeFactory parser = pc.r(Syntax, @add.hem);
	}
}
