using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Interfaces;
using GrapeCity.QuaveRen.Document.Internal;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// This class details text drawing item
	/// </summary>
	/// <remarks>This interface is provided for information only and may change without notice</remarks>
	public class DrawText : CanvasItem, IBordered
	{
		private float _left;
		private float _top;
		private float _width;
		private float _height;
		/// <summary>
		/// Filled only by the legacy Read.
		/// </summary>
		private Int16 _dataLen;
		private string _strText;
		private DrawText() : base(CanvasType.DrawText)
		{
		}
		internal DrawText(string text, float left, float top, float width, float height) : base(CanvasType.DrawText)
		{
			_strText = text;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
		}
		public override CanvasItem Clone()
		{
			return new DrawText(_strText, _left, _top, _width, _height);
		}
		/// <summary>
		/// Returns a string that represents this instance
		/// </summary>
		/// <returns>A string representing the this instance</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "DrawText Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}", _left, _top, _width, _height, QuoteString(_strText));
		}

		/// <summary>
		/// Escapes CR, LF and double quotes for ToString output. For example, a"b followed by a
		/// newline becomes a\"b\n. Null and empty input are returned unchanged.
		/// </summary>
		internal static string QuoteString(string inputString)
		{
			if (inputString is null || inputString.Length == 0)
				return inputString;
			return inputString.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
		}

		/// <summary>
		/// Reads the next Text item in the reader, and populates that instance of the Text class
		/// </summary>
		/// <remarks>After using this method, the reader can be closed</remarks>
		/// <param name="reader">System.IO.BinaryReader containing the data for this Text instance</param>
		/// <param name="fileVersion">version of the file being read</param>
		/// <returns>A Text instance with a the properties set as specified by the System.IO.BinaryReader</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawText CreateRead(BinaryReader reader, Int16 fileVersion)
		{
			var text = new DrawText();
			text.Read(reader, fileVersion);
			return text;
		}
		/// <summary>
		/// The base CanvasItem data is not read here; the stream must be positioned after it.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			var i = fileVersion;
			// read values in inches or legacy twips
			if (i < 3)
			{
				// legacy action
				reader.ReadInt16();
				_left = TwipConverter.TwipsToInchesX(reader.ReadInt32());
				_top = TwipConverter.TwipsToInchesY(reader.ReadInt32());
				_width = TwipConverter.TwipsToInchesX(reader.ReadInt32());
				_height = TwipConverter.TwipsToInchesY(reader.ReadInt32());
				// now read text length and blank
				_dataLen = reader.ReadInt16();
				// ignore the blank bit
				reader.ReadInt16();
				// read the string in ascii chars
				var text = reader.ReadChars(_dataLen - 1);
				_strText = new string(text);
				// ignore the trailing blank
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
		internal override void Write(BinaryWriter writer, Int16 fileVersion)
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// write the old blank padding
				Int16 blank = 0;
				// Legacy layout: blank, four twip Int32 values, length, blank, chars, blank. Read
				// expects exactly this order.
				writer.Write(blank);
				writer.Write(TwipConverter.InchesToTwipsX(_left));
				writer.Write(TwipConverter.InchesToTwipsY(_top));
				writer.Write(TwipConverter.InchesToTwipsX(_width));
				writer.Write(TwipConverter.InchesToTwipsY(_height));
				// convert to legacy mixed char/Unicode data length
				var dataLength = (Int16)(_strText.Length + 1);
				writer.Write(dataLength);
				// write the 2 extra blanks
				writer.Write(blank);
				writer.Write(_strText.ToCharArray());
				writer.Write(blank);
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
		public override float PageOffset()
		{
			return _top;
		}

		internal override bool IsTextSearchable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Moves the item in the same inch units as Bounds; the size is unchanged.
		/// </summary>
		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

		internal override void SearchInit(bool reverse)
		{
			_searchText = _strText;
			// With empty text, a reverse search starts at -1.
			if (reverse)
				_searchOffset = _strText.Length - 1;
			else
				_searchOffset = 0;
		}

		/// <summary>
		/// Page must be set on the item. Without a Pages collection the context colors are kept;
		/// otherwise the user's search result colors are used.
		/// </summary>
		internal static void ApplySearchHighlightColors(RenderContext context, CanvasItem canvasItem, RText rtext)
		{
			var normalFore = context.ForeColor;
			var normalBack = context.BackColor;
			var pages = canvasItem.Page.Pages;
			var highlightNormalBack = normalBack;
			if (pages != null)
			{
				var userPrefs = pages.Document.UserPreferences;

				// get the search highlight colors
				normalFore = userPrefs.SearchResultsForeColor;
				highlightNormalBack = userPrefs.SearchResultsBackColor;
			}

			// set the search highlight colors
			rtext.SetSelectionColors(highlightNormalBack, normalFore);
		}

		/// <summary>
		/// The text of this item
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get
			{
				return _strText;
			}
		}
		/// <summary>
		/// The position and size of this item (in inches)
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return new RectangleF(_left, _top, _width, _height);
			}
		}
	}
}
