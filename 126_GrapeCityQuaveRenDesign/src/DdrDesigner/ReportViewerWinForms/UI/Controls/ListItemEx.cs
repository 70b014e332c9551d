/*
 * A list entry that holds an optional DPI-scaled icon, a title, an optional subtitle and an
 * arbitrary value, and knows how to measure and draw itself inside ListBoxEx. LayoutItem sets out
 * the icon, title and subtitle rectangles from the list's width and fonts, with the item's
 * top-left corner as origin. OnMeasureItem turns those rectangles into the item's size, and
 * OnDrawItem moves them to the item bounds and paints them. Both must use the same layout, or the
 * drawn content will not fit the measured height. The item owns its icon and disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    /// <summary>
    /// Represents an element of the <see cref="ListBoxEx"/> control.
    /// </summary>
    public class ListItemEx : IDisposable
    {
        private object _value;
        private readonly string _subText;
        private readonly Image _image;
        #region ListItemEx constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemEx"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="text">The text.</param>
        /// <param name="value">The value.</param>
        public ListItemEx(Image image, string text, object value)
            : this(image, text, string.Empty, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemEx"/> class.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="text">The text.</param>
        /// <param name="subtext">The subtext.</param>
        /// <param name="value">The value.</param>
        public ListItemEx(Image image, string text, string subtext, object value)
        {
            // The icon is scaled to the current DPI once, here, and every later layout measures
            // the scaled size.
            _image = image != null ? DpiHelper.ScaleToCurrentDpi(image, image.Size) : null;
            Text = text;
            _subText = subtext;
            _value = value;
        }
        #endregion

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets the subtext.
        /// </summary>
        /// <value>The subtext.</value>
        public string SubText => _subText;

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public Image Image => _image;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #region OnDrawItem
        /// <summary>
        /// Pixel gaps shared by layout and drawing: the icon inset and the gap under the title, the
        /// padding under the content, and how far short of the right edge the title rule stops.
        /// </summary>
        private const int listItemBorderSpacing = 1;
        private const int listItemPadding = 2;
        private const int linePaddingRight = 4;
        internal virtual void OnDrawItem(ListBoxEx list, DrawItemEventArgs e)
        {
            if (list == null)
            {
                return;
            }
            // A hovered row next to the selected row loses the border edge that faces it. A hover
            // directly below the selection drops its top edge, and a hover directly above it drops
            // its bottom edge, so the two outlines meet along one line.
            bool showFirstSeparator = (e.State & DrawItemState.HotLight) != 0 && e.Index - list.SelectedIndex == 1;
            bool showSecondSeparator = (e.State & DrawItemState.HotLight) != 0 && e.Index - list.SelectedIndex == -1;
            Brush backBrush;
            Brush foreBrush;
            Pen borderPen;
            var borderRect = Rectangle.Empty;

            // Colors
            if ((e.State & DrawItemState.HotLight) != 0)
            {
                // Hover and selection share the fill and border color. The border rectangle is one
                // pixel smaller so that its right and bottom edges stay inside the bounds.
                backBrush = new SolidBrush(list.ControlRendering.Colors.Selected);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart);
                borderRect = e.Bounds;
                borderRect.Height -= 1;
                borderRect.Width -= 1;
            }
            else if ((e.State & DrawItemState.Selected) != 0)
            {
                backBrush = new SolidBrush(list.ControlRendering.Colors.Selected);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart, 1f);
                borderRect = e.Bounds;
                borderRect.Height -= 1;
                borderRect.Width -= 1;
            }
            else
            {
                // An unselected row keeps borderRect empty, so the pen below is created only to be
                // disposed and no border is drawn.
                backBrush = new SolidBrush(list.BackColor);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart);
            }

            // Layout
            LayoutItem(list, e.Graphics, out Rectangle iconRect, out Rectangle textRect, out Rectangle subTextRect);
            // The layout is computed with the item's top-left corner as origin and is moved here
            // to the row's place in the list.
            iconRect.Offset(e.Bounds.Location);
            textRect.Offset(e.Bounds.Location);
            subTextRect.Offset(e.Bounds.Location);

            e.Graphics.FillRectangle(backBrush, e.Bounds);

            if (!iconRect.Size.IsEmpty)
            {
                // The icon is drawn one pixel inside its layout box.
                list.ControlRendering.DrawImage(e.Graphics, _image, iconRect.X + listItemBorderSpacing, iconRect.Y + listItemBorderSpacing);
            }

            list.ControlRendering.DrawString(e.Graphics, Text, list.Font, foreBrush, textRect);
            if (!subTextRect.Size.IsEmpty)
            {
                // A rule under the title, stopping 6 pixels short of the title's right edge,
                // separates it from the subtitle.
                list.ControlRendering.DrawEdge(e.Graphics, new Point(textRect.Left, textRect.Bottom), new Point(textRect.Right - linePaddingRight - listItemPadding , textRect.Bottom));
                list.ControlRendering.DrawString(e.Graphics, SubText, list.SubtitleFont, foreBrush, subTextRect);
            }

            // The try/finally ensures the pen is released even if border drawing throws.
            try
            {
                if (borderRect != Rectangle.Empty)
                {
                    if (showFirstSeparator)
                    {
                        DrawRectangleWithoutTopBorder(e.Graphics, borderPen, borderRect);
                    }
                    else if (showSecondSeparator)
                    {
                        DrawRectangleWithoutBottomBorder(e.Graphics, borderPen, borderRect);
                    }
                    else
                    {
                        e.Graphics.DrawRectangle(borderPen, borderRect);

                    }
                }
            }
            finally
            {
                borderPen.Dispose();
            }

            if ((e.State & DrawItemState.Focus) != 0)
            {
                e.DrawFocusRectangle();
            }

            foreBrush.Dispose();
            backBrush.Dispose();
        }

        /// <summary>
        /// These draw only the bottom and side edges. DrawRectangleWithoutBottomBorder mirrors this
        /// with the top and side edges.
        /// </summary>
        private static void DrawRectangleWithoutTopBorder(Graphics graphics, Pen pen, Rectangle rectangle)
        {
            graphics.DrawLine(pen, rectangle.X, rectangle.Y + rectangle.Height, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X + rectangle.Width, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
        }

        private static void DrawRectangleWithoutBottomBorder(Graphics graphics, Pen pen, Rectangle rectangle)
        {
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y);
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X + rectangle.Width, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
        }
        #endregion

        #region OnMeasureItem
        internal virtual void OnMeasureItem(ListBoxEx list, MeasureItemEventArgs e)
        {
            if (list == null)
            {
                return;
            }

            // The layout here uses the same list width and fonts as drawing, so the measured
            // height matches what OnDrawItem paints.
            LayoutItem(list, e.Graphics, out Rectangle iconRectangle, out Rectangle textRectangle, out Rectangle subtextRectangle);

            // For example, a 15-pixel title at Y 2 ends at 17. A subtitle at Y 18 that is 11
            // pixels tall plus 2 of padding ends at 31. That gives a height of 33, or 38 with a
            // 32-pixel icon at Y 4.
            e.ItemHeight = listItemPadding + Math.Max(iconRectangle.Bottom, Math.Max(textRectangle.Bottom, subtextRectangle.Bottom));
            // The reported width is the right edge of the title or subtitle, whichever is wider.
            // The title spans the full usable width, so this is normally about the list width
            // minus 2.
            e.ItemWidth = Math.Max(textRectangle.Right, subtextRectangle.Right);
        }

        /// <summary>
        /// The icon sits at (4,4), and the text starts 6 pixels right of the icon, or at x 6 with
        /// no icon. With a 32-pixel icon the text starts at 36 + 6 = 42.
        /// </summary>
        private void LayoutItem(ListBoxEx list, Graphics g, out Rectangle imageBounds, out Rectangle textBounds, out Rectangle subtextBounds)
        {
            imageBounds = Rectangle.Empty;
            if (Image != null)
            {
                imageBounds = new Rectangle(4, 4, Image.Width, Image.Height);
            }

            int textLeft = imageBounds.Right + 6;

            // Empty text is measured as a single space, so a title-less item still gets one line
            // of height. The title wraps to the list width minus textLeft and a 2-pixel margin.
            Size textSize = Size.Round(g.MeasureString(string.IsNullOrEmpty(Text) ? " " : Text, list.Font, list.Width-(textLeft+2), StringFormat.GenericTypographic));

            textBounds = new Rectangle(textLeft, 2, list.Width - (textLeft + 2), textSize.Height);
            if (!string.IsNullOrEmpty(SubText))
            {
                Size subtextSize = Size.Round(g.MeasureString(SubText, list.SubtitleFont, list.Width - (textLeft + 2), StringFormat.GenericTypographic));
                // The subtitle starts one pixel below the title, and its height includes 2 pixels
                // of padding.
                subtextBounds = new Rectangle(textLeft, textBounds.Bottom + listItemBorderSpacing, subtextSize.Width, subtextSize.Height + listItemPadding);
            }
            else
            {
                subtextBounds = Rectangle.Empty;
                // Without a subtitle, the title box grows by 4 and is centered against the icon.
                // With a 32-pixel icon and 15-pixel text, Y = max(2, (32 - 15) / 2) = 8.
                textBounds.Height += listItemPadding * 2;//vertical align based on images
                int itemHeight = Math.Max(textSize.Height, imageBounds.Height);
                textBounds.Y = Math.Max(listItemPadding, (itemHeight - textSize.Height)/2);
            }

            // Heights are summed here, not bottoms. A 16-pixel icon next to a lone title that is
            // 15 + 4 = 19 tall gives Y = (19 - 16) / 2 = 1, which replaces the first offset of 4.
            int height = Math.Max(imageBounds.Height, subtextBounds.Height + textBounds.Height);
            if (imageBounds.Height < height)
            {
                imageBounds.Y = (height - imageBounds.Height)/2;
            }

        }
        #endregion

        /// <summary>
        /// Returns the string representation of the item.
        /// </summary>
        /// <returns>The string representation of the item.</returns>
        public override string ToString()
        {
            // Without a DisplayMember, the list box shows an item's ToString text, so this is the
            // title.
            return Text;
        }

        /// <summary>
        /// Releases the managed resources used by this <see cref="ListItemEx"/> object and optionally releases the unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The list still draws Image, so the item should be removed from the list before it is
            // disposed.
            _image?.Dispose();
        }
    }
}
