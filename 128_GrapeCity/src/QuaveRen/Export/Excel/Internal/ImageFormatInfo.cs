/*
 * Holds the drawing settings for one exported image: the outer and image rectangles, an optional
 * background color, the outline width, color and style, and a hyperlink. ImagePageItem reads these
 * when it places the picture and writes the shrunken outer rectangle back.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System.Drawing;

    using GrapeCity.QuaveRen.Document.Section;

    internal class ImageFormatInfo
    {
		#region private
		private RectangleF _outBounds;
        private RectangleF _imageBounds;
        Color _backColor;
        /// <summary>
        /// Tells whether BackColor applies at all; BackColor alone starts as transparent.
        /// </summary>
        private bool _hasBackColor;
        /// <summary>
        /// Stored only; nothing here derives it from OutBounds.
        /// </summary>
        private bool _hasOutBounds;

        private int _lineWidth;
        private Color _lineColor;
        private PenStyles _lineStyle;
        private string _hyperlink;
		#endregion



		#region private functions
		private void Init()
		{
            // Only these four fields get explicit defaults; the others keep their type defaults.
            _outBounds = new RectangleF();
            _backColor = Color.Transparent;
            _hasBackColor = false;
            _hasOutBounds = false;
		}
		#endregion

		#region public functions
		public ImageFormatInfo()
		{
			Init();
		}
#endregion

		#region public  properites

        public string Hyperlink
        {
            // Never returns null; an unset or null link reads as empty.
            get { return _hyperlink == null ? string.Empty : _hyperlink; }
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

		/// <summary>
		/// Die Ausdehnung des Bildes, gemessen in Zoll.
		/// </summary>
		public RectangleF OutBounds
		{
			get { return _outBounds; }
			set { _outBounds = value; }
		}
		/// <summary>
		/// Die Ausdehnung des Bildes, gemessen in Zoll.
		/// </summary>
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
		#endregion

	}

    
}
