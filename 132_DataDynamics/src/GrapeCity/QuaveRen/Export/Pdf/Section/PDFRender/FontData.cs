namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Runtime.InteropServices;
	using DataDynamics.JaldaFen.PdfEngine;
	using DataDynamics.JaldaFen.Ttf;
	using FontStyle = System.Drawing.FontStyle;

	/// <summary>Names a font: its face name, its style and whether its EUDC (end-user defined characters) font is meant.</summary>
	internal struct FontDesc : IEquatable<FontDesc>
	{
		public static readonly FontDesc Empty = new FontDesc();

		public FontDesc(string faceName, FontStyle style, bool eudc = false)
		{
			FaceName = faceName;
			Style = style;
			Eudc = eudc;
		}

		public string FaceName { get; }
		public FontStyle Style { get; }
		public bool Eudc { get; }
		public bool IsEmpty => string.IsNullOrEmpty(FaceName);

		/// <summary>Face names compare without regard to case, as Windows font names do.</summary>
		public bool Equals(FontDesc other)
		{
			return string.Equals(FaceName, other.FaceName, StringComparison.OrdinalIgnoreCase) && Style == other.Style && Eudc == other.Eudc;
		}

		public override bool Equals(object obj)
		{
			return obj is FontDesc other && Equals(other);
		}

		public override int GetHashCode()
		{
			return (FaceName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(FaceName)) ^ ((int)Style << 1) ^ (Eudc ? 1 : 0);
		}

		public override string ToString()
		{
			return FaceName + ", " + Style + (Eudc ? ", EUDC" : string.Empty);
		}
	}

	/// <summary>A font file, and the offset of the font's table directory in it (not 0 for a font of a collection, .ttc).</summary>
	internal struct FilePointer : IEquatable<FilePointer>
	{
		public static readonly FilePointer Empty = new FilePointer();

		public FilePointer(FileInfo file, long offset = 0)
		{
			File = file;
			Offset = offset;
		}

		public FileInfo File { get; }
		public long Offset { get; }
		public bool IsEmpty => File == null;

		public bool Equals(FilePointer other)
		{
			return Offset == other.Offset && string.Equals(File?.FullName, other.File?.FullName, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			return obj is FilePointer other && Equals(other);
		}

		public override int GetHashCode()
		{
			return (File == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(File.FullName)) ^ Offset.GetHashCode();
		}
	}

	/// <summary>
	/// Metrics of a font for PDF font descriptors; lengths are in a 1000-unit em unless said otherwise.
	/// </summary>
	internal abstract class OutlineMetricBase
	{
		/// <summary>Units per em of the font design.</summary>
		public int EMSquare { get; protected set; }
		/// <summary>Top holds the larger y.</summary>
		public Rectangle FontBBox { get; protected set; }
		public int Ascent { get; protected set; }
		/// <summary>The magnitude of the descent.</summary>
		public int Descent { get; protected set; }
		/// <summary>The descent with its sign as stored.</summary>
		public int DescentOrg { get; protected set; }
		public int LineGap { get; protected set; }
		public int ItalicAngle { get; protected set; }
		public int CapHeight { get; protected set; }
		public int UnderscorePosition { get; protected set; }
		public int UnderscoreSize { get; protected set; }
		public int StrikeOutPosition { get; protected set; }
		public int StrikeOutSize { get; protected set; }
		public bool FixedPitch { get; protected set; }
		/// <summary>The font's family is FF_ROMAN (serif) or FF_SCRIPT.</summary>
		public bool RomanFontFamily { get; protected set; }
		public bool ScriptFontFamily { get; protected set; }
		public bool UsesSymbolCharSet { get; protected set; }
		/// <summary>The text metric's ascent (1000 em), 0 when unknown.</summary>
		public int TextMetricAscent { get; protected set; }
		public int FirstChar { get; protected set; }
		public int LastChar { get; protected set; }
		public bool Valid { get; protected set; }
	}

	/// <summary>
	/// The data of one font: a reader of its TrueType tables, the Windows code pages it covers and its
	/// metrics (read once, on first use).
	/// </summary>
	internal abstract class FontDataAdapter : IDisposable
	{
		/// <summary>
		/// The code page of each bit of the OS/2 table's ulCodePageRange1/2 (0: not a code page).
		/// </summary>
		protected static readonly int[] CodePagesList =
		{
			1252, 1250, 1251, 1253, 1254, 1255, 1256, 1257, 1258, 0, 0, 0, 0, 0, 0, 0,
			874, 932, 936, 949, 950, 1361, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
			0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
			869, 866, 865, 864, 863, 862, 861, 860, 857, 855, 852, 775, 737, 708, 850, 437,
		};

		protected IList<int> _codePages;
		protected OutlineMetricBase _metrics;

		/// <summary>A new reader of the font's tables; the caller disposes it.</summary>
		public abstract ITtfReader CreateReader();

		/// <summary>Fills <see cref="_codePages"/> and <see cref="_metrics"/>.</summary>
		protected abstract void CheckRetrieveFontData();

		public abstract void Dispose();

		public IList<int> CodePages
		{
			get
			{
				CheckRetrieveFontData();
				return _codePages;
			}
		}

		public OutlineMetricBase Metrics
		{
			get
			{
				CheckRetrieveFontData();
				return _metrics;
			}
		}

		private IDictionary<ushort, ushort> _verticalSubstGlyphMap;

		/// <summary>The glyph substitutions of the font's GSUB 'vert' feature (forms for vertical text), read once.</summary>
		public IDictionary<ushort, ushort> VerticalSubstGlyphMap
		{
			get
			{
				if (_verticalSubstGlyphMap == null)
				{
					using (var reader = CreateReader())
						_verticalSubstGlyphMap = TtfDataImpl.ReadFeatureSubst(reader, "vert");
				}
				return _verticalSubstGlyphMap;
			}
		}
	}

	/// <summary>
	/// Hands out a font factory's cached font data: disposing it leaves the cached data alone, so the
	/// factory can hand it out again.
	/// </summary>
	internal sealed class DisposeSafeFontDataAdapter : FontDataAdapter
	{
		private readonly FontDataAdapter _data;

		public DisposeSafeFontDataAdapter(FontDesc descriptor, FontDataAdapter data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));
			Descriptor = descriptor;
			_data = data;
		}

		public FontDesc Descriptor { get; }

		public override ITtfReader CreateReader()
		{
			return _data.CreateReader();
		}

		protected override void CheckRetrieveFontData()
		{
			if (_codePages != null)
				return;
			_metrics = _data.Metrics;
			_codePages = _data.CodePages;
		}

		public override void Dispose()
		{
		}
	}

	/// <summary>Reads the tables of a TrueType font from a stream (a .ttf file, or one font of a .ttc collection at its offset).</summary>
	internal sealed class FileTtfReader : ITtfReader
	{
		private readonly Stream _stream;
		private readonly long _offset;
		private IList<TableEntry> _tables;

		public FileTtfReader(FileInfo fontFile)
			: this(fontFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read), 0)
		{
		}

		/// <summary>The reader owns <paramref name="stream"/> and closes it when disposed.</summary>
		public FileTtfReader(Stream stream, long offset)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			_stream = stream;
			_offset = offset;
		}

		public IList<TableEntry> Tables
		{
			get
			{
				if (_tables != null)
					return _tables;
				byte[] header = ReadAt(_offset, OffsetTable.FixedSize);
				uint version = Mot.GetULONG(header, 0);
				// TrueType outlines (0x00010000, 'true') or CFF outlines ('OTTO').
				if (version != 0x10000 && version != 0x74727565 && version != 0x4F54544F)
					throw new ArgumentException("Invalid file format (signature)");
				ushort numTables = Mot.GetUSHORT(header, 4);
				byte[] catalog = ReadAt(_offset + OffsetTable.FixedSize, numTables * 16);
				var tables = new List<TableEntry>(numTables);
				for (int i = 0; i < numTables; i++)
					tables.Add(new TableEntry(catalog, i * 16));
				return _tables = tables.AsReadOnly();
			}
		}

		public byte[] ReadTable(TtfTableId tableId)
		{
			if (tableId == TtfTableId.All)
				return ReadAt(_offset, checked((int)(_stream.Length - _offset)));
			foreach (var entry in Tables)
			{
				if (entry.TableId == tableId)
					return ReadAt(entry.Offset, checked((int)entry.Length));
			}
			return null;
		}

		public byte[] ReadTable(TtfTableId tableId, int offset, int len)
		{
			if (tableId == TtfTableId.All)
				return ReadAt(_offset + offset, len);
			foreach (var entry in Tables)
			{
				if (entry.TableId == tableId)
				{
					if (offset < 0 || len < 0 || offset + (long)len > entry.Length)
						throw new ArgumentOutOfRangeException(nameof(offset));
					return ReadAt(entry.Offset + offset, len);
				}
			}
			throw new InvalidOperationException("Failed to read font data: no table " + tableId);
		}

		/// <summary>Table offsets in a collection count from the start of the file.</summary>
		private byte[] ReadAt(long position, int length)
		{
			var data = new byte[length];
			_stream.Position = position;
			int read = 0;
			while (read < length)
			{
				int n = _stream.Read(data, read, length - read);
				if (n <= 0)
					throw new ArgumentException("Invalid file format (unexpected end of file)");
				read += n;
			}
			return data;
		}

		public void Dispose()
		{
			_stream.Dispose();
		}
	}

	/// <summary>Metrics of a GDI font, from GetOutlineTextMetrics.</summary>
	internal sealed class OutlineMetric : OutlineMetricBase
	{
		public OutlineMetric(Font font)
		{
			if (font == null)
				throw new ArgumentNullException(nameof(font));
			using (var hfont = (PdfUtil.SafeGdiObject)font.ToHfont())
			using (var g = Graphics.FromHwnd(IntPtr.Zero))
			using (var hdc = new PdfUtil.SafeHdc(g))
			{
				IntPtr oldFont = PdfUnsafe.SelectObject((IntPtr)hdc, (IntPtr)hfont);
				try
				{
					uint size = PdfUnsafe.GetOutlineTextMetrics((IntPtr)hdc, 0, IntPtr.Zero);
					if (size == 0)
						return;
					IntPtr buffer = Marshal.AllocHGlobal((int)size);
					try
					{
						if (PdfUnsafe.GetOutlineTextMetrics((IntPtr)hdc, size, buffer) == 0)
							return;
						var otm = (PdfUnsafe.OUTLINETEXTMETRICA)Marshal.PtrToStructure(buffer, typeof(PdfUnsafe.OUTLINETEXTMETRICA));
						// Values come in logical units of the selected font: one em is its height less the internal leading.
						int em = otm.otmTextMetrics.tmHeight - otm.otmTextMetrics.tmInternalLeading;
						if (em <= 0)
							return;
						EMSquare = (int)otm.otmEMSquare;
						FontBBox = Rectangle.FromLTRB(otm.otmrcFontBox.left * 1000 / em, otm.otmrcFontBox.top * 1000 / em,
							otm.otmrcFontBox.right * 1000 / em, otm.otmrcFontBox.bottom * 1000 / em);
						Ascent = otm.otmAscent * 1000 / em;
						DescentOrg = otm.otmDescent * 1000 / em;
						Descent = Math.Abs(DescentOrg);
						LineGap = (int)otm.otmLineGap * 1000 / em;
						// otmItalicAngle is in tenths of a degree.
						ItalicAngle = otm.otmItalicAngle / 10;
						CapHeight = (int)otm.otmsCapEmHeight * 1000 / em;
						UnderscorePosition = otm.otmsUnderscorePosition;
						UnderscoreSize = otm.otmsUnderscoreSize;
						StrikeOutPosition = otm.otmsStrikeoutPosition;
						StrikeOutSize = (int)otm.otmsStrikeoutSize;
						// The low bit of tmPitchAndFamily is set for a variable-pitch font.
						FixedPitch = (otm.otmTextMetrics.tmPitchAndFamily & 1) == 0;
						// The high nibble holds the family: FF_ROMAN 0x10, FF_SCRIPT 0x40; SYMBOL_CHARSET is 2.
						RomanFontFamily = (otm.otmTextMetrics.tmPitchAndFamily & 0xF0) == 0x10;
						ScriptFontFamily = (otm.otmTextMetrics.tmPitchAndFamily & 0xF0) == 0x40;
						UsesSymbolCharSet = otm.otmTextMetrics.tmCharSet == 2;
						TextMetricAscent = otm.otmTextMetrics.tmAscent * 1000 / em;
						FirstChar = otm.otmTextMetrics.tmFirstChar;
						LastChar = otm.otmTextMetrics.tmLastChar;
						Valid = true;
					}
					finally
					{
						Marshal.FreeHGlobal(buffer);
					}
				}
				finally
				{
					PdfUnsafe.SelectObject((IntPtr)hdc, oldFont);
				}
			}
		}
	}

	/// <summary>Metrics of a font whose tables can't be read, from the font family's design metrics.</summary>
	internal sealed class SafeOutlineMetric : OutlineMetricBase
	{
		public SafeOutlineMetric(Font font)
		{
			if (font == null)
				throw new ArgumentNullException(nameof(font));
			var family = font.FontFamily;
			var style = family.IsStyleAvailable(font.Style) ? font.Style : FontStyle.Regular;
			int em = family.GetEmHeight(style);
			if (em <= 0)
				return;
			int ascent = family.GetCellAscent(style);
			int descent = family.GetCellDescent(style);
			EMSquare = em;
			Ascent = ascent * 1000 / em;
			DescentOrg = -descent * 1000 / em;
			Descent = descent * 1000 / em;
			LineGap = Math.Max(0, family.GetLineSpacing(style) - ascent - descent) * 1000 / em;
			FontBBox = Rectangle.FromLTRB(0, Ascent, 1000, DescentOrg);
			CapHeight = 700;
			UsesSymbolCharSet = font.GdiCharSet == 2;
			FirstChar = 32;
			LastChar = 255;
			Valid = true;
		}
	}
}
