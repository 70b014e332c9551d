namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based style collection so that integer lookups are one-based; name and built-in
    /// lookups pass through unchanged.
    /// </summary>
    internal sealed class StylesBase1 : IStyles
    {
        private IStyles _styles;

        public StylesBase1(IStyles styles)
        {
            _styles = styles;
        }
        
		/// <summary>
		/// Gets a style for the given style index.
		/// Note: the index is 1-based.
		/// </summary>
		public IStyle this[int index]
		{
			get
			{
				// Shifts the one-based index down by one, so index 1 reads the first style and
				// index 0 reaches the inner collection as -1.
				return _styles[index - 1];
			}
		}

		/// <summary>
		/// Gets the style with the specified name from the collection.
		/// </summary>
		/// <param name="name">The name of the style.</param>
		/// <returns>The style object.</returns>
		public IStyle this[string name]
		{
			get
			{
				// Name lookups carry no position, so no shift is applied.
				return _styles[name];
			}
		}

	    ///<summary>
        ///Gets the style with the specified builtin style from the collection. 
        ///</summary>
	    ///<param name="builtInStyle">Builtin style.</param>
	    ///<returns>The style object.</returns>
        public IStyle this[BuiltInStyle builtInStyle]
		{
			get
			{
				return _styles[builtInStyle];
			}
		}

		/// <summary>
		/// Gets the number of styles
		/// </summary>
		public int Count
		{
			get
			{
				return _styles.Count;
			}
		}

		/// <summary>
		/// Adds a new user-defined style to the workbook. Returns the new style.
		/// </summary>
		/// <param name="name">The name of the new style.</param>
		/// <param name="duplicatedStyle">The name of the style to copy.</param>
		/// <returns>Returns the new style</returns>
		public IStyle Add(string name, string duplicatedStyle = null)
		{
			// The returned style comes back from the inner collection without a one-based wrapper.
			return _styles.Add(name, duplicatedStyle);
		}

	    ///<summary>
        ///Merges styles from the specified workbook object into the collection of styles in the active workbook.
	    ///</summary>
        ///<param name="workbook">The source workbook containing styles that will be merged in the current collection.</param>
        ///<param name="duplicate">Specifies whether to merge or replace if a style with the same name is found in the active workbook.
        ///<para>The default value of this parameter is GrapeCity.Spreadsheet.API.YesNoCancel.Cancel.</para></param>
	    public void Merge(IWorkbook workbook, YesNoCancel duplicate = YesNoCancel.Cancel)
		{
			 // Merge takes no position argument, so it forwards unchanged.
			 _styles.Merge(workbook, duplicate);
		}
    }
}
