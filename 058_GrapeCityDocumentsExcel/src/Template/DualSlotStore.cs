/*
 * Keeps two independent SlotStores, one for rows and one for columns, and forwards each call to
 * the matching one, so inserting or removing row slots never shifts column slots. Cells are
 * returned as SlotCursor views that read and write the store live.
 */
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class DualSlotStore
    {
        private SlotStore rowSlots = new SlotStore();
        private SlotStore columnSlots = new SlotStore();

        public SlotCursor GetRowCell(int index)
        {
            return rowSlots.GetCell(index);
        }

        public SlotCursor GetColumnCell(int index)
        {
            return columnSlots.GetCell(index);
        }

        public void InsertRowSlots(int index, int count)
        {
            rowSlots.InsertSlots(index, count);
        }

        public void RemoveRowSlots(int index, int count)
        {
            rowSlots.RemoveSlots(index, count);
        }

        public void InsertColumnSlots(int index, int count)
        {
            columnSlots.InsertSlots(index, count);
        }

        public void RemoveColumnSlots(int index, int count)
        {
            columnSlots.RemoveSlots(index, count);
        }
    }
}
