/*
 * Orders layout columns by ascending left edge, through one shared instance whose constructor is
 * private.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
    class SortLayoutColumnsLeftToRightComparer : System.Collections.Generic.IComparer<LayoutColumn>
    {
        public static readonly SortLayoutColumnsLeftToRightComparer Singleton = new SortLayoutColumnsLeftToRightComparer();

        private SortLayoutColumnsLeftToRightComparer()
        {
        }

        public int Compare(LayoutColumn x, LayoutColumn y)
        {
            // Maps the float difference to its sign instead of casting it, so 0.3 against 0.1
            // gives 1 rather than truncating 0.2 to 0.
            float result = x.Position - y.Position;

            if (result < 0f)
                return -1;
            if (result > 0f)
                return 1;
            return 0;
        }
    }
}
