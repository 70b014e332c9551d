using System;

using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based sort field collection; only the indexer and the integer-key Add shift.
    /// </summary>
    internal sealed class SortFieldsBase1 : ISortFields
    {
        private ISortFields _sortFields;

        public SortFieldsBase1(ISortFields sortFields)
        {
            _sortFields = sortFields;
        }
        
		/// <summary>
		/// Gets a ISortField object from the SortFields collection using the 1-based index value of the ISortField object in the collection.
		/// </summary>
		/// <param name="index">The index number of the ISortField object in the ISortFields collection to be returned.
		/// The value is 1 - based
		/// </param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Thrown when the <paramref name="index">index</paramref> is out of range.</exception>
		public ISortField this[int index]
		{
			get
			{
				// Index 1 reads the first sort field.
				return new SortFieldBase1(_sortFields[index - 1]);
			}
		}
		
		/// <summary>
		/// Gets the number of ISortField objects in the SortFields collection.
		/// </summary>
		public int Count
		{
			get
			{
				return _sortFields.Count;
			}
		}

		/// <summary>
		/// Adds a ISortField object to the SortFields collection using range.
		/// </summary>
		/// <param name="key">Specifies the range of data to be sorted.</param>
		/// <param name="sortOn">Specifies the type of sort to be created. The type default is Value.</param>
		/// <param name="order">Specifies whether the sort type is descending or ascending. The order default is Ascending.</param>
		/// <param name="dataOption">Specifies whether the data in the range of cells specified in the Key argument contains text, or does not contain text. 
		/// If the first column contains text, it is recommended to set the dataOption as TextAsWords.
		/// The setting will be omitted if multiple SortFields are found. and the first SortField that has a valid range will be applied to the dataOption setting.
		/// The default is Normal..</param>
		/// <returns>The added ISortField instance.</returns>
		public ISortField Add(IRange key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
		{
			// A wrapped range key is unwrapped, and the new field is returned without a one-based
			// wrapper.
			return _sortFields.Add(key is RangeBase1 range ? range.OriginalRange : key, sortOn, order, dataOption);
		}
		
		///<summary>
        /// Adds a ISortField object to the SortFields collection. 
        /// The default sorting value is SortOn.Value by ascending.</summary>
		/// <param name="key">Specifies the range of data to be sorted. Must be in A1 notation.</param> 
        public ISortField Add(string key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
		{
			// A string key in A1 notation is forwarded unchanged.
			return _sortFields.Add(key, sortOn, order, dataOption);
		}

		/// <summary>
		///Adds a ISortField object to the SortFields collection.
		/// </summary>
		/// <param name="key">Specifies the range of data to be sorted.</param> 
		/// <param name="sortOn">Specifies the type of sort to be created. The default type is Value.</param>
		/// <param name="order">Specifies whether the sort type is descending or ascending. The default order is Ascending.</param>
		/// <param name="dataOption">Specifies whether the data in the range of cells specified in the Key argument contains text, or does not contain text. 
		/// If the first column contains text, it is recommended to set the dataOption as TextAsWords.
		/// The setting will be omitted if multiple SortFields are found. and the first SortField that has a valid range will be applied to the dataOption setting.
		/// The default is Normal..</param>
		/// <returns>The added ISortField instance.</returns>
		public ISortField Add(Reference key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
		{
			// A Reference key is forwarded unchanged.
			return _sortFields.Add(key, sortOn, order, dataOption);
		}

        /// <summary>
		///Adds a ISortField object to the SortFields collection.
        /// </summary>
		/// <param name="key">Specifies the range of data to be sorted.</param> 
		/// <param name="sortOn">Specifies the type of sort to be created. The default type is Value.</param>
		/// <param name="order">Specifies whether the sort type is descending or ascending. The default order is Ascending.</param>
		/// <param name="dataOption">Specifies whether the data in the range of cells specified in the Key argument contains text, or does not contain text. 
		/// If the first column contains text, it is recommended to set the dataOption as TextAsWords.
		/// The setting will be omitted if multiple SortFields are found. and the first SortField that has a valid range will be applied to the dataOption setting.
		/// The default is Normal..</param>
		/// <returns>The added ISortField instance.</returns>
		public ISortField Add(int key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
		{
            // Column 1 becomes 0; the returned field is not wrapped, so its integer ModifyKey
            // expects zero-based input.
            return _sortFields.Add(key - 1, sortOn, order, dataOption);
         }

		/// <summary>
		/// Clears the sorting field collections.
		/// </summary>
		public void Clear()
		{
			_sortFields.Clear();        
        }
	}
}
