using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        private SpreadShapesContainer drawingContainer;

        /// <summary>The sheet's drawing layer (its shapes), made on first use.</summary>
        public SpreadShapesContainer DrawingContainer => drawingContainer ?? (drawingContainer = new SpreadShapesContainer(this));
    }
}
