using System;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	//
	// Summary:
	//     Represents a reference to an item of an indexed collection.
	internal struct IndexHandle
	{
		//
		// Summary:
		//     null index value
		public const int InvalidIndex = -1;

		private IIndexedItem item;

		private IIndexedCollection container;

		//
		// Summary:
		//     Creates the reference.
		//
		// Parameters:
		//   container:
		//     The container.
		//
		//   item:
		//     The item.
		public IndexHandle(IIndexedCollection container, IIndexedItem item)
		{
			this.item = item;
			this.container = container;
		}

		//
		// Summary:
		//     Creates the reference.
		//
		// Parameters:
		//   container:
		//     The container.
		public IndexHandle(IIndexedCollection container)
			: this(container, null)
		{
		}

		//
		// Summary:
		//     Gets or sets the reference.
		public int Value
		{
			get
			{
				if (item != null)
				{
					// Index is read from the item on each get, not stored in the handle.
					return item.Index;
				}
				return -1;
			}
			set
			{
				// Any negative value clears the reference, not only InvalidIndex.
				if (value < 0)
				{
					item = null;
				}
				else
				{
					// Needs a container; a default-constructed handle has none and throws here.
					item = container[value];
				}
			}
		}
	}
}
