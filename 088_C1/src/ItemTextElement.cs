/*
 * Drop-down item text element that draws its text vertically centred inside its margins and
 * padding, using a font from GetFont that it disposes after drawing.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal class ItemTextElement : TextElement
{
    public ItemTextElement(Style style, string text) : base(style, text)
    {
    }

    public override void RenderContent(Graphics g, Rectangle bounds)
    {
        using (Font font = GetFont(this))
        {
            Thickness val = Style.MarginsRtl;
            bounds = val.Deflate(bounds);

            if (Text != null)
            {
                val = Style.PaddingRtl;
                bounds = val.Deflate(bounds);

                Size sz = TextRenderer.MeasureText(Text, font);
                int dy = bounds.Height - sz.Height;
                // With 20 pixels of room and text 15 high, dy is 5 and the top moves down by (5 -
                // 1) / 2 = 2.
                bounds.Y += (dy - 1) / 2;
                bounds.Height = sz.Height;

                if (bounds.Width > 0 && bounds.Height > 0 && Style.TextDirection == default(TextDirection) && Text.Length > 0)
                {
                    TextRenderer.DrawText(g, Text, font, bounds, GetForeColor(this, false), Style.TFormatFlags);
                }
            }
        }
    }
}
