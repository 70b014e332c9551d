/*
 * Four adapters for text canvas item types. Three read Bounds and Text straight from the item; the
 * link adapter also reports itself as a hyperlink and returns the item's link. The TextOut adapter
 * has only a location, so its bounds carry NaN width and height.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText>
    {
        public override RectangleF BoundsF
        {
            get
            {
                return _canvasItem.Bounds;
            }
        }

        public override string Text
        {
            get
            {
                return _canvasItem.Text;
            }
        }
    }

    internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2>
    {
        public override RectangleF BoundsF
        {
            get
            {
                return _canvasItem.Bounds;
            }
        }

        public override string Text
        {
            get
            {
                return _canvasItem.Text;
            }
        }
    }

    internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink>
    {
        public override RectangleF BoundsF
        {
            get
            {
                return _canvasItem.Bounds;
            }
        }

        public override string Text
        {
            get
            {
                return _canvasItem.Text;
            }
        }

        public override bool IsHyperLink
        {
            get
            {
                return true;
            }
        }

        public override string Link
        {
            get
            {
                return _canvasItem.Link;
            }
        }
    }

    internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut>
    {
        public override RectangleF BoundsF
        {
            get
            {
                // TextOut offers a location but no size here, so width and height are NaN and
                // users of these bounds must cope with NaN.
                return new RectangleF(_canvasItem.Location, new SizeF(float.NaN, float.NaN));
            }
        }
        public override string Text
        {
            get
            {
                return _canvasItem.Text;
            }
        }
    }
}
