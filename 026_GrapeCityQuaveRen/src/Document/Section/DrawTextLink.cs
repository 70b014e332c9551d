using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Implements an abstract canvas item class with a text layout in a 
	/// rectangular region.
	/// </summary>
	public sealed class DrawTextLink : CanvasItem, ILinkItem, IBordered
	{
		/// <summary>
		/// These hold old-format counts, set only by Read or a version below 3 Write; ToString
		/// shows them.
		/// </summary>
		private short _lineCount;
		private short m_nTextLen;
		private string _strText;
		/// <summary>
		/// Set only when fallback lines are given; older file versions write this text instead of
		/// _strText.
		/// </summary>
		private readonly string _strTextFallback;
		private RectangleF _bounds;
		private string _title;
		private string _link;

		private DrawTextLink() : base(CanvasType.DrawTextLink)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DrawTextLink"/> class.
		/// </summary>
		/// <param name="astrText">The text.</param>
		/// <param name="bounds">The position and size of the text drawing area, in inches.</param>
		/// <param name="link">The link URI or report file bookmark.</param>
		/// <param name="astrTextFallback">The text lines written to older file versions, or null.</param>
		internal DrawTextLink(string[] astrText, RectangleF bounds, string link, string[] astrTextFallback) : base(CanvasType.DrawTextLink)
		{
			_bounds = bounds;
			// A single line is kept as is; several lines are joined with "\n", e.g. {"a","b"}
			// gives "a\nb". An empty array gives an empty string.
			if (astrText.Length == 1)
			{
				_strText = astrText[0];
			}
			else
			{
				var oText = new StringBuilder();
				for (var i = 0; i < astrText.Length; i++)
				{
					if (i != (astrText.Length - 1))
						oText.AppendFormat("{0}\n", astrText[i]);
					else
						oText.AppendFormat("{0}", astrText[i]);
				}
				_strText = oText.ToString();
			}

			// The title always starts as the full text.
			_title = _strText;
			_link = link;

			if (astrTextFallback != null)
			{
				var oText = new StringBuilder();
				for (var i = 0; i < astrTextFallback.Length; i++)
				{
					if (i != (astrTextFallback.Length - 1))
						oText.AppendFormat("{0}\n", astrTextFallback[i]);
					else
						oText.AppendFormat("{0}", astrTextFallback[i]);
				}
				_strTextFallback = oText.ToString();
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DrawTextLink"/> class.
		/// </summary>
		/// <param name="astrText">The text.</param>
		/// <param name="bounds">The position and size of the text drawing area, in inches.</param>
		/// <param name="link">The link URI or report file bookmark.</param>
		internal DrawTextLink(string[] astrText, RectangleF bounds, string link) : this(astrText, bounds, link, null)
		{
		}

		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		/// <returns>An identical copy of this DrawTextLink.</returns>
		public override CanvasItem Clone()
		{
			// A single-element array makes the constructor keep the joined text without splitting
			// or rejoining it.
			if (_strTextFallback != null)
			{
				return new DrawTextLink(new [] {_strText}, _bounds, _link, new[] {_strTextFallback});
			}
			return new DrawTextLink(new [] {_strText}, _bounds, _link);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return string.Format("DrawTextLink LineCount: {0} TextLen: {1} Text: {2}", _lineCount, m_nTextLen, DrawText.QuoteString(_strText));
		}


		/// <summary>
		/// Creates a DrawTextLink from an existing stream during deserialization.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="fileVersion">The file version.</param>
		/// <returns>The DrawTextLink created.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawTextLink CreateRead(BinaryReader reader, short fileVersion)
		{
			var ret = new DrawTextLink();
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
				reader.ReadUInt16();
				var nLeft = Globals.TwipsToInchesX(reader.ReadInt32());
				var nTop = Globals.TwipsToInchesY(reader.ReadInt32());
				var nWidth = Globals.TwipsToInchesX(reader.ReadInt32());
				var nHeight = Globals.TwipsToInchesY(reader.ReadInt32());

				_bounds = new RectangleF(nLeft, nTop, nWidth, nHeight);

				_lineCount = reader.ReadInt16();
				m_nTextLen = reader.ReadInt16();

				// A count of 0 means one line whose length includes a terminator; otherwise each
				// line has its own length and no terminator.
				if (_lineCount == 0)
				{
					var text = reader.ReadChars(m_nTextLen - 1);
					_strText = new string(text);
				}
				else
				{
					var msg = new StringBuilder();
					for (int i = 0; i < _lineCount; i++)
					{
						var nLen = reader.ReadInt16();
						var chText = reader.ReadChars(nLen);
						if (i == 0)
						{
							msg.AppendFormat("{0}", new string(chText));
						}
						else
						{
							msg.AppendFormat("\n{0}", new string(chText));
						}
					}
					_strText = msg.ToString();
				}

				// Skips the 2-byte terminator after the text.
				reader.ReadInt16();

				m_nTextLen = reader.ReadInt16();
				// The link length counts a terminator, which is skipped as after the text.
				var cLink = reader.ReadChars(m_nTextLen - 1);
				_link = new string(cLink);
				reader.ReadInt16();
			}
			else
			{
				var nLeft = reader.ReadSingle();
				var nTop = reader.ReadSingle();
				var nWidth = reader.ReadSingle();
				var nHeight = reader.ReadSingle();
				_strText = reader.ReadString();
				_link = reader.ReadString();
				_bounds = new RectangleF(nLeft, nTop, nWidth, nHeight);
			}
			// Title is not stored; it is the text, as in the constructor.
			_title = _strText;
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				short nTemp = 0;
				writer.Write(nTemp);
				writer.Write(Globals.InchesToTwipsX(_bounds.X));
				writer.Write(Globals.InchesToTwipsY(_bounds.Y));
				writer.Write(Globals.InchesToTwipsX(_bounds.Width));
				writer.Write(Globals.InchesToTwipsY(_bounds.Height));
				var separator = new[] { '\n' };
				// Old files get the fallback text when one exists, split back into lines on "\n".
				var lines = _strTextFallback != null ? _strTextFallback.Split(separator) : _strText.Split(separator);
				_lineCount = (short)lines.Length;
				if (1 == _lineCount)
				{
					// One line is written with a count of 0, which Read takes as the single
					// terminated string.
					_lineCount--;
					writer.Write(_lineCount);
					writer.Write((short)(lines[0].Length + 1));
					writer.Write(lines[0].ToCharArray());
					writer.Write(nTemp);
				}
				else
				{
					writer.Write(_lineCount);

					m_nTextLen = 0;
					for (int i = 0; i < _lineCount; i++)
					{
						m_nTextLen += (short)lines[i].Length;
					}
					// The total is line characters plus count + 1, e.g. lines "ab" and "c" give 3
					// + 3 = 6.
					m_nTextLen += (short)(_lineCount + 1);
					writer.Write(m_nTextLen);

					for (int i = 0; i < _lineCount; i++)
					{
						writer.Write((short)lines[i].Length);
						writer.Write(lines[i].ToCharArray());
					}
					writer.Write(nTemp);
				}

				// The length includes a terminator, written next as a two-byte zero.
				writer.Write((short)(_link.Length + 1));
				writer.Write(_link.ToCharArray());
				writer.Write(nTemp);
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

		/// <summary>
		/// The vertical distance from the top of the control to the drawn text (in inches)
		/// </summary>
		/// <returns>The vertical distance from the top of the control to the drawn text (in inches)</returns>
		public override float PageOffset()
		{
			return _bounds.Top;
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

		///--------------------------------------------------------------------------
		/// <summary>
		/// Will initialize the text search
		/// </summary>
		/// <param name="reverse">Direction of search (forward or reverse)</param>
		///--------------------------------------------------------------------------
		internal override void SearchInit(bool reverse)
		{
			// A reverse search starts at the last character; with empty text the offset is -1.
			_searchText = _strText;
			if (!reverse)
				_searchOffset = 0;
			else
				_searchOffset = _searchText.Length - 1;
		}

		/// <summary>
		/// Text to be drawn on to the report.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text { get { return _strText; } }

		/// <summary>
		/// Describes the text layout. It specifies the size and position with a rectangle object and gets the rectangle.
		/// </summary>
		public RectangleF Bounds { get { return _bounds; } }

		/// <summary>
		/// The link URI or Report file bookmark.
		/// </summary>
		public string Link { get { return ActionUtils.ProcessLink(_link); } }

		/// <summary>
		/// Title or summary for the link.
		/// </summary>
		public string Title { get { return _title; } }
	}
}
