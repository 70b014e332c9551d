using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private SpreadShapesContainer drawingContainer;

        /// <summary>The sheet's drawing layer (its shapes), made on first use.</summary>
        public SpreadShapesContainer DrawingContainer => drawingContainer ?? (drawingContainer = new SpreadShapesContainer(this));

        private FarPoint.Win.Spread.Chart.SpreadChartCollection charts;

        /// <summary>The sheet's charts, made on first use.</summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public FarPoint.Win.Spread.Chart.SpreadChartCollection Charts => charts ?? (charts = new FarPoint.Win.Spread.Chart.SpreadChartCollection(this));

        /// <summary>Set while a designer destroys the sheet's charts, so that a destroyed chart is not taken off the list it is walking.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool IgnoreRemoveChartFromSheetView { get; set; }

        /// <summary>Set while the sheet's cells change in bulk: the charts do not follow the cells until it is cleared.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool StopUpdatingChartDataSource { get; set; }

        /// <summary>Set by the sheet's designer on a new or reset sheet (the grid reads it nowhere).</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool Rename { get; set; }

        /// <summary>The shape the note of the cell is shown in on the sheet, or null when it is shown in none.</summary>
        public PSShape GetCellNoteInternal(int row, int column)
        {
            foreach (object shape in DrawingContainer.ContainedObjects)
                if (shape is StickyNoteCommentBase note && note.Row == row && note.Column == column)
                    return note;
            return null;
        }

        /// <summary>The row of the cell whose note the shape shows.</summary>
        public int GetNoteRowIndex(StickyNoteCommentBase note) => note.Row;

        /// <summary>The column of the cell whose note the shape shows.</summary>
        public int GetNoteColumnIndex(StickyNoteCommentBase note) => note.Column;

        /// <summary>Takes the shape of the name out of the drawing layer; nothing when it holds none.</summary>
        public void RemoveShape(string name)
        {
            foreach (object shape in DrawingContainer.ContainedObjects)
            {
                if (shape is PSObject item && item.Name == name)
                {
                    DrawingContainer.ContainedObjects.Remove(shape);
                    Parent?.Invalidate();
                    return;
                }
            }
        }
    }
}
