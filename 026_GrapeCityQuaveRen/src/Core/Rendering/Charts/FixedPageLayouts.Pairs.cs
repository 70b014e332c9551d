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

	/// <summary>
	/// A tail entry paired with the placeholder of the next page it names (FixedPageLayouts.PlaceholderResolver.PairWithPlaceHolder).
	/// </summary>
	internal sealed class ItemPlaceHolderPair<TItem, TPlaceHolder>
	{
		public readonly TItem item;
		public readonly TPlaceHolder ph;

		public ItemPlaceHolderPair(TItem item, TPlaceHolder ph)
		{
			this.item = item;
			this.ph = ph;
		}
	}

	/// <summary>
	/// A placeholder pair with the places claimed for it on the next page (FixedPageLayouts.PlaceholderResolver.ResolvePlaces).
	/// </summary>
	internal sealed class PlaceResult<TPair, TPlaces>
	{
		private readonly TPair pair;
		public readonly TPlaces places;

		public PlaceResult(TPair pair, TPlaces places)
		{
			this.pair = pair;
			this.places = places;
		}

		public TPair First()
		{
			return pair;
		}
	}

	/// <summary>
	/// A content item continued on the next page: the item, its placeholder there, the places it may fill and the layout left
	/// (FixedPageLayouts.PlaceholderResolver.CreateContinuation, read by MergeOverflowPage).
	/// </summary>
	internal sealed class PlaceTuple<TItem, TPlaceHolder, TPlaces, TLayout>
	{
		public PlaceTuple(TItem item, TPlaceHolder placeHolder, TPlaces places, TLayout layout)
		{
			Item = item;
			PlaceHolder = placeHolder;
			Places = places;
			Layout = layout;
		}

		public TItem Item { get; }

		public TPlaceHolder PlaceHolder { get; }

		public TPlaces Places { get; }

		public TLayout Layout { get; }
	}

	/// <summary>
	/// A tail entry paired with the tail placeholder name it keeps, or null (FixedPageLayouts.TailPlaceHolderTracker.PairWithTailName).
	/// </summary>
	internal sealed class PlaceHolderNamePair<TItem, TName>
	{
		public readonly TItem it;
		public readonly TName placeholder;

		public PlaceHolderNamePair(TItem it, TName placeholder)
		{
			this.it = it;
			this.placeholder = placeholder;
		}
	}
}
