/*
 * Presents one entry of a tabular slicer cache through ISlicerItem, by position. Every property
 * reads the entry at _index from the cache's current filter data on each access. Caption, Name,
 * SourceName and SourceNameStandard all return the entry's text. Setting Selected writes the flag
 * and calls ApplyFiltering only when the value actually changes.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
	internal sealed class TabularSlicerCacheItem : ISlicerItem
	{
		private TabularSlicerCache _slicerCache;

		private int _index;

		public TabularSlicerCacheItem(TabularSlicerCache slicerCache, int index)
		{
			_slicerCache = slicerCache;
			_index = index;
		}

		string ISlicerItem.Caption => Value;

		bool ISlicerItem.Selected
		{
			get
			{
				ref FilterData reference = ref _slicerCache.GetFilterData();
				return reference._primitiveItems._innerArray[_index]._isSelected;
			}
			set
			{
				ref FilterData reference = ref _slicerCache.GetFilterData();
				if (reference._primitiveItems._innerArray[_index]._isSelected != value)
				{
					reference._primitiveItems._innerArray[_index]._isSelected = value;
					_slicerCache.ApplyFiltering();
				}
			}
		}

		bool ISlicerItem.HasData => _slicerCache.GetFilterData()._primitiveItems._innerArray[_index]._hasData;

		string ISlicerItem.Name => Value;

		public string Value => _slicerCache.GetFilterData()._primitiveItems._innerArray[_index].Text;

		string ISlicerItem.SourceNameStandard => Value;

		string ISlicerItem.SourceName => Value;
	}
}
