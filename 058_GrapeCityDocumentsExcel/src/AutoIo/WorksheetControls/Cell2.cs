/*
 * An entry that holds a GridRegion for its column and size, a list of Frame2 entries and a label.
 * Column and Size are forwarded to the region.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Cell2
    {
        private ControlGroup controlGroup;
        private GridRegion region;
        private IReadOnlyList<Frame2> entries;
        private string label;

        /// <summary>
        /// A read returns null while no region exists and does not create one. The first set of
        /// either Column or Size creates a single GridRegion that both then share, so setting
        /// Column and then Size fills the same object. The region's Row and Cells are not exposed
        /// here.
        /// </summary>
        public string Column
        {
            get
            {
                return this.region?.Column;
            }

            set
            {
                this.region ??= new();
                this.region.Column = value;
            }
        }

        public string Size
        {
            get
            {
                return this.region?.Size;
            }

            set
            {
                this.region ??= new();
                this.region.Size = value;
            }
        }

        /// <summary>
        /// Frame2 entries lead to Choice and then to ClientAnchor, whose Cell points back to a
        /// Cell2, so these links can form a loop.
        /// </summary>
        public IReadOnlyList<Frame2> Entries
        {
            get
            {
                return this.entries;
            }

            set
            {
                this.entries = value;
            }
        }

        public string Label
        {
            get
            {
                return this.label;
            }

            set
            {
                this.label = value;
            }
        }
    }
}
