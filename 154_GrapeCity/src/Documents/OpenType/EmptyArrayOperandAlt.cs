/*
 * Operand for PropertyKeys.aw whose Syntax, qn.cw given to pc.g with no keys, is also used under
 * pc.v by CompositeFunction.
 */
using System;

namespace GrapeCity.Documents.OpenType
{
	internal sealed class EmptyArrayOperandAlt : FormulaOperand
	{
		internal EmptyArrayOperandAlt() : base(PropertyKeys.aw, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		/// <summary>
		/// Keep above parser, since static fields initialize top to bottom and parser reads this
		/// one.
		/// </summary>
		internal static readonly IShapeFactory Syntax = pc.g(qn.cw, Array.Empty<string>());
		private static readonly IShapeFactory parser = pc.r(Syntax, @add.hem);
	}
}
