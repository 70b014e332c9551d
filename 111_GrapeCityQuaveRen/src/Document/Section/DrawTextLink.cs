/*
 * A hyperlink text item holding bounds, display text, a link target and an optional fallback text.
 * The constructor joins text lines with '\n' and copies the result into Title, and Read sets Title
 * again after loading. The old pre-version-3 layout writes lines like DrawText2 but without
 * trimming, followed by the link as a length-prefixed character run; newer versions write floats
 * and two strings. The Link getter runs the stored link through LinkUtility.ProcessLink on every
 * access, rather than storing the processed value.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class DrawTextLink: CanvasItem, ILinkItem, IBordered
	{
		/// <summary>
		/// _lineCount and m_nTextLen are filled only by old-layout Read and Write; after such a
		/// Read, m_nTextLen holds the link's stored length, which ToString then shows.
		/// </summary>
		short _lineCount;
		short m_nTextLen;
		string _strText;
		readonly string _strTextFallback;
		RectangleF _bounds;
		string _title;
		string _link;

		private DrawTextLink():base(CanvasType.DrawTextLink)
		{
		}

		internal DrawTextLink(string[] astrText, RectangleF bounds, string link, string[] astrTextFallback):base(CanvasType.DrawTextLink)
		{
			_bounds = bounds;
			// A single element is kept as is; more elements are joined with '\n', so ["a", "b"]
			// becomes "a\nb".
			if (1 == astrText.Length)
			{
				_strText = astrText[0];
			}
			else
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < astrText.Length; i++)
				{
					if (i != astrText.Length - 1)
					{
						sb.AppendFormat("{0}\n", astrText[i]);
					}
					else
					{
						sb.AppendFormat("{0}", astrText[i]);
					}
				}
				_strText = sb.ToString();
			}
			// Title starts equal to the joined text.
			_title = _strText;
			_link = link;

			if (astrTextFallback != null)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < astrTextFallback.Length; i++)
				{
					if (i != astrTextFallback.Length - 1)
					{
						sb.AppendFormat("{0}\n", astrTextFallback[i]);
					}
					else
					{
						sb.AppendFormat("{0}", astrTextFallback[i]);
					}
				}
				_strTextFallback = sb.ToString();
			}

		}
		internal DrawTextLink(string[] astrText, RectangleF bounds, string link)
			: this(astrText, bounds, link, null)
		{}

		public override CanvasItem Clone()
		{
			// The joined strings are passed as single-element arrays, which the constructor keeps
			// unchanged.
			if (_strTextFallback != null)
				return new DrawTextLink(new string[]{ _strText }, _bounds, _link, new string[]{ _strTextFallback });
			
			return new DrawTextLink(new string[]{ _strText }, _bounds, _link);
		}

		public override string ToString()
		{
			return string.Format("DrawTextLink LineCount: {0} TextLen: {1} Text: {2}", _lineCount, m_nTextLen, DrawText.QuoteString(_strText)); 
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawTextLink CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawTextLink result = new DrawTextLink(); 
			result.Read(reader, fileVersion); 
			return result; 
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// Old layout: size short, four twip ints, line count, text length, the text, a
				// terminator short, then link length, link chars and another terminator.
				reader.ReadUInt16();  // file size
				_bounds.X = Globals.TwipsToInchesX(reader.ReadInt32());
				_bounds.Y = Globals.TwipsToInchesY(reader.ReadInt32());
				_bounds.Width = Globals.TwipsToInchesX(reader.ReadInt32());
				_bounds.Height = Globals.TwipsToInchesY(reader.ReadInt32());
				_lineCount = reader.ReadInt16();
				m_nTextLen = reader.ReadInt16();
				// A count of 0 means one line whose stored length includes the terminator, so one
				// less char is read.
				if (_lineCount == 0)
				{
					char[] astrText = reader.ReadChars(m_nTextLen - 1);
					_strText = new string(astrText);
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < _lineCount; i++)
					{
						int nLineLen = reader.ReadInt16();
						char[] astrText = reader.ReadChars(nLineLen);
						if (i == 0)
						{
							sb.AppendFormat("{0}", new string(astrText));
						}
						else
						{
							sb.AppendFormat("\n{0}", new string(astrText));
						}
					}
					_strText = sb.ToString();
				}
				// Skips the 2-byte short terminator that Write emits here.
				reader.ReadInt16(); // null terminated
				// Write stores the link length plus one for the terminator, which is skipped.
				m_nTextLen = reader.ReadInt16();
				char[] achLink = reader.ReadChars(m_nTextLen - 1);
				_link = new string(achLink);
				reader.ReadInt16(); // null terminated
			}
			else
			{
				float left = reader.ReadSingle();
				float top = reader.ReadSingle();
				float width = reader.ReadSingle();
				float height = reader.ReadSingle();
				_strText = reader.ReadString();
				_link = reader.ReadString();
				_bounds = new RectangleF(left, top, width, height);
			}
			_title = _strText;
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				writer.Write((short)0);
				writer.Write(Globals.InchesToTwipsX(_bounds.X));
				writer.Write(Globals.InchesToTwipsY(_bounds.Y));
				writer.Write(Globals.InchesToTwipsX(_bounds.Width));
				writer.Write(Globals.InchesToTwipsY(_bounds.Height));

				// When present, the fallback text replaces the main text here, and lines are
				// written untrimmed.
				string[] astrText = (_strTextFallback != null) ? _strTextFallback.Split('\n') : _strText.Split('\n');

				_lineCount = (short)astrText.Length;
				// One line is written as count 0 with length + 1, matching the zero-count branch
				// of Read.
				if (1 == _lineCount)
				{
					_lineCount--;       // backwards compatible, for some reason
					writer.Write(_lineCount);
					writer.Write((short)(astrText[0].Length + 1));
					writer.Write(astrText[0].ToCharArray());
					writer.Write((short)0);
				}
				else
				{
					writer.Write(_lineCount);
					m_nTextLen = 0;
					for (int i = 0; i < _lineCount; i++)
					{
						m_nTextLen += (short)(astrText[i].Length);
					}
					// Total length is the line lengths plus lineCount + 1; "ab" and "cd" give 2 +
					// 2 + 3 = 7.
					m_nTextLen += (short)(_lineCount + 1);
					writer.Write(m_nTextLen);
					for (int i = 0; i < _lineCount; i++)
					{
						writer.Write((short)(astrText[i].Length));
						writer.Write(astrText[i].ToCharArray());
					}
					writer.Write((short)0);
				}
				// A link "x.htm" is written with length 6 and read back as 5 chars.
				writer.Write((short)(_link.Length + 1));
				writer.Write(_link.ToCharArray());
				writer.Write((short)0);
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
			_searchText = _strText;
			if (reverse == false)
			{
				_searchOffset = 0;
			}
			else
			{
				_searchOffset = _searchText.Length - 1;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}

		public RectangleF Bounds
		{
			get { return _bounds; }
		}

		public string Link
		{
			get
			{
				// The raw link is stored, and processing happens on each get.
				return LinkUtility.ProcessLink(_link);
			}
		}

		public string Title
		{
			get { return _title; }
		}
	} // end of GrapeCity.QuaveRen.Document.Section.DrawTextLink class.
} // end of GrapeCity.QuaveRen.Document.Section namespace.
