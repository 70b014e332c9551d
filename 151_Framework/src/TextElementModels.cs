/*
 * Defines a visual element with a location relative to its parent, a size, visibility, opacity, a
 * visual effect and a layout suspension counter. Its events are kept in the Events handler list
 * under private static keys. Several of these events hide base ViewElement events of the same name
 * but carry layout, location, size and paint notifications. Painting and hit testing recurse
 * through the element tree. At each visual child, the Graphics is translated, or the point
 * shifted, by that child's Location. Refresh converts a local rectangle to container coordinates
 * and invalidates it on the container's display.
 */
using System;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Views;
using VisualEffect = GrapeCity.Framework.Spread.InputMan.CellType.Views.VisualEffect;


#region VisualElement

internal class VisualElement : ViewElement, GrapeCity.Framework.Drawing.IVisual
{
    #region Fields

    /// <summary>
    /// suspend is the nesting depth of SuspendLayout calls. Layout runs only while it is zero or
    /// below.
    /// </summary>
    private int suspend;
    private Point location = Point.Empty;
    private Size size = Size.Empty;
    /// <summary>
    /// Elements start visible, because the flag set is created with the Visible2 bit set.
    /// </summary>
    private FlagSet flags = new FlagSet(flagVisible);

    /// <summary>
    /// These distinct objects are the keys under which handlers are stored in Events. Each key
    /// backs exactly one add/remove pair below.
    /// </summary>
    private static readonly object EventLayout = new object();
    private static readonly object EventLocationChanged = new object();
    private static readonly object EventSizeChanged = new object();
    private static readonly object EventPaint = new object();
    private static readonly object EventVisibleChanged = new object();

    private static FlagSet.EditorFlag flagVisible = FlagSet.EditorFlag.Visible2;
    private static FlagSet.EditorFlag flagLayouting = FlagSet.EditorFlag.InLayout;

    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="VisualElement"/> class.
    /// </summary>
    public VisualElement()
    {
        // DefaultSize is virtual and is read during construction. A derived override therefore
        // runs before the derived constructor body and must not depend on fields set there.
        this.size = DefaultSize;
    }
    #endregion

    #region Contains

    public virtual bool Contains(Point point)
    {
        // The test uses local coordinates, and Rectangle.Contains excludes the right and bottom
        // edges. With Size 10x5, the point (9, 4) is inside and (10, 4) is outside.
        return new Rectangle(Point.Empty, Size).Contains(point);
    }

    #endregion

    #region Opaque

    public virtual bool IsOpaque
    {
        get { return true; }
    }

    #endregion

    #region Clipped

    /// <summary>
    /// When true, painting is clipped to the element's bounds and children are painted inside
    /// EffectPaint, so opacity and effect apply to them as well. Hit tests outside the bounds also
    /// skip the children.
    /// </summary>
    public virtual bool Clipped
    {
        get { return false; }
    }
    #endregion

    #region Bounds Properties

    /// <summary>
    /// <para>元素相对于父元素客户区的位置。</para>
    /// </summary>
    /// <value><see cref="VisualElement.Left"/> 和 
    /// <see cref="VisualElement.Top"/> 的值之和。</value>
    public virtual Point Location
    {
        get
        {
            return this.location;
        }
        set
        {
            if (this.location != value)
            {
                this.location = value;
                OnLocationChanged(EventArgs.Empty);
            }
        }
    }

    public virtual Size Size
    {
        get
        {
            return this.size;
        }
        set
        {
            if (this.size != value)
            {
                this.size = value;
                OnSizeChanged(EventArgs.Empty);
            }
        }
    }

    public virtual int Left
    {
        get
        {
            return this.location.X;
        }
        set
        {
            if (this.location.X != value)
            {
                // location is a field, so X is changed in place. Going through the Location
                // property would change a copy of the Point.
                this.location.X = value;
                OnLocationChanged(EventArgs.Empty);
            }
        }
    }

    public virtual int Top
    {
        get
        {
            return this.location.Y;
        }
        set
        {
            if (this.location.Y != value)
            {
                this.location.Y = value;
                OnLocationChanged(EventArgs.Empty);
            }
        }
    }

    public virtual int Height
    {
        get
        {
            return this.size.Height;
        }
        set
        {
            if (this.size.Height != value)
            {
                this.size.Height = value;
                OnSizeChanged(EventArgs.Empty);
            }
        }
    }

    public virtual int Width
    {
        get
        {
            return this.size.Width;
        }
        set
        {
            if (this.size.Width != value)
            {
                this.size.Width = value;
                OnSizeChanged(EventArgs.Empty);
            }
        }
    }

    public virtual bool Visible
    {
        get { return flags[flagVisible]; }
        set
        {
            if (this.Visible != value)
            {
                flags[flagVisible] = value;
                this.OnVisibleChanged(EventArgs.Empty);
            }
        }
    }

    public Point PointVisualToContainer(Point point)
    {
        // The conversion is delegated to DisplayDevice and takes in the element's position in its
        // container.
        return DisplayDevice.PointElementToContainer(this, point);
    }

    public Point PointContainerToVisual(Point point)
    {
        return DisplayDevice.PointContainerToElement(this, point);
    }

    public Rectangle RectangleVisualToContainer(Rectangle rectangle)
    {
        return DisplayDevice.RectangleElementToContainer(this, rectangle);
    }

    public Rectangle RectangleContainerToVisual(Rectangle rectangle)
    {
        return DisplayDevice.RectangleContainerToElement(this, rectangle);
    }

    protected virtual Size DefaultSize
    {
        get { return Size.Empty; }
    }

    #endregion

    #region Visual Properties

    private double opacity = 1;
    public double Opacity
    {
        get { return opacity; }
        set
        {
            if (opacity != value)
            {
                opacity = value;
                // Refresh does nothing while the element has no parent. A change made while
                // detached is simply stored.
                Refresh();
            }
        }
    }

    private VisualEffect textEffect;
    public VisualEffect Effect
    {
        get { return textEffect; }
        set
        {
            if (textEffect != value)
            {
                textEffect = value;
                Refresh();
            }
        }
    }

    protected virtual Color EffectColor
    {
        // This is the base color handed to ImageUtilities for the Inset and Raised effects.
        get { return SystemColors.Control; }
    }

    #endregion

    #region Layout Methods
    /// <summary>
    /// 立刻强制执行待定布局。
    /// </summary>
    public void PerformLayout()
    {
        // Layout is skipped while suspended. The InLayout flag blocks re-entry when a layout
        // handler calls PerformLayout again.
        if (IsLayoutSuspended || flags[flagLayouting])
        {
            return;
        }

        flags[flagLayouting] = true;
        OnLayout(EventArgs.Empty);
        flags[flagLayouting] = false;
    }

    public bool IsLayoutSuspended
    {
        get { return suspend > 0; }
    }

    public void SuspendLayout()
    {
        suspend++;
    }

    /// <summary>
    /// 恢复普通布局逻辑。
    /// </summary>
    public void ResumeLayout()
    {
        // The counter is not clamped, so each SuspendLayout needs exactly one matching resume.
        // Extra resumes push it below zero, which IsLayoutSuspended treats as not suspended.
        suspend--;
    }

    /// <summary>
    /// 启用元素的布局逻辑。
    /// </summary>
    /// <param name="performLayout">为 true 则立即执行布局；否则为 false。</param>
    public void ResumeLayout(bool performLayout)
    {
        suspend--;
        // After two SuspendLayout calls, a single ResumeLayout(true) leaves suspend at 1, so
        // PerformLayout returns without raising layout.
        if (performLayout)
            PerformLayout();
    }

    /// <summary>
    /// 引发 <see cref="VisualElement.ParentChanged"/> 事件。
    /// </summary>
    /// <param name="e">包含数据的 <see cref="System.EventArgs"/>。</param>
    protected virtual void OnLayout(EventArgs e)
    {
        // Handlers are the ones added through the ParentChanged event below, which stores them
        // under EventLayout.
        EventHandler handler = (EventHandler)Events[EventLayout];
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// 当布局元素时发生。
    /// </summary>
    public new event EventHandler ParentChanged
    {
        // This event hides the base ViewElement event. Subscribers through a VisualElement
        // reference get layout notifications from PerformLayout. The base event is reached only
        // through a ViewElement cast.
        add { Events.AddHandler(EventLayout, value); }
        remove { Events.RemoveHandler(EventLayout, value); }
    }

    #endregion

    #region Location & Size Changed Events

    /// <summary>
    /// 引发 <see cref="VisualElement.ContainerChanged"/> 事件。
    /// </summary>
    /// <param name="e">包含数据的 <see cref="System.EventArgs"/>。</param>
    protected virtual void OnLocationChanged(EventArgs e)
    {
        EventHandler handler = (EventHandler)Events[EventLocationChanged];
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// 当元素的位置改变时发生。
    /// </summary>
    public new event EventHandler ContainerChanged
    {
        // Because this event hides the base event, code that needs the base notification casts to
        // ViewElement, as AncestorWatcher and CaretSynchronizer do. Subscribing through
        // VisualElement gets location changes instead.
        add { Events.AddHandler(EventLocationChanged, value); }
        remove { Events.RemoveHandler(EventLocationChanged, value); }
    }

    /// <summary>
    /// 引发 <see cref="VisualElement.ElementAdded"/> 事件。
    /// </summary>
    /// <param name="e">包含数据的 <see cref="System.EventArgs"/>。</param>
    protected virtual void OnSizeChanged(EventArgs e)
    {
        EventHandler handler = (EventHandler)Events[EventSizeChanged];
        if (handler != null) handler(this, e);
    }
    /// <summary>
    /// 当元素的大小改变时发生。
    /// </summary>
    public new event EventHandler ElementAdded
    {
        // Handlers added here run when Size, Width or Height actually change.
        add { Events.AddHandler(EventSizeChanged, value); }
        remove { Events.RemoveHandler(EventSizeChanged, value); }
    }

    #endregion

    #region Paint

    void GrapeCity.Framework.Drawing.IVisual.Paint(GraphicsContext dc, Rectangle cliprectangle)
    {
        // An invisible element paints nothing, and none of its children are painted either.
        if (Visible)
        {
            if (Clipped)
            {
                // The clip is cut to the element's bounds. A clip of (-5, -5, 20, 20) on a 10x10
                // element becomes (0, 0, 10, 10).
                cliprectangle.Intersect(new Rectangle(Point.Empty, Size));

                if (BoundsHelper.IsValidBounds(cliprectangle))
                {
                    // 为满足 Clipped 的元素剪裁 GraphicsContext ，并重新调用绘制方法
                    var clip = dc.GdiplusGraphics.Clip;
                    dc.GdiplusGraphics.IntersectClip(cliprectangle);
                    EffectPaint(new ClipPaintEventArgs(dc, cliprectangle));
                    // Restoring the saved clip keeps the intersection from limiting siblings
                    // painted afterward with the same Graphics.
                    dc.GdiplusGraphics.Clip = clip;
                }
            }
            else
            {
                if (BoundsHelper.IsValidBounds(cliprectangle))
                {
                    // The element's own painting is skipped when the clip misses its bounds.
                    // Children are still painted because they may lie outside the parent's bounds.
                    if (cliprectangle.IntersectsWith(new Rectangle(Point.Empty, Size)))
                        EffectPaint(new ClipPaintEventArgs(dc, cliprectangle));
                    
                    // For non-clipped elements, children are drawn here directly onto the target,
                    // so this element's Opacity and Effect do not affect them.
                    OnPaintChildElements(dc, cliprectangle);
                }
            }
        }
    }

    private void EffectPaint(ClipPaintEventArgs e)
    {
        // The fast path paints straight onto the target. The offscreen path runs only for partial
        // opacity or an effect, and a zero opacity or zero size paints nothing at all.
        if (Opacity == 1 && Effect == VisualEffect.None)
        {
            OnPaint(e);
            if (Clipped)
                OnPaintChildElements(e.Context, e.ClipRectangle);
        }
        else if(Opacity != 0 && Width != 0 && Height != 0)
        {
            // 重新构造 GraphicsContext ，首先绘制在缓存 Bitmap 上，然后再绘制到视图 Graphics 。
            var image = new Bitmap(Width, Height, e.Context.GdiplusGraphics);
            // The bitmap is Width x Height and uses the resolution of the target Graphics.
            // Anything the element draws outside (0, 0, Width, Height) is lost.
            var g = Graphics.FromImage(image);
            var dc = new GraphicsContext(g);
            var e2 = new ClipPaintEventArgs(dc, e.ClipRectangle);

            // Clearing to transparent lets uncovered pixels show what is already on the target
            // after compositing.
            g.Clear(Color.Transparent);
            
            OnPaint(e2);
            // 对满足 Clipped 的元素绘制子元素
            if (Clipped)
                OnPaintChildElements(dc, e.ClipRectangle);

            // The context is flushed so pending drawing reaches the bitmap before the effect reads
            // its pixels.
            dc.Flush();
            // Effect values other than Inset and Raised draw the bitmap unchanged.
            switch (Effect)
            {
                case VisualEffect.Inset:
                    ImageUtilities.Insert(image, EffectColor);
                    break;
                case VisualEffect.Raised:
                    ImageUtilities.Raised(image, EffectColor);
                    break;
            }

            if(Opacity != 1)
            {
                // 根据 Opacity 透明从缓存 Bitmap 上重新绘制到视图 Graphics
                var atts = new System.Drawing.Imaging.ImageAttributes();
                // The fourth row scales only alpha. At Opacity 0.5, a pixel with alpha 255 is
                // drawn at about 128, and the color channels are kept.
                atts.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(
                    new float[][]{
                        new float[]{1, 0, 0, 0, 0},
                        new float[]{0, 1, 0, 0, 0},
                        new float[]{0, 0, 1, 0, 0},
                        new float[]{0, 0, 0, (float)Opacity, 0},
                        new float[]{0, 0, 0, 0, 1},
                    }));
                e.Context.GdiplusGraphics.DrawImage(image, 
                    new Rectangle(Point.Empty, Size),
                    0, 0, Width, Height, GraphicsUnit.Pixel, atts);
            }
            else
            {
                e.Context.GdiplusGraphics.DrawImage(image, 
                    new Rectangle(Point.Empty, Size),
                    0, 0, Width, Height, GraphicsUnit.Pixel);
            }

            dc.Dispose();
            g.Dispose();
            image.Dispose();
        }
    }

    /// <summary>
    /// 绘制子元素。
    /// </summary>
    protected virtual void OnPaintChildElements(GraphicsContext gp, Rectangle cliprectangle)
    {
        // The element's own children are painted with the current transform and clip.
        PaintChildElements(this, gp, cliprectangle); // 绘制子元素
    }

    /// <summary>
    /// 绘制当前元素。
    /// </summary>
    protected virtual void OnPaint(ClipPaintEventArgs e)
    {
        var handler = (PaintEventHandler)Events[EventPaint];
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// 当元素绘制时发生。
    /// </summary>
    public new event PaintEventHandler ElementRemoved
    {
        add { Events.AddHandler(EventPaint, value); }
        remove { Events.RemoveHandler(EventPaint, value); }
    }

    /// <summary>
    /// 引发 <see cref="VisualElement.VisibleChanged"/> 事件。
    /// </summary>
    /// <param name="e">包含数据的 <see cref="System.EventArgs"/>。</param>
    protected virtual void OnVisibleChanged(EventArgs e)
    {
        EventHandler handler = (EventHandler)Events[EventVisibleChanged];
        if (handler != null) handler(this, e);
    }
    /// <summary>
    /// 当 <see cref="VisualElement.Visible"/> 属性更改时发生。
    /// </summary>
    public event EventHandler VisibleChanged
    {
        add { Events.AddHandler(EventVisibleChanged, value); }
        remove { Events.RemoveHandler(EventVisibleChanged, value); }
    }

    public static void PaintChildElements(IElement parent, GraphicsContext gp, Rectangle cliprectangle)
    {
        if (parent == null) return;
        IElementCollection children = (IElementCollection)parent.Children;
        if (children != null)
        {
            for (int i = 0; i < children.Count; i++)
            {
                // ElementContainerControl children are skipped entirely, together with their
                // descendants.
                if (!(children[i] is GrapeCity.Framework.Views.Windows.ElementContainerControl))
                {
                    // 如果子元素是可视的，则可将坐标和剪裁矩形转换为子元素级坐标
                    // 并调用子元素 Paint 方法
                    var visual = children[i].Query<GrapeCity.Framework.Drawing.IVisual>();
                    if (visual != null)
                    {
                        Point p = visual.Location;
                        // The Graphics is translated by the child's Location and the clip is
                        // offset into child coordinates. For a child at (10, 20), clip (0, 0, 100,
                        // 100) becomes (-10, -20, 100, 100). Both are undone afterward so the next
                        // sibling starts from the parent's coordinates.
                        gp.GdiplusGraphics.TranslateTransform(p.X, p.Y);
                        cliprectangle.Offset(-p.X, -p.Y);
                        visual.Paint(gp, cliprectangle);
                        cliprectangle.Offset(p.X, p.Y);
                        gp.GdiplusGraphics.TranslateTransform(-p.X, -p.Y);
                    }
                    // 如果子元素不是可视的，直接将剪裁矩形代到子元素中
                    else
                    {
                        // A child without IVisual keeps the same transform and clip. Its visual
                        // descendants are therefore placed relative to the nearest visual
                        // ancestor.
                        PaintChildElements(children[i], gp, cliprectangle);
                    }
                }
            }
        }
    }

    public static void PaintElement(IElement current, GraphicsContext gp, Rectangle cliprectangle)
    {
        if (current == null) return;

        // An element without IVisual paints only its children.
        var o = current.Query<GrapeCity.Framework.Drawing.IVisual>();
        if (o != null)
            o.Paint(gp, cliprectangle);
        else
	        PaintChildElements(current, gp, cliprectangle);
    }

    /// <summary>
    /// current must not be null, because it is dereferenced without a check. A HitTester supplied
    /// by the element takes over the whole test.
    /// </summary>
    public static IElement HitTest(IElement current, Point location)
    {
        var o = current.Query<HitTester>();
        if (o != null)
        {
            return o.HitTest(location);
        }
        else
        {
            var v = current.Query<GrapeCity.Framework.Drawing.IVisual>();
            var e = v as IElement;
            // When the visual is itself an element, its children are searched instead of
            // current's.
            var children = e != null ? e.Children : current.Children;

            // A clipped element returns nothing for points outside its bounds, even when a child
            // extends there.
            if (v is VisualElement && (v as VisualElement).Clipped && !v.Contains(location))
                return null;

            if (v == null || v.Visible)
            {
                if (children != null)
                {
                    // Children are painted from first to last, so later ones lie on top. Testing
                    // from last to first returns the topmost hit.
                    for (int i = children.Count - 1; i >= 0; i--)
                    {
                        var c = children[i];
                        var v2 = c.Query<GrapeCity.Framework.Drawing.IVisual>();
                        // Visual children get the point shifted into their coordinates. A point of
                        // (15, 25) reaches a child at (10, 20) as (5, 5). Non-visual children get
                        // the point unchanged.
                        IElement f = v2 == null ? HitTest(c, location) : HitTest(c, new Point(location.X - v2.Location.X, location.Y - v2.Location.Y));
                        if (f != null)
                            return f;
                    }
                }
            }

            // The element hits itself only when no child did, it is visible and it contains the
            // point. An element with no IVisual is never returned itself.
            if (v != null && v.Visible && v.Contains(location))
            {
                if (e == null)
                    return current;
                return e;
            }

            return null;
        }
    }

    public static void PaintElementParentBackground(IElement current, GraphicsContext gp, Rectangle cliprectangle)
    {
            if (current == null || current.Parent == null) return;

        // Only the parent's OnPaint handlers run. No transform, opacity, effect or child painting
        // is applied, so the caller's Graphics and clip are used as given.
        var o = current.Parent.Query<VisualElement>();
        if (o != null)
            o.OnPaint(new ClipPaintEventArgs(gp, cliprectangle));
    }

    public static void PaintContainerParentBackground(IElementContainer current, VisualStyleElement vse, GraphicsContext gp, Rectangle cliprectangle)
    {
        if (current == null) return;

        var ca = current.Query<IHostControl>();
        if (ca != null && ca.Control != null)
        {
            // VisualStyleRenderer's constructor throws when visual styles are unavailable or the
            // element is not defined. This method therefore needs visual styles to be enabled.
            VisualStyleRenderer vs = new VisualStyleRenderer(vse);
            if (vs.IsBackgroundPartiallyTransparent())
            {
                Size size = vs.GetPartSize(gp.GdiplusGraphics, ThemeSizeType.Minimum);
                Rectangle r = cliprectangle;
                // The clip grows by half the part's minimum size on each side. A minimum size of
                // 8x6 turns (10, 10, 20, 20) into (6, 7, 28, 26). The control's parent background
                // is drawn only when that grown area is not fully inside the client rectangle.
                r.Inflate(size.Width / 2, size.Height / 2);
                if (!ca.Control.ClientRectangle.Contains(r))
                    vs.DrawParentBackground(gp.GdiplusGraphics, cliprectangle, ca.Control);
            }
        }
    }

    #endregion

    public void Refresh()
    {
        if (Parent == null) return;

        // This overload invalidates the element's whole bounds without forcing an update.
        Refresh(false);
    }

    public void Refresh(bool update)
    {
        if (Parent == null) return;

        Refresh(new Rectangle(Point.Empty, Size), update);
    }

    public virtual void Refresh(Rectangle rectangle, bool update)
    {
        if (Parent == null) return;

        // The local rectangle is converted to container coordinates before invalidation. An update
        // also calls Display.Update right after.
        Container.Display.Invalidate(RectangleVisualToContainer(rectangle));

        if(update)
            Container.Display.Update();
    }
}
#endregion
