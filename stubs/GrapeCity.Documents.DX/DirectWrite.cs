// Stand-in for the DirectWrite part of the GrapeCity.Documents.DX wrapper (Windows' font and text
// API), which can't be had here. Written from the callers in 060 (the Devices font loaders): a
// factory that keeps the registered loaders, and custom font collections built as DirectWrite
// builds them, by walking the loader's enumerator and reading each file through the file loader.
// A file whose data is no OpenType/TrueType font gives no family. Glyph outlines come from the
// TrueType 'glyf' table; shaping is not rebuilt; rendering params only keep their values.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GrapeCity.Documents.DX.DirectWrite
{
    public interface IFontFileStream
    {
        void ReadFileFragment(out IntPtr fragmentStart, long fileOffset, long fragmentSize, out IntPtr fragmentContext);
        void ReleaseFileFragment(IntPtr fragmentContext);
        long GetFileSize();
        long GetLastWriteTime();
    }

    public interface IFontFileLoader
    {
        IFontFileStream CreateStreamFromKey(DataPointer fontFileReferenceKey);
    }

    public interface IFontFileEnumerator
    {
        bool MoveNext();
        FontFile CurrentFontFile { get; }
    }

    public interface IFontCollectionLoader
    {
        IFontFileEnumerator CreateEnumeratorFromKey(Factory factory, DataPointer collectionKey);
    }

    public class Factory : ComObject
    {
        // DirectWrite's error codes for a loader registered twice or not registered, and a bad file.
        internal const int AlreadyRegistered = unchecked((int)0x88985008);
        internal const int NotRegistered = unchecked((int)0x88985009);
        internal const int FileFormat = unchecked((int)0x88985000);

        readonly HashSet<object> fileLoaders = new HashSet<object>();
        readonly HashSet<object> collectionLoaders = new HashSet<object>();

        public void RegisterFontFileLoader(IFontFileLoader loader) => Register(fileLoaders, loader);
        public void UnregisterFontFileLoader(IFontFileLoader loader) => Unregister(fileLoaders, loader);
        public void RegisterFontCollectionLoader(IFontCollectionLoader loader) => Register(collectionLoaders, loader);
        public void UnregisterFontCollectionLoader(IFontCollectionLoader loader) => Unregister(collectionLoaders, loader);

        internal void CheckFileLoader(IFontFileLoader loader) => Check(fileLoaders, loader);
        internal void CheckCollectionLoader(IFontCollectionLoader loader) => Check(collectionLoaders, loader);

        static void Register(HashSet<object> set, object loader)
        {
            if (!set.Add(loader))
                throw new COMException("The loader is already registered.", AlreadyRegistered);
        }

        static void Unregister(HashSet<object> set, object loader)
        {
            if (!set.Remove(loader))
                throw new COMException("The loader is not registered.", NotRegistered);
        }

        static void Check(HashSet<object> set, object loader)
        {
            if (!set.Contains(loader))
                throw new COMException("The loader is not registered.", NotRegistered);
        }
    }

    public enum FactoryType { Shared, Isolated }

    public enum MeasuringMode { Natural, GdiClassic, GdiNatural }

    public enum RenderingMode { Default, Aliased, GdiClassic, GdiNatural, Natural, NaturalSymmetric, Outline }

    public enum PixelGeometry { Flat, Rgb, Bgr }

    public class Factory1 : Factory
    {
        public static Factory1 Create(FactoryType type) => new Factory1();
    }

    /// <summary>Text rendering settings; the system defaults are those of a plain display.</summary>
    public class RenderingParams : ComObject
    {
        float gamma = 1.8f, contrast = 0.5f, clearTypeLevel = 1f;
        PixelGeometry geometry = PixelGeometry.Rgb;
        RenderingMode mode = RenderingMode.Default;

        public static RenderingParams Create(Factory factory) => new RenderingParams();

        public static RenderingParams Create(Factory factory, float gamma, float enhancedContrast, float clearTypeLevel, PixelGeometry pixelGeometry, RenderingMode renderingMode)
            => new RenderingParams { gamma = gamma, contrast = enhancedContrast, clearTypeLevel = clearTypeLevel, geometry = pixelGeometry, mode = renderingMode };

        public float GetGamma() => gamma;
        public float GetEnhancedContrast() => contrast;
        public float GetClearTypeLevel() => clearTypeLevel;
        public PixelGeometry GetPixelGeometry() => geometry;
        public RenderingMode GetRenderingMode() => mode;
    }

    /// <summary>A font file named by a reference key that its loader turns into a stream.</summary>
    public class FontFile : ComObject
    {
        readonly byte[] key;
        readonly IFontFileLoader loader;

        FontFile(byte[] key, IFontFileLoader loader)
        {
            this.key = key;
            this.loader = loader;
        }

        public static FontFile Create(Factory factory, IntPtr referenceKey, int keySize, IFontFileLoader loader)
        {
            factory.CheckFileLoader(loader);
            var copy = new byte[keySize];
            Marshal.Copy(referenceKey, copy, 0, keySize);
            return new FontFile(copy, loader);
        }

        /// <summary>Reads the whole file through the loader's stream.</summary>
        internal byte[] ReadAll()
        {
            var pin = GCHandle.Alloc(key, GCHandleType.Pinned);
            try
            {
                var stream = loader.CreateStreamFromKey(new DataPointer(pin.AddrOfPinnedObject(), key.Length));
                long size = stream.GetFileSize();
                stream.ReadFileFragment(out IntPtr start, 0, size, out IntPtr context);
                var data = new byte[size];
                Marshal.Copy(start, data, 0, (int)size);
                stream.ReleaseFileFragment(context);
                return data;
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>True when the data starts as an OpenType/TrueType font or collection does.</summary>
        internal static bool IsFont(byte[] data)
        {
            if (data.Length < 12)
                return false;
            uint tag = (uint)(data[0] << 24 | data[1] << 16 | data[2] << 8 | data[3]);
            int tables = data[4] << 8 | data[5];
            switch (tag)
            {
                case 0x00010000: // TrueType outlines
                case 0x4F54544F: // 'OTTO', CFF outlines
                case 0x74727565: // 'true'
                    return tables > 0 && data.Length >= 12 + tables * 16;
                case 0x74746366: // 'ttcf', a collection
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>A custom collection: one family of one font for each font file the enumerator gives.</summary>
    public class FontCollection : ComObject
    {
        readonly List<FontFamily> families = new List<FontFamily>();

        public static FontCollection Create(Factory factory, IFontCollectionLoader loader, DataStream collectionKey)
        {
            factory.CheckCollectionLoader(loader);
            var result = new FontCollection();
            var enumerator = loader.CreateEnumeratorFromKey(factory, new DataPointer(collectionKey.DataPointer, (int)collectionKey.Length));
            while (enumerator.MoveNext())
            {
                var file = enumerator.CurrentFontFile;
                if (FontFile.IsFont(file.ReadAll()))
                    result.families.Add(new FontFamily(new Font(file)));
                else
                    file.Dispose();
            }
            return result;
        }

        public int FontFamilyCount => families.Count;

        public FontFamily GetFontFamily(int index)
        {
            if (index < 0 || index >= families.Count)
                throw new COMException("No font family at this index.", unchecked((int)0x80070057));
            families[index].AddReference();
            return families[index];
        }
    }

    public class FontFamily : ComObject
    {
        readonly Font font;

        internal FontFamily(Font font) { this.font = font; }

        public Font GetFont(int index)
        {
            if (index != 0)
                throw new COMException("No font at this index.", unchecked((int)0x80070057));
            font.AddReference();
            return font;
        }
    }

    public class Font : ComObject
    {
        readonly FontFile file;

        internal Font(FontFile file) { this.file = file; }

        public FontFace CreateFontFace()
        {
            file.AddReference();
            return new FontFace(file);
        }
    }

    /// <summary>A face of a font file. Its glyph outlines are read from the TrueType 'glyf' table
    /// (simple and composite glyphs); faces with CFF outlines give none. Shaping is not rebuilt.</summary>
    public class FontFace : ComObject
    {
        readonly FontFile file;
        TrueTypeOutlines outlines;

        internal FontFace(FontFile file) { this.file = file; }

        /// <summary>The face whose NativePointer this is.</summary>
        internal static FontFace FromHandle(IntPtr handle) => GCHandle.FromIntPtr(handle).Target as FontFace;

        /// <summary>Writes the glyphs' outlines into the sink in DIPs, y down, from the run's
        /// baseline origin; right-to-left runs advance leftwards.</summary>
        public unsafe void GetGlyphRunOutline(float emSize, IntPtr glyphIndices, IntPtr glyphAdvances, IntPtr glyphOffsets, int glyphCount,
            bool isSideways, bool isRightToLeft, Direct2D.IGeometrySink sink)
        {
            if (outlines == null)
                outlines = new TrueTypeOutlines(file.ReadAll());
            float scale = emSize / outlines.UnitsPerEm, pen = 0;
            sink.SetFillMode(Direct2D.FillMode.Winding);
            for (int i = 0; i < glyphCount; i++)
            {
                float advance = glyphAdvances != IntPtr.Zero ? ((float*)glyphAdvances)[i] : 0;
                float dx = 0, dy = 0;
                if (glyphOffsets != IntPtr.Zero)
                {
                    dx = ((float*)glyphOffsets)[2 * i];
                    dy = ((float*)glyphOffsets)[2 * i + 1];
                }
                float x;
                if (isRightToLeft)
                {
                    pen -= advance;
                    x = pen - dx;
                }
                else
                {
                    x = pen + dx;
                    pen += advance;
                }
                outlines.Write(((ushort*)glyphIndices)[i], x, -dy, scale, sink);
            }
        }

        protected override void Dispose(bool disposing) => file.Dispose();
    }

    /// <summary>Reads glyph outlines of a TrueType font: quadratic contours of the 'glyf' table.</summary>
    sealed class TrueTypeOutlines
    {
        readonly byte[] data;
        readonly int glyf, loca, numGlyphs;
        readonly bool longOffsets;
        public readonly int UnitsPerEm;

        public TrueTypeOutlines(byte[] data)
        {
            this.data = data;
            int head = Table("head"), maxp = Table("maxp");
            glyf = Table("glyf");
            loca = Table("loca");
            if (head < 0 || maxp < 0 || glyf < 0 || loca < 0)
                throw new NotSupportedException("The font has no TrueType outlines.");
            UnitsPerEm = U16(head + 18);
            longOffsets = S16(head + 50) != 0;
            numGlyphs = U16(maxp + 4);
        }

        int U16(int o) => data[o] << 8 | data[o + 1];
        int S16(int o) => (short)U16(o);
        int U32(int o) => data[o] << 24 | data[o + 1] << 16 | data[o + 2] << 8 | data[o + 3];

        int Table(string tag)
        {
            int count = U16(4);
            for (int i = 0; i < count; i++)
            {
                int r = 12 + 16 * i;
                if (data[r] == tag[0] && data[r + 1] == tag[1] && data[r + 2] == tag[2] && data[r + 3] == tag[3])
                    return U32(r + 8);
            }
            return -1;
        }

        (int Start, int End) Glyph(int index)
        {
            if (index >= numGlyphs)
                return (0, 0);
            return longOffsets
                ? (glyf + U32(loca + 4 * index), glyf + U32(loca + 4 * index + 4))
                : (glyf + 2 * U16(loca + 2 * index), glyf + 2 * U16(loca + 2 * index + 2));
        }

        /// <summary>Writes one glyph at the origin, font units scaled and y flipped.</summary>
        public void Write(int index, float x, float y, float scale, Direct2D.IGeometrySink sink)
        {
            var contours = new List<List<(float X, float Y, bool On)>>();
            Read(index, 1, 0, 0, 1, 0, 0, contours, 0);
            foreach (var c in contours)
            {
                if (c.Count == 0)
                    continue;
                Point2F P(float px, float py) => new Point2F(x + px * scale, y - py * scale);
                // Start on an on-curve point, or between two off-curve points.
                int first = c.FindIndex(p => p.On);
                (float X, float Y) start = first >= 0 ? (c[first].X, c[first].Y) : ((c[0].X + c[c.Count - 1].X) / 2, (c[0].Y + c[c.Count - 1].Y) / 2);
                if (first < 0)
                    first = c.Count - 1;
                sink.BeginFigure(P(start.X, start.Y), Direct2D.FigureBegin.Filled);
                (float X, float Y)? control = null;
                for (int k = 1; k <= c.Count; k++)
                {
                    var p = c[(first + k) % c.Count];
                    if (p.On)
                    {
                        if (control is (float cx, float cy))
                            sink.AddQuadraticBezier(new Direct2D.QuadraticBezierSegment { Point1 = P(cx, cy), Point2 = P(p.X, p.Y) });
                        else
                            sink.AddLine(P(p.X, p.Y));
                        control = null;
                    }
                    else
                    {
                        if (control is (float cx, float cy))
                        {
                            float mx = (cx + p.X) / 2, my = (cy + p.Y) / 2;
                            sink.AddQuadraticBezier(new Direct2D.QuadraticBezierSegment { Point1 = P(cx, cy), Point2 = P(mx, my) });
                        }
                        control = (p.X, p.Y);
                    }
                }
                if (control is (float lx, float ly))
                    sink.AddQuadraticBezier(new Direct2D.QuadraticBezierSegment { Point1 = P(lx, ly), Point2 = P(start.X, start.Y) });
                sink.EndFigure(Direct2D.FigureEnd.Closed);
            }
        }

        /// <summary>Adds the glyph's contours, transformed by (a b / c d) and offset, to the list.</summary>
        void Read(int index, float a, float b, float c, float d, float e, float f, List<List<(float, float, bool)>> contours, int depth)
        {
            var (start, end) = Glyph(index);
            if (end <= start || depth > 8)
                return;
            int count = S16(start);
            int o = start + 10;
            if (count >= 0)
            {
                var ends = new int[count];
                for (int i = 0; i < count; i++, o += 2)
                    ends[i] = U16(o);
                int points = count == 0 ? 0 : ends[count - 1] + 1;
                o += 2 + U16(o);
                var flags = new byte[points];
                for (int i = 0; i < points; )
                {
                    byte flag = data[o++];
                    flags[i++] = flag;
                    if ((flag & 8) != 0)
                        for (int r = data[o++]; r > 0 && i < points; r--)
                            flags[i++] = flag;
                }
                var xs = new int[points];
                var ys = new int[points];
                for (int pass = 0, v = 0; pass < 2; pass++, v = 0)
                {
                    int shortBit = pass == 0 ? 2 : 4, sameBit = pass == 0 ? 16 : 32;
                    var values = pass == 0 ? xs : ys;
                    for (int i = 0; i < points; i++)
                    {
                        if ((flags[i] & shortBit) != 0)
                            v += (flags[i] & sameBit) != 0 ? data[o++] : -data[o++];
                        else if ((flags[i] & sameBit) == 0)
                        {
                            v += S16(o);
                            o += 2;
                        }
                        values[i] = v;
                    }
                }
                for (int i = 0, p = 0; i < count; i++)
                {
                    var contour = new List<(float, float, bool)>();
                    for (; p <= ends[i]; p++)
                        contour.Add((a * xs[p] + c * ys[p] + e, b * xs[p] + d * ys[p] + f, (flags[p] & 1) != 0));
                    contours.Add(contour);
                }
                return;
            }
            // A composite glyph: components placed by x/y offsets (point matching is not done).
            int more;
            do
            {
                int flag = U16(o), component = U16(o + 2);
                o += 4;
                float dx = 0, dy = 0;
                if ((flag & 1) != 0)
                {
                    if ((flag & 2) != 0) { dx = S16(o); dy = S16(o + 2); }
                    o += 4;
                }
                else
                {
                    if ((flag & 2) != 0) { dx = (sbyte)data[o]; dy = (sbyte)data[o + 1]; }
                    o += 2;
                }
                float ca = 1, cb = 0, cc = 0, cd = 1;
                if ((flag & 8) != 0) { ca = cd = S16(o) / 16384f; o += 2; }
                else if ((flag & 0x40) != 0) { ca = S16(o) / 16384f; cd = S16(o + 2) / 16384f; o += 4; }
                else if ((flag & 0x80) != 0) { ca = S16(o) / 16384f; cb = S16(o + 2) / 16384f; cc = S16(o + 4) / 16384f; cd = S16(o + 6) / 16384f; o += 8; }
                // The component's transform, then this glyph's.
                Read(component, ca * a + cb * c, ca * b + cb * d, cc * a + cd * c, cc * b + cd * d,
                    dx * a + dy * c + e, dx * b + dy * d + f, contours, depth + 1);
                more = flag & 0x20;
            }
            while (more != 0);
        }
    }
}
