namespace GrapeCity.Documents.OpenType
{
    internal abstract partial class BilevelImageDecoder
    {
        /// <summary>
        /// Expands 1-bit pixel rows (most significant bit first, each row padded to a whole byte)
        /// into one value a pixel: a 0 bit gives values[0], a 1 bit values[1]. Rows the buffer
        /// does not reach are left as they are.
        /// </summary>
        private unsafe void ExpandBits<T>(byte* src, int srcLength, T* dst, int width, int height, T[] values) where T : unmanaged
        {
            int stride = (width + 7) >> 3;
            T zero = values[0], one = values[1];
            for (int y = 0; y < height; y++)
            {
                if ((long)(y + 1) * stride > srcLength)
                    break;
                byte* row = src + y * stride;
                T* d = dst + (long)y * width;
                for (int x = 0; x < width; x++)
                    d[x] = (row[x >> 3] & (0x80 >> (x & 7))) != 0 ? one : zero;
            }
        }
    }
}
