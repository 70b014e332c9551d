using GrapeCity.QuaveRen.Layout.GridStructs;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Holds the header, body and footer layout elements; a null or bodiless result leaves the
	/// matching field null.
	/// </summary>
	internal class Tuple
	{
		public readonly IGridElement<LFunc<IFragment>> Header;
		public readonly IGridElement<LFunc<IFragment>> Body;
		public readonly IGridElement<LFunc<IFragment>> Footer;

		public Tuple(IResult<IGridElement<LFunc<IFragment>>> header, IResult<IGridElement<LFunc<IFragment>>> body, IResult<IGridElement<LFunc<IFragment>>> footer)
		{
			Header = header?.Body;
			Body = body?.Body;
			Footer = footer?.Body;

			//collapsed: create tuple have to convert (a tuple, a tuple) to (a, b, c)
			if (Footer == null && Body != null)
			{
				// A nested tuple in the body is flattened only when it has its own footer.
				if (Body.Item is Tuple tup && tup.Footer != null)
				{
					Body = tup.Body;
					Footer = tup.Footer;
				}
			}
		}
	}
}
