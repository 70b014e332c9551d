/*
 * Provides a positioned, sized element that raises change events, runs nestable layout passes, and
 * paints itself and its children into a shared GraphicsContext. Painting enters through
 * IVisual.Paint, which clips or culls against the visual's own bounds and calls InternalPaint.
 * Children go to the static PaintChildElements, which shifts the graphics origin and the clip
 * rectangle into each child's coordinates. Below full opacity or with an effect, content is drawn
 * to an offscreen bitmap first and then composited. HitTest walks the same tree in reverse paint
 * order, and Refresh invalidates the visual's area on its container's display.
 */
using System;
using GrapeCity.Framework.Drawing;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;

namespace GrapeCity.Framework.Views
{
    internal class Visual : AttachedProps, IVisual
    {
        // Methods
        public Visual()
        {
            // DefaultSize is virtual, so a derived override runs here before the derived
            // constructor body and should not depend on derived fields.
            this._size = this.DefaultSize;
        }
        public virtual bool Contains(Point point)
        {
            // The point is in the visual's own coordinates, so the rectangle starts at the origin;
            // a 100x40 visual contains (99,39) but not (100,0), because the right and bottom edges
            // are excluded.
            return new Rectangle(Point.Empty, this.Size).Contains(point);
        }
        // Properties
        public virtual bool IsOpaque
        {
            get { return true; }
        }
        public virtual bool Clipped
        {
            get { return false; }
        }
        public virtual Point Location
        {
            get { return this._location; }
            set
            {
                // The event is raised only on a real change, so assigning the current value is
                // silent.
                if (this._location != value)
                {
                    this._location = value;
                    this.OnLocationChanged(EventArgs.Empty);
                }
            }
        }
        public virtual Size Size
        {
            get { return this._size; }
            set
            {
                if (this._size != value)
                {
                    this._size = value;
                    this.OnSizeChanged(EventArgs.Empty);
                }
            }
        }
        public virtual int Left
        {
            get { return this._location.X; }
            set
            {
                if (this._location.X != value)
                {
                    // Left and Top write into the stored Point directly and raise the same
                    // LocationChanged event as the Location setter.
                    this._location.X = value;
                    this.OnLocationChanged(EventArgs.Empty);
                }
            }
        }
        public virtual int Top
        {
            get { return this._location.Y; }
            set
            {
                if (this._location.Y != value)
                {
                    this._location.Y = value;
                    this.OnLocationChanged(EventArgs.Empty);
                }
            }
        }
        public virtual int Height
        {
            get { return this._size.Height; }
            set
            {
                if (this._size.Height != value)
                {
                    // Height and Width edit the stored Size in place and raise SizeChanged just as
                    // the Size setter does.
                    this._size.Height = value;
                    this.OnSizeChanged(EventArgs.Empty);
                }
            }
        }
        public virtual int Width
        {
            get { return this._size.Width; }
            set
            {
                if (this._size.Width != value)
                {
                    this._size.Width = value;
                    this.OnSizeChanged(EventArgs.Empty);
                }
            }
        }
        public virtual bool Visible
        {
            // Visibility is kept as a bit in States rather than in its own field.
            get { return this.States[Visual.StateVisible]; }
            set
            {
                if (this.Visible != value)
                {
                    this.States[Visual.StateVisible] = value;
                    this.OnVisibleChanged(EventArgs.Empty);
                }
            }
        }
        public Point PointVisualToContainer(Point point)
        {
            // This and the three methods below delegate the mapping between local and container
            // coordinates to DisplayDevice; Refresh relies on the rectangle form to invalidate the
            // right area.
            return this.DisplayDevice.PointElementToContainer(this, point);
        }
        public Point PointContainerToVisual(Point point)
        {
            return this.DisplayDevice.PointContainerToElement(this, point);
        }
        public Rectangle RectangleVisualToContainer(Rectangle rectangle)
        {
            return this.DisplayDevice.RectangleElementToContainer(this, rectangle);
        }
        public Rectangle RectangleContainerToVisual(Rectangle rectangle)
        {
            return this.DisplayDevice.RectangleContainerToElement(this, rectangle);
        }
        // Fields
        private static StateFlags.StateFlag StateVisible = StateFlags.StateFlag.Bit1;
        private static StateFlags.StateFlag StateOnLayouting = StateFlags.StateFlag.Bit2;
        // Properties
        protected virtual Size DefaultSize
        {
            get { return Size.Empty; }
        }
        public double Opacity
        {
            get { return this._opacity; }
            set
            {
                if (this._opacity != value)
                {
                    // A change repaints through Refresh, which does nothing while the visual has
                    // no parent. A value of 1 keeps the direct paint path, and 0 makes
                    // InternalPaint draw nothing.
                    this._opacity = value;
                    this.Refresh();
                }
            }
        }
        public VisualEffect Effect
        {
            get { return this._effect; }
            set
            {
                if (this._effect != value)
                {
                    // As with Opacity, a change triggers a repaint only once the visual has a
                    // parent.
                    this._effect = value;
                    this.Refresh();
                }
            }
        }
        protected virtual Color EffectColor
        {
            get { return SystemColors.Control; }
        }
        // Methods
        public void PerformLayout()
        {
            // The in-progress flag blocks re-entry: a Layout handler that moves or resizes things
            // and calls PerformLayout again returns at once.
            if (this.IsLayoutSuspended || this.States[Visual.StateOnLayouting])
                return;
            this.States[Visual.StateOnLayouting] = true;
            this.OnLayout(EventArgs.Empty);
            this.States[Visual.StateOnLayouting] = false;
        }
        public bool IsLayoutSuspended
        {
            get { return this._layoutSuspendedCount > 0; }
        }
        public void SuspendLayout()
        {
            // Calls nest, so each SuspendLayout needs its own matching ResumeLayout before layout
            // can run again.
            this._layoutSuspendedCount++;
        }
        public void ResumeLayout()
        {
            this._layoutSuspendedCount--;
        }
        public void ResumeLayout(bool performLayout)
        {
            // PerformLayout still returns early while another suspension is outstanding, so after
            // two SuspendLayout calls only the second ResumeLayout(true) actually lays out.
            this._layoutSuspendedCount--;

            if (performLayout)
                this.PerformLayout();
        }
        // Events
        private static readonly object EventLayout = new object();
        public event System.EventHandler Layout
        {
            // Handlers live in EventChain under a static key object, one key per event kind, so
            // instances without subscribers hold no delegate fields.
            add { this.EventChain.Add(Visual.EventLayout, value); }
            remove { this.EventChain.Remove(Visual.EventLayout, value); }
        }
        protected virtual void OnLayout(System.EventArgs e)
        {
            if (this.EventChain[Visual.EventLayout] is System.EventHandler eventHandler)
                eventHandler.Invoke(this, e);
        }
        // Events
        private static readonly object EventLocation = new object();
        public event System.EventHandler LocationChanged
        {
            add { this.EventChain.Add(Visual.EventLocation, value); }
            remove { this.EventChain.Remove(Visual.EventLocation, value); }
        }
        protected virtual void OnLocationChanged(EventArgs e)
        {
            if (this.EventChain[Visual.EventLocation] is System.EventHandler eventHandler)
                eventHandler.Invoke(this, e);
        }
        // Events
        private static readonly object EventSize = new object();
        public event System.EventHandler SizeChanged
        {
            add { this.EventChain.Add(Visual.EventSize, value); }
            remove { this.EventChain.Remove(Visual.EventSize, value); }
        }
        protected virtual void OnSizeChanged(EventArgs e)
        {
            if (this.EventChain[Visual.EventSize] is System.EventHandler eventHandler)
                eventHandler.Invoke(this, e);
        }
        // Events
        private static readonly object EventPaint = new object();
        public event PaintEventHandler Paint
        {
            add { this.EventChain.Add(Visual.EventPaint, value); }
            remove { this.EventChain.Remove(Visual.EventPaint, value); }
        }
        void IVisual.Paint(GraphicsContext context, Rectangle clipRectangle)
        {
            if (this.Visible)
            {
                // A clipped visual confines its own drawing and its children to its bounds.
                // InternalPaint paints the children on this path because Clipped is true.
                if (this.Clipped)
                {
                    // Clip and bounds are both local: a 50x50 visual with clip (40,40,30,30) keeps
                    // (40,40,10,10).
                    clipRectangle.Intersect(new Rectangle(Point.Empty, this.Size));

                    if (BackgroundRenderer.ValidateRectangle(clipRectangle))
                    {
                        // The previous clip is saved and restored afterwards so that siblings
                        // painted later are not confined to this visual.
                        var clip = context.DrawingGraphics.Clip;

                        context.DrawingGraphics.IntersectClip(clipRectangle);

                        this.InternalPaint(new PaintContextEventArgs(context, clipRectangle));

                        context.DrawingGraphics.Clip = clip;
                        return;
                    }
                }
                else if (BackgroundRenderer.ValidateRectangle(clipRectangle))
                {
                    // Unclipped, the visual skips its own drawing when the clip misses its bounds.
                    // Children are still painted, since they may lie outside the parent's area.
                    if (clipRectangle.IntersectsWith(new Rectangle(Point.Empty, this.Size)))
                        this.InternalPaint(new PaintContextEventArgs(context, clipRectangle));

                    this.OnPaintChildElements(context, clipRectangle);
                }
            }
        }
        private void InternalPaint(PaintContextEventArgs e)
        {
            // Fast path: with full opacity and no effect, content goes straight to the target
            // graphics.
            if (this.Opacity == 1d && this.Effect == VisualEffect.None)
            {
                this.OnPaint(e);

                if (this.Clipped)
                    this.OnPaintChildElements(e.Context, e.Bounds);
            }
            else if (this.Opacity != 0d && this.Width != 0 && this.Height != 0)
            {
                // An empty size or zero opacity skips everything. Otherwise the bitmap matches the
                // visual's size, and the resolution comes from the target graphics.
                var image = new Bitmap(this.Width, this.Height, e.Context.DrawingGraphics);
                var graphics = Graphics.FromImage(image);
                var context = new GraphicsContext(graphics);
                var localE = new PaintContextEventArgs(context, e.Bounds);

                // Clearing to transparent lets undrawn pixels show whatever lies beneath after
                // compositing.
                graphics.Clear(Color.Transparent);
                this.OnPaint(localE);

                // Children of an unclipped visual are painted later by Paint directly onto the
                // target, so opacity and effect then apply only to the visual's own content.
                if (this.Clipped)
                    this.OnPaintChildElements(context, e.Bounds);

                context.ReleaseResources();

                // Gray goes through ApplyEmboss and Sepia through ApplyEmbossReverse, both with
                // EffectColor; None leaves the bitmap unchanged.
                switch (this.Effect)
                {
                    case VisualEffect.Gray:
                        ImageHelper.ApplyEmboss((Bitmap)image, this.EffectColor);
                        break;
                    case VisualEffect.Sepia:
                        ImageHelper.ApplyEmbossReverse((Bitmap)image, this.EffectColor);
                        break;
                }

                if (this.Opacity != 1d)
                {
                    var iattributes = new ImageAttributes();
                    var cm = new ColorMatrix();

                    // The matrix is the identity except for alpha, which is scaled by Opacity; at
                    // 0.25 a fully opaque pixel's alpha of 255 becomes about 64.
                    cm.Matrix00 = 1f;
                    cm.Matrix11 = 1f;
                    cm.Matrix22 = 1f;
                    cm.Matrix33 = (float)this.Opacity;
                    cm.Matrix44 = 1f;

                    iattributes.SetColorMatrix(cm);

                    e.Context.DrawingGraphics.DrawImage(image, new Rectangle(Point.Empty, this.Size), 0, 0, this.Width, this.Height, GraphicsUnit.Pixel, iattributes, (Graphics.DrawImageAbort)null);
                }
                else
                    e.Context.DrawingGraphics.DrawImage(image, new Rectangle(Point.Empty, this.Size), 0, 0, this.Width, this.Height, GraphicsUnit.Pixel);

                // The offscreen context, graphics and bitmap are disposed in reverse order of
                // creation.
                context.Dispose();
                graphics.Dispose();
                image.Dispose();
            }
        }
        protected virtual void OnPaintChildElements(GraphicsContext context, Rectangle clipRectangle)
        {
            Visual.PaintChildElements(this, context, clipRectangle);
        }
        protected virtual void OnPaint(PaintContextEventArgs e)
        {
            // Besides normal painting, this runs from PaintElementParentBackground with a child's
            // context and bounds.
            if (this.EventChain[Visual.EventPaint] is PaintEventHandler eventHandler)
                eventHandler.Invoke(this, e);
        }
        // Events
        private static readonly object EventVisible = new object();
        public event System.EventHandler VisibleChanged
        {
            add { this.EventChain.Add(Visual.EventVisible, value); }
            remove { this.EventChain.Remove(Visual.EventVisible, value); }
        }
        protected virtual void OnVisibleChanged(EventArgs e)
        {
            if (this.EventChain[Visual.EventVisible] is System.EventHandler eventHandler)
                eventHandler.Invoke(this, e);
        }
        // Methods
        public static void PaintChildElements(IElement parentElement, GraphicsContext context, Rectangle clipRectangle)
        {
            // A null parent or missing Children list paints nothing.
            if (parentElement == null)
                return;

            var elements = parentElement.Children;

            if (elements != null)
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    // ElementContainerControl children are skipped here and are not painted
                    // through this tree.
                    if (!(elements[i] is Windows.ElementContainerControl))
                    {
                        var visual = elements[i].Query<IVisual>();

                        if (visual != null)
                        {
                            var point = visual.Location;

                            // Origin and clip move into the child's space together. For a child at
                            // (10,20), clip (0,0,100,100) becomes (-10,-20,100,100), which is the
                            // same area in the child's local coordinates.
                            context.DrawingGraphics.TranslateTransform(point.X, point.Y);
                            clipRectangle.Offset(-point.X, -point.Y);

                            visual.Paint(context, clipRectangle);

                            // Undoing both shifts restores the parent's coordinates for the next
                            // sibling.
                            clipRectangle.Offset(point.X, point.Y);
                            context.DrawingGraphics.TranslateTransform(-point.X, -point.Y);
                        }
                        else
                            Visual.PaintChildElements(elements[i], context, clipRectangle);
                    }
                }
            }
        }
        public static void PaintElement(IElement element, GraphicsContext context, Rectangle clipRectangle)
        {
            if (element == null)
                return;

            // A non-visual element has no bounds of its own, so only its children are painted.
            var visual = element.Query<IVisual>();

            if (visual != null)
                visual.Paint(context, clipRectangle);
            else
                Visual.PaintChildElements(element, context, clipRectangle);
        }
        public static IElement HitTest(IElement element, Point point)
        {
            // An element that provides HitTestProvider decides the result alone, and no default
            // search runs.
            var hitTestable = element.Query<HitTestProvider>();

            if (hitTestable != null)
                return hitTestable.HitTest(point);

            var visual = element.Query<IVisual>();
            // The visual, when it is also an element, supplies the children; otherwise they come
            // from the element itself.
            var parentElement = visual as IElement;
            var elements = parentElement != null ? parentElement.Children : element.Children;

            // A clipped visual rejects points outside its bounds, so a child sticking out of it
            // cannot be hit there.
            if (visual is Visual && ((Visual)visual).Clipped && !visual.Contains(point))
                return null;

            // An invisible visual hides its whole subtree, but a non-visual element always has its
            // children searched.
            if (visual == null || visual.Visible)
            {
                if (elements != null)
                {
                    // The search runs last to first because later children are painted over
                    // earlier ones, so the topmost match wins.
                    for (int i = (elements.Count - 1); i >= 0; i--)
                    {
                        var child = elements[i];
                        var childVisual = child.Query<IVisual>();
                        IElement hitTestResult = null;

                        // The point is moved into the child's space: a child at (30,10) tests
                        // (35,12) as (5,2); a non-visual child keeps the same point.
                        if (childVisual == null)
                            hitTestResult = Visual.HitTest(child, point);
                        else
                            hitTestResult = Visual.HitTest(child, new Point(point.X - childVisual.Location.X, point.Y - childVisual.Location.Y));

                        if (hitTestResult != null)
                            return hitTestResult;
                    }
                }
            }

            // With no child hit, the element itself is returned when its visual is visible and
            // contains the point.
            return visual != null && visual.Visible && visual.Contains(point) ? (parentElement != null ? parentElement : element) : null;
        }
        public static void PaintElementParentBackground(IElement element, GraphicsContext context, Rectangle bounds)
        {
            if (element == null || element.Parent == null)
                return;

            // Only the parent's own OnPaint runs, into the caller's bounds, so the parent's Paint
            // handlers draw and its children do not.
            var visual = element.Parent.Query<Visual>();

            if (visual != null)
                visual.OnPaint(new PaintContextEventArgs(context, bounds));
        }
        public static void PaintContainerParentBackground(IElementContainer container, VisualStyleElement visualStyleElement, GraphicsContext context, Rectangle bounds)
        {
            if (container == null)
                return;

            // Without a host control there is nothing to take a parent background from, so nothing
            // is drawn.
            var host = container.Query<ContainerHost>();

            if (host != null && host.HostControl != null)
            {
                var visualStyleRenderer = new VisualStyleRenderer(visualStyleElement);

                // Opaque theme parts cover their whole area, so the parent background matters only
                // for partly transparent ones.
                if (visualStyleRenderer.IsBackgroundPartiallyTransparent())
                {
                    var size = visualStyleRenderer.GetPartSize((IDeviceContext)context.DrawingGraphics, ThemeSizeType.Minimum);
                    var inflateBounds = bounds;

                    // Bounds grow by half the part's minimum size on each side. With size 8x6,
                    // (0,0,50,20) becomes (-4,-3,58,26), which no longer fits in a client
                    // rectangle at the origin, so the parent background is drawn near the host's
                    // edge.
                    inflateBounds.Inflate(size.Width / 2, size.Height / 2);

                    if (!host.HostControl.ClientRectangle.Contains(inflateBounds))
                        visualStyleRenderer.DrawParentBackground((IDeviceContext)context.DrawingGraphics, bounds, host.HostControl);
                }
            }
        }
        public void Refresh()
        {
            if (this.Parent == null)
                return;

            this.Refresh(false);
        }
        public void Refresh(bool synchronous)
        {
            if (this.Parent == null)
                return;

            // Without a rectangle, the whole local area from the origin to Size is refreshed.
            this.Refresh(new Rectangle(Point.Empty, this.Size), synchronous);
        }
        public virtual void Refresh(Rectangle rectangle, bool synchronous)
        {
            if (this.Parent == null)
                return;

            var visualContainer = this.Container.Display;

            // The rectangle is converted to container coordinates before invalidation. Synchronous
            // mode calls Update right afterwards.
            visualContainer.Invalidate(this.RectangleVisualToContainer(rectangle));

            if (synchronous)
                visualContainer.Update();
        }

        /// <summary>
        /// Number of outstanding SuspendLayout calls; layout runs only while this is zero.
        /// </summary>
        private int _layoutSuspendedCount;
        private System.Drawing.Point _location = Point.Empty;
        private System.Drawing.Size _size = Size.Empty;
        private StateFlags States = new StateFlags(Visual.StateVisible);
        /// <summary>
        /// Starting at 1 keeps new visuals on the direct paint path in InternalPaint.
        /// </summary>
        private double _opacity = 1d;
        private VisualEffect _effect;
    }
}
