/*
 * Converts colors between RGB and hue/saturation/luminosity, and reads Windows icon files.
 * HslColor keeps hue in degrees with saturation and luminosity in 0-1, and converts back through a
 * 0-240 integer scale. IconFormat.Load reads the directory header and entries from a stream and
 * keeps that stream. GetLargestIcon then picks the widest entry, seeks the same stream to its
 * data, and returns either a raw PNG copy or, for bitmap entries, a new single-entry icon stream
 * rebuilt by BMPIconEncoder. ImagingHelper maps an image format, leading stream bytes or a file
 * extension to a MIME content type.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ImageFormat = GrapeCity.Spreadsheet.Imaging.ImageFormat;

namespace GrapeCity.Spreadsheet.Imaging
{
    /// <summary>
    /// GetHLS produces hue in degrees (0-360) and saturation and luminosity in 0-1. Converting back
    /// rounds them to 240 steps, so a round trip can shift values slightly.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public struct HslColor
    {
        public float Hue;
        public float Saturation;
        public float Luminosity;



        /// <summary>
        /// GetHLS returns hue, luminosity and saturation in that order, so the out arguments are
        /// matched to it.
        /// </summary>
        public HslColor(Color rgbColor)
        {
            HslColor.GetHLS(rgbColor.R, rgbColor.G, rgbColor.B, out this.Hue, out this.Luminosity, out this.Saturation);
        }

        public HslColor(float hue, float saturation, float luminosity)
        {
            this.Hue = hue;
            this.Saturation = saturation;
            this.Luminosity = luminosity;
        }


        /// <summary>
        /// Unpacks bits 16-23 as red, 8-15 as green and 0-7 as blue; any higher byte is masked off.
        /// Example: 0x336699 gives 0x33, 0x66 and 0x99.
        /// </summary>
        public static HslColor FromRGB(int rgb)
        {
            HslColor color = new HslColor();
            HslColor.GetHLS(rgb >> 16 & (int)byte.MaxValue, rgb >> 8 & (int)byte.MaxValue, rgb & (int)byte.MaxValue, out color.Hue, out color.Luminosity, out color.Saturation);
            return color;
        }

        private static void GetHLS(int r, int g, int b, out float h, out float l, out float s)
        {
            // Multiplying by this factor maps 0-255 to 0-1; for example, 255 gives about 1.0.
            float num1 = (float)r * 0.003921569f;
            float num2 = (float)g * 0.003921569f;
            float num3 = (float)b * 0.003921569f;
            // num4 becomes the largest channel and num5 the smallest; luminosity is their
            // midpoint.
            float num4 = (double)num1 >= (double)num2 ? num1 : num2;
            if ((double)num4 < (double)num3)
                num4 = num3;
            float num5 = (double)num1 <= (double)num2 ? num1 : num2;
            if ((double)num5 > (double)num3)
                num5 = num3;
            float num6 = num4 - num5;
            l = (float)(((double)num4 + (double)num5) / 2.0);
            // Channels within 1e-5 of each other are treated as gray, so saturation and hue are
            // both 0.
            if ((double)Math.Abs(num6) < 1E-05)
            {
                s = 0.0f;
                h = 0.0f;
            }
            else
            {
                // Saturation divides the spread by the sum of max and min, or by 2 minus that sum
                // when luminosity is above one half.
                s = (double)l > 0.5 ? num6 / (2f - num4 - num5) : num6 / (num4 + num5);
                float num7;
                // Hue is built as a fraction of a turn. The largest channel's sector sets an
                // offset of 0, 1/3 or 2/3, and the other two channels' difference over the spread
                // moves it within that sector. Example: pure red gives 0, and pure green (0,255,0)
                // gives 1/3, which is 120 degrees.
                if ((double)num1 == (double)num4)
                {
                    num7 = ((num2 - num3) / 6.0f / num6);
                }
                else
                {
                    if ((double)num2 == (double)num4)
                    {
                        num7 = (8.0f / 24f + (num3 - num1) / 6.0f / num6);
                    }
                    else
                    {
                        num7 = (16.0f / 24f + (num1 - num2) / 6.0f / num6);
                    }
                }
                // Wraps the fraction into 0-1 before scaling to degrees; a negative value arises
                // when red is largest and blue exceeds green.
                if ((double)num7 < 0.0)
                    ++num7;
                if ((double)num7 > 1.0)
                    --num7;
                h = num7 * 360f;
            }
        }

        public int ToArgb()
        {
            int red1;
            int green1;
            int blue1;
            HslColor.HlsToRgb(this.Hue, this.Luminosity, this.Saturation, out red1, out green1, out blue1);
            // Packs 255 as alpha in the top byte, followed by red, green and blue.
            return (int)byte.MaxValue << 24 | red1 << 16 | green1 << 8 | blue1;
        }

        public System.Drawing.Color ToArgbColor()
        {
            int red1;
            int green1;
            int blue1;
            HslColor.HlsToRgb(this.Hue, this.Luminosity, this.Saturation, out red1, out green1, out blue1);
            return System.Drawing.Color.FromArgb(red1, green1, blue1);
        }

        public System.Drawing.Color ToArgbColor(byte alpha)
        {
            int red1;
            int green1;
            int blue1;
            HslColor.HlsToRgb(this.Hue, this.Luminosity, this.Saturation, out red1, out green1, out blue1);
            return System.Drawing.Color.FromArgb((int)alpha, red1, green1, blue1);
        }

        /// <summary>
        /// Hue is scaled by 2/3, so 360 degrees becomes 240. Luminosity and saturation are scaled
        /// by 240. Each value is rounded and clamped to 0-240.
        /// </summary>
        public static void HlsToRgb(float h, float l, float s, out int red, out int green, out int blue)
        {
            int num1 = (int)(h * 0.6666667f + 0.5f);
            int num2 = (int)(l * 240f + 0.5f);
            int num3 = (int)(s * 240f + 0.5f);
            if (num1 < 0)
                num1 = 0;
            if (num1 > 240)
                num1 = 240;
            if (num2 < 0)
                num2 = 0;
            if (num2 > 240)
                num2 = 240;
            if (num3 < 0)
                num3 = 0;
            if (num3 > 240)
                num3 = 240;
            // Zero saturation gives gray: luminosity is rescaled from the 240 range to 255, with
            // rounding.
            if (num3 == 0)
            {
                red = green = blue = (num2 * (int)byte.MaxValue + 120) / 240;
            }
            else
            {
                // num4 and num5 are the upper and lower channel levels. Each channel samples
                // GetRGBComponent at hue offsets +80, 0 and -80, a third of the 240 circle apart.
                // Example: pure red (h 0, l 0.5, s 1) gives num4 240 and num5 0, which yields red
                // 255, green 0 and blue 0.
                int num4 = num2 <= 120 ? (num2 * (240 + num3) + 120) / 240 : num2 + num3 - (num2 * num3 + 120) / 240;
                int num5 = 2 * num2 - num4;
                red = (HslColor.GetRGBComponent(num5, num4, num1 + 80) * (int)byte.MaxValue + 120) / 240;
                green = (HslColor.GetRGBComponent(num5, num4, num1) * (int)byte.MaxValue + 120) / 240;
                blue = (HslColor.GetRGBComponent(num5, num4, num1 - 80) * (int)byte.MaxValue + 120) / 240;
            }
        }

        /// <summary>
        /// Wraps c into 0-240, then returns a piecewise level: it rises from a to b over 0-40,
        /// stays at b until 120, falls back to a over 120-160, and is a beyond that.
        /// </summary>
        private static int GetRGBComponent(int a, int b, int c)
        {
            if (c < 0)
                c += 240;
            if (c > 240)
                c -= 240;
            if (c < 40)
                return a + ((b - a) * c + 20) / 40;
            if (c < 120)
                return b;
            return c < 160 ? a + ((b - a) * (160 - c) + 20) / 40 : a;
        }

        /// <summary>
        /// Only luminosity changes. A positive tint moves it toward 240 by that fraction; a
        /// negative tint scales it toward 0. Example: luminosity 0.5 is 120; tint 0.5 gives 180
        /// (0.75), and tint -0.5 gives 60 (0.25).
        /// </summary>
        public void ApplyTint(float tint)
        {
            int num1 = (int)(this.Luminosity * 240f + 0.5f);
            double num2 = tint >= 0.0f ? (double)num1 * (1.0 - (double)tint) + 240.0 * (double)tint : (double)num1 * (1.0 + (double)tint);
            int num3 = (int)(num2 + 0.5);
            if (num3 < 0)
                num3 = 0;
            if (num3 > 240)
                num3 = 240;
            this.Luminosity = (float)num3 / 240f;
        }
    }

    /// <summary>
    /// Keeps the stream given to Load along with its directory entries; GetLargestIcon later seeks
    /// that same stream, so it has to remain open and seekable.
    /// </summary>
    internal sealed class IconFormat
    {
        /// <summary>
        /// Three ushorts with Pack 2 make a 6-byte directory header; Read and Write copy raw bytes
        /// in field order, using the machine's byte order.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
        [System.Security.SecuritySafeCritical]
        private struct ICONDIR
        {
            public ushort idReserved;
            public ushort idType;
            public ushort idCount;

            public ICONDIR(ushort reserved, ushort type, ushort count)
            {
                this.idReserved = reserved;
                this.idType = type;
                this.idCount = count;
            }

            /// <summary>
            /// The bytes are read into a zeroed buffer and cast to the struct, so a short read
            /// leaves the trailing fields at 0.
            /// </summary>
            public static unsafe ICONDIR Read(Stream stream)
            {
                byte[] array = new byte[sizeof(ICONDIR)];
                stream.Read(array, 0, sizeof(ICONDIR));
                fixed (byte* ptr = array)
                {
                    return *(ICONDIR*)ptr;
                }
            }

            public unsafe void Write(Stream stream)
            {
                byte[] array = new byte[sizeof(ICONDIR)];
                fixed (ICONDIR* _this = &this)
                {
                    global::System.Runtime.InteropServices.Marshal.Copy((IntPtr)_this, array, 0, sizeof(ICONDIR));
                }
                stream.Write(array, 0, sizeof(ICONDIR));
            }
        }

        /// <summary>
        /// Each directory entry is 16 bytes with Pack 2. Read fills in a missing bit count, color
        /// count and plane count after copying.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
        [System.Security.SecuritySafeCritical]
        private struct ICONDIRENTRY
        {
            public byte bWidth;
            public byte bHeight;
            public byte bColorCount;
            public byte bReserved;
            public ushort wPlanes;
            public ushort wBitCount;
            public uint dwBytesInRes;
            public uint dwImageOffset;

            public unsafe void Read(Stream stream)
            {
                byte[] array = new byte[sizeof(ICONDIRENTRY)];
                stream.Read(array, 0, sizeof(ICONDIRENTRY));
                fixed (byte* ptr = array)
                {
                    this = *(ICONDIRENTRY*)ptr;
                    this.CheckAndRepairEntry();
                }
            }

            public unsafe void Write(Stream stream)
            {
                byte[] array = new byte[sizeof(ICONDIRENTRY)];
                fixed (ICONDIRENTRY* _this = &this)
                {
                    global::System.Runtime.InteropServices.Marshal.Copy((IntPtr)_this, array, 0, sizeof(ICONDIRENTRY));
                }
                stream.Write(array, 0, sizeof(ICONDIRENTRY));
            }

            /// <summary>
            /// A bit count of 0 is inferred from the resource size. num4 is the bytes left after
            /// the bitmap header and a 1-bit mask. The first candidate depth whose row-aligned
            /// pixel data plus palette (4 bytes per entry, up to 8 bits) equals num4 is taken. If
            /// none matches, the bit count stays 0.
            /// </summary>
            private unsafe void CheckAndRepairEntry()
            {
                if (this.wBitCount == 0)
                {
                    int num1 = (int)(ushort)this.dwBytesInRes - sizeof(NativeStructs.BITMAPINFOHEADER);
                    // Rows are padded to 32-bit boundaries; for example, a width of 20 bits rounds
                    // up to 32 bits, which is 4 bytes per row.
                    int num2 = (this.bWidth + 31 & -32) >> 3;
                    int num3 = num2 * this.bHeight;
                    int num4 = num1 - num3;
                    byte[] numArray = {1, 4, 8, 16, 24, 32};
                    for (int index = 0; index <= 5; ++index)
                    {
                        int num5 = (this.bWidth * (int)numArray[index] + 31 & -32) >> 3;
                        int num6 = this.bHeight * num5;
                        int num7 = (int)numArray[index] <= 8 ? (1 << (int)numArray[index]) * 4 : 0;
                        if (num7 + num6 == num4)
                        {
                            this.wBitCount = numArray[index];
                            break;
                        }
                    }
                }
                // Depths below 8 bits get a palette count of 2^bits when none is stored, so 4 bits
                // gives 16. A plane count of 0 becomes 1.
                if (this.wBitCount < (byte)8 && this.bColorCount == (byte)0)
                    this.bColorCount = checked((byte)(1 << (int)this.wBitCount));
                if (this.wPlanes != (ushort)0)
                    return;
                this.wPlanes = (ushort)1;
            }
        }

        private const int ICO = 1;
        private Stream _data;
        private ICONDIRENTRY[] _entries;

        private IconFormat(Stream data)
        {
            this._data = data;
        }

        /// <summary>
        /// Returns null unless the reserved word is 0 and the type equals ICO. Otherwise it reads
        /// idCount entries, which follow the header directly.
        /// </summary>
        public static IconFormat Load(Stream data)
        {
            ICONDIR icondir = ICONDIR.Read(data);
            if ((int)icondir.idReserved != 0 || (int)icondir.idType != 1)
                return (IconFormat)null;
            IconFormat iconFormat = new IconFormat(data);
            ICONDIRENTRY[] icondirentryArray = new ICONDIRENTRY[(int)icondir.idCount];
            for (int index = 0; index < (int)icondir.idCount; ++index)
                icondirentryArray[index].Read(data);
            iconFormat._entries = icondirentryArray;
            return iconFormat;
        }

        /// <summary>
        /// Picks the widest entry, treating a width or height byte of 0 as 256. Narrower entries
        /// are skipped; among equal widths, a later entry wins when its height byte is larger or is
        /// 0. With no entries, it returns null with Unspecified.
        /// </summary>
        public MemoryStream GetLargestIcon(out ImageFormat imageFormat)
        {
            int num1 = -1;
            int num2 = -1;
            int num3 = -1;
            ICONDIRENTRY[] entries = this._entries;
            for (int index = 0; index < entries.Length; ++index)
            {
                byte bWidth = entries[index].bWidth;
                byte bHeight = entries[index].bHeight;
                if ((int)bWidth == 0)
                {
                    if (num1 < 256)
                    {
                        num1 = 256;
                        num2 = bHeight == (byte)0 ? 256 : (int)bHeight;
                        num3 = index;
                        continue;
                    }
                }
                else if (num1 < (int)bWidth)
                {
                    num1 = (int)bWidth;
                    num2 = bHeight == (byte)0 ? 256 : (int)bHeight;
                    num3 = index;
                    continue;
                }
                else if (num1 != (int)bWidth)
                {
                    continue;
                }
                if (num2 < (int)bHeight || (int)bHeight == 0)
                {
                    num2 = 256;
                    num3 = index;
                }
            }
            if (num3 < 0)
            {
                imageFormat = ImageFormat.Unspecified;
                return (MemoryStream)null;
            }
            return this.ToImageData(this._data, (long)this._entries[num3].dwImageOffset, (int)this._entries[num3].dwBytesInRes, out imageFormat);
        }

        private MemoryStream ToImageData(Stream data, long offset, int size, out ImageFormat imageFormat)
        {
            // Rejects a negative size or offset, and any range running past the end of the stream,
            // before seeking.
            if (size < 0 || offset < 0 || offset > data.Length || (long)size > data.Length - offset)
            {
                imageFormat = ImageFormat.Unspecified;
                return (MemoryStream)null;
            }
            this._data.Seek(offset, SeekOrigin.Begin);
            // Peeks at the resource's first byte, then seeks back so the chosen reader starts at
            // the beginning of the resource.
            int signature = data.ReadByte();
            data.Seek(offset, SeekOrigin.Begin);
            switch (signature)
            {
                // A leading 40 routes to the bitmap path, which rebuilds a standalone single-entry
                // icon stream instead of returning the raw bytes.
                case 40:
                    int width;
                    int height;
                    BMPIconEncoder bmpIconEncoder = new BMPIconEncoder();
                    bmpIconEncoder.Read(data, size);
                    imageFormat = ImageFormat.Bmp;
                    return bmpIconEncoder.ToIconData(out width, out height);
                // A leading 137 returns a plain copy of size bytes, labelled as PNG.
                case 137:
                    byte[] buffer = new byte[size];
                    data.Read(buffer, 0, size);
                    imageFormat = ImageFormat.Png;
                    return new MemoryStream(buffer);
                default:
                    imageFormat = ImageFormat.Unspecified;
                    return (MemoryStream)null;
            }
        }

        /// <summary>
        /// Holds one bitmap resource: the header, the palette, the color bitmap (mXOR) and the mask
        /// (mAND). Read fills these fields, and ToIconData or Write emits them.
        /// </summary>
        private abstract class IconDecoder
        {
            protected NativeStructs.BITMAPINFOHEADER mHeader;
            protected NativeStructs.RGBQUAD[] mColors;
            protected byte[] mXOR;
            protected byte[] mAND;

            public virtual int ColorsInPalette
            {
                get
                {
                    // Uses biClrUsed when it is nonzero; otherwise 2^bitCount for depths up to 8,
                    // and 0 above that. For example, 4 bits gives 16 colors and 24 bits gives
                    // none.
                    return this.mHeader.biClrUsed == 0U ? (this.mHeader.biBitCount <= (ushort)8 ? 1 << (int)this.mHeader.biBitCount : 0) : (int)this.mHeader.biClrUsed;
                }
            }

            public abstract void Read(Stream stream, int resourceSize);

            public abstract void Write(Stream stream);

            [System.Security.SecuritySafeCritical]
            public unsafe MemoryStream ToIconData(out int width, out int height)
            {
                MemoryStream stream = new MemoryStream();
                new ICONDIR((ushort)0, (ushort)1, (ushort)1).Write((Stream)stream);
                ICONDIRENTRY icondirentry = new ICONDIRENTRY();
                icondirentry.bColorCount = (byte)this.mHeader.biClrUsed;
                icondirentry.bHeight = (byte)(this.mHeader.biHeight / 2U);
                icondirentry.bReserved = (byte)0;
                icondirentry.bWidth = (byte)this.mHeader.biWidth;
                icondirentry.dwBytesInRes = (uint)(sizeof(NativeStructs.BITMAPINFOHEADER) + sizeof(NativeStructs.RGBQUAD) * this.ColorsInPalette + this.mXOR.Length + this.mAND.Length);
                // Image data starts right after the 6-byte directory and the 16-byte entry, at
                // offset 22, so the seek below lands where writing already stands.
                icondirentry.dwImageOffset = (uint)(sizeof(ICONDIR) + sizeof(ICONDIRENTRY));
                icondirentry.wBitCount = this.mHeader.biBitCount;
                icondirentry.wPlanes = this.mHeader.biPlanes;
                icondirentry.Write((Stream)stream);
                stream.Seek((long)icondirentry.dwImageOffset, SeekOrigin.Begin);
                this.mHeader.Write((Stream)stream);
                byte[] destination = new byte[sizeof(NativeStructs.RGBQUAD) * this.ColorsInPalette];
                // The palette array is pinned so its struct bytes can be copied out, and the
                // handle is freed right after the copy.
                System.Runtime.InteropServices.GCHandle gcHandle = global::System.Runtime.InteropServices.GCHandle.Alloc((object)this.mColors, global::System.Runtime.InteropServices.GCHandleType.Pinned);
                global::System.Runtime.InteropServices.Marshal.Copy(gcHandle.AddrOfPinnedObject(), destination, 0, destination.Length);
                gcHandle.Free();
                stream.Write(destination, 0, destination.Length);
                stream.Write(this.mXOR, 0, this.mXOR.Length);
                stream.Write(this.mAND, 0, this.mAND.Length);
                width = (int)icondirentry.bWidth;
                height = (int)icondirentry.bHeight;
                stream.Position = 0L;
                return stream;
            }
        }

        private sealed class BMPIconEncoder : IconDecoder
        {
            /// <summary>
            /// Computes row strides padded to 32 bits for the color bitmap and the 1-bit mask, each
            /// covering half of biHeight. Example: a width of 32 at 4 bits gives 16-byte rows and
            /// 4-byte mask rows. The sizes are checked against the bytes left in the stream before
            /// anything is allocated, and negative or oversized values throw InvalidDataException.
            /// </summary>
            public override unsafe void Read(Stream stream, int resourceSize)
            {
                this.mHeader.Read(stream);
                long available = stream.Length - stream.Position;
                int colors = this.ColorsInPalette;
                int num1 = (int)(unchecked((uint)((int)this.mHeader.biWidth * (int)this.mHeader.biBitCount + 31)) & 4294967264U) >> 3;
                int num2 = (int)(unchecked((uint)((int)this.mHeader.biWidth + 31)) & 4294967264U) >> 3;
                long xorLength = num1 * (long)(this.mHeader.biHeight / 2U);
                long andLength = num2 * (long)(this.mHeader.biHeight / 2U);
                if (colors < 0 || xorLength < 0 || andLength < 0 || (long)colors * sizeof(NativeStructs.RGBQUAD) + xorLength + andLength > available)
                    throw new InvalidDataException();
                this.mColors = new NativeStructs.RGBQUAD[colors];
                byte[] destination = new byte[this.mColors.Length * sizeof(NativeStructs.RGBQUAD)];
                stream.Read(destination, 0, destination.Length);
                System.Runtime.InteropServices.GCHandle gcHandle = global::System.Runtime.InteropServices.GCHandle.Alloc((object)this.mColors, global::System.Runtime.InteropServices.GCHandleType.Pinned);
                global::System.Runtime.InteropServices.Marshal.Copy(destination, 0, gcHandle.AddrOfPinnedObject(), destination.Length);
                gcHandle.Free();
                this.mXOR = new byte[xorLength];
                stream.Read(this.mXOR, 0, this.mXOR.Length);
                this.mAND = new byte[andLength];
                stream.Read(this.mAND, 0, this.mAND.Length);
            }

            /// <summary>
            /// Emits the header, palette, mXOR and mAND in the same order Read consumed them.
            /// </summary>
            public override unsafe void Write(Stream stream)
            {
                this.mHeader.Write(stream);
                byte[] destination = new byte[this.ColorsInPalette * sizeof(NativeStructs.RGBQUAD)];
                System.Runtime.InteropServices.GCHandle gcHandle = global::System.Runtime.InteropServices.GCHandle.Alloc((object)this.mColors, global::System.Runtime.InteropServices.GCHandleType.Pinned);
                global::System.Runtime.InteropServices.Marshal.Copy(gcHandle.AddrOfPinnedObject(), destination, 0, destination.Length);
                gcHandle.Free();
                stream.Write(destination, 0, destination.Length);
                stream.Write(this.mXOR, 0, this.mXOR.Length);
                stream.Write(this.mAND, 0, this.mAND.Length);
            }
        }
    }

    internal static class ImagingHelper
    {
        public static string GetContentType(ImageFormat imageFormat)
        {
            switch (imageFormat)
            {
                case ImageFormat.Bmp:
                    return "image/bmp";
                case ImageFormat.Png:
                    return "image/png";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Reads 14 bytes from the current position and matches the first two bytes, then the first
        /// four, against signature constants; some types also check a second word at offset 4 or 8.
        /// Fewer than 14 bytes or no match gives null. The starting position is restored in every
        /// case, which requires a seekable stream.
        /// </summary>
        public static string GetContentType(Stream stream)
        {
            long position = stream.Position;
            string contentType = null;
            byte[] buffer = new byte[14];
            if (stream.Read(buffer, 0, 14) == 14)
            {
                // BitConverter reads in the machine's byte order, so the constants assume that
                // order; the tif cases additionally require little-endian.
                ushort num1 = BitConverter.ToUInt16(buffer, 0);
                if ((int)num1 == 19778)
                {
                    contentType = "image/bmp";
                }
                else if ((int)num1 == 55551)
                {
                    contentType = "image/jpeg";
                }
                else
                {
                    uint num2 = BitConverter.ToUInt32(buffer, 0);
                    switch (num2)
                    {
                        case 65536U:
                            contentType = "image/ico";
                            break;
                        case 2771273U:
                            if (BitConverter.IsLittleEndian)
                                contentType = "image/tif";
                            break;
                        case 704662861U:
                            if (BitConverter.IsLittleEndian)
                                contentType = "image/tif";
                            break;
                        case 944130375U:
                            contentType = "image/gif";
                            break;
                        case 1179011410U:
                            if (BitConverter.ToUInt32(buffer, 8) == 1346520407U)
                                contentType = "image/webp";
                            break;
                        case 1196314761U:
                            if (BitConverter.ToUInt32(buffer, 4) == 169478669U)
                                contentType = "image/png";
                            break;
                        case 2596720087U:
                            contentType = "image/wmf";
                            break;
                    }
                }
            }
            stream.Seek(position, SeekOrigin.Begin);
            return contentType;
        }

        /// <summary>
        /// Matches the extension, including its leading dot, ignoring case; unknown extensions
        /// return null.
        /// </summary>
        public static string GetContentType(string extIncludeDot)
        {
            if (string.Equals(extIncludeDot, ".jpg", StringComparison.OrdinalIgnoreCase) || string.Equals(extIncludeDot, ".jpeg", StringComparison.OrdinalIgnoreCase))
                return "image/jpeg";
            if (string.Equals(extIncludeDot, ".png", StringComparison.OrdinalIgnoreCase))
                return "image/png";
            if (string.Equals(extIncludeDot, ".gif", StringComparison.OrdinalIgnoreCase))
                return "image/gif";
            if (string.Equals(extIncludeDot, ".bmp", StringComparison.OrdinalIgnoreCase))
                return "image/bmp";
            if (string.Equals(extIncludeDot, ".ico", StringComparison.OrdinalIgnoreCase))
                return "image/ico";
            if (string.Equals(extIncludeDot, ".emf", StringComparison.OrdinalIgnoreCase))
                return "image/emf";
            if (string.Equals(extIncludeDot, ".tiff", StringComparison.OrdinalIgnoreCase))
                return "image/tiff";
            return string.Equals(extIncludeDot, ".wmf", StringComparison.OrdinalIgnoreCase) ? "image/wmf" : null;
        }
    }
}
