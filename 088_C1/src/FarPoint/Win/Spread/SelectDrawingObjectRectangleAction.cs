using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Drawing;

namespace FarPoint.Win.Spread.Actions
{
    /// <summary>
    /// Lets the user draw the rectangle of a new drawing object on the control: the rectangle runs from
    /// where the left button goes down to where it comes up; Escape (or another button) cancels.
    /// Completed then tells the rectangle's corners as anchor points of the sheet's worksheet, and the
    /// shape of the kind asked for (made when the action starts, when createShape is set).
    /// </summary>
    public class SelectDrawingObjectRectangleAction : Action
    {
        private readonly AutoShapeType shapeType;
        private readonly Placement placement;
        private readonly bool createShape;
        private readonly bool allowChartTarget;
        private RalraNo spread;
        private SheetView origin;
        private Point start;
        private bool pressed;

        public SelectDrawingObjectRectangleAction(AutoShapeType shapeType, Placement placement, bool createShape, bool allowChartTarget)
        {
            this.shapeType = shapeType;
            this.placement = placement;
            this.createShape = createShape;
            this.allowChartTarget = allowChartTarget;
        }

        /// <summary>Raised when the rectangle is drawn or the drawing is cancelled.</summary>
        public event EventHandler<SelectDrawingObjectRectangleEventArgs> Completed;

        /// <summary>The shape the rectangle is drawn for (on the active sheet's worksheet); null without createShape.</summary>
        public IShape Shape { get; private set; }

        /// <summary>Starts drawing on the control of the view (a SpreadView) or on the control itself.</summary>
        public override void PerformAction(object sender)
        {
            spread = sender is SpreadView view ? view.Owner : (RalraNo)sender;
            origin = spread.ActiveSheet;
            if (createShape)
            {
                Shape shape = WorksheetDrawing.CreateNewShape(shapeType, (GrapeCity.Spreadsheet.Worksheet)origin.AsWorksheet(), false);
                shape.Placement = placement;
                Shape = shape;
            }
            spread.MouseDown += OnMouseDown;
            spread.MouseUp += OnMouseUp;
            spread.KeyDown += OnKeyDown;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                End(true, Point.Empty);
                return;
            }
            start = e.Location;
            pressed = true;
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (pressed && e.Button == MouseButtons.Left)
                End(false, e.Location);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                End(true, Point.Empty);
        }

        private void End(bool cancelled, Point end)
        {
            spread.MouseDown -= OnMouseDown;
            spread.MouseUp -= OnMouseUp;
            spread.KeyDown -= OnKeyDown;
            pressed = false;
            SheetView sheet = spread.ActiveSheet;
            AnchorPoint topLeft = default(AnchorPoint), bottomRight = default(AnchorPoint);
            object targetChart = null;
            if (!cancelled)
            {
                // Client points are measured from the sheet's first cell, in the sheet's unzoomed pixels.
                Point zero = spread.GetCellRectangle(0, 0).Location;
                WorksheetDrawing drawing = ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).Drawing;
                topLeft = drawing.MoveBy(AnchorPoint.Origin, Math.Min(start.X, end.X) - zero.X, Math.Min(start.Y, end.Y) - zero.Y);
                bottomRight = drawing.MoveBy(AnchorPoint.Origin, Math.Max(start.X, end.X) - zero.X, Math.Max(start.Y, end.Y) - zero.Y);
                if (allowChartTarget)
                    targetChart = ChartAt(drawing, topLeft);
            }
            Completed?.Invoke(this, new SelectDrawingObjectRectangleEventArgs(cancelled, Shape, topLeft, bottomRight, targetChart, origin, sheet));
        }

        /// <summary>The chart whose frame holds the point, or null.</summary>
        private static object ChartAt(WorksheetDrawing drawing, AnchorPoint point)
        {
            double x, y;
            AnchorPoint origin = AnchorPoint.Origin;
            drawing.GetDistance(ref origin, ref point, out x, out y);
            IShapes shapes = drawing;
            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes[i] is GraphicFrame frame && frame.Type == ShapeType.Chart)
                {
                    GrapeCity.Drawing.Rectangle bounds = drawing.GetRectangle(null, frame, 1, 1, true);
                    if (x >= bounds.X && y >= bounds.Y && x <= bounds.X + bounds.Width && y <= bounds.Y + bounds.Height)
                        return frame.GraphicObject;
                }
            }
            return null;
        }
    }

    /// <summary>Provides data for <see cref="SelectDrawingObjectRectangleAction.Completed"/>.</summary>
    public class SelectDrawingObjectRectangleEventArgs : EventArgs
    {
        public SelectDrawingObjectRectangleEventArgs(bool cancelled, IShape shape, AnchorPoint topLeft, AnchorPoint bottomRight, object targetChart, SheetView originSheetView, SheetView sheetView)
        {
            Cancelled = cancelled;
            Shape = shape;
            TopLeft = topLeft;
            BottomRight = bottomRight;
            TargetChart = targetChart;
            OriginSheetView = originSheetView;
            SheetView = sheetView;
        }

        /// <summary>Whether the user cancelled the drawing (the corners are then empty).</summary>
        public bool Cancelled { get; }

        public IShape Shape { get; }

        public AnchorPoint TopLeft { get; }

        public AnchorPoint BottomRight { get; }

        /// <summary>The chart the rectangle was started over, or null.</summary>
        public object TargetChart { get; }

        /// <summary>The sheet that was active when the drawing started.</summary>
        public SheetView OriginSheetView { get; }

        /// <summary>The sheet the rectangle was drawn on.</summary>
        public SheetView SheetView { get; }
    }
}
