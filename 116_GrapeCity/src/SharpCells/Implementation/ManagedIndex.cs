/*
 * Stores an item rather than a number, so Value reads the item's current Index on each get.
 * Setting a negative value clears the item, and later reads return -1.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal struct ManagedIndex
	{
		private IIndexedItem item;

		private IIndexedItemContainer container;

		public const int InvalidIndex=-1;
		
		public ManagedIndex(IIndexedItemContainer container, IIndexedItem item)
		{
			this.item = item;
			this.container = container;
		}

		public ManagedIndex(IIndexedItemContainer container)
			: this(container, null)
		{
		}

		public int Value
		{
			get
			{
				return item!=null?item.Index:InvalidIndex;
			}
			set
			{
				item = value < 0 ? null : container[value];
			}
		}
	}
}
