using System;
using System.ComponentModel;
using System.Drawing;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// Class represents a place in the report layout. 
    /// <remarks>
    /// This class can be used to describe any area of report layout, it can define position and size of empty space if report/table cell is not defined in term of position/size (it is nonabsolute). 
    /// It can also define a space occupying by the other controls, such as Tablix (in this case <see cref="DesignatedItem"/> is assigned with the Tablix) and so on. <see cref="ReportItemDesigner"/> also can define how place grows when something is inserted behind of its borders.
    /// </remarks>
    /// </summary>
    internal sealed class Cell
    {
        /// <summary>
        /// Rows and columns are zero-based grid indices; a cell always spans at least one of each.
        /// </summary>
        private readonly int firstRow;
        private readonly int firstColumn;
        private readonly int numberOfRows;
        private readonly int numberOfColumns;

        /// <summary>
        /// Creates an instance of the <see cref="Cell"/> with specified designer, position and size and designation of the cell.
        /// </summary>
        /// <param name="designer">The <see cref="ReportItemDesigner"/> instance, that defines placemant of the cell in the report layout.</param>
        /// <param name="firstRow">The first cell row, must be >= 0.</param>
        /// <param name="numberOfRows">The number of cell rows, must be >= 1.</param>
        /// <param name="firstColumn">The first cell column, must be >= 0.</param>
        /// <param name="numberOfColumns">The number of cell columns, must be >=1.</param>
        /// <param name="designation">The designation of the cell.</param>
        public Cell(ReportItemDesigner designer, int firstRow, int numberOfRows, int firstColumn, int numberOfColumns, Designation designation)
        {
            // All arguments are validated before any field is set, so a failed call leaves no
            // partly built cell.
            if (designer == null)
                throw new ArgumentNullException("designer");

            if (firstRow < 0)
                throw new ArgumentOutOfRangeException("firstRow");

            // Zero-sized spans are rejected because LastRow and LastColumn would then fall before
            // the first index.
            if (numberOfRows <= 0)
                throw new ArgumentOutOfRangeException("numberOfRows");

            if (firstColumn < 0)
                throw new ArgumentOutOfRangeException("firstColumn");

            if (numberOfColumns <= 0)
                throw new ArgumentOutOfRangeException("numberOfColumns");

            // Designer and CellDesignation have public setters and can change later; the position
            // and span are fixed for the life of the cell.
            Designer = designer;
            this.firstRow = firstRow;
            this.numberOfRows = numberOfRows;
            this.firstColumn = firstColumn;
            this.numberOfColumns = numberOfColumns;
            CellDesignation = designation;
        }

        /// <summary>
        /// Creates an instance of the <see cref="Cell"/> with specified designer, position of the cell and designation of the cell. Size of the cell always will be 1x1.
        /// </summary>
        /// <param name="designer">The <see cref="ReportItemDesigner"/> instance, that defines placment of the cell in the report layout.</param>
        /// <param name="firstRow">The first cell row, must be >= 0.</param>
        /// <param name="firstColumn">The first cell column, must be >= 0.</param>
        /// <param name="designation">The designation of the cell.</param>
        public Cell(ReportItemDesigner designer, int firstRow, int firstColumn, Designation designation)
            : this(designer, firstRow, 1, firstColumn, 1, designation)
        { }

        /// <summary>
        /// Creates an instance of the <see cref="Cell"/> with specified designer and position of the cell. Size of the cell always will be 1x1, designation <see cref="Designation.Default"/>.
        /// </summary>
        /// <param name="designer">The <see cref="ReportItemDesigner"/> instance, that defines placemment of the cell in the report layout.</param>
        /// <param name="firstRow">The first cell row, must be >= 0.</param>
        /// <param name="firstColumn">The first cell column, must be >= 0.</param>
        public Cell(ReportItemDesigner designer, int firstRow, int firstColumn)
            : this(designer, firstRow, 1, firstColumn, 1, Designation.Default)
        { }

        /// <summary>
        /// Gets the first row of the cell.
        /// </summary>
        public int FirstRow
        {
            get { return firstRow; }
        }

        /// <summary>
        /// Gets the last row of the cell.
        /// </summary>
        public int LastRow
        {
            // Inclusive end index: FirstRow 2 with 3 rows gives LastRow 4.
            get { return firstRow + numberOfRows - 1; }
        }

        /// <summary>
        /// Gets the first column of the cell.
        /// </summary>
        public int FirstColumn
        {
            get { return firstColumn; }
        }

        /// <summary>
        /// Gets the last column of the cell.
        /// </summary>
        public int LastColumn
        {
            // Inclusive end index: FirstColumn 0 with 2 columns gives LastColumn 1.
            get { return firstColumn + numberOfColumns - 1; }
        }

        /// <summary>
        /// Gets the number of the rows in cell.
        /// </summary>
        public int NumberOfRows {
            get { return this.numberOfRows; }
        }

        /// <summary>
        /// Gets the number of the columns in cell.
        /// </summary>
        public int NumberOfColumns {
            get { return this.numberOfColumns; }
        }

        /// <summary>
        /// Gets or sets the designation value of the current cell.
        /// </summary>
        public Designation CellDesignation { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ReportItemDesigner"/> instance of the current cell.
        /// </summary>
        public ReportItemDesigner Designer { get; set; }

        /// <summary>
        /// Gets or sets various <see cref="IComponent"/> that occupy the current cell address, such as <see cref="ReportItem"/> or <see cref="ReportItemDesigner"/> or <see cref="CellProperty"/>.
        /// </summary>
        public IComponent DesignatedItem { get; set; }

        /// <summary>
        /// Gets or sets the bounding rectangle of the current cell.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Values that represents a types of cells in CompositeReportItem.
        /// </summary>
        public enum Designation
        {
            /// <summary>
            /// Undefined value, a cell designated in no way is <see cref="Designation.Default"/>.
            /// </summary>
            Default = 0,
            /// <summary>
            /// Header section of the CompositeReportItem
            /// </summary>
            Header = 1,
            /// <summary>
            /// Footer section of the CompositeReportItem
            /// </summary>
            Footer = 2,
            /// <summary>
            /// Detail section of the CompositeReportItem
            /// </summary>
            Detail = 3,
            /// <summary>
            /// Row group section of the CompositeReportItem
            /// </summary>
            Rows = 4,
            /// <summary>
            /// A column group section of the CompositeReportItem
            /// </summary>
            Columns = 5,
            /// <summary>
            /// Data area section of the CompositeReportItem
            /// </summary>
            Data = 6,
            /// <summary>
            /// Subtotal cell of the CompositeReportItem
            /// </summary>
            Subtotal = 7,
            /// <summary>
            /// A cell the grid holds but does not decorate (no designer designates one so yet)
            /// </summary>
            Reserved = 8
        }

        /// <summary>
        /// Provides a direction values used during grid growth.
        /// </summary>
        public enum DropInsertDirection
        {
            /// <summary>
            /// Undefined direction
            /// </summary>
            Default = 0,
            /// <summary>
            /// Grow to left
            /// </summary>
            Left = 1,
            /// <summary>
            /// Grow to right
            /// </summary>
            Right = 2,
            /// <summary>
            /// Grow upward
            /// </summary>
            Top = 3,
            /// <summary>
            /// Grow downward
            /// </summary>
            Bottom = 4
        }
    }
}
