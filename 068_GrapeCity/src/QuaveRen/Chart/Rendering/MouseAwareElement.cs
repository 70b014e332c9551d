/*
 * Abstract element that can carry an optional mouse handler, null until assigned.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class MouseAwareElement : RenderElement
    {
        protected MouseAwareElement ()
        {
        }

        public IMouseHandler MouseHandler
        {
            get { return mouseHandler; }
            set { mouseHandler = value; }
        }

        private IMouseHandler mouseHandler = null;
    }
}
