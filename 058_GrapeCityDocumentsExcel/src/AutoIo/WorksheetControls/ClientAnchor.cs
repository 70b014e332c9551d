/*
 * Extends IntegerValue with a reference to the Cell2 it anchors to. Choice.Anchors holds these.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    class ClientAnchor : IntegerValue
    {
        private Cell2 cell;

        public Cell2 Cell
        {
            get
            {
                return this.cell;
            }

            set
            {
                this.cell = value;
            }
        }
    }
}
