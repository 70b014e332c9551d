/*
 * Points at one fixed index of a SlotStore and reads or writes that slot live, holding no copy.
 * After slots are inserted or removed, it refers to whatever slot then sits at that index; unset
 * slots read as 0.0 or null.
 */
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class SlotCursor
    {
        private SlotStore store;
        private int index;

        public double Number
        {
            get
            {
                return this.store.GetNumber(this.index);
            }
            set
            {
                this.store.SetNumber(this.index, value);
            }
        }

        public object Value
        {
            get
            {
                return this.store.GetObject(this.index);
            }
            set
            {
                this.store.SetObject(this.index, value);
            }
        }

        public SlotCursor(SlotStore store, int index)
        {
            this.store = store;
            this.index = index;
        }
    }
}
