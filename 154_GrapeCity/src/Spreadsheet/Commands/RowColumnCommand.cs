/*
 * Changes the width of one worksheet column or the height of one row by a signed distance, and
 * skips the change unless the new size stays above zero. The command keeps no undo state: it
 * reports that undo is ignored, saves nothing, and Clone hands back the same instance.
 */
namespace GrapeCity.Spreadsheet.Commands
{
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class RowColumnCommand : Command
    {

        /// <summary>
        /// The distance is added to the current size, so a negative value shrinks the row or
        /// column.
        /// </summary>
        public RowColumnCommand(bool isColumn, Worksheet worksheet, int activeIndex, int distance, Reference[] selectedRange)
            : base(worksheet)
        {
            this.m_isColumn = isColumn;
            this.m_act = Actions.Resize;
            this.m_distance = distance;
            this.mSelectedRange = selectedRange;
            this.m_activeIndex = activeIndex;
        }

        public enum Actions
        {
            Resize,
            Hide,
        }

        /// <summary>
        /// The getter always reports Ignore, whatever value is assigned.
        /// </summary>
        public override UndoSupport UndoSupport { get => UndoSupport.Ignore; set => base.UndoSupport = value; }

        public override Command Clone()
        {
            // Clones share this instance and its fields.
            return this;
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // Only the Resize action does anything; it resizes the active row or column.
            if (m_act == Actions.Resize) {
                if (m_isColumn)
                {
                    int currentWidth = Worksheet.Columns[m_activeIndex].ColumnWidth;
                    int newWidth = currentWidth + m_distance;
                    // Width 20 with distance -20 gives 0, so the width stays 20.
                    if (newWidth > 0)
                        Worksheet.Columns[m_activeIndex].ColumnWidth = newWidth;
                }

                else
                {
                    int currentHeight = Worksheet.Rows[m_activeIndex].RowHeight;
                    int newHeight = currentHeight + m_distance;
                    if (newHeight > 0)
                        Worksheet.Rows[m_activeIndex].RowHeight = newHeight;
                }
            }
        }


        internal override protected void SaveUndoStateCore()
        {
            return;
        }

        private bool m_isColumn;
        /// <summary>
        /// The constructor always sets this to Resize.
        /// </summary>
        private Actions m_act;
        private int m_distance;
        private int m_activeIndex;
        private Reference[] mSelectedRange;
    }


}
