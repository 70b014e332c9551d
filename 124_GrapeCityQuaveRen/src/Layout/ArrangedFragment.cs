/*
 * Wraps an existing fragment with an arrangement, taking its width and height and leaving the item
 * null.
 */
namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class ArrangedFragment : Fragment, IFragmentWrapper
    {
        public IFragment Content { get; private set; }

        public ArrangedFragment(Arrangement2 arrangement, IFragment content) : base(null, content.Width, content.Height, arrangement)
        {
            Content = content;
        }
    }
}
