/*
 * Function keyed PropertyKeys.af parsed by pc.q(qn.dm); its parser lists no keys for BindArguments
 * to fetch.
 */
namespace GrapeCity.Documents.OpenType
{
    internal sealed class ValueFunction : ArgumentFunction
	{
		internal ValueFunction() : base(PropertyKeys.af, SvgFontFlags.isStringProperty) {}
		internal override IShapeFactory Evaluator => parser;
		private static readonly IShapeFactory parser = pc.q(qn.dm);
	}
}
