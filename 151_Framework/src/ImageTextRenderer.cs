/*
 * Draws or measures an optional image together with optional text inside a rectangle, using one
 * layout in both paths. When both are present, the text is measured in the width left beside the
 * image. AlignmentHelper.Align then places both boxes from the alignment, the attach position and
 * the margin. Measure repeats the layout Draw uses, so the size it reports matches what Draw would
 * paint.
 */
using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using AttachAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.AttachAlignment;

internal sealed class ImageTextRenderer
{
    public static void Draw(Graphics g, Rectangle rect, Image image, string text, Font font, TextRenderOptions flags, Color color, ContentAlignment align, AttachAlignment position, int margin)
    {
        // Three cases: text only, image only, or both. A null or empty string counts as no text,
        // so passing neither draws nothing.
        if (image == null)
        {
            if ((text != null) && (text != string.Empty))
            {
                TextPainter.Draw(g, text, font, rect, align, flags, color);
            }
        }
        else
        {
            if ((text == null) || (text == string.Empty))
            {
                ImageUtilities.Draw(g, image, rect, align, ImageSizeMode.Normal);
            }
            else
            {
                Size proposedSize = rect.Size;
                // A Left or Right attach position puts the image beside the text, so the text
                // width loses the image width and the margin. For example, a rect 100 wide with a
                // 16-wide image and a margin of 4 leaves 80. The width is clamped at 0 when the
                // image does not fit.
                if (((position & AttachAlignment.Left) != 0) || ((position & AttachAlignment.Right) != 0))
                {
                    proposedSize.Width = (rect.Width - image.Width) - margin;
                    if (proposedSize.Width < 0)
                    {
                        proposedSize.Width = 0;
                    }
                }
                // The measured text size replaces the proposed size and becomes the text box that
                // Align positions.
                proposedSize = TextPainter.Measure(text, font, proposedSize, flags);
                Rectangle targetRectangle = new Rectangle(Point.Empty, image.Size);
                Rectangle destRectangle = new Rectangle(Point.Empty, proposedSize);
                // Both boxes start at the origin with only their sizes set, and Align moves them
                // into place inside rect.
                AlignmentHelper.Align(rect, ref targetRectangle, ref destRectangle, align, position, margin);
                // The caller's clip is saved so that intersecting it with rect only limits this
                // draw and is undone afterwards.
                Region clip = g.Clip;
                g.IntersectClip(rect);
                g.DrawImage(image, targetRectangle);
                // TopLeft is used because destRectangle already holds the aligned text position,
                // so no second alignment is applied.
                TextPainter.Draw(g, text, font, destRectangle, ContentAlignment.TopLeft, flags, color);
                g.Clip = clip;
            }
        }
    }

    /// <summary>
    /// Returns Size.Empty when there is no image and no text. It returns the text size alone, or
    /// the image size alone, when only one of them is present.
    /// </summary>
    public static Size Measure(Size proposedSize, Image image, string text, Font font, TextRenderOptions flags, AttachAlignment position, int margin)
    {
        if (image == null)
        {
            if ((text == null) || (text == string.Empty))
            {
                return Size.Empty;
            }
            return TextPainter.Measure(text, font, proposedSize, flags);
        }
        if ((text == null) || (text == string.Empty))
        {
            return image.Size;
        }
        Size size = proposedSize;
        // This is the same side-by-side width reduction Draw applies, so both paths measure the
        // text in the same width.
        if (((position & AttachAlignment.Left) != 0) || ((position & AttachAlignment.Right) != 0))
        {
            size.Width = (proposedSize.Width - image.Width) - margin;
            if (size.Width < 0)
            {
                size.Width = 0;
            }
        }
        size = TextPainter.Measure(text, font, size, flags);
        Rectangle targetRectangle = new Rectangle(Point.Empty, image.Size);
        Rectangle destRectangle = new Rectangle(Point.Empty, size);
        // The layout is done against an origin-based box with TopLeft alignment. The union of the
        // two placed boxes gives the total extent, margin included.
        AlignmentHelper.Align(new Rectangle(Point.Empty, proposedSize), ref targetRectangle, ref destRectangle, ContentAlignment.TopLeft, position, margin);
        return Rectangle.Union(targetRectangle, destRectangle).Size;
    }
}
