using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// A positioned run of text. Positions are kept in inches and written in one of two layouts,
	/// depending on the file version.
	/// </summary>
	public class TextOut : CanvasItem
	{
		private float	m_fX;
		private float	m_fY;
		private short	m_nTextLen;
		private string  _strText;

		/// <summary>
		/// Used only by CreateRead, which fills the fields through Read.
		/// </summary>
		private TextOut() : base(CanvasType.TextOut)
		{
		}

		internal TextOut(string strText, float left, float top) : base(CanvasType.TextOut)
		{
			m_fX = left;
			m_fY = top;
			_strText = strText;
		}

		/// <summary>
		/// Creates a new canvas item that has the same characteristics as the canvas item.
		/// </summary>
		/// <returns>New canvas object</returns>
		public override CanvasItem Clone()
		{
			return new TextOut(_strText, m_fX, m_fY);
		}

		/// <summary>
		/// Builds a meaningful string representation of the TextOut calling parameters.
		/// </summary>
		/// <returns>String representation of the canvas item</returns>
		public override string ToString()
		{
			// Invariant culture keeps '.' as the separator. X of 1.5 prints as 1.5000.
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "TextOut X: {0:0.0000} Y: {1:0.0000} Text: {2}", m_fX, m_fY, DrawText.QuoteString(_strText));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextOut CreateRead(BinaryReader reader, short fileVersion)
		{
			TextOut to = new TextOut();
			to.Read (reader, fileVersion);
			return to;
		}

		/// <summary>
		/// Inflates the canvas item.
		/// </summary>
		/// <param name="reader">Binary reader</param>
		/// <param name="fileVersion">File version</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// Skips the 16-bit field that Write fills with zero.
				reader.ReadInt16();

				m_fX = cc.TwipsToInchesX(reader.ReadInt32());
				m_fY = cc.TwipsToInchesY(reader.ReadInt32());
				m_nTextLen =  reader.ReadInt16();
				reader.ReadInt16();
				// The stored length counts one extra trailing character, which is read and dropped
				// below. A stored length of 0 makes ReadChars throw.
				char[] chText = reader.ReadChars(m_nTextLen - 1);
				reader.ReadChar();
				_strText = new string (chText);
			}
			else
			{
				// Version 3 and later store float inches and a length-prefixed string, with no
				// padding fields.
				m_fX = reader.ReadSingle();
				m_fY = reader.ReadSingle();
				_strText = reader.ReadString();
			}
		}

		/// <summary>
		/// Deflates the canvas item.
		/// </summary>
		/// <param name="writer">Binary writer</param>
		/// <param name="fileVersion">File version</param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The base header is written first. Read here starts after it, so a caller of Read
			// must already be past that header.
			base.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				short nAlign = 0;
				writer.Write(nAlign);

				writer.Write(cc.InchesToTwipsX(m_fX));
				writer.Write(cc.InchesToTwipsY(m_fY));
				// The text length is stored in 16 bits.
				short nLen = (short)(_strText.Length + 1);
				writer.Write(nLen);
				writer.Write(nAlign);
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

		/// <summary>
		/// Vertical position of the text output.
		/// </summary>
		/// <returns>Vertical position</returns>
		public override float PageOffset()
		{
			return m_fY;
		}

		internal override bool IsTextSearchable { get {return true;} }

		/// <summary>
		/// Text search initialization logic
		/// </summary>
		/// <param name="reverse">Direction</param>
		internal override void  SearchInit(bool reverse)
		{
			_searchText = _strText;
			if (!reverse)
				_searchOffset = 0;
			else
				_searchOffset = _strText.Length - 1;
		}

		/// <summary>
		/// Printed text
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}
		/// <summary>
		/// Coordinates of the text output operation
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PointF Location
		{
			get { return new PointF(m_fX, m_fY); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal float X
		{
			get { return m_fX; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		internal float Y
		{
			get { return m_fY; }
		}
	}
}
