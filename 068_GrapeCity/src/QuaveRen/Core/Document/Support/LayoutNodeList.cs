/*
 * A LayoutList of LayoutNode items, created with an initial capacity.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class LayoutNodeList:
	LayoutList<LayoutNode> {
		public LayoutNodeList( int a_Capacity ):
		base( a_Capacity ) {}
	}
}
