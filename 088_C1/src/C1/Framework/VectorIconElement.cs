/*
 * Is the base for icons drawn from a GraphicsPath. Subclasses supply CreatePath. This class keeps
 * the path, rebuilds it when it is marked dirty, and rasterizes it into a bitmap fitted to the
 * render box. The path is filled with the foreground color, with an optional outline. ViewBox,
 * StrokeThickness, Stroke and AllowSmoothing mark the icon dirty when they change. InitializeUI
 * first releases the cached image and then rebuilds the path if needed. FinalizeUI releases both.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
    internal abstract class VectorIconElement : IconElement
    {
        public VectorIconElement()
        {
        }

        public VectorIconElement(string key)
            : base(key)
        {
        }

        public VectorIconElement(C1VectorIcon icon)
            : base(icon)
        {
        }

        public VectorIconElement(C1VectorIcon icon, Style style)
            : base(icon, style)
        {
        }

        protected override void InitializeUI()
        {
            // Calling the base FinalizeUI releases only the cached image. This class's override,
            // which would also dispose the path, is bypassed.
            base.FinalizeUI();
            if (IsPathDirty)
            {
                path?.Dispose();
                path = CreatePath();
            }
            // The flag is cleared even if CreatePath did not clear it.
            IsPathDirty = false;
        }

        protected override void FinalizeUI()
        {
            path?.Dispose();
            path = null;
            base.FinalizeUI();
        }

        public Rectangle ViewBox
        {
            get
            {
                return viewBox;
            }
            set
            {
                if (viewBox != value)
                {
                    viewBox = value;
                    SetIconDirty(true);
                }
            }
        }

        public float StrokeThickness
        {
            get
            {
                return strokeThickness;
            }
            set
            {
                if (strokeThickness != value)
                {
                    strokeThickness = value;
                    SetIconDirty(true);
                }
            }
        }

        public Color Stroke
        {
            get
            {
                return stroke;
            }
            set
            {
                if (stroke != value)
                {
                    stroke = value;
                    SetIconDirty(true);
                }
            }
        }

        public bool AllowSmoothing
        {
            get
            {
                return allowSmoothing;
            }
            set
            {
                if (allowSmoothing != value)
                {
                    allowSmoothing = value;
                    SetIconDirty(true);
                }
            }
        }

        /// <summary>
        /// An explicit ViewBox wins. Otherwise the path's bounds are used, and the result is empty
        /// when there is neither.
        /// </summary>
        protected RectangleF ActualViewBox
        {
            get
            {
                RectangleF actualViewBox = ViewBox;
                if (actualViewBox.IsEmpty && path != null)
                {
                    actualViewBox = path.GetBounds();
                }
                return actualViewBox;
            }
        }

        /// <summary>
        /// With a fixed ViewBox, bounds changes do not force a rebuild of the image.
        /// </summary>
        protected override bool ShouldResize { get { return ViewBox.IsEmpty; } }

        protected override void OnIconChanged(C1Icon icon, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnIconChanged(icon, e);
            var vectorIcon = icon as C1VectorIcon;
            ViewBox = vectorIcon.ViewBox;
            // These fields bypass their setters. The path is then marked dirty unconditionally so
            // that the next InitializeUI rebuilds it.
            strokeThickness = vectorIcon.StrokeThickness;
            allowSmoothing = vectorIcon.AllowSmoothing;
            stroke = vectorIcon.Stroke;
            SetPathDirty();
        }

        protected bool IsPathDirty { get; private set; }

        protected void SetPathDirty(bool dirty = true)
        {
            IsPathDirty = dirty;
        }

        protected abstract GraphicsPath CreatePath();

        private GraphicsPath path;
        private Rectangle viewBox;
        private bool allowSmoothing = true;
        private float strokeThickness;
        private Color stroke;

        internal virtual bool HasFill { get { return true; } }

        /// <summary>
        /// An outline needs both a positive thickness and a non-empty stroke color.
        /// </summary>
        internal bool HasStroke { get { return StrokeThickness > 0 && Stroke != Color.Empty; } }

        protected override bool GetImage(ref Image image, int width, int height)
        {
            // When rasterization happens, the method always returns true, so the base owns and
            // later disposes the new bitmap. The stored path is never transformed; only a clone
            // is.
            if (height <= 0 || width <= 0 || path == null)
            {
                return false;
            }
            image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            using (GraphicsPath gp = (GraphicsPath)path.Clone())
            {
                RectangleF actualViewBx = ActualViewBox;
                // The transform is skipped only when the view box already matches the bitmap at
                // the origin and there is no stroke.
                if (actualViewBx.Width != width || actualViewBx.Height != height ||
                    StrokeThickness > 0 || actualViewBx.X != 0 || actualViewBx.Y != 0)
                {
                    float offsetX, offsetY;
                    offsetX = offsetY = StrokeThickness * 0.5f; // start translate to make the path within bitmap
                    // Half the stroke is kept free on each side, and the smaller scale is used for
                    // both axes. For example, a 0,0,24,24 view box in a 48x32 bitmap with stroke 2
                    // gives scaleX 46/24 and scaleY 30/24 = 1.25. The 1.25 is used, so offsetX
                    // becomes 1 + (48 - 30) / 2 = 10, and offsetY stays 1.
                    float scaleX = (width - StrokeThickness) / actualViewBx.Width;
                    float scaleY = (height - StrokeThickness) / actualViewBx.Height;
                    float maxScale = Math.Min(scaleX, scaleY);
                    if (scaleX != maxScale)
                    {
                        offsetX += (width - actualViewBx.Width * maxScale) * 0.5f;
                    }
                    if (scaleY != maxScale)
                    {
                        offsetY += (height - actualViewBx.Height * maxScale) * 0.5f;
                    }
                    // Subtracting the scaled origin moves the view box's corner to the offset.
                    // Offsets are truncated to whole pixels.
                    offsetX -= actualViewBx.X * maxScale;
                    offsetX = (int)offsetX;
                    offsetY -= actualViewBx.Y * maxScale;
                    offsetY = (int)offsetY;
                    // Matrix operations prepend by default, so points are scaled first and then
                    // translated, which keeps the offsets in bitmap pixels.
                    Matrix matrix = new Matrix();
                    if (offsetX != 0 || offsetY != 0)
                    {
                        matrix.Translate(offsetX, offsetY);
                    }
                    if (maxScale != 1)
                    {
                        matrix.Scale(maxScale, maxScale);
                    }
                    if (maxScale != 1 || offsetX != 0 || offsetY != 0)
                    {
                        gp.Transform(matrix);
                    }
                }
                Color color = GetForeColor(this, true);
                // The background color fills the whole bitmap before the shape is drawn.
                g.Clear(BackColor);

                // A filled shape is painted in the foreground color and then optionally outlined
                // in Stroke. An unfilled shape is outlined in the foreground color at
                // StrokeThickness.
                if (HasFill)
                {
                    using (SolidBrush sb = new SolidBrush(color))
                    {
                        g.SmoothingMode = allowSmoothing
                                  ? SmoothingMode.AntiAlias : SmoothingMode.None;
                        g.InterpolationMode = InterpolationMode.High;
                        g.FillPath(sb, gp);
                    }
                    if (HasStroke)
                    {
                        using (Pen pen = new Pen(Stroke, StrokeThickness))
                        {
                            g.SmoothingMode = allowSmoothing
                                ? SmoothingMode.HighQuality : SmoothingMode.None;
                            g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                            g.DrawPath(pen, gp);
                        }
                    }
                }
                else
                {
                    using (Pen pen = new Pen(color, StrokeThickness))
                    {
                        g.SmoothingMode = allowSmoothing
                                  ? SmoothingMode.HighQuality : SmoothingMode.None;
                        g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                        g.DrawPath(pen, gp);
                    }
                }
            }
            return true;
        }
    }
}
