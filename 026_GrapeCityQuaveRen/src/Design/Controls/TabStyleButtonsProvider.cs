/*
 * Draws the tabs of a custom tab control as separate rounded buttons with vertical separator lines
 * between them, and gives only the selected tab a gradient fill and an outline. The constructor
 * sets the shared base-class styling fields, which fix the button look: no overlap, no close
 * button, rounded corners and a 4 px side margin. PaintTab gets each tab's outline from
 * GetTabBorder, then either fills it through one of the FillTab overloads or floods it with the
 * control's back colour. AddTabBorder builds the rounded outline, which is inset from the tab
 * bounds by Margin. Page borders, closers and overlap expansion are reduced to no-ops, so only the
 * tab strip itself is painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;



using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.QuaveRen.Design.Controls
{
	using TabAlignment = System.Windows.Forms.TabAlignment;

    internal class TabStyleButtonsProvider : TabStyleProvider
    {
        /// <summary>
        /// Horizontal (X) and vertical (Y) inset of each button inside its tab bounds; the Margin
        /// setter keeps both non-negative.
        /// </summary>
        private Point _margin;
        private Color _TabBorderColor = Color.Empty;
        /// <summary>
        /// Colour of the vertical line drawn between neighbouring tabs; the constructor sets it to
        /// ControlDark.
        /// </summary>
        private Color _separatorLineColor = Color.Empty;

        public TabStyleButtonsProvider(CustomTabControl tabControl)
            : base(tabControl)
        {
            // Text sits at the leading edge: on the right in right-to-left layout, on the left
            // otherwise.
            if (_TabControl.RightToLeftLayout == true)
                TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            else
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // Base styling: no overlap between tabs and no close button. _Radius becomes the size
            // of the corner arc box in AddTabBorder, and the margin is 4 px on each side with no
            // vertical inset.
            _Overlap = 0;
            _ShowTabCloser = false;
            _Radius = 4;
            _margin = new Point(4, 0);
            _ImageTextSpace = 2;
            // Empty select and border colours make PaintTab use the two-colour menu-selection
            // gradient, and make FillTab outline the tab with the menu-item border colour.
            _SelectColor = Color.Empty;
            _BorderColor = Color.Empty;
            _separatorLineColor = SystemColors.ControlDark;


            Padding = new Point(8, 4);
        }

        public Color SeparatorLineColor
        {
            get { return _separatorLineColor; }
            set
            {
                // An unchanged value returns early, so no repaint is requested.
                if (_separatorLineColor == value) return;
                _separatorLineColor = value;
                _TabControl.Invalidate();
            }
        }


        #region Public Properties


        public Point Margin
        {
            get { return _margin; }
            set
            {
                if (_margin == value) return;
                // A negative value throws before anything is stored, so the old margin stays and
                // no repaint happens.
                if (value.X < 0 || value.Y < 0)
                    throw new InvalidOperationException("Value of Margin property can't be less then zero");
                _margin = value;
                _TabControl.Invalidate();
            }

        }


        #endregion

        /// <summary>
        /// Appends a closed rounded rectangle for one tab to path. Only Top and Bottom alignment
        /// are handled; any other alignment throws NotSupportedException.
        /// </summary>
        public override void AddTabBorder(GraphicsPath path, Rectangle tabBounds)
        {
            Rectangle rect = Rectangle.Empty;
            switch (_TabControl.Alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    {
                        // The first tab, found by comparing with GetTabRect(0), is inset only on
                        // its right side, so it stays flush with the leading edge. For example,
                        // with margin (4,0), bounds X=0,W=80 give X=0,W=76, while a later tab at
                        // X=80,W=80 becomes X=84,W=72.
                        if (GetTabRect(0).Equals(tabBounds))
                        {
                            rect =
                                new Rectangle(tabBounds.X,
                                              tabBounds.Y + _margin.Y, 
                                              tabBounds.Width - _margin.X,
                                              tabBounds.Height - (2 * _margin.Y));
                        } else
                        {
                            rect = 
                                new Rectangle(tabBounds.X + _margin.X,
                                              tabBounds.Y + _margin.Y, 
                                              tabBounds.Width - (2 * _margin.X), 
                                              tabBounds.Height - (2 * _margin.Y));
                        }

                        // Each corner arc uses a whRound-by-whRound box, so every straight edge
                        // stops whRound/2 short of a corner. With radius 4 the top line runs from
                        // Left+2 to Right-2. The segments go clockwise from the top edge, and each
                        // arc sweeps 90 degrees, so the path joins up where it began.
                        int whRound = _Radius;
                        path.AddLine(rect.Left + whRound / 2, rect.Top, rect.Right - whRound / 2, rect.Top);
                        path.AddArc(rect.Right - whRound, rect.Top, whRound, whRound, 270f, 90f);
                        path.AddLine(rect.Right, rect.Top + whRound / 2, rect.Right, rect.Bottom - whRound / 2);
                        path.AddArc(rect.Right - whRound, rect.Bottom - whRound, whRound, whRound, 0f, 90f);
                        path.AddLine(rect.Right - whRound / 2, rect.Bottom, rect.Left + whRound / 2, rect.Bottom);
                        path.AddArc(rect.Left, rect.Bottom - whRound, whRound, whRound, 90f, 90f);
                        path.AddLine(rect.Left, rect.Bottom - whRound / 2, rect.Left, rect.Top + whRound / 2);
                        path.AddArc(rect.Left, rect.Top, whRound, whRound, 180f, 90f);
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException("Supported only Bottom alignment");
                    }
            }
        }

        /// <summary>
        /// Returns an empty path, so no border is drawn around the tab page.
        /// </summary>
        public override GraphicsPath GetTabPageBorder(int index)
        {
            GraphicsPath path = new GraphicsPath();
            return path;
        }

        /// <summary>
        /// Left empty, so no close glyph is drawn, matching _ShowTabCloser = false.
        /// </summary>
        protected override void DrawTabCloser(int index, Graphics graphics)
        {
        }

        /// <summary>
        /// Returns the rectangle unchanged, so tabs are not stretched to meet the page.
        /// </summary>
        protected override Rectangle ExpandToOverlapTabPage(Rectangle rect)
        {
            return rect;
        }

        /// <summary>
        /// Moves the text down 3 px and shortens it by 3 px, so its bottom edge stays put. For
        /// example, Y=0,H=20 becomes Y=3,H=17.
        /// </summary>
        protected override Rectangle GetAlignedTextBounds(Rectangle textRect)
        {
            textRect.Height -= 3;
            textRect.Y += 3;
            return textRect;
        }

        /// <summary>
        /// Moves the image 4 px down and 2 px right and shortens it by 4 px. The bottom edge and
        /// the width stay the same.
        /// </summary>
        protected override RectangleF GetAlignedImageBounds(RectangleF imageRect)
        {
            imageRect.Height -= 4;
            imageRect.Y += 4;
            imageRect.X += 2;
            return imageRect;
        }

        /// <summary>
        /// Paints a tab.
        /// </summary>
        /// <param name="index">The zero-based index of the tab to paint.</param>
        /// <param name="graphics">The graphics to paint the tab on.</param>
        public override void PaintTab(int index, Graphics graphics)
        {
            using (GraphicsPath path = GetTabBorder(index))
            {
                Rectangle tabBounds = GetTabRect(index);
                // Every tab except the last gets a 2 px separator on its right edge, inset 2 px
                // from the top and bottom. It is drawn before the fill.
                if (index != _TabControl.TabCount - 1)
                {
                    graphics.DrawLine(new Pen(_separatorLineColor, 2), tabBounds.Right, tabBounds.Top + 2, tabBounds.Right, tabBounds.Bottom - 2);
                }
                if (index == _TabControl.SelectedIndex)
                {
                    // With a select colour set, the fill runs ControlLightLight to SelectColor
                    // across one half and back to ControlLightLight across the other. Otherwise a
                    // two-colour menu-selection gradient is used.
                    if (_SelectColor != Color.Empty)
                    {
                        FillTab(path, graphics, SystemColors.ControlLightLight, _SelectColor, SystemColors.ControlLightLight, _BorderColor);
                    }
                    else
                    {
                        FillTab(path, graphics,
                                ProfessionalColors.MenuItemSelectedGradientBegin,
                                ProfessionalColors.MenuItemSelectedGradientEnd,
                                _BorderColor);
                    }
                }
                else
                {
                    // Unselected tabs are flooded with the control's back colour and get no
                    // outline, so they look flat.
                    graphics.FillPath(new SolidBrush(_TabControl.BackColor), path);
                }
            }

        }

        /// <summary>
        /// Splits the path bounds into two equal halves along the tab's thickness: top and bottom
        /// halves for horizontal tabs, left and right halves for vertical ones. The first half is
        /// filled begin-to-middle and the second middle-to-end. For example, bounds 24 px high give
        /// two 12 px bands. The tab is then outlined in borderColor.
        /// </summary>
        private void FillTab(GraphicsPath tabpath, Graphics graphics, Color beginBrushColor, Color middleBrushColor, Color endBrushColor, Color borderColor)
        {
            SizeF size;
            RectangleF rect;
            RectangleF rect2;
            SizeF size2;
            RectangleF rect4;
            RectangleF rect5;
            var bounds = tabpath.GetBounds();
            switch (_TabControl.Alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    size = new SizeF(bounds.Width, bounds.Height / 2f);
                    rect = new RectangleF(bounds.Location, size);
                    rect2 = new RectangleF(new PointF(bounds.X, bounds.Y + size.Height), size);
                    using (Region region = new Region(rect))
                    {
                        // only fill in the area that is in the tabpath
                        using (LinearGradientBrush lgbrush = new LinearGradientBrush(rect, beginBrushColor, middleBrushColor, LinearGradientMode.Vertical))
                        {
                            // Intersecting the half-rectangle with the tab path keeps the gradient
                            // inside the rounded corners.
                            region.Intersect(tabpath);
                            graphics.FillRegion(lgbrush, region);
                        }
                    }
                    using (Region region2 = new Region(rect2))
                    {
                        // only fill in the area that is in the tabpath
                        using (LinearGradientBrush brush2 = new LinearGradientBrush(rect2, middleBrushColor, endBrushColor, LinearGradientMode.Vertical))
                        {
                            region2.Intersect(tabpath);
                            graphics.FillRegion(brush2, region2);
                        }
                    }
                    break;

                case TabAlignment.Left:
                case TabAlignment.Right:
                    size2 = new SizeF(bounds.Width / 2f, bounds.Height);
                    rect4 = new RectangleF(bounds.Location, size2);
                    rect5 = new RectangleF(new PointF(bounds.X + size2.Width, bounds.Y), size2);
                    using (Region region3 = new Region(rect4))
                    {
                        // only fill in the area that is in the tabpath
                        using (LinearGradientBrush brush3 = new LinearGradientBrush(rect4, beginBrushColor, middleBrushColor, LinearGradientMode.Horizontal))
                        {
                            region3.Intersect(tabpath);
                            graphics.FillRegion(brush3, region3);
                        }
                    }
                    using (Region region4 = new Region(rect5))
                    {
                        using (LinearGradientBrush brush4 = new LinearGradientBrush(rect5, middleBrushColor, endBrushColor, LinearGradientMode.Horizontal))
                        {
                            // only fill in the area that is in the tabpath
                            region4.Intersect(tabpath);
                            graphics.FillRegion(brush4, region4);
                        }
                    }
                    break;
            }
            // An empty border colour falls back to the menu-item border colour, so a selected tab
            // is always outlined.
            if (borderColor == Color.Empty)
            {
                borderColor = ProfessionalColors.MenuItemBorder;
            }
            using (var pen = new Pen(borderColor))
            {
                graphics.DrawPath(pen, tabpath);
            }

        }

        /// <summary>
        /// Two-colour variant: one gradient spans the whole path bounds, vertically for top and
        /// bottom tabs and horizontally for side tabs. It is clipped to the path and then outlined
        /// in the same way as the three-colour overload.
        /// </summary>
        private void FillTab(GraphicsPath tabpath, Graphics graphics, Color beginBrushColor, Color endBrushColor, Color borderColor)
        {
            RectangleF rect6 = tabpath.GetBounds();
            switch (_TabControl.Alignment)
            {
                case TabAlignment.Top:
                case TabAlignment.Bottom:
                    using (Region region = new Region(rect6))
                    {
                        // only fill in the area that is in the tabpath
                        using (LinearGradientBrush lgbrush = new LinearGradientBrush(rect6, beginBrushColor, endBrushColor, LinearGradientMode.Vertical))
                        {
                            region.Intersect(tabpath);
                            graphics.FillRegion(lgbrush, region);
                        }
                    }
                    break;

                case TabAlignment.Left:
                case TabAlignment.Right:
                    using (Region region2 = new Region(rect6))
                    {
                        // only fill in the area that is in the tabpath
                        using (LinearGradientBrush brush = new LinearGradientBrush(rect6, beginBrushColor, endBrushColor, LinearGradientMode.Horizontal))
                        {
                            region2.Intersect(tabpath);
                            graphics.FillRegion(brush, region2);
                        }
                    }
                    break;
            }

            if (borderColor == Color.Empty)
            {
                borderColor = ProfessionalColors.MenuItemBorder;
            }
            using (var pen = new Pen(borderColor))
            {
                graphics.DrawPath(pen, tabpath);
            }
        }

    }
}
