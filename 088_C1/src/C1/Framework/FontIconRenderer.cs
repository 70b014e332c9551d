/*
 * Draws a font icon's text into a cached bitmap. The text always comes from the icon. The font is
 * the icon's own font when set, otherwise one assigned on this renderer. Without an explicit size,
 * Size measures the text with TextRenderer. GetImage draws at ScaledSize and keeps the result
 * until ResetCache. Changing the font or the format flags resets that cache.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    internal class FontIconRenderer : IconRenderer
    {
        private Font font;
        private TextFormatFlags textFormatFlags = TextFormatFlags.Default;

        public FontIconRenderer(C1FontIcon icon, int deviceDpi = 96)
            : base(icon, deviceDpi)
        {
        }

        private C1FontIcon FontIcon
        {
            get
            {
                return Icon as C1FontIcon;
            }
        }

        public override Size Size
        {
            get
            {
                Size size = base.Size;
                if (!size.IsEmpty)
                {
                    return size;
                }
                // Measuring against Size.Empty puts no width limit on the text. Missing text or a
                // missing font gives an empty size.
                return !string.IsNullOrEmpty(Text) && Font != null
                    ? TextRenderer.MeasureText(Text, Font, Size.Empty, TextFormatFlags)
                    : Size.Empty;
            }
            set
            {
                base.Size = value;
            }
        }

        public string Text
        {
            get
            {
                return FontIcon?.Text;
            }
        }

        public Font Font
        {
            get
            {
                // Without a font icon there is no font, even if one was assigned here.
                C1FontIcon fontIcon = FontIcon;
                if (fontIcon == null)
                {
                    return null;
                }
                Font font = fontIcon.Font;
                if (font != null)
                {
                    return font;
                }
                if (this.font != null)
                {
                    return this.font;
                }
                return null;
            }
            set
            {
                // The comparison is against the resolved font, so an assigned font takes effect
                // only while the icon's own font is null.
                if (Font != value)
                {
                    font = value;
                    ResetCache();
                }
            }
        }

        public TextFormatFlags TextFormatFlags
        {
            get
            {
                return textFormatFlags;
            }
            set
            {
                if (TextFormatFlags != value)
                {
                    textFormatFlags = value;
                    ResetCache();
                }
            }
        }

        public override Image GetImage()
        {
            Size size = ScaledSize;
            Image cachedImage = CachedImage;
            if (cachedImage != null)
            {
                return cachedImage;
            }
            int width = size.Width;
            int height = size.Height;
            // Each early null is not cached, so these checks are repeated on the next call.
            if (width <= 0 || height <= 0)
            {
                return null;
            }
            string text = Text;
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            Font font = Font;
            if (font == null)
            {
                return null;
            }
            cachedImage = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(cachedImage))
            {
                // The text fills the whole bitmap rectangle and is drawn with the renderer's Color
                // over BackColor, using the current format flags.
                TextRenderer.DrawText(graphics, text, font, new Rectangle(new Point(0, 0), cachedImage.Size),
                    Color, BackColor, TextFormatFlags);
            }
            // The finished bitmap is mirrored horizontally for right-to-left display.
            if (RightToLeft)
            {
                cachedImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            CachedImage = cachedImage;
            return cachedImage;
        }
    }
}
