// Stand-in for the DirectWrite part of the GrapeCity.Documents.DX wrapper (Windows' font and text
// API), which can't be had here. Written from the callers in 060 (the Devices font loaders): a
// factory that keeps the registered loaders, and custom font collections built as DirectWrite
// builds them, by walking the loader's enumerator and reading each file through the file loader.
// A file whose data is no OpenType/TrueType font gives no family. Glyph shaping, outlines and
// rendering are not rebuilt; rendering params only keep their values.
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

    /// <summary>A face of a font file; the glyph work of DirectWrite isn't rebuilt.</summary>
    public class FontFace : ComObject
    {
        readonly FontFile file;

        internal FontFace(FontFile file) { this.file = file; }

        /// <summary>Glyph outlines are DirectWrite's: not rebuilt here.</summary>
        public void GetGlyphRunOutline(float emSize, IntPtr glyphIndices, IntPtr glyphAdvances, IntPtr glyphOffsets, int glyphCount,
            bool isSideways, bool isRightToLeft, Direct2D.IGeometrySink sink)
            => throw new NotSupportedException("DirectWrite glyph outlines are not made here.");

        protected override void Dispose(bool disposing) => file.Dispose();
    }
}
