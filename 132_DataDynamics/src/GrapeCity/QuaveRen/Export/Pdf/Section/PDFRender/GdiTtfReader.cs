/*
 * Reads raw TrueType tables for a GDI+ Font by selecting its HFONT into the HDC of a 1×1 bitmap's
 * Graphics and calling GDI GetFontData. The constructor acquires the handles and checks that data
 * is readable, retrying with another character set if not, and throws if the font stays
 * unreadable. Dispose restores the original font and releases the handles. Table reads use the HDC
 * set up in the constructor, so they must come before Dispose. Tables parses the font's table
 * directory once and caches it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DataDynamics.JaldaFen.PdfEngine;
using static DataDynamics.JaldaFen.PdfEngine.PdfUtil;
using DataDynamics.JaldaFen.Ttf;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	internal sealed class GdiTtfReader : ITtfReader, IDisposable
	{
		private readonly Bitmap _bitmap;
		private readonly Graphics _refGraphics;
		private readonly IntPtr _hdc;
		private readonly IntPtr _oldFont;
		private readonly IntPtr _cachedFont;
		private readonly SafeGdiObject _hFontPtr;
		private bool _disposed;
		private IList<TableEntry> _tables;

		public GdiTtfReader(Font font)
		{
			_hFontPtr = (SafeGdiObject)font.ToHfont();
			_bitmap = new Bitmap(1, 1);
			_refGraphics = Graphics.FromImage(_bitmap);
			_hdc = _refGraphics.GetHdc();
			// The previously selected font is kept so that Dispose can reselect it before the HDC
			// is released.
			_oldFont = PdfUnsafe.SelectObject(_hdc, (IntPtr)_hFontPtr);
			CheckCanReadData(_hdc, font, out _cachedFont);
		}

		private void CheckCanReadData(IntPtr hdc, Font font, out IntPtr newFont)
		{
			newFont = IntPtr.Zero;
			// A zero-length query for table 0 probes whether any font data is available, and
			// uint.MaxValue signals failure.
			if (PdfUnsafe.GetFontDataSize(hdc, 0, 0, IntPtr.Zero, 0) == uint.MaxValue)
			{
				PdfUnsafe.LOGFONT logfont = new PdfUnsafe.LOGFONT();
				font.ToLogFont(logfont, _refGraphics);
				// Only a logical font whose charset is 2 is retried, recreated with charset 1. The
				// recreated handle stays selected and is deleted in Dispose.
				if (logfont.lfCharSet == 2)
				{
					logfont.lfCharSet = 1;
					newFont = PdfUnsafe.CreateFontIndirect(logfont);
					if(newFont != IntPtr.Zero)
					{
						PdfUnsafe.SelectObject(hdc, newFont);
						if (PdfUnsafe.GetFontDataSize(hdc, 0, 0, IntPtr.Zero, 0) != uint.MaxValue)
						{
							return;
						}
					}
				}
				// Reached when the font is unreadable after the retry, or when no retry applies.
				if(string.IsNullOrEmpty(font.Name))
					throw new InvalidOperationException("Cannot read the file");
				throw new InvalidOperationException("Cannot read the file for font: " + font.Name);
			}
		}

		public void Dispose()
		{
			if (!_disposed)
			{
				_disposed = true;

				// The old font is reselected before ReleaseHdc, and the replacement font is
				// deleted only after the Graphics is disposed.
				if ((IntPtr)_hFontPtr != IntPtr.Zero)
				{
					PdfUnsafe.SelectObject(_hdc, _oldFont);
					_refGraphics.ReleaseHdc(_hdc);
					_refGraphics.Dispose();
					_hFontPtr.Dispose();
					if(_cachedFont != IntPtr.Zero)
						PdfUnsafe.DeleteObject(_cachedFont);
					_bitmap.Dispose();
				}
			}
		}

		public byte[] ReadTable(TtfTableId tableId)
		{
			var size = PdfUnsafe.GetFontDataSize(_hdc, (int)tableId, 0, IntPtr.Zero, 0);

			// A missing table gives null. A size above int.MaxValue makes the checked cast throw
			// OverflowException.
			return size == uint.MaxValue ? null : ReadTable(tableId, 0, checked((int)size));
		}

		public byte[] ReadTable(TtfTableId tableId, int offset, int len)
		{
			// A zero length returns an empty array without calling GDI, while a failed read
			// throws.
			if (len == 0)
				return new byte[0];
			var data = new byte[len];
			if (PdfUnsafe.GetFontData(_hdc, (int)tableId, offset, data, len) == uint.MaxValue)
				throw new InvalidOperationException("Failed to read font data");
			return data;
		}

		public IList<TableEntry> Tables
		{
			get
			{
				if (_tables != null)
					return _tables;
				// Header size = 12 bytes
				byte[] header = ReadTable(TtfTableId.All, 0, 12);
				if (header.Length != 12)
					throw new ArgumentException("Invalid file format");
				// The first 4 bytes must be the TrueType version 1.0 value 0x10000, and the table
				// count is at offset 4.
				if (Mot.GetLONG(header, 0) != 0x10000) // Check signature (4 byte)
					throw new ArgumentException("Invalid file format (signature)");
				ushort numTables = Mot.GetUSHORT(header, 4);
				// read catalog header
				byte[] catalog = ReadTable(TtfTableId.All, 12, numTables * 16);
				// check for data
				if (numTables * 16 != catalog.Length)
					throw new ArgumentException("Invalid file format (tables catalog)");

				// Initialize tables catalog
				List<TableEntry> tables = new List<TableEntry>();
				// Directory entries are 16 bytes each and start at offset 12. For example, 10
				// tables means 160 bytes read from offset 12.
				for (int i = 0; i < numTables; i++)
				{
					// Catalog entry size = 16 bytes
					TableEntry entry = new TableEntry(catalog, i * 16);
					tables.Add(entry);
				}
				return _tables = tables.AsReadOnly();
			}
		}
	}
}
