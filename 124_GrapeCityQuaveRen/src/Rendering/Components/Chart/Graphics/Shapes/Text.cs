using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    // Represents a text object.
    internal sealed class Text : Shape
    {
        private TextStyle style;
        private PointF anchorPoint;
        private string text;
        private Line boundLineStyle;
        private Backdrop boundFillStyle;

        #region Properties

        /// <summary>
        /// Gets or sets the styles used to format the text.
        /// </summary>
        public TextStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        /// <summary>
        /// Gets or sets the coordinates of the anchor point for the text.
        /// </summary>
        public PointF AnchorPoint
        {
            get { return anchorPoint; }
            set { anchorPoint = value; }
        }

        /// <summary>
        /// Gets or sets the text value.
        /// </summary>
        public string TextValue
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets outline style of the colored "outline" drawn around the text.
        /// </summary>
        public Line BoundLineStyle
        {
            get { return boundLineStyle; }
            set { boundLineStyle = value; }
        }

        /// <summary>
        /// Gets or sets fill style of the periphery of the text.
        /// </summary>
        public Backdrop BoundFillStyle
        {
            get { return boundFillStyle; }
            set { boundFillStyle = value; }
        }
        #endregion

        /// <summary>
        /// Draws the shape on the drawing device.
        /// </summary>
        /// <param name="d">The drawing device.</param>
        protected override void DrawInternal(DrawingDevice d)
        {
            // The bound line and fill styles are passed through unchanged, and the device decides
            // whether an outline or fill is drawn around the text.
            d.DrawText(Style, AnchorPoint, TextValue, BoundLineStyle, BoundFillStyle);
        }

        /// <summary>
        /// Initializes a new instance of the Text.
        /// </summary>
        /// <param name="style">The text style.</param>
        /// <param name="anchorPoint">The anchor point of the text.</param>
        /// <param name="textValue">The text.</param>
        public Text(TextStyle style, PointF anchorPoint, string textValue)
        {
            // All values are stored as given. The bound styles stay null unless they are set
            // afterwards.
            Style = style;
            AnchorPoint = anchorPoint;
            TextValue = textValue;
        }
    }
}
