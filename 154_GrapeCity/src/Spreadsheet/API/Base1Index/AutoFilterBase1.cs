using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based auto filter; the filters, range and sort are wrapped to stay one-based.
    /// </summary>
    internal sealed class AutoFilterBase1 : IAutoFilter
    {
        private IAutoFilter _autoFilter;

        public AutoFilterBase1(IAutoFilter autoFilter)
        {
            _autoFilter = autoFilter;
        }

        /// <summary>
		/// Gets whether the auto filter on the current worksheet is applied
		/// </summary>
		public bool FilterMode
		{
			get
			{
				return _autoFilter.FilterMode;
			}
		}
		
		/// <summary>
		/// Gets a Filters collection object that represents all the Filter objects
		/// </summary>
		public IFilters Filters
		{
			get
			{
				return new FiltersBase1(_autoFilter.Filters);
			}
		}
		
		/// <summary>
		/// Gets a range object for the AutoFilter object
		/// </summary>
		public IRange Range
		{
			get
			{
				// Wrapped so that coordinates read from the filter range stay one-based.
				return new RangeBase1(_autoFilter.Range);
			}
		}
		
		/// <summary>
		/// Gets an Sort object that represents block sort rules in the auto filter
		/// </summary>
		public ISort Sort
		{
			get
			{
				return new SortBase1(_autoFilter.Sort);
			}
		}

        /// <summary>
		/// Gets or sets whether automatically update the AutoFilter
		/// </summary>
		public bool AutoUpdate
		{
			get
			{
				return _autoFilter.AutoUpdate;
			}
			set
			{
				_autoFilter.AutoUpdate = value;
			}
		}
		
		/// <summary>
		/// Applies the filters to the range again manually.
		/// </summary>
		public void ApplyFilter()
		{
			_autoFilter.ApplyFilter();
		}
		
		/// <summary>
		/// Returns the filtered out row indices.
		/// </summary>
		/// <param name="index">The 1-based index of the filtered range.</param>
		public int[] GetFilteredOutRows(int index)
		{
			// Only the range index shifts. The returned row indices come from the inner filter and
			// are not shifted.
			return _autoFilter.GetFilteredOutRows(index - 1);
		}
		
		/// <summary>
		/// Clears all ranges filter and displays all the filtered ranges.
		/// </summary>
		/// <param name="removing">True to delete the filter; False to keep the filter.</param>
		public void ShowAllData(bool removing = true)
		{
			// removing is a flag and passes through unchanged.
			_autoFilter.ShowAllData(removing);
		}
	}
}
