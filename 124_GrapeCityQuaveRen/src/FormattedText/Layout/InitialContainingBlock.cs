/*
 * Root container for layout with a fixed maximum size, also reported as the child size. Its parent
 * and children are null and its offset is zero, so walks up the parent chain end here.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class InitialContainingBlock : IContainer
    {
        public InitialContainingBlock(SizeF maxSize)
        {
            MaxSize = maxSize;
        }

        public SizeF ChildSize => MaxSize;

        public SizeF MaxSize { get; }

        public IContainer Parent => null;

        public IList<Box> Children => null;

        public PointF CurrentOffset => PointF.Empty;
    }
}
