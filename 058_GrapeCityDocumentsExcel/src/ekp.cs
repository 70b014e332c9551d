using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A sheet's slicer caches as ISheetDrawingCollection.oi hands them out (SlicerCacheCollection3
    /// implements it). Members as the callers use them: Count, enumeration, Add and Remove.
    /// </summary>
    internal interface ekp : IEnumerable<SlicerCache4>
    {
        int Count { get; }

        SlicerCache4 Add(string name, string caption, string cacheName);

        bool Remove(SlicerCache4 item);
    }
}
