/*
 * Base fragment holding an optional source item, a fixed integer size and an arrangement, all set
 * once in the constructor and exposed read-only.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    internal class Fragment : IFragment
    {
        private readonly Arrangement2 _arrangement;
        private readonly Size<int> _size;

        public Fragment(object item, int width, int height, Arrangement2 arrangement = Arrangement2.None)
        {
            Item = item;
            _size = new Size<int>(width, height);
            _arrangement = arrangement;
        }

        public object Item { get; private set; }
        public int Width { get { return _size.Width; } }
        public int Height { get { return _size.Height; } }
        public Size<int> Size { get { return _size; } }
        public Arrangement2 Arrangement { get { return _arrangement; } }

        public override string ToString()
        {
            // Prints only the size, so a 120 by 40 fragment gives {120x40}; derived ToString
            // methods embed this text.
            return string.Format("{{{0}x{1}}}", Width, Height);
        }
    }
}
