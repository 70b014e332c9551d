/*
 * Base for container boxes that walk their children in the order a subclass supplies through
 * SortedChildren. Hyperlink areas are gathered by passing each child an offset that adds this
 * container's location. Vertical measuring stacks the children's heights until one no longer fits,
 * and that child then decides the break position.
 */
using System.Drawing;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes
{
    internal abstract class ContainerWithSortedChildren : Box
    {
        protected ContainerWithSortedChildren(ContentRange content, IContainer container, BoxType type, CreateBoxContext context) : base(content, container, type, context)
        {
            
        }

        public override void FillInteractivityMap(IHasActionsMap hasActionsMap, Extensibility.Layout.ILayoutArea area, PointF offset)
        {
            base.FillInteractivityMap(hasActionsMap, area, offset);
            foreach (var kid in SortedChildren)
            {
                var newOffset = new PointF(offset.X + Location.X, offset.Y + Location.Y);
                kid.FillInteractivityMap(hasActionsMap, area, newOffset);
            }
        }

        internal override float Measure(float availableHeight, float pos)
        {
            return Measure(availableHeight, pos, 0);
        }

        protected float Measure(float availableHeight, float pos, float offset)
        {
            // Each child's height plus offset is added in turn. For example, with availableHeight
            // 100, pos 10, offset 0 and child heights 50 and 60, the first child takes pos to 60.
            // The second child does not fit, so its own Measure(100, 60) returns 60.
            if (HasChildren)
            {
                for (int i = 0; i < SortedChildren.Count; i++)
                {
                    if (SortedChildren[i].Size.Height + offset > availableHeight - pos)
                        return SortedChildren[i].Measure(availableHeight, pos);

                    pos += SortedChildren[i].Size.Height + offset;
                }
                return pos;
            }
            return base.Measure(availableHeight, pos);
        }

        public abstract List<Box> SortedChildren { get; }
    }
}
