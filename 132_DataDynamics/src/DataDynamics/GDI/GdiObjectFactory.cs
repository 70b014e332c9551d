using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace DataDynamics.GDI
{
    /// <summary>Kinds of GDI object a metafile can select.</summary>
    internal enum GdiObjectKind
    {
        None,
        Brush,
        Pen,
        Font,
    }

    /// <summary>The stock objects of GetStockObject, by their index (a select record's low 31 bits).</summary>
    internal enum GdiStockObject
    {
        MinBrush = 0,
        BrushLightGray = 1,
        BrushGray = 2,
        BrushDarkGray = 3,
        BrushBlack = 4,
        BrushNull = 5,
        MinPen = 6,
        PenBlack = 7,
        PenNull = 8,
        MinFont = 10,
        FontAnsiFixed = 11,
        FontAnsiVarFont = 12,
        FontSystem = 13,
        FontDeviceDefault = 14,
        FontDefaultPalette = 15,
        FontSystemFixed = 16,
        FontDefaultGUI = 17,
    }

    /// <summary>
    /// Gives the shared System.Drawing object of a stock object; the same instance is returned for
    /// every select, so callers must not change or dispose it. A stock object that is no brush, pen
    /// or font (palettes, DC brush/pen) gives null and <see cref="GdiObjectKind.None"/>.
    /// </summary>
    internal static class GdiObjectFactory
    {
        private static readonly Dictionary<GdiStockObject, KeyValuePair<object, GdiObjectKind>> StockObjects =
            new Dictionary<GdiStockObject, KeyValuePair<object, GdiObjectKind>>
            {
                { GdiStockObject.MinBrush, Entry(new SolidBrush(Color.White), GdiObjectKind.Brush) },
                { GdiStockObject.BrushLightGray, Entry(new SolidBrush(Color.LightGray), GdiObjectKind.Brush) },
                { GdiStockObject.BrushGray, Entry(new SolidBrush(Color.Gray), GdiObjectKind.Brush) },
                { GdiStockObject.BrushDarkGray, Entry(new SolidBrush(Color.DarkGray), GdiObjectKind.Brush) },
                { GdiStockObject.BrushBlack, Entry(new SolidBrush(Color.Black), GdiObjectKind.Brush) },
                { GdiStockObject.BrushNull, Entry(new SolidBrush(Color.Transparent), GdiObjectKind.Brush) },
                { GdiStockObject.MinPen, Entry(new Pen(Color.White), GdiObjectKind.Pen) },
                { GdiStockObject.PenBlack, Entry(new Pen(Color.Black), GdiObjectKind.Pen) },
                { GdiStockObject.PenNull, Entry(new Pen(Color.Transparent), GdiObjectKind.Pen) },
                { GdiStockObject.MinFont, Entry(new Font("Courier New", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontAnsiFixed, Entry(new Font("Courier New", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontAnsiVarFont, Entry(new Font("Arial", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontSystem, Entry(new Font("Arial", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontDeviceDefault, Entry(new Font("Arial", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontSystemFixed, Entry(new Font("Courier New", 10), GdiObjectKind.Font) },
                { GdiStockObject.FontDefaultGUI, Entry(new Font("Arial", 10), GdiObjectKind.Font) },
            };

        private static KeyValuePair<object, GdiObjectKind> Entry(object value, GdiObjectKind kind)
            => new KeyValuePair<object, GdiObjectKind>(value, kind);

        public static object CreateStockObject(GdiStockObject stockObject, out GdiObjectKind objectKind)
        {
            if (StockObjects.TryGetValue(stockObject, out var entry))
            {
                objectKind = entry.Value;
                return entry.Key;
            }
            objectKind = GdiObjectKind.None;
            return null;
        }
    }

    /// <summary>
    /// The file header (BITMAPFILEHEADER) put before a metafile's DIB so that Image.FromStream reads
    /// it as a .bmp file. <see cref="SizeOf"/> is the structure's aligned in-memory size (16 bytes);
    /// the header written is 14 bytes, which the callers' offsets allow for.
    /// </summary>
    internal struct BitmapFileHeader
    {
        public const int SizeOf = 16;

        public int bfSize;
        public int bfOffBits;

        public void WriteTo(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write((ushort)0x4D42); // "BM"
            writer.Write(bfSize);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write(bfOffBits);
            writer.Flush();
        }
    }
}
