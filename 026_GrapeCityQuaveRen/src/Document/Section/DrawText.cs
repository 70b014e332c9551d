using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Pdf.Page;
using GrapeCity.QuaveRen.Rendering;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Implements an abstract canvas item class with a text layout within a 
	/// rectangular region.
	/// </summary>
	public class DrawText : CanvasItem, IBordered
	{
		private float _left;
		private float _top;
		private float _width;
		private float _height;
		/// <summary>
		/// Holds the old-format length only after reading a version below 3 file.
		/// </summary>
		private short _dataLen;
		private string _strText;

		private DrawText() : base(CanvasType.DrawText)
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawText" /> class.
		/// </summary>
		/// <param name="text">The text to display.</param>
		/// <param name="left">The distance from the parent's left edge to the left edge of the text rectangle, in inches.</param>
		/// <param name="top">The length from the parent's top edge to the top edge of the text rectangle, in inches.</param>
		/// <param name="width">The width of the control, in inches.</param>
		/// <param name="height">The height of the control, in inches.</param>
		internal DrawText(string text, float left, float top, float width, float height) : base(CanvasType.DrawText)
		{
			this._strText = text;
			this._left = left;
			this._top = top;
			this._width = width;
			this._height = height;
		}

		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		/// <returns>An identical copy of this DrawText.</returns>
		public override CanvasItem Clone()
		{
			return new DrawText(_strText, _left, _top, _width, _height);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "DrawText Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}", _left, _top, _width, _height, QuoteString(_strText));
		}
		internal static string QuoteString(string inputString)
		{
			// Null and empty input are returned unchanged.
			if (inputString == null || inputString.Length == 0)
			{
				return inputString;
			}
			// Control characters and quotes are escaped so the ToString output stays on one line.
			return inputString.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
		}

		/// <summary>
		/// Creates a DrawText from an existing stream during deserialization.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="fileVersion">The file version.</param>
		/// <returns>The DrawText created.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawText CreateRead(BinaryReader reader, short fileVersion)
		{
			var ret = new DrawText();
			ret.Read(reader, fileVersion);
			return ret;
		}

		/// <summary>
		/// Reads a drawing object from a file at the current position.
		/// </summary>
		/// <param name="reader">The object from which to read the drawing object.</param>
		/// <param name="fileVersion">Version number of the file containing the report data.</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// Skips a leading 16-bit field that Write sets to zero.
				reader.ReadInt16();

				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());

				_dataLen = reader.ReadInt16();
				// Skips the zero word Write puts between the length and the characters.
				reader.ReadInt16();

				// The stored length includes a terminator, e.g. "abc" is stored as 4; the
				// terminator is read after the text.
				var text = reader.ReadChars(_dataLen - 1);
				_strText = new string(text);
				reader.ReadInt16();
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
				_strText = reader.ReadString();
			}
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				short nTemp = 0;
				writer.Write(nTemp);
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));

				// The length includes the terminator written at the end.
				var szText = (short)(_strText.Length + 1);
				writer.Write(szText);

				writer.Write(nTemp);
				writer.Write(_strText.ToCharArray());
				writer.Write(nTemp);
			}
			else
			{
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
				writer.Write(_strText);
			}
		}

		/// <summary>
		/// The top position of this object, in inches.
		/// </summary>
		/// <returns>The top position of this object, in inches.</returns>
		public override float PageOffset()
		{	
			return _top;
		}

		///--------------------------------------------------------------------------
		/// <summary>
		/// Indicates if text from this canvasItem can be searched.
		/// </summary>
		/// <returns>Indicates if canvasItem provides the text to be searched</returns>
		///--------------------------------------------------------------------------
		internal override bool IsTextSearchable 
		{
			get 
			{ 
				return true; 
			}
		}

		internal override void Offset(float x, float y)
		{
			// Only the position moves; size stays the same.
			_left += x;
			_top += y;
		}

		///--------------------------------------------------------------------------
		/// <summary>
		/// Will initialize the text search
		/// </summary>
		/// <param name="reverse">Direction of search (forward or reverse)</param>
		///--------------------------------------------------------------------------
		internal override void SearchInit(bool reverse)
		{
			_searchText = _strText;
			if (!reverse)
				_searchOffset = 0;
			else
				_searchOffset = _strText.Length - 1;
		}

		///--------------------------------------------------------------------------
		/// <summary>
		/// Will apply the standard search highlight colors to the render
		/// context's text object.
		/// </summary>
		///--------------------------------------------------------------------------

		internal static void ApplySearchHighlightColors(
			RenderContext context,
			CanvasItem canvasItem,
			RText rtext)
		{
			System.Drawing.Color foreColor = context.ForeColor;
			System.Drawing.Color backColor = context.BackColor;
			PagesCollection pages = canvasItem.Page.Pages;
			// Without a page collection the context's own colors are used instead of the user's
			// search colors.
			if (pages != null)
			{
				UserPreferences userPreferences = pages.Document.UserPreferences;
				foreColor = userPreferences.SearchResultsForeColor;
				backColor = userPreferences.SearchResultsBackColor;
			}
			// Selection colors take background first, then foreground.
			rtext.SetSelectionColors(backColor, foreColor);
		}

		/// <summary>
		/// Text to be drawn on to the report.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text { get { return _strText; } }
		/// <summary>
		/// Describes the text layout. It specifies the size and position with a rectangle object and gets the rectangle.
		/// </summary>
		public RectangleF Bounds { get { return new RectangleF(_left, _top, _width, _height); } }
		
	}
}
