/*
 * Operand for PropertyKeys.bc, with a parser built from qn.db and acu.heh; FillFunction,
 * FontFunction and BorderFunction list this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ColorOperandAlt : FormulaOperand
	{
		internal ColorOperandAlt() : base(PropertyKeys.bc, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.db, acu.heh);
	}
}
