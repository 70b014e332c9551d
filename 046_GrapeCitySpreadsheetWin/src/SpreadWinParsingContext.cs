/*
 * Abstract spreadsheet formula engine for the Windows control. It registers a SymbolResolver bound
 * to itself at construction. It allows cross-sheet references unless a subclass overrides
 * EnableCrossSheetReference.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The class SpreadWinParsingContext.
    /// </summary>
    internal abstract class SpreadWinParsingContext : SpreadsheetFormulaEngine
    {
        /// <summary>
        /// SpreadWinParsingContext
        /// </summary>
        /// <param name="workbook">workbook</param>
        public SpreadWinParsingContext(Workbook workbook, bool enableDynamicArray, bool reverseFormulaWhiteSpaces) : base(workbook, enableDynamicArray, reverseFormulaWhiteSpaces)
        {
            // The resolver is given this engine, so symbol lookups go through the context being
            // built.
            AddResolver(new SymbolResolver(this));
        }

        /// <summary>
        /// EnableCrossSheetReference
        /// </summary>
        public virtual bool EnableCrossSheetReference
        {
            get
            {
                // The default allows references to other sheets; subclasses can return false to
                // restrict parsing to the current sheet.
                return true;
            }
        }
    }
}
