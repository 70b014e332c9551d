/*
 * Holds one paragraph of a shared TextDocument as a start and a length into the document's Text.
 * Formatting is kept as runs in an IntervalArray whose start and end indexes are inclusive and
 * absolute in that text. ReadFromXml parses DrawingML paragraph children, appending text to a
 * StringBuilder shared by the caller and recording runs at the builder's current length.
 * WriteToXml walks the same runs in order and emits pPr, plain runs for gaps, formatted runs or
 * fields, and endParaRPr. Format, GetRun, GetTextRun and UpdateRun read or edit the runs, and
 * CloneParagraph copies everything onto a given document.
 */
#nullable disable

namespace GrapeCity.Drawing
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public sealed class TextParagraph
  {
    #region Field

    private protected TextDocument _textDocument;

    /// <summary>
    /// Both index into _textDocument.Text; the paragraph's last character sits at paragraphStart +
    /// paragraphLength - 1.
    /// </summary>
    internal int paragraphStart;
    internal int paragraphLength;

    /// <summary>
    /// Formats are kept in _values, with parallel _startIndexes and _endIndexes, and _elementCount
    /// entries are in use. End indexes are inclusive, so a run covers end - start + 1 characters.
    /// </summary>
    private GrapeCity.Spreadsheet.IntervalArray<TextFormat> _textRunArray;
    /// <summary>
    /// Format of the paragraph's end mark. GetRun and GetTextRun also return it when the index is
    /// past the runs.
    /// </summary>
    private protected TextFormat _endParagraphRunProperties;

    /// <summary>
    /// Holds the alignment and the default run format. Format stores a whole-paragraph format here
    /// instead of in the runs.
    /// </summary>
    internal global::ParagraphProperties paragraphProperties;

    #endregion

    #region Constructors

    internal TextParagraph(TextDocument textDocument, int start, int length, bool initializeDefaultFormat = false)
      : this(initializeDefaultFormat)
    {
      this._textDocument = textDocument;
      this.paragraphStart = start;
      this.paragraphLength = length;
    }

    internal TextParagraph(bool initializeDefaultFormat = false)
    {
      // initializeDefaultFormat is handed straight to ParagraphProperties.
      this.paragraphProperties = new global::ParagraphProperties(initializeDefaultFormat);
    }

    #endregion

    #region Property：Public

    public int Start => this.paragraphStart;

    public int Length => this.paragraphLength;

    public TextFormat DefaultFormat
    {
      get => this.paragraphProperties.RunProperties;
      set => this.paragraphProperties.RunProperties = value;
    }

    public TextFormat EndParagraphFormat
    {
      get => _endParagraphRunProperties;
      internal set => _endParagraphRunProperties = value;
    }

    public TextAlign TextAlign
    {
      get => this.paragraphProperties.Alignment;
      internal set => this.paragraphProperties.Alignment = value;
    }

    #endregion

    #region Property：Internal

    internal global::ParagraphProperties ParagraphProperties => this.paragraphProperties;

    #endregion

    #region Method：Internal

    internal void ReadFromXml(System.Xml.XmlReader reader, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ImportContext context, System.Text.StringBuilder sb, GrapeCity.Spreadsheet.Worksheet worksheet, out bool fieldAccomplished, bool v8Scope = false)
    {
      // Reports whether a field or a t element was seen, even when its text was empty.
      fieldAccomplished = false;
      TextFormat endParagraphRunProperties = null;

      if (!reader.IsEmptyElement)
      {
        bool endOfParagraph = false;
        // The first EndElement at this level ends the paragraph, so each nested element must be
        // fully consumed by the call that reads it. That is why unknown elements go through
        // IgnoreReadingElement.
        while (!endOfParagraph && reader.Read())
        {
          switch (reader.NodeType)
          {
            case System.Xml.XmlNodeType.Element:
              switch (reader.LocalName)
              {
                case "pPr":
                  // A pPr replaces the properties set up by the constructor, and the new ones are
                  // built with v8Scope as their default-format flag.
                  this.paragraphProperties = new global::ParagraphProperties(v8Scope);
                  this.paragraphProperties.ReadXml(reader, part, context);
                  break;
                case "fld":
                  {
                    var field = new global::TextField2();
                    field.ReadXml(reader, part, context, sb, worksheet, out var text, v8Scope);
                    // Set before the text check, so an empty field still counts.
                    fieldAccomplished = true;
                    if (string.IsNullOrEmpty(text) == false)
                    {
                      // The field object itself serves as the run format. It is placed at the
                      // builder's current length, which is where its text is appended next, and
                      // WriteToXml later recognises it by its non-null Text.
                      Format(sb.Length, text.Length, field);
                      sb.Append(text);
                    }
                  }
                  break;
                case "r":
                  {
                    TextFormat runProperty = null;

                    string value = null;
                    if (!reader.IsEmptyElement)
                    {
                      bool endOfRun = false;
                      // Reads rPr and t children until the run's own end tag and skips any other
                      // child.
                      while (!endOfRun && reader.Read())
                      {
                        switch (reader.NodeType)
                        {
                          case System.Xml.XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                              case "rPr": // RunProperties
                                runProperty = new TextFormat();
                                runProperty.Import(reader, part, context);
                                break;
                              case "t":
                                value = GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.ReadContentText(reader);
                                fieldAccomplished = true;
                                break;
                              default:
                                GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                            }
                            break;
                          case System.Xml.XmlNodeType.EndElement:
                            endOfRun = true;
                            break;
                        }
                      }
                    }

                    // Empty text adds nothing, and its rPr is dropped. Text without an rPr is
                    // appended with no run, so it is written back as plain text.
                    if (string.IsNullOrEmpty(value) == false)
                    {
                      // 書式付き文字列が指定された
                      if (runProperty != null)
                        this.Format(sb.Length, value.Length, runProperty);
                      sb.Append(value);
                    }
                  }
                  break;
                case "br": // 改行
                  {
                    TextFormat runProperty = null;
                    // A break adds one newline character, and an rPr inside it becomes a
                    // one-character run over that newline.
                    bool endOfBreak = reader.IsEmptyElement;
                    // Reads until the first end element. A self-closing br has no children, so
                    // the loop is skipped for it, like the r case above.
                    while (!endOfBreak && reader.Read())
                    {
                      switch (reader.NodeType)
                      {
                        case System.Xml.XmlNodeType.Element:
                          if (reader.LocalName == "rPr") // RunProperties
                          {
                            runProperty = new TextFormat();
                            runProperty.Import(reader, part, context);
                          }
                          break;
                        case System.Xml.XmlNodeType.EndElement:
                          endOfBreak = true;
                          break;
                      }
                    }

                    if (runProperty != null)
                      this.Format(sb.Length, 1, runProperty);
                    sb.Append('\n');
                  }
                  break;
                case "endParaRPr":
                  endParagraphRunProperties = new TextFormat();
                  endParagraphRunProperties.Import(reader, part, context);
                  break;
                default:
                  GrapeCity.Spreadsheet.IO.OpenXml.OpenXmlHelper.IgnoreReadingElement(reader);
                  break;
              }
              break;
            case System.Xml.XmlNodeType.EndElement:
              endOfParagraph = true;
              break;
          }
        }

        // Assigned only after the loop and only when one was found, so an existing end format
        // survives a paragraph without endParaRPr.
        if (endParagraphRunProperties is not null)
          _endParagraphRunProperties = endParagraphRunProperties;
      }
    }

    internal void WriteToXml(System.Xml.XmlWriter writer, GrapeCity.IO.Packaging.PackagePart part, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context, bool v8Scope, ref int drawingIdCounter)
    {
      // <a:pPr/>
      if (this.paragraphProperties != null)
        this.paragraphProperties.WriteXml(writer, part, context, v8Scope, ref drawingIdCounter, "pPr");

      var runlist = this._textRunArray;
      // A null run array counts as zero runs.
      var runCount = runlist == null ? 0 : runlist._elementCount;
      string plainText = _textDocument.Text;

      {
        // 通常テキスト
        if (string.IsNullOrEmpty(plainText) == false)
        {
          // 通常テキスト
          if (runCount == 0)
          {
            // 書式なし
            if (this.paragraphLength > 0)
            {
              // With no runs, the whole paragraph range is written as one plain run, and a
              // zero-length paragraph writes no run at all.
              writer.WriteStartElement("a", "r", null);
              writer.WriteElementString("a", "t", null, plainText.Substring(this.paragraphStart, this.paragraphLength));
              writer.WriteEndElement();
            }
          }
          else
          {
            // 書式あり
            var textRuns = runlist._values;
            var starts = runlist._startIndexes;
            var ends = runlist._endIndexes;

            int start = 0;
            // Starting end one before paragraphStart makes the gap test treat the paragraph start
            // as the first uncovered position. For example, with paragraphStart 10 and a first run
            // at 14, end is 9 and 14 > 10, so characters 10 to 13 are written as a plain run.
            int end = this.paragraphStart - 1;
            for (int i = 0; i < runCount; i++)
            {
              // 書式が指定されていない部分
              if (starts[i] > end + 1)
              {
                // 無書式文字列部
                start = end + 1;
                end = starts[i] - 1;

                writer.WriteStartElement("a", "r", null);
                writer.WriteElementString("a", "t", null, plainText.Substring(start, end - start + 1));
                writer.WriteEndElement();
              }

              start = starts[i];
              end = ends[i];

              // A run is skipped only when its end lies before its start and the character at its
              // start is a newline.
              if (start <= end || plainText[start] != '\n')
              {
                if (textRuns[i] != null)
                {
                  // A run format with a non-null Text is a field stored by ReadFromXml. It is cast
                  // back and written as fld, with its Text as the type and its Id as the id.
                  if (textRuns[i].Text != null)
                  {
                    // フィールド
                    var field = (global::TextField2)textRuns[i];

                    writer.WriteStartElement("a", "fld", null);
                    writer.WriteAttributeString("type", field.Text);
                    writer.WriteAttributeString("id", field.Id.ToString("B"));
                  }
                  else
                  {
                    // 書式付き文字列
                    writer.WriteStartElement("a", "r", null);
                  }

                  // TextFormat.Empty writes no properties. Inside this branch plainText is never
                  // empty, so the tag chosen is always rPr.
                  if (textRuns[i] != TextFormat.Empty)
                    textRuns[i].Export(writer, part, context, v8Scope, ref drawingIdCounter, !string.IsNullOrEmpty(plainText) ? "rPr" : "endParaRPr", "a");
                }
                else
                  writer.WriteStartElement("a", "r", null);

                // テキストを出力
                writer.WriteElementString("a", "t", null, plainText.Substring(start, end - start + 1));
                writer.WriteEndElement();
              }
            }

            // 未割り当てテキスト
            if (end < this.paragraphStart + this.paragraphLength - 1)
            {
              // Text after the last run, up to the paragraph end, is written as a plain run. For
              // example, paragraphStart 10 and length 10 end at 19, so a last run ending at 15
              // leaves Substring(16, 4), which is characters 16 to 19.
              writer.WriteStartElement("a", "r", null);
              writer.WriteElementString("a", "t", null, plainText.Substring(end + 1, this.paragraphStart + this.paragraphLength - end - 1));
              writer.WriteEndElement();
            }
          }
        }
      }

      // <a:endParaRPr/>
      if (_endParagraphRunProperties != null)
        _endParagraphRunProperties.Export(writer, part, context, v8Scope, ref drawingIdCounter, "endParaRPr", "a");
    }

    internal TextParagraph CloneParagraph(TextDocument textDocument, bool firstClone = true)
    {
      // Starts from fresh properties without a default format; runs, the end format and the
      // paragraph properties are then copied in from this paragraph.
      var paragraph = new TextParagraph(false);
      {
        if (this._textRunArray != null)
        {
          // The interval array is cloned first for its indexes. Each non-null format is then
          // cloned with firstClone and copied over the cloned array's values, while null entries
          // stay null.
          paragraph._textRunArray = this._textRunArray.Clone();
          int num = paragraph._textRunArray._values.Length;
          if (num > 0)
          {
            TextFormat[] values = new TextFormat[num];
            for (int i = 0; i < num; i++)
            {
              if (this._textRunArray._values[i] != null)
              {
                var format = this._textRunArray._values[i];
                if (format != null)
                  values[i] = format.Clone(firstClone);
              }
            }

            System.Array.Copy(values, paragraph._textRunArray._values, num);
          }
        }

        paragraph.paragraphStart = this.paragraphStart;
        paragraph.paragraphLength = this.paragraphLength;
        // The clone points at the given document rather than this paragraph's, so its start and
        // length must be valid in that text.
        paragraph._textDocument = textDocument;
        paragraph._endParagraphRunProperties = _endParagraphRunProperties?.Clone(true);

        if (this.paragraphProperties != null)
          paragraph.paragraphProperties = this.paragraphProperties.Duplicate();
      }
      return paragraph;
    }

    internal GrapeCity.Spreadsheet.IntervalArray<TextFormat> Runs { get => this._textRunArray; set => this._textRunArray = value; }

    public int TextRunCount => (this._textRunArray != null && this._textRunArray._elementCount > 0
      ? this._textRunArray._elementCount
      : 0);

    internal void ResetRuns()
    {
      // Also drops the end-paragraph format.
      this._textRunArray = null;
      _endParagraphRunProperties = null;
    }

    public string GetTextRun(int index, out TextFormat format)
    {
      // When there are no runs, or the index is past them, the whole paragraph text is returned
      // with the end-paragraph format, or an empty string for a zero-length paragraph.
      if (this._textRunArray == null || index >= this._textRunArray.ElementCount)
      {
        format = _endParagraphRunProperties;
        return (this.paragraphLength != 0) ? _textDocument.Text.Substring(this.paragraphStart, this.paragraphLength) : "";
      }

      format = this._textRunArray._values[index];

      int start = this._textRunArray._startIndexes[index];
      int end = this._textRunArray._endIndexes[index];
      // Uses the run's absolute, inclusive indexes, and returns null when the document text is
      // empty.
      return _textDocument.Length != 0 ? _textDocument.Text.Substring(start, end - start + 1) : null;
    }

    public TextFormat GetRun(int index, out int start, out int end)
    {
      if (this._textRunArray == null || index >= this._textRunArray.ElementCount)
      {
        // Past the runs, both positions are -1 and the end-paragraph format is returned.
        start = end = -1;
        return _endParagraphRunProperties;
      }

      start = this._textRunArray._startIndexes[index];
      end = this._textRunArray._endIndexes[index];

      return this._textRunArray._values[index];
    }

    internal void UpdateRun(int index, int newStart, int newEnd)
    {
      // A run that began at the paragraph start moves the paragraph start with it; paragraphLength
      // stays the same.
      if (this._textRunArray._startIndexes[index] == this.paragraphStart)
        this.paragraphStart = newStart;

      this._textRunArray._startIndexes[index] = newStart;
      this._textRunArray._endIndexes[index] = newEnd;
    }

    public void Format(int start, int length, TextFormat format)
    {
      var textRuns = this._textRunArray;
      // The array is created on first use, even when the call then ends on the whole-paragraph
      // branch. Otherwise the range is cleared first, so the new format replaces any overlapping
      // runs.
      if (textRuns == null)
        this._textRunArray = textRuns = new GrapeCity.Spreadsheet.IntervalArray<TextFormat>();
      else
        textRuns.Clear(start, length);

      // 規定書式
      if (start == this.paragraphStart && length == this.paragraphLength)
      {
        // A range that covers exactly the whole paragraph becomes the default format and leaves
        // the cleared range with no run; any other range is filled with format.
        DefaultFormat = format;
        return;
      }

      textRuns.Fill(start, length, format);
    }

    internal void CopyParagraphProperties(TextParagraph paragraph)
    {
      // Stores a duplicate of the other paragraph's properties rather than the same object.
      this.paragraphProperties = paragraph.paragraphProperties.Duplicate();
    }

    #endregion
  }
}
