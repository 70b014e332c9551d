using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Core.Utility;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Core.Document.Support;
using System.Text;
using System.IO;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// This class represents general text information that appears on the report. 
	/// It is one of the unique report element classes stored along the Report Plane List.
	/// </summary>
	public sealed class DrawTextLink : CanvasItem, ILinkItem, IBordered
	{
		private short _charCountLine;
		private short _charCountRect;
		private string _text;
		private readonly string _texttemp;
		private RectangleF _locRect;
		private string _title;
		private string _link;

        private DrawTextLink()
			: base(CanvasType.DrawTextLink)
		{}

		internal DrawTextLink(string[] texts, RectangleF locRect, string link)
			: base(CanvasType.DrawTextLink)
		{
			_locRect = locRect;

			// A single entry is kept as is. Several entries are composed through resource format
			// strings, with the last entry using a different format from the others.
			if (texts.Length == 1)
				_text = texts[0];
			else
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < texts.Length; i++)
				{
					if (i != texts.Length - 1)
					{
						sb.AppendFormat(ResourceStrings.GetString(37932), texts[i]);
					}
					else
					{
						sb.AppendFormat(ResourceStrings.GetString(37923), texts[i]);

					}
				}
				_text = sb.ToString();
			}
			// The tooltip title is the composed display text, which Read restores too.
			_title = _text;
			_link = link;
		}
		
		/// <summary>
		/// The alternate text is composed the same way and only used in place of _text when writing
		/// the older format.
		/// </summary>
		internal DrawTextLink(string[] texts, RectangleF locRect, string link, string[] tests) : this(texts, locRect, link)
		{
			if (tests != null)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < tests.Length; i++)
				{
					if (i != tests.Length - 1)
					{
						sb.AppendFormat(ResourceStrings.GetString(37932), tests[i]);
					}
					else
					{
						sb.AppendFormat(ResourceStrings.GetString(37923), tests[i]);

					}
				}
				_texttemp = sb.ToString();
			}
		}

		/// <summary>
		/// Creates an exact copy of this DrawTextLink.
		/// </summary>
		/// <returns>Returns a new identical copy of this DrawTextLink.</returns>
		public override CanvasItem Clone()
		{
			// The copy is built from the composed strings, so each array holds a single entry and
			// the text is not reformatted.
			if (_texttemp != null)
				return new DrawTextLink(new string[] { _text }, _locRect, _link, new string[] { _texttemp });
			return new DrawTextLink(new string[] { _text }, _locRect, _link);
		}

		/// <summary>
		/// Overrides the ToString method to provide a friendly description of the CanvasItem.
		/// </summary>
		/// <returns>Returns a string containing a description of this DrawTextLink.</returns>
		public override string ToString()
		{
			return String.Format(ResourceStrings.GetString(37927), _charCountLine, _charCountRect,
								 DrawText.EscapeText(_text));
		}

		/// <summary>
		/// Static method that reads an DrawTextLink class from a binary stream.
		/// </summary>
		/// <param name="reader">Binary stream to read data from.</param>
		/// <param name="fileVersion">The version of the desired file.</param>
		/// <returns>Returns a new DrawTextLink class.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawTextLink CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawTextLink dtl = new DrawTextLink();
			dtl.Read(reader, fileVersion);
			return dtl;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
			{
				// This ushort field was short field in previous version.
				// Since this field isn't used to identify the item we just read it
				ushort type = reader.ReadUInt16();
			}
			if (fileVersion < 3)
            {
                float x = Globals.TwipsToInches(reader.ReadInt32());
                float y = Globals.RoundedTwipsToInches(reader.ReadInt32());
                float width = Globals.TwipsToInches(reader.ReadInt32());
                float height = Globals.RoundedTwipsToInches(reader.ReadInt32());
                this._locRect = new RectangleF(x, y, width, height);
                this._charCountLine = reader.ReadInt16();
                this._charCountRect = reader.ReadInt16();

                // A line count of 0 marks single-line text, and the rect count includes the
                // terminator, hence the - 1.
                if (_charCountLine == 0)
                {
                    char[] characters = reader.ReadChars(_charCountRect - 1);
                    this._text = new string(characters);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();

                    //
                    // Read each line in the text
                    //
                    for (int i = 0; i < this._charCountLine; i++)
                    {
                        // Each line carries its own 16-bit length prefix, and the lines are joined
                        // through the resource format strings.
                        int lineLength = reader.ReadInt16();
                        char[] characters = reader.ReadChars(lineLength);

                        // Add the line to our stringbuilder
                        if (i == 0)
                        {
                            sb.AppendFormat(ResourceStrings.GetString(37992), (new string(characters)));
                        }
                        else
                        {
                            sb.AppendFormat(ResourceStrings.GetString(37996), (new string(characters)));
                        }
                    }
                    this._text = sb.ToString();
                }

                reader.ReadInt16(); //reading terminating character
                this._charCountRect = reader.ReadInt16();
                char[] tempChars = reader.ReadChars((int)this._charCountRect - 1);
                this._link = new string(tempChars);
                reader.ReadInt16(); //reading terminating character
		}
            else
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float width = reader.ReadSingle();
                float height = reader.ReadSingle();
                this._text = reader.ReadString();
                this._link = reader.ReadString();
                this._locRect = new RectangleF(x, y, width, height);
            }
            this._title = this._text;
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion); 
			{
                if (fileVersion < 3)
				{
					// This ushort field was short field in previous version.
					// Since this field isn't used to identify the item we write ushort value
					writer.Write((ushort)0);}
			}
			{
                if (fileVersion < 3)
				{
					writer.Write(Globals.InchesToTwips(_locRect.X));
					writer.Write(Globals.RoundedInchesToTwips(_locRect.Y));
					writer.Write(Globals.InchesToTwips(_locRect.Width));
					writer.Write(Globals.RoundedInchesToTwips(_locRect.Height));

					// When the alternate text is present, it is written in the older format
					// instead of _text. Lines are split on '\n' only, and _text must not be null
					// here.
					string[] tempText = _texttemp != null ? _texttemp.Split('\n') : _text.Split('\n');

					// Write overwrites _charCountLine and _charCountRect, so ToString reports the
					// values from the last older-format write.
					_charCountLine = (short)tempText.Length;
					// A single line is flagged by a line count of 0, followed by its length + 1 to
					// allow for the terminator. Read expects this same marker.
					if (1 == _charCountLine)
					{
						_charCountLine--;
						writer.Write(_charCountLine);
						writer.Write((short)(tempText[0].Length + 1));
						writer.Write(tempText[0].ToCharArray());
						writer.Write((short)0);
					}
					else
					{
						writer.Write(_charCountLine);
						_charCountRect = 0;
						//for each line: +2 for shortLength, +1 for terminating char
						for (int i = 0; i < _charCountLine; i++)
						{
							_charCountRect += (short)tempText[i].Length;
						}
						// The rect count is the total characters plus one per line plus one. For
						// example, "ab\ncde" gives 2 + 3 + 2 + 1 = 8.
						_charCountRect += (short)(_charCountLine + 1);
						writer.Write(_charCountRect);

						//
						//Write each line
						//
						for (int i = 0; i < _charCountLine; i++)
						{
							writer.Write((short)tempText[i].Length);		//header - lineLength
							writer.Write(tempText[i].ToCharArray());		//Body - chars
						}
						writer.Write((short)0);							//terminating chars
					}

					//Write bottom Portion:
					//length+1
					writer.Write((short)(_link.Length + 1));
					writer.Write(_link.ToCharArray());
					writer.Write((short)0);
				}
				else 
				{
					// Version 3 and later store the bounds as floats and each string as a
					// length-prefixed string.
					writer.Write(_locRect.X);
					writer.Write(_locRect.Y);
					writer.Write(_locRect.Width);
					writer.Write(_locRect.Height);
					writer.Write(_text);
					writer.Write(_link);
				}
			}
		}

		/// <summary>
		/// Will return the location of the anchor..
		/// </summary>
		/// <returns>Returns the location of the anchor.</returns>
		public override float PageOffset()
		{
			return _locRect.Top;
		}

		//
		// Internal support for searching for words in documents
		//
		internal override bool IsTextSearchable { get { return true; } }
		internal override void SearchInit(bool reverse)
		{
			_searchText = _text;
			// When searching backward, the search starts at the last character. Empty text gives
			// an offset of -1.
			_searchOffset = (reverse) ? _searchText.Length - 1 : 0;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _text; }
		}

		/// <summary>
		/// Gets a rectangle that represents the bounds of this link.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return _locRect;
			}
		}

		/// <summary>
		/// Returns the value that represents the destination link for this hyperlink.
		/// </summary>
		public string Link
		{
			// The link is returned trimmed, passed through StringHelper.TrimOrNull.
			get { return StringHelper.TrimOrNull(_link); }
		}

		/// <summary>
		/// Returns the value that represents the hyperlink's ToolTip.
		/// </summary>
		public string Title
		{
			get { return _title; }
		}
	}

	/// <summary>
	/// This class represents general text information that appears on the report. 
	/// It is one of the unique report element classes stored along the Report Plane List.
	/// </summary>
	public class DrawText : CanvasItem, IBordered
	{
		private float _left;
		private float _top;
		private float _width;
		private float _height;
        private short _charCountRect;
        private string _text;

        private DrawText()
			: base(CanvasType.DrawText)
		{}

		internal DrawText(string text, float x, float y, float width, float height)
			: base(CanvasType.DrawText)
		{
			this._text = text;
			this._left = x;
			this._top = y;
			this._width = width;
			this._height = height;
        }

		/// <summary>
		/// Creates an exact copy of this DrawText.
		/// </summary>
		/// <returns>Returns a new identical copy of this DrawText.</returns>
		public override CanvasItem Clone()
		{
			return new DrawText(_text, _left, _top, _width, _height);
		}

		/// <summary>
		/// Overrides the ToString method to provide a friendly description of the CanvasItem.
		/// </summary>
		/// <returns>Returns a string containing a description of this DrawText.</returns>
		public override string ToString()
		{
			return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(37987), this._left, this._top, this._width, this._height, EscapeText(this._text));
		}

        /// <summary>
        /// Null and empty values are returned unchanged. The three replacements are applied in the
        /// order written, so a later one sees the output of the earlier ones.
        /// </summary>
        internal static string EscapeText(string value)
        {
            if (value == null || value.Length == 0)
                return value;
            return value.Replace(ResourceStrings.GetString(38026), ResourceStrings.GetString(38028)).Replace(ResourceStrings.GetString(38017), ResourceStrings.GetString(38019)).Replace(ResourceStrings.GetString(38020), ResourceStrings.GetString(38022));
		}

		/// <summary>
		/// Static method that reads an DrawText class from a binary stream.
		/// </summary>
		/// <param name="reader">Binary stream to read data from.</param>
		/// <param name="fileVersion">The version of the desired file.</param>
		/// <returns>Returns a new DrawText class.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DrawText CreateRead(BinaryReader reader, short fileVersion)
		{
			DrawText dt = new DrawText();
			dt.Read(reader, fileVersion);
			return dt;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
            {
                // This ushort field was short field in older version.
                // Since this field isn't used to identify the item we just read ushort value
                ushort type = reader.ReadUInt16();
            }
            if (fileVersion < 3)
            {
                DrawText dt = this;
                dt._left = Globals.TwipsToInches(reader.ReadInt32());
                dt._top = Globals.RoundedTwipsToInches(reader.ReadInt32());
                this._width = Globals.TwipsToInches(reader.ReadInt32());
                this._height = Globals.RoundedTwipsToInches(reader.ReadInt32());
                // The rect count includes the terminator, and the following short is skipped. This
                // mirrors Write, which emits length + 1 and then a zero short.
                this._charCountRect = reader.ReadInt16();
                reader.ReadInt16();
                char[] characters = reader.ReadChars(_charCountRect - 1);
                this._text = new string(characters);
                reader.ReadInt16(); //reading terminating character
            }
            else
            {
                this._left = reader.ReadSingle();
                this._top = reader.ReadSingle();
                this._width = reader.ReadSingle();
                this._height = reader.ReadSingle();
                this._text = reader.ReadString();
            }
		}

        internal override void Write(BinaryWriter writer, short fileVersion)
        {
            base.Write(writer, fileVersion);
            {
                if (fileVersion < 3)
                {
                    // This ushort field was short field in previous version.
                    // Since this field isn't used to identify the item we write ushort value
                    writer.Write((ushort)0);
                }
            }
            {
                if (fileVersion < 3)
                {
                    writer.Write(Globals.InchesToTwips(this._left));
                    writer.Write(Globals.RoundedInchesToTwips(this._top));
                    writer.Write(Globals.InchesToTwips(this._width));
                    writer.Write(Globals.RoundedInchesToTwips(this._height));
                    // For example, "Hello" is stored with a count of 6. _text must not be null.
                    short shortVal1 = (short)(this._text.Length + 1);
                    writer.Write(shortVal1);
                    writer.Write((short)0);
                    writer.Write(this._text.ToCharArray());
                    writer.Write((short)0);
                }
                else
                {
                    writer.Write(this._left);
                    writer.Write(this._top);
                    writer.Write(this._width);
                    writer.Write(this._height);
                    writer.Write(this._text);
                }
            }
        }

		/// <summary>
		/// Will return the location of the anchor..
		/// </summary>
		/// <returns>Returns the location of the anchor.</returns>
		public override float PageOffset()
		{
			return _top;
        }

		//
		// Internal support for searching for words in documents
		//
		internal override bool IsTextSearchable { get { return true; } }
		/// <summary>
		/// Offset moves only the position. Width and height stay unchanged.
		/// </summary>
		internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}
		
		internal override void SearchInit(bool reverse)
		{
			_searchText = _text;
			_searchOffset = (reverse) ? _text.Length - 1 : 0;
		}

        /// <summary>
		/// Gets the text that the Graphics object should draw along the report.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _text; }
		}

		/// <summary>
		/// Gets the bounding rectangle of the text.
		/// </summary>
		public RectangleF Bounds
		{
			get
			{
				return new RectangleF(_left, _top, _width, _height);
			}
		}
	}

	/// <summary>
	/// This class represents general text information that appears on the report. 
	/// It is one of the unique report element classes stored along the Report Plane List.
	/// </summary>
	public class DrawText2 : CanvasItem, IBordered
	{
        private bool _measureTextHeight;
        private float _left;
		private float _top;
        private float _width;
        private float _height;
        private short _charCountRect;
        private short _charCountLine;
        private string _text;
        private string _searchableText;
        private readonly string _texttemp;

        private DrawText2()
			: base(CanvasType.DrawText2)
		{}

		internal DrawText2(string[] text, float x, float y, float width, float height, string[] texts)
			: base(CanvasType.DrawText2)
		{
			StringBuilder sb = new StringBuilder();
			if (text != null)
			{
				for (int i = 0; i < text.Length; i++)
				{
					string txt = text[i];
					if (txt != null)
					{
						if (i != text.Length - 1)
						{
							sb.Append(txt);
							sb.Append(ResourceStrings.GetString(38139));
						}
						else
							sb.Append(txt);
					}
				}
			}
			// Null entries are skipped. The composed text is interned, and the searchable text
			// starts equal to it.
			_text = string.Intern(sb.ToString());
			_searchableText = _text;
			this._left = x;
			this._top = y;
			this._width = width;
			this._height = height;

			if (texts != null)
			{
				StringBuilder sb1 = new StringBuilder();
				for (int i = 0; i < texts.Length; i++)
				{
					if (i != texts.Length - 1)
					{
						sb1.Append(texts[i]);
						sb1.Append(ResourceStrings.GetString(38139));
					}
					else
						sb1.Append(texts[i]);
				}
				_texttemp = sb1.ToString();
			}
		}

		internal DrawText2(string[] text, float x, float y, float width, float height)
			: this(text, x, y, width,height,null)
		{
		}

		/// <summary>
		/// Creates an exact copy of this DrawText2.
		/// </summary>
		/// <returns>Returns a new identical copy of this DrawText2.</returns>
		public override CanvasItem Clone()
		{
			if (_texttemp != null)
				return new DrawText2(new string[]{ _text }, _left, _top, _width, _height, new string[] { _texttemp });
			return new DrawText2(new string[]{_text}, _left, _top, _width, _height);
		}

		/// <summary>
		/// Overrides the ToString method to provide a friendly description of the CanvasItem.
		/// </summary>
		/// <returns>Returns a string containing a description of this DrawText2.</returns>
		public override string ToString()
		{
			return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                ResourceStrings.GetString(38141), this._left, this._top, this._width, this._height, DrawText.EscapeText(this._text));
		}

        internal static DrawText2 CreateRead(System.IO.BinaryReader reader, short fileVersion)
		{
			DrawText2 dt = new DrawText2();
			dt.Read(reader, fileVersion);
			return dt;
		}

		internal override void Read(System.IO.BinaryReader reader, short fileVersion)
		{
			if (fileVersion < 3)
            {
                // This ushort field was short field in previous version.
                // Since this field isn't used to identify the item we just read ushort value
                ushort type = reader.ReadUInt16();
            }
            if (fileVersion < 3)
            {
                DrawText2 dt = this;
                dt._left = Globals.TwipsToInches(reader.ReadInt32());
                dt._top = Globals.RoundedTwipsToInches(reader.ReadInt32());
                this._width = Globals.TwipsToInches(reader.ReadInt32());
                this._height = Globals.RoundedTwipsToInches(reader.ReadInt32());
                // Text read from the older format is flagged so its height is measured again.
                this._measureTextHeight = true;

                this._charCountLine = reader.ReadInt16();
                this._charCountRect = reader.ReadInt16();

                if (_charCountLine == 0)
                {
                    char[] characters = reader.ReadChars(_charCountRect - 1);
                    this._text = new string(characters);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();

                    //
                    // Read each line in the text
                    //
                    for (int i = 0; i < this._charCountLine; i++)
                    {
                        int lineLength = reader.ReadInt16();
                        char[] characters = reader.ReadChars(lineLength);
                        // Add the line to our stringbuilder
                        if (i > 0)
                        {
                            sb.Append('\n');
                        }
                        sb.AppendFormat(ResourceStrings.GetString(38183), (new string(characters)));
                    }
                    this._text = sb.ToString();
                }
                // read terminating char
                // SkipPage field we may have when converting from 1.1
                reader.ReadBytes(2);
            }
            else
            {
                this._left = reader.ReadSingle();
                this._top = reader.ReadSingle();
                this._width = reader.ReadSingle();
                this._height = reader.ReadSingle();
                this._text = reader.ReadString();
            }
            // Search uses the text as read, for either format.
            _searchableText = _text;
        }

		internal override void Write(System.IO.BinaryWriter writer, short fileVersion)
		{
			base.Write(writer, fileVersion);
			{
                if (fileVersion < 3)
				{
					// This ushort field was short field in previous version.
					// Since this field isn't used to identify the item we write ushort value
					writer.Write((ushort)0);}
			}
			{
				if (fileVersion < 3)
				{
                    // The search walks back from this item to the nearest control, section or
                    // evaluation marker. A TextAngle found on the way sets the rotation.
                    int rot = 0;
                    if (this.Page != null && this.Page.CanvasItems != null)
                    {
                        int index = this.Page.CanvasItems.IndexOf(this);
                        CanvasItem item = this.Page.CanvasItems[index];
                        while (!(item is ControlInfo || 
                               item is ControlInfoEnd || 
                               item is SectionInfo || 
                               item is SectionInfoEnd || 
                               item is EvaluationStart ||
                               item is EvaluationEnd))
                        {
                            if (item is TextAngle)
                            {
                                rot = -(item as TextAngle).Angle;
                                break;
                            }
                            index--;
                            if (index < 0)
                                break;
                            item = this.Page.CanvasItems[index];
                        }
                    }
                    writer.Write(Globals.InchesToTwips(this._left));
                    writer.Write(Globals.RoundedInchesToTwips(this._top));
                    writer.Write(Globals.InchesToTwips(this._width));
                    writer.Write(Globals.RoundedInchesToTwips(this._height));

                    string[] tmp = _texttemp != null ? _texttemp.Split('\n') : _text.Split('\n');
                    // Rotated text is written as one line, with its pieces concatenated and no
                    // separator.
                    if (rot != 0)
                    {
                        string temp = "";
                        for (int i = 0; i < tmp.Length; i++)
                        {
                            temp += tmp[i];
                        }
                        tmp = new string[] { temp };
                    }
                    this._charCountLine = (short)tmp.Length;
                    //remove newline && terminating chars
                    if (1 == this._charCountLine)
                    {
                        this._charCountLine--;
                        writer.Write(this._charCountLine);
                        writer.Write((short)(tmp[0].Length + 1));
                        writer.Write(tmp[0].ToCharArray());
                    }
                    else
                    {
                        writer.Write(this._charCountLine);
                        _charCountRect = 0;
                        //for each line: +2 for shortLength, +1 for terminating char
                        string tempString;
                        for (int i = 0; i < this._charCountLine; i++)
                            {
                            // Multi-line text is trimmed at the end of each line, and both the
                            // count and the written characters use the trimmed lengths.
                            tempString = tmp[i].TrimEnd();
                            _charCountRect += (short)tempString.Length;
                            }
                        // The rect count is the total trimmed characters plus one per line plus
                        // one. For example, "ab \ncd" gives 2 + 2 + 2 + 1 = 7.
                        _charCountRect += (short)(this._charCountLine + 1);
                        writer.Write(_charCountRect);

                        //
                        //Write each line
                        //
                        for (int i = 0; i < this._charCountLine; i++)
                        {
                            tempString = tmp[i].TrimEnd();
                            writer.Write((short)tempString.Length); //header - lineLength
                            writer.Write(tempString.ToCharArray()); //Body - chars
                        }
                    }
                    writer.Write((short)0);	//SkipPage field
				}
				else 
				{
					writer.Write(this._left);
					writer.Write(this._top);
					writer.Write(this._width);
					writer.Write(this._height);
					writer.Write(this._text);
				}
			}
		}

		/// <summary>
		/// Will return the location of the anchor..
		/// </summary>
		/// <returns>Returns the location of the anchor.</returns>
		public override float PageOffset()
		{
			return _top;
        }

		//
		// Internal support for searching for words in documents
		//
		internal override bool IsTextSearchable { get { return true; } }
		/// <summary>
		/// Search runs over _searchableText, which the constructor and Read both set.
		/// </summary>
		internal override void SearchInit(bool reverse)
		{
			_searchText = _searchableText;
			_searchOffset = (reverse) ? _searchText.Length - 1 : 0;
		}

        internal override void Offset(float x, float y)
		{
			_left += x;
			_top += y;
		}

        #region DrawText2
        /// <summary>
        /// Gets/ sets whether the height of the text measured in report design and in report viewer display is equal or not.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public bool MeasureTextHeight 
		{
			get { return _measureTextHeight; }
			set { _measureTextHeight = value; }
		}

		/// <summary>
		/// Gets the text that the Graphics object should draw along the report.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Text
		{
			get { return _text; }
		}

		/// <summary>
		/// Gets the x-coordinate of the upper-left corner of the text's bounding rectangle.
		/// </summary>
		public float Left
		{
			get { return _left; }
		}

		/// <summary>
		/// Gets the y-coordinate of the upper-left corner of the text's bounding rectangle.
		/// </summary>
		public float Top
		{
			get { return _top; }
		}

		/// <summary>
		/// Gets the width of the text's bounding rectangle.
		/// </summary>
		public float Width
		{
			get { return _width; }
		}

		/// <summary>
		/// Gets the height of the text's bounding rectangle.
		/// </summary>
		public float Height
		{
            // Height is the only bound that can be changed after construction.
            set { _height = value; }
			get { return _height; }
		}

		/// <summary>
		/// Gets a RectangleF object that represents the bounding rectangle of the text.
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
