namespace GrapeCity.Spreadsheet.CalcEngine
{
    /// <summary>
    /// Specifies the injection mode to use when checking the formula for external links.
    /// </summary>
    /// <remarks>When this enumeration is defined, a spreadsheet loaded into an external application can check the formulas in the
    /// spreadsheet for external links when the spreadsheet is loaded, and reject (ignore) or inject (add) the external link data.</remarks>
    internal enum InjectionMode : byte
    {
        /// <summary>
        /// Loads a spreadsheet from outside sources, and does not check the formula for external links.
        /// </summary>
        /// <remarks>Does not check the external link data when the spreadsheet is loaded, and retains the external link data in the spreadsheet.</remarks>
        None = 0,

        /// <summary>
        /// For internal use.
        /// </summary>
        /// <remarks>This member is only for internal use, and should not be used in your code.</remarks>
        SkipTableCells = 1,

        /// <summary>
        /// Loads a spreadsheet from outside sources, adds (injects) data into the formula if there are any external links, and redraws the sheet.
        /// </summary>
        /// <remarks>Checks the external link data and injects the data when the spreadsheet is loaded, resets the dirty cell list, and redraws the sheet.</remarks>
        Inject = 2,

        /// <summary>
        /// Loads a spreadsheet from outside sources, rejects any external links in the data, and redraws the sheet as if the externals are Not a Number (NaN) errors.
        /// </summary>
        /// <remarks>Rejects (ignores) the external link data and removes the external link data in the spreadsheet when the spreadsheet is loaded, resets the dirty cell list, and redraws the sheet.</remarks>
        Reject = 3,

        /// <summary>
        /// For internal use: dependents dirtied by a change of a structured object (table) they read.
        /// </summary>
        DataFlow = 4,

        /// <summary>
        /// For internal use: from this mode on, the dirtied cells are not reported to the UI as changed data.
        /// </summary>
        Formatting = 5,
    }
}
