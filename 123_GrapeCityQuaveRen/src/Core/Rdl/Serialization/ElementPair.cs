namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// An element together with one of its child elements, as paired by the text box serializer
	/// when it collects paragraph and text run styles.
	/// </summary>
	internal sealed class ElementPair<TElement, TChild>
	{
		public readonly TElement e;
		public readonly TChild s;

		public ElementPair(TElement e, TChild s)
		{
			this.e = e;
			this.s = s;
		}
	}
}
