namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Represents the collection of TableStyleElements in the TableStyle.
    /// </summary>
    internal sealed class TableStyleElementsBase1 : ITableStyleElements
    {
        private ITableStyleElements _iTableStyleElements;
        public TableStyleElementsBase1(ITableStyleElements iTableStyleElements)
        {
            _iTableStyleElements = iTableStyleElements;
        }

        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        public ITableStyleElement this[TableStyleElementType index]
        {
            get
            {
                // The enum value is treated as a one-based number and shifted by one. A member
                // with value 1 selects the wrapped element whose value is 0.
                return _iTableStyleElements[(TableStyleElementType)((int)index - 1)];
            }
        }
        
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _iTableStyleElements.Count;
            }
        }
    }
}
