/*
 * Groups child fragments laid out along one direction into a single composite of a given size with
 * no arrangement; the item is optional and defaults to null.
 */
using GrapeCity.QuaveRen.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class StackFragment : Fragment, ICompositeFragment
    {
        private readonly IEnumerable<IFragment> _content;

        public Direction Direction { get; private set; }
        public IEnumerable<IFragment> Content { get { return _content; } }

        public StackFragment(Direction direction, int width, int height, IEnumerable<IFragment> content) : this(direction, null, width, height, content) { }
        public StackFragment(Direction direction, object item, int width, int height, IEnumerable<IFragment> content) : base(item, width, height, Arrangement2.None)
        {
            Direction = direction;
            _content = content;
        }

        public override string ToString()
        {
            // Prints the stack size, then each child's own string, for example composite {100x50}
            // [{100x20}, {100x30}].
            return string.Format("composite {0} [{1}]", base.ToString(), string.Join(", ", Content.Select(f => f.ToString()).ToArray()));
        }
    }
}
