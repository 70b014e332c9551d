using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections.Generic;
using C1.Framework;
using System.Windows.Forms;

/// <summary>
/// Enhanced PrintDocument implementation that prints Elements at paper
/// size with automatic scaling, margins, headers/footers and automatic pagination.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[ToolboxItem(false)]
internal class ElementPrintDocument : PrintDocument
{
    // private members
    private Element _content;
    private Element _layout;
    private Element _header;
    private Element _footer;
    private SizeUnit _scaleMode;
    private int _paginateIndex;
    private List<Rectangle> _paginateRects;
    /// <summary>
    /// Small bitmap that only provides a Graphics for measuring and for metafile creation outside
    /// page events.
    /// </summary>
    private Bitmap _bitmap = new Bitmap(10, 10);

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementPrintDocument"/> class.
    /// </summary>
    /// <param name="content">The content to print.</param>
    /// <param name="header">The header to print.</param>
    /// <param name="footer">The footer to print.</param>
    public ElementPrintDocument(Element content, Element header, Element footer)
    {
        this.Content = content;
        this.Header = header;
        this.Footer = footer;
        this.ScaleMode = SizeUnit.Point;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementPrintDocument"/> class.
    /// </summary>
    /// <param name="content">The content to print.</param>
    public ElementPrintDocument(Element content)
        : this(content, null, null)
    {
    }

    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>
    /// The content to print.
    /// </value>
    public Element Content
    {
        get { return _content; }
        set { _content = value; }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public Element Header
    {
        get { return _header; }
        set { _header = value; }
    }

    /// <summary>
    /// Gets or sets the footer.
    /// </summary>
    /// <value>
    /// The footer.
    /// </value>
    public Element Footer
    {
        get { return _footer; }
        set { _footer = value; }
    }

    /// <summary>
    /// Gets or sets the scale mode.
    /// </summary>
    /// <value>
    /// The scale mode.
    /// </value>
    [DefaultValue(SizeUnit.Point)]
    public SizeUnit ScaleMode
    {
        get { return _scaleMode; }
        set { _scaleMode = value; }
    }

    /// <summary>
    /// Called before printing begins.
    /// </summary>
    /// <param name="e">The <see cref="PrintEventArgs"/> instance containing the event data.</param>
    protected override void OnBeginPrint(PrintEventArgs e)
    {
        _paginateIndex = 0;
        // Printing is cancelled before any page when there is no content.
        e.Cancel = _content == null;
        base.OnBeginPrint(e);
    }

    /// <summary>
    /// Called when after printing ends.
    /// </summary>
    /// <param name="e">The <see cref="PrintEventArgs"/> instance containing the event data.</param>
    protected override void OnEndPrint(PrintEventArgs e)
    {
        _paginateRects = null;
        _paginateIndex = 0;
        base.OnEndPrint(e);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Drawing.Printing.PrintDocument.PrintPage" /> event. It is called before a page prints.
    /// </summary>
    /// <param name="e">The <see cref="PrintPageEventArgs"/> instance containing the event data.</param>
    protected override void OnPrintPage(PrintPageEventArgs e)
    {
        base.OnPrintPage(e);

        // cancel if someone set e.Cancel 
        if (_content == null || e.Cancel)
        {
            e.HasMorePages = false;
            return;
        }

        // get margin bounds and header/footer sizes
        if (_paginateIndex == 0)
        {
            // prepare everything
            UpdateLayout(e);
        }
        if (_paginateRects == null || _paginateIndex < 0 || _paginateIndex >= _paginateRects.Count)
        {
            e.HasMorePages = false;
            return;
        }

        // Print
        var bounds = _paginateRects[_paginateIndex];
        using (Image image = GetImage(_layout, bounds))
        {
            if (image != null)
            {
                PrintElement(e, image);
            }
            _paginateIndex++;
            // Printing stops early when an image could not be produced.
            e.HasMorePages = _paginateIndex < _paginateRects.Count && image != null;
        }
    }

    // image may be resized to fit
    private void PrintElement(PrintPageEventArgs e, Image image)
    {
        // get the margin bounds
        Rectangle marginBounds = GetMarginBounds(e);

        // print header and footer
        if (_header != null)
        {
            Rectangle rcHeaderBounds = e.MarginBounds;
            rcHeaderBounds.Height = _header.Height;

            DrawHeaderFooter(e.Graphics, _header, rcHeaderBounds);
        }
        if (_footer != null)
        {
            Rectangle rcFooterBounds = e.MarginBounds;
            rcFooterBounds.Y = rcFooterBounds.Bottom - _footer.Height;
            rcFooterBounds.Height = _footer.Height;

            DrawHeaderFooter(e.Graphics, _footer, rcFooterBounds);
        }

        // scale to fit rectangle
        float scale = Math.Min((float)marginBounds.Height / image.Height, (float)marginBounds.Width / image.Width);
        // Images are only shrunk, never enlarged; for example a 2000-pixel-wide image in a
        // 1000-pixel-wide area is drawn at half size.
        if (scale < 1)
        {
            marginBounds.Width = (int)Math.Ceiling(image.Width * scale);
            marginBounds.Height = (int)Math.Ceiling(image.Height * scale);
        }
        else
        {
            marginBounds.Size = image.Size;
        }

        // and print it...
        e.Graphics.DrawImage(image, marginBounds);
    }

    // draw an element in a graphics with clipping (header and footer)
    private void DrawHeaderFooter(Graphics graphics, Element element, Rectangle clip)
    {
        // Update HeaderFooter fields
        element = element.Clone();
        // Page numbers are 1-based for display.
        UpdateHeaderFooterFields(element, "[page]", _paginateIndex + 1);
        // Assumes the page rectangles have already been built, so the page count is known.
        UpdateHeaderFooterFields(element, "[pages]", _paginateRects.Count);
        UpdateHeaderFooterFields(element, "[date]", DateTime.Today.ToShortDateString());
        UpdateHeaderFooterFields(element, "[time]", DateTime.Now.ToShortTimeString());
        UpdateHeaderFooterFields(element, "[document]", DocumentName);

        using (Image image = GetImage(element))
        {
            graphics.DrawImage(image, clip);
        }
    }

    // update header/footer tokens recursively.
    private void UpdateHeaderFooterFields(Element element, string token, object value)
    {
        // Text elements are treated as leaves; their children are not searched.
        if (element is TextElement)
        {
            var textElement = (TextElement)element;
            if (textElement.Text.IndexOf(token) > -1)
            {
                textElement.Text = textElement.Text.Replace(token, value.ToString());
                textElement.SetDirty(true);
            }
        }
        else if (element.HasChildren)
        {
            foreach (Element child in element.Children)
            {
                UpdateHeaderFooterFields(child, token, value);
            }
        }
    }

    // calculates the rectangle that corresponds to hard printer margins.
    // elements should be printed inside these margins.
    private Rectangle GetMarginBounds(PrintPageEventArgs e)
    {
        // initialize field
        Rectangle marginBounds = e.MarginBounds;
        if (this.Header != null || this.Footer != null)
        {
            // measure elements so we are sure we know their sizes
            using (Graphics graphics = CreateGraphics())
            {
                // update header/footer size and margins
                if (this.Header != null)
                {
                    // Headers and footers are laid out at the full margin width, so their heights
                    // reflect text wrapping.
                    this.Header.Width = marginBounds.Width;
                    this.Header.Layout(graphics);
                    int def = this.Header.Height;
                    marginBounds.Y += def;
                    marginBounds.Height -= def;
                }
                if (this.Footer != null)
                {
                    this.Footer.Width = marginBounds.Width;
                    this.Footer.Layout(graphics);
                    int def = this.Footer.Height;
                    marginBounds.Height -= def;
                }
            }
        }

        // done
        return marginBounds;
    }

    // update the layout element and calculate the page rectangles
    // given the element size and the margin bounds.
    private void UpdateLayout(PrintPageEventArgs e)
    {
        // get the margin bounds
        Rectangle marginBounds = GetMarginBounds(e);

        // In percent mode the clone is laid out at page width, so the content reflows to fit
        // instead of being scaled.
        if (this.ScaleMode == SizeUnit.Percent)
        {
            // clone the content so we can count pages without
            // disturbing the original (scroll bars, for example)
            _layout = _content.Clone();
            _layout.Width = marginBounds.Width;
        }
        else // use current content
        {
            _layout = _content;
        }

        // measure this element
        Rectangle rcc;
        if (_layout.IsDirty)
        {
            using (Graphics graphics = CreateGraphics())
            {
                _layout.SetDirty();
                _layout.Layout(graphics);
            }
        }

        rcc = new Rectangle(Point.Empty, _layout.Size);

        switch (ScaleMode)
        {
            case SizeUnit.Point:
                if (rcc.Width > marginBounds.Width)
                {
                    // In point mode a wider content enlarges the page area proportionally; for
                    // example content 1500 wide on a 1000-wide margin gives a factor of 1.5, which
                    // also enlarges the height used for page breaks.
                    float scale = (float)rcc.Width / marginBounds.Width;
                    marginBounds.Width = (int)Math.Ceiling(marginBounds.Width * scale);
                    marginBounds.Height = (int)Math.Ceiling(marginBounds.Height * scale);
                }
                break;
            case SizeUnit.Inch:
                // In inch mode the whole content becomes a single page, which PrintElement then
                // shrinks to fit.
                marginBounds = rcc;
                break;
        }

        // calculate paginated elements
        List<int> paginateRectsTop = new List<int>();
        int paginateTop = 0;
        // Builds the list of page-break offsets; N+1 offsets define N page bands, and an empty
        // content yields a single offset and no pages.
        for (paginateRectsTop.Add(paginateTop); paginateTop < rcc.Height; )
        {
            int height = this.Paginate(_layout, paginateTop, marginBounds.Height);
            paginateTop += height;
            paginateRectsTop.Add(paginateTop);
        }

        // calculate paginated elements
        List<int> paginateRectsLeft = new List<int>();
        int paginateLeft = 0;
        paginateRectsLeft.Add(paginateLeft);
        while (paginateLeft < rcc.Width)
        {
            int width = this.PaginateHorizented(this._layout, paginateLeft, marginBounds.Width);
            paginateLeft += width;
            paginateRectsLeft.Add(paginateLeft);
        }

        // build paginate rectangles
        _paginateRects = new List<Rectangle>();

        //Stop the pagination if there is nothing more to print.
        for (int i = 0; i < paginateRectsTop.Count - 1; i++)
        {
            for (int j = 0; j < paginateRectsLeft.Count - 1; j++)
            {

                Rectangle rect = new Rectangle(paginateRectsLeft[j], paginateRectsTop[i], paginateRectsLeft[j + 1] - paginateRectsLeft[j], paginateRectsTop[i + 1] - paginateRectsTop[i]);
                //Check if there is relavent content inside this rectangle. If there is any content in this rectangle, add this rect to print rectangle list, otherwise skip this rect.
                if (ElementPainter(rect, _layout))
                {
                    _paginateRects.Add(rect);
                }
            }
        }
    }

    // get an image from the element by printing it to a metafile
    private Image GetImage(Element element, Rectangle clip)
    {
        using (Graphics graphics = this.CreateGraphics())
        {
            IntPtr value = graphics.GetHdc();
            Rectangle frameRect = new Rectangle(Point.Empty, clip.Size);
            // The metafile is tied to the device context of the measuring bitmap and framed in
            // pixels at the clip size.
            Metafile metafile = new Metafile(value, frameRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);

            using (Graphics tempGraphics = Graphics.FromImage(metafile))
            {
                // Shifts the drawing so the clip's top-left corner lands at the metafile origin,
                // and limits drawing to the clip.
                tempGraphics.TranslateTransform(-clip.X, -clip.Y);
                tempGraphics.IntersectClip(clip);

                element.Render(tempGraphics, new Rectangle(Point.Empty, element.Size));
            }
            // The device context must be released once the metafile is created and drawn, before
            // the Graphics is disposed.
            graphics.ReleaseHdc(value);

            // The caller owns the returned metafile and must dispose it.
            return metafile;
        }
    }

    // prints an image to the graphics device
    private Image GetImage(Element element)
    {
        return GetImage(element, new Rectangle(Point.Empty, element.Size));
    }

    // creates a graphics object that we can use on OnBeginPrint event
    private Graphics CreateGraphics()
    {
        return Graphics.FromImage(_bitmap);
    }

    // check for widgets intersecting the bottom of the pagination area
    // and move pagination up to ensure they don't appear in next page
    private int Paginate(Element content, int pos, int def)
    {
        List<Element> intersect = GetIntersectElements(content, pos + def);
        if (intersect.Count > 0)
        {
            int siteTop = pos + def;
            foreach (Element elem in intersect)
            {
                Rectangle rc = elem.GetBounds(content);
                siteTop = Math.Min(siteTop, rc.Y);
            }
            // Moves the break up to the top of the straddling elements only when this keeps more
            // than half the page and lowers the number of elements cut; for example with pos 0, a
            // page height of 1000 and an element starting at 800, the page becomes 800 tall.
            if (siteTop > pos + def / 2 && GetIntersectElements(content, siteTop).Count < intersect.Count)
            {
                def = siteTop - pos;
            }
        }
        return def;
    }

    // check for widgets intersecting the right of the pagination area
    // and move pagination left to ensure they don't appear in next page
    private int PaginateHorizented(Element content, int pos, int def)
    {
        List<Element> intersect = GetIntersectWidthElements(content, pos + def);
        if (intersect.Count > 0)
        {
            int siteLeft = pos + def;
            foreach (Element elem in intersect)
            {
                Rectangle rc = elem.GetBounds(content);
                siteLeft = Math.Min(siteLeft, rc.X);
            }
            // Same rule as Paginate, applied to the right edge of the page.
            if (siteLeft > pos + def / 2 && GetIntersectWidthElements(content, siteLeft).Count < intersect.Count)
            {
                def = siteLeft - pos;
            }
        }
        return def;
    }

    private List<Element> GetIntersectElements(Element content, int y)
    {
        List<Element> list = new List<Element>();
        ElementsVertical(list, content, content, y);
        return list;
    }

    // return elements that intersect the given vertical position
    void ElementsVertical(List<Element> list, Element root, Element elem, int y)
    {
        if (elem != null && elem.Visible)
        {
            // get elements
            if (elem.HasChildren)
            {
                foreach (Element child in elem.Children)
                {
                    ElementsVertical(list, root, child, y);
                }
            }
            else
            {
                Rectangle rcc = elem.GetBounds(root);
                // Only leaves strictly crossing y are counted, so an element whose edge lies
                // exactly on y does not block a break there.
                if (rcc.Top < y && rcc.Bottom > y)
                {
                    list.Add(elem);
                }
            }
        }
    }

    private List<Element> GetIntersectWidthElements(Element content, int x)
    {
        List<Element> list = new List<Element>();
        ElementsWidth(list, content, content, x);
        return list;
    }

    // return elements that intersect the given horizontal position
    private void ElementsWidth(List<Element> list, Element root, Element elem, int x)
    {
        if (elem != null && elem.Visible)
        {
            // get elements
            if (elem.HasChildren)
            {
                foreach (Element child in elem.Children)
                {
                    ElementsWidth(list, root, child, x);
                }
            }
            else
            {
                Rectangle rcc = elem.GetBounds(root);
                if (rcc.Left < x && rcc.Right > x)
                {
                    list.Add(elem);
                }
            }
        }
    }

    // calculates whether element location intersects rect
    private bool ElementPainter(Rectangle rect, Element element)
    {
        return this.IntersectsRecursive(rect, element, element);
    }

    // recursivelly calculate if root children rectangles intersect
    private bool IntersectsRecursive(Rectangle rect, Element elem, Element root)
    {
        if (elem != null && elem.Visible)
        {
            // get elements
            if (elem.HasChildren)
            {
                foreach (Element child in elem.Children)
                {
                    if (this.IntersectsRecursive(rect, child, root))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return elem.GetBounds(root).IntersectsWith(rect);
            }
        }
        return false;
    }
}
