namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Base TableStyle for custom table styles.
    /// </summary>
    internal sealed class TableStyleBase1 :ITableStyle, ITableStyleElements
    {
        private ITableStyle _iTableStyle;
        public TableStyleBase1(ITableStyle iTableStyle)
        {
            _iTableStyle = iTableStyle;
        }

        /// <summary>
        /// Returns the specified item in the collection.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        public ITableStyleElement this[TableStyleElementType index]
        {
            get
            {
                // Same shift as TableStyleElementsBase1: the enum value minus one is passed to the
                // wrapped style.
                return _iTableStyle[(TableStyleElementType)((int)index - 1)];
            }
        }
        
        /// <summary>
        /// Gets true if the table style is predefined.
        /// </summary>
        public bool BuiltIn
        {
            get
            {
                return _iTableStyle.BuiltIn;
            }
        }
        
        /// <summary>
        /// Gets the name of the Table Style
        /// </summary>
        public string Name
        {
            get
            {
                return _iTableStyle.Name;
            }
        }
        
        /// <summary>
        /// Gets the localized name of the table style.
        /// </summary>
        public string NameLocal
        {
            get
            {
                return _iTableStyle.NameLocal;
            }
        }
        
        /// <summary>
        /// Gets or sets if the style is available as a custom PivotTable style.
        /// </summary>
        public bool ShowAsAvailablePivotTableStyle
        {
            get
            {
                return _iTableStyle.ShowAsAvailablePivotTableStyle;
            }
            set
            {
                _iTableStyle.ShowAsAvailablePivotTableStyle = value;
            }
        }
        
        /// <summary>
        /// Gets or sets if the style is available as a custom Slicer style.
        /// </summary>
        public bool ShowAsAvailableSlicerStyle
        {
            get
            {
                return _iTableStyle.ShowAsAvailableSlicerStyle;
            }
            set
            {
                _iTableStyle.ShowAsAvailableSlicerStyle = value;
            }
        }
        
        /// <summary>
        /// Gets or sets if the style is available as custom Table style.
        /// </summary>
        public bool ShowAsAvailableTableStyle
        {
            get
            {
                return _iTableStyle.ShowAsAvailableTableStyle;
            }
            set
            {
                _iTableStyle.ShowAsAvailableTableStyle = value;
            }
        }
        
        /// <summary>
        /// Gets the collection of TableStyleElements in the TableStyle.
        /// </summary>
        public ITableStyleElements TableStyleElements
        {
            get
            {
                // Wrapped so that element lookups through this property get the same one-based
                // shift.
                return new TableStyleElementsBase1(_iTableStyle.TableStyleElements);
            }
        }
        
        /// <summary>
        /// Gets the number of items in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _iTableStyle.Count;
            }
        }

        /// <summary>
        /// Deletes the current style.
        /// </summary>
        public void Delete()
        {
            _iTableStyle.Delete();
        }

        /// <summary>
        /// Duplicates the current style with the specified name.
        /// </summary>
        /// <param name="name">Name of the style to be duplicated.</param>
        public ITableStyle Duplicate(string name=null)
        {
            // The duplicate is returned unwrapped, so its element indexer is zero-based.
            return _iTableStyle.Duplicate(name);
        }
    }
}
