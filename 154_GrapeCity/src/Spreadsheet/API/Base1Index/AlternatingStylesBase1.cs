namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps alternating styles; only the style indexer is shifted.
    /// </summary>
    internal sealed class AlternatingStylesBase1 : IAlternatingStyles
    {
        private IAlternatingStyles _alternatingStyles;

        public AlternatingStylesBase1(IAlternatingStyles alternatingStyles)
        {
            _alternatingStyles = alternatingStyles;
        }

        /// <summary>
		/// Gets an IStyle object from the collection
		/// </summary>
		/// <param name="index">The 1-based index of the style in the collection will be returned.</param>
		/// <returns>
		/// The style at the specified index.
		/// </returns>
		public IStyle this[int index]
		{
			get
			{
				// Index 1 reads the first style in the cycle, and the style is returned without a
				// wrapper.
				return _alternatingStyles[index - 1];
			}
        }

		/// <summary>
		/// Gets or Sets the value(true or false) determining whether alternating row styles is enabled or not
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _alternatingStyles.Enabled;
			}
            set
            {
                _alternatingStyles.Enabled = value;
            }
		}
		
		/// <summary>
		/// Gets or Sets a value determining whether we should include the hidden rows in the alternate row style.
		/// </summary>
		public bool IncludeHidden
		{
			get
			{
				return _alternatingStyles.IncludeHidden;
			}
            set
            {
                _alternatingStyles.IncludeHidden = value;
            }
		}		
		
		/// <summary>
		/// Gets or Sets the number of different row styles that will alternate in a cycle.
		/// </summary>
		public int Count
		{
			get
			{
				return _alternatingStyles.Count;
			}
			set
			{
				// Count sets the cycle length, so it is not shifted.
				_alternatingStyles.Count = value;
			}
		}
	}	
}
