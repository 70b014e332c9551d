using System.Windows.Forms;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        /// <summary>
        /// Starts cropping a picture of the active sheet (its bridged worksheet's drawing): <paramref name="picture"/>, or with null the
        /// first picture among the selected drawing objects; nothing when there is none. Right to left as the control is.
        /// </summary>
        public void StartCropping(IPicture picture)
        {
            WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Worksheet)ActiveSheet.AsWorksheet()).Drawing;
            // The drawing gives no processing objects (null) when nothing is selected.
            if (picture == null && drawing.GetProcessingDrawingObjects() is Shape[] shapes)
            {
                foreach (Shape shape in shapes)
                {
                    if (shape is GrapeCity.Spreadsheet.Drawing.Picture selected)
                    {
                        picture = selected;
                        break;
                    }
                }
            }
            if (picture != null)
                drawing.StartCropping(picture, RightToLeft == RightToLeft.Yes);
        }

        /// <summary>
        /// Scrolls the viewport so the shape's top left anchor cell is shown, at the nearest edge (the ribbon's note navigation
        /// calls it when the comment shape lies outside the viewport).
        /// </summary>
        public void ShowShape(Shape shape, int rowViewportIndex, int columnViewportIndex)
        {
            AnchorPoint start = shape.StartAnchorPoint;
            ShowCell(rowViewportIndex, columnViewportIndex, start.Row, start.Column, VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }
    }
}
