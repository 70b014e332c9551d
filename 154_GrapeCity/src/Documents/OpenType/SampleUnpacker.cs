/*
 * Moves tiled, bit-packed image data between bit streams and in-memory pixel buffers, and flattens
 * cubic Bézier segments into point lists. SampleUnpacker, PixelWriter and DeltaChannelUnpacker
 * share one traversal: each call handles one tile at a cursor that moves right by the tile width
 * and wraps to the next tile row at the image width. The last tile column and tile row are trimmed
 * to the image, and the stream bits of trimmed columns are stepped over after every row.
 * SampleUnpacker expands one channel at a time into a byte buffer, PixelWriter decodes whole BGRA
 * pixels from a BitReader, and DeltaChannelUnpacker encodes BGRA pixels into a BitWriter in the
 * same red, green, blue, alpha order PixelWriter reads. With the predictor flag, each row's first
 * sample is stored as is and later ones as differences from their left neighbor. The two segment
 * classes append flattened points after the list's current last point, which must already exist.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Writes the samples of one channel into an interleaved byte buffer: each pixel occupies
    /// pixelStride bytes and the channel sits at channelOffset within it. Planar data is therefore
    /// unpacked by calling SetLayout once per channel and then UnpackRow once per tile.
    /// </summary>
    internal unsafe class SampleUnpacker
    {
        private readonly BitReader reader;
        private readonly byte* buffer;
        private readonly int tileWidth;
        private readonly int tileHeight;
        private readonly int width;
        private readonly int height;
        /// <summary>
        /// Top-left pixel of the next tile; every UnpackRow call advances it.
        /// </summary>
        private int x;
        private int y;
        private int bitsPerSample;
        private readonly int pixelStride;
        private int channelOffset;
        internal SampleUnpacker(BitReader reader, int bitsPerSample, int tileWidth, int tileHeight, byte* buffer, int width, int height, int pixelStride)
        {
            this.reader = reader;
            this.buffer = buffer;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.width = width;
            this.height = height;
            this.bitsPerSample = bitsPerSample;
            this.pixelStride = pixelStride;
        }

        /// <summary>
        /// Resets the cursor to the origin, so it must be called before each new channel plane.
        /// Until then the constructor's bit depth applies and the channel offset is 0.
        /// </summary>
        internal void SetLayout(int channelOffset, int bitsPerSample)
        {
            this.channelOffset = channelOffset;
            this.bitsPerSample = bitsPerSample;
            this.x = 0;
            this.y = 0;
        }

        internal void UnpackRow(bool predictor)
        {
            var startX = this.x;
            var startY = this.y;
            var columns = this.tileWidth;
            var skipped = 0;
            // Advance the cursor; a tile that reaches or passes the right edge is the last in its
            // tile row. Example: width 10 and tile width 4 give tiles at x 0, 4 and 8. The third
            // ends at 12, so skipped is 2, columns becomes 2, and the cursor wraps to x 0 one tile
            // height down.
            if ((this.x = startX + columns) >= this.width)
            {
                skipped = this.x - this.width;
                columns -= skipped;
                this.y += this.tileHeight;
                this.x = 0;
            }

            // The bottom tile row is cut to the rows left in the image.
            var rows = this.tileHeight;
            if (startY + rows > this.height)
                rows = this.height - startY;

            var stride = this.pixelStride;
            // Byte address of the tile's first sample: pixel index times stride, plus the channel
            // offset.
            var target = buffer + (this.width * startY + startX) * stride + this.channelOffset;
            var bits = this.bitsPerSample;
            // Only the default branch uses shift, to keep the top eight bits of wider samples.
            var shift = bits - 8;
            // Convert the trimmed columns to bits so the reader can step over their samples after
            // each row.
            skipped *= bits;
            for (var row = 0; row < rows; ++row)
            {
                // rowEnd bounds the columns written. nextRow is one full image row down, so the
                // next row starts correctly however far this row's writes went.
                var rowEnd = target + columns * stride;
                var nextRow = target + this.width * stride;
                int value;
                switch (bits)
                {
                    case 1:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(1);
                                // A 1-bit value is replicated into all eight bits, giving 0 or
                                // 255.
                                var doubled = value | value << 1;
                                var nibble = doubled | doubled << 2;
                                *target = (byte)(nibble << 4 | nibble);
                                target += stride;
                            }

                            break;
                        }

                        // In predictor rows the first sample is raw, and each later one adds the
                        // decoded delta to the previous value modulo 2^bits (here via & 1, so 1 +
                        // 1 gives 0). The running value is kept at the sample depth, not as the
                        // scaled byte.
                        value = this.reader.ReadBits(1);
                        var pair = value << 1 | value;
                        var expanded = pair | pair << 2;
                        *target = (byte)(expanded << 4 | expanded);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(1) & 1;
                            pair = value << 1 | value;
                            expanded = pair | pair << 2;
                            *target = (byte)(expanded << 4 | expanded);
                            target += stride;
                        }

                        break;
                    case 2:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(2);
                                var nibble = value | value << 2;
                                *target = (byte)(nibble << 4 | nibble);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(2);
                        *target = (byte)(value << 6 | value << 4 | value << 2 | value);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(2) & 3;
                            *target = (byte)(value << 6 | value << 4 | value << 2 | value);
                            target += stride;
                        }

                        break;
                    case 3:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(3);
                                *target = (byte)(value << 5 | value << 2 | value >> 1);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(3);
                        *target = (byte)(value << 5 | value << 2 | value >> 1);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(3) & 7;
                            *target = (byte)(value << 5 | value << 2 | value >> 1);
                            target += stride;
                        }

                        break;
                    case 4:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(4);
                                *target = (byte)(value << 4 | value);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(4);
                        *target = (byte)(value << 4 | value);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(4) & 15;
                            *target = (byte)(value << 4 | value);
                            target += stride;
                        }

                        break;
                    case 5:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(5);
                                *target = (byte)(value << 3 | value >> 2);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(5);
                        *target = (byte)(value << 3 | value >> 2);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(5) & 31;
                            *target = (byte)(value << 3 | value >> 2);
                            target += stride;
                        }

                        break;
                    case 6:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(6);
                                *target = (byte)(value << 2 | value >> 4);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(6);
                        *target = (byte)(value << 2 | value >> 4);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(6) & 63;
                            *target = (byte)(value << 2 | value >> 4);
                            target += stride;
                        }

                        break;
                    case 7:
                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                value = this.reader.ReadBits(7);
                                *target = (byte)(value << 1 | value >> 6);
                                target += stride;
                            }

                            break;
                        }

                        value = this.reader.ReadBits(7);
                        *target = (byte)(value << 1 | value >> 6);
                        target += stride;
                        while (target < rowEnd)
                        {
                            value = value + this.reader.ReadBits(7) & 127;
                            *target = (byte)(value << 1 | value >> 6);
                            target += stride;
                        }

                        break;
                    // For eight or more bits, shifting by bits - 8 keeps the most significant
                    // byte: a 16-bit 0xABCD stores 0xAB. For 8 bits the shift is 0.
                    default:

                        if (!predictor)
                        {
                            while (target < rowEnd)
                            {
                                *target = (byte)(this.reader.ReadBits(bits) >> shift);
                                target += stride;
                            }
                        }
                        else
                        {
                            value = this.reader.ReadBits(bits);
                            *target = (byte)(value >> shift);
                            target += stride;
                            while (target < rowEnd)
                            {
                                // The running sum is masked to 16 bits. For 8-bit samples the byte
                                // cast keeps only the low byte, which equals adding modulo 256.
                                value = value + this.reader.ReadBits(bits) & ushort.MaxValue;
                                *target = (byte)(value >> shift);
                                target += stride;
                            }
                        }

                        break;
                }

                // Step over the bits of columns beyond the image edge before the next row; this is
                // zero for tiles that fit.
                reader.Advance(skipped);
                target = nextRow;
            }
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Encodes a 32-bit BGRA pixel buffer into a BitWriter tile by tile. Each channel is reduced to
    /// its configured bit count and written red, green, blue, then alpha unless noAlpha is set.
    /// </summary>
    internal unsafe class DeltaChannelUnpacker
    {
        private readonly uint* pixels;
        private readonly BitWriter writer;
        /// <summary>
        /// Bit counts per channel, indexed in byte order: 0 blue, 1 green, 2 red, 3 alpha.
        /// </summary>
        private readonly int[] channelBits;
        private readonly int width;
        private readonly int height;
        private readonly int tileWidth;
        private readonly int tileHeight;
        private int x;
        private int y;
        private readonly int clearCount;
        private readonly int bitsPerPixel;
        private readonly bool noAlpha;
        internal DeltaChannelUnpacker(uint* pixels, int width, int height, BitWriter writer, int tileWidth, int tileHeight, int clearCount, int bitsPerPixel, int[] channelBits, bool noAlpha)
        {
            this.pixels = pixels;
            this.writer = writer;
            this.channelBits = channelBits;
            this.width = width;
            this.height = height;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.clearCount = clearCount;
            this.bitsPerPixel = bitsPerPixel;
            this.noAlpha = noAlpha;
        }

        internal void UnpackChannels(bool predictor, bool clear)
        {
            var startX = this.x;
            var startY = this.y;
            var columns = this.tileWidth;
            var skipped = 0;
            if ((this.x = startX + columns) >= this.width)
            {
                skipped = this.x - this.width;
                columns -= skipped;
                this.y += this.tileHeight;
                this.x = 0;
            }

            // Convert the pixel column to a byte offset, at four bytes per pixel.
            startX <<= 2;
            var rows = this.tileHeight;
            if (startY + rows > this.height)
                rows = this.height - startY;

            var stride = this.width << 2;
            var source = (byte*)this.pixels + (stride * startY + startX);
            if (clear)
                this.writer.Clear(this.clearCount);

            var noAlpha = this.noAlpha;
            var redBits = this.channelBits[2];
            var greenBits = this.channelBits[1];
            var blueBits = this.channelBits[0];
            var alphaBits = noAlpha ? 0 : this.channelBits[3];
            // Each trimmed column still takes bitsPerPixel bits in the stream; the writer advances
            // past them after each row.
            skipped *= this.bitsPerPixel;
            for (var row = 0; row < rows; ++row)
            {
                var nextRow = source + stride;
                var rowEnd = source + (columns << 2);
                if (!predictor)
                {
                    for (; source < rowEnd; source += 4)
                    {
                        // Widen the byte to 16 bits by repeating it, then keep the top redBits.
                        // For sample 200 and 5 bits: 200 * 257 = 51400, and 51400 >> 11 = 25. At
                        // 16 bits the full 51400 is written.
                        int sample = source[2];
                        this.writer.WriteBits((sample << 8 | sample) >> 16 - redBits, redBits);
                        sample = source[1];
                        this.writer.WriteBits((sample << 8 | sample) >> 16 - greenBits, greenBits);
                        sample = *source;
                        this.writer.WriteBits((sample << 8 | sample) >> 16 - blueBits, blueBits);
                        if (!noAlpha)
                        {
                            sample = source[3];
                            this.writer.WriteBits((sample << 8 | sample) >> 16 - alphaBits, alphaBits);
                        }
                    }
                }
                else
                {
                    // Predictor rows write the first pixel's reduced channels as is and keep them
                    // as the reference for the next pixel.
                    int sample = source[2];
                    var red = (sample << 8 | sample) >> 16 - redBits;
                    this.writer.WriteBits(red, redBits);
                    sample = source[1];
                    var green = (sample << 8 | sample) >> 16 - greenBits;
                    this.writer.WriteBits(green, greenBits);
                    sample = *source;
                    var blue = (sample << 8 | sample) >> 16 - blueBits;
                    this.writer.WriteBits(blue, blueBits);
                    var alpha = 0;
                    if (!noAlpha)
                    {
                        sample = source[3];
                        alpha = (sample << 8 | sample) >> 16 - alphaBits;
                        this.writer.WriteBits(alpha, alphaBits);
                    }

                    source += 4;
                    for (; source < rowEnd; source += 4)
                    {
                        sample = source[2];
                        var nextRed = (sample << 8 | sample) >> 16 - redBits;
                        // The difference from the left neighbor is passed unmasked and can be
                        // negative; redBits is the bit count given to the writer.
                        this.writer.WriteBits(nextRed - red, redBits);
                        red = nextRed;
                        sample = source[1];
                        var nextGreen = (sample << 8 | sample) >> 16 - greenBits;
                        this.writer.WriteBits(nextGreen - green, greenBits);
                        green = nextGreen;
                        sample = *source;
                        var nextBlue = (sample << 8 | sample) >> 16 - blueBits;
                        this.writer.WriteBits(nextBlue - blue, blueBits);
                        blue = nextBlue;
                        if (!noAlpha)
                        {
                            sample = source[3];
                            var nextAlpha = (sample << 8 | sample) >> 16 - alphaBits;
                            this.writer.WriteBits(nextAlpha - alpha, alphaBits);
                            alpha = nextAlpha;
                        }
                    }
                }

                // Advance past the trimmed columns' bits so each row keeps the full tile width in
                // the stream.
                this.writer.Advance(skipped);
                source = nextRow;
            }
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Decodes tiled pixels from a BitReader into a 32-bit buffer laid out as blue, green, red,
    /// alpha bytes. Each pixel's channels are read in red, green, blue, alpha order with the bit
    /// counts from channelBits.
    /// </summary>
    internal unsafe class PixelWriter
    {
        private readonly BitReader reader;
        private readonly uint* pixels;
        private readonly int[] channelBits;
        private readonly int tileWidth;
        private readonly int tileHeight;
        private readonly int width;
        private readonly int height;
        private int x;
        private int y;
        private readonly int bitsPerPixel;
        private readonly bool noAlpha;
        internal PixelWriter(BitReader reader, int[] channelBits, int bitsPerPixel, int tileWidth, int tileHeight, uint* pixels, int width, int height, bool noAlpha)
        {
            this.reader = reader;
            this.channelBits = channelBits;
            this.pixels = pixels;
            this.tileWidth = tileWidth;
            this.tileHeight = tileHeight;
            this.width = width;
            this.height = height;
            this.bitsPerPixel = bitsPerPixel;
            this.noAlpha = noAlpha;
        }

        internal void WritePixels(bool predictor)
        {
            var startX = this.x;
            var startY = this.y;
            var columns = this.tileWidth;
            var skipped = 0;
            if ((this.x = startX + columns) >= this.width)
            {
                skipped = this.x - this.width;
                columns -= skipped;
                this.y += this.tileHeight;
                this.x = 0;
            }

            startX <<= 2;
            var rows = this.tileHeight;
            if (startY + rows > this.height)
                rows = this.height - startY;

            var stride = this.width << 2;
            var target = (byte*)this.pixels + (stride * startY + startX);
            var noAlpha = this.noAlpha;
            var redBits = this.channelBits[2];
            var greenBits = this.channelBits[1];
            var blueBits = this.channelBits[0];
            var alphaBits = 0;
            // Masks of the low n bits, computed as 0xFFFF >> (16 - n): 5 bits gives 31. They wrap
            // predictor sums to the channel width.
            var redMask = ushort.MaxValue >> 16 - redBits;
            var greenMask = ushort.MaxValue >> 16 - greenBits;
            var blueMask = ushort.MaxValue >> 16 - blueBits;
            // Alpha bits and mask stay 0 when noAlpha is set, because the stream then holds no
            // alpha samples.
            var alphaMask = 0;
            if (!noAlpha)
            {
                alphaBits = this.channelBits[3];
                alphaMask = ushort.MaxValue >> 16 - alphaBits;
            }

            // From here on columns counts bytes (four per pixel), matching the byte pointer
            // target.
            columns <<= 2;
            skipped *= this.bitsPerPixel;
            var reader = this.reader;
            for (var row = 0; row < rows; ++row)
            {
                var rowEnd = target + columns;
                var nextRow = target + stride;
                if (!predictor)
                {
                    if (noAlpha)
                    {
                        while (target < rowEnd)
                        {
                            target[2] = (byte)PixelOps.ScaleToByte(reader.ReadBits(redBits), redBits);
                            target[1] = (byte)PixelOps.ScaleToByte(reader.ReadBits(greenBits), greenBits);
                            *target = (byte)PixelOps.ScaleToByte(reader.ReadBits(blueBits), blueBits);
                            // Without alpha in the stream, the pixel is made fully opaque.
                            target[3] = byte.MaxValue;
                            target += 4;
                        }
                    }
                    else
                    {
                        while (target < rowEnd)
                        {
                            target[2] = (byte)PixelOps.ScaleToByte(reader.ReadBits(redBits), redBits);
                            target[1] = (byte)PixelOps.ScaleToByte(reader.ReadBits(greenBits), greenBits);
                            *target = (byte)PixelOps.ScaleToByte(reader.ReadBits(blueBits), blueBits);
                            target[3] = (byte)PixelOps.ScaleToByte(reader.ReadBits(alphaBits), alphaBits);
                            target += 4;
                        }
                    }
                }

                else if (noAlpha)
                {
                    // The first pixel of a predictor row is raw; the rest of the row adds its
                    // deltas to these values.
                    var red = reader.ReadBits(redBits);
                    var green = reader.ReadBits(greenBits);
                    var blue = reader.ReadBits(blueBits);
                    *target = (byte)PixelOps.ScaleToByte(blue, blueBits);
                    target[1] = (byte)PixelOps.ScaleToByte(green, greenBits);
                    target[2] = (byte)PixelOps.ScaleToByte(red, redBits);
                    target[3] = byte.MaxValue;
                    target += 4;
                    while (target < rowEnd)
                    {
                        // The sum is masked to the channel width, so deltas wrap: with 5 bits, 30
                        // + 3 gives 1.
                        red = reader.ReadBits(redBits) + red & redMask;
                        green = reader.ReadBits(greenBits) + green & greenMask;
                        blue = reader.ReadBits(blueBits) + blue & blueMask;
                        *target = (byte)PixelOps.ScaleToByte(blue, blueBits);
                        target[1] = (byte)PixelOps.ScaleToByte(green, greenBits);
                        target[2] = (byte)PixelOps.ScaleToByte(red, redBits);
                        target[3] = byte.MaxValue;
                        target += 4;
                    }
                }

                else
                {
                    var red = reader.ReadBits(redBits);
                    var green = reader.ReadBits(greenBits);
                    var blue = reader.ReadBits(blueBits);
                    var alpha = reader.ReadBits(alphaBits);
                    *target = (byte)PixelOps.ScaleToByte(blue, blueBits);
                    target[1] = (byte)PixelOps.ScaleToByte(green, greenBits);
                    target[2] = (byte)PixelOps.ScaleToByte(red, redBits);
                    target[3] = (byte)PixelOps.ScaleToByte(alpha, alphaBits);
                    target += 4;
                    while (target < rowEnd)
                    {
                        red = reader.ReadBits(redBits) + red & redMask;
                        green = reader.ReadBits(greenBits) + green & greenMask;
                        blue = reader.ReadBits(blueBits) + blue & blueMask;
                        alpha = reader.ReadBits(alphaBits) + alpha & alphaMask;
                        *target = (byte)PixelOps.ScaleToByte(blue, blueBits);
                        target[1] = (byte)PixelOps.ScaleToByte(green, greenBits);
                        target[2] = (byte)PixelOps.ScaleToByte(red, redBits);
                        target[3] = (byte)PixelOps.ScaleToByte(alpha, alphaBits);
                        target += 4;
                    }
                }

                // Skip the bits of columns past the image edge, then jump to the next image row.
                reader.Advance(skipped);
                target = nextRow;
            }
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// One cubic curve from the list's current last point, through two control points, to an end
    /// point.
    /// </summary>
    internal class CubicBezierSegment : IPathSegment
    {
        private System.Drawing.PointF firstControl, secondControl, endPoint;
        public CubicBezierSegment(System.Drawing.PointF firstControl, System.Drawing.PointF secondControl, System.Drawing.PointF endPoint)
        {
            this.firstControl = firstControl;
            this.secondControl = secondControl;
            this.endPoint = endPoint;
        }

        System.Drawing.PointF IPathSegment.EndPoint
        {
            get
            {
                return this.endPoint;
            }
        }

        void IPathSegment.AddFlattenedPoints(System.Collections.Generic.List<System.Drawing.PointF> points, System.Numerics.Matrix3x2 transform)
        {
            // The start is already in output space, so only this segment's own points are
            // transformed. An empty list throws here.
            var start = points[points.Count - 1];
            var control1 = PixelOps.Multiply(this.firstControl, transform);
            var control2 = PixelOps.Multiply(this.secondControl, transform);
            var end = PixelOps.Multiply(this.endPoint, transform);
            PixelOps.FlattenCubicBezier(points, 0, start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
            // The end point is appended explicitly, so it becomes the start of whatever segment is
            // flattened next.
            points.Add(end);
        }

        void IPathSegment.AddFlattenedPoints(System.Collections.Generic.List<System.Drawing.PointF> points)
        {
            var start = points[points.Count - 1];
            // In this overload, coordinates are used exactly as stored.
            PixelOps.FlattenCubicBezier(points, 0, start.X, start.Y, this.firstControl.X, this.firstControl.Y, this.secondControl.X, this.secondControl.Y, this.endPoint.X, this.endPoint.Y);
            points.Add(this.endPoint);
        }
    }
}

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// A run of cubic curves stored as consecutive (control, control, end) triples. The array is
    /// kept as passed rather than copied, and Points exposes that same instance.
    /// </summary>
    internal class BezierPathSegment : IPathSegment
    {
        private readonly System.Drawing.PointF[] points;
        public BezierPathSegment(params System.Drawing.PointF[] points)
        {
            this.points = points;
        }

        public System.Drawing.PointF[] Points
        {
            get
            {
                return this.points;
            }
        }

        System.Drawing.PointF IPathSegment.EndPoint
        {
            get
            {
                // The last triple's end point, untransformed.
                return this.points[this.points.Length - 1];
            }
        }

        void IPathSegment.AddFlattenedPoints(System.Collections.Generic.List<System.Drawing.PointF> target, System.Numerics.Matrix3x2 transform)
        {
            var segmentPoints = this.points;
            var start = target[target.Count - 1];
            // The array length must be a multiple of three, and each curve's end becomes the next
            // one's start. EllipticFigure's 12 points give four curves.
            for (var index = 0; index < segmentPoints.Length; index += 3)
            {
                var control1 = PixelOps.Multiply(segmentPoints[index], transform);
                var control2 = PixelOps.Multiply(segmentPoints[index + 1], transform);
                var end = PixelOps.Multiply(segmentPoints[index + 2], transform);
                PixelOps.FlattenCubicBezier(target, 0, start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
                target.Add(end);
                start = end;
            }
        }

        void IPathSegment.AddFlattenedPoints(System.Collections.Generic.List<System.Drawing.PointF> target)
        {
            var segmentPoints = this.points;
            var start = target[target.Count - 1];
            // Same walk over the triples without a transform; the list's last point starts the
            // first curve.
            for (var index = 0; index < segmentPoints.Length; index += 3)
            {
                var control1 = segmentPoints[index];
                var control2 = segmentPoints[index + 1];
                var end = segmentPoints[index + 2];
                PixelOps.FlattenCubicBezier(target, 0, start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
                target.Add(end);
                start = end;
            }
        }
    }
}
