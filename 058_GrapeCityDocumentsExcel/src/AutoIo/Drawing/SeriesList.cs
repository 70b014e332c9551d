/*
 * Wraps a read-only list of DataRange entries. ShapeProperties3 reaches it as the Secondary slot
 * of its DualLayout holder.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class SeriesList
    {
        private IReadOnlyList<DataRange> items;

        public IReadOnlyList<DataRange> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }
    }
}
