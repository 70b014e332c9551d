/*
 * Extends the workbook's name manager so that each SpreadWorksheet's row and column formulas are
 * adjusted together with the workbook's names. The base class adjusts the names first. Each sheet
 * is then processed with the shared adjustment data pointed at that sheet, and the data is
 * restored afterwards. FinishAdjustNames runs the per-sheet finishing step after the base one.
 * SpreadWinCopyTo copies sheet-level names from one sheet to another, then adds missing
 * workbook-level names, inside one defined-name processing context on the destination engine.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    ///   The class SpreadNameManager.
    /// </summary>
    internal class SpreadNameManager : Names
    {
        /// <summary>
        /// SpreadNameManager
        /// </summary>
        /// <param name="workbook">SpreadWorkbook</param>
        public SpreadNameManager(SpreadWorkbook workbook) : base(workbook)
        {
        }

        /// <summary>
        /// StartAdjustNames
        /// </summary>
        /// <param name="adjustData">adjustData</param>
        internal override void StartAdjustNames(ref AdjustExpressionData adjustData)
        {
            base.StartAdjustNames(ref adjustData);
            // Without a SpreadWorkbook or a workbook set, only the base name adjustment takes
            // place.
            if(workBook !=null)
            {
                WorkbookSet workbookSet = workBook._workbookSet;
                if (workbookSet != null)
                {
                    int count = workBook.Sheets.Count;
                    CalculationEngine engine = workbookSet._calcEngine;
                    for (int i = 0; i < count; i++)
                    {
                        SpreadWorksheet worksheet = workBook.Sheets[i] as SpreadWorksheet;
                        if (worksheet != null)
                        {
                            // The caller's cell source, context source and parser are saved so
                            // that they can be put back once this sheet is done.
                            ICalcWorksheet cellSource = adjustData.CellSource;
                            IReferenceSource contextSource = adjustData.ContextSource;
                            FormulaEngine parser = adjustData.Engine;
                            SpreadsheetFormulaEngine formulaEngine = worksheet._workbook._formulaEngine;
                            // The shared adjustment data is pointed at this sheet and its
                            // workbook's parser, so that its row and column formulas resolve
                            // against the sheet itself.
                            adjustData.CellSource = worksheet;
                            adjustData.ContextSource = worksheet;
                            adjustData.SetParser(worksheet._workbook.FormulaEngine, engine._evaluationContext);
                            worksheet.AdjustRowColumnFormulas(ref adjustData, engine);
                            // Restoring the saved values before the next iteration means every
                            // sheet starts from the caller's state, and the caller sees its data
                            // unchanged.
                            adjustData.CellSource = cellSource;
                            adjustData.ContextSource = contextSource;
                            adjustData.SetParser(parser, engine._evaluationContext);
                            // Reassigning the saved engine undoes any replacement of the
                            // workbook's formula engine made during the adjustment.
                            worksheet._workbook._formulaEngine = formulaEngine;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// FinishAdjustNames
        /// </summary>
        internal override void FinishAdjustNames()
        {
            // The base finishing step runs first, then each SpreadWorksheet finishes its own row
            // and column formula adjustment.
            base.FinishAdjustNames();
            int count = workBook.Sheets.Count;
            for (int i = 0; i < count; i++)
            {
                SpreadWorksheet worksheet = workBook.Sheets[i] as SpreadWorksheet;
                if (worksheet != null)
                {
                    worksheet.FinishAdjustRowColumnFormula();
                }
            }
        }

        /// <summary>
        /// Null when the owning workbook is not a SpreadWorkbook.
        /// </summary>
        private SpreadWorkbook workBook
        {
            get
            {
                return _workbook as SpreadWorkbook;
            }
        }

        /// <summary>
        /// Copy custom defined name data from a worksheet to another
        /// </summary>
        /// <param name="sourceWorksheet">Source worksheet</param>
        /// <param name="desWorksheet">Destination worksheet</param>
        internal void SpreadWinCopyTo(Worksheet sourceWorksheet, Worksheet desWorksheet)
        {
            // The context and defined-name processing opened here are closed in reverse order at
            // the end of the method.
            SpreadsheetFormulaEngine formulaEngine = desWorksheet._workbook._formulaEngine;
            formulaEngine.EnterContext(null, 0, 0, false);
            formulaEngine.StartProcessingDefinedName(null);
            Dictionary<string, DefinedName> definedNames = sourceWorksheet._definedNameDict;
            SpreadWorkbook desWorkbook = desWorksheet.Workbook as SpreadWorkbook;
            // Each sheet-level name of the source is recreated on the destination sheet from its
            // R1C1 formula text and comment.
            if (definedNames != null && definedNames.Count != 0)
            {
                List<DefinedName> lst = new List<DefinedName>();
                foreach (var item in definedNames.Values)
                {
                    // The same DefinedName instance may sit under more than one key, and this list
                    // ensures it is added only once.
                    if (!lst.Contains(item))
                    {
                        lst.Add(item);
                        desWorkbook.AddCustomNameForImportExcel(item.Name, ((IName)item).RefersToR1C1, item._comment, desWorksheet);
                    }
                }
                lst.Clear();
            }

            // Workbook-level entries of this manager, those with no worksheet, are then added to
            // the destination workbook, but only where that workbook has no name of the same
            // spelling.
            if (this._definedNameDict != null && this._definedNameDict.Count != 0)
            {
                foreach (var item in this._definedNameDict.Values)
                {
                    if (item._worksheet == null)
                    {
                        var name = desWorksheet.Workbook.Names[item.Name, null];
                        if (name == null)
                        {
                            desWorkbook.AddCustomNameForImportExcel(item.Name, ((IName)item).RefersToR1C1, item._comment, null);
                        }
                    }
                }
            }
            formulaEngine.StopProcessingDefinedName();
            formulaEngine.ExitContext();
        }
    }
}
