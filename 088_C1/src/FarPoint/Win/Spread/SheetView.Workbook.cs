using System.Linq;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private Worksheet worksheet;

        /// <summary>
        /// The sheet's worksheet in its control's workbook (in a workbook of its own while the
        /// sheet is in no control). SetValue and SetFormula write through to it once it exists.
        /// </summary>
        public IWorksheet AsWorksheet()
        {
            if (worksheet == null)
            {
                if (Parent != null)
                    Parent.AsWorkbook();
                else
                    CreateWorksheet(SpreadWinFactory.CreateWorkbook(), 0);
            }
            return worksheet;
        }

        /// <summary>
        /// Adds the sheet's worksheet at the index, with the values and formulas of its cells; a
        /// worksheet already made takes the sheet's name again.
        /// </summary>
        internal void CreateWorksheet(Workbook book, int index)
        {
            if (worksheet != null)
            {
                if (worksheet.Name != SheetName)
                    worksheet.Name = SheetName;
                return;
            }
            worksheet = book._worksheets.Add(SheetName, index);
            foreach (var pair in cells)
                WriteThrough((int)(pair.Key >> 32), (int)pair.Key, pair.Value);
            SelectThrough();
        }

        // the worksheet's selections and active cell follow the sheet's (154's ranges end inclusive;
        // whole columns or rows, row or column -1 in the grid, are -1 to -1 there)
        private void SelectThrough()
        {
            worksheet.View.ClearSelections();
            foreach (var range in selections)
                worksheet.View.AddSelection(range.Row, range.Column, range.Row < 0 ? -1 : range.Row + range.RowCount - 1,
                    range.Column < 0 ? -1 : range.Column + range.ColumnCount - 1);
            worksheet.View.SetActiveCell(activeRow, activeColumn);
        }

        private void WriteThrough(int row, int column, CellData data)
        {
            if (data.Formula != null)
                worksheet.Cells[row, column].Formula = "=" + data.Formula;
            else
                worksheet.Cells[row, column].Value = data.Value;
        }

        /// <summary>The names of the sheet's own names: those referring to cells, or (formula) to a formula; null when there are none.</summary>
        public System.Collections.IEnumerator GetCustomNameEnumerator(bool formula = false)
        {
            var names = new System.Collections.ArrayList();
            foreach (IName name in AsWorksheet().Names.GetNames(FilterOptions.All, FilterScopes.Worksheet))
                if ((name.RefersToRange() == null) == formula)
                    names.Add(name.Name);
            return names.Count == 0 ? null : names.GetEnumerator();
        }

        /// <summary>What the sheet's name refers to, in the sheet's reference style (R1C1 relative to the cell), or null.</summary>
        public string GetCustomName(string name, int row, int column, bool formula = false)
        {
            IName found = AsWorksheet().Names.GetNames(FilterOptions.All, FilterScopes.Worksheet).FirstOrDefault(n => n.Name == name);
            return found == null ? null : ReferenceStyle == Model.ReferenceStyle.R1C1 ? found.RefersToR1C1 : found.GetRefersTo(row, column);
        }

        public string GetCustomNameComment(string name, bool formula) => AsWorksheet().Names.GetNames(FilterOptions.All, FilterScopes.Worksheet).FirstOrDefault(n => n.Name == name)?.Comment;

        /// <summary>Adds a name of the sheet referring to the value (read relative to the cell, in the sheet's reference style).</summary>
        public void AddCustomName(string name, string value, int baseRow, int baseColumn, bool formula, string comment)
            => AsWorksheet().Names.Add(name, value, comment, baseRow, baseColumn, ReferenceStyle != Model.ReferenceStyle.R1C1);

        /// <summary>The ranges of the sheet's array formulas, or null when it has none.</summary>
        public GrapeCity.CalcEngine.RangeReference[] GetAllFormulaArray(out int count)
        {
            var areas = new System.Collections.Generic.List<GrapeCity.CalcEngine.RangeReference>();
            for (int row = 0; row < RowCount; row++)
                for (int column = 0; column < ColumnCount; column++)
                {
                    if (AsWorksheet().Cells[row, column].HasArray && GetFormulaArray(row, column, out GrapeCity.CalcEngine.RangeReference area) != null && !areas.Contains(area))
                        areas.Add(area);
                }
            count = areas.Count;
            return count == 0 ? null : areas.ToArray();
        }

        /// <summary>The array formula the cell is in, in the sheet's reference style, and its range; null when it is in none.</summary>
        public string GetFormulaArray(int row, int column, out GrapeCity.CalcEngine.RangeReference area)
        {
            IRange cell = AsWorksheet().Cells[row, column];
            IRange array = cell.HasArray ? cell.CurrentArray : null;
            area = array == null ? default : new GrapeCity.CalcEngine.RangeReference(array.Row, array.Column, array.Row + array.RowCount - 1, array.Column + array.ColumnCount - 1);
            return array == null ? null : ReferenceStyle == Model.ReferenceStyle.R1C1 ? array.FormulaR1C1 : array.FormulaArray;
        }
    }
}
