/*
 * Provides containers that keep a band around their edges for a border and stretch each child over
 * the space inside it. The abstract base shrinks the client area by BorderSize. During layout it
 * can resize itself to its preferred size, then places every child over the client area minus
 * Padding. Its preferred size is the largest child extent plus padding and border. Each subclass
 * supplies its own BorderSize and paints its own border: a themed or single-line frame whose
 * highlight follows mouse and focus, a bevel, or a hatched or translucent drop shadow. Setters
 * that can change the border thickness call PerformLayout before Refresh, so children are moved
 * before the repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

/// <summary>
/// 该控件提供了受约束的内部布局。
/// </summary>
internal abstract class BorderedContainer : ControlBase
{
    /// <summary>
    /// Thickness reserved on each edge. Subclasses compute it from their current settings, so it is
    /// read afresh on every layout, measure and ClientRectangle access.
    /// </summary>
    public abstract Padding BorderSize { get; }

    public override Rectangle ClientRectangle
    {
        // Children and the background fill use this rectangle, so the border band around it is
        // left for the border painting.
        get { return AlignmentHelper.DeflateRectangle(base.ClientRectangle, BorderSize); }
    }

    protected override void OnLayout(EventArgs a)
    {
        base.OnLayout(a);
        // The resize comes before OnLayoutChildren, so children are placed against the new size
        // rather than the old one.
        if (AutoSize)
        {
            SetSize(PreferredSize);
        }

        OnLayoutChildren(a);
    }

    protected virtual void OnLayoutChildren(EventArgs a)
    {
        // Padding is taken off inside the border-deflated area, so children are inset by border
        // plus padding.
        var clientRect = AlignmentHelper.DeflateRectangle(ClientRectangle, Padding);
        // Every child gets the same rectangle, so several children overlap. A child that exposes
        // neither IArrangedElement nor IVisual is left where it is.
        for (int i = 0; i < Children.Count; i++)
        {
            var arrangement = Children[i].Query<IArrangedElement>();
            if (arrangement != null)
            {
                arrangement.Bounds = clientRect;
            }
            else
            {
                var visual = Children[i].Query<IVisual>();
                if (visual != null)
                {
                    visual.Location = clientRect.Location;
                    visual.Size = clientRect.Size;
                }
            }
        }
    }

    /// <summary>
    /// Width and height are maximised independently, so they may come from different children. For
    /// example, children of 80x20 and 40x60 with Padding 2 and a border of 1 on every side give
    /// (80+4+2) x (60+4+2) = 86x66.
    /// </summary>
    protected override Size GetPreferredSize(Size proposedSize)
    {
        Size size = Size.Empty;
        int count = 0;
        for (int i = 0; i < Children.Count; i++)
        {
            Size preferredSize = Size.Empty;
            var arrangement = Children[i].Query<IArrangedElement>();
            if (arrangement != null)
            {
                count++;
                preferredSize = arrangement.GetPreferredSize(Size.Empty);
            }
            else
            {
                var visual = Children[i].Query<IVisual>();
                if (visual != null)
                {
                    count++;
                    // Children without IArrangedElement are read through IVisual.
                    preferredSize = visual.Size;
                }
            }

            if (size.Width < preferredSize.Width)
            {
                size.Width = preferredSize.Width;
            }

            if (size.Height < preferredSize.Height)
            {
                size.Height = preferredSize.Height;
            }
        }

        // When no child can be measured, the current Size is returned, so AutoSize leaves the
        // control as it is instead of collapsing it to border plus padding.
        if (count == 0)
        {
            return Size;
        }

        return new Size(size.Width + Padding.Horizontal + BorderSize.Horizontal,
                        size.Height + Padding.Vertical + BorderSize.Vertical);
    }


    protected override void OnElementAdded(ElementEventArgs e)
    {
        base.OnElementAdded(e);
        // Lays out again at once, so a newly added child is stretched into the client area and an
        // AutoSize container grows to fit it.
        PerformLayout();
    }

    protected BorderedContainer() : base()
    {
        SetStyle(ControlStyles.Selectable, false);
    }
}

/// <summary>
/// 该类控件提供边框的限制，只绘制边框，子元素不受影响
/// </summary>
internal class ThemedBorderPanel : BorderedContainer
{
    /// <summary>
    /// 用户控件的边框状态
    /// </summary>
    private ComponentState borderState;
    /// <summary>
    /// Reports Inactive whenever the control is disabled, whatever value is stored. The setter
    /// repaints only when the stored value actually changes.
    /// </summary>
    protected ComponentState BorderState
    {
        get
        {
            if (!Enabled)
            {
                return ComponentState.Inactive;
            }
            else
            {
                return borderState;
            }
        }
        set
        {
            if (borderState != value)
            {
                borderState = value;
                Refresh();
            }
        }
    }

    /// <summary>
    /// 获取或设置控件的边框样式
    /// </summary>
    public BorderStyle BorderStyle
    {
        get { return borderStyle; }
        set
        {
            if (this.borderStyle != value)
            {
                this.borderStyle = value;
                // The style decides BorderSize, so the children must be re-laid out against the
                // new client area before repainting.
                PerformLayout();
                Refresh();
            }
        }
    }

    private BorderStyle borderStyle = BorderStyle.Fixed3D;

    /// <summary>
    /// 获取或指定 一个值，通过该值指示是否使用 VistaVisualStyle 。
    /// </summary>
    public bool UseVistaVisualStyle
    {
        get { return useVistaVisualStyle; }
        set
        {
            if (this.useVistaVisualStyle != value)
            {
                this.useVistaVisualStyle = value;
                Refresh();
            }
        }
    }
    private bool useVistaVisualStyle = true;

    public override Padding BorderSize
    {
        get
        {
            // The thickness depends on the style. For Fixed3D it is asked of a theme renderer
            // built for the current enabled state, so it is re-evaluated on every read.
            switch (this.borderStyle)
            {
                case BorderStyle.None:
                    return Padding.Empty;
                case BorderStyle.FixedSingle:
                    return new Padding(1);
                case BorderStyle.Fixed3D:
                    ThemeBorderRenderer renderer = new ThemeBorderRenderer(UITheme.CreateTheme(this), this.Enabled ? ComponentState.Normal2 : ComponentState.Inactive);
                    return renderer.BorderSize;
                default:
                    return Padding.Empty;
            }
        }
    }

    protected override void OnPaintControl(ClipPaintEventArgs a)
    {
        // The background is painted first, so the border drawn afterwards lies on top of it.
        PaintBackground(a);

        switch (this.borderStyle)
        {
            case BorderStyle.FixedSingle:
                using (Pen pen = new Pen(GetRenderedForeColor()))
                {
                    // Width-1 and Height-1 are used because a one-pixel GDI+ outline covers one
                    // extra pixel on the right and bottom, and this keeps the line inside the
                    // control.
                    a.Context.GdiplusGraphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
                break;
            case BorderStyle.Fixed3D:
                ThemeBorderRenderer renderer = new ThemeBorderRenderer(UITheme.CreateTheme(this), this.GetBorderState());
                // The themed border covers the full control bounds, and its state comes from
                // GetBorderState rather than the BorderState property.
                renderer.Draw(a.Context.GdiplusGraphics, new Rectangle(0, 0, Width, Height), UseVistaVisualStyle);
                break;
            case BorderStyle.None:
            default:
                break;
        }
    }

    protected virtual void PaintBackground(ClipPaintEventArgs a)
    {
        if (GetStyle(ControlStyles.EraseBackground))
        {
            // Only the client rectangle inside the border is filled, so the border band is not
            // overpainted.
            BoundsHelper.FillRectangle(a.Context.GdiplusGraphics, GetRenderedBackColor(), this.ClientRectangle);

            if (BackgroundImage != null)
            {
                ImageUtilities.Draw(a.Context.GdiplusGraphics, BackgroundImage, ClientRectangle, BackgroundImageLayout);
            }
        }
    }

    protected override void OnMouseIn(EventArgs a)
    {
        // Hover highlighting applies only to the Fixed3D style, the only style that uses a
        // state-dependent renderer.
        if (this.BorderStyle == BorderStyle.Fixed3D)
        {
            BorderState = ComponentState.Highlight;
        }

        base.OnMouseIn(a);
    }

    protected override void OnMouseOut(EventArgs a)
    {
        // The border stays highlighted while focus remains inside the control, even after the
        // pointer leaves.
        if (this.BorderStyle == BorderStyle.Fixed3D && !ContainsFocus)
        {
            BorderState = ComponentState.Normal2;
        }

        base.OnMouseOut(a);
    }

    protected override void OnFocusIn(EventArgs a)
    {
        if (this.BorderStyle == BorderStyle.Fixed3D)
        {
            BorderState = ComponentState.Highlight;
        }

        base.OnFocusIn(a);
    }

    protected override void OnFocusOut(System.EventArgs a)
    {
        // Mirrors OnMouseOut: the highlight is kept while the pointer is still over the control.
        if (this.BorderStyle == BorderStyle.Fixed3D && !IsMouseOver)
        {
            BorderState = ComponentState.Normal2;
        }

        base.OnFocusOut(a);
    }

    /// <summary>
    /// Starts from Normal2 and combines in one extra flag with bitwise OR. Disabled wins over focus
    /// and hover, and focus and hover both give Highlight.
    /// </summary>
    protected virtual ComponentState GetBorderState()
    {
        ComponentState state = ComponentState.Normal2;
        if (!Enabled)
        {
            state |= ComponentState.Inactive;
        }
        else if (ContainsFocus)
        {
            state |= ComponentState.Highlight;
        }
        else if (IsMouseOver)
        {
            state |= ComponentState.Highlight;
        }

        return state;
    }
}

/// <summary>
/// 该类控件绘制立体效果的边框。
/// </summary>
internal class BevelPanel : BorderedContainer
{
    /// <summary>
    /// 获取或设置控件的立体效果
    /// </summary>
    public Bevel Bevel
    {
        get { return bevel; }
        set
        {
            if (this.bevel != value)
            {
                this.bevel = value;
                // The bevel width feeds BorderSize, so the layout is updated before the repaint.
                PerformLayout();
                Refresh();
            }
        }
    }

    Bevel bevel = new Bevel(SystemColors.Control, 1, 25, -25);

    public override Padding BorderSize
    {
        // The absolute value is used, so a negative bevel width still reserves space; a width of
        // -3 gives 3 on each side.
        get { return new Padding(Math.Abs(Bevel.Width)); }
    }

    protected override void OnPaintControl(ClipPaintEventArgs a)
    {
        base.OnPaintControl(a);
        // The bevel is drawn over the whole control after the base painting, so it overlays the
        // edge band.
        Bevel.Draw(a.Context.GdiplusGraphics, new Rectangle(Point.Empty, this.Size));
    }
}

/// <summary>
/// 该控件绘制阴影效果
/// </summary>
internal class ShadowPanel : BorderedContainer
{
    /// <summary>
    /// Holds 21 entries indexed by ShadowDarkness / 5. The allowed darkness range of 0 to 100 maps
    /// to indices 0 to 20, so 100 selects the last entry.
    /// </summary>
    static System.Drawing.Drawing2D.HatchStyle[] hatches = {
System.Drawing.Drawing2D.HatchStyle.Percent05, System.Drawing.Drawing2D.HatchStyle.Percent05,
System.Drawing.Drawing2D.HatchStyle.Percent10, System.Drawing.Drawing2D.HatchStyle.Percent10,
System.Drawing.Drawing2D.HatchStyle.Percent20, System.Drawing.Drawing2D.HatchStyle.Percent25,
System.Drawing.Drawing2D.HatchStyle.Percent30, System.Drawing.Drawing2D.HatchStyle.Percent30,
System.Drawing.Drawing2D.HatchStyle.Percent40, System.Drawing.Drawing2D.HatchStyle.Percent40,
System.Drawing.Drawing2D.HatchStyle.Percent50, System.Drawing.Drawing2D.HatchStyle.Percent50,
System.Drawing.Drawing2D.HatchStyle.Percent60, System.Drawing.Drawing2D.HatchStyle.Percent60,
System.Drawing.Drawing2D.HatchStyle.Percent70, System.Drawing.Drawing2D.HatchStyle.Percent75,
System.Drawing.Drawing2D.HatchStyle.Percent80, System.Drawing.Drawing2D.HatchStyle.Percent80,
System.Drawing.Drawing2D.HatchStyle.Percent90, System.Drawing.Drawing2D.HatchStyle.Percent90,
System.Drawing.Drawing2D.HatchStyle.Percent90
};

    /// <summary>
    /// 获取或设置控件的阴影的颜色
    /// </summary>
    public Color ShadowColor
    {
        get { return shadowColor; }
        set
        {
            if (value != shadowColor)
            {
                shadowColor = value;
                this.Refresh();
            }
        }
    }
    private Color shadowColor = SystemColors.ControlDark;

    /// <summary>
    /// 获取或设置控件的阴影宽度
    /// </summary>
    public int ShadowWidth
    {
        get { return shadowWidth; }
        set
        {
            if (value != shadowWidth)
            {
                // Shadow width is also the reserved BorderSize, so the children are re-laid out
                // before repainting.
                shadowWidth = value;
                PerformLayout();
                this.Refresh();
            }
        }
    }
    private int shadowWidth = 5;

    /// <summary>
    /// 获取或设置控件的阴影颜色的深度
    /// </summary>
    public int ShadowDarkness
    {
        get { return shadowDarkness; }
        set
        {
            if (value != shadowDarkness)
            {
                // The range check runs only when the value changes. Together with the default of
                // 50, it keeps the hatch index within the array.
                if ((value < 0) || (value > 100))
                    throw new System.ArgumentException();
                shadowDarkness = value;
                this.Refresh();
            }
        }
    }
    private int shadowDarkness = 50;


    /// <summary>
    /// 获取或设置一个值,该值指示使用传统方式绘制效果
    /// </summary>
    public bool Classic
    {
        get { return this.classic; }
        set
        {
            if (this.classic != value)
            {
                this.classic = value;
                this.Refresh();
            }
        }
    }
    private bool classic = true;


    public override Padding BorderSize
    {
        get
        {
            // The sign of ShadowWidth picks the corner: 5 reserves Padding(0,0,5,5) on the right
            // and bottom, and -5 reserves Padding(5,5,0,0) on the left and top.
            if (ShadowWidth < 0)
            {
                return new Padding(-ShadowWidth, -ShadowWidth, 0, 0);
            }
            else
            {
                return new Padding(0, 0, ShadowWidth, ShadowWidth);
            }
        }
    }


    protected override void OnPaintControl(ClipPaintEventArgs a)
    {
        base.OnPaintControl(a);

        if (Classic)
        {
            // The shadow is the client rectangle shifted by ShadowWidth. Because the client area
            // is excluded from the clip, only the L-shaped part sticking out past it is painted.
            Rectangle rect = this.ClientRectangle;
            rect.Offset(ShadowWidth, ShadowWidth);
            Region clip = a.Context.GdiplusGraphics.Clip;
            a.Context.GdiplusGraphics.ExcludeClip(this.ClientRectangle);
            // 使网格阴影样式正常显示
            a.Context.GdiplusGraphics.RenderingOrigin = Point.Empty;
            // An empty ShadowColor falls back to ControlDark. The hatch background is transparent,
            // so whatever lies beneath shows between the dots.
            using (Brush brush = new System.Drawing.Drawing2D.HatchBrush(hatches[ShadowDarkness / 5], this.ShadowColor.IsEmpty ? SystemColors.ControlDark : this.ShadowColor, Color.Transparent))
            {
                a.Context.GdiplusGraphics.FillRectangle(brush, rect);
            }

            // Restores the saved clip so painting after this method is not restricted by the
            // exclusion.
            a.Context.GdiplusGraphics.Clip = clip;
        }
        else
        {
            Rectangle rect = this.ClientRectangle;
            rect.Offset(ShadowWidth, ShadowWidth);
            Region clip = a.Context.GdiplusGraphics.Clip;
            a.Context.GdiplusGraphics.ExcludeClip(this.ClientRectangle);
            a.Context.GdiplusGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            // Alpha scales linearly with darkness; for example 50 gives 50*255/100 = 127 after
            // integer division.
            Color color = Color.FromArgb(ShadowDarkness * 255 / 100, ShadowColor);
            using (Brush brush = new SolidBrush(a.Context.GdiplusGraphics.GetNearestColor(color)))
            {
                a.Context.GdiplusGraphics.FillRectangle(brush, rect);
                // Each pass overlays the translucent brush on a rectangle shrunk by i on one axis,
                // so alpha builds up inward. Rows and columns near the shadow's outer edges get
                // fewer passes and look lighter. Math.Abs lets negative widths fade the same way.
                for (int i = 1; i <= Math.Abs(ShadowWidth); i++)
                {
                    a.Context.GdiplusGraphics.FillRectangle(brush, Rectangle.Inflate(rect, -i, 0));
                    a.Context.GdiplusGraphics.FillRectangle(brush, Rectangle.Inflate(rect, 0, -i));
                }
            }
            a.Context.GdiplusGraphics.Clip = clip;
        }
    }
}
