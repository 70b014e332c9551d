/*
 * Holds a text string with its style and position, and draws it through the renderer's DrawTextAt.
 */
using Line = GrapeCity.QuaveRen.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class TextLabel : ChartItem
    {
        private Shape2 _style;
        private System.Drawing.PointF _position;
        private string _text;
        /// <summary>
        /// Line and Backdrop are not set by the constructor, so they stay null until assigned and
        /// are passed to DrawTextAt as they are.
        /// </summary>
        private Line _line;
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop _backdrop;

        public Shape2 Style
        {
            get { return _style; }
            set { _style = value; }
        }

        public System.Drawing.PointF Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
        {
            get { return _backdrop; }
            set { _backdrop = value; }
        }

        /// <summary>
        /// Every field goes to the renderer unchanged; this item does no measuring or layout of its
        /// own.
        /// </summary>
        protected override void Render(ChartRendererBase renderer)
        {
            renderer.DrawTextAt(this.Style, this.Position, this.Text, this.Line, this.Backdrop);
        }

        public TextLabel(Shape2 style, System.Drawing.PointF position, string text)
        {
            Style = style;
            Position = position;
            Text = text;
        }
    }
}
