using System;


namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based defined name; context row and column arguments are shifted from one-based
    /// to zero-based.
    /// </summary>
    internal sealed class NameBase1 : IName
    {
        private IName _name;

        public NameBase1(IName name)
        {
            _name = name;
        }
        
        /// <summary>
		/// Gets or sets the name of the defined name.
		/// </summary>
        /// <exception cref="GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when the value is an empty string or it exceeds 255 characters.</exception>
        public string Name
		{
			get
			{
				return _name.Name;
			}
            set 
            {
                _name.Name = value;
            }
		}

        /// <summary>
		/// Gets or sets the comment associated with the defined name.
		/// </summary>
		public string Comment
		{
			get
			{
				return _name.Comment;
			}
			set
			{
				_name.Comment = value;
			}
		}

	    /// <summary>
		/// Gets and sets the formula that the name is defined as when the style is R1C1.
	    /// <para>It returns the default value when calling the get accessor but no R1C1 style formula has been specified yet.</para> 
		/// </summary>
		public string RefersToR1C1
		{
			get
			{
				return _name.RefersToR1C1;
			}
			set
			{
                _name.RefersToR1C1 = value;
			}
		}

		/// <summary>
		/// Gets the worksheet for the current name object.
		/// </summary>
		public IWorksheet Worksheet
		{
			get
			{
                // The cast assumes the name's worksheet is a concrete Worksheet; the result is
                // wrapped so it stays one-based.
                return new WorksheetBase1((Worksheet)_name.Worksheet);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the visibility of the defined name object.
		/// </summary>
		public bool Visible
		{
			get
			{
				return _name.Visible;
			}
			set
			{
                _name.Visible = value;
			}
		}

        /// <summary>
		/// Gets a value to check whether the Name has all valid parameters
		/// </summary>
		public bool ValidWorkbookParameter
		{
			get
			{
				// Reads ValidWorkbookParameter from the inner name.
				return _name.ValidWorkbookParameter;
			}
		}

		/// <summary>
		/// Deletes the defined name.
		/// </summary>
		public void Delete()
		{
			_name.Delete();
        }
		
	    /// <summary>
	    /// Returns the referred formula in A1 style notation.
	    /// </summary>
	    /// <param name="contextRow">The active row index to be used to calculate this defined name.<para>This is the base - 1 index. </para>
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a table, contextRow should be the row index of the active cell when creating the defined name.
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a slicer, contextRow is not supported. If contextRow is specified, exceptions will be thrown.
		/// </param>
		/// <param name="contextColumn">The active column index to be used to calculate this defined name.<para> This is the base - 1 index. </para> 
		/// If the defined name refers to a fixed range + a relative range without specified contextColumn and applies on a table or a slicer, exceptions will be thrown.
		/// </param>
		public string GetRefersTo(int contextRow, int contextColumn)
		{
			// Both context indexes drop by one, so row 5 and column 2 reach the inner call as 4
			// and 1.
			return _name.GetRefersTo(contextRow - 1, contextColumn - 1);
		}
 
	    /// <summary>
        ///  Returns a Range corresponds to the referred formula in A1 style notation.
	    /// </summary>
		/// <param name="contextRow">The active row index to be used to calculate this defined name.<para>This is the base - 1 index. </para>
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a table, contextRow should be the row index of the active cell when creating the defined name.
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a slicer, contextRow is not supported. If contextRow is specified, exceptions will be thrown.
		/// </param>
		/// <param name="contextColumn">The active column index to be used to calculate this defined name.<para> This is the base - 1 index. </para> 
		/// If the defined name refers to a fixed range + a relative range without specified contextColumn and applies on a table or a slicer, exceptions will be thrown.
		/// </param>
		/// <exception cref="T:System.IO.InvalidDataException">Thrown when trying to get a reference to a calculated name.</exception>
        /// <exception cref="GrapeCity.CalcEngine.Expressions.FormulaCompileException">Thrown when formula compilation does not succeed.</exception>
        public IRange RefersToRange(int contextRow = 0, int contextColumn = 0)
		{
			// With the defaults of 0, the inner call receives -1 for both context indexes. The
			// range is wrapped to stay one-based.
			return new RangeBase1(_name.RefersToRange(contextRow - 1, contextColumn - 1));
		}

		/// <summary>
        /// Sets the formula that the specified name is defined as using A1 style notation. If the input formula is incorrect, return false.
		/// </summary>
		/// <param name="contextRow">The active row index to be used to calculate this defined name.<para>This is the base - 1 index. </para>
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a table, contextRow should be the row index of the active cell when creating the defined name.
		/// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a slicer, contextRow is not supported. If contextRow is specified, exceptions will be thrown.
		/// </param>
		/// <param name="contextColumn">The active column index to be used to calculate this defined name.<para> This is the base - 1 index. </para> 
		/// If the defined name refers to a fixed range + a relative range without specified contextColumn and applies on a table or a slicer, exceptions will be thrown.
		/// </param>
		/// <param name="refersTo">The formula that the specified name is defined as using A1 style notation.</param>
		public bool SetRefersTo(int contextRow, int contextColumn, string refersTo)
		{
            // Applies the same one-to-zero shift as GetRefersTo, so reading and setting use the
            // same context cell.
            return _name.SetRefersTo(contextRow - 1, contextColumn - 1, refersTo);
		}
    }
}
