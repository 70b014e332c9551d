/*
 * Zero-size fragment with a shared instance and a form that carries an item; New instead makes an
 * item-less placeholder of any width and height.
 */
namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class EmptyFragment : Fragment
    {
        public static readonly IFragment Instance = new EmptyFragment();

        public EmptyFragment(object item) : base(item, 0, 0) { }
        private EmptyFragment() : base(null, 0, 0) { }
        private EmptyFragment(int w, int h) : base(null, w, h) { }

        public static EmptyFragment New(int w, int h)
        {
            return new EmptyFragment(w, h);
        }
    }
}
