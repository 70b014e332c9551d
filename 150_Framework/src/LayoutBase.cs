/// <summary>
/// Common base of the layouts: each layout measures and arranges a container's children through
/// ArrangeChildren and MeasureChildren. It obtains those children from ArrangeLeafChildren, which
/// walks the child tree and hands every element that can be positioned to a callback. Arrange and
/// Measure2 are the entry points, and they pass a filter that drops invisible children.
/// HorizontalSpace and VerticalSpace are attached properties on the container, shared by the
/// layouts.
/// </summary>
internal abstract class LayoutBase : ElementTypeBase
{
    public abstract void ArrangeChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Rectangle bounds, ContainerHandler handler);

    public abstract System.Drawing.Size MeasureChildren(GrapeCity.Framework.Views.IElement element, System.Drawing.Size available, ContainerHandler handler);

    public override ElementClass GetDescriptor()
    {
        return TypeDescriptor;
    }

    public static int GetHorizontalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (int)AttachedProps.a(element, HorizontalSpaceProperty);
    }

    public static void SetHorizontalSpace(GrapeCity.Framework.Views.IElement element, int value)
    {
        AttachedProps.b(element, HorizontalSpaceProperty, value);
    }

    public static int GetVerticalSpace(GrapeCity.Framework.Views.IElement element)
    {
        return (int)AttachedProps.a(element, VerticalSpaceProperty);
    }

    public static void SetVerticalSpace(GrapeCity.Framework.Views.IElement element, int value)
    {
        AttachedProps.b(element, VerticalSpaceProperty, value);
    }

    public void Arrange(GrapeCity.Framework.Views.IElement element, System.Drawing.Rectangle bounds)
    {
        this.ArrangeChildren(element, bounds, new HiddenChildFilter());
    }

    public System.Drawing.Size Measure2(GrapeCity.Framework.Views.IElement element, System.Drawing.Size available)
    {
        return this.MeasureChildren(element, available, new HiddenChildFilter());
    }

    internal static void ArrangeLeafChildren(GrapeCity.Framework.Views.IElement element, ContainerHandler handler, ArrangeCallback callback)
    {
        // Depth-first in child order: a child with neither an IArrangedElement nor an IVisual is
        // not handed to the callback, and its own children are visited instead, so plain grouping
        // elements are flattened away. A null handler filters nothing, and an excluded child is
        // skipped together with all its descendants.
        for (var i = 0; i < element.Children.Count; i++)
        {
            if (handler == null || !handler.Excludes(element.Children[i]))
            {
                // The cast to IChaos throws InvalidCastException for a child that does not
                // implement it.
                var arranged = ((GrapeCity.Framework.Views.IChaos)element.Children[i]).Query<GrapeCity.Framework.Views.Layout.IArrangedElement>();
                if (arranged == null)
                {
                    var visual = ((GrapeCity.Framework.Views.IChaos)element.Children[i]).Query<GrapeCity.Framework.Drawing.IVisual>();
                    if (visual != null)
                    {
                        // A visual without its own arranging support is wrapped so its bounds can
                        // be read and written the same way.
                        arranged = new VisualArrangedElement(visual);
                    }
                }

                if (arranged != null)
                {
                    callback(element.Children[i], arranged);
                }
                else
                {
                    ArrangeLeafChildren(element.Children[i], handler, callback);
                }
            }
        }
    }

    /// <summary>
    /// Static initializers run in textual order, so TypeDescriptor must stay above the two
    /// properties that register against it.
    /// </summary>
    public static readonly ElementClass TypeDescriptor = ElementClass.a(typeof(LayoutBase));

    public static readonly DependencyProp HorizontalSpaceProperty = DependencyProp.b("HorizontalSpace", TypeDescriptor, typeof(int));

    public static readonly DependencyProp VerticalSpaceProperty = DependencyProp.b("VerticalSpace", TypeDescriptor, typeof(int));

    private sealed class VisualArrangedElement : GrapeCity.Framework.Views.Layout.IArrangedElement
    {
        private GrapeCity.Framework.Drawing.IVisual visual;

        public VisualArrangedElement(GrapeCity.Framework.Drawing.IVisual visual)
        {
            this.visual = visual;
        }

        public System.Drawing.Rectangle Bounds
        {
            get
            {
                return new System.Drawing.Rectangle(this.visual.Location, this.visual.Size);
            }

            set
            {
                this.visual.Location = value.Location;
                this.visual.Size = value.Size;
            }
        }

        public System.Drawing.Size GetPreferredSize(System.Drawing.Size proposed)
        {
            return proposed;
        }
    }

    internal class HiddenChildFilter : ContainerHandler
    {
        public bool Excludes(GrapeCity.Framework.Views.IElement element)
        {
            // Only a child that is a visual and not Visible is excluded; a non-visual child stays,
            // so ArrangeLeafChildren can still reach its descendants.
            var visual = ((GrapeCity.Framework.Views.IChaos)element).Query<GrapeCity.Framework.Drawing.IVisual>();
            return visual != null && !visual.Visible;
        }
    }

    internal delegate void ArrangeCallback(GrapeCity.Framework.Views.IElement element, GrapeCity.Framework.Views.Layout.IArrangedElement arranged);
}
