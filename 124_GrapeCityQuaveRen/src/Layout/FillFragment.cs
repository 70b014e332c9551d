/*
 * Plain sized fragment that can only be built through New, whose arrangement defaults to None when
 * omitted.
 */
namespace GrapeCity.QuaveRen.Layout
{
    internal sealed class FillFragment : Fragment
    {
        private FillFragment(object item, int w, int h, Arrangement2 arrangement) : base(item, w, h, arrangement) { }

        public static FillFragment New(object item, int w, int h, Arrangement2 arrangement = Arrangement2.None)
        {
            return new FillFragment(item, w, h, arrangement);
        }
    }
}
