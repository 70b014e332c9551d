/*
 * Abstract base for drawable views that holds the owner view, transform, visibility and z
 * ordering. _render is the shared entry point and calls the overridable hooks in a fixed order.
 * Invisible views are skipped. A positive z-level is recorded in the context's list, which is
 * shared across the render. The view's own content is drawn inside a group only during the pass
 * for its z-level; in every other pass only its children are rendered. Hit testing and interface
 * queries return null unless a subclass overrides them.
 */
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    ///  图形类是封装Canvas上元素的基类，所有的图形类都必须从这个类派生。
    /// </summary>
    public abstract class _BaseView<TOwnerView> : IView, IQueryInterface where TOwnerView : IView
    {
        protected readonly TOwnerView _ownerView;

        /// <summary>
        /// New views start visible, untransformed, and at z-level 0 and z-index 0.
        /// </summary>
        public _BaseView(TOwnerView ownerView)
        {
            _transform = null;
            _visible = true;
            _ownerView = ownerView;
            _zLevel = 0;
            _zIndex = 0;
        }

        #region ISupportsTransform Members
        public IMatrix _transform { get; set; }
        #endregion

        #region ISupportsVisible Members

        public bool _visible
        {
            get;
            set;
        }

        #endregion

        #region ISupportsZLevel Members

        public int _zLevel
        {
            get;
            set;
        }

        #endregion

        #region ISupportsZIndex Members

        public int _zIndex
        {
            get;
            set;
        }
        #endregion

        #region Required Members

        protected virtual string _getClassName()
        {
            return null;
        }

        protected virtual IRegion _getClipping()
        {
            return null;
        }

        protected virtual void _drawView(IRender render, IRenderContext context)
        { }

        protected virtual void _renderChildren(IRender render, IRenderContext context) { }
        #endregion

       public IView _getOwnerView()
        {
            return _ownerView;
        }

        public virtual bool _isVisible()
        {
            return _visible;
        }

        public virtual void _render(IRender render, IRenderContext context)
        {
            // An invisible view also hides all of its children, because they are never rendered.
            if (!_isVisible()) return;

            // Level 0 is never added, and a level already in the list is not added again. A view
            // at level 2 rendered during the level-0 pass adds 2, so a later pass can draw it.
            if (_zLevel > 0 && context._zLevels.indexOf(_zLevel) == -1)
                context._zLevels.push(_zLevel);

            // Own content is drawn only when the view's level matches the level being rendered.
            if (_zLevel == context._currentZLevel)
            {
                render.drawGroup(_getClassName(), _getClipping(), _transform, (groupRender) =>
                {
                    _drawView(groupRender, context);
                    _renderChildren(render, context);
                });
            }
            else
            {
                // Children are still visited so that children whose level matches the current pass
                // are drawn, even when this view is not.
                _renderChildren(render, context);
            }

        }

        /// <summary>
        /// By default nothing is hit, whatever the point or level.
        /// </summary>
        public virtual HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            return null;
        }

        public virtual IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
