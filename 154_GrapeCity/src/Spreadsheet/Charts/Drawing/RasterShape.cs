/*
 * Shape that renders itself into a new drawing visual for copy-picture output. CopyPicture creates
 * the visual through the workbook set's factory and opens a stateless drawing context on it. It
 * gets the visual shape from GetOrDrawShape and draws it into the shape rectangle. It disposes the
 * context before returning the visual.
 */
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    class RasterShape : GrapeCity.Spreadsheet.Drawing.Shape
    {
        /// <summary>
        /// Passes null shape properties and, unlike the other constructor, leaves Selectable
        /// unchanged.
        /// </summary>
        public RasterShape() : base((GrapeCity.Spreadsheet.Drawing.ShapeProperties)null)
        {
        }

        public RasterShape(GrapeCity.Spreadsheet.Drawing.ShapeProperties shapeProperties, GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
            : base(shapeProperties, type)
        {
            Selectable = false;
        }

        internal override IDrawingVisual CopyPicture(GrapeCity.Spreadsheet.Drawing.CopyPictureFormat format, Workbook workbook, GrapeCity.Drawing.Rectangle shapeRect, GrapeCity.Drawing.IDrawingContext context, double scale, out GrapeCity.Drawing.Point bitmapOffset, out GrapeCity.Drawing.Size bitmapSize, GrapeCity.Spreadsheet.Drawing.WorksheetDrawing worksheetDrawing = null, bool ignoreApplyEffect = false, bool includeText = true)
        {
            WorkbookSet workbookSet = workbook.WorkbookSet;
            // Width and height are rounded up so the visual covers the whole rectangle; for
            // example, 10.2 by 5.5 gives an 11 by 6 visual.
            IDrawingVisual drawingVisual = workbookSet._factory.CreateDrawingVisual((int)System.Math.Ceiling(shapeRect.Width), (int)System.Math.Ceiling(shapeRect.Height), format, RequireCompatibleBitmap, this, false);
            IDrawingContext drawingContext = drawingVisual.RenderOpen(workbook, 0);
            drawingContext.Effectless = ignoreApplyEffect;
            drawingContext.Stateless = true;
            IVisualShape shape = GetOrDrawShape(workbook, drawingContext, shapeRect.Size);
            if (shape != null)
            {
                shape.Bounds = shapeRect;
                drawingContext.DrawVisualShape(shape, shapeRect);
            }
            // The context is disposed before the visual is returned. If GetOrDrawShape returned
            // null, nothing was drawn into the visual.
            drawingContext.Dispose();
            // The offset is always zero. The reported size is the unrounded rectangle size, so it
            // can be smaller than the visual's pixel size.
            bitmapOffset = new GrapeCity.Drawing.Point(0, 0);
            bitmapSize = new GrapeCity.Drawing.Size(shapeRect.Width, shapeRect.Height);
            return drawingVisual;
        }
    }
}
