namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Text;
	using DataDynamics.JaldaFen.PdfEngine;

	#region Font Adapters

	/// <summary>
	/// An adapter that presents GDI font as abstract font data.
	/// </summary>
	internal sealed class GdiFontDataAdapter : FontDataAdapter
	{
		private Font _font;

		/// <summary>
		/// Creates a <see cref="GdiFontDataAdapter"/> instance corresponding to
		/// the specified GDI+ <see cref="Font"/>.
		/// </summary>
		/// <param name="font">
		/// The GDI+ font instance this adapter represents.
		/// </param>
		public GdiFontDataAdapter(Font font)
		{
			if (font == null)
				throw new ArgumentNullException(nameof(font));
			_font = font;
		}

		/// <summary>
		/// Creates a reader for the data of this font.
		/// </summary>
		public override ITtfReader CreateReader()
		{
			return new GdiTtfReader(_font);
		}

		/// <summary>
		/// Font data is read once; a non-null code page list marks it as loaded.
		/// </summary>
		protected override void CheckRetrieveFontData()
		{
			if (_codePages != null) return;

			_codePages = GetCodePages();

			_metrics = new OutlineMetric(_font);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="GdiFontDataAdapter"/>.
		/// </summary>
		public override void Dispose()
		{
			if (_font != null)
			{
				_font.Dispose();
				_font = null;
			}
		}

		/// <summary>
		/// Retrieves the code pages supported by the font associated with
		/// this adapter.
		/// </summary>
		/// <returns>
		/// A list of code pages supported by this font.
		/// </returns>
		private IList<int> GetCodePages()
		{
			List<int> cp = new List<int>();
			using (var hfont = (PdfUtil.SafeGdiObject)_font.ToHfont())
			{
				using (var g = Graphics.FromHwnd(IntPtr.Zero))
				{
					using (var hdc = new PdfUtil.SafeHdc(g))
					{
						if (IntPtr.Zero != (IntPtr)hfont && IntPtr.Zero != (IntPtr)hdc)
						{
							IntPtr holdFont = PdfUnsafe.SelectObject((IntPtr)hdc, (IntPtr)hfont);
							PdfUnsafe.FONTSIGNATURE fs;
							fs.fsCsb1 = fs.fsCsb2 = fs.fsUsb1 = fs.fsUsb2 = fs.fsUsb3 = fs.fsUsb4 = 0;
							PdfUnsafe.Win32GetTextCharsetInfo((IntPtr)hdc, ref fs, 0);
							// The previous font is selected back before the device context is
							// released.
							PdfUnsafe.SelectObject((IntPtr)hdc, holdFont);
							// Joins the two 32-bit code page masks into 64 bits; bit i maps to
							// CodePagesList[i], and entries equal to zero are skipped.
							UInt64 code = fs.fsCsb1 | ((UInt64)fs.fsCsb2) << 32;
							for (int i = 0; i < 64; i++)
							{
								if (((code & 0x1) != 0) && (int)CodePagesList[i] != 0)
								{
									cp.Add(CodePagesList[i]);
								}
								code >>= 1;
							}
						}
					}
				}
			}
			return cp.AsReadOnly();
		}
	}

	/// <summary>
	/// Adapter that provides metrics only; it has no font program and no code pages, so glyphs
	/// cannot be embedded from it.
	/// </summary>
	internal sealed class GdiSafeFontDataAdapter : FontDataAdapter
	{
		private Font _font;

		public GdiSafeFontDataAdapter(Font font)
		{
			if (font == null)
				throw new ArgumentNullException(nameof(font));
			_font = font;
		}

		/// <summary>
		/// Returns a reader that provides no font data.
		/// </summary>
		public override ITtfReader CreateReader()
		{
			return NullTtfReader.Instance;
		}

		protected override void CheckRetrieveFontData()
		{
			_codePages = new int[0];
			_metrics = new SafeOutlineMetric(_font);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="GdiSafeFontDataAdapter"/>.
		/// </summary>
		public override void Dispose()
		{
			if (_font != null)
			{
				_font.Dispose();
				_font = null;
			}
		}
	}

	#endregion
}
