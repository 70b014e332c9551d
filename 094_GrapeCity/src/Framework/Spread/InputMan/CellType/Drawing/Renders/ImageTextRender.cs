/*
 * Draws or measures an optional image together with optional text. With only one of them present,
 * the call goes straight to TextRender or ImageRender. With both, the text area is measured,
 * Alignmentor.Align positions both rectangles, and Measure repeats Draw's steps so its size
 * matches what Draw lays out.
 */
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    /// <summary>
    /// 有几种用于图像文本呈现的方法可用。
    /// </summary>
    internal sealed class ImageTextRender
    {
        /// <summary>
        /// 绘制文本和图像。
        /// </summary>
        public static void Draw(Graphics graphics,
            Rectangle rectangle,
            Image image, string text, Font font, TextFormat textFormat, Color textColor,
            ContentAlignment alignment, AttachAlignment attachAlignment, int space)
        {
            if (image == null) {
                if (text != null && text != string.Empty) {
                    TextRender.Draw(graphics, text, font, rectangle, alignment, textFormat, textColor);
                }
            } else {
                if (text == null || text == string.Empty) {
                    ImageRender.Draw(graphics, image, rectangle, alignment, ImageSizeMode.Normal);
                } else {
                    Size textSize = rectangle.Size;

                    // When the image sits to the left or right, the text may only use the width
                    // left after the image and the space, e.g. 200 - 16 - 4 = 180. A negative
                    // result is clamped to 0.
                    if ((attachAlignment & AttachAlignment.Left) != 0 || (attachAlignment & AttachAlignment.Right) != 0) {
                        textSize.Width = rectangle.Width - image.Width - space;
                        if (textSize.Width < 0)
                            textSize.Width = 0;
                    }

                    textSize = TextRender.Measure(text, font, textSize, textFormat);

                    Rectangle imageRect = new Rectangle(Point.Empty, image.Size);
                    Rectangle textRect = new Rectangle(Point.Empty, textSize);

                    // Align receives both rectangles by reference, and the positions it leaves in
                    // them are the ones drawn.
                    Alignmentor.Align(rectangle, ref imageRect, ref textRect, alignment, attachAlignment, space);

                    // Both parts are drawn under a clip to rectangle, which is restored
                    // afterwards. The text uses TopLeft because textRect is already placed.
                    Region region = graphics.Clip;
                    graphics.IntersectClip(rectangle);
                    graphics.DrawImage(image, imageRect);
                    TextRender.Draw(graphics, text, font, textRect, ContentAlignment.TopLeft, textFormat, textColor);
                    graphics.Clip = region;
                }
            }
        }

        /// <summary>
        /// 测量包含文本和图像的矩形占用大小。
        /// </summary>
        public static Size Measure(Size size,
            Image image, string text, Font font, TextFormat textFormat,
            AttachAlignment attachAlignment, int space)
        {
            if (image == null) {
                if (text != null && text != string.Empty) {
                    return TextRender.Measure(text, font, size, textFormat);
                }
                return Size.Empty;
            }
            if (text == null || text == string.Empty) {
                return image.Size;
            }
            Size textSize = size;
            if ((attachAlignment & AttachAlignment.Left) != 0 || (attachAlignment & AttachAlignment.Right) != 0) {
                textSize.Width = size.Width - image.Width - space;
                if (textSize.Width < 0)
                    textSize.Width = 0;
            }
            textSize = TextRender.Measure(text, font, textSize, textFormat);
            Rectangle imageRect = new Rectangle(Point.Empty, image.Size);
            Rectangle textRect = new Rectangle(Point.Empty, textSize);
            // Layout is done at the origin with TopLeft, since only the size matters here. The
            // result is the union of both rectangles, e.g. image (0,0,16,16) and text (20,0,50,13)
            // give 70 x 16.
            Alignmentor.Align(new Rectangle(Point.Empty, size), ref imageRect, ref textRect,
                ContentAlignment.TopLeft, attachAlignment, space);
            return Rectangle.Union(imageRect, textRect).Size;
        }
    }
}
