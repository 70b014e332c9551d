/*
 * Static helpers that reach a chart view's owning control and its companion objects by asking the
 * view for its "controlAsOwnerModel" interface. Four of the helpers return one member of that
 * model (control, DOM element manager, element event handler proxy, host element proxy), or null
 * when the view does not expose the interface. The render helper builds on the control lookup,
 * following control to graphics render to default surface render to its render, and returns null
 * if the control or the graphics render is missing.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _DvViewUtility
    {
        public static IControl _control(IDvView view)
        {
            var m = view.queryInterface("controlAsOwnerModel") as IControlAsOwnerModel;
            if (m != null)
            {
                return m._control;
            }

            return null;
        }

        public static IDomElementManager _domManager(IDvView view)
        {
            var m = view.queryInterface("controlAsOwnerModel") as IControlAsOwnerModel;
            if (m != null)
            {
                return m._domElementManager;
            }

            return null;
        }

        public static IElementEventHandlerProxy _elementEventHandlerProxy(IDvView view)
        {
            var m = view.queryInterface("controlAsOwnerModel") as IControlAsOwnerModel;
            if (m != null)
            {
                return m._elementEventHandlerProxy;
            }

            return null;
        }

        public static IElementProxy _elementProxy(IDvView view)
        {
            var m = view.queryInterface("controlAsOwnerModel") as IControlAsOwnerModel;
            if (m != null)
            {
                return m._hostElementProxy;
            }

            return null;
        }

        /// <summary>
        /// Returns null both when the view has no owner model and when the control has no graphics
        /// render; the default surface render is used without a null check.
        /// </summary>
        public static IRender _render(IDvView view)
        {
            var c = _control(view);

            if (c == null)
                return null;

            var gr = c._graphicsRender();
            if (gr != null)
            {
                return gr.defaultSurfaceRender()._render();
            }

            return null;
        }
    }
}
