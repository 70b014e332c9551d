using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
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
	public class DrawText2 : CanvasItem, IBordered
	{
		/// <summary>
		/// Set to true only when the item was loaded from the legacy format; otherwise it stays
		/// false unless assigned.
		/// </summary>
		private bool _measureTextHeight;
		private float _left;
		private float _top;
		private float _width;
		private float _height;
		private Int16 _lineCount;
		private Int16 _dataLen;
		private string _strText;

		// not serialized text of item for search
		private string _strInternalSearchText;

		// text of item for text rendering in case of font that does not support some characters
		private readonly string _strTextFallback = null;
		private DrawText2()
			: base(CanvasType.DrawText2)
		{
		}
		/// <summary>
		/// A null array gives "". A null entry adds neither text nor its separator, so {null,"b"}
		/// gives "b" and {"a",null} gives "a\n". The text is interned so equal texts share one
		/// instance.
		/// </summary>
		internal DrawText2(string[] textArray, float left, float top, float width, float height, string[] textArrayFallback)
			: base(CanvasType.DrawText2)
		{
			// mix lines
			var strText = new StringBuilder();
			if (textArray != null)
			{
				var lines = textArray.Length;

				for (var i = 0; i < lines; i++)
				{
					var str = textArray[i];
					if (str != null)
					{
						if (i != lines - 1)
						{
							strText.Append(str);
							strText.Append("\n");
						}
						else
						{
							strText.Append(str);
						}
					}
				}
			}
			_strText = string.Intern(strText.ToString());
			_strInternalSearchText = _strText;
			_left = left;
			_top = top;
			_width = width;
			_height = height;

			if (textArrayFallback != null)
			{
				// mix lines
				var textFallback = new StringBuilder();
				var lines = textArrayFallback.Length;

				// Null entries are not skipped here: the separator is still added, so {null,"b"}
				// gives "\nb".
				for (var i = 0; i < lines; i++)
				{
					if (i != lines - 1)
					{
						textFallback.Append(textArrayFallback[i]);
						textFallback.Append("\n");
					}
					else
					{
						textFallback.Append(textArrayFallback[i]);
					}
				}
				_strTextFallback = textFallback.ToString();
			}
		}

		internal DrawText2(string[] textArray, float left, float top, float width, float height)
			: this(textArray, left, top, width, height, null)
		{
		}

		public override CanvasItem Clone()
		{
			return _strTextFallback != null
				? new DrawText2(new[] { _strText }, _left, _top, _width, _height, new[] { _strTextFallback })
				: new DrawText2(new[] { _strText }, _left, _top, _width, _height);
		}
		/// <summary>
		/// Returns a string that represents this instance
		/// </summary>
		/// <returns>A string representing the this instance</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "DrawText2 Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} Text: {4}", _left, _top, _width, _height, DrawText.QuoteString(_strText));
		}
		/// <summary>
		/// Reads the next Text item in the reader, and populates that instance of the Text class
		/// </summary>
		/// <remarks>After using this method, the reader can be closed</remarks>
		/// <param name="reader">BinaryReader containing the data for this Text instance</param>
		/// <param name="fileVersion">version of the file being read</param>
		/// <returns>A Text instance with a the properties set as specified by the BinaryReader</returns>
		internal static DrawText2 CreateRead(BinaryReader reader, Int16 fileVersion)
		{
			var text = new DrawText2();
			text.Read(reader, fileVersion);
			return text;
		}
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// set to the fileVersion of the representation we are about to parse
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
				// Items from the legacy format always have their text height measured again.
				_measureTextHeight = true;
				_lineCount = reader.ReadInt16();
				_dataLen = reader.ReadInt16();
				// A count of 0 means a single line whose stored length includes a terminator.
				// Otherwise each line has its own Int16 length.
				if (_lineCount == 0)
				{
					var text = reader.ReadChars(_dataLen - 1);
					_strText = new string(text);
				}
				else
				{
					StringBuilder textLines = new StringBuilder();
					for (var j = 0; j < _lineCount; j++)
					{
						var stringLength = reader.ReadInt16();
						var text = reader.ReadChars(stringLength);
						if (j > 0)
							textLines.Append('\n');
						textLines.AppendFormat("{0}", new string(text));
					}
					_strText = textLines.ToString();
				}
				// skip terminating chars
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
			_strInternalSearchText = _strText;
		}
		internal override void Write(BinaryWriter writer, Int16 fileVersion)
		{
			base.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// Searches backward from this item, which must be in Page.CanvasItems, for the
				// nearest TextAngle. It stops at control, section or evaluation markers, or at the
				// start of the list. The angle is negated.
				var textAngle = 0;
				if (Page != null && Page.CanvasItems != null)
				{
					var startIndex = Page.CanvasItems.IndexOf(this);
					var currentItem = Page.CanvasItems[startIndex] as CanvasItem;
					while (!(currentItem is ControlInfo) && !(currentItem is ControlInfoEnd) && !(currentItem is SectionInfo) && !(currentItem is SectionInfoEnd) && !(currentItem is EvaluationStart) && !(currentItem is EvaluationEnd))
					{
						if (currentItem is TextAngle)
						{
							textAngle = -(currentItem as TextAngle).Angle;
							break;
						}
						startIndex -= 1;
						if (startIndex < 0)
						{
							break;
						}
						currentItem = Page.CanvasItems[startIndex] as CanvasItem;
					}
				}
				// write the old blank padding
				var blank = (Int16)0;
				writer.Write(blank);

				writer.Write(TwipConverter.InchesToTwipsX(_left));
				writer.Write(TwipConverter.InchesToTwipsY(_top));
				writer.Write(TwipConverter.InchesToTwipsX(_width));
				writer.Write(TwipConverter.InchesToTwipsY(_height));

				var textLines = _strTextFallback != null ? _strTextFallback.Split('\n') : _strText.Split('\n');
				// Rotated text is written as a single line with the breaks removed: "ab\ncd"
				// becomes "abcd".
				if (textAngle != 0)
				{
					string text = "";

					for (var i = 0; i < textLines.Length; i++)
						text += textLines[i];

					textLines = new string[] { text };
				}

				_lineCount = (Int16)textLines.Length;

				// A single line is written as count 0 and length + 1, and it is not trimmed.
				if (1 == _lineCount)
				{
					_lineCount--;
					writer.Write(_lineCount);
					writer.Write((Int16)(textLines[0].Length + 1));
					writer.Write(textLines[0].ToCharArray());
				}
				else
				{
					writer.Write(_lineCount);
					_dataLen = 0;

					for (var i = 0; i < _lineCount; i++)
					{
						// Multi-line text is trimmed at the end, both in the total and in the
						// written chars. For example, "ab \ncd" gives 2 + 2 + 3 = 7.
						var str = textLines[i].TrimEnd();
						_dataLen += (Int16)str.Length;
					}
					_dataLen += (Int16)(_lineCount + 1);
					writer.Write(_dataLen);
					for (var i = 0; i < _lineCount; i++)
					{
						var str = textLines[i].TrimEnd();
						writer.Write((Int16)str.Length);
						writer.Write(str.ToCharArray());
					}
				}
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

		internal override void SearchInit(bool reverse)
		{
			// Uses the unserialized copy set by the constructor and Read. With empty text, a
			// reverse search starts at -1.
			_searchText = _strInternalSearchText;
			if (reverse)
				_searchOffset = _searchText.Length - 1;
			else
				_searchOffset = 0;
		}
		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

		/// <summary>
		/// MeasureTextHeight indicates whether the text height should be measured for this item
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool MeasureTextHeight
		{
			get
			{
				return _measureTextHeight;
			}
			set
			{
				_measureTextHeight = value;
			}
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
		/// The left position of this item in inches
		/// </summary>
		public float Left
		{
			get
			{
				return _left;
			}
		}
		/// <summary>
		/// The top position of this item in inches
		/// </summary>
		public float Top
		{
			get
			{
				return _top;
			}
		}
		/// <summary>
		/// The width of this item in inches
		/// </summary>
		public float Width
		{
			get
			{
				return _width;
			}
		}
		/// <summary>
		/// The height of this item in inches
		/// </summary>
		public float Height
		{
			get
			{
				return _height;
			}
			// The only position or size value that can change after construction, apart from
			// Offset.
			set
			{
				_height = value;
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
