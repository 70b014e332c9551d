using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// formula syntax.
    /// </summary>
    internal enum FormulaContext3
    {
        /// <summary>
        /// as is (e.g. if it wants to evaluate and then obtain the calculation result for the C3 range, the FormulaR1C1 of the C3 cell, not the fixed R1C1 of the C4 cell) is inserted into the formula as a string, and then the formula engine evaluates it.
        /// </summary>
        General,

        /// <summary>
        /// General formula + the following features
        /// 
        /// 1. Reference with definedname.
        /// 2. Resolve partial array formula.
        /// 3. In cases where complete array formulas exist :
        ///    Used for automatic expansion. (at the time of referencing)
        ///    (Single function) Calculate as an array formula. Display of return value.
        ///    Calculate as an array formula and automatically expand the display. Display the whole part of the return value.
        ///    (for Single function) Calculate by output mode and return it together.
        /// 
        /// </summary>
        DefinedName,
        /// <summary>
        /// Actual cell is treated as ArrayFormula, cells obviously to be automatically 
        /// expanded are treated so, otherwise either receive result or spill error.
        /// </summary>
        ArrayFormula,

        /// <summary>
        /// Same as ArrayFormula expect single function takes arms to be 
        /// an array.
        /// </summary>
        DynamicArray
    }
}
