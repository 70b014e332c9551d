using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Flags enum: values are single bits and can be OR-ed, so a value may name several ignored
    /// error kinds at once.
    /// </summary>
    [Flags]
    public enum IgnoredErrorType
    {
        /// <summary>
        /// None is 0, so a test with HasFlag(None) is always true; compare with == None instead.
        /// </summary>
        None = 0x0,
        InconsistentListFormula = 0x1,
        /// <summary>
        /// Indicates whether or not the range of cells has a formula in it that is different from the other formulas used in the range of cells.
        /// </summary>
        InconsistentFormula = 0x2,
        OmittedCells = 0x4,
        TextDate = 0x8,
        EmptyCellReferences = 0x10,
        ListDataValidation = 0x20,
        /// <summary>
        /// Indicates whether or not the range of cells contains values that evaluate to an error value.
        /// </summary>
        EvaluateToError = 0x40,
        /// <summary>
        /// Indicates whether or not the range of cells contains numbers that are formatted as text, or are preceded by an apostrophe.
        /// </summary>
        NumberAsText = 0x80,
        UnlockedFormulaCells = 0x100,
        /// <summary>
        /// All is the OR of the nine bits above: 0x1+0x2+0x4+0x8+0x10+0x20+0x40+0x80+0x100 = 0x1FF.
        /// If a new bit is added, All must be widened to include it.
        /// </summary>
        All = 0x1FF
    }
}
