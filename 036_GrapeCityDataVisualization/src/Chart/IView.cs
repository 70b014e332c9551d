/*
 * Declares the visibility and emptiness queries shared by chart views, plus a render template for
 * views that produce an element. For a visible view, _render runs layout, creates the element,
 * applies its attributes and renders children, in that order. A hidden view returns null and skips
 * every step.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IView : IQueryInterface
    {
        bool _isVisible();

        bool _isEmpty();
    }

    //intention: this interface is used to easily find view whose element is not null and visible
    public interface IElementView : IView
    {
    }

    public abstract class _BaseRenderView<TOwnerView> : _BaseView<TOwnerView> where TOwnerView : IView
    {
        protected _BaseRenderView(TOwnerView ownerView)
            : base(ownerView)
        {
        }

        /// <summary>
        /// Children are rendered only after this view's element has been created and given its
        /// attributes, and layout always runs before the element is created.
        /// </summary>
        public virtual IElement _render(IRender render, IRenderContext context)
        {
            if (_isVisible())
            {
                this._layout(render, context);

                IElement element = this._createElement(render);
                this._setAllAttributes(element, context);

                this._renderChildren(render, context);
                return element;
            }
            else
            {
                return null;
            }
        }

        protected virtual void _layout(IRender render, IRenderContext context)
        {
        }

        protected abstract IElement _createElement(IRender render);

        protected virtual void _setAllAttributes(IElement element, IRenderContext context)
        {
            this._setElementIfExist(element);
        }

        private void _setElementIfExist(IElement element)
        {
            if (this._isElementExist())
            {
                //need to call setElement since an element may be initially null
                this._setElement(element);
            }
        }

        protected abstract void _setElement(IElement element);

        /// <summary>
        /// An override that returns false makes _setAllAttributes skip _setElement, so the new
        /// element is never handed to this view.
        /// </summary>
        protected virtual bool _isElementExist()
        {
            return true;
        }

        protected virtual void _renderChildren(IRender render, IRenderContext context)
        {
        }
    }
}
