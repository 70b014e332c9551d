namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Represents the collection of all TableStyle objects in the workbook.
    /// </summary>
    internal sealed class TableStylesBase1 : ITableStyles
    {
        private ITableStyles _tableStyles;
        public TableStylesBase1(ITableStyles tableStyles)
        {
            _tableStyles = tableStyles;
        }
        
        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        public ITableStyle this[string tableStyleName]
        {
            get
            {
                return _tableStyles[tableStyleName];
            }
        }
        
        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        public ITableStyle this[BuiltInTableStyles tableStyle]
        {
            get
            {
                return _tableStyles[tableStyle];
            }
        }

        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        public ITableStyle this[BuiltInSlicerStyles tableStyle]
        {
            get
            {
                return _tableStyles[tableStyle];
            }
        }

        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        public ITableStyle this[BuiltInPivotStyles pivotStyle]
        {
            get
            {
                return _tableStyles[pivotStyle];
            }
        }

        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        public ITableStyle this[int index]
        {
            get
            {
                // One-based: 1 maps to the wrapped 0. The style returned is unwrapped.
                return _tableStyles[index - 1];
            }
        }

        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _tableStyles.Count;
            }
        }

        /// <summary>
        /// Gets the start index of the custom table styles. This index is a 0 based index not 1 based index.
        /// </summary>
        public int CustomStyleStartIndex
        {
            get
            {
                // Forwarded unchanged and still zero-based. To use it with this indexer, add one;
                // for example, a start of 60 means this[61].
                return _tableStyles.CustomStyleStartIndex;
            }
        }

        /// <summary>
        /// Creates a custom TableStyle with the specified name
        /// </summary>
        public ITableStyle Add(string tableStyleName)
        {
            return _tableStyles.Add(tableStyleName);
        }
    }
}
