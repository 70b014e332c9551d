using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A workbook slicer cache as the workbook's slicer list (ShapeCollectionBase) holds it;
    /// SlicerCache3 implements it. og = the slicers that show it, afe = its copy for another workbook.
    /// </summary>
    internal interface ShapeItem
    {
        string Name { get; }

        /// <summary>The unique id of the table the cache reads, -1 when it reads pivot tables.</summary>
        int TableIndex { get; }

        ekp og { get; }

        ShapeItem afe(Workbook2 target);
    }

    /// <summary>
    /// The workbook's slicer caches (ShapeHostBase.Shapes); SlicerCacheCollection2 implements it.
    /// </summary>
    internal interface ShapeCollectionBase : System.Collections.Generic.IEnumerable<ShapeItem>
    {
        int Count { get; }

        ShapeItem this[int index] { get; set; }

        ShapeItem this[string name] { get; set; }

        void Add(ShapeItem item);

        bool Remove(ShapeItem item);

        void RemoveAt(int index);
    }

    /// <summary>
    /// The workbook's drawing objects (IWorkbook2.DrawingObjects): its slicer caches and the
    /// shared properties; SheetShapeContainer implements it.
    /// </summary>
    internal interface ShapeHostBase
    {
        ShapeCollectionBase Shapes { get; }

        System.Collections.Generic.Dictionary<string, string> Properties { get; set; }

        void RemoveEmptyShape(AutoShapeKind shape);
    }
}
