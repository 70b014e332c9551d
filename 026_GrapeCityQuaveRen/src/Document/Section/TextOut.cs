using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// A class encapsulating a command to write a string of text.
	/// </summary>
	public class TextOut : CanvasItem
	{
		float m_fX;
		float m_fY;
		short m_nTextLen;
		string _strText = "";

		private TextOut()
			: base(CanvasType.TextOut)
		{
		}

		internal TextOut(string strText, float left, float top)
			: base(CanvasType.TextOut)
		{
			m_fX = left;
			m_fY = top;
			this._strText = strText;
		}

		/// <summary>
		/// Returns a copy of this <see cref="TextOut"/>.
		/// </summary>
		/// <returns>The copy.</returns>
		public override CanvasItem Clone()
		{
			return new TextOut(_strText, m_fX, m_fY);
		}

		/// <summary>
		/// Returns a string representation for the <see cref="TextOut"/> object.
		/// </summary>
		/// <returns>A string representation for the object.</returns>
		public override string ToString()
		{
			// Coordinates are formatted with the invariant culture so the decimal separator does
			// not depend on the machine locale.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "TextOut X: {0:0.0000} Y: {1:0.0000} Text: {2}", m_fX, m_fY, DrawText.QuoteString(_strText));
		}

		/// <summary>
		/// Creates a new <see cref="TextOut"/> and loads it data from a stream.
		/// </summary>
		/// <param name="reader">The stream that data is loaded from.</param>
		/// <param name="fileVersion">The document version in which the canvas item was written.</param>
		/// <returns>The loaded data.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static TextOut CreateRead(BinaryReader reader, short fileVersion)
		{
			TextOut res = new TextOut();
			res.Read(reader, fileVersion);
			return res;
		}

		/// <summary>
		/// Loads data from a stream.
		/// </summary>
		/// <param name="reader">The stream that data is loaded from.</param>
		/// <param name="fileVersion">The document version in which the canvas item was saved.</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Versions below 3 use Int32 twips coordinates and a char count that includes a
			// terminator; newer versions use inch floats and a length-prefixed string.
			if (fileVersion < 3)
			{
				reader.ReadInt16();
				m_fX = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fY = Globals.TwipsToInchesY(reader.ReadInt32());
				// The stored length counts the terminator: Length - 1 chars are read, then one
				// more char is consumed and dropped.
				m_nTextLen = reader.ReadInt16();
				// Skips the second Int16, which Write fills with backgroundMode.
				reader.ReadInt16();
				// A stored length of 0 would request -1 chars and throw.
				char[] text = reader.ReadChars(m_nTextLen - 1);
				reader.ReadChar();
				_strText = new String(text);
			}
			else
			{
				m_fX = reader.ReadSingle();
				m_fY = reader.ReadSingle();
				_strText = reader.ReadString();
			}

		}

		/// <summary>
		/// Saves data to a stream.
		/// </summary>
		/// <param name="writer">The stream that data is loaded from.</param>
		/// <param name="fileVersion">The document version in which the canvas item is to be saved.</param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				short backgroundMode = 0;
				writer.Write(backgroundMode);
				writer.Write((Globals.InchesToTwipsX(m_fX)));
				writer.Write(Globals.InchesToTwipsY(m_fY));
				// The stored length counts a trailing terminator char, matching Read, which takes
				// Length - 1 chars of text and then the terminator.
				short textLen = (short)(_strText.Length + 1);
				writer.Write(textLen);
				writer.Write(backgroundMode);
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
		/// Returns the top offset of this <see cref="CanvasItem"/>.
		/// </summary>
		/// <returns>The top offset.</returns>
		public override float PageOffset()
		{
			return m_fY;
		}

		/// <summary>
		/// Returns a <see cref="bool"/> indicating whether it is possible to search text in this <see cref="CanvasItem"/>.
		/// </summary>
		internal override bool IsTextSearchable
		{
			get { return true; }
		}

		/// <summary>
		/// Moves the offset of the search position.
		/// </summary>
		/// <param name="reverse">If true the offset is moved backward, if false forward.</param>
		internal override void SearchInit(bool reverse)
		{
			_searchText = _strText;

			if (!reverse)
			{
				_searchOffset = 0;
			}
			else
			{
				// An empty text gives -1.
				_searchOffset = _strText.Length - 1;
			}
		}

		#region Properties

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}

		/// <summary>
		/// Indicates the coordinates of the upper-left corner of the bounding rectangle that defines the text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PointF Location
		{
			get { return new PointF(m_fX, m_fY); }
		}

		/// <summary>
		/// For internal use only. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal float X
		{
			get { return m_fX; }
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal float Y
		{
			get { return m_fY; }
		}

		#endregion
	}
}
