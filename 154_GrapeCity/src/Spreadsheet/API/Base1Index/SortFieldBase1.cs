using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based sort field; the integer key is shifted and the range key is wrapped.
    /// </summary>
    internal sealed class SortFieldBase1 : ISortField
    {
        private ISortField _sortField;

        public SortFieldBase1(ISortField sortField)
        {
            _sortField = sortField;
        }

		/// <summary>
		/// Gets or sets how to sort the data when sorting data.
		/// </summary>
		public SortDataOption DataOption
		{
			get
			{
				return _sortField.DataOption;
			}
			set
			{
				_sortField.DataOption = value;
			}
		}
		
		/// <summary>
		/// Gets the range of sorted data.
		/// </summary>
		public IRange Key
		{
			get
			{
				// Wrapped so that coordinates read from the key stay one-based.
				return new RangeBase1(_sortField.Key);
			}
		}
		
		/// <summary>
		/// Gets or sets the order to use when sorting
		/// </summary>
		public SortOrder Order
		{
			get
			{
				return _sortField.Order;
			}
			set
			{
				_sortField.Order = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the priority of the sorting field.
		/// The smaller the value, the higer the priority of the sorting field.
		/// </summary>
		public int Priority
		{
			get
			{
				// Priority is forwarded unchanged; it ranks fields rather than indexing them.
				return _sortField.Priority;
			}
			set
			{
				_sortField.Priority = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the value to sort 
		/// </summary>
		public SortOn SortOn
		{
			get
			{
				return _sortField.SortOn;
			}
			set
			{
				_sortField.SortOn = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the visual indicator type to sort on.
		/// </summary>
		public object SortOnValue
		{
			get
			{
				return _sortField.SortOnValue;
			}
			set
			{
				_sortField.SortOnValue = value;
			}
		}
		
		/// <summary>
		/// Deletes the sorting field object.
		/// All of the properties in the instance are not valid after calling the method.
		///  Do not use them after deleting the sorting field object.
		/// </summary>
		public void Delete()
		{
			_sortField.Delete();
		}
		
		/// <summary>
		/// Modify a sorting field according to the specified range.
		/// </summary>
		/// <param name="key">Specifies the range of data to be sorted.</param>
		public void ModifyKey(IRange key)
		{
            // A wrapped range is unwrapped; any other range is forwarded as given.
            _sortField.ModifyKey(key is RangeBase1 range ? range.OriginalRange : key);
        }
		
		/// <summary>
		/// Modify a sorting field according to the specified range.
		/// </summary>
		/// <param name="key">Specifies the range of data to be sorted.</param>
		public void ModifyKey(Reference key)
		{
			// Reference and string keys carry their own addressing and are not shifted.
			_sortField.ModifyKey(key);
		}
		
		public void ModifyKey(string key)
		{
			_sortField.ModifyKey(key);            
        }

        /// <summary>
        /// Modify a sorting field will be sorted by column.
        /// </summary>
        /// <param name="key">Specifies the column to be sorted.</param>
        public void ModifyKey(int key)
        {
			// Column 1 becomes 0 in the inner call.
			_sortField.ModifyKey(key - 1);
        }

        /// <summary>
        /// Sets an icon for a sorting field.
        /// </summary>
        /// <param name="cfIcon">Specifies the icon to set to.</param>
        public void SetIcon(CfIcon cfIcon)
        {
            _sortField.SetIcon(cfIcon);
        }

	}
}
