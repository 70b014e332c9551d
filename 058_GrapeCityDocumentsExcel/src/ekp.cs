using System.Collections;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A sheet's slicers as ISheetDrawingCollection.oi and ShapeItem.og hand them out
    /// (SlicerCacheCollection3 implements it). Members as the callers use them: Count, enumeration
    /// (of SlicerCache4), Add and Remove.
    /// </summary>
    internal interface ekp : IEnumerable
    {
        int Count { get; }

        void Add(AutoShapeKind item);

        AutoShapeKind Add(string name, string caption, string cacheName);

        bool Remove(AutoShapeKind item);
    }
}
