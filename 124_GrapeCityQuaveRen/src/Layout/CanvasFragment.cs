/*
 * Describes a fragment whose children sit at fixed positions: each CanvasFragmentItem pairs a
 * left-top point with a child fragment, and Content projects the items down to the bare child
 * fragments. ToString gives a debug line with the canvas size, then each item's position, size and
 * content.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class CanvasFragment : Fragment, ICompositeFragment
    {
        public IEnumerable<CanvasFragmentItem> Items { get; private set; }

        public IEnumerable<IFragment> Content
        {
            // This is a lazy LINQ projection, so it is evaluated again on each enumeration and
            // drops the positions.
            get { return Items.Select(x => x.Content); }
        }

        public CanvasFragment(object item, int width, int height, Arrangement2 arrangement, IEnumerable<CanvasFragmentItem> content) : base(item, width, height, arrangement)
        {
            Items = content;
        }

        public override string ToString()
        {
            return string.Format("cf {0} [{1}]", base.ToString(), string.Join(", ", Items.Select(f => f.ToString()).ToArray()));
        }
    }

    internal struct CanvasFragmentItem
    {
        public readonly Point<int> Position;
        public readonly IFragment Content;

        /// <summary>
        /// Builds the point from separate left and top values.
        /// </summary>
        public CanvasFragmentItem(int left, int top, IFragment content) : this(new Point<int>(left, top), content)
        {
        }

        public CanvasFragmentItem(Point<int> position, IFragment content)
        {
            Position = position;
            Content = content;
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, so an item at 10,20 holding a 30 by 5 fragment
            // prints as cfi {10x20}:{30x5}, then the content's own string in brackets.
            return string.Format("cfi {0}:{1} [{2}]", 
                string.Format("{{{0}x{1}}}", Position.X, Position.Y),
                string.Format("{{{0}x{1}}}", Content.Width, Content.Height),
                Content
            );
        }
    }
}
