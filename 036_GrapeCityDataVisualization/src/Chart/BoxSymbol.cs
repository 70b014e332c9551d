/*
 * Renders a box symbol by drawing its rectangle shape from the shape's center and size, inside a
 * transform scope, with the symbol's optional matrix applied.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class BoxSymbol : Symbol, IBoxSymbol
    {
        private IRectangleShape _box;

        public IRectangleShape box
        {
            get { return _box; }
            private set { _box = value; }
        }

        public BoxSymbol(IRectangleShape box, IStyle style, IMatrix matrix, IRectangle rectangle) : base(style, matrix, rectangle)
        {
            _box = box;
        }

        public override void render(IRender render, IRenderContext context)
        {
            render.beginTransform();
            base.render(render, context);
            // Center minus half the size gives the top-left corner; center (10,10) with size 4x6
            // gives (8,7,4,6).
            render.drawRect(_box.center.x-_box.size.width/2,_box.center.y-_box.size.height/2 ,_box.size.width,_box.size.height, null,matrix);
            render.restoreTransform();
        }
    }
}
