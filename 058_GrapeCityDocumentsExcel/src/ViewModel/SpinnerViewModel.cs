/*
 * Presents a spinner form control as a grid of two splitter buttons, each holding a triangle arrow
 * centred in its own small grid. Initialize builds this tree once, from the constructor, and
 * ContentRoot returns the outer grid to the base class. ReadControlState only defers to the base,
 * and ApplyVisualState does nothing, so the spinner's look does not depend on the control's state
 * in this class.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SpinnerViewModel : TypedFormControl<GrapeCity.Documents.Excel.Forms.ISpinner>
    {
        private ElementLayout.GridPanel grid;
        private ElementLayout.SplitterElement upperButton;
        private ElementLayout.TriangleElement upperArrow;
        private ElementLayout.GridPanel upperGrid;
        private ElementLayout.SplitterElement lowerButton;
        private ElementLayout.TriangleElement lowerArrow;
        private ElementLayout.GridPanel lowerGrid;

        public SpinnerViewModel(GrapeCity.Documents.Excel.Forms.ISpinner control, DoubleRect bounds, IValueFactory valueFactory, PageSettings pageSettings, FontStyle2 font) : base(control, bounds, valueFactory, pageSettings, font)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // Two Star2 entries are added to grid.Background; lowerButton is put at index 1 with
            // SetRow while upperButton keeps the position it has without SetRow.
            grid = new ElementLayout.GridPanel();
            grid.Background.Add(ElementLayout.GridLength.Star2);
            grid.Background.Add(ElementLayout.GridLength.Star2);
            upperButton = new ElementLayout.SplitterElement() { Content = ElementLayout.Orientation.Vertical };
            ((ElementLayout.LayoutPanel)grid).Children.Add(upperButton);
            lowerButton = new ElementLayout.SplitterElement() { Content = ElementLayout.Orientation.Vertical };
            ElementLayout.GridPanel.SetRow(lowerButton, 1);
            ((ElementLayout.LayoutPanel)grid).Children.Add(lowerButton);
            // The upper arrow is built with PointsDown true and the lower one with PointsDown
            // false; both are centred in both directions.
            this.upperArrow = new ElementLayout.TriangleElement() { PointsDown = true, HorizontalPlacement = ElementLayout.HorizontalAlignment.Center, VerticalPlacement = ElementLayout.VerticalAlignment.Center };
            this.upperGrid = this.CreateArrowGrid(this.upperArrow);
            ((ElementLayout.ContentWrapper<ElementLayout.LayoutElement>)upperButton).Content = this.upperGrid;
            lowerArrow = new ElementLayout.TriangleElement() { PointsDown = false, HorizontalPlacement = ElementLayout.HorizontalAlignment.Center, VerticalPlacement = ElementLayout.VerticalAlignment.Center };
            lowerGrid = this.CreateArrowGrid(lowerArrow);
            ((ElementLayout.ContentWrapper<ElementLayout.LayoutElement>)lowerButton).Content = lowerGrid;
        }

        /// <summary>
        /// Builds a grid with three entries in Background and three in Children (Star2, a star
        /// length of 2, Star2) and places the arrow at index 1 in both directions, the middle entry
        /// of each list.
        /// </summary>
        private ElementLayout.GridPanel CreateArrowGrid(ElementLayout.LayoutElement arrow)
        {
            ElementLayout.GridPanel arrowGrid = new ElementLayout.GridPanel();
            // The same center value is added to both lists.
            ElementLayout.GridLength center = new ElementLayout.GridLength(ElementLayout.GridUnitType.Star, 2);
            arrowGrid.Background.Add(ElementLayout.GridLength.Star2);
            arrowGrid.Background.Add(center);
            arrowGrid.Background.Add(ElementLayout.GridLength.Star2);
            arrowGrid.Children.Add(ElementLayout.GridLength.Star2);
            arrowGrid.Children.Add(center);
            arrowGrid.Children.Add(ElementLayout.GridLength.Star2);
            ElementLayout.GridPanel.SetColumn(arrow, 1);
            ElementLayout.GridPanel.SetRow(arrow, 1);
            ((ElementLayout.LayoutPanel)arrowGrid).Children.Add(arrow);
            return arrowGrid;
        }

        protected override ElementLayout.LayoutElement ContentRoot
        {
            get
            {
                return grid;
            }
        }

        protected override void ApplyVisualState()
        {
        }

        protected override void ReadControlState()
        {
            base.ReadControlState();
        }
    }
}
