using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Style;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// A spreadsheet workbook: its sheets and the tables they share (fonts, number formats, cell
	/// formats, colours, strings, pictures), saved as an Excel 97 (BIFF8) or Excel 95 file, or as
	/// Open XML (.xlsx).
	/// </summary>
	public partial class Workbook
	{
		/// <summary>Cell formats keep colours in 7 bits, so the colour table holds 128 entries.</summary>
		private const int MaxColors = 128;

		/// <summary>Font colour index of the "automatic" (window text) colour.</summary>
		internal const ushort AutomaticColorIndex = 0x7FFF;

		private readonly List<COLORREF> _colors = new List<COLORREF>(ColorStuff.biff8ColorPalette);
		private readonly ExcelBuiltInStyles _builtInStyles = new ExcelBuiltInStyles();
		private float _pixelsPerChar = -1;

		public Workbook()
		{
			this.FileFormat = FileFormat.Xls;
			this.UseCompression = true;
			this.Sheets = new DDSheets(this);
			this.Security = new DDSecurity();
			this.m_fonts = new ExcelFonts();
			this.m_fonts.Init();
			this.m_formats = new NumberFormats();
			this.m_formats.Init();
			this.XFRecords = new XFRecords(this);
			this.XFRecords.AddDefaults();
			this._builtInStyles.AddDefaults();
		}

		/// <summary>Sheets of the workbook, in tab order.</summary>
		public DDSheets Sheets { get; private set; }

		/// <summary>Passwords and file sharing options.</summary>
		public DDSecurity Security { get; private set; }

		/// <summary>File format that <see cref="Save(Stream)"/> writes.</summary>
		public FileFormat FileFormat { get; set; }

		/// <summary>Name saved as the last author; empty gives the library's name.</summary>
		public string Author { get; set; }

		/// <summary>Base of the names that <see cref="DDSheets.AddNew"/> gives ("Sheet" when empty).</summary>
		public string SheetName { get; set; }

		/// <summary>
		/// Measures text (the text, its font, the width to wrap in, in pixels) when rows size
		/// themselves to their cells; GDI+ measures when it is not set.
		/// </summary>
		public Func<string, Font, int, SizeF> MeasureString { get; set; }

		/// <summary>Whether the Open XML package parts are compressed.</summary>
		public bool UseCompression { get; set; }

		public bool ProtectWorkbookWindows { get; set; }

		public bool ProtectWorkBookStructure { get; set; }

		/// <summary>Password that protects the workbook's windows and structure.</summary>
		public string ProtectWorkbookPassword { get; set; }

		/// <summary>Whether the Excel 97 file marks itself as a double stream file (DSF record).</summary>
		internal bool WriteDoubleStreamFileRec { get; set; }

		/// <summary>Stream position of the globals' BOF, the base of the sheets' DBCell offsets.</summary>
		internal long WorkBookGlobalsBOFOffset { get; set; }

		internal ExcelFonts m_fonts;

		internal NumberFormats m_formats;

		internal XFRecords XFRecords { get; private set; }

		internal SharedStrings SharedStrings { get; } = new SharedStrings();

		/// <summary>First index of each cell format record, shared by the workbook's XF lists.</summary>
		internal Dictionary<XFRecord8, int> r_dictionary = new Dictionary<XFRecord8, int>();

		internal NoRepeatList<Fill> Fills { get; } = new NoRepeatList<Fill>();

		internal NoRepeatList<CellBorder> Borders { get; } = new NoRepeatList<CellBorder>();

		/// <summary>Pictures of all sheets by checksum, filled while the drawing group is written.</summary>
		internal CMapCRC mapCRC = new CMapCRC();

		/// <summary>Colours of the PALETTE record; empty when the default palette serves.</summary>
		internal List<COLORREF> m_paletteColors = new List<COLORREF>();

		/// <summary>Palette position of each colour index, set when the workbook is saved.</summary>
		internal ushort[] ColorTranslationTable { get; private set; }

		/// <summary>Written position of each cell format record, set when the workbook is saved.</summary>
		internal ushort[] UniqueXfIndexList { get; private set; }

		/// <summary>Average width in pixels of a digit of the default font, for column widths.</summary>
		internal float PixelsPerChar
		{
			get
			{
				if (this._pixelsPerChar < 0)
				{
					ExcelFont font = this.m_fonts.Items[0];
					using (var gdiFont = new Font(font.lfFaceName, (float)(font.lfHeight * 0.05), GraphicsUnit.Point))
					using (var bmp = new Bitmap(1, 1))
					using (Graphics graphics = Graphics.FromImage(bmp))
					{
						graphics.PageUnit = GraphicsUnit.Pixel;
						SizeF size = graphics.MeasureString("01234567", gdiFont);
						// Whole pixels per digit, less the margin GDI+ adds around a string.
						this._pixelsPerChar = (float)Math.Ceiling(size.Width / 8) - 2;
					}
				}

				return this._pixelsPerChar;
			}
		}

		/// <summary>Saves the workbook to a file in <see cref="FileFormat"/>.</summary>
		public void Save(string path)
		{
			using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				this.Save(stream);
			}
		}

		/// <summary>Saves the workbook to a stream in <see cref="FileFormat"/>.</summary>
		public void Save(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (this.Sheets.Count == 0)
			{
				throw new NoDDSheetsException();
			}

			string password = this.Security.Password;
			if (!string.IsNullOrEmpty(password) && password.Length > SpreadUtility.GetMaxPasswordLength(this.FileFormat))
			{
				throw new InvalidPasswordException();
			}

			this.UniqueXfIndexList = new ushort[this.XFRecords.Count];
			this.XFRecords.CompactAndPatch(this.UniqueXfIndexList, this.FileFormat);
			this.BuildPalette();

			IExport export = this.FileFormat == FileFormat.Xlsx
				? (IExport)new OpenXmlExport()
				: new BiffExport();
			export.Export(this, stream);
		}

		/// <summary>Built-in cell styles written as STYLE records.</summary>
		internal IEnumerable<BiffStyle> GetBuiltInStyles()
		{
			return this._builtInStyles.Styles;
		}

		/// <summary>Colour of an index of the colour table; black for the automatic colour.</summary>
		internal COLORREF GetColor(ushort index)
		{
			return index < this._colors.Count ? this._colors[index] : ColorStuff.BIFFCOLOR_BLACK;
		}

		/// <summary>
		/// Index of a colour in the colour table. A new colour is added while the table has room,
		/// then the nearest colour in it stands in.
		/// </summary>
		internal ushort AddColor(COLORREF color)
		{
			int index = this._colors.IndexOf(color);
			if (index >= 0)
			{
				return (ushort)index;
			}

			if (this._colors.Count < MaxColors)
			{
				this._colors.Add(color);
				return (ushort)(this._colors.Count - 1);
			}

			return (ushort)Nearest(this._colors, color);
		}

		/// <summary>
		/// Fills the PALETTE record and the colour translation table. The default palette serves
		/// while only its colours exist; otherwise the colours in use take the palette's 56 slots
		/// (the rest of them fall to the nearest slot) and the default colours fill what is left.
		/// </summary>
		private void BuildPalette()
		{
			int count = this._colors.Count;
			var table = new ushort[count];
			this.m_paletteColors = new List<COLORREF>();
			if (count <= ColorStuff.STDCOLOR_COUNT)
			{
				for (int i = 0; i < count; i++)
				{
					table[i] = (ushort)i;
				}

				this.ColorTranslationTable = table;
				return;
			}

			var used = new SortedSet<int>();
			foreach (XFRecord8 xf in this.XFRecords.UniqueXfs)
			{
				used.Add(xf.leftBorderColor);
				used.Add(xf.rightBorderColor);
				used.Add(xf.topBorderColor);
				used.Add(xf.bottomBorderColor);
				used.Add(xf.icvDiag);
				used.Add(xf.fillForeColor);
				used.Add(xf.fillBackColor);
			}

			foreach (ExcelFont font in this.m_fonts.Items)
			{
				if (font.colorIndex != AutomaticColorIndex)
				{
					used.Add(font.colorIndex);
				}
			}

			foreach (DDSheet sheet in this.Sheets)
			{
				foreach (OBJ_line line in sheet.m_linelist)
				{
					used.Add(line.colorIndex);
				}
			}

			var palette = this.m_paletteColors;
			var overflow = new List<int>();
			foreach (int index in used)
			{
				if (index >= count)
				{
					continue;
				}

				int slot = palette.IndexOf(this._colors[index]);
				if (slot < 0 && palette.Count < ColorStuff.STDCOLOR_COUNT)
				{
					palette.Add(this._colors[index]);
					slot = palette.Count - 1;
				}

				if (slot < 0)
				{
					overflow.Add(index);
				}
				else
				{
					table[index] = (ushort)slot;
				}
			}

			foreach (COLORREF color in ColorStuff.biff8ColorPalette)
			{
				if (palette.Count == ColorStuff.STDCOLOR_COUNT)
				{
					break;
				}

				if (!palette.Contains(color))
				{
					palette.Add(color);
				}
			}

			foreach (int index in overflow)
			{
				table[index] = (ushort)Nearest(palette, this._colors[index]);
			}

			this.ColorTranslationTable = table;
		}

		private static int Nearest(IList<COLORREF> colors, COLORREF color)
		{
			double l = 0, a = 0, b = 0;
			ColorStuff.GetLabFromRGB(color, ref l, ref a, ref b);
			int best = 0;
			double bestDistance = double.MaxValue;
			for (int i = 0; i < colors.Count; i++)
			{
				double distance = ColorStuff.ColorDifference(l, a, b, colors[i]);
				if (distance < bestDistance)
				{
					best = i;
					bestDistance = distance;
				}
			}

			return best;
		}

		#region Drawing objects (pictures and lines) of all sheets

		/// <summary>Number of pictures in all sheets.</summary>
		internal int GetSheetsmetaCount()
		{
			int count = 0;
			foreach (DDSheet sheet in this.Sheets)
			{
				count += sheet.imagesList.Count;
			}

			return count;
		}

		/// <summary>Picture at a position counted over all sheets in order.</summary>
		internal OBJImage GetOBJImageAt(int index)
		{
			foreach (DDSheet sheet in this.Sheets)
			{
				if (index < sheet.imagesList.Count)
				{
					return sheet.imagesList[index];
				}

				index -= sheet.imagesList.Count;
			}

			throw new ArgumentOutOfRangeException("index");
		}

		/// <summary>Number of pictures and lines in all sheets.</summary>
		internal int GetSheetslinemetaCount()
		{
			int count = 0;
			foreach (DDSheet sheet in this.Sheets)
			{
				count += sheet.CountMSOObj();
			}

			return count;
		}

		/// <summary>Number of sheets that hold drawing objects (each is one drawing group).</summary>
		internal int GetCountofSheetswithOBJ_metasorOBJ_lines()
		{
			return this.DrawingSheets().Count;
		}

		/// <summary>Number of drawing objects of the last sheet that has any.</summary>
		internal int getNumberofOBJ_metasandOBJ_linesOnLastSheetWithOBJ_metasandOBJ_lines()
		{
			List<DDSheet> sheets = this.DrawingSheets();
			return sheets.Count == 0 ? 0 : sheets[sheets.Count - 1].CountMSOObj();
		}

		/// <summary>Drawing group ID (1-based) of a sheet; 0 when the sheet has no drawing objects.</summary>
		internal int GetGroupIDFromSheetPtr(DDSheet sheet)
		{
			return this.DrawingSheets().IndexOf(sheet) + 1;
		}

		/// <summary>Last shape ID used in a drawing group: the number of its sheet's objects.</summary>
		internal int GetChildSpidFromGroupSpid(int groupId)
		{
			List<DDSheet> sheets = this.DrawingSheets();
			return groupId >= 1 && groupId <= sheets.Count ? sheets[groupId - 1].CountMSOObj() : 0;
		}

		/// <summary>Number of pictures in the workbook whose checksum is the given one.</summary>
		internal uint GetRefCount(byte[] crc)
		{
			uint count = 0;
			foreach (DDSheet sheet in this.Sheets)
			{
				foreach (OBJImage image in sheet.imagesList)
				{
					if (CMapCRC.CompareBytes(image.GetCRC(), crc))
					{
						count++;
					}
				}
			}

			return count;
		}

		private List<DDSheet> DrawingSheets()
		{
			var sheets = new List<DDSheet>();
			foreach (DDSheet sheet in this.Sheets)
			{
				if (sheet.CountMSOObj() != 0)
				{
					sheets.Add(sheet);
				}
			}

			return sheets;
		}

		#endregion
	}
}
