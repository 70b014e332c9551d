/*
 * Describes a block of a grid by row, column and size strings, plus its list of GridCell entries.
 * Appearance.Parts holds these, and Cell2 keeps one internally to back its Column and Size.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class GridRegion
    {
        /// <summary>
        /// Row, Column and Size are strings with no parsing, so no range or count check ties Size
        /// to the number of Cells.
        /// </summary>
        private string row;
        private string column;
        private string size;
        private IReadOnlyList<GridCell> cells;

        public string Row
        {
            get
            {
                return this.row;
            }

            set
            {
                this.row = value;
            }
        }

        public string Column
        {
            get
            {
                return this.column;
            }

            set
            {
                this.column = value;
            }
        }

        public string Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        public IReadOnlyList<GridCell> Cells
        {
            get
            {
                return this.cells;
            }

            set
            {
                this.cells = value;
            }
        }
    }
}
