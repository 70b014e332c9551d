/*
 * Operand for PropertyKeys.bt, with a parser built from qn.co and an @add(1f, @add.cok.c) created
 * once at static initialization; IsOptional is true.
 */
namespace GrapeCity.Documents.OpenType
{
	internal sealed class ScaleOperand : FormulaOperand
	{
		internal ScaleOperand() : base(PropertyKeys.bt, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(qn.co, new @add(1f, @add.cok.c));
	}
}
