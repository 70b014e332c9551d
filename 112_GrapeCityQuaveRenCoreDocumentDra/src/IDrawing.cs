/*
 * Decodes pen records from a binary reader and supplies shared default GDI brushes, pens and fonts
 * keyed by stock-object id. PenRecord.Read reads a fixed run of fields, then a bounded array of
 * style values, and exposes only style, width and color. StockObjects fills its table once in the
 * static constructor, and CreateStockObject hands out the stored instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Metafile.Tools;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class PenRecord
	{
		private const int DIB_RGB_COLORS = 0;
		private const int DIB_PAL_COLORS = 1;
		private const int PenTypeMask = 0xF0000;
		private const int PenTypeGeometric = 0x10000;
		/// <summary>
		/// Six 4-byte fields (style, width, brush style, color, hatch, style count) make 24 bytes,
		/// so a record of this size carries no style values.
		/// </summary>
		private const int ExtPenSizeWithoutStyles = 24;

		private Win32PenStyles _style;
		private int _width;
		private Win32BrushStyle _brushStyle;
		private int _color;
		private uint _hatch;
		private int _styleCount;
		private int[] _values;

		public int Color => _color;
		public Win32PenStyles Style => _style;
		public int Width { get => _width; }
		/// <summary>
		/// Reads fields in record order. maxSize is the record's byte size counted from the style
		/// field, and it bounds how many style values are read.
		/// </summary>
		public static PenRecord Read(BinaryReader reader, int maxSize)
		{
			PenRecord pen = new PenRecord();
			pen._style = (Win32PenStyles) (uint) reader.ReadInt32();
			// A null pen stops after the style, leaving width 0 and every other field at its
			// default.
			if (pen._style == Win32PenStyles.StyleNull)
			{
				pen._values = new int[0];
				return pen;
			}
			pen._width = reader.ReadInt32();
			// Pens whose type bits are not PenTypeGeometric always get width 1, whatever width the
			// record holds.
			if (((int)(uint)pen._style & PenTypeMask) != PenTypeGeometric)
				pen._width = 1;
			pen._brushStyle = (Win32BrushStyle) reader.ReadUInt32();
			pen._color = reader.ReadInt32();
			pen._hatch = reader.ReadUInt32();
			pen._styleCount = reader.ReadInt32();
			// When maxSize is exactly 24 there is no style array: the stored count is kept, but
			// nothing more is read.
			if (maxSize == ExtPenSizeWithoutStyles)
			{
				pen._values = new int[0];
				return pen;
			}
			// Clamps the count to what fits in the record. For example, maxSize 32 leaves room for
			// 2 values, so a stored count of 5 or -1 becomes 2.
			int maxStyleCount = Math.Max(0, (maxSize - ExtPenSizeWithoutStyles) / sizeof(int));
			if (pen._styleCount < 0 || pen._styleCount > maxStyleCount)
				pen._styleCount = maxStyleCount;
			// A count of zero, including one clamped to zero, is raised to one, so at least one
			// value is read.
			if (pen._styleCount == 0)
				pen._styleCount = 1;
			pen._values = new int[pen._styleCount];
			for (int i = 0; i < pen._styleCount; i++)
				pen._values[i] = reader.ReadInt32();
			return pen;
		}
	}

	/// <summary>
	/// Every lookup returns the same instance built once in the static constructor, so a change
	/// made to a returned brush, pen or font is seen by every later lookup of that id.
	/// </summary>
	internal static class StockObjects
	{
		/// <summary>
		/// храним ссылки на уже существующие объекты
		/// </summary>
		private sealed class StockObjectEntry
		{
			public StockObjectEntry(object stockObject, GdiObjectKind kind)
			{
				StockObject = stockObject;
				Kind = kind;
			}
			public GdiObjectKind Kind { get; private set; }
			public object StockObject { get; private set; }
		}

		/// <summary>
		/// Карта для хранения абстрактных объектов, сделано для того чтобы не создавать их каждый раз при вызове select
		/// </summary>
		private static readonly IDictionary<GdiStockObject, StockObjectEntry> _stockObjectsTable;

		static StockObjects()
		{
			// Capacity 17 matches the seventeen entries added below. The null brush and the null
			// pen are modeled as a transparent solid brush and a transparent pen.
			_stockObjectsTable = new Dictionary<GdiStockObject, StockObjectEntry>(17);
			_stockObjectsTable.Add(GdiStockObject.MinBrush,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.White),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.BrushLightGray,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.LightGray),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.BrushGray,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.Gray),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.BrushDarkGray,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.DarkGray),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.BrushBlack,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.Black),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.BrushNull,
				new StockObjectEntry(new SolidBrush(System.Drawing.Color.Transparent),
					GdiObjectKind.Brush));
			_stockObjectsTable.Add(GdiStockObject.MinPen,
				new StockObjectEntry(new Pen(System.Drawing.Color.White),
					GdiObjectKind.Pen));
			_stockObjectsTable.Add(GdiStockObject.PenBlack,
				new StockObjectEntry(new Pen(System.Drawing.Color.Black),
					GdiObjectKind.Pen));
			_stockObjectsTable.Add(GdiStockObject.PenNull,
				new StockObjectEntry(new Pen(System.Drawing.Color.Transparent),
					GdiObjectKind.Pen));
			// The font entries differ only in face name, Courier New or Arial, and all have size
			// 10.
			_stockObjectsTable.Add(GdiStockObject.MinFont,
				new StockObjectEntry(new GdiFont{Name = "Courier New", Size = 10},
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontAnsiFixed,
				new StockObjectEntry(new GdiFont { Name = "Courier New", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontAnsiVarFont,
				new StockObjectEntry(new GdiFont { Name = "Courier New", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontSystem,
				new StockObjectEntry(new GdiFont { Name = "Arial", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontDeviceDefault,
				new StockObjectEntry(new GdiFont { Name = "Arial", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontDefaultPalette,
				new StockObjectEntry(new GdiFont { Name = "Arial", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontSystemFixed,
				new StockObjectEntry(new GdiFont { Name = "Courier New", Size = 10 },
					GdiObjectKind.Font));
			_stockObjectsTable.Add(GdiStockObject.FontDefaultGUI,
				new StockObjectEntry(new GdiFont { Name = "Arial", Size = 10 },
					GdiObjectKind.Font));
		}

		public static object CreateStockObject(GdiStockObject stockObject, out GdiObjectKind objectKind)
		{
			// An id that is not among the seventeen registered ones throws KeyNotFoundException
			// from the dictionary indexer.
			var pair = _stockObjectsTable[stockObject];
			objectKind = pair.Kind;
			return pair.StockObject;
		}
	}
}
