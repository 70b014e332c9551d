using System;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>The view whose selection changed and the range now selected.</summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(SpreadView view, CellRange range)
        {
            View = view;
            Range = range;
        }

        public SpreadView View { get; }

        public CellRange Range { get; }
    }
}
