using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// A class encapsulating a command to write a string of text.
	/// </summary>
	public class DrawText2 : CanvasItem, IBordered
	{

		/// <summary>
		/// Set only when an old twips layout is read, where the stored height may not match the
		/// text; otherwise stays false.
		/// </summary>
		bool _measureTextHeight = false;
		float _left;
		float _top;
		float _width;
		float _height;
		short _lineCount;
		short _dataLen;
		string _strText = "";
		string _strInternalSearchText = "";
		readonly string _strTextFallback = null;

		private DrawText2()
			: base(CanvasType.DrawText2)
		{
		}

		/// <summary>
		/// Joins the non-null entries with '\n' into one interned string; a null array yields an
		/// empty string. Entries after a null still get their separator, so a trailing null leaves
		/// a final '\n'.
		/// </summary>
		internal DrawText2(string[] textArray, float left, float top, float width, float height,string[] textArrayFallback)
			: base(CanvasType.DrawText2)
		{
			StringBuilder sb = new StringBuilder();
			if (textArray != null)
			{
				int l = textArray.Length;
				for (int j = 0; j < l; j++)
				{
					string k = textArray[j];
					if (k != null)
					{
						if (j != l - 1)
						{
							sb.Append(k);
							sb.Append("\n");
						}
						else
						{
							sb.Append(k);
						}
					}
				}
			}
			_strText = String.Intern(sb.ToString());
			_strInternalSearchText = _strText;
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			// The fallback text is kept apart and is what the old twips layout writes in place of
			// the display text.
			if (textArrayFallback != null)
			{
				StringBuilder sb1 = new StringBuilder();
				int l = textArrayFallback.Length;
				for (int j = 0; j < l; j++)
				{
					if (j != l - 1)
					{
							sb1.Append(textArrayFallback[j]);
							sb1.Append("\n");
					}
					else
					{
							sb1.Append(textArrayFallback[j]);
					}
				}
				
				_strTextFallback = sb1.ToString();
			}

		}

		internal DrawText2(string[] textArray, float left, float top, float width, float height)
			: this(textArray, left, top, width, height, null)
		{
		}

		/// <summary>
		/// Returns a copy of this <see cref="DrawText2"/>.
		/// </summary>
		/// <returns>The copy.</returns>
		public override CanvasItem Clone()
		{
			// Passing the joined text as a one-element array rebuilds the same string, because a
			// single entry gets no '\n' appended.
			if (_strTextFallback != null)
			return new DrawText2(new string[] { _strText }, _left, _top, _width, _height,new string[]{_strTextFallback});
			else
			return new DrawText2(new string[] { _strText }, _left, _top, _width, _height);
		}

		/// <summary>
		/// Returns a string representation for the <see cref="DrawText2"/> object.
		/// </summary>
		/// <returns>A string representation for the object.</returns>
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "DrawText2 Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}",
				_left, _top, _width, _height, DrawText.QuoteString(_strText));
		}

		/// <summary>
		/// Creates a new <see cref="DrawText2"/> and loads it data from a stream.
		/// </summary>
		/// <param name="reader">The stream that data is loaded from.</param>
		/// <param name="fileVersion">The document version in which the canvas item was written.</param>
		/// <returns>The loaded data.</returns>
		internal static DrawText2 CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawText2 drawText2 = new DrawText2();
			drawText2.Read(reader, fileVersion);
			return drawText2;
		}


		/// <summary>
		/// Loads data from a stream.
		/// </summary>
		/// <param name="reader">The stream that data is loaded from.</param>
		/// <param name="fileVersion"> </param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Versions below 3 store twips as Int32 values with a line count and data length.
			// Version 3 and later store inch floats and a length-prefixed string.
			if (fileVersion < 3)
			{
				// Skips a leading Int16 field; Write puts a zero here.
				reader.ReadInt16();
				_left = Globals.TwipsToInchesX(reader.ReadInt32());
				_top = Globals.TwipsToInchesY(reader.ReadInt32());
				_width = Globals.TwipsToInchesX(reader.ReadInt32());
				_height = Globals.TwipsToInchesY(reader.ReadInt32());
				_measureTextHeight = true;
				_lineCount = reader.ReadInt16();
				_dataLen = reader.ReadInt16();
				// A zero line count means one null-terminated string: _dataLen counts the
				// terminator, so one fewer char is read. Write stores Length + 1 to match.
				if (_lineCount == 0)
				{
					// A _dataLen of 0 would ask for -1 chars, which ReadChars rejects.
					char[] text = reader.ReadChars(_dataLen - 1);
					_strText = new string(text);
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < _lineCount; i++)
					{
						short lineLen = reader.ReadInt16();
						char[] text = reader.ReadChars(lineLen);
						if (i > 0)
						{
							sb.Append('\n');
						}
						sb.AppendFormat("{0}", new string(text));
					}
					_strText = sb.ToString();
				}
				// Skips the trailing Int16 that Write emits after the text.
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
			// Search runs on this copy, so it has to be refreshed after every load.
			_strInternalSearchText = _strText;
		}

		/// <summary>
		/// Saves data to a stream.
		/// </summary>
		/// <param name="writer">The stream that data is written to.</param>
		/// <param name="fileVersion"> </param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The base header goes first so the reader can pick the item type before this payload.
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				int degreeOfRotation = 0;
				// Walks back from this item to the nearest TextAngle within the same control,
				// section or evaluation block. The first boundary item stops the search.
				if (this.Page != null && this.Page.CanvasItems != null)
				{
					//get the angle of rotation for this text if any
					int i = this.Page.CanvasItems.IndexOf(this);
					CanvasItem c = this.Page.CanvasItems[i] as CanvasItem;
					while (!(c is ControlInfo) &&
						!(c is ControlInfoEnd) &&
						!(c is SectionInfo) &&
						!(c is SectionInfoEnd) &&
						!(c is EvaluationStart) &&
						!(c is EvaluationEnd))
					{
						if (c is TextAngle)
						{
							degreeOfRotation = -(c as TextAngle).Angle;
							break;
						}
						i--;
						if (i < 0)
							break;
						c = this.Page.CanvasItems[i] as CanvasItem;
					}
				}
				short count = 0;
				writer.Write(count);
				writer.Write(Globals.InchesToTwipsX(_left));
				writer.Write(Globals.InchesToTwipsY(_top));
				writer.Write(Globals.InchesToTwipsX(_width));
				writer.Write(Globals.InchesToTwipsY(_height));
				String[] textarray = null;
				if (_strTextFallback != null)
				{
					textarray = _strTextFallback.Split('\n');
				}
				else
					textarray= _strText.Split('\n');
				// Rotated text is written as one line by concatenating the lines with no
				// separator, so the line breaks are lost in the old layout.
				if (degreeOfRotation != 0)
				{
					string text = "";
					for (int i = 0; i < textarray.Length; i++)
					{
						text += textarray[i];
					}
					textarray = new string[] { text };
				}
				// One line is stored as count 0 plus a length including the terminator, so Read
				// takes its single-string branch.
				_lineCount = (short)textarray.Length;
				if (1 == _lineCount)
				{
					_lineCount--;
					writer.Write(_lineCount);
					// Only Length chars are written but Length + 1 is declared; Read consumes
					// Length chars and then the trailing Int16.
					writer.Write((short)(textarray[0].Length + 1));
					writer.Write(textarray[0].ToCharArray());
				}
				else
				{
					writer.Write(_lineCount);
					_dataLen = 0;
					string text;
					for (int i = 0; i < _lineCount; i++)
					{
						// Lines are trimmed before measuring and before writing so the lengths
						// agree. For example, "ab " and "c" give 2 + 1 + (2 + 1) = 6.
						text = textarray[i].TrimEnd();
						_dataLen += (short)text.Length;
					}
					// Adds one per line plus one more. Read ignores this total and uses the
					// per-line lengths.
					_dataLen += (short)(_lineCount + 1);
					writer.Write(_dataLen);
					for (int i = 0; i < _lineCount; i++)
					{
						text = textarray[i].TrimEnd();
						writer.Write((short)text.Length);
						writer.Write(text.ToCharArray());
					}
				}
				// A trailing zero Int16, matching the two bytes Read skips.
				writer.Write(count);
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
		/// Returns the top offset of this <see cref="CanvasItem"/>.
		/// </summary>
		/// <returns>The top offset.</returns>
		public override float PageOffset()
		{
			return _top;
		}

		/// <summary>
		/// Returns a <see cref="bool"/> indicating whether it is possible to search text in this <see cref="CanvasItem"/>.
		/// </summary>
		internal override bool IsTextSearchable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Moves the offset of the search position.
		/// </summary>
		/// <param name="reverse">If true the offset is moved backward, if false forward.</param>
		internal override void SearchInit(bool reverse)
		{
			_searchText = _strInternalSearchText;
			if (!reverse)
			{
				_searchOffset = 0;
			}
			else
			{
				// An empty text gives -1 here.
				_searchOffset = _searchText.Length - 1;
			}
		}

		/// <summary>
		/// Moves only the position; width and height are unchanged.
		/// </summary>
		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

		#region Properties

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool MeasureTextHeight
		{
			get { return _measureTextHeight; }
			set { _measureTextHeight = value; }
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _strText; }
		}

		/// <summary>
		/// Indicates the left distance in inches from the origin of the page’s coordinate space.
		/// </summary>
		public float Left
		{
			get { return _left; }
		}

		/// <summary>
		/// Indicates the top distance in inches from the origin of the page’s coordinate space.
		/// </summary>
		public float Top
		{
			get { return _top; }
		}

		/// <summary>
		/// Indicates the width of the text block in inches.
		/// </summary>
		public float Width
		{
			get { return _width; }
		}

		/// <summary>
		/// Indicates the height of the text block in inches.
		/// </summary>
		public float Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Gets the bounds of the text block in inches.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return new RectangleF(_left, _top, _width, _height);
			}
		}
		#endregion
	}
}
