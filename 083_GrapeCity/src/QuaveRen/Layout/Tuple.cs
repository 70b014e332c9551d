/*
 * Holds the header, body and footer grid elements taken from layout results; a null result leaves
 * its part null.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout.Position;
using GrapeCity.QuaveRen.Layout.GridStructs;

namespace GrapeCity.QuaveRen.Layout
{
	internal class Tuple
	{
		public readonly IGridElement<LFunc<IFragment>> Header;

		public readonly IGridElement<LFunc<IFragment>> Body;

		public readonly IGridElement<LFunc<IFragment>> Footer;

		public Tuple(IResult<IGridElement<LFunc<IFragment>>> header, IResult<IGridElement<LFunc<IFragment>>> body, IResult<IGridElement<LFunc<IFragment>>> footer)
		{
			Header = ((header != null) ? header.Body : null);
			Body = ((body != null) ? body.Body : null);
			Footer = ((footer != null) ? footer.Body : null);
			// With no footer, a body whose Item is itself a Tuple with a footer is replaced by
			// that inner body and footer.
			if (Footer == null && Body != null && Body.Item is Tuple tuple && tuple.Footer != null)
			{
				Body = tuple.Body;
				Footer = tuple.Footer;
			}
		}
	}
}
