/*
 * Drawable element with a text style; each instance gets its own TextStyle2 at construction, and
 * the setter also accepts null.
 */
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class StyledElement : DrawableElement
    {
        protected StyledElement ()
        {
            Style = new TextStyle2();
        }

        public TextStyle2 Style
        {
            get { return style; }
            set { style = value; }
        }
        private TextStyle2 style;
    }
}
