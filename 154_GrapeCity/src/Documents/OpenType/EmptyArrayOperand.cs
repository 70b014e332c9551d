/*
 * Operand for PropertyKeys.as whose Syntax, qn.w given to pc.g with no keys, is also used under
 * pc.v by CompositeFunction.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
	internal sealed class EmptyArrayOperand : FormulaOperand
	{
		internal EmptyArrayOperand() : base(PropertyKeys.@as, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		/// <summary>
		/// Keep above parser, since static fields initialize top to bottom and parser reads this
		/// one.
		/// </summary>
		internal static readonly IShapeFactory Syntax = pc.g(qn.w, Array.Empty<string>());
		private static readonly IShapeFactory parser = pc.r(Syntax, @add.hek);
	}
}
