/// <summary>
/// Docks a container's children into top, bottom, left and right bands and a center area, chosen by
/// the Locality value attached to each child. ArrangeChildren walks the children twice through
/// ArrangeLeafChildren. The first pass (ReservePadding) sizes each band from its largest child. The
/// band rectangles and corner trims are then computed from those sizes, and the second pass
/// (PlaceInBand) moves each child into its band. The four corner values on the container decide
/// which bands give up each corner square, and BorderLayoutState carries sizes and rectangles
/// between the passes.
/// </summary>
internal sealed class BorderLayout : LayoutBase
{
    public override ElementClass GetDescriptor()
    {
        return TypeDescriptor2;
    }

    /// <summary>
    /// Reads the Locality value; it hides LayoutBase.GetHorizontalSpace, so an unqualified call
    /// inside this class returns the AnchorStyle rather than the spacing int.
    /// </summary>
    public static AnchorStyle GetHorizontalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (AnchorStyle)AttachedProps.a(element, LocalityProperty);
    }

    public static void SetLocality(GrapeCity.Framework.Views.IElement element, AnchorStyle value)
    {
        AttachedProps.b(element, LocalityProperty, value);
    }

    /// <summary>
    /// Reads the TopLeftCorner value and hides LayoutBase.GetVerticalSpace the same way;
    /// ArrangeChildren qualifies each call to pick the one it needs.
    /// </summary>
    public static CornerOwner GetVerticalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (CornerOwner)AttachedProps.a(element, TopLeftCornerProperty);
    }

    public static void SetTopLeftCorner(GrapeCity.Framework.Views.IElement element, CornerOwner value)
    {
        AttachedProps.b(element, TopLeftCornerProperty, value);
    }

    public static CornerOwner GetTopRightCorner(GrapeCity.Framework.Views.IElement element)
    {
        return (CornerOwner)AttachedProps.a(element, TopRightCornerProperty);
    }

    public static void SetTopRightCorner(GrapeCity.Framework.Views.IElement element, CornerOwner value)
    {
        AttachedProps.b(element, TopRightCornerProperty, value);
    }

    public static CornerOwner GetBottomLeftCorner(GrapeCity.Framework.Views.IElement element)
    {
        return (CornerOwner)AttachedProps.a(element, BottomLeftCornerProperty);
    }

    public static void SetBottomLeftCorner(GrapeCity.Framework.Views.IElement element, CornerOwner value)
    {
        AttachedProps.b(element, BottomLeftCornerProperty, value);
    }

    public static CornerOwner GetBottomRightCorner(GrapeCity.Framework.Views.IElement element)
    {
        return (CornerOwner)AttachedProps.a(element, BottomRightCornerProperty);
    }

    public static void SetBottomRightCorner(GrapeCity.Framework.Views.IElement element, CornerOwner value)
    {
        AttachedProps.b(element, BottomRightCornerProperty, value);
    }

    public override void ArrangeChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Rectangle bounds, ContainerHandler handler)
    {
        // A null element returns before any child is visited, so every child stays where it was.
        var state = new BorderLayoutState();
        if (element == null)
        {
            return;
        }

        // The spacing ints come from LayoutBase and the top-left owner from this class, though
        // both methods are named GetVerticalSpace.
        var verticalSpace = LayoutBase.GetVerticalSpace(element);
        var horizontalSpace = LayoutBase.GetHorizontalSpace(element);
        var topLeft = BorderLayout.GetVerticalSpace(element);
        var topRight = GetTopRightCorner(element);
        var bottomLeft = GetBottomLeftCorner(element);
        var bottomRight = GetBottomRightCorner(element);
        // Margins must start at zero because ReservePadding only ever raises a side to the largest
        // child it meets.
        state.Margins = default;
        LayoutBase.ArrangeLeafChildren(element, handler, new ArrangeCallback(state.ReservePadding));
        // Each band first spans a full edge of bounds, so all four overlap in the corners until
        // the switches below trim them. Example: bounds (0,0,200,100) with a 20-high top child and
        // a 30-wide left child give TopArea (0,0,200,20) and LeftArea (0,0,30,100).
        state.TopArea = new System.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Width, state.Margins.Top);
        state.BottomArea = new System.Drawing.Rectangle(bounds.Left, bounds.Bottom - state.Margins.Bottom, bounds.Width, state.Margins.Bottom);
        state.LeftArea = new System.Drawing.Rectangle(bounds.Left, bounds.Top, state.Margins.Left, bounds.Height);
        state.RightArea = new System.Drawing.Rectangle(bounds.Right - state.Margins.Right, bounds.Top, state.Margins.Right, bounds.Height);
        // The center starts from RectangleHelper.b of bounds and the margins, then shrinks by
        // horizontalSpace on the left and right and by verticalSpace on the top and bottom; if
        // margins and spacing exceed bounds, its width or height turns negative.
        state.CenterArea = System.Drawing.Rectangle.Inflate(RectangleHelper.b(bounds, state.Margins), -horizontalSpace, -verticalSpace);
        // For each corner, VerticalSide trims the left or right band, HorizontalSide trims the top
        // or bottom band, and Both trims both so neither covers the corner square; any other value
        // leaves the bands overlapping there. With verticalSpace 5 and horizontalSpace 4 in the
        // example, VerticalSide gives LeftArea (0,25,30,75) and HorizontalSide gives TopArea
        // (34,0,166,20).
        switch (topLeft)
        {
            case CornerOwner.VerticalSide:
                state.LeftArea.Y += state.Margins.Top + verticalSpace;
                state.LeftArea.Height -= state.Margins.Top + verticalSpace;
                break;

            case CornerOwner.HorizontalSide:
                state.TopArea.X += state.Margins.Left + horizontalSpace;
                state.TopArea.Width -= state.Margins.Left + horizontalSpace;
                break;

            case CornerOwner.Both:
                state.LeftArea.Y += state.Margins.Top + verticalSpace;
                state.LeftArea.Height -= state.Margins.Top + verticalSpace;
                state.TopArea.X += state.Margins.Left + horizontalSpace;
                state.TopArea.Width -= state.Margins.Left + horizontalSpace;
                break;
        }

        switch (topRight)
        {
            case CornerOwner.VerticalSide:
                state.RightArea.Y += state.Margins.Top + verticalSpace;
                state.RightArea.Height -= state.Margins.Top + verticalSpace;
                break;

            case CornerOwner.HorizontalSide:
                // At the right-hand corners only the width shrinks, because the band's left edge
                // stays put; likewise only the height shrinks at the bottom corners.
                state.TopArea.Width -= state.Margins.Right + horizontalSpace;
                break;

            case CornerOwner.Both:
                state.RightArea.Y += state.Margins.Top + verticalSpace;
                state.RightArea.Height -= state.Margins.Top + verticalSpace;
                state.TopArea.Width -= state.Margins.Right + horizontalSpace;
                break;
        }

        switch (bottomLeft)
        {
            case CornerOwner.VerticalSide:
                state.LeftArea.Height -= state.Margins.Bottom + verticalSpace;
                break;

            case CornerOwner.HorizontalSide:
                state.BottomArea.X += state.Margins.Left + horizontalSpace;
                state.BottomArea.Width -= state.Margins.Left + horizontalSpace;
                break;

            case CornerOwner.Both:
                state.LeftArea.Height -= state.Margins.Bottom + verticalSpace;
                state.BottomArea.X += state.Margins.Left + horizontalSpace;
                state.BottomArea.Width -= state.Margins.Left + horizontalSpace;
                break;
        }

        switch (bottomRight)
        {
            case CornerOwner.VerticalSide:
                state.RightArea.Height -= state.Margins.Bottom + verticalSpace;
                break;

            case CornerOwner.HorizontalSide:
                state.BottomArea.Width -= state.Margins.Right + horizontalSpace;
                break;

            case CornerOwner.Both:
                state.RightArea.Height -= state.Margins.Bottom + verticalSpace;
                state.BottomArea.Width -= state.Margins.Right + horizontalSpace;
                break;
        }

        // Second pass over the same children in the same order, now with the finished rectangles.
        LayoutBase.ArrangeLeafChildren(element, handler, new ArrangeCallback(state.PlaceInBand));
    }

    public override System.Drawing.Size MeasureChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Size available, ContainerHandler handler)
    {
        // Returns the offered size unchanged without consulting any child.
        return available;
    }

    public static void ReserveCornerSpace(System.Drawing.Rectangle bounds, GrapeCity.Framework.Drawing.IVisual top, GrapeCity.Framework.Drawing.IVisual bottom, GrapeCity.Framework.Drawing.IVisual left, GrapeCity.Framework.Drawing.IVisual right, GrapeCity.Framework.Drawing.IVisual center, int horizontalSpace, int verticalSpace)
    {
    }

    /// <summary>
    /// TypeDescriptor2 must stay above the properties below: static initializers run in textual
    /// order, and those properties register against it.
    /// </summary>
    public static readonly ElementClass TypeDescriptor2 = ElementClass.a(typeof(BorderLayout));

    public static readonly DependencyProp LocalityProperty = DependencyProp.b("Locality", TypeDescriptor2, typeof(AnchorStyle));

    public static readonly DependencyProp TopLeftCornerProperty = DependencyProp.b("TopLeftCorner", TypeDescriptor2, typeof(CornerOwner));

    public static readonly DependencyProp TopRightCornerProperty = DependencyProp.b("TopRightCorner", TypeDescriptor2, typeof(CornerOwner));

    public static readonly DependencyProp BottomLeftCornerProperty = DependencyProp.b("BottomLeftCorner", TypeDescriptor2, typeof(CornerOwner));

    public static readonly DependencyProp BottomRightCornerProperty = DependencyProp.b("BottomRightCorner", TypeDescriptor2, typeof(CornerOwner));

    /// <summary>
    /// The callbacks of both passes are bound to one instance, so the Margins filled by the first
    /// pass feed the rectangles that the second pass reads.
    /// </summary>
    private sealed class BorderLayoutState
    {
        public System.Windows.Forms.Padding Margins;

        public System.Drawing.Rectangle TopArea;

        public System.Drawing.Rectangle BottomArea;

        public System.Drawing.Rectangle LeftArea;

        public System.Drawing.Rectangle RightArea;

        public System.Drawing.Rectangle CenterArea;

        internal void ReservePadding(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged)
        {
            // Only the four edge values reserve space; Center2 and any other value are ignored
            // here. A band's depth is the largest child height (top, bottom) or width (left,
            // right), so bottom children 10 and 16 high give Margins.Bottom 16.
            switch (BorderLayout.GetHorizontalSpace(element))
            {
                case AnchorStyle.Top2:
                    if (this.Margins.Top < arranged.Bounds.Height)
                    {
                        this.Margins.Top = arranged.Bounds.Height;
                    }

                    break;

                case AnchorStyle.Bottom2:
                    if (this.Margins.Bottom < arranged.Bounds.Height)
                    {
                        this.Margins.Bottom = arranged.Bounds.Height;
                    }

                    break;

                case AnchorStyle.Left2:
                    if (this.Margins.Left < arranged.Bounds.Width)
                    {
                        this.Margins.Left = arranged.Bounds.Width;
                    }

                    break;

                case AnchorStyle.Right2:
                    if (this.Margins.Right < arranged.Bounds.Width)
                    {
                        this.Margins.Right = arranged.Bounds.Width;
                    }

                    break;
            }
        }

        internal void PlaceInBand(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged)
        {
            switch (BorderLayout.GetHorizontalSpace(element))
            {
                case AnchorStyle.Top2:
                    // Edge children take the band's position and its length along the edge but
                    // keep their own depth, so children for the same edge get the same origin. A
                    // 10-high child in a 16-deep bottom band sits at the band's top and ends 6
                    // above bounds.Bottom.
                    arranged.Bounds = new System.Drawing.Rectangle(this.TopArea.Left, this.TopArea.Top, this.TopArea.Width, arranged.Bounds.Height);
                    break;

                case AnchorStyle.Bottom2:
                    arranged.Bounds = new System.Drawing.Rectangle(this.BottomArea.Left, this.BottomArea.Top, this.BottomArea.Width, arranged.Bounds.Height);
                    break;

                case AnchorStyle.Left2:
                    arranged.Bounds = new System.Drawing.Rectangle(this.LeftArea.Left, this.LeftArea.Top, arranged.Bounds.Width, this.LeftArea.Height);
                    break;

                case AnchorStyle.Right2:
                    arranged.Bounds = new System.Drawing.Rectangle(this.RightArea.Left, this.RightArea.Top, arranged.Bounds.Width, this.RightArea.Height);
                    break;

                case AnchorStyle.Center2:
                    // The center child fills the whole center area; an unmatched Locality leaves
                    // the child's bounds as they were.
                    arranged.Bounds = this.CenterArea;
                    break;
            }
        }
    }
}
