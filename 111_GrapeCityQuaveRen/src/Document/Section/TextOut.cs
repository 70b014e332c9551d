/*
 * A text item placed at a single point, with no box size, that serializes its position and text.
 * Before version 3 the position is stored as integer twips and the text as a length-prefixed
 * character run ending in a '\0' char; later versions store two floats and a string. Read and
 * Write mirror each other, and the base header is read outside Read.
 */
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class TextOut: CanvasItem
	{
		float m_fX;
		float m_fY;
		/// <summary>
		/// Set only by an old-layout Read; Write computes its own length.
		/// </summary>
		short m_nTextLen;
		string _strText;

		private TextOut():base(CanvasType.TextOut)
		{
		}

		internal TextOut(string strText, float left, float top):base(CanvasType.TextOut)
		{
			m_fX = left;
			m_fY = top;
			_strText = strText;
		}

		public override CanvasItem Clone()
		{
			return new TextOut(_strText, m_fX, m_fY);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "TextOut X: {0:0.0000} Y: {1:0.0000} Text: {2}", m_fX, m_fY, DrawText.QuoteString(_strText)); 
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextOut CreateRead(BinaryReader reader, short fileVersion)
		{
			TextOut result = new TextOut(); 
			result.Read(reader, fileVersion); 
			return result; 
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// Old layout: size short, X and Y twips, text length, a file-size short, the text,
				// then a terminator char.
				reader.ReadInt16();		// skip the size
				m_fX = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fY = Globals.TwipsToInchesY(reader.ReadInt32());
				m_nTextLen = reader.ReadInt16();
				reader.ReadInt16();  // file size
				// The length includes the terminator, so "Hi" stored as 3 reads 2 chars, then
				// ReadChar takes the '\0'.
				char[] achText = reader.ReadChars(m_nTextLen - 1);
				reader.ReadChar();  // null-termination -- unnecessary for us, but file was written this way
				_strText = new string(achText);
			}
			else
			{
				m_fX = reader.ReadSingle();
				m_fY = reader.ReadSingle();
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
				writer.Write(nSize);
				writer.Write(Globals.InchesToTwipsX(m_fX));
				writer.Write(Globals.InchesToTwipsY(m_fY));
				// The length counts the terminator char written after the text, as Read expects.
				short textLen = (short)(_strText.Length + 1);
				writer.Write(textLen);
				// This zero fills the file-size slot that Read skips.
				writer.Write(nSize);
				writer.Write(_strText.ToCharArray());
				writer.Write('\0');
			}
			else
			{
				writer.Write(m_fX);
				writer.Write(m_fY);
				writer.Write(_strText);
			}
		}

		public override float PageOffset()
		{
			// Returns the top, like the other items.
			return m_fY;
		}
		internal override bool IsTextSearchable
		{
			get
			{
				return true;
			}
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
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PointF Location
		{
			get
			{
				return new PointF(m_fX, m_fY);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float X
		{
			get
			{
				return m_fX;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float Y
		{
			get
			{
				return m_fY;
			}
		}


	} // end of GrapeCity.QuaveRen.Document.Section.TextOut class.
} // end of GrapeCity.QuaveRen.Document.Section namespace.
