/*
 * Shows an icon whose picture is a text string in a font. The text is drawn directly with
 * TextRenderer on every render; it is never rasterized into a cached bitmap, and bounds changes
 * never force a rebuild. OnIconChanged copies the icon's text and font, and the font lives on the
 * element's Style. RenderIcon compares the Graphics DPI with the element's device DPI and, when
 * they differ, draws with a proportionally resized copy of the font.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    internal class FontIconElement : IconElement
    {
        public FontIconElement()
        {
        }

        public FontIconElement(C1FontIcon icon)
            : base(icon)
        {
        }

        public FontIconElement(C1FontIcon icon, Style style)
            : base(icon, style)
        {
        }

        protected override void InitializeUI()
        {
            // There is no bitmap to prepare, so initialization only clears the icon-dirty flag.
            SetIconDirty(false);
        }

        private string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Null is stored as an empty string, so Text is never null once set.
                if (value == null)
                {
                    value = string.Empty;
                }
                if (text != value)
                {
                    text = value;
                    // Under AutoSize the text affects the element's size, so layout is requested.
                    // Otherwise a repaint is enough, and only when the element is visible.
                    if (AutoSize)
                    {
                        SetDirty();
                    }
                    else if (IsVisible)
                    {
                        Invalidate();
                    }
                }
            }
        }

        [DefaultValue(null)]
        public Font Font
        {
            get
            {
                return Style.Font;
            }
            set
            {
                if (Style.Font != value)
                {
                    Style.Font = value;
                    SetIconDirty(true);
                }
            }
        }

        protected override bool ShouldRasterize { get { return false; } }

        protected override bool ShouldResize { get { return false; } }

        protected override void OnIconChanged(C1Icon icon, PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var iconFont = icon as C1FontIcon;
            // The Text and Font setters do their own change detection and dirty marking.
            Text = iconFont.Text;
            Font = iconFont.Font;
        }

        public override string ToString()
        {
            return string.Format("{0}: [{1}]", GetType(), GetDisplayText());
        }

        protected override void RenderIcon(Style s, Graphics g, Rectangle r)
        {
            String textToDraw = GetDisplayText();
            // Empty formatted text draws nothing.
            if (textToDraw != null && textToDraw.Length > 0)
            {
                Font font = GetFont(this);
                int deviceDPI = GetDeviceDPI();
                if (g.DpiX != deviceDPI)
                {
                    // For example, a device DPI of 144 against a Graphics at 96 DPI gives factor
                    // 1.5, so a 10 pt font is drawn at 15 pt. The temporary font is disposed right
                    // after drawing.
                    float scaleFactor = (float)deviceDPI / g.DpiX;
                    float scaledFontSizeInPoints = scaleFactor * font.Size;
                    using (Font scaledReusedFont = new Font(font.FontFamily, scaledFontSizeInPoints, font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont))
                    {
                        TextRenderer.DrawText(g, textToDraw, scaledReusedFont, r, GetForeColor(this, false),
                            BackColor, s.TFormatFlags);
                    }
                } 
                else
                {
                    TextRenderer.DrawText(g, textToDraw, font, r, GetForeColor(this, false),
                        BackColor, s.TFormatFlags);
                }
            }
        }

        /// <summary>
        /// Both ToString and RenderIcon use this formatted text, not Text itself.
        /// </summary>
        private string GetDisplayText()
        {
            return LabelTextFormatter.a(Text);
        }
    }
}
