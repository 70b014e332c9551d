using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Text
{
    /// <summary>
    /// Represents the pool of fonts. All methods of this class are thread-safe.
    /// </summary>
    internal sealed class FontPool : ObjectPool<Font, FontDescriptor>, IFontPool
    {
        /// <summary>Initializes an instance of the <see cref="FontPool"/> class.</summary>
        /// <param name="limit">The maximum number of objects in the pool.</param>
        public FontPool(int limit = 100) : base(limit)
        {
        }
    }
}
