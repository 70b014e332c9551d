/*
 * Defines an owner-drawn list entry that holds an image, a title, an optional subtitle and a
 * value, and sizes and paints itself for a ListBoxEx. OnMeasureItem and OnDrawItem both call
 * LayoutItem, which places the image, text and subtext rectangles relative to the item's own
 * origin. Measuring turns those rectangles into an item height and width. Drawing shifts them by
 * the item bounds, then paints the background, image, title, a separator line with the subtitle,
 * and finally a border picked from the draw state. Dispose releases the image handed to the
 * constructor.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Represents the extended list item.
    /// </summary>
    public class ListItemEx : System.IDisposable
    {
        #region Constants

        /// <summary>
        /// The border rectangle is shrunk by this amount so its right and bottom lines stay inside
        /// the item, and the image is drawn this far in from its layout position.
        /// </summary>
        private const int listItemBorderSpacing = 1;
        /// <summary>
        /// Base gap for the layout: the image starts at 2 * 2 = 4 pixels, and the text column
        /// starts 3 * 2 = 6 pixels past the image's right edge.
        /// </summary>
        private const int listItemPadding = 2;
        /// <summary>
        /// The separator under the title stops 4 + 2 = 6 pixels short of the text rectangle's right
        /// edge.
        /// </summary>
        private const int linePaddingRight = 4;

        #endregion

        /// <summary>
        /// Value is the only member that can change after construction besides Text.
        /// </summary>
        private object _value;
        private readonly string _subText;

        private readonly Image _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemEx"/> class with
        /// specified image, text and value.
        /// </summary>
        /// <param name="image">The image of the item.</param>
        /// <param name="text">The text of the item.</param>
        /// <param name="value">The value of the item.</param>
        public ListItemEx(Image image, string text, object value)
            : this(image, text, string.Empty, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListItemEx"/> class with specified image, text,
        /// subtext and value.
        /// </summary>
        /// <param name="image">The image of the item.</param>
        /// <param name="text">The text of the item.</param>
        /// <param name="subtext">The subtext of the item.</param>
        /// <param name="value">The value of the item.</param>
        public ListItemEx(Image image, string text, string subtext, object value)
        {
            // The item keeps this image and disposes it in Dispose, so it must not be disposed
            // while the item is still drawn.
            _image = image;
            Text = text;
            _subText = subtext;
            _value = value;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get; set;
        }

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
            get => _value;
            set => _value = value;
        }

        internal virtual void OnDrawItem(ListBoxEx list, DrawItemEventArgs e)
        {
            if (list == null)
            {
                return;
            }

            // True when the item is hot-lit and sits directly below the selected item (index =
            // selected + 1). Its border is then drawn without the top edge.
            bool isItemHot = (e.State & DrawItemState.HotLight) == DrawItemState.HotLight &&
                e.Index - list.SelectedIndex == 1;
            // True when the item is hot-lit and sits directly above the selected item (index =
            // selected - 1). Its border is then drawn without the bottom edge.
            bool isItemHotBefore = (e.State & DrawItemState.HotLight) == DrawItemState.HotLight &&
                e.Index - list.SelectedIndex == -1;

            Brush backBrush;
            Brush foreBrush;
            Pen borderPen;
            Rectangle borderRectangle;
            // HotLight is tested before Selected, so a hot item gets the hot style even when it is
            // also selected. Both styles fill with the Selected color and frame with
            // ActiveCaptionStart.
            if ((e.State & DrawItemState.HotLight) == DrawItemState.HotLight)
            {
                backBrush = new SolidBrush(list.ControlRendering.Colors.Selected);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart);
                borderRectangle = e.Bounds;
                borderRectangle.Height -= listItemBorderSpacing;
                borderRectangle.Width -= listItemBorderSpacing;
            }
            else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                backBrush = new SolidBrush(list.ControlRendering.Colors.Selected);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart, 1.0f);
                borderRectangle = e.Bounds;
                borderRectangle.Height -= listItemBorderSpacing;
                borderRectangle.Width -= listItemBorderSpacing;
            }
            else
            {
                backBrush = new SolidBrush(list.BackColor);
                foreBrush = new SolidBrush(list.ForeColor);
                borderPen = new Pen(list.ControlRendering.Colors.ActiveCaptionStart);
                // An empty border rectangle means no frame is drawn in the normal state. The pen
                // is still created so the finally block below can always dispose it.
                borderRectangle = Rectangle.Empty;
            }

            Rectangle imageBounds;
            Rectangle textBounds;
            Rectangle subtextBounds;
            // LayoutItem measures from the item's origin, so every rectangle is moved to the
            // item's real position. For example, text at Y 2 in an item whose top is 44 ends up at
            // Y 46.
            LayoutItem(list, e.Graphics, out imageBounds, out textBounds, out subtextBounds);
            imageBounds.Offset(e.Bounds.Location);
            textBounds.Offset(e.Bounds.Location);
            subtextBounds.Offset(e.Bounds.Location);

            e.Graphics.FillRectangle(backBrush, e.Bounds);
            // imageBounds has an empty size only when the item has no image.
            if (!imageBounds.Size.IsEmpty)
            {
                list.ControlRendering.DrawImage(e.Graphics, _image, imageBounds.X + listItemBorderSpacing, imageBounds.Y + listItemBorderSpacing);
            }

            list.ControlRendering.DrawString(e.Graphics, Text, list.Font, foreBrush, textBounds);

            // A subtitle brings a separator line drawn along the bottom of the title, followed by
            // the subtitle text in SubtitleFont.
            if (!subtextBounds.Size.IsEmpty)
            {
                list.ControlRendering.DrawEdge(e.Graphics, new Point(textBounds.Left, textBounds.Bottom), new Point(textBounds.Right - linePaddingRight - listItemPadding, textBounds.Bottom));
                list.ControlRendering.DrawString(e.Graphics, SubText, list.SubtitleFont, foreBrush, subtextBounds);
            }

            // The pen is released even if drawing the border throws; the brushes are disposed only
            // after the focus rectangle is drawn.
            try
            {
                if (!borderRectangle.IsEmpty)
                {
                    if (isItemHot)
                    {
                        DrawRectangleWithoutTopBorder(e.Graphics, borderPen, borderRectangle);
                    }
                    else if (isItemHotBefore)
                    {
                        DrawRectangleWithoutBottomBorder(e.Graphics, borderPen, borderRectangle);
                    }
                    else
                    {
                        e.Graphics.DrawRectangle(borderPen, borderRectangle);
                    }
                }
            }
            finally
            {
                borderPen.Dispose();
            }

            // The focus rectangle is drawn last, on top of the border.
            if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
            {
                e.DrawFocusRectangle();
            }

            foreBrush.Dispose();
            backBrush.Dispose();
        }

        /// <summary>
        /// Draws the bottom, left and right edges, using X + Width and Y + Height as the inclusive
        /// far edges.
        /// </summary>
        private static void DrawRectangleWithoutTopBorder(Graphics graphics, Pen pen, Rectangle rectangle)
        {
            graphics.DrawLine(pen, rectangle.X, rectangle.Y + rectangle.Height, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X + rectangle.Width, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
        }

        /// <summary>
        /// Draws the top, left and right edges and leaves the bottom open.
        /// </summary>
        private static void DrawRectangleWithoutBottomBorder(Graphics graphics, Pen pen, Rectangle rectangle)
        {
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y);
            graphics.DrawLine(pen, rectangle.X, rectangle.Y, rectangle.X, rectangle.Y + rectangle.Height);
            graphics.DrawLine(pen, rectangle.X + rectangle.Width, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
        }

        /// <summary>
        /// Height is the largest of image bottom, title bottom and subtitle bottom plus padding.
        /// For example, a 16 px image with text ending at 20 gives 2 + 20 = 22.
        /// </summary>
        internal virtual void OnMeasureItem(ListBoxEx list, MeasureItemEventArgs e)
        {
            if (list == null)
            {
                return;
            }

            Rectangle imageBounds;
            Rectangle textBounds;
            Rectangle subtextBounds;
            LayoutItem(list, e.Graphics, out imageBounds, out textBounds, out subtextBounds);
            // LayoutItem's bottoms are measured from the item's top, so the largest bottom plus
            // padding is the full row height.
            e.ItemHeight = listItemPadding + System.Math.Max(
                imageBounds.Bottom,
                System.Math.Max(subtextBounds.Bottom, textBounds.Bottom));
            // The text rectangle always spans to the list width minus padding: a 200-pixel list
            // gives 198 unless the subtitle reaches further.
            e.ItemWidth = System.Math.Max(subtextBounds.Right, textBounds.Right);
        }

        /// <summary>
        /// Places the image at (4, 4) at its natural size. The text column starts 6 pixels past the
        /// image's right edge, or at 6 when there is no image, because an empty rectangle's Right
        /// is 0. The title wraps within the remaining width. For example, a 16-pixel image gives
        /// left 26, and a 200-pixel list then leaves 172 pixels of text width.
        /// </summary>
        private void LayoutItem(ListBoxEx list, Graphics g, out Rectangle imageBounds, out Rectangle textBounds, out Rectangle subtextBounds)
        {
            imageBounds = Rectangle.Empty;
            if (Image != null)
            {
                imageBounds = new Rectangle(listItemPadding * 2, listItemPadding * 2, Image.Width, Image.Height);
            }

            int left = imageBounds.Right + listItemPadding * 3;
            int width = list.Width;
            // An empty title is measured as a single space, so it still takes one line of height.
            Size textSize = Size.Round(g.MeasureString(string.IsNullOrEmpty(Text) ? " " : Text, list.Font, width - (left + listItemPadding), StringFormat.GenericTypographic));
            textBounds = new Rectangle(left, listItemPadding, width - (left + listItemPadding), textSize.Height);

            int topCorrection;

            if (!string.IsNullOrEmpty(SubText))
            {
                Size subTextSize = Size.Round(g.MeasureString(SubText, list.SubtitleFont, width - (left + listItemPadding), StringFormat.GenericTypographic));
                // The subtitle goes 1 pixel (2 / 2) below the title, with 2 extra pixels of
                // height. Its width is the measured text width, not the column width.
                subtextBounds = new Rectangle(left, textBounds.Bottom + listItemPadding / 2,
                    subTextSize.Width, subTextSize.Height + listItemPadding);
            }
            else
            {
                // With no subtitle, the title grows by 4 pixels and is centred against the image
                // height, but sits no higher than 2. Example: text 13 with image 32 gives (32 -
                // 13) / 2 = 9, while image 16 gives 1, so the title stays at 2.
                subtextBounds = Rectangle.Empty;
                textBounds.Height += listItemPadding * 2;
                int textHeight = System.Math.Max(textSize.Height, imageBounds.Height);
                textBounds.Y = System.Math.Max(listItemPadding, (textHeight - textSize.Height) / 2);
            }

            // The content height is the larger of the image height and the title plus subtitle
            // heights.
            topCorrection = System.Math.Max(imageBounds.Height, subtextBounds.Height + textBounds.Height);

            // Center the image in the row:
            if (imageBounds.Height < topCorrection)
            {
                // This replaces the initial Y of 4. Example: a 16-pixel image in a 30-pixel
                // content height gets Y = 7.
                imageBounds.Y = (topCorrection - imageBounds.Height) / 2;
            }
        }

        /// <summary>
        /// Returns a string representation of the item.
        /// </summary>
        /// <returns>A string representation of the item.</returns>
        public override string ToString() => Text;

        /// <summary>
        /// Releases all resources used by this <see cref="ListItemEx"/>.
        /// </summary>
        public void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
            }
        }
    }
}
