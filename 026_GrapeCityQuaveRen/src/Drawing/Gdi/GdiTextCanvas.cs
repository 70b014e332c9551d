using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Draws one line of text with Windows GDI (gdi32) on the device context of a GDI+ Graphics:
	/// used for right-to-left text, character spacing and justification, which GDI+ does not draw.
	/// The device context's state is saved when the canvas is made and restored by Dispose.
	/// </summary>
	internal sealed class GdiTextCanvas : IDisposable
	{
		internal enum MapModes
		{
			MM_TEXT = 1
		}

		internal enum BkModes
		{
			TRANSPARENT = 1,
			OPAQUE = 2
		}

		/// <summary>
		/// Same order as RText.Justify, which is cast to it.
		/// </summary>
		internal enum Justify
		{
			None,
			Justify,
			JustifyDistribute
		}

		private const int ETO_OPAQUE = 2;
		private const int ETO_CLIPPED = 4;
		private const uint TA_CENTER = 6;
		private const uint TA_RIGHT = 2;

		private readonly Graphics _graphics;
		private readonly IntPtr _hdc;
		private readonly int _savedState;
		private Font _font;
		private float _angle;
		private IntPtr _hfont;
		private int _selectionStart;
		private int _selectionLength;
		private Color _selectionBackColor;
		private Color _selectionForeColor;

		public GdiTextCanvas(Graphics graphics, bool printing)
		{
			_graphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
			_hdc = graphics.GetHdc();
			_savedState = SaveDC(_hdc);
		}

		public MapModes MapMode
		{
			get => (MapModes)GetMapMode(_hdc);
			set => SetMapMode(_hdc, (int)value);
		}

		public Color TextColor
		{
			get => FromColorRef(GetTextColor(_hdc));
			set => SetTextColor(_hdc, ToColorRef(value));
		}

		/// <summary>
		/// Extra space between characters, in logical units.
		/// </summary>
		public float CharacterSpacing
		{
			get => GetTextCharacterExtra(_hdc);
			set => SetTextCharacterExtra(_hdc, (int)value);
		}

		public BkModes BkMode
		{
			get => (BkModes)GetBkMode(_hdc);
			set => SetBkMode(_hdc, (int)value);
		}

		public uint Align
		{
			get => GetTextAlign(_hdc);
			set => SetTextAlign(_hdc, value);
		}

		/// <summary>
		/// Escapement of the text in tenths of a degree.
		/// </summary>
		public float Angle
		{
			get => _angle;
			set
			{
				_angle = value;
				if (_font != null)
					SelectFont();
			}
		}

		public Justify TxtJustify { get; set; }

		public RectangleF Clip
		{
			set => IntersectClipRect(_hdc, (int)value.Left, (int)value.Top, (int)Math.Ceiling(value.Right), (int)Math.Ceiling(value.Bottom));
		}

		public void SetFont(Font font)
		{
			_font = font ?? throw new ArgumentNullException(nameof(font));
			SelectFont();
		}

		public void SetBackColor(Color color) => SetBkColor(_hdc, ToColorRef(color));

		/// <summary>
		/// Characters drawn with their own colours over an opaque background.
		/// </summary>
		public void SetSelection(int start, int length, Color backColor, Color foreColor)
		{
			_selectionStart = start;
			_selectionLength = length;
			_selectionBackColor = backColor;
			_selectionForeColor = foreColor;
		}

		/// <summary>
		/// Draws the line at x (placed by the text alignment) and top y; justified text spreads the
		/// width left over in size among its spaces.
		/// </summary>
		public void DrawString(int x, float y, Size size, string text)
		{
			if (string.IsNullOrEmpty(text))
				return;
			int breaks = 0;
			foreach (var c in text)
				if (c == ' ')
					breaks++;
			if (TxtJustify != Justify.None && breaks > 0)
			{
				var extra = size.Width - Measure(text).Width;
				if (extra > 0)
					SetTextJustification(_hdc, extra, breaks);
			}
			ExtTextOut(_hdc, x, (int)y, 0, IntPtr.Zero, text, text.Length, IntPtr.Zero);
			SetTextJustification(_hdc, 0, 0);

			if (_selectionLength <= 0 || _selectionStart >= text.Length)
				return;
			var length = Math.Min(_selectionLength, text.Length - _selectionStart);
			var align = Align;
			var full = Measure(text).Width;
			var start = (align & TA_CENTER) == TA_CENTER ? x - full / 2 : (align & TA_RIGHT) == TA_RIGHT ? x - full : x;
			var selected = text.Substring(_selectionStart, length);
			var oldColor = TextColor;
			var oldMode = BkMode;
			SetTextAlign(_hdc, align & ~TA_CENTER);
			TextColor = _selectionForeColor;
			SetBackColor(_selectionBackColor);
			BkMode = BkModes.OPAQUE;
			ExtTextOut(_hdc, start + Measure(text.Substring(0, _selectionStart)).Width, (int)y, ETO_OPAQUE, IntPtr.Zero, selected, selected.Length, IntPtr.Zero);
			SetTextAlign(_hdc, align);
			TextColor = oldColor;
			BkMode = oldMode;
		}

		/// <summary>
		/// Splits total into parts whole numbers that differ by at most one and add up to total,
		/// the larger ones first: SplitTo(7, 3) gives 3, 2, 2.
		/// </summary>
		public static IEnumerable<int> SplitTo(int total, int parts)
		{
			if (parts <= 0)
				yield break;
			var share = total / parts;
			var rest = total % parts;
			for (var i = 0; i < parts; i++)
				yield return share + (i < rest ? 1 : 0);
		}

		public void Dispose()
		{
			RestoreDC(_hdc, _savedState);
			if (_hfont != IntPtr.Zero)
				DeleteObject(_hfont);
			_hfont = IntPtr.Zero;
			_graphics.ReleaseHdc(_hdc);
		}

		private Size Measure(string text)
		{
			GetTextExtentPoint32(_hdc, text, text.Length, out var size);
			return new Size(size.cx, size.cy);
		}

		private void SelectFont()
		{
			var logFont = new LOGFONT();
			_font.ToLogFont(logFont, _graphics);
			logFont.lfEscapement = logFont.lfOrientation = (int)_angle;
			var created = CreateFontIndirect(logFont);
			SelectObject(_hdc, created);
			if (_hfont != IntPtr.Zero)
				DeleteObject(_hfont);
			_hfont = created;
		}

		private static int ToColorRef(Color color) => color.R | (color.G << 8) | (color.B << 16);

		private static Color FromColorRef(int colorRef) => Color.FromArgb(colorRef & 0xFF, (colorRef >> 8) & 0xFF, (colorRef >> 16) & 0xFF);

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private sealed class LOGFONT
		{
			public int lfHeight;
			public int lfWidth;
			public int lfEscapement;
			public int lfOrientation;
			public int lfWeight;
			public byte lfItalic;
			public byte lfUnderline;
			public byte lfStrikeOut;
			public byte lfCharSet;
			public byte lfOutPrecision;
			public byte lfClipPrecision;
			public byte lfQuality;
			public byte lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SIZE
		{
			public int cx;
			public int cy;
		}

		[DllImport("gdi32.dll")] private static extern int SaveDC(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern bool RestoreDC(IntPtr hdc, int savedDC);
		[DllImport("gdi32.dll")] private static extern int GetMapMode(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern int SetMapMode(IntPtr hdc, int mode);
		[DllImport("gdi32.dll")] private static extern int GetTextColor(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern int SetTextColor(IntPtr hdc, int color);
		[DllImport("gdi32.dll")] private static extern int SetBkColor(IntPtr hdc, int color);
		[DllImport("gdi32.dll")] private static extern int GetTextCharacterExtra(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern int SetTextCharacterExtra(IntPtr hdc, int extra);
		[DllImport("gdi32.dll")] private static extern int GetBkMode(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern int SetBkMode(IntPtr hdc, int mode);
		[DllImport("gdi32.dll")] private static extern uint GetTextAlign(IntPtr hdc);
		[DllImport("gdi32.dll")] private static extern uint SetTextAlign(IntPtr hdc, uint align);
		[DllImport("gdi32.dll")] private static extern int IntersectClipRect(IntPtr hdc, int left, int top, int right, int bottom);
		[DllImport("gdi32.dll")] private static extern bool SetTextJustification(IntPtr hdc, int extra, int count);
		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "ExtTextOutW")]
		private static extern bool ExtTextOut(IntPtr hdc, int x, int y, int options, IntPtr rect, string text, int count, IntPtr dx);
		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetTextExtentPoint32W")]
		private static extern bool GetTextExtentPoint32(IntPtr hdc, string text, int count, out SIZE size);
		[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "CreateFontIndirectW")]
		private static extern IntPtr CreateFontIndirect([In] LOGFONT logFont);
		[DllImport("gdi32.dll")] private static extern IntPtr SelectObject(IntPtr hdc, IntPtr obj);
		[DllImport("gdi32.dll")] private static extern bool DeleteObject(IntPtr obj);
	}

	internal static class RtlTextExtensions
	{
		/// <summary>
		/// True when the text holds a right-to-left letter (Hebrew, Arabic, Syriac, Thaana, N'Ko
		/// and their presentation forms) or a right-to-left mark or embedding.
		/// </summary>
		public static bool HasRTLChars(this string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			foreach (var c in text)
			{
				if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF')
					|| c == '\u200F' || c == '\u202B' || c == '\u202E')
					return true;
			}
			return false;
		}
	}
}
