/*
 * Draws an outline the size of the item from four lines in one colour, rebuilt on each layout
 * update; PageContent sizes it to the row header width and column header height, covering the
 * corner where the two header strips meet.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class GridFrame : ViewModelItem
    {
        private readonly Color2 lineColor = Color2.w;

        protected override void OnUpdateLayout()
        {
            DrawingContainer container = new DrawingContainer();
            container.Elements.Add(new LineShape(0, 0, this.Width, 0, this.lineColor));
            container.Elements.Add(new LineShape(0, this.Height, this.Width, this.Height, this.lineColor));
            container.Elements.Add(new LineShape(0, 0, 0, this.Height, this.lineColor));
            container.Elements.Add(new LineShape(this.Width, 0, this.Width, this.Height, this.lineColor));
            this.Content = container;
        }
    }
}
