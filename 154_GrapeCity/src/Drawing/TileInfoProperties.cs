/*
 * Tile placement: two offsets, two ratios, flip and alignment; INVALID_OFFSET, long.MinValue,
 * marks an offset that has no valid value.
 */
using System.Runtime.InteropServices;

namespace GrapeCity.Drawing{
    [StructLayout(LayoutKind.Auto)]
    struct TileInfoProperties
    {
        internal const long INVALID_OFFSET = long.MinValue;

        public long HorizontalOffset;
        public long VerticalOffset;
        public int HorizontalRatio;
        public int VerticalRatio;
        public TileFlipMode Flip;
        public RectAlignment Alignment;
    }
}
