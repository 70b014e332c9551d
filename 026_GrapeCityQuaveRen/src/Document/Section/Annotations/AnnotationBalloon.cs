/*
 * Draws a speech-balloon annotation: a rounded rectangle with text inside and an optional
 * triangular tail at one of eight edge positions. RecalcLayout reserves a strip of the
 * annotation's size for the tail and builds three tail points, keeping them away from the corners.
 * It then traces the rounded body clockwise and splices the tail into the chosen edge, giving one
 * closed GraphicsPath plus a text rectangle inset by the corner radius. Property changes and Load
 * build it without graphics and mark it stale. Render rebuilds it for its graphics when it is
 * stale, missing, or the DPI or printing flag changed, then clips, fills, outlines and writes the
 * text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    /// Provides balloon annotation.
    /// </summary>
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.AnnotationBalloon.bmp")]
    [DescriptionRes("Desc_AnnotationBalloon")]
    public sealed class AnnotationBalloon : AnnotationText
    {
        /// <summary>
        /// Determine tip position.
        /// </summary>
        public enum BallonQuadrant
        {
            /// <summary>
            /// Tip on top left corner.
            /// </summary>
            TopLeft,
            /// <summary>
            /// Tip on top right corner.
            /// </summary>
            TopRight,
            /// <summary>
            /// Tip on bottom left corner.
            /// </summary>
            BottomLeft,
            /// <summary>
            /// Tip on bottom right corner.
            /// </summary>
            BottomRight,
            /// <summary>
            /// Tip on left side top.
            /// </summary>
            LeftTop,
            /// <summary>
            /// Tip on left side bottom.
            /// </summary>
            LeftBottom,
            /// <summary>
            /// Tip on right side top.
            /// </summary>
            RightTop,
            /// <summary>
            /// Tip on right side bottom.
            /// </summary>
            RightBottom,
            /// <summary>
            /// Without tip.
            /// </summary>
            None
        }

        /// <summary>
        /// Tail geometry starts from system window metrics in pixels, read once when the type
        /// initializes: the frame border height is the clamp margin (tripled, the corner radius)
        /// and the tool-window caption height is the tail length.
        /// </summary>
        private static readonly int TIPMARGIN = SystemInformation.FrameBorderSize.Height;
        private static readonly int TIPTAIL = SystemInformation.ToolWindowCaptionHeight;

        /// <summary>
        /// Creates new instance of AnnotationBaloon.
        /// </summary>
        public AnnotationBalloon()
            : base()
        {
            // Every PropertyChanged raised on this object rebuilds the outline without graphics;
            // Dispose removes this handler.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(AnnotationBalloon_PropertyChanged);
        }


        /// <summary>
        /// Determine position of balloon tip.
        /// </summary>
        [Category("Appearance")]
        public BallonQuadrant Quadrant
        {
            get
            {
                return this._ballonQuadrant;
            }
            set
            {
                // Assigning the current value raises nothing and keeps the existing path.
                if (this._ballonQuadrant != value)
                {
                    this._ballonQuadrant = value;
                    this.OnPropertyChanged("Quadrant");
                }
            }
        }

        #region Path and layout recalculation

        /// <summary>
        /// Works in device units relative to the annotation's top-left, and only bounds.Size feeds
        /// the outline. With graphics, both metrics are scaled by dpiMult, the device length of
        /// half a point, and the path becomes current. Without graphics, dpiMult stays 1, Globals'
        /// DPI is recorded and the path is marked stale.
        /// </summary>
        private void RecalcLayout(System.Drawing.Graphics gRef, bool printing)
        {
            System.Drawing.RectangleF bounds;
            float dpiMult = 1;
            if (gRef == null)
            {
                _annotaionDPI.X = Globals.DotsPerInchX;
                _annotaionDPI.Y = Globals.DotsPerInchY;
                bounds = Utilities.InchesToDevice(this.Bounds);
                // Render rebuilds this outline for its graphics on the next call.
                _pathStale = true;
            }
            else
            {
                _pathStale = false;
                _annotaionDPI.X = gRef.DpiX;
                _annotaionDPI.Y = gRef.DpiY;
                bounds = Utilities.InchesToDevice(gRef, this.Bounds, printing);
                dpiMult = Utilities.InchesToDeviceX(gRef, (float)(0.5 / 72.0), printing);
            }
            float tipMargin = TIPMARGIN * dpiMult;
            float tipTail = TIPTAIL * dpiMult;
            SizeF size = bounds.Size;

            // Points [0] and [2] lie on the body edge as the tail's base, and [1] is its point,
            // one unit inside the outer edge of the reserved strip. Their order follows the
            // direction the outline travels along that edge, so AddLines continues the outline
            // without doubling back.
            PointF[] tipPoints = new PointF[3];
            // location is the body's top-left and size2 its bottom-right corner; each tailed case
            // moves one of them inward by tipTail to leave the strip for the tail.
            PointF location = PointF.Empty;
            PointF size2 = (PointF)size;
            switch (this._ballonQuadrant)
            {
                // Example with size 200 x 100 and tipTail 20: the body top moves to 20, and
                // (200-20)/4 = 45, so [2] = (65,20), [0] = (46,20) and [1] = (46,1). That is a
                // tail a quarter along the top edge whose left side is vertical.
                case BallonQuadrant.TopLeft:
                    location.Y = tipTail;

                    tipPoints[2].X = (size.Width - tipTail) / 4 + tipTail;
                    tipPoints[2].Y = tipTail;

                    tipPoints[0].X = (size.Width - tipTail) / 4 + 1;
                    tipPoints[0].Y = tipPoints[2].Y;

                    tipPoints[1].X = tipPoints[0].X;
                    tipPoints[1].Y = 1;
                    break;
                // Same top strip, three quarters along; [1] shares X with [2], so the vertical
                // side is on the right.
                case BallonQuadrant.TopRight:
                    location.Y = tipTail;

                    tipPoints[0].X = (size.Width - tipTail) / 4 * 3;
                    tipPoints[0].Y = tipTail;

                    tipPoints[2].X = (size.Width - tipTail) / 4 * 3 + tipTail - 1;
                    tipPoints[2].Y = tipPoints[0].Y;

                    tipPoints[1].X = tipPoints[2].X;
                    tipPoints[1].Y = 1;
                    break;
                // Tail strip at the bottom: the body ends tipTail above the bottom and [1] sits
                // one unit above it. The outline runs right to left along the bottom, so [0] has
                // the larger X.
                case BallonQuadrant.BottomLeft:
                    size2.Y = size.Height - tipTail;

                    tipPoints[0].X = (size.Width - tipTail) / 4 + tipTail - 1;
                    tipPoints[0].Y = size.Height - tipTail;

                    tipPoints[2].X = (size.Width - tipTail) / 4;
                    tipPoints[2].Y = tipPoints[0].Y;

                    tipPoints[1].X = tipPoints[2].X;
                    tipPoints[1].Y = size.Height - 1;
                    break;
                case BallonQuadrant.BottomRight:
                    size2.Y = size.Height - tipTail;

                    tipPoints[2].X = (size.Width - tipTail) / 4 * 3;
                    tipPoints[2].Y = size.Height - tipTail;

                    tipPoints[0].X = (size.Width - tipTail) / 4 * 3 + tipTail - 1;
                    tipPoints[0].Y = tipPoints[2].Y;

                    tipPoints[1].X = tipPoints[0].X;
                    tipPoints[1].Y = size.Height - 1;
                    break;
                // Tail strip on the left: the body starts tipTail from the left edge. The outline
                // runs upward along the left side, so [0] has the larger Y.
                case BallonQuadrant.LeftTop:
                    location.X = tipTail;

                    tipPoints[2].X = tipTail;
                    tipPoints[2].Y = (size.Height - tipTail) / 4 - 1;

                    tipPoints[0].X = tipTail;
                    tipPoints[0].Y = (size.Height - tipTail) / 4 + tipTail;

                    tipPoints[1].X = 1;
                    tipPoints[1].Y = tipPoints[2].Y;
                    break;
                case BallonQuadrant.LeftBottom:
                    location.X = tipTail;

                    tipPoints[2].X = tipTail;
                    tipPoints[2].Y = (size.Height - tipTail) / 4 * 3;

                    tipPoints[0].X = tipTail;
                    tipPoints[0].Y = (size.Height - tipTail) / 4 * 3 + tipTail - 1;

                    tipPoints[1].X = 1;
                    tipPoints[1].Y = tipPoints[0].Y;
                    break;
                // Tail strip on the right; the outline runs downward along that side, so [0] has
                // the smaller Y.
                case BallonQuadrant.RightTop:
                    size2.X = size.Width - tipTail;

                    tipPoints[0].X = size.Width - tipTail;
                    tipPoints[0].Y = (size.Height - tipTail) / 4 - 1;

                    tipPoints[2].X = size.Width - tipTail;
                    tipPoints[2].Y = (size.Height - tipTail) / 4 + tipTail;

                    tipPoints[1].X = size.Width - 1;
                    tipPoints[1].Y = tipPoints[0].Y;
                    break;
                case BallonQuadrant.RightBottom:
                    size2.X = size.Width - tipTail;

                    tipPoints[0].X = size.Width - tipTail;
                    tipPoints[0].Y = (size.Height - tipTail) / 4 * 3;

                    tipPoints[2].X = size.Width - tipTail;
                    tipPoints[2].Y = (size.Height - tipTail) / 4 * 3 + tipTail - 1;

                    tipPoints[1].X = size.Width - 1;
                    tipPoints[1].Y = tipPoints[2].Y;
                    break;
                // No tail: location and size2 keep the full size, and the tail points are never
                // added to the path.
                case BallonQuadrant.None:
                    break;
            }
            // Keeps every point of a top or bottom tail at least tipMargin from the left and right
            // edges. Example: width 30, tipTail 20, tipMargin 4 with TopRight gives [2].X = 7.5 +
            // 19 = 26.5, so [2] and [1] are clamped to 26.
            if (_ballonQuadrant == BallonQuadrant.TopLeft || _ballonQuadrant == BallonQuadrant.TopRight || _ballonQuadrant == BallonQuadrant.BottomLeft || _ballonQuadrant == BallonQuadrant.BottomRight)
            {
                if (tipPoints[0].X < tipMargin)
                {
                    tipPoints[0].X = tipMargin;
                }
                if (tipPoints[0].X > size.Width - tipMargin)
                {
                    tipPoints[0].X = size.Width - tipMargin;
                }

                if (tipPoints[1].X < tipMargin)
                {
                    tipPoints[1].X = tipMargin;
                }
                if (tipPoints[1].X > size.Width - tipMargin)
                {
                    tipPoints[1].X = size.Width - tipMargin;
                }

                if (tipPoints[2].X < tipMargin)
                {
                    tipPoints[2].X = tipMargin;
                }
                if (tipPoints[2].X > size.Width - tipMargin)
                {
                    tipPoints[2].X = size.Width - tipMargin;
                }
            }
            else if (_ballonQuadrant == BallonQuadrant.LeftTop || _ballonQuadrant == BallonQuadrant.LeftBottom || _ballonQuadrant == BallonQuadrant.RightTop || _ballonQuadrant == BallonQuadrant.RightBottom)
            {
                // Same clamp along the vertical axis for tails on the left or right side; None
                // skips both branches.
                if (tipPoints[0].Y < tipMargin)
                {
                    tipPoints[0].Y = tipMargin;
                }
                if (tipPoints[0].Y > size.Height - tipMargin)
                {
                    tipPoints[0].Y = size.Height - tipMargin;
                }

                if (tipPoints[1].Y < tipMargin)
                {
                    tipPoints[1].Y = tipMargin;
                }
                if (tipPoints[1].Y > size.Height - tipMargin)
                {
                    tipPoints[1].Y = size.Height - tipMargin;
                }

                if (tipPoints[2].Y < tipMargin)
                {
                    tipPoints[2].Y = tipMargin;
                }
                if (tipPoints[2].Y > size.Height - tipMargin)
                {
                    tipPoints[2].Y = size.Height - tipMargin;
                }

            }

            // Dispose the previous path before replacing it, since each rebuild allocates a new
            // one.
            if (_path != null)
            {
                _path.Dispose();
            }

            _path = new GraphicsPath(FillMode.Alternate);
            // The corner radius is three clamp margins, and each arc is drawn in a square of side
            // diam. left, right, top and bottom are where the straight edges meet the arcs, inset
            // by r from the body.
            float r = tipMargin * 3;
            float diam = r * 2;
            float left = location.X + r;
            float right = size2.X - r;
            float top = location.Y + r;
            float bottom = size2.Y - r;
            _path.StartFigure();
            // Each case traces the body clockwise on screen: top left to right, down the right
            // side, bottom right to left, up the left side. On the tail's edge it draws a line to
            // [0], the three tail points, then a line on from [2]. Segments in one figure are
            // joined automatically, so each arc connects to the next line.
            switch (_ballonQuadrant)
            {
                case BallonQuadrant.TopLeft:
                case BallonQuadrant.TopRight:
                    _path.Transform(new Matrix(0, 0, 0, 0, bounds.X, bounds.Y));
                    // bottom left corner
                    _path.AddArc(location.X, bottom - r, diam, diam, 90, 90);
                    _path.AddLine(location.X, bottom, location.X, top);
                    _path.AddArc(location.X, location.Y, diam, diam, 180, 90);
                    _path.AddLine(left, location.Y, tipPoints[0].X, location.Y);
                    _path.AddLines(tipPoints);
                    _path.AddLine(tipPoints[2].X, location.Y, right, location.Y);
                    _path.AddArc(right - r, location.Y, diam, diam, 270, 90);//upper right corner
                    _path.AddLine(size2.X, top, size2.X, bottom);
                    _path.AddArc(right - r, bottom - r, diam, diam, 0, 90);//bottom right corner
                    _path.AddLine(right, size2.Y, left, size2.Y);
                    break;
                case BallonQuadrant.BottomLeft:
                case BallonQuadrant.BottomRight:
                    // Bottom tails start at the top edge and reach the tail on the bottom edge
                    // after the right side and bottom-right corner.
                    _path.AddLine(left, location.Y, right, location.Y);
                    _path.AddArc(right - r, location.Y, diam, diam, 270, 90);//upper right corner
                    _path.AddLine(size2.X, top, size2.X, bottom);
                    _path.AddArc(right - r, bottom - r, diam, diam, 0, 90);//bottom right corner
                    _path.AddLine(right, size2.Y, tipPoints[0].X, size2.Y);
                    _path.AddLines(tipPoints);
                    _path.AddLine(tipPoints[2].X, size2.Y, left, size2.Y);
                    // bottom left corner
                    _path.AddArc(location.X, bottom - r, diam, diam, 90, 90);
                    _path.AddLine(location.X, bottom, location.X, top);
                    _path.AddArc(location.X, location.Y, diam, diam, 180, 90);
                    break;
                // Left tails are spliced into the left side between the bottom-left and upper-left
                // arcs, going upward.
                case BallonQuadrant.LeftTop:
                case BallonQuadrant.LeftBottom:
                    _path.Transform(new Matrix(0, 0, 0, 0, bounds.X, bounds.Y));
                    _path.AddLine(left, location.Y, right, location.Y);
                    _path.AddArc(right - r, location.Y, diam, diam, 270, 90);
                    _path.AddLine(size2.X, top, size2.X, bottom);
                    _path.AddArc(right - r, bottom - r, diam, diam, 0, 90);
                    _path.AddLine(right, size2.Y, left, size2.Y);
                    _path.AddArc(location.X, bottom - r, diam, diam, 90, 90);//bottom left corner
                    _path.AddLine(location.X, bottom, tipPoints[0].X, tipPoints[0].Y);
                    _path.AddLines(tipPoints);
                    _path.AddLine(tipPoints[2], new PointF(location.X, top));
                    _path.AddArc(location.X, location.Y, diam, diam, 180, 90);// upper left corner
                    break;
                // Right tails are spliced into the right side between the top-right and
                // bottom-right arcs, going downward.
                case BallonQuadrant.RightTop:
                case BallonQuadrant.RightBottom:
                    _path.AddLine(left, location.Y, right, location.Y);
                    _path.AddArc(right - r, location.Y, diam, diam, 270, 90);
                    _path.AddLine(size2.X, top, tipPoints[0].X, tipPoints[0].Y);
                    _path.AddLines(tipPoints);
                    _path.AddLine(tipPoints[2].X, tipPoints[2].Y, size2.X, bottom);
                    _path.AddArc(right - r, bottom - r, diam, diam, 0, 90);
                    _path.AddLine(right, size2.Y, left, size2.Y);
                    _path.AddArc(location.X, bottom - r, diam, diam, 90, 90);//bottom left corner
                    _path.AddLine(location.X, bottom, location.X, top);
                    _path.AddArc(location.X, location.Y, diam, diam, 180, 90);// upper left corner
                    break;
                // Plain rounded rectangle in the same clockwise order as the other cases.
                case BallonQuadrant.None:
                    _path.AddLine(left, location.Y, right, location.Y);
                    _path.AddArc(right - r, location.Y, diam, diam, 270, 90);
                    _path.AddLine(size2.X, top, size2.X, bottom);
                    _path.AddArc(right - r, bottom - r, diam, diam, 0, 90);
                    _path.AddLine(right, size2.Y, left, size2.Y);
                    _path.AddArc(location.X, bottom - r, diam, diam, 90, 90);
                    _path.AddLine(location.X, bottom, location.X, top);
                    _path.AddArc(location.X, location.Y, diam, diam, 180, 90);
                    break;
            }
            // The text sits inside the straight-edge region of the body, clear of the corner arcs
            // and the tail strip. For a 200 x 100 TopLeft with tipTail 20 and r 12, that is X 12,
            // Y 32, 176 wide and 56 high.
            _textRectangle = new RectangleF(left, top, right - left, bottom - top);
            // Closes the figure back to its first point, sealing the last segment.
            _path.CloseFigure();
        }
        #endregion

        #region Render layers

        internal override void Render(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
        {
            // Rebuild when the DPI differs from the last build, no path exists, the printing flag
            // changed, or the last build ran without graphics. The stale case matters because a
            // build without graphics uses unscaled metrics even when the DPI happens to match.
            if (this._annotaionDPI.X != graphics.DpiX || this._annotaionDPI.Y != graphics.DpiY || this._path == null || this._prevPrinting != printing || this._pathStale)
            {
                this._prevPrinting = printing;
                RecalcLayout(graphics, printing);
            }
            // Border pen is half a point (0.5/72 inch) wide in device units.
            float penWidth = Utilities.InchesToDeviceX(graphics, (float)(0.5 / 72.0), printing);
            using (Pen p = new Pen(this.Border.Color, penWidth))
            {
                using (SolidBrush fillerBrush = new SolidBrush(this.Color))
                {
                    using (SolidBrush solidBrush = new SolidBrush(this.TextColor))
                    {
                        // The state is saved so Restore undoes the translation and clip below,
                        // leaving the caller's Graphics as it was.
                        System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
                        // The origin moves to the page location plus the annotation's position,
                        // both converted from inches, because the path and text rectangle are
                        // relative to the annotation.
                        PointF glob = Utilities.InchesToDevice(graphics, location, printing) + new SizeF(Utilities.InchesToDevice(graphics, this.Bounds.Location, printing));
                        graphics.TranslateTransform(glob.X, glob.Y);
                        RectangleF bounds2 = Utilities.InchesToDevice(graphics, new RectangleF(PointF.Empty, this.Bounds.Size), printing);
                        // Clips drawing to the annotation's device area grown by 2 units on every
                        // side, leaving room for the border stroke that straddles the outline.
                        graphics.SetClip(RectangleF.Inflate(bounds2, 2, 2));
                        graphics.FillPath(fillerBrush, this._path);
                        graphics.DrawPath(p, this._path);
                        //text
                        graphics.DrawString(this.Text, this.Font, solidBrush, this._textRectangle, this.Format);

                        graphics.Restore(state);
                    }
                }
            }
        }

        #endregion

        #region Private event handlers
        private void AnnotationBalloon_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Rebuilds at Globals' DPI and marks the path stale, so the next Render rebuilds it
            // for its own graphics.
            RecalcLayout(null, false);
        }
        #endregion

        #region Serialize

        internal override void Load(BinaryReader reader, short version)
        {
            base.Load(reader, version);
            // Must mirror Save: base data, then the quadrant as an Int32.
            this._ballonQuadrant = (BallonQuadrant)reader.ReadInt32();

            // The field is set directly and raises no event, so the outline is rebuilt here.
            RecalcLayout(null, false);

        }

        internal override void Save(BinaryWriter writer, short version)
        {
            base.Save(writer, version);
            writer.Write((int)this._ballonQuadrant);
        }

        #endregion

        #region Resource management

        /// <summary>
        /// Releases all resources used by this <see cref="System.Object"/> instance.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup only when disposing: unhook the handler, then release the cached
            // path.
            if (disposing)
            {
                this.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.AnnotationBalloon_PropertyChanged);
                if (this._path != null)
                {
                    this._path.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Disposable support

        #region Fields

        /// <summary>
        /// Owned by this object: replaced on each rebuild and disposed in Dispose.
        /// </summary>
        private GraphicsPath _path;
        private BallonQuadrant _ballonQuadrant;
        /// <summary>
        /// In device units relative to the annotation's top-left; Render uses it after translating
        /// the origin.
        /// </summary>
        private RectangleF _textRectangle = RectangleF.Empty;
        /// <summary>
        /// Printing flag of the last build that Render asked for; a change forces a rebuild.
        /// </summary>
        private bool _prevPrinting;
        /// <summary>
        /// Set by a build without graphics and cleared by a build with graphics.
        /// </summary>
        private bool _pathStale;
        #endregion
    }
}
