using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Interfaces;
using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Specifies a hyperlinked text drawing item
	/// </summary>
	/// <remarks>This interface is provided for information only and may change without notice</remarks>
	public sealed class DrawTextLink : CanvasItem, ILinkItem, IBordered
	{
		/// <summary>
		/// Set only by the legacy Read and Write, and shown by ToString.
		/// </summary>
		private Int16 _lineCount = 0;
		private Int16 m_nTextLen;
		private string _strText;
		// text of link for text rendering if special characters are used in regular text
		private readonly string _strTextFallback = null;
		private RectangleF _bounds;
		private string _title;
		private string _link;
		private DrawTextLink()
			: base(CanvasType.DrawTextLink)
		{
		}
		/// <summary>
		/// Draw text within the area supplied
		/// </summary>
		/// <param name="astrText">Text to draw</param>
		/// <param name="bounds">Bounds within which to draw</param>
		internal DrawTextLink(string[] astrText, RectangleF bounds, string link, string[] astrTextFallback)
			: base(CanvasType.DrawTextLink)
		{
			// Lines are joined with '\n' and no trailing newline: {"a","b"} gives "a\nb". A single
			// element is used as it is, and an empty array gives "". Title is always the joined
			// text.
			_bounds = bounds;
			if (astrText.Length == 1)
			{
				_strText = astrText[0];
			}
			else
			{
				var strText = new StringBuilder();
				for (var i = 0; i < astrText.Length; i++)
				{
					if (i != astrText.Length - 1)
					{
						strText.AppendFormat("{0}\n", astrText[i]);
					}
					else
					{
						strText.AppendFormat("{0}", astrText[i]);
					}
				}
				_strText = strText.ToString();
			}
			_title = _strText;
			_link = link;
			if (astrTextFallback != null)
			{
				// mix lines
				var strText = new StringBuilder();
				for (var i = 0; i < astrTextFallback.Length; i++)
				{
					if (i != astrTextFallback.Length - 1)
					{
						strText.AppendFormat("{0}\n", astrTextFallback[i]);
					}
					else
					{
						strText.AppendFormat("{0}", astrTextFallback[i]);
					}
				}
				_strTextFallback = strText.ToString();
			}
		}

		internal DrawTextLink(string[] astrText, RectangleF bounds, string link)
			: this(astrText, bounds, link, null)
		{
		}

		/// <summary>
		/// The joined text is passed as a one-element array so it is not joined again. Title is
		/// rebuilt from the text.
		/// </summary>
		public override CanvasItem Clone()
		{
			return _strTextFallback != null
				? new DrawTextLink(new[] { _strText }, _bounds, _link, new[] { _strTextFallback })
				: new DrawTextLink(new[] { _strText }, _bounds, _link);
		}
		/// <summary>
		/// Returns a string that represents this instance
		/// </summary>
		/// <returns>A string representing the this instance</returns>
		public override string ToString()
		{
			return string.Format("DrawTextLink LineCount: {0} TextLen: {1} Text: {2}", _lineCount, m_nTextLen, DrawText.QuoteString(_strText));
		}
		/// <summary>
		/// Reads the next TextLink item in the reader, and populates that instance of the TextLink class.
		/// </summary>
		/// <remarks>After using this method, the reader can be closed</remarks>
		/// <param name="reader">BinaryReader containing the data for this TextLink instance</param>
		/// <param name="fileVersion">version of the file being read</param>
		/// <returns>A TextLink instance with a the properties set as specified by the BinaryReader</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawTextLink CreateRead(BinaryReader reader, Int16 fileVersion)
		{
			var text = new DrawTextLink();
			text.Read(reader, fileVersion);
			return text;
		}
		/// <summary>
		/// The base CanvasItem data is not read here; the stream must be positioned after it.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			var i = fileVersion;
			float left = 0f;
			float top = 0f;
			float width = 0f;
			float height = 0f;
			// read values in inches or legay twips
			if (i < 3)
			{
				// legacy action
				reader.ReadUInt16();
				left = TwipConverter.TwipsToInchesX(reader.ReadInt32());
				top = TwipConverter.TwipsToInchesY(reader.ReadInt32());
				width = TwipConverter.TwipsToInchesX(reader.ReadInt32());
				height = TwipConverter.TwipsToInchesY(reader.ReadInt32());
				_bounds = new RectangleF(left, top, width, height);
				_lineCount = reader.ReadInt16();
				m_nTextLen = reader.ReadInt16();
				char[] text;
				// A line count of 0 marks single-line text. Its stored length includes one
				// terminator, so one fewer char is read.
				if (_lineCount == 0)
				{
					text = reader.ReadChars(m_nTextLen - 1);
					_strText = new string(text);
				}
				else
				{
					StringBuilder textLines = new StringBuilder();
					for (var j = 0; j < _lineCount; j++)
					{
						// Each line has its own Int16 char count, with no terminator.
						var stringLength = reader.ReadInt16();
						text = reader.ReadChars(stringLength);
						if (j == 0)
							textLines.AppendFormat("{0}", new string(text));
						else
							textLines.AppendFormat("\n{0}", new string(text));
					}
					_strText = textLines.ToString();
				}
				// skip terminating char
				reader.ReadInt16();
				m_nTextLen = reader.ReadInt16();
				text = reader.ReadChars(m_nTextLen - 1);
				_link = new string(text);
				// skip terminating char
				reader.ReadInt16();
			}
			else
			{
				left = reader.ReadSingle();
				top = reader.ReadSingle();
				width = reader.ReadSingle();
				height = reader.ReadSingle();
				_strText = reader.ReadString();
				_link = reader.ReadString();
			}
			// Both branches end here. In the legacy branch this repeats the bounds already set
			// above.
			_bounds = new RectangleF(left, top, width, height);
			_title = _strText;
		}
		internal override void Write(BinaryWriter writer, Int16 fileVersion)
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				writer.Write((UInt16)0);
				writer.Write(TwipConverter.InchesToTwipsX(_bounds.X));
				writer.Write(TwipConverter.InchesToTwipsY(_bounds.Y));
				writer.Write(TwipConverter.InchesToTwipsX(_bounds.Width));
				writer.Write(TwipConverter.InchesToTwipsY(_bounds.Height));
				// The fallback text replaces the display text in this format when it is present.
				var textLines = _strTextFallback == null ? _strText.Split('\n') : _strTextFallback.Split('\n');
				_lineCount = (Int16)textLines.Length;
				// A single line is written as count 0 and length + 1. For example, "Hi" becomes 0,
				// 3, 'H', 'i', 0.
				if (1 == _lineCount)
				{
					_lineCount--;
					writer.Write(_lineCount);
					writer.Write((Int16)(textLines[0].Length + 1));
					writer.Write(textLines[0].ToCharArray());
					writer.Write((Int16)0);
				}
				else
				{
					writer.Write(_lineCount);
					m_nTextLen = 0;
					for (var i = 0; i < _lineCount; i++)
						m_nTextLen += (Int16)textLines[i].Length;
					// The total is the line lengths plus lineCount + 1. For example, "ab\ncde"
					// gives 2 + 3 + 3 = 8.
					m_nTextLen += (Int16)(_lineCount + 1);
					writer.Write(m_nTextLen);
					for (var i = 0; i < _lineCount; i++)
					{
						writer.Write((Int16)textLines[i].Length);
						writer.Write(textLines[i].ToCharArray());
					}
					writer.Write((Int16)0);
				}
				// The link length also counts the terminator that follows the chars.
				writer.Write((Int16)(_link.Length + 1));
				writer.Write(_link.ToCharArray());
				writer.Write((Int16)0);
			}
			else
			{
				writer.Write(_bounds.X);
				writer.Write(_bounds.Y);
				writer.Write(_bounds.Width);
				writer.Write(_bounds.Height);
				writer.Write(_strText);
				writer.Write(_link);
			}
		}

		public override float PageOffset()
		{
			return _bounds.Top;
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
			// Search runs over the display text, never the fallback. With empty text, a reverse
			// search starts at -1.
			_searchText = _strText;

			if (reverse)
				_searchOffset = _searchText.Length - 1;
			else
				_searchOffset = 0;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		/// <summary>
		/// Gets the text used to draw a hyperlink
		/// </summary>
		public string Text
		{
			get
			{
				return _strText;
			}
		}
		/// <summary>
		/// Gets the boundaries for rendering the text and links
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return _bounds;
			}
		}
		/// <summary>
		/// Gets the link for the item
		/// </summary>
		public string Link
		{
			get
			{
				// The stored link is processed on every get; Write saves the unprocessed value.
				return LinkHelper.ProcessLink(_link);
			}
		}
		/// <summary>
		/// Gets the title for the item
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
		}
	}
}
