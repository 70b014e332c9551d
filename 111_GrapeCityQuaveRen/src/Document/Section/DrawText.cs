/*
 * A text box item on a canvas page that stores left, top, width and height in inches plus its
 * text, and serializes them in two layouts. Files below version 3 store coordinates as integer
 * twips converted through Globals, with length-prefixed character data; later versions store raw
 * floats and a length-prefixed string. Read does not consume the base header that Write emits
 * first, so the caller has to read it before calling Read, and both must mirror each other field
 * for field.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class DrawText: CanvasItem, IBordered
	{
		float _left;
		float _top;
		float _width;
		float _height;
		short _dataLen;
		string _strText;

		/// <summary>
		/// Used only by CreateRead, which fills every field through Read.
		/// </summary>
		DrawText():
			base(CanvasType.DrawText)
		{
		}

		internal DrawText(string text, float left, float top, float width, float height):
			base(CanvasType.DrawText)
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

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "DrawText Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}", _left, _top, _width, _height, QuoteString(_strText));
		}

		internal static string QuoteString(string inputString)
		{
			// Null and empty input come back unchanged; otherwise CR, LF and double quotes are
			// escaped so ToString output stays on one line.
			if (inputString == null || inputString.Length == 0)
				return inputString;
			return inputString.Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawText CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawText result = new DrawText(); 
			result.Read(reader, fileVersion); 
			return result; 
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Old layout: size short, four twip ints, data length, a file-size short, the text,
			// then a two-byte terminator.
			if (fileVersion < 3)
			{
				// will have to update when we no longer support backward compatibility with
				// 1.x formatted visuals
				reader.ReadInt16();		// skip the size
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				_dataLen = reader.ReadInt16();
				reader.ReadInt16();  // file size
				// The stored length counts the terminator, so one less character is read; "Hi" is
				// stored with length 3 and read back as 2 chars.
				char[] achText = reader.ReadChars(_dataLen - 1);
				reader.ReadInt16();  // null-termination -- unnecessary for us, but file was written this way
				_strText = new string(achText);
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
			base.Write (writer, fileVersion);

			if (fileVersion < 3)
			{
				// will have to update when we no longer support backward compatibility with
				// 1.x formatted visuals
				short nSize = 0;
				// The zero short fills the size slot that Read skips; the same value fills the
				// file-size slot and the terminator below.
				writer.Write(nSize);
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
				// The length includes the terminator written at the end, matching dataLen - 1 in
				// Read.
				short dataLen = (short)(_strText.Length + 1);
				writer.Write(dataLen);

				writer.Write(nSize);
				writer.Write(_strText.ToCharArray());
				writer.Write(nSize);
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

		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

		internal override void SearchInit(bool reverse)
		{
			_searchText = _strText;
			if (reverse == false)
			{
				_searchOffset = 0;
			}
			else
			{
				// Reverse search starts at the last character; for empty text this is -1.
				_searchOffset = _strText.Length - 1;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}

		public RectangleF Bounds
		{
			get { return new RectangleF(_left, _top, _width, _height); }
		}


	}
}
