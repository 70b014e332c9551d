/*
 * Holds the drawing settings for one image in an Excel export section: outer and image rectangles,
 * an optional background color, a border line's width, color and style, and a hyperlink. Each
 * property reads and writes its own private field. The two flags are set separately from their
 * values, so assigning BackColor or OutBounds leaves the flags false.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
    internal class ImageFormat
    {
        private RectangleF _outBounds;
        private RectangleF _imageBounds;
        private Color _backColor;
        private bool _hasBackColor;
        private bool _hasOutBounds;
        private int _lineWidth;
        private Color _lineColor;
        private PenStyles _lineStyle;
        private string _hyperlink;

        public ImageFormat()
        {
            Init();
        }

        /// <summary>
        /// Starts with an empty outer rectangle, a transparent background and both flags false. The
        /// image bounds, line settings and hyperlink keep their zero or null defaults.
        /// </summary>
        private void Init()
        {
            _outBounds = new RectangleF();
            _backColor = Color.Transparent;
            _hasBackColor = false;
            _hasOutBounds = false;
        }

        public string Hyperlink
        {
            // A hyperlink that was never set, or was set to null, reads as an empty string.
            get
            {
                if(_hyperlink == null)
                {
                    return string.Empty;
                }
                return _hyperlink;
            }
            set { _hyperlink = value; }
        }

        public PenStyles LineStyle
        {
            get { return _lineStyle; }
            set { _lineStyle = value; }
        }

        public int LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
        }

        public Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        public RectangleF OutBounds
        {
            get { return _outBounds; }
            set
            {
                _outBounds = value;
            }
        }

        public RectangleF ImageBounds
        {
            get { return _imageBounds; }
            set { _imageBounds = value; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public bool HasBackColor
        {
            get { return _hasBackColor; }
            set { _hasBackColor = value; }
        }

        public bool HasOutBounds
        {
            get { return _hasOutBounds; }
            set { _hasOutBounds = value; }
        }
    }
}
