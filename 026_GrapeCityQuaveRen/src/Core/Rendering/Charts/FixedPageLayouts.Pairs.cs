namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// A fixed page's item paired with the layout found for its last place (FixedPageLayouts.CreateItemPair).
	/// </summary>
	internal sealed class ItemLayoutPair<TItem, TLayout>
	{
		public readonly TItem item;
		public readonly TLayout layout;

		public ItemLayoutPair(TItem item, TLayout layout)
		{
			this.item = item;
			this.layout = layout;
		}
	}

	/// <summary>
	/// A hierarchy node paired with the positioned content built for it (FixedPageLayouts.HierarchyMapper).
	/// </summary>
	internal sealed class NodePositionPair<TNode, TContent>
	{
		public readonly TNode root;
		public readonly TContent it;

		public NodePositionPair(TNode root, TContent it)
		{
			this.root = root;
			this.it = it;
		}
	}

	/// <summary>
	/// A child node paired with the positioned content built for it (FixedPageLayouts.ItemMapper).
	/// </summary>
	internal sealed class KidPositionPair<TNode, TContent>
	{
		public readonly TNode kid;
		public readonly TContent it;

		public KidPositionPair(TNode kid, TContent it)
		{
			this.kid = kid;
			this.it = it;
		}
	}
}
