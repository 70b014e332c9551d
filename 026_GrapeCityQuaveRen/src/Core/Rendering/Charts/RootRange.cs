/*
 * Top of the layout box tree, holding a fixed maximum size that it also reports as the space for
 * children, with no parent, null children and a zero offset.
 */
using System.Collections.Generic;
using System.Drawing;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class RootRange : ContainerBox
    {
        private readonly SizeF maxSize;
        public RootRange(SizeF maxSize)
        {
            this.maxSize = maxSize;
        }
        public SizeF ChildSize => MaxSize;
        public SizeF MaxSize => maxSize;
        public ContainerBox Parent => null;
        public IList<LayoutBox> Children => null;
        public PointF CurrentOffset => PointF.Empty;
    }
}
