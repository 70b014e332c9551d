/*
 * Typed LayoutList of LayoutNode2 items, created with an initial capacity.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class LayoutNodeCollection : LayoutList<LayoutNode2>
	{
		public LayoutNodeCollection(int capacity)
			: base(capacity)
		{
		}
	}
}
