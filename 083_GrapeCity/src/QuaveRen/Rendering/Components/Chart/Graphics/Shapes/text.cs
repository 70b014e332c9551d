/*
 * A text label shape: style, anchor point, string and optional bounding line and fill styles, all
 * handed to a single device DrawText call.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Text : Shape
    {
        #region Constructors

        public Text(TextStyle style, PointF anchorPoint, string textValue)
        {
            Style = style;
            AnchorPoint = anchorPoint;
            TextValue = textValue;
        }

        #endregion

        #region Private Fields 

        private TextStyle style;

        private PointF anchorPoint;

        private string text;
        /// <summary>
        /// The constructor does not set the bound styles, so they stay null until assigned and
        /// reach DrawText as they are.
        /// </summary>
        private Line boundLineStyle;
        private Backdrop boundFillStyle;

        #endregion Private Fields 

        #region Properties
        public TextStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        public PointF AnchorPoint
        {
            get { return anchorPoint; }
            set { anchorPoint = value; }
        }

        public string TextValue
        {
            get { return text; }
            set { text = value; }
        }

        public Line BoundLineStyle
        {
            get { return boundLineStyle; }
            set { boundLineStyle = value; }
        }
        public Backdrop BoundFillStyle
        {
            get { return boundFillStyle; }
            set { boundFillStyle = value; }
        }

        #endregion Properties

        #region Protected Fields

        protected override void DrawInternal(DrawingDevice d)
        {
            // Properties are read at draw time, so changes made after construction affect the next
            // draw.
            d.DrawText(Style, AnchorPoint, TextValue, BoundLineStyle, BoundFillStyle);
        }

        #endregion Protected Fields 
    }
}
