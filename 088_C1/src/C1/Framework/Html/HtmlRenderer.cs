using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace C1.Framework.Html
{
    /// <summary>
    /// Caches one parsed HtmlElement and rebuilds it only when the text, font, width, direction or
    /// a non-null brush changes.
    /// </summary>
    internal class HtmlRenderer
    {
        string _htmlText;
        Font _font;
        Brush _brush;
        bool _rtl;
        private float _width;
        private HtmlElement _html;

        #region Object Model
        //--------------------------------------------------------------------------
        // Object Model

        // properties
        /// <summary>
        /// Gets or sets a value indicating whether the text direction is right to left.
        /// </summary>
        public bool Rtl
        {
            get { return _rtl; }
            set { _rtl = value; }
        }
        [DefaultValue(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool GeneratePdfTags { get; set; }
        // methods
        public void Layout(string text, Font font, Brush brush, float width)
        {
            // The width comes in points and is converted to 96 dpi pixels, so 72 points becomes 96
            // pixels. A width of zero or less means no width limit.
            LayoutInPixels(text, font, brush, width > 0 ? (int)(width * 96f / 72f + 0.5f) : -1);
        }
        public void LayoutInPixels(string text, Font font, Brush brush, int width)
        {
            // A null brush never forces a rebuild, so passing null keeps the cached brush.
            if (_html == null || text != _htmlText || font != _font || width != _width || ((brush != null && brush != _brush)))
            {
                // cache info
                _htmlText = text;
                _brush = brush;
                _font = font;
                _width = width;

                // prepare style
                Style style = CreateStyle(font, brush);

                // parse HTML into symbolic elements
                _html = new HtmlElement(style, text, _rtl, width);
                _html.GeneratePdfTags = this.GeneratePdfTags;

                // create graphics object to layout the elements 
                // (get from bitmap because the graphics from the
                // print preview accumulates errors every time we 
                // change the DPI).
                using (Bitmap bmp = new Bitmap(5, 5))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // layout the elements
                    if (width > 0)
                        _html.Width = (int)(width * g.DpiX / 96f + 0.5);
                    _html.Layout(g);
                }
            }
        }
        public void Layout(nint hdc, string text, Font font, Brush brush, float width, bool rtl = false)
        {
            int iwidth = width > 0 ? (int)(width * 96f / 72f + 0.5f) : -1;
            // Unlike LayoutInPixels, this overload also rebuilds when the direction changes, and
            // it stores rtl into the Rtl property.
            if (_html == null || text != _htmlText || font != _font || iwidth != _width || rtl != _rtl || ((brush != null && brush != _brush)))
            {
                // cache info
                _htmlText = text;
                _brush = brush;
                _font = font;
                _width = iwidth;
                _rtl = rtl;

                // prepare style
                Style style = CreateStyle(font, brush);

                // parse HTML into symbolic elements
                _html = new HtmlElement(style, text, _rtl, iwidth);
                _html.GeneratePdfTags = this.GeneratePdfTags;

                // layout the elements
                using (Graphics g = Graphics.FromHdc(hdc))
                {
                    _html.Layout(g);
                }
            }
        }
        /// <summary>
		/// Gets the current width required to render this object in pixels.
		/// </summary>
		public float Width
        {
            get { return _html.Width; }
        }
        /// <summary>
        /// Gets the current height required to render this item in pixels.
        /// </summary>
        public float Height
        {
            get { return _html.Height; }
        }

        // image output 
        public Image GetImage(RectangleF rc, int offset, out int frameBottom)
        {
            Metafile mfile = null;
            using (Bitmap bmp = new Bitmap(5, 5))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // convert points to device units
                float scale = g.DpiX / 96f;
                Size size = new Size((int)(rc.Width * scale + 0.5), (int)(rc.Height * scale + 0.5));
                Rectangle frame = new Rectangle(0, 0, size.Width, size.Height);
                frameBottom = offset + size.Height;

                // locate first break point between top and bottome
                int rcbreak = FindBreak(_html, offset, offset + size.Height);
                // A break at the offset itself is ignored, which keeps the slice from ending up
                // with zero height.
                if (rcbreak > offset)
                {
                    frameBottom = rcbreak;
                    size.Height = frameBottom - offset;
                }
                frame.Height = frameBottom - frame.Top - offset;

                // create enhanced metafile to render content with transparent background
                mfile = new Metafile(g.GetHdc(), frame, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
                using (Graphics mg = Graphics.FromImage(mfile))
                {
                    // set clip to render only this slice
                    mg.IntersectClip(frame);

                    // make a copy of the entire image
                    Rectangle all = new Rectangle(0, -offset, size.Width, size.Height + offset);

                    // render image
                    _html.Render(mg, all);
                }
                // The DC taken for the metafile reference must be released before the graphics
                // object is disposed.
                g.ReleaseHdc();
            }
            return mfile;
        }
        /// <summary>
        /// Returns the lowest cut line no lower than offsetBott, set by page-break styles below
        /// offsetTop, and moved up to the top of any leaf that the line would cut through.
        /// </summary>
        int FindBreak(Element e, int offsetTop, int offsetBott)
        {
            // find the break point that occurs closed to the offsetTop, 
            // but below it, and not through any elements
            if (e != null)
            {
                if (e.Style != null && e.Style.Flags != 0)
                {
                    Rectangle rcb = e.GetBounds(null);
                    if ((e.Style.Flags & StyleFlags.PageBreakBefore) != 0)
                    {
                        if (rcb.Top > offsetTop)
                            offsetBott = Math.Min(offsetBott, rcb.Top);
                    }
                    if ((e.Style.Flags & StyleFlags.PageBreakAfter) != 0)
                    {
                        if (rcb.Bottom > offsetTop)
                            offsetBott = Math.Min(offsetBott, rcb.Bottom);
                    }
                }

                if (e.HasChildren)
                {
                    foreach (Element child in e.Children)
                    {
                        offsetBott = Math.Min(offsetBott, FindBreak(child, offsetTop, offsetBott));
                    }
                }
                else
                {
                    // make sure we don't go through an element
                    Rectangle rcb = e.GetBounds(null);
                    // A leaf that straddles the cut pushes the cut up to the leaf's top. A leaf
                    // taller than the page is still split when its top is at or above offsetTop.
                    if (rcb.Top < offsetBott && rcb.Bottom > offsetBott)
                        offsetBott = Math.Min(offsetBott, rcb.Top);
                }
            }
            return offsetBott;
        }
        #endregion

        #region ** implementation

        Style CreateStyle(Font font, Brush brush)
        {
            return new Style() { Font = font, ForeBrush = brush, Clip = false };
        }
        #endregion
    }
}
