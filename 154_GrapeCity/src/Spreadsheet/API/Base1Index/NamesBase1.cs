using System;
using System.Linq;

using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
	/// <summary>
	/// Wraps a zero-based names collection; only Add shifts its context indexes, and only the
	/// indexer and Add wrap their results.
	/// </summary>
	internal sealed class NamesBase1 : INames
	{
        private INames _names;

        public NamesBase1(INames names)
        {
            _names = names;
        }

	    ///<summary>
        ///Returns a Name object with the specified name total reference. For worksheet Names, you must also specify the worksheet. 
	    ///</summary>
        ///<param name="name">The name of the Name object to return.</param>
	    ///<param name="worksheet">The worksheet containing the Name object.
        /// If not specified, the method gets the Name object in the current worksheet. </param>
	    ///<returns>The found name object or null.</returns>
        public IName this[string name, IWorksheet worksheet = null]
		{
			get
			{
                // The inner result is wrapped when found; a lookup that finds nothing yields null.
                var inner = _names[name, worksheet];
                return inner == null ? null : new NameBase1(inner);
			}
		}

	    /// <summary>
	    /// Adds the defined name.
	    /// </summary>
        /// <param name="name">The name of the defined name.
	    /// The name must be unique in the scope of the whole workbook or a worksheet.
	    /// <para>Below are the options for the name:</para>
	    /// <para>
	    /// 1. Do not use A1 or R1C1: The first character must be a letter, an underscore character (_), or a backslash (\).
	    /// 2. Use A1: The first character must be a letter, a underscore character (_).
	    /// Cannot use the letters "c", "C", "r", or "R" as a name since they are all designated as a shortcut for selecting a row or column for the active cell.
	    /// 3. Use R1C1: The first character must be a letter, a underscore character (_). Cannot use the letters "r" or "R" as a name.
	    /// </para>
	    /// The rest of the name can consist of letters, numbers, periods, or underscore characters.
	    /// Spaces cannot be used in a name.
	    /// If a name is also a valid cell reference in A1 or R1C1 and using A1/R1C1 is on, Excel will report a conflict when such a name is used.
	    /// Example of valid names:
	    /// <code>
	    /// Print_Area
	    /// _Print_Area
	    /// 1_Print_Area //valid when A1 notation is off.
	    /// N //valid when A1 notation is off.
	    /// 7 //valid when A1 notation is off.
	    /// </code>
	    /// Example of a name that is not allowed:
	    /// <code>
	    /// 7 //when A1 notation is on
	    /// </code>
        /// </param>
        /// <param name="refersTo">The formula that the name is defined as, using A1 style reference for row and column values.
	    /// This formula must be the same language as the users interface (so if they are using the U.S. version of Excel,
	    /// the formula must be written in English).
	    /// The sheet name can be omitted. It can only be omitted for local names. If omitted, the name is local to the active sheet.
	    /// Examples of valid inputs:
	    /// <code>
	    ///=Sheet1!$A$1,
        ///=Sheet1!$A$1:$A$5,
	    /// </code>
	    /// </param>
        /// <param name="comment">The comment to be applied on the defined name. The default value is null.</param>
        /// <param name="contextRow">The active row index to be used to calculate this defined name.<para>This is the base - 1 index. </para>
        /// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a table, contextRow should be the row index of the active cell when creating the defined name.
        /// If the defined name refers to a fixed range + a relative range without specified contextRow and applies on a slicer, contextRow is not supported. If contextRow is specified, exceptions will be thrown.
	    /// </param>
        /// <param name="contextColumn">The active column index to be used to calculate this defined name.<para> This is the base - 1 index. </para> 
        /// If the defined name refers to a fixed range + a relative range without specified contextColumn and applies on a table or a slicer, exceptions will be thrown.
        /// </param>
	    /// <param name="isA1StyleNotation">Whether the <paramref name="refersTo"/> use A1-style notation or not. If not specified, use A1-style notation for .xlsx format, R1C1-style notation for 3.5-style format.</param>
	    /// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="refersTo">refersTo</paramref> is invalid or text with too many nested levels or not supported or expression has syntax errors.</exception>
        /// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="refersTo">refersTo</paramref> includes not supported characters.</exception>
        /// <exception cref="T:System.ArgumentNullException">Thrown when <paramref name="name">name</paramref> or <paramref name="refersTo">refersTo</paramref>  parameters are null. </exception>
        /// <exception cref="GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when the <paramref name="name">name</paramref> exceeds 255 characters.</exception>
	    public IName Add(string name, string refersTo, string comment = null, int contextRow = 0, int contextColumn = 0, bool? isA1StyleNotation = null)
		{
			// The context defaults of 0 become -1 after the shift; contextRow 1 and contextColumn
			// 1 reach the inner call as 0 and 0.
			return new NameBase1(_names.Add(name, refersTo, comment, contextRow - 1, contextColumn - 1, isA1StyleNotation));
		}

		/// <summary>
		/// Creates a new external document reference based on the given path or external source name to external file data.
		/// </summary>
		/// <param name="name">The name to use for the new external document reference.</param>
		/// <param name="formula">The external file or value data formula for the external document reference.
		/// The formula can be a name in the format [n]!name, where n is the external document index and name a name created in the external document, 
		/// or a direct file reference with or without a sheet name, in the format [path][file]!name..</param>
		/// <exception cref="GrapeCity.Spreadsheet.ArgumentOutOfRangeException">Thrown when the <paramref name="name">name</paramref> exceeds 255 characters.</exception>
		/// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="name">name</paramref> is not specified.</exception>
		/// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="formula">formula</paramref> is not supported or is invalid.</exception>
		/// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="formula">formula</paramref> refers to a local external document or file error has occurred.</exception>
		/// <exception cref="T:System.ArgumentException">Thrown when the file path is invalid.</exception>
		public ExternalVariable AddExternalVariable(string name, string formula)
        {
            // External variables carry no row or column index, so they pass through unchanged.
            return _names.AddExternalVariable(name, formula);
        }

        public T AddExternalVariable<T>(string name, string formula) where T : ExternalVariable, new()
        {
            return _names.AddExternalVariable<T>(name, formula);
        }


        /// <summary>
        /// <para>Register the specified native external variable name.</para>
        /// <para>If both specified external variable and registered external variable use the same name in workbook, the formula parameter will be ignored. </para>
        /// <para> If the external variable name already registered and external variable name is the same as in workbook,
        /// the specified external variable will be replaced in workbook.</para>
        /// </summary>
        /// <param name="name">The name to use for the new external document reference.</param>
        /// <param name="externalVariable">An native implemented external variable can be registered in the current calc engine when the variable is not from a file(such as an external workbook, text or value data)</param>
        /// <param name="formula">The external file or value data formula for the external document reference.
        /// The formula can be a name in the format [n]!name, where n is the external document index and name a name created in the external document, 
        /// or a direct file reference with or without a sheet name, in the format [path][file]!name.</param>
        /// <returns>true if the name is already added.</returns>
        /// <exception cref="ArgumentException">Thrown when the name is null or exceeds 255 characters.</exception>
        public bool AddExternalVariable(string name, ExternalVariable externalVariable, string formula = null)
        {
			// Forwards unchanged; the result reports whether the name was already added, per the
			// summary above.
			return _names.AddExternalVariable(name, externalVariable, formula);
        }

		/// <summary>
		/// Returns the inner name without a one-based wrapper.
		/// </summary>
		public IName Get(string name)
		{
			return _names.Get(name);
		}

		/// <summary>
		/// Gets a array of named ranges based on the filter criteria.
		/// </summary>
		/// <param name="filterOption">Specifies the scope of names to be retrieved.
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.All - Display all names.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Defined - Display defined names.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Undefined - Display undefined names (names that are invalid or incorrectly entered).</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Date - Display names that are defined with a date or time format.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Number - Display names that are defined with a numeric format.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Text - Display names that are defined with a text format.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Logical - Display names that are defined with a TRUE or FALSE format.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Error - Display names that are defined with an error value, such as #NAME?, #VALUE!, or #REF!.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterOptions.Array - Display names that are defined as a range of cells.</para>
		/// </param>
		/// <param name="filterScope">Specifies whether the workbook or worksheet level names will be included or all.
		/// <para>GrapeCity.Spreadsheet.API.FilterScopes.All -  The defined names of all scopes.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterScopes.Workbook -  The defined name is in scope for the Workbook.</para>
		/// <para>GrapeCity.Spreadsheet.API.FilterScopes.Worksheet -  The defined name is in scope for a Worksheet.</para>
		/// </param>
		/// <param name="includeHidden">Hidden means: either a Name is invalid (ie. contains a Name or Cell reference which doesn't exist) 
		/// or it's deemed 'private' (ie. has a _xlnm prefix). This is a false by default.</param>
		/// <returns>An array with the desired names matching the filter</returns>
		public IName[] GetNames(FilterOptions filterOption = FilterOptions.All, FilterScopes filterScope = FilterScopes.All, bool includeHidden = false)
		{
            // The returned array holds the inner names without one-based wrappers.
            return _names.GetNames(filterOption, filterScope, includeHidden);
		}
	}
}
