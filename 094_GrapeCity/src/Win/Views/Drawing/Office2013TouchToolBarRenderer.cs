/*
 * Draws toolstrips in a flat Office 2013 style using colors from
 * Office2013TouchToolBarRendererColorTable: a one-pixel border on touch toolbars, solid fills for
 * pressed and hovered buttons, inset separators and raised arrows. Each override draws only for
 * the strip or item types it checks and hands anything else to the base ToolStripRenderer. Button
 * backgrounds share RenderItemInternal, and background images go through DrawBackgroundImage,
 * which places them with CalculateBackgroundImageRectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GrapeCity.Win.Views.Drawing
{
    using GrapeCity.Win.Spread.InputMan.CellType;

    internal class Office2013TouchToolBarRenderer : ToolStripRenderer
    {
        /// <summary>
        /// 外枠をOffice 2013のデザインで描画するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Only TouchToolBar strips get the custom border; every other strip keeps the base
            // border.
            TouchToolBar toolBar = e.ToolStrip as TouchToolBar;
            if(toolBar != null)
            {
                Graphics g = e.Graphics;
                //TouhToolBarの外枠をOffice2013のデザインで描画する
                if(toolBar != null)
                {

                    Rectangle rect = new Rectangle(Point.Empty, toolBar.Size);

                    using(Pen p = new Pen(Office2013TouchToolBarRendererColorTable.ToolStripBorder, 1f)){
                        // Width and height are reduced by one because DrawRectangle with a
                        // one-pixel pen covers one pixel past the given size, so the right and
                        // bottom edges would otherwise fall outside the strip.
                        g.DrawRectangle(p, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);                        
                    }
                    
                }
            } else{
                base.OnRenderToolStripBorder(e);
            }
        }

        /// <summary>
        /// ToolStripの背景を描画する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if(e.ToolStrip != null)
            {
                //paint background
                Color backColor = Color.Empty;

                // The color table's background is used only while the strip still has the control
                // default back color; any other back color is painted as it is.
                if(e.ToolStrip.BackColor == Control.DefaultBackColor)
                {
                    backColor = Office2013TouchToolBarRendererColorTable.ToolStripDropDownBackground;
                }
                else
                {
                    backColor = e.ToolStrip.BackColor;
                }

                using(SolidBrush backBrush = new SolidBrush(backColor))
                {
                    e.Graphics.FillRectangle(backBrush, new Rectangle(Point.Empty, e.ToolStrip.Size));
                }

                //paint backgroung image
                if(e.ToolStrip.BackgroundImage != null)
                {
                    // The image is laid out against the client rectangle but clipped to the whole
                    // strip, with no scroll offset and left-to-right placement.
                    DrawBackgroundImage(e.Graphics, e.ToolStrip.BackgroundImage, backColor, e.ToolStrip.BackgroundImageLayout, e.ToolStrip.ClientRectangle, new Rectangle(Point.Empty, e.ToolStrip.Size), Point.Empty, RightToLeft.No);
                }
            } else{
                base.OnRenderToolStripBackground(e);
            }
        }


        /// <summary>
        /// Checkが入っていないToolStripButtonの背景をOffice 2013デザインで描画するイベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton orgItem = e.Item as ToolStripButton;
            if(orgItem != null)
            {
                Graphics g = e.Graphics;

                Rectangle rect = new Rectangle(Point.Empty, orgItem.Size);

                // Only unchecked buttons are filled; a checked or indeterminate button gets no
                // background from this renderer, and the base method is not called for it.
                if(orgItem.CheckState == CheckState.Unchecked)
                {
                    RenderItemInternal(e);
                    return;

                }
            } else 
            {
                base.OnRenderButtonBackground(e);
            }
        }


        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Drop-down buttons share the unchecked-button fill; other items fall back to the base
            // renderer.
            if(e.Item is ToolStripDropDownButton)
            {
                Graphics g = e.Graphics;
                Rectangle rect = new Rectangle(Point.Empty, e.Item.Size);
                RenderItemInternal(e);

            }
            else
            {
                base.OnRenderDropDownButtonBackground(e);
            }
        }


        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            if(e.Item is ToolStripSeparator)
            {
                Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
                // The line runs through the middle of the separator with 3 pixels left free at
                // each end. A vertical 6 by 25 item gives a line at x = 3 from y = 3 to y = 22,
                // and Math.Max keeps the length at zero for items shorter than 6 pixels.
                if(e.Vertical)
                {
                    r.Y += 3;
                    r.Height = Math.Max(0, r.Height - 6);
                    int x = r.Left + (r.Width / 2);
                    using(Pen p = new Pen(Office2013TouchToolBarRendererColorTable.SeparatorColor, 1f))
                    {
                        e.Graphics.DrawLine(p, x, r.Top, x, r.Bottom);
                    }
                }
                else
                {
                    r.X += 3;
                    r.Width = Math.Max(0, r.Width - 6);
                    int y = r.Top + (r.Height / 2);
                    using(Pen p = new Pen(Office2013TouchToolBarRendererColorTable.SeparatorColor, 1f))
                    {
                        e.Graphics.DrawLine(p, r.Left, y, r.Right, y);
                    }
                }
            } else{
                base.OnRenderSeparator(e);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            //文字列と画像を上下に並べた際にイメージを正しく描画できないバグ対策
            if(e.Item is ToolStripActionButton && e.Item.Image != null && e.Item.TextImageRelation == TextImageRelation.ImageAboveText)
            {
                // When the image sits above the text on a ToolStripActionButton, the text is moved
                // down by DistanceBetweenImageAndText to make room for the image.
                e.TextRectangle = new Rectangle(e.TextRectangle.X, e.TextRectangle.Y + ToolStripActionButton.DistanceBetweenImageAndText, e.TextRectangle.Width, e.TextRectangle.Height);
            }
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            if(e.Item is ToolStripDropDownItem)
            {
                // A down arrow is lifted by a sixth of its height using integer division, so a
                // 12-pixel-high arrow moves up 2 pixels. Every drop-down item, whatever the
                // direction, gets the table's arrow color before the base draws it.
                if(e.Direction == ArrowDirection.Down)
                {
                    e.ArrowRectangle = new Rectangle(e.ArrowRectangle.X, e.ArrowRectangle.Y - e.ArrowRectangle.Height / 6, e.ArrowRectangle.Width, e.ArrowRectangle.Height);
                }
                e.ArrowColor = Office2013TouchToolBarRendererColorTable.ArrowColor;
            }
            base.OnRenderArrow(e);
        }

        #region RenderHelper

        private void RenderPressedButtonFill(Graphics g, Rectangle bounds)
        {
            // Zero-sized bounds are skipped, so no brush is created and nothing is drawn for them.
            if (bounds.Width == 0 || bounds.Height == 0)
            {
                return;
            }
            using(System.Drawing.Brush brush = new SolidBrush(Office2013TouchToolBarRendererColorTable.ButtonPressedHighlight))
            {
                g.FillRectangle(brush, bounds);
            }
        }

        private void RenderSelectedButtonFill(Graphics g, Rectangle bounds)
        {
            if (bounds.Width == 0 || bounds.Height == 0)
            {
                return;
            }
            using(System.Drawing.Brush brush = new SolidBrush(Office2013TouchToolBarRendererColorTable.ButtonSelectedHighlight))
            {
                g.FillRectangle(brush, bounds);
            }

        }

        /// <summary>
        /// Draws the background image first, then at most one fill, chosen in the order pressed,
        /// selected, plain. The fills are opaque, so a pressed or selected item covers its own
        /// image.
        /// </summary>
        private void RenderItemInternal(ToolStripItemRenderEventArgs e)
        {
            Graphics g = e.Graphics;
            ToolStripItem item = e.Item;
            Rectangle bounds = new Rectangle(Point.Empty, item.Size);
            // A selected item's image is clipped to its content rectangle; otherwise it is clipped
            // to the whole item.
            Rectangle imgRectangle = (item.Selected) ? item.ContentRectangle : bounds;
            if(item.BackgroundImage != null)
            {
                DrawBackgroundImage(e.Graphics, item.BackgroundImage, item.BackColor, item.BackgroundImageLayout, bounds, imgRectangle, Point.Empty, RightToLeft.No);
            }
            if(item.Pressed)
            {
                RenderPressedButtonFill(g, bounds);
            }
            else if(item.Selected)
            {
                RenderSelectedButtonFill(g, bounds);
            } else
            {
                //色の比較をするためownerがnullのケースの時は何もしない
                if(item.Owner != null)
                {
                    // A plain item is filled only when its back color differs from its owner's, so
                    // an item in the strip's color leaves whatever is already drawn beneath it.
                    if(item.BackColor != item.Owner.BackColor)
                    {

                        using(System.Drawing.Brush brush = new SolidBrush(item.BackColor))
                        {
                            g.FillRectangle(brush, bounds);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Tile layout fills the clip rectangle with a texture brush shifted by the scroll offset.
        /// Every other layout first paints the clip rectangle in backColor, then draws the image at
        /// the rectangle from CalculateBackgroundImageRectangle. If that rectangle fits inside the
        /// clip, the whole image is drawn scaled into it. If it spills out, only the part inside
        /// the clip is drawn, in a way that depends on the layout.
        /// </summary>
        internal static void DrawBackgroundImage(Graphics g, Image backgroundImage, Color backColor, ImageLayout backgroundImageLayout, Rectangle bounds, Rectangle clipRect, Point scrollOffset, RightToLeft rightToLeft)
        {
            if(g == null)
            {
                throw new ArgumentNullException("g");
            }
            if(backgroundImageLayout == ImageLayout.Tile)
            {
                using(var imageBrush = new TextureBrush(backgroundImage, System.Drawing.Drawing2D.WrapMode.Tile))
                {
                    if(scrollOffset != Point.Empty)
                    {
                        var transform = imageBrush.Transform;
                        transform.Translate(scrollOffset.X, scrollOffset.Y);
                        imageBrush.Transform = transform;
                    }
                    g.FillRectangle(imageBrush, clipRect);
                }
                return;
            }

            Rectangle imageRect = CalculateBackgroundImageRectangle(bounds, backgroundImage, backgroundImageLayout);

            if(rightToLeft == RightToLeft.Yes && backgroundImageLayout == ImageLayout.None)
            {
                // With right-to-left and no layout, the image is moved to the right edge of the
                // clip: a 40-pixel image in a 100-pixel clip gets 60 added to X.
                imageRect.X += (clipRect.Width - imageRect.Width);
            }

            using(SolidBrush brush = new SolidBrush(backColor))
            {
                g.FillRectangle(brush, clipRect);
            }

            if(!clipRect.Contains(imageRect))
            {
                // Only Stretch, Zoom, None and Center can reach here, since Tile returned earlier;
                // Stretch and Zoom draw the whole image scaled into the part of their rectangle
                // inside the clip.
                if(backgroundImageLayout == ImageLayout.Stretch || backgroundImageLayout == ImageLayout.Zoom)
                {
                    imageRect.Intersect(clipRect);
                    g.DrawImage(backgroundImage, imageRect);
                }
                else if(backgroundImageLayout == ImageLayout.None)
                {
                    // The image rectangle is moved by the clip's origin, and the source is taken
                    // from the image's top-left corner at the size of the visible part, so it is
                    // drawn unscaled.
                    imageRect.Offset(clipRect.Location);
                    Rectangle intersectRect = imageRect;
                    intersectRect.Intersect(clipRect);
                    Rectangle adjustedRect = new Rectangle(Point.Empty, intersectRect.Size);
                    g.DrawImage(backgroundImage, intersectRect, adjustedRect.X, adjustedRect.Y, adjustedRect.Width, adjustedRect.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    Rectangle intersectRect = imageRect;
                    intersectRect.Intersect(clipRect);

                    // The source rectangle is the visible part in image coordinates: when the
                    // image starts 10 pixels left of the clip, reading begins 10 pixels into the
                    // image.
                    Rectangle adjustedRect = new Rectangle(new Point(intersectRect.X - imageRect.X, intersectRect.Y - imageRect.Y), intersectRect.Size);

                    g.DrawImage(backgroundImage, intersectRect, adjustedRect.X, adjustedRect.Y, adjustedRect.Width, adjustedRect.Height, GraphicsUnit.Pixel);
                }
            }
            else
            {
                //  Rotate, Flip, Tile, Center, Stretch, Zoom
                ImageAttributes imageAttrib = new ImageAttributes();
                imageAttrib.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                g.DrawImage(backgroundImage, imageRect, 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel, imageAttrib);
                imageAttrib.Dispose();
            }

        }

        /// <summary>
        /// Returns where a background image goes within bounds for a layout; with no image, or for
        /// Tile, the bounds come back unchanged.
        /// </summary>
        internal static Rectangle CalculateBackgroundImageRectangle(Rectangle bounds, Image backgroundImage, ImageLayout imageLayout)
        {
            Rectangle result = bounds;
            if(backgroundImage != null)
            {
                switch(imageLayout)
                {
                    case ImageLayout.None:
                        result.Size = backgroundImage.Size;
                        break;
                    case ImageLayout.Tile:
                        break;
                    // On any axis where the image is not smaller, Center keeps the bounds
                    // position. Otherwise it centres the image from zero rather than from bounds.X
                    // or bounds.Y: bounds 100 by 40 and a 60 by 20 image give X = 20 and Y = 10.
                    case ImageLayout.Center:
                        {
                            result.Size = backgroundImage.Size;
                            Size size = bounds.Size;
                            if(size.Width > result.Width)
                            {
                                result.X = (size.Width - result.Width) / 2;
                            }
                            if(size.Height > result.Height)
                            {
                                result.Y = (size.Height - result.Height) / 2;
                            }
                            break;
                        }
                    case ImageLayout.Stretch:
                        result.Size = bounds.Size;
                        break;
                    // Zoom fits the image inside bounds keeping its shape, using the smaller scale
                    // and rounding the other side. The free space is split evenly only when
                    // bounds.X or bounds.Y is non-negative. Bounds 100 by 40 and a 50 by 50 image
                    // give scales 2 and 0.8, so height 40, width 40 and X = 30.
                    case ImageLayout.Zoom:
                        {
                            Size size = backgroundImage.Size;
                            float widthScale = (float)bounds.Width / (float)size.Width;
                            float heightScale = (float)bounds.Height / (float)size.Height;
                            if(widthScale >= heightScale)
                            {
                                result.Height = bounds.Height;
                                result.Width = (int)((size.Width * heightScale) + 0.5);
                                if(bounds.X >= 0)
                                {
                                    result.X = (bounds.Width - result.Width) / 2;
                                }
                            }
                            else
                            {
                                result.Width = bounds.Width;
                                result.Height = (int)((size.Height * widthScale) + 0.5);
                                if(bounds.Y >= 0)
                                {
                                    result.Y = (bounds.Height - result.Height) / 2;
                                }
                            }
                            break;
                        }
                }
            }
            return result;
        }
        #endregion

    }
}
