/*
 * Plain data holder with public fields: a volatility flag, a name, an ITableSpec, and TemplateCell
 * instances looked up by string.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class FormulaContext2
    {
        public bool IsVolatile;
        public string Name;
        public GrapeCity.Documents.Excel.ITableSpec Evaluator;
        public System.Collections.Generic.Dictionary<string, GrapeCity.Documents.Excel.TemplateCell> CellsByName;
    }
}
