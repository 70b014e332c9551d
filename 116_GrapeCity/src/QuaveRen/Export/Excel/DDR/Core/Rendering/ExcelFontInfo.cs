/*
 * Holds a report item's font settings as a mutable value type whose properties simply read and
 * write private fields, with no checks, so any size or font name, including null, is stored as
 * given.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	/// <summary>
	/// Holds report item's font info.
	/// </summary>
	internal struct ExcelFontInfo
	{
		private bool _bold;
		private bool _italic;
		private bool _strikethrough;
		private bool _underline;
		private bool _doubleUnderline;
		private Color _color;
		/// <summary>
		/// Holds a font family name, as the "Arial" default shows, despite the property being
		/// called FontStyle.
		/// </summary>
		private string _fontStyle;
		private double _size;

		/// <summary>
		/// Creates a new instance with the default values.
		/// </summary>
		public ExcelFontInfo()
		{
			// These defaults apply only through new ExcelFontInfo(); default(ExcelFontInfo) and
			// array elements skip this constructor, leaving the color empty, the font name null
			// and the size 0.
			_bold = false;
			_italic = false;
			_strikethrough = false;
			_underline = false;
			_doubleUnderline = false;
			_color = Color.Black;
			_fontStyle = "Arial";
			_size = 10;
		}
		
		public bool Bold { 
			get => _bold;
			set
			{
				_bold = value;
			}
		}
		public bool Italic
		{
			get => _italic;
			set
			{
				_italic = value;
			}
		}
		public bool Strikethrough
		{
			get => _strikethrough;
			set
			{
				_strikethrough = value;
			}
		}
		public bool Underline
		{
			get => _underline;
			set
			{
				_underline = value;
			}
		}
		public bool DoubleUnderline
		{
			get => _doubleUnderline;
			set
			{
				_doubleUnderline = value;
			}
		}

		public Color Color
		{
			get => _color;
			set
			{
				_color = value;
			}
		}
		public string FontStyle
		{
			get => _fontStyle;
			set
			{
				_fontStyle = value;
			}
		}

		public double Size
		{
			get => _size;
			set
			{
				_size = value;
			}
		}

	}
}
