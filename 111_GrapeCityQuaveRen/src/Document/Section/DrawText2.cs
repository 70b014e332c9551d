/*
 * A text box item whose text may span several lines, joined into one string with '\n', with an
 * optional fallback text used only when writing the old pre-version-3 layout. The constructor
 * builds and interns the joined text and copies it as the search text; Read rebuilds both from
 * either layout. Writing the old layout walks back through the page's item list to find a
 * preceding TextAngle, which decides whether lines are stored separately or merged into one. Newer
 * versions store floats and a single string, so line breaks and trailing spaces survive only
 * there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class DrawText2: CanvasItem, IBordered
	{
		/// <summary>
		/// Set to true only when reading the old layout; otherwise it changes only through
		/// MeasureTextHeight.
		/// </summary>
		bool _measureTextHeight;
		float _left;
		float _top;
		float _width;
		float _height;
		/// <summary>
		/// _lineCount and _dataLen are scratch values refreshed on every old-layout Read and Write.
		/// </summary>
		short _lineCount;
		short _dataLen;
		string _strText;
		string _strInternalSearchText;
		readonly string _strTextFallback;

		private DrawText2():base(CanvasType.DrawText2)
		{
		}

		internal DrawText2(string[] textArray, float left, float top, float width, float height, string[] textArrayFallback):
			base(CanvasType.DrawText2)
		{
			StringBuilder sb = new StringBuilder();
			// Entries are joined with '\n' after every element but the last, and null entries add
			// nothing; ["a", "b"] gives "a\nb".
			if (textArray != null)
			{
				int len = textArray.Length;
				for (int i = 0; i < len; i++)
				{
					string tempStr = textArray[i];
					if (tempStr != null)
					{
						if (i != textArray.Length - 1)
						{
							sb.Append(tempStr);
							sb.Append("\n");
						}
						else
						{
							sb.Append(tempStr);
						}
					}
				}
			}
			// Interning makes equal texts share one string instance.
			_strText = string.Intern(sb.ToString());
			// If we're using rich text, there no search text array -- we'll just use _strText
			_strInternalSearchText = _strText;
			_left = left;
			_top = top;
			_width = width;
			_height = height;

			// Fallback lines are joined the same way; when none are given the field stays null and
			// Write uses _strText.
			if (textArrayFallback != null)
			{
				StringBuilder sbFallback = new StringBuilder();
				int len = textArrayFallback.Length;
				for (int i = 0; i < len; i++)
				{
					if (i != textArrayFallback.Length - 1)
					{
						sbFallback.Append(textArrayFallback[i]);
						sbFallback.Append("\n");
					}
					else
					{
						sbFallback.Append(textArrayFallback[i]);
					}

				}
				_strTextFallback = sbFallback.ToString();
			}

		}
		internal DrawText2(string[] textArray, float left, float top, float width, float height):
			this(textArray, left, top, width, height, null)
		{}

		public override CanvasItem Clone()
		{
			// The already joined strings are passed as single-element arrays, which the
			// constructor keeps unchanged.
			if (_strTextFallback != null)
				return new DrawText2(new string[]{ _strText }, _left, _top, _width, _height, new string[]{ _strTextFallback });
			
			return new DrawText2(new string[]{ _strText }, _left, _top, _width, _height);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "DrawText2 Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}", _left, _top, _width, _height, DrawText.QuoteString(_strText));
		}

		internal static DrawText2 CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawText2 result = new DrawText2(); 
			result.Read(reader, fileVersion); 
			return result; 
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// will have to update when we no longer support backward compatibility with
				// 1.x formatted visuals
				reader.ReadInt16();		// Skip the size
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				_measureTextHeight = true;
				_lineCount = reader.ReadInt16();
				_dataLen = reader.ReadInt16();

				// A line count of zero marks a single line whose length includes a terminator, so
				// dataLen - 1 chars are read; otherwise each line carries its own short length and
				// the lines are rejoined with '\n'.
				if (_lineCount == 0)
				{
					char[] achText = reader.ReadChars(_dataLen - 1);
					_strText = new string(achText);
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < _lineCount; i++)
					{
						int nLineLen = reader.ReadInt16();
						char[] achText = reader.ReadChars(nLineLen);
						if (i > 0)
						{
							sb.Append('\n');
						}
						sb.AppendFormat("{0}", new string(achText));
					}
					_strText = sb.ToString();
				}
				// Skips the two-byte terminator that Write emits after the text.
				reader.ReadBytes(2);
			}
			else
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();
				_strText = reader.ReadString();
			}
			// Search text is refreshed for both layouts so SearchInit sees the loaded text.
			_strInternalSearchText = _strText;
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write (writer, fileVersion);
			

			if (fileVersion < 3)
			{
				int nTextAngle = 0;
				// Without a page or item list the angle stays 0 and lines are written separately.
				if ((Page != null) && (Page.CanvasItems != null))
				{
					int nIdx = Page.CanvasItems.IndexOf(this);

					CanvasItem currItem = Page.CanvasItems[nIdx] as CanvasItem;
					// Walks backward from this item until one of these boundary items; the first
					// TextAngle met on the way sets the angle, negated.
					while ((currItem is ControlInfo) == false &&   // go until we reach an object level that shouldn't have this control inside of it
						(currItem is ControlInfoEnd) == false &&
						(currItem is SectionInfo) == false &&
						(currItem is SectionInfoEnd) == false &&
						(currItem is EvaluationStart) == false &&
						(currItem is EvaluationEnd) == false)
					{
						if (currItem is TextAngle)
						{
							nTextAngle = -((TextAngle)currItem).Angle;						
							break;
						}
						--nIdx;
						if (nIdx < 0)
							break;

						currItem = Page.CanvasItems[nIdx] as CanvasItem;
					}
				}
				// will have to update when we no longer support backward compatibility with
				// 1.x formatted visuals
				short nSize = 0;
				writer.Write(nSize);
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));

				// When present, the fallback text replaces the main text in the old layout.
				string[] astrText = (_strTextFallback != null) ? (_strTextFallback.Split('\n')) : (_strText.Split('\n'));

				// Rotated text has its lines concatenated with no separator, so "ab\ncd" is
				// written as the single line "abcd".
				if (nTextAngle != 0)        // write it all out in one
				{
					string str = "";
					for (int i = 0; i < astrText.Length; i++)
					{
						str += astrText[i];
					}
					astrText = new string[] {str};
				}

				_lineCount = (short)(astrText.Length);
				// A single line is stored with count 0 and length + 1, matching the zero-count
				// branch of Read.
				if (1 == _lineCount)
				{
					_lineCount--;       // backwards compatible, for some reason
					writer.Write(_lineCount);
					writer.Write((short)(astrText[0].Length + 1));
					writer.Write(astrText[0].ToCharArray());
				}
				else
				{
					writer.Write(_lineCount);
					_dataLen = 0;
					for (int i = 0; i < _lineCount; i++)
					{
						// Trailing whitespace is dropped, so an old-layout round trip loses it.
						string str = astrText[i].TrimEnd();  // don't want trailing whitespace
						_dataLen += (short)(str.Length);
					}
					// Total length is the trimmed line lengths plus lineCount + 1; "ab " and "cd"
					// give 2 + 2 + 3 = 7.
					_dataLen += (short)(_lineCount + 1);
					writer.Write(_dataLen);
					for (int i = 0; i < _lineCount; i++)
					{
						string str = astrText[i].TrimEnd();
						writer.Write((short)(str.Length));
						writer.Write(str.ToCharArray());
					}
				}
				writer.Write(nSize); // kind of a built-in null-terminator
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

		internal override void SearchInit(bool reverse)
		{
			_searchText = _strInternalSearchText;
			if (reverse == false)
			{
				_searchOffset = 0;
			}
			else
			{
				// Reverse search starts at the last character; for empty text this is -1.
				_searchOffset = _searchText.Length - 1;
			}
		}

		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool MeasureTextHeight
		{
			get { return _measureTextHeight; }
			set { _measureTextHeight = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}

		public float Left
		{
			get { return _left; }
		}

		public float Top
		{
			get { return _top; }
		}

		public float Width
		{
			get { return _width; }
		}

		public float Height
		{
			get { return _height; }
		    // Height is the only geometry that can change after construction.
		    set
			{
				_height = value;
			}
		}

		public RectangleF Bounds
		{
			get { return new RectangleF(_left, _top, _width, _height); }
		}
	}
}
