/*
 * Operand for PropertyKeys.be, with a parser built from qn.db and acu.heh; ColorFunction,
 * FontFunction and BorderFunction list this key.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ColorOperand : FormulaOperand
	{
		internal ColorOperand() : base(PropertyKeys.be, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.db, acu.heh);
	}
}
