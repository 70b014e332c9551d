namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Exposes a zero-based filter collection through one-based indexes.
    /// </summary>
    internal sealed class FiltersBase1 : IFilters
    {
        private IFilters _filters;

        public FiltersBase1(IFilters filters)
        {
            _filters = filters;
        }
		
		/// <summary>
		/// Gets an IFilter object by its 1 - based index
		/// </summary>
		public IFilter this[int index]
		{
			get
			{
				// Index 1 reads the first filter; the filter is returned without a one-based
				// wrapper.
				return _filters[index - 1];
			}
		}
		
		/// <summary>
		/// Gets the number of IFilter objects in this collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _filters.Count;
			}
		}
	}
}
