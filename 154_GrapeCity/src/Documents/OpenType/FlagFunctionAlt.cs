/*
 * Function keyed PropertyKeys.fl that gives qn.w to pc.g under fh, fi, fk and fj, the keys of
 * FlagOperandG, F, D and E, then pairs the result with @add.hek.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class FlagFunctionAlt : ArgumentFunction
	{
		internal FlagFunctionAlt() : base(PropertyKeys.fl, SvgFontFlags.None) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.r(pc.g(qn.w, new string[]{ PropertyKeys.fh, PropertyKeys.fi, PropertyKeys.fk, PropertyKeys.fj }), @add.hek);
	}
}
