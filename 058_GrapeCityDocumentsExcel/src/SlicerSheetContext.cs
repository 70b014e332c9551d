/*
 * Holds the SlicerCache4 shapes placed on one worksheet and handles removing and copying them.
 * RemoveSlicerShape takes a slicer out of the sheet's list and out of the workbook's drawing
 * objects, and on request also removes the group shape that wraps it. CloneForWorksheet duplicates
 * every slicer into the target sheet's drawing context and renames copies where needed.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerSheetContext : IPivotCache2, ISheetDrawingCollection
    {
        private readonly Worksheet4 worksheet;

        private readonly SlicerCacheCollection3 slicers;

        public SlicerCacheCollection3 SlicerList => slicers;

        ekp ISheetDrawingCollection.oi => slicers;

        public Worksheet4 Worksheet => this.worksheet;

        public SlicerSheetContext(Worksheet4 worksheet)
        {
            this.worksheet = worksheet;

            slicers = new SlicerCacheCollection3(worksheet.Workbook);
        }

        public void RemoveSlicerShape(AutoShapeKind shape, bool removeShape)
        {
            SlicerList.Remove(shape as SlicerCache4);

            ((ShapeHostBase)this.worksheet.Workbook.DrawingObjects).RemoveEmptyShape(shape as SlicerCache4);

            if (removeShape)
            {
                var shapes = this.worksheet.Shapes as ShapeCollection2;

                foreach (var sapcc in shapes)
                {
                    // Only the first group shape whose Slicer is this shape is removed.
                    if (sapcc is GroupModel && (sapcc as GroupModel).Slicer == shape)
                    {
                        shapes.RemoveShape(sapcc);
                        break;
                    }
                }
            }
        }

        public SlicerSheetContext CloneForWorksheet(Worksheet4 target)
        {
            //* if two workbooks are the same workbook
            bool t = this.worksheet.Workbook == target.Workbook;

            DrawingContext jm = (DrawingContext)target.DrawingHost;

            SlicerSheetContext f = new SlicerSheetContext(target);
            for (int r = 0; r < this.SlicerList.Count; r++)
            {
                SlicerCache4 t2 = (SlicerCache4)this.SlicerList[r].Duplicate(jm);

                // Within the same workbook every copy gets the next slicer name. Across workbooks
                // the name is kept unless the target already has a shape with that name.
                if (t)
                {
                    t2.Name = jm.Shapes.NextSlicerName();
                }
                else
                {
                    if (jm.Shapes.FindShapeByName(t2.Name) != null)
                    {
                        t2.Name = jm.Shapes.NextSlicerName();
                    }
                }

                f.SlicerList.Add(t2);
            }

            return f;
        }
    }
}
