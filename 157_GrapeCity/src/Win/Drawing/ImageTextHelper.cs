/*
 * Measures and draws captions and strings, and works out where text and image rectangles sit
 * inside a layout area. Text work goes to TextHelper: the MultiLine format flag picks between the
 * multi-line and single-line measure and draw calls, and a caption is measured before drawing so
 * it can be aligned first. DrawString sends Bitmap images to ImageHelper and draws plain text
 * otherwise, switching to a disabled color when needed. The GetRectangle overloads place a size
 * inside a rectangle by alignment, and the image-and-text overload splits a layout rectangle
 * according to an AttachAlignment. Every member is static and no state is kept between calls.
 */
using System;
using System.Drawing;
using GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Drawing
{
    /// <summary>
    /// Has only static members and no fields, so calls share nothing and can be made in any order.
    /// </summary>
    internal class ImageTextHelper
    {
        /// <summary>
        /// Returns Size.Empty for a null or empty caption without calling TextHelper; only
        /// layoutSize.Width bounds the measurement, and the height is not passed on.
        /// </summary>
        public static Size MeasureCaption(Graphics32 g, Size layoutSize, TextFormat format,
            Font32 font, string caption)
        {
            if (caption == null || caption.Length == 0)
                return Size.Empty;

            TextLineInfo[] lines = null;
            // The whole flag mask must equal MultiLine for this test to pass, so other flags set
            // next to it do not change the choice; hotkey handling is requested whenever
            // HotKeyPrefix is anything other than None.
            if ((format.FormatFlags & TextFormatFlags.MultiLine) == TextFormatFlags.MultiLine)
            {
                return TextHelper.MeasureMultiLine(g, layoutSize.Width, caption, font, out  lines,
                    format.FormatFlags, format.HotKeyPrefix != HotkeyPrefix.None, false);
            }
            else
            {
                return TextHelper.MeasureSingleLine(g, layoutSize.Width, caption, font, out lines,
                   format.FormatFlags, format.HotKeyPrefix != HotkeyPrefix.None, false);
            }
        }

        /// <summary>
        /// Measures the caption, aligns the measured size inside displayRect, then draws into that
        /// aligned rectangle, so the text sits in the area as the format's alignments ask rather
        /// than filling it.
        /// </summary>
        public static void DrawCaption(Graphics32 g, Rectangle displayRect, TextFormat format,
            Font32 font, Color foreColor, string caption)
        {
            if (caption == null || caption.Length == 0)
                return;

            TextLineInfo[] lines = null;
            if ((format.FormatFlags & TextFormatFlags.MultiLine) == TextFormatFlags.MultiLine)
            {
                // The display width is the wrap limit here, so the returned height reflects the
                // number of wrapped lines.
                Size size = TextHelper.MeasureMultiLine(g, displayRect.Width, caption, font, out  lines,
                    format.FormatFlags, format.HotKeyPrefix != HotkeyPrefix.None, false);
                // displayRect is both the source and the ref destination; the source goes in by
                // value, so alignment reads the original bounds before the local is overwritten.
                // If the measured size has a zero side, displayRect becomes Rectangle.Empty.
                ImageTextHelper.GetRectangle(displayRect, size, format.AlignHorizontal, format.AlignVertical, ref displayRect);
                TextHelper.DrawMultiLine(g, caption, font, displayRect, format, foreColor);
            }
            else
            {
                Size size = TextHelper.MeasureSingleLine(g, displayRect.Width, caption, font, out lines,
                   format.FormatFlags, format.HotKeyPrefix != HotkeyPrefix.None, false);
                ImageTextHelper.GetRectangle(displayRect, size, format.AlignHorizontal, format.AlignVertical, ref displayRect);
                // The single-line draw takes the line info that the measure call above filled in,
                // so the measure must run first in this branch.
                TextHelper.DrawSingleLine(g, caption, font, displayRect, format, foreColor, lines);
            }
        }

        /// <summary>
        /// int.MaxValue as the layout width means the text is measured as if it never has to wrap.
        /// </summary>
        public static Size MeasureString(Graphics32 g, TextFormat format,
            Font32 font, string text)
        {
            return MeasureString(g, new Size(int.MaxValue, int.MaxValue), format, font, text);
        }

        /// <summary>
        /// Only layoutSize.Width reaches TextHelper, and no hotkey flag is passed on this path.
        /// </summary>
        public static Size MeasureString(Graphics32 g, Size layoutSize, TextFormat format,
            Font32 font, string text)
        {
            TextLineInfo[] lines = null;

            return TextHelper.MeasureString(g, layoutSize.Width, text, font, out lines, format.FormatFlags, false);
        }

        /// <summary>
        /// Uses the same unbounded int.MaxValue layout as MeasureString.
        /// </summary>
        public static Size MeasureStringTabbed(Graphics32 g, TextFormat format,
            Font32 font, string text)
        {
            return MeasureStringTabbed(g, new Size(int.MaxValue, int.MaxValue), format, font, text);
        }

        public static Size MeasureStringTabbed(Graphics32 g, Size layoutSize, TextFormat format,
         Font32 font, string text)
        {
            return Size.Empty;
        }

        /// <summary>
        /// Passes a null image, so the call always ends up on the text-only path.
        /// </summary>
        public static void DrawString(Graphics32 g, Rectangle displayRect, TextFormat format,
            Font32 font, Color foreColor, bool enabled, string text)
        {
            DrawString(g, displayRect, format, font, foreColor, enabled, text, null);
        }

        /// <summary>
        /// Color.Empty for the back color and the disabled fore color means no back color is given
        /// and a disabled draw falls back to SystemColors.GrayText.
        /// </summary>
        public static void DrawString(Graphics32 g, Rectangle displayRect, TextFormat format,
            Font32 font, Color foreColor, bool enabled, string text, Image image)
        {
            DrawString(g, displayRect, format, font, Color.Empty, foreColor, Color.Empty, enabled, text, image);
        }

        public static void DrawString(Graphics32 g, Rectangle displayRect, TextFormat format,
            Font32 font, Color backColor, Color foreColor, Color disabledForeColor, bool enabled, string text, Image image)
        {
            // Nothing is drawn when the target has no area, on the image path or the text path.
            if (displayRect.IsEmpty || displayRect.Width <= 0 || displayRect.Height <= 0)
                return;

            // An image that is not a Bitmap is not drawn at all; only the text is drawn in that
            // case.
            if (image != null && image is Bitmap)
            {
                // The enabled state is passed as its inverse, a disabled flag, and
                // disabledForeColor is not handed to ImageHelper on this path.
                ImageHelper.Draw(g, image as Bitmap, displayRect, backColor, 
                    text, font, format, foreColor, !enabled);
            }
            else
            {

                if (!enabled)
                {
                    // Changes only the local copy of the color; an empty disabledForeColor gives
                    // SystemColors.GrayText.
                    foreColor = (disabledForeColor.IsEmpty) ?
                        SystemColors.GrayText : disabledForeColor;
                }

                TextHelper.Draw(g, text, font, displayRect, format, foreColor);
            }
        }

        #region GetRectangle
        /// <summary>
        /// Works out how much width is left for text beside or around an image. Example: layout
        /// width 100, image 16x16, margin 4 gives 96 for the TOP group and 80 for the LEFT group;
        /// with an image that has a zero side it gives 100. Center and unknown values leave 0, and
        /// any negative result is clamped to 0.
        /// </summary>
        public static int GetTextWidth(Size layoutRect, Size imageSize, int contentMargin, AttachAlignment format)
        {
            int width = 0;

            if (imageSize.Height <= 0 || imageSize.Width <= 0)
            {
                width = layoutRect.Width;
            }
            else
            {
                switch (format)
                {
                    case AttachAlignment.TOP_Left:
                    case AttachAlignment.BOTTOM_Left:
                    case AttachAlignment.TOP_Right:
                    case AttachAlignment.BOTTOM_Right:
                    case AttachAlignment.TOP:
                    case AttachAlignment.BOTTOM:
                        width = layoutRect.Width - contentMargin;
                        break;
                    case AttachAlignment.LEFT_Top:
                    case AttachAlignment.RIGHT_Top:
                    case AttachAlignment.LEFT_Bottom:
                    case AttachAlignment.RIGHT_Bottom:
                    case AttachAlignment.LEFT:
                    case AttachAlignment.RIGHT:
                        width = layoutRect.Width - imageSize.Width - contentMargin;
                        break;
                    case AttachAlignment.Center:
                    default:
                        break;
                }
            }

            return (width < 0) ? 0 : width;
        }

        /// <summary>
        /// Fills imageRect and textRect through ref parameters; layoutRect is a copy, so shrinking
        /// it below does not change the caller's rectangle. A layout with no area empties both
        /// outputs.
        /// </summary>
        public static void GetRectangle(Rectangle layoutRect, Size imageSize, Size textSize, int contentMargin, AttachAlignment format, 
            AlignHorizontal horizontal, AlignVertical vertical, ref Rectangle imageRect, ref Rectangle textRect)
        {
            if (layoutRect.Height <= 0 || layoutRect.Width <= 0)
            {
                imageRect = Rectangle.Empty;
                textRect = Rectangle.Empty;
            }
            else if (imageSize.Height <= 0 || imageSize.Width <= 0)
            {
                textRect = Rectangle.Empty;
                ImageTextHelper.GetRectangle(layoutRect, textSize, horizontal, vertical, ref imageRect);
            }
            else
            {
                if (textSize.Height <= 0 || textSize.Width <= 0)
                {
                    ImageTextHelper.GetRectangle(layoutRect, imageSize, horizontal, vertical, ref textRect);
                    imageRect = Rectangle.Empty;
                }
                else
                {
                    // Each AttachAlignment group first shrinks layoutRect to the block that holds
                    // both parts, then cuts the two outputs from it.
                    switch (format)
                    {
                        case AttachAlignment.TOP_Left:
                        case AttachAlignment.BOTTOM_Left:
                        case AttachAlignment.TOP_Right:
                        case AttachAlignment.BOTTOM_Right:
                        case AttachAlignment.TOP:
                        case AttachAlignment.BOTTOM:
                            // Vertical stacking: the parts are laid out only when the layout is
                            // taller than textSize.Height; otherwise the else branch below is
                            // used.
                            if (layoutRect.Height > textSize.Height)
                            {
                                // When the full stack (widest part, summed heights plus margin)
                                // fits, that block is aligned on both axes. When it only fits in
                                // width, it is aligned horizontally while Y is kept. Example:
                                // layout (0,0,100,50), textSize 20x10, imageSize 16x16, margin 2,
                                // Left/Top: 50 > 28, so layoutRect becomes (0,0,20,28).
                                if (layoutRect.Height > textSize.Height + imageSize.Height + contentMargin)
                                    GetRectangle(layoutRect, new Size(Math.Max(imageSize.Width, textSize.Width), imageSize.Height + textSize.Height + contentMargin), horizontal, vertical, ref layoutRect);
                                else if (layoutRect.Width > Math.Max(imageSize.Width, textSize.Width))
                                    GetRectangle(layoutRect, new Size(Math.Max(imageSize.Width, textSize.Width), imageSize.Height + textSize.Height + contentMargin), horizontal, ref layoutRect);
                                imageRect = layoutRect;
                                textRect = layoutRect;
                                // Continuing the example with TOP, textRect moves down 10+2 to
                                // y=12 and gets height 28-10-2=16; the bottom formats instead move
                                // imageRect down by layout height minus textSize.Height.
                                if (format == AttachAlignment.TOP || format == AttachAlignment.TOP_Left || format == AttachAlignment.TOP_Right)
                                    textRect.Offset(0, textSize.Height + contentMargin);
                                else
                                    imageRect.Offset(0, layoutRect.Height - textSize.Height);
                                textRect.Height = layoutRect.Height - textSize.Height - contentMargin;
                            }
                            else
                            {
                                // Without enough height, imageRect starts as the whole layout and
                                // textRect is left empty, with only the bottom formats moved down.
                                imageRect = layoutRect;
                                textRect = Rectangle.Empty;
                                if (format == AttachAlignment.BOTTOM || format == AttachAlignment.BOTTOM_Left || format == AttachAlignment.BOTTOM_Right)
                                    imageRect.Offset(0, layoutRect.Height - textSize.Height);
                            }

                            // Horizontal placement inside the shrunken layout uses textSize.Width:
                            // centered for TOP and BOTTOM, flush right for the _Right values,
                            // unchanged for the _Left values.
                            if (format == AttachAlignment.TOP || format == AttachAlignment.BOTTOM)
                                imageRect.Offset((layoutRect.Width - textSize.Width) / 2, 0);
                            else if (format == AttachAlignment.TOP_Right || format == AttachAlignment.BOTTOM_Right)
                                imageRect.Offset(layoutRect.Width - textSize.Width, 0);

                            // The size is set after the offsets, because each offset is worked out
                            // from layoutRect and not from imageRect's own size.
                            imageRect.Size = textSize;
                            break;
                        case AttachAlignment.LEFT_Top:
                        case AttachAlignment.RIGHT_Top:
                        case AttachAlignment.LEFT_Bottom:
                        case AttachAlignment.RIGHT_Bottom:
                        case AttachAlignment.LEFT:
                        case AttachAlignment.RIGHT:
                            // Side-by-side layout, mirroring the vertical group: the widths are
                            // summed with the margin, and the height is the taller of the two
                            // parts.
                            if (layoutRect.Width > textSize.Width)
                            {
                                if (layoutRect.Width > textSize.Width + imageSize.Width + contentMargin)
                                    GetRectangle(layoutRect, new Size(textSize.Width + imageSize.Width + contentMargin, Math.Max(textSize.Height, imageSize.Height)), horizontal,
                                        vertical, ref layoutRect);
                                else if (layoutRect.Height > Math.Max(textSize.Height, imageSize.Height))
                                    GetRectangle(layoutRect, new Size(textSize.Width + imageSize.Width + contentMargin, Math.Max(textSize.Height, imageSize.Height)), vertical,
                                        ref layoutRect);

                                // LEFT formats move textRect right by textSize.Width plus margin,
                                // and RIGHT formats move imageRect to the right edge; textRect's
                                // width then drops by textSize.Width and the margin.
                                imageRect = layoutRect;
                                textRect = layoutRect;
                                if (format == AttachAlignment.LEFT || format == AttachAlignment.LEFT_Top || format == AttachAlignment.LEFT_Bottom)
                                    textRect.Offset(textSize.Width + contentMargin, 0);
                                else
                                    imageRect.Offset(layoutRect.Width - textSize.Width, 0);

                                textRect.Width = layoutRect.Width - textSize.Width - contentMargin;
                            }
                            else
                            {
                                // Without enough width, only the RIGHT formats move imageRect, to
                                // the right edge; textRect stays empty.
                                imageRect = layoutRect;
                                textRect = Rectangle.Empty;
                                if (format == AttachAlignment.RIGHT || format == AttachAlignment.RIGHT_Top || format == AttachAlignment.RIGHT_Bottom)
                                    imageRect.Offset(layoutRect.Width - textSize.Width, 0);
                            }

                            // Vertical placement uses textSize.Height: centered for LEFT and
                            // RIGHT, at the bottom for the _Bottom values, unchanged for the _Top
                            // values.
                            if (format == AttachAlignment.LEFT || format == AttachAlignment.RIGHT)
                                imageRect.Offset(0, (layoutRect.Height - textSize.Height) / 2);
                            else if (format == AttachAlignment.LEFT_Bottom || format == AttachAlignment.RIGHT_Bottom)
                                imageRect.Offset(0, layoutRect.Height - textSize.Height);

                            imageRect.Size = textSize;
                            break;
                        // Center and any unknown value overlap both parts: textRect takes the
                        // whole layout and imageRect starts at its origin.
                        case AttachAlignment.Center:
                        default:
                            textRect = layoutRect;
                            imageRect = new Rectangle(layoutRect.Location, textSize);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Places size inside rect on both axes and writes the result to dest; a zero or negative
        /// side in either input gives Rectangle.Empty. Example: rect (10,20,100,40), size 30x10,
        /// Center/Middle gives X=10+35=45 and Y=20+15=35. Halves are truncated by integer division,
        /// and a size larger than rect gives negative offsets, so dest can reach outside rect.
        /// </summary>
        public static void GetRectangle(Rectangle rect, Size size, AlignHorizontal horizontal, AlignVertical vertical, ref Rectangle dest)
        {
            if (rect.Height <= 0 || rect.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else if (size.Height <= 0 || size.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else
            {
                dest.Size = size;

                switch (horizontal)
                {
                    case AlignHorizontal.Left:
                        dest.X = rect.Left;
                        break;
                    case AlignHorizontal.Right:
                        dest.X = rect.Left + (rect.Width - size.Width);
                        break;
                    case AlignHorizontal.Center:
                        dest.X = rect.Left + (rect.Width - size.Width) / 2;
                        break;
                    // Unknown horizontal values fall back to left alignment.
                    default:
                        dest.X = rect.Left;
                        break;
                }

                switch (vertical)
                {
                    case AlignVertical.Top:
                        dest.Y = rect.Top;
                        break;
                    case AlignVertical.Bottom:
                        dest.Y = rect.Top + (rect.Height - size.Height);
                        break;
                    case AlignVertical.Middle:
                        dest.Y = rect.Top + (rect.Height - size.Height) / 2;
                        break;
                    // Unknown vertical values fall back to top alignment.
                    default:
                        dest.Y = rect.Top;
                        break;
                }
            }
        }

        /// <summary>
        /// Horizontal-only variant: dest keeps the Y it had before the call, which is why the
        /// layout overload passes layoutRect itself as dest when only width allows alignment.
        /// </summary>
        public static void GetRectangle(Rectangle rect, Size size, AlignHorizontal horizontal, ref Rectangle dest)
        {
            if (rect.Height <= 0 || rect.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else if (size.Height <= 0 || size.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else
            {
                dest.Size = size;

                switch (horizontal)
                {
                    case AlignHorizontal.Left:
                        dest.X = rect.Left;
                        break;
                    case AlignHorizontal.Right:
                        dest.X = rect.Left + (rect.Width - size.Width);
                        break;
                    case AlignHorizontal.Center:
                        dest.X = rect.Left + (rect.Width - size.Width) / 2;
                        break;
                    default:
                        dest.X = rect.Left;
                        break;
                }
            }
        }

        /// <summary>
        /// Vertical-only variant: dest keeps the X it had before the call, and only Y and Size are
        /// written.
        /// </summary>
        public static void GetRectangle(Rectangle rect, Size size, AlignVertical vertical, ref Rectangle dest)
        {
            if (rect.Height <= 0 || rect.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else if (size.Height <= 0 || size.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else
            {
                dest.Size = size;

                switch (vertical)
                {
                    case AlignVertical.Top:
                        dest.Y = rect.Top;
                        break;
                    case AlignVertical.Bottom:
                        dest.Y = rect.Top + (rect.Height - size.Height);
                        break;
                    case AlignVertical.Middle:
                        dest.Y = rect.Top + (rect.Height - size.Height) / 2;
                        break;
                    default:
                        dest.Y = rect.Top;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the nine ContentAlignment values onto both axes with two switches, one by column
        /// and one by row. Right and Bottom give the same positions as Left plus Width and Top plus
        /// Height. A combined or unknown value falls back to the top-left corner.
        /// </summary>
        public static void GetRectangle(Rectangle rect, Size size, ContentAlignment align, ref Rectangle dest)
        {
            if (rect.Height <= 0 || rect.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else if (size.Height <= 0 || size.Width <= 0)
            {
                dest = Rectangle.Empty;
            }
            else
            {
                dest.Size = size;

                switch (align)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        dest.X = rect.Left;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        dest.X = rect.Right - size.Width;
                        break;
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        dest.X = rect.Left + (rect.Width - size.Width) / 2;
                        break;
                    default:
                        dest.X = rect.Left;
                        break;
                }

                switch (align)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        dest.Y = rect.Top;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        dest.Y = rect.Bottom - size.Height;
                        break;
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        dest.Y = rect.Top + (rect.Height - size.Height) / 2;
                        break;
                    default:
                        dest.Y = rect.Top;
                        break;
                }
            }
        }
        #endregion
    }
}
