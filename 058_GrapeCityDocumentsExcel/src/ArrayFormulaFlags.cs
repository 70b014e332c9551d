namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// None is zero, which matches Ctrl+Shift+Enter entry. The other members correspond to the
    /// entry modes noted on each.
    /// </summary>
    internal enum ArrayFormulaFlags
    {
        /// <summary>
        /// Equivalent to CtrlShiftEnter
        /// </summary>
        None,

        /// <summary>
        /// Equivalent to CtrlShiftEnter + ShiftEnter
        /// </summary>
        CalclateAsArrayInArrayFormula,

        /// <summary>
        /// Equivalent to Enter
        /// </summary>
        LookResultAsSingleValue,

        /// <summary>
        /// Equivalent to Enter + DynamicArrayFunction
        /// </summary>
        LookResultAsSingleValueInDynamicArrayFormula,
    }
}
