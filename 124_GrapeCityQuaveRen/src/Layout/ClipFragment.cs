/*
 * Wraps content in a fragment of the given width and height, always carrying the All arrangement.
 */
namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class ClipFragment : Fragment, IFragmentWrapper
    {
        public IFragment Content { get; private set; }

        public ClipFragment(object item, int width, int height, IFragment content) : base(item, width, height, Arrangement2.All)
        {
            Content = content;
        }
    }
}
