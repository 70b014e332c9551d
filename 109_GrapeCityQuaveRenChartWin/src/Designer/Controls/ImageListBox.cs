/*
 * Owner-drawn list box that draws each row as an optional picture followed by single-line text.
 * The picture is taken from ImageList at a TypeListItem's ImageIndex. ImageSize fixes the row
 * height. RecalcItemWidth measures the widest item text to decide how many columns fit, switching
 * MultiColumn on or off. It runs on every resize and remeasures all text when the font changes.
 * The widest width is cached between calls, so items added later are only measured if
 * RecalcItemWidth(true) is called or the cache is still zero.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    internal sealed class ImageListBox : ListBox
    {
        /// <summary>
        /// Padding in pixels: above and below the image in the row height, left of the image, and
        /// between the image and the text.
        /// </summary>
        const int IMAGE_GAPS = 4;
        private Size imageSize = Size.Empty;
        private IList imageList;
        /// <summary>
        /// Widest measured item text in pixels. Zero means not yet measured, which makes
        /// RecalcItemWidth measure every item again.
        /// </summary>
        private int _maxItemWidth;

        public ImageListBox()
        {
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
        }

        public Size ImageSize
        {
            get
            {
                return imageSize;
            }
            set
            {
                imageSize = value;
                // Example: a 16x16 image gives rows 16 + 2*4 = 24 pixels high.
                this.ItemHeight = imageSize.Height + IMAGE_GAPS * 2;
            }
        }

        [TypeConverter(typeof(ReferenceConverter))]
        public IList ImageList
        {
            get
            {
                return imageList;
            }
            set
            {
                imageList = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Returns null if the index is out of range, the item is not a TypeListItem, ImageList is
        /// unset, ImageIndex falls outside it, or the entry is not an Image.
        /// </summary>
        private Image getImage(int index)
        {
            int idx = -1;
            if (0 <= index && index < Items.Count)
            {
                if (Items[index] is TypeListItem)
                {
                    idx = (Items[index] as TypeListItem).ImageIndex;
                }
            }
            if (imageList != null)
            {
                if (0 <= idx && idx < imageList.Count)
                {
                    return (imageList[idx] as Image);
                }
            }
            return null;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0 || e.Index >= Items.Count)
                return; // nothing to draw
            // Draw item image and string if any
            Rectangle imgRect = Rectangle.Empty;
            // With no image, imgRect stays empty, so the text starts only IMAGE_GAPS in from the
            // left edge.
            Image img = getImage(e.Index);
            if (img != null)
            {
                imgRect = new Rectangle(e.Bounds.Location, imageSize);
                imgRect.Offset(IMAGE_GAPS, IMAGE_GAPS);
                e.Graphics.DrawImage(img, imgRect);
            }
            Rectangle textRect = e.Bounds;
            // Example: a 16-wide image moves the text 20 pixels right and narrows it by 24,
            // leaving a 4-pixel gap on the right.
            textRect.X += (imgRect.Width + IMAGE_GAPS);
            textRect.Width -= (imgRect.Width + IMAGE_GAPS * 2);
            StringFormat fmt = new StringFormat(StringFormat.GenericDefault);
            fmt.Alignment = StringAlignment.Near;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.FormatFlags |= StringFormatFlags.NoWrap;
            e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, SystemBrushes.WindowText, textRect, fmt);
            e.DrawFocusRectangle();
        }

        [Browsable(false)]
        public override DrawMode DrawMode
        {
            get { return base.DrawMode; }
            // Any assigned value is ignored and OwnerDrawFixed is forced, which OnDrawItem depends
            // on.
            set { base.DrawMode = DrawMode.OwnerDrawFixed; }
        }

        #region Item width Functions

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RecalcItemWidth(false);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            RecalcItemWidth(true);
        }

        public void RecalcItemWidth(bool textChanged)
        {
            // if called by font change event, recalculate every item.
            if (textChanged)
            {
                _maxItemWidth = 0;
            }
            // find max width if not calculated for all items yet
            if (_maxItemWidth == 0)
            {
                if (Items.Count > 0)
                {
                    try
                    {
                        // Measuring needs a Graphics. Without a window handle, or if
                        // CreateGraphics throws, a 1x1 bitmap supplies one.
                        Bitmap bmp = null;
                        Graphics gr = null;
                        try
                        {
                            if (this.IsHandleCreated)
                            {
                                gr = CreateGraphics();
                            }
                        }
                        catch
                        {
                        }
                        if (gr == null)
                            gr = Graphics.FromImage(bmp = new Bitmap(1, 1));

                        foreach (object item in Items)
                        {
                            // TypeListItems are measured by their Value's text, and other items by
                            // their own ToString.
                            object o = (item is TypeListItem) ? (item as TypeListItem).Value : item;
                            _maxItemWidth = Math.Max(_maxItemWidth, (int)(gr.MeasureString(o.ToString(), this.Font).Width));
                        }
                        gr.Dispose();
                        if (bmp != null)
                            bmp.Dispose();
                    }
                    catch (Exception e)
                    {
                        // Measuring errors are only written to the console; the layout below then
                        // uses whatever width had been reached.
                        Console.WriteLine(e.ToString());
                    }
                }
            }
            // calculate column count
            int colWidth = _maxItemWidth + (IMAGE_GAPS * 3) + imageSize.Width;
            // Example: client width 300, widest text 60 and a 16-wide image give colWidth 60+12+16
            // = 88 and floor(300/88) = 3 columns, each 300/3-1 = 99 wide. The count is clamped to
            // between 1 and 10.
            int cols = (int)Math.Floor((double)ClientSize.Width / colWidth);
            cols = Math.Min(Math.Max(1, cols), 10);
            bool multicol = (cols > 1);
            if (this.MultiColumn != multicol)
                this.MultiColumn = multicol;
            if (this.MultiColumn)
            {
                // resize column
                ColumnWidth = ClientSize.Width / cols - 1;
            }
        }
        #endregion
    }
}
