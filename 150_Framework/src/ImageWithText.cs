/*
 * Draws an image and a text string together inside a rectangle, and computes the size such a pair
 * needs. When only the text or only the image is present, each method falls back to handling that
 * one alone. When both are present, the text area is narrowed for a left or right attachment. The
 * text size comes from TextRenderer2.h and both rectangles are placed by RectangleHelper.n.
 * MeasureImageWithText repeats the drawing layout at the origin with top-left alignment, so
 * measuring and drawing agree.
 */
using System.Drawing;
using GrapeCity.Framework.Drawing;
using SizeMode = GrapeCity.Framework.Drawing.Renders.ImageSizeMode;
using System.Drawing.Text;

/// <summary>
/// 用于对图片和文字的绘制。
/// </summary>
internal sealed class ImageWithText
{
    /// <summary>
    /// If both the image and the text are null or empty, nothing is drawn.
    /// </summary>
    public static void DrawImageWithText(Graphics graphics, Rectangle bounds, Image image, string text, Font font, TextStyle textStyle, Color foreColor, ContentAlignment alignment, AttachAlignment attachAlignment, int spacing)
    {
        if (image == null)
        {
            if (text != null && text != string.Empty)
            {
                TextRenderer2.a(graphics, text, font, bounds, alignment, textStyle, foreColor);
            }
        }
        else if (text == null || text == string.Empty)
        {
            // The image is drawn at its natural size, placed by the alignment.
            ImageHelper.DrawImageAligned(graphics, image, bounds, alignment, SizeMode.Normal);
        }
        else
        {
            Size textSize = bounds.Size;
            // A side attachment takes the image width and spacing from the text width, clamped at
            // zero. For example, a width of 200, an image 32 wide and a spacing of 4 leave 164.
            if ((attachAlignment & AttachAlignment.Left) != 0 || (attachAlignment & AttachAlignment.Right) != 0)
            {
                textSize.Width = bounds.Width - image.Width - spacing;
                if (textSize.Width < 0)
                {
                    textSize.Width = 0;
                }
            }
            textSize = TextRenderer2.h(text, font, textSize, textStyle);
            Rectangle imageRect = new Rectangle(Point.Empty, image.Size);
            Rectangle textRect = new Rectangle(Point.Empty, textSize);
            // RectangleHelper.n rewrites both rectangles by reference within the bounds. The text
            // is therefore drawn TopLeft in its own rectangle, so the alignment is not applied
            // twice.
            RectangleHelper.n(bounds, ref imageRect, ref textRect, alignment, attachAlignment, spacing);
            Region oldClip = graphics.Clip;
            graphics.IntersectClip(bounds);
            graphics.DrawImage(image, imageRect);
            TextRenderer2.a(graphics, text, font, textRect, ContentAlignment.TopLeft, textStyle, foreColor);
            graphics.Clip = oldClip;
        }
    }

    /// <summary>
    /// 计算图像和文本进行混合渲染后所占的尺寸。
    /// </summary>
    /// <param name="proposedSize">参考尺寸。</param>
    /// <param name="image">图像。</param>
    /// <param name="text">文本。</param>
    /// <param name="font">文本字体。</param>
    /// <param name="textStyle">文本呈现方式。</param>
    /// <param name="attachAlignment">图像和文本的对齐方式。</param>
    /// <param name="spacing">图像和文本之间的间隔。</param>
    /// <returns>尺寸。</returns>
    public static Size MeasureImageWithText(Size proposedSize, Image image, string text, Font font, TextStyle textStyle, AttachAlignment attachAlignment, int spacing)
    {
        // With neither an image nor text, the result is Size.Empty.
        if (image == null)
        {
            if (text != null && text != string.Empty)
            {
                return TextRenderer2.h(text, font, proposedSize, textStyle);
            }
            return Size.Empty;
        }
        if (text == null || text == string.Empty)
        {
            return image.Size;
        }
        Size textSize = proposedSize;
        if ((attachAlignment & AttachAlignment.Left) != 0 || (attachAlignment & AttachAlignment.Right) != 0)
        {
            textSize.Width = proposedSize.Width - image.Width - spacing;
            if (textSize.Width < 0)
            {
                textSize.Width = 0;
            }
        }
        textSize = TextRenderer2.h(text, font, textSize, textStyle);
        Rectangle imageRect = new Rectangle(Point.Empty, image.Size);
        Rectangle textRect = new Rectangle(Point.Empty, textSize);
        RectangleHelper.n(new Rectangle(Point.Empty, proposedSize), ref imageRect, ref textRect, ContentAlignment.TopLeft, attachAlignment, spacing);
        // The union of the two placed rectangles covers the image, the text and the spacing
        // between them.
        return Rectangle.Union(imageRect, textRect).Size;
    }
}
