using System;
using System.Drawing;
using System.Drawing.Imaging;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>The effect drawn over a visual: none, sunk or raised.</summary>
    internal enum VisualEffect
    {
        None,
        Inset,
        Raised,
    }

    /// <summary>
    /// An element with a place and a size in its parent, that paints itself and its children and
    /// can be hit-tested. Coordinates are the element's own, with the origin at its top left.
    /// </summary>
    internal class Visual : Element, IVisual
    {
        private static readonly object EventLayout = new object();
        private static readonly object EventLocationChanged = new object();
        private static readonly object EventSizeChanged = new object();
        private static readonly object EventVisibleChanged = new object();
        private static readonly object EventPaint = new object();

        private Point _location;
        private Size _size;
        private bool _visible = true;
        private bool _layouting;
        private int _layoutSuspendCount;
        private double _opacity = 1d;
        private VisualEffect _effect;

        public Visual()
        {
            _size = DefaultSize;
        }

        protected virtual Size DefaultSize => Size.Empty;

        /// <summary>The point is in the visual's own coordinates.</summary>
        public virtual bool Contains(Point point)
        {
            return new Rectangle(Point.Empty, Size).Contains(point);
        }

        /// <summary>When true the visual and its children paint and hit-test only inside its bounds.</summary>
        public virtual bool Clipped => false;

        public virtual Point Location
        {
            get { return _location; }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    OnLocationChanged(EventArgs.Empty);
                }
            }
        }

        public virtual Size Size
        {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    OnSizeChanged(EventArgs.Empty);
                }
            }
        }

        public virtual int Left
        {
            get { return Location.X; }
            set { Location = new Point(value, Location.Y); }
        }

        public virtual int Top
        {
            get { return Location.Y; }
            set { Location = new Point(Location.X, value); }
        }

        public virtual int Width
        {
            get { return Size.Width; }
            set { Size = new Size(value, Size.Height); }
        }

        public virtual int Height
        {
            get { return Size.Height; }
            set { Size = new Size(Size.Width, value); }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(Location, Size); }
            set
            {
                Location = value.Location;
                Size = value.Size;
            }
        }

        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                if (_opacity != value)
                {
                    _opacity = value;
                    Refresh();
                }
            }
        }

        public VisualEffect Effect
        {
            get { return _effect; }
            set
            {
                if (_effect != value)
                {
                    _effect = value;
                    Refresh();
                }
            }
        }

        protected virtual Color EffectColor => SystemColors.Control;

        public Point PointVisualToContainer(Point point) => DisplayDevice.PointElementToContainer(this, point);

        public Point PointContainerToVisual(Point point) => DisplayDevice.PointContainerToElement(this, point);

        public Rectangle RectangleVisualToContainer(Rectangle rectangle) => DisplayDevice.RectangleElementToContainer(this, rectangle);

        public Rectangle RectangleContainerToVisual(Rectangle rectangle) => DisplayDevice.RectangleContainerToElement(this, rectangle);

        public bool IsLayoutSuspended => _layoutSuspendCount > 0;

        public void SuspendLayout()
        {
            _layoutSuspendCount++;
        }

        public void ResumeLayout()
        {
            ResumeLayout(true);
        }

        public void ResumeLayout(bool performLayout)
        {
            if (_layoutSuspendCount > 0)
                _layoutSuspendCount--;
            if (performLayout)
                PerformLayout();
        }

        /// <summary>Lays the visual out now, unless layout is suspended or already running.</summary>
        public void PerformLayout()
        {
            if (IsLayoutSuspended || _layouting)
                return;
            _layouting = true;
            try
            {
                OnLayout(EventArgs.Empty);
            }
            finally
            {
                _layouting = false;
            }
        }

        public event EventHandler Layout
        {
            add { Events.AddHandler(EventLayout, value); }
            remove { Events.RemoveHandler(EventLayout, value); }
        }

        public event EventHandler LocationChanged
        {
            add { Events.AddHandler(EventLocationChanged, value); }
            remove { Events.RemoveHandler(EventLocationChanged, value); }
        }

        public event EventHandler SizeChanged
        {
            add { Events.AddHandler(EventSizeChanged, value); }
            remove { Events.RemoveHandler(EventSizeChanged, value); }
        }

        public event EventHandler VisibleChanged
        {
            add { Events.AddHandler(EventVisibleChanged, value); }
            remove { Events.RemoveHandler(EventVisibleChanged, value); }
        }

        public event PaintEventHandler Paint
        {
            add { Events.AddHandler(EventPaint, value); }
            remove { Events.RemoveHandler(EventPaint, value); }
        }

        protected virtual void OnLayout(EventArgs e)
        {
            (Events[EventLayout] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnLocationChanged(EventArgs e)
        {
            (Events[EventLocationChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnSizeChanged(EventArgs e)
        {
            (Events[EventSizeChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnVisibleChanged(EventArgs e)
        {
            (Events[EventVisibleChanged] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnPaint(PaintEventArgs e)
        {
            (Events[EventPaint] as PaintEventHandler)?.Invoke(this, e);
        }

        protected virtual void OnPaintChildElements(PaintContext context, Rectangle clipRectangle)
        {
            PaintChildElements(this, context, clipRectangle);
        }

        /// <summary>
        /// A clipped visual paints inside its bounds, children included; otherwise it paints when
        /// the dirty area touches it and its children are always visited, since they may lie outside it.
        /// </summary>
        void IVisual.Paint(PaintContext context, Rectangle clipRectangle)
        {
            if (!Visible)
                return;
            if (Clipped)
            {
                clipRectangle.Intersect(new Rectangle(Point.Empty, Size));
                if (ComponentRender.IsValidBounds(clipRectangle))
                {
                    Region oldClip = context.GdiplusGraphics.Clip;
                    context.GdiplusGraphics.IntersectClip(clipRectangle);
                    InternalPaint(new PaintEventArgs(context, clipRectangle));
                    context.GdiplusGraphics.Clip = oldClip;
                }
            }
            else if (ComponentRender.IsValidBounds(clipRectangle))
            {
                if (clipRectangle.IntersectsWith(new Rectangle(Point.Empty, Size)))
                    InternalPaint(new PaintEventArgs(context, clipRectangle));
                OnPaintChildElements(context, clipRectangle);
            }
        }

        /// <summary>With an opacity or an effect the visual is drawn into a bitmap first and composited.</summary>
        private void InternalPaint(PaintEventArgs e)
        {
            if (Opacity == 1 && Effect == VisualEffect.None)
            {
                if (Clipped)
                    OnPaintChildElements(e.Context, e.ClipRectangle);
                OnPaint(e);
                return;
            }
            if (Opacity == 0 || Width == 0 || Height == 0)
                return;
            using (Bitmap image = new Bitmap(Width, Height, e.Context.GdiplusGraphics))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Transparent);
                using (PaintContext paintContext = new PaintContext(graphics))
                {
                    if (Clipped)
                        OnPaintChildElements(paintContext, e.ClipRectangle);
                    OnPaint(new PaintEventArgs(paintContext, e.ClipRectangle));
                    paintContext.Flush();
                }
                if (Effect == VisualEffect.Inset)
                    ImageRender.Insert(image, EffectColor);
                else if (Effect == VisualEffect.Raised)
                    ImageRender.Raised(image, EffectColor);
                Rectangle bounds = new Rectangle(Point.Empty, Size);
                if (Opacity != 1)
                {
                    using (ImageAttributes attributes = new ImageAttributes())
                    {
                        ColorMatrix matrix = new ColorMatrix { Matrix33 = (float)Opacity };
                        attributes.SetColorMatrix(matrix);
                        e.Context.GdiplusGraphics.DrawImage(image, bounds, 0, 0, Width, Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                else
                {
                    e.Context.GdiplusGraphics.DrawImage(image, bounds, 0, 0, Width, Height, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>Paints the children of an element, each moved into its own coordinates.</summary>
        public static void PaintChildElements(IElement parent, PaintContext context, Rectangle clipRectangle)
        {
            if (parent == null)
                return;
            IElementCollection children = parent.Children;
            for (int i = 0; i < children.Count; i++)
            {
                IElement child = children[i];
                if (child is Windows.ElementContainerControl)
                    continue;
                IVisual visual = child.Query<IVisual>();
                if (visual == null)
                {
                    PaintChildElements(child, context, clipRectangle);
                    continue;
                }
                Point offset = visual.Location;
                context.GdiplusGraphics.TranslateTransform(offset.X, offset.Y);
                clipRectangle.Offset(-offset.X, -offset.Y);
                visual.Paint(context, clipRectangle);
                clipRectangle.Offset(offset.X, offset.Y);
                context.GdiplusGraphics.TranslateTransform(-offset.X, -offset.Y);
            }
        }

        public static void PaintElement(IElement element, PaintContext context, Rectangle clipRectangle)
        {
            if (element == null)
                return;
            IVisual visual = element.Query<IVisual>();
            if (visual != null)
                visual.Paint(context, clipRectangle);
            else
                PaintChildElements(element, context, clipRectangle);
        }

        /// <summary>
        /// The topmost visible element under the point (given in the element's coordinates): the
        /// children are tried from last to first, then the element itself. An IHitTest answers for
        /// its whole subtree.
        /// </summary>
        public static IElement HitTest(IElement element, Point point)
        {
            IHitTest hitTest = element.Query<IHitTest>();
            if (hitTest != null)
                return hitTest.HitTest(point);
            IVisual visual = element.Query<IVisual>();
            if (visual is Visual && ((Visual)visual).Clipped && !visual.Contains(point))
                return null;
            if (visual == null || visual.Visible)
            {
                IElementCollection children = element.Children;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    IElement child = children[i];
                    IVisual childVisual = child.Query<IVisual>();
                    IElement result = childVisual == null
                        ? HitTest(child, point)
                        : HitTest(child, new Point(point.X - childVisual.Location.X, point.Y - childVisual.Location.Y));
                    if (result != null)
                        return result;
                }
            }
            return visual != null && visual.Visible && visual.Contains(point) ? element : null;
        }

        public void Refresh()
        {
            Refresh(false);
        }

        public void Refresh(bool synchronous)
        {
            Refresh(new Rectangle(Point.Empty, Size), synchronous);
        }

        /// <summary>Invalidates a rectangle of the visual in its container's display; nothing happens while it has no parent.</summary>
        public virtual void Refresh(Rectangle rectangle, bool synchronous)
        {
            if (Parent == null)
                return;
            DisplayDevice display = Container.Display;
            display.Invalidate(RectangleVisualToContainer(rectangle));
            if (synchronous)
                display.Update();
        }
    }
}
