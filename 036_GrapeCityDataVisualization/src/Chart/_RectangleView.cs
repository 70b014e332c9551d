
/*
 * Rectangle-backed view whose rectangle starts as _Rectangle.ReadOnlyRect. _setRectangle stores a
 * clone, so later changes to the argument do not reach the view. The view counts as visible only
 * when height and width are both positive and the base check passes.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _RectangleView<TOwnerView> : _BaseView<TOwnerView>, IRectangleView where TOwnerView : IView
    {
        private IRectangle _rectangle;
        public _RectangleView(TOwnerView ownerView) : base(ownerView)
        {
            this._rectangle = _Rectangle.ReadOnlyRect;
        }

        public IRectangle _getRectangle()
        {
            return this._rectangle;
        }

        public void _setRectangle(IRectangle rectangle)
        {
            this._rectangle = rectangle.clone();
        }

        public override bool _isVisible()
        {
            var rect = this._getRectangle();
            if (rect.height <= 0)
            {
                return false;
            }
            if (rect.width > 0)
            {
                return base._isVisible();
            }
            return false;
        }
    }
}
