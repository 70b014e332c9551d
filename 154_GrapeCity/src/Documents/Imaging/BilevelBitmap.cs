using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging.Exif;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// A 1-bit-per-pixel image (TIFF bilevel, CCITT, masks). Rows are <see cref="ScanLineLength"/>
    /// bytes; the first pixel of a byte is its highest bit, or its lowest with
    /// <see cref="LowerBitsFirst"/>. A set bit is black, or white with <see cref="WhiteIsZero"/>;
    /// in a <see cref="TransparencyMask"/> a set bit is opaque. Written from its callers, after
    /// <see cref="GrayscaleBitmap"/>.
    /// </summary>
    public unsafe class BilevelBitmap : IImage, IDisposable, IJpegEncodable
    {
        private byte* _data;
        private readonly int _width;
        private readonly int _height;
        private readonly int _stride;
        private float _dpiX;
        private float _dpiY;
        private LicenseInfo _license;

        public BilevelBitmap(int pixelWidth, int pixelHeight, bool lowerBitsFirst = false, bool whiteIsZero = false, bool transparencyMask = false, float dpiX = 96, float dpiY = 96)
        {
            if (pixelWidth <= 0 || pixelHeight <= 0)
                throw new ArgumentException(nameof(pixelWidth));
            _width = pixelWidth;
            _height = pixelHeight;
            _stride = (pixelWidth + 7) >> 3;
            long size = (long)_stride * pixelHeight;
            if (size > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(pixelHeight));
            _data = (byte*)Marshal.AllocHGlobal((int)size);
            LowerBitsFirst = lowerBitsFirst;
            WhiteIsZero = whiteIsZero;
            TransparencyMask = transparencyMask;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>Copies packed rows from an array (ScanLineLength bytes a row).</summary>
        public BilevelBitmap(byte[] data, int pixelWidth, int pixelHeight, bool lowerBitsFirst = false, bool whiteIsZero = false, bool transparencyMask = false, float dpiX = 96, float dpiY = 96)
            : this(pixelWidth, pixelHeight, lowerBitsFirst, whiteIsZero, transparencyMask, dpiX, dpiY)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            int n = Math.Min(data.Length, _stride * _height);
            Marshal.Copy(data, 0, (IntPtr)_data, n);
            if (n < _stride * _height)
                new Span<byte>(_data + n, _stride * _height - n).Clear();
        }

        ~BilevelBitmap()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_data != null)
            {
                Marshal.FreeHGlobal((IntPtr)_data);
                _data = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyLicenseKey(string key)
        {
            var isInternal = LicenseValidator2.IsGrapeCityAssembly(Assembly.GetCallingAssembly(), false);
            LicenseValidator2.ValidateLicense(isInternal, key, true);
            _license = OpenType.LicenseManager.d(key, isInternal);
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLicensed => OpenType.LicenseManager.a(_license);

        internal LicenseInfo ff_
        {
            get => _license;
            set => _license = value;
        }

        public int PixelWidth => _width;
        public int PixelHeight => _height;
        public float DpiX { get => _dpiX; set => _dpiX = value; }
        public float DpiY { get => _dpiY; set => _dpiY = value; }
        public int ScanLineLength => _stride;
        public bool LowerBitsFirst { get; set; }
        public bool WhiteIsZero { get; set; }
        public bool TransparencyMask { get; set; }
        public ExifProfile ExifProfile { get; set; }
        public bool IsDisposed => _data == null;

        /// <summary>The pixel data.</summary>
        internal byte* t => _data;

        private void ThrowIfDisposed()
        {
            if (_data == null)
                throw new ObjectDisposedException(nameof(BilevelBitmap));
        }

        #region rows and bits

        /// <summary>The first byte of row y.</summary>
        public byte* Scanline(int y) => _data + (long)y * _stride;
        public byte* GetRow(int y) => Scanline(y);
        public byte* GetLine(int y) => Scanline(y);
        public byte* GetScan0(int y) => Scanline(y);
        public byte* GetAddress(int y) => Scanline(y);
        internal byte* c(int y) => Scanline(y);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private byte Mask(int x) => LowerBitsFirst ? (byte)(1 << (x & 7)) : (byte)(0x80 >> (x & 7));

        public bool GetBit(byte* row, int x) => (row[x >> 3] & Mask(x)) != 0;
        public bool GetPixel(int x, int y) => GetBit(Scanline(y), x);

        /// <summary>Whether pixel (x, y) is set.</summary>
        public bool this[int x, int y] => GetPixel(x, y);

        /// <summary>Sets bit x of the row.</summary>
        public void Set(byte* row, int x) => row[x >> 3] |= Mask(x);
        /// <summary>Sets bits min to max - 1 of the row.</summary>
        public void Set(byte* row, int min, int max)
        {
            for (int x = min; x < max; x++)
                row[x >> 3] |= Mask(x);
        }

        public void SetBit(byte* row, int x) => Set(row, x);
        public void SetPixel(byte* row, int x) => Set(row, x);
        internal void f(byte* row, int x) => Set(row, x);

        /// <summary>Gives bit x of the row the value.</summary>
        public void Clr(byte* row, int x, bool value)
        {
            if (value)
                row[x >> 3] |= Mask(x);
            else
                row[x >> 3] &= (byte)~Mask(x);
        }

        public void ClearBit(byte* row, int x, bool value) => Clr(row, x, value);
        public void ClearPixel(byte* row, int x, bool value) => Clr(row, x, value);
        internal void e(byte* row, int x, bool value) => Clr(row, x, value);

        /// <summary>Sets the bits x0 (inclusive) to x1 (exclusive) of the row.</summary>
        public void FillRow(byte* row, int x0, int x1) => ClrRow(row, x0, x1, true);
        internal void i(byte* row, int x0, int x1) => ClrRow(row, x0, x1, true);

        /// <summary>Gives the bits x0 (inclusive) to x1 (exclusive) of the row the value.</summary>
        public void ClrRow(byte* row, int x0, int x1, bool value)
        {
            if (x0 < 0) x0 = 0;
            if (x1 > _width) x1 = _width;
            for (int x = x0; x < x1; x++)
            {
                if ((x & 7) == 0 && x + 8 <= x1)
                {
                    row[x >> 3] = value ? (byte)0xFF : (byte)0;
                    x += 7;
                    continue;
                }
                Clr(row, x, value);
            }
        }

        internal void h(byte* row, int x0, int x1, bool value) => ClrRow(row, x0, x1, value);

        /// <summary>Gives every bit (in the rectangle, when given) the value.</summary>
        public void Clear(bool value, Rectangle? rect = null)
        {
            ThrowIfDisposed();
            if (rect == null)
            {
                new Span<byte>(_data, _stride * _height).Fill(value ? (byte)0xFF : (byte)0);
                return;
            }
            var r = Rectangle.Intersect(rect.Value, new Rectangle(0, 0, _width, _height));
            for (int y = r.Top; y < r.Bottom; y++)
                ClrRow(Scanline(y), r.Left, r.Right, value);
        }

        #endregion

        public BilevelBitmap Clone(bool cloneExif = true, bool cloneData = true)
        {
            ThrowIfDisposed();
            var result = new BilevelBitmap(_width, _height, LowerBitsFirst, WhiteIsZero, TransparencyMask, _dpiX, _dpiY)
            {
                _license = _license,
                ExifProfile = cloneExif ? ExifProfile?.Clone() : ExifProfile,
            };
            if (cloneData)
                Buffer.MemoryCopy(_data, result._data, (long)_stride * _height, (long)_stride * _height);
            else
                result.Clear(false);
            return result;
        }

        /// <summary>
        /// Makes a bilevel image from a channel of the bitmap: a channel value of 128 or more gives
        /// a set bit (inverted with whiteIsZero).
        /// </summary>
        internal static BilevelBitmap s(GcBitmap bitmap, ColorChannel channel, bool lowerBitsFirst, bool whiteIsZero)
        {
            int w = bitmap.PixelWidth, h = bitmap.PixelHeight;
            var result = new BilevelBitmap(w, h, lowerBitsFirst, whiteIsZero, channel == ColorChannel.Alpha, bitmap.DpiX, bitmap.DpiY)
            {
                _license = bitmap.LicenseState,
            };
            int shift = channel == ColorChannel.Alpha ? 24 : channel == ColorChannel.Red ? 16 : channel == ColorChannel.Green ? 8 : 0;
            uint* src = bitmap.PixelPointer;
            for (int y = 0; y < h; y++)
            {
                byte* row = result.Scanline(y);
                new Span<byte>(row, result._stride).Clear();
                uint* p = src + (long)y * w;
                for (int x = 0; x < w; x++)
                {
                    bool on = ((p[x] >> shift) & 0xFF) >= 128;
                    // For colour channels a set bit is black: a dark value, unless white is zero.
                    if (channel != ColorChannel.Alpha && !whiteIsZero)
                        on = !on;
                    if (on)
                        result.Set(row, x);
                }
            }
            return result;
        }

        /// <summary>Draws the image into the bitmap: black and white, or a transparency mask (set bits opaque black).</summary>
        public void ToGcBitmap(GcBitmap bmp, bool cloneExif)
        {
            if (bmp == null)
                throw new ArgumentNullException(nameof(bmp));
            ThrowIfDisposed();
            bmp.CreateImage(_width, _height, !TransparencyMask, _dpiX, _dpiY);
            bmp.ExifProfile = cloneExif ? ExifProfile?.Clone() : ExifProfile;
            uint* dst = bmp.PixelPointer;
            uint on = TransparencyMask ? 0xFF000000u : (WhiteIsZero ? 0xFFFFFFFFu : 0xFF000000u);
            uint off = TransparencyMask ? 0x00000000u : (WhiteIsZero ? 0xFF000000u : 0xFFFFFFFFu);
            for (int y = 0; y < _height; y++)
            {
                byte* row = Scanline(y);
                for (int x = 0; x < _width; x++)
                    *dst++ = GetBit(row, x) ? on : off;
            }
        }

        bool IImage.Disposed => _data == null;
        int IImage.Width => _width;
        int IImage.Height => _height;
        float IImage.HorizontalResolution => _dpiX;
        float IImage.VerticalResolution => _dpiY;

        public FlipRotateAction Rotation => ExifProfile.a(ExifProfile);

        /// <summary>A new bitmap with this one's pixels (black and white, fully opaque).</summary>
        public GcBitmap ToGcBitmap()
        {
            var gcbmp = new GcBitmap() { LicenseState = _license };
            ToGcBitmap(gcbmp, false);
            return gcbmp;
        }

        GcBitmap IImage.ToGcBitmap(out bool disposeAfterUse)
        {
            disposeAfterUse = true;
            var gcbmp = new GcBitmap() { LicenseState = _license };
            ToGcBitmap(gcbmp, false);
            return gcbmp;
        }

        GcBitmap IImage.ToGcBitmap(bool applyExifOrientation, out bool disposeAfterUse)
        {
            disposeAfterUse = true;
            var gcbmp = new GcBitmap() { LicenseState = _license };
            ToGcBitmap(gcbmp, false);
            var rotate = ExifProfile.a(ExifProfile);
            if (rotate == FlipRotateAction.None || !applyExifOrientation)
                return gcbmp;
            var result = gcbmp.FlipRotate(rotate);
            gcbmp.Dispose();
            return result;
        }

        void IImage.ToGcBitmap(GcBitmap bmp) => ToGcBitmap(bmp, false);

        ExifProfile IImage.ExifProfile => ExifProfile;

        MemoryStream IJpegEncodable.ToStream(int quality)
        {
            var ms = new MemoryStream();
            using (var bmp = new GcBitmap())
            {
                ToGcBitmap(bmp, false);
                bmp.SaveAsJpeg(ms, null, quality);
            }
            ms.Position = 0;
            return ms;
        }
    }
}
