/*
 * Lays out and paints a calendar's "today" strip: an optional image followed by a label and the
 * current short date, inside a box built from border, bevel and margin. PreferredHeight and
 * PreferredWidth add up the same border, bevel and margin widths that Draw later insets, so a
 * caller can size DisplayRectangle from them before calling Draw. The style decides colors,
 * border, bevel, alignment and font; with no style font, a bold copy of the owner's font is used.
 * Text turns gray when the owner is attached and its view is disabled.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Spread.InputMan;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Win.Views.Drawing;

    using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;
    using TextEffect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect;
    using Line = GrapeCity.Win.Spread.InputMan.CellType.Line;
    using LineStyle = GrapeCity.Win.Spread.InputMan.CellType.LineStyle;
    /// <summary>
    /// One legend belongs to one CalendarData owner, which the Font and Enabled properties read, so
    /// the constructor rejects a null owner.
    /// </summary>
    internal class TodayLegend
    {
        /// <summary>
        /// Shared by every instance; DefaultTodayImage fills it on its first read and returns the
        /// same object afterwards.
        /// </summary>
        private static Image _todayImageDefault = null;
        /// <summary>
        /// Scaled for DPI once, when the type is initialized, and used as the inner padding around
        /// the image and text.
        /// </summary>
        private static Padding Margin = DpiHelper.Scale(new Padding(3, 3, 3, 3));
        private static int PixelsBetweenImageAndText = DpiHelper.ScaleX(2);

        private CalendarData _owner;
        private Rectangle _displayRectangle = Rectangle.Empty;
        private Image _todayImage;
        /// <summary>
        /// The label and TodayDateText are joined directly in PreferredWidth and Draw, so any
        /// separator must be part of this text.
        /// </summary>
        private string _todayText = SR.GetString("Calendar.TodayText");
        private bool _showImage = true;
        /// <summary>
        /// The font argument is null, so the Font property falls back to the owner's font made bold
        /// until a style with its own font is assigned.
        /// </summary>
        private Style _legendStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Left, AlignVertical.Middle);

        public TodayLegend(CalendarData owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this._owner = owner;
            // Each new legend starts with the shared default image; setting TodayImage to null
            // removes the image from both sizing and drawing.
            this._todayImage = DefaultTodayImage;
        }

        public static Image DefaultTodayImage
        {
            get
            {
                if (_todayImageDefault == null)
                {
                    _todayImageDefault = SR.GetImageByHighDpi("Today.png");
                }
                return _todayImageDefault;
            }
        }

        public Rectangle DisplayRectangle
        {
            get
            {
                return this._displayRectangle;
            }
            set
            {
                this._displayRectangle = value;
            }
        }

        public Image TodayImage
        {
            get
            {
                return this._todayImage;
            }
            set
            {
                this._todayImage = value;
            }
        }

        public string TodayText
        {
            get
            {
                return this._todayText;
            }
            set
            {
                this._todayText = value;
            }
        }

        public string TodayDateText
        {
            get
            {
                // Read on every call, so the text follows the current system date and the current
                // culture's short date format.
                return System.DateTime.Today.ToShortDateString();
            }
        }

        public Style LegendStyle
        {
            get
            {
                return this._legendStyle;
            }
            set
            {
                this._legendStyle = value;
            }
        }

        public bool ShowImage
        {
            get
            {
                return this._showImage;
            }
            set
            {
                this._showImage = value;
            }
        }

        public int PreferredHeight
        {
            get
            {
                // Example: a font height of 15, margins of 3 and 3, a bevel of width 1 and a
                // FixedSingle border give 15 + 6 + 2 + 2 = 25.
                return 
                    new FontHeightCache(this.Font).FontHeightInPixel + 
                    TodayLegend.Margin.Top + TodayLegend.Margin.Bottom +
                    this.BevelWidth * 2 + this.BorderWidth * 2;
            }
        }

        public int PreferredWidth
        {
            get
            {
                int height = this.PreferredHeight;
                // The image is scaled to the preferred height, keeping its aspect ratio; a 16x16
                // image at height 25 counts as 25 wide. ShowImage is not checked here, only
                // whether an image is set.
                int imageWidth = (this.TodayImage == null) ? 0 : (int)(this.TodayImage.Width * ((float)height / (float)this.TodayImage.Height));
                string text = this.TodayText + this.TodayDateText;
                int textWidth = CalendarHelper.MeasureStringSingleLine(text, this.Font).Width;
                // The gap between image and text is always added, even when the image width is
                // zero.
                int width = imageWidth + TodayLegend.PixelsBetweenImageAndText + textWidth;
                width += this.BorderWidth * 2;
                width += this.BevelWidth * 2;
                width += TodayLegend.Margin.Left + TodayLegend.Margin.Right;
                return width;
            }
        }

        private int BorderWidth
        {
            get
            {
                int borderWidth = 0;
                // Fixed3D counts as 2 pixels per side, FixedSingle as 1, and any other border
                // style as 0; Draw insets the rectangle by this same width.
                if (this.LegendStyle.BorderStyle == BorderStyle.Fixed3D)
                {
                    borderWidth = 2;
                }
                else if (this.LegendStyle.BorderStyle == BorderStyle.FixedSingle)
                {
                    borderWidth = 1;
                }
                return borderWidth;
            }
        }

        private int BevelWidth
        {
            get
            {
                // Bevel width may be negative, but only its magnitude takes up space in the
                // layout.
                if (this.LegendStyle.Bevel.Width < 0)
                {
                    return -(this.LegendStyle.Bevel.Width);
                }
                else
                {
                    return this.LegendStyle.Bevel.Width;
                }
            }
        }

        private System.Drawing.Font Font
        {
            get
            {
                // A new font is built on every read when the style has none; it copies the owner's
                // name, size, unit and charset and adds bold to its style.
                if (this.LegendStyle.Font == null)
                {
                    System.Drawing.Font ownerFont = this._owner.Font;
                    return new System.Drawing.Font(ownerFont.Name, ownerFont.Size, ownerFont.Style | FontStyle.Bold, ownerFont.Unit, ownerFont.GdiCharSet, ownerFont.GdiVerticalFont);
                }
                else
                {
                    return this.LegendStyle.Font;
                }
            }
        }

        private Color ForeColor 
        {
            get
            {
                // The disabled gray overrides the style's foreground color.
                if (!this.Enabled)
                {
                    return SystemColors.GrayText;
                }
                return this.LegendStyle.ForeColor;
            }
        }

        private bool Enabled
        {
            get
            {
                // An owner that is not attached counts as enabled.
                if (this._owner.IsAttached && this._owner.View.Enabled == false)
                {
                    return false;
                }
                return true;
            }
        }

        public void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32)
        {
            // Draw a legend.
            Rectangle rect = this.DisplayRectangle;
            // Each layer insets the rectangle in turn, and drawing stops as soon as what remains
            // is empty.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            // Draw border lines.
            CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rect, this.LegendStyle.BorderStyle, this.LegendStyle.BorderColor);

            // Inflate the rectangle by the border width.
            rect.Inflate(-this.BorderWidth, -this.BorderWidth);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            // Every return from this point on disposes this GDI font; the earlier returns happen
            // before it exists.
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font newFont = new FontBuilder(this.Font).Create();

            // Draw the bevel.
            this.LegendStyle.Bevel.Draw(g32, rect);

            //Inflate the rectangle by the bevel width.
            rect.Inflate(-this.BevelWidth, -this.BevelWidth);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                newFont.Dispose();
                return;
            }

            //Draw a background color.
            using (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush brush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(this.LegendStyle.BackColor))
            {
                g32.FillRectangle(brush, rect);
            }

            // Inflate the rectangle by the margin.
            rect = new Rectangle(
                rect.X + Margin.Left,
                rect.Y + Margin.Top,
                rect.Width - Margin.Left - Margin.Right,
                rect.Height - Margin.Top - Margin.Bottom);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                newFont.Dispose();
                return;
            }

            string todayText = this.TodayText + this.TodayDateText;

            // The clip is saved and then intersected with the content area, so the image and text
            // stay inside the margins; every later exit restores and disposes it.
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Region oldClip = g32.GetClip();
            g32.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);

            // Draw an image.
            if (this.ShowImage && this.TodayImage != null)
            {
                // The image is scaled to the inner content height, keeping its aspect ratio.
                int imageWidth = (int)(this.TodayImage.Width * ((float)rect.Height / (float)this.TodayImage.Height));
                int textWidth = CalendarHelper.MeasureStringSingleLine(todayText, this.Font).Width;
                int totalWidth = imageWidth + TodayLegend.PixelsBetweenImageAndText + textWidth;

                Rectangle imageRect = Rectangle.Empty;
                // Left puts the image at the left edge; Right makes the image, gap and text end at
                // the right edge; Center centers that group. Example: a width of 100 and a total
                // of 60 move the image left by (100 - 60) / 2 = 20.
                if (this.LegendStyle.TextHAlign == AlignHorizontal.Left)
                {
                    imageRect = new Rectangle(rect.Location, new Size(imageWidth, rect.Height));
                }
                else if (this.LegendStyle.TextHAlign == AlignHorizontal.Right)
                {
                    imageRect = new Rectangle(rect.Right - totalWidth, rect.Y, imageWidth, rect.Height);
                }
                else if (this.LegendStyle.TextHAlign == AlignHorizontal.Center)
                {
                    int imageLeft = rect.Left + (rect.Width - totalWidth) / 2;
                    imageRect = new Rectangle(imageLeft, rect.Y, imageWidth, rect.Height);
                }

                this.DrawTodayImage(g32, imageRect, !this.Enabled);

                // The text box starts one gap after the image's right edge and is exactly as wide
                // as the measured text. Example: rect.Left 10, imageRect.Right 35 and a gap of 2
                // give rect.X = 37.
                rect.X += (imageRect.Right + PixelsBetweenImageAndText - rect.Left);
                rect.Width = textWidth;
            }

            // Measured text can have zero width, leaving nothing to draw; the font and clip are
            // still cleaned up.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                newFont.Dispose();
                g32.SetClip(oldClip);
                oldClip.Dispose();
                return;
            }

            // Draw text.
            if (!string.IsNullOrEmpty(todayText))
            {
                CalendarHelper.DrawStringSingleLine(
                    g32.DeviceContext.Handle,
                    todayText,
                    newFont, rect,
                    this.LegendStyle.TextHAlign,
                    this.LegendStyle.TextVAlign,
                    this.LegendStyle.TextEffect,
                    this.ForeColor);
            }

            newFont.Dispose();
            g32.SetClip(oldClip);
            oldClip.Dispose();
        }

        internal void DrawTodayImage(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, Rectangle rectangle, bool disabled)
        {
            if (this.TodayImage == null)
            {
                return;
            }
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(this.TodayImage);
            // The image is drawn at its natural size, centered, only when it is strictly smaller
            // than the rectangle in both dimensions. Otherwise it is stretched to fill the
            // rectangle; for example, a 16x16 image is centered in a 25x25 area but stretched into
            // a 15-pixel-high one.
            if (this.TodayImage.Width < rectangle.Width && this.TodayImage.Height < rectangle.Height)
            {
                ImageHelper.Draw(
                    g32, 
                    image, 
                    rectangle, 
                    GrapeCity.Win.Spread.InputMan.CellType.AlignHorizontal.Center,
                    GrapeCity.Win.Spread.InputMan.CellType.AlignVertical.Middle,
                    Color.Empty, 
                    ImageSizeMode.Normal, 
                    true, 
                    disabled);
                return;
            }

            ImageHelper.Draw(
                g32, 
                image, 
                rectangle, 
                Color.Empty, 
                ImageSizeMode.Stretch, 
                true, 
                disabled);
        }
    }
}
