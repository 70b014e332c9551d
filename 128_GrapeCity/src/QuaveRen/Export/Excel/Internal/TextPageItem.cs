/*
 * Represents one piece of text placed on the sheet, with an optional hyperlink, number-format
 * source data and a hard background color. Construction stores the text and flags multiline text.
 * RenderStyle then copies the item's text style into the owning ExcelCell. Render picks the target
 * cell and writes the value either as plain text or through the format converter. ExcelCell calls
 * RenderStyle before Render for each child.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
    using System;
    using System.Drawing;

    using SP = GrapeCity.SpreadBuilder;
    using GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.QuaveRen.Drawing;

    internal class TextPageItem : LayoutItem
    {
        private TextInfoItem _textInfo;
        protected string text = "";
        protected string hyperLink = "";
        protected bool isMultiLine;
        private bool isTextClipped;
        /// <summary>
        /// Empty until HardBackColor is assigned. The separate flag records the assignment, so any
        /// assigned color, Empty included, then counts.
        /// </summary>
        private Color hardBackColor = Color.Empty;
        private bool hasHardBackColor;

        public bool IsTextClipped
        {
            get
            {
                return isTextClipped;
            }
        }
        public bool HasHardBackColor
        {
            get
            {
                return hasHardBackColor;
            }
        }

        public Color HardBackColor
        {
            get 
            {
                return hardBackColor; 
            }
            set 
            {
                hardBackColor = value;
                // Assigning always sets the flag, and nothing here clears it.
                hasHardBackColor = true;  
            }
        }

        public TextPageItem(RectangleF bounds, RenderContext styleContext, string text, string hyperLink, bool performMultiLineTextClipping, TextInfoItem textInfo)
            : base(bounds, styleContext)
        {
            this.Init(bounds, text, hyperLink, performMultiLineTextClipping, textInfo);
        }

        public TextPageItem(RectangleF bounds, ItemStyle styleContext, string text, string hyperLink, bool performMultiLineTextClipping, TextInfoItem textInfo)
            : base(bounds, styleContext)
        {
            this.Init(bounds, text, hyperLink, performMultiLineTextClipping, textInfo);
        }

        private void Init(RectangleF bounds, string text, string hyperLink, bool performMultiLineTextClipping, TextInfoItem textInfo)
        {
            // Null text throws; empty text is allowed.
            if (text == null)
                throw new ArgumentNullException("text");

            this.text = text;

            // An empty link keeps the field's empty default; any other value, null included,
            // replaces it.
            if (hyperLink != String.Empty)
                this.hyperLink = hyperLink;

            _textInfo = textInfo;

            if (text == String.Empty)
            {
                // Empty text with empty bounds counts as clipped. Empty text skips the multiline
                // check either way.
                if (bounds.IsEmpty)
                {
                    this.isTextClipped = true;
                }
                return;
            }

            if (performMultiLineTextClipping)
            {
                // Any newline makes the text multiline; the text is then rebuilt from the same
                // lines and separator.
                string[] lines = text.Split(new char[] { '\n' }, int.MaxValue);
                if (lines.Length > 1)
                {
                    this.isMultiLine = true;
                    // goofy -- i know -- but it looks decent
                    this.bounds.Width += 0.084f;
                }
                this.text = String.Join("\n", lines);
            }
        }

        public string Text
        {
            get { return this.text; }
        }

        public override void Render(SP.DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
        {
            SP.Cells.DDCell c;
            int xlColumn;

            // With merging, the value goes to the top-left cell of the range. Without it,
            // right-aligned text goes to the end column so it sits at the right edge: start column
            // 3 and end column 5 give column 5. Other alignments use the start column, and the row
            // is always the start row.
            if (useCellMerging || this.ForceMergeCell)
            {
                c = sheet.Cell(xlStartRow, xlStartCol);
            }
            else
            {
                if (style.TextAlignment == TextAlignment.Right)
					xlColumn = xlEndCol;
				else
					xlColumn = xlStartCol;
                int row = xlStartRow;
                c = sheet.Cell(row, xlColumn);
            }

            // Wrap and hyperlink are set before the empty-text check, so an empty item can still
            // produce a wrapping or linked cell.
            if (this.isMultiLine || this.ForceMergeCell)
            {
                c.WrapText = true;
            }
            if (this.hyperLink != null && this.hyperLink != "")
            {
                c.Hyperlink = this.hyperLink;
            }

            if (this.text == null || this.text == string.Empty)
                return;

            string txt = this.text;

            if (this.isMultiLine && !useCellMerging)
            {
                // An unmerged cell shows the lines joined by spaces.
                txt = this.text.Replace("\n", " ");
            }

            if (this._textInfo == null)
            {
                // Without format data the value is stored under Excel's text format @, so it is
                // kept as typed.
                c.NumberFormat = "@";
                c.SetValue(txt);
            }
            else
            {
                string localFormat;
                object value;
                // The converter returns the Excel format and the value. A text format gets the
                // value as a string; any other format gets it as a double.
                SP.FormatConverter.GetExcelFormatAndValue(_textInfo.OutputFormat,
                                                          _textInfo.CultureId,
                                                          _textInfo.CurrencyCultureId,
                                                          _textInfo.Value,
                                                          txt,
                                                          out localFormat,
                                                          out value);
                c.NumberFormat = localFormat;

                if (localFormat == "@")
                {
                    c.SetValue((string)value);
                }
                else
                {
                    c.SetValue((double)value);
                }
            }
        }

        public override void RenderStyle(ExcelCell cell)
        {
            ItemStyle newStyle = cell.Style;
            ItemStyle currentSyle = this.style;
            if (this.ForceMergeCell)
            {
                cell.ForceMergeCell =  true;
            }

            // Back color priority is the item's hard color, then the color already on the cell's
            // style, then transparent. Alignment, angle, colors, font, spacing and padding come
            // from this item and replace what an earlier child set.
            Color backColor = System.Drawing.Color.Transparent;
            bool transparent = true;
            if (this.hasHardBackColor)
            {
                backColor = this.hardBackColor;
                transparent = false;
            }
            else if (newStyle.HasStyle)
            {
                backColor = newStyle.BackColor;
                transparent = newStyle.BackStyleTransparent;
            }
            cell.Style = new ItemStyle(backColor, transparent, currentSyle.TextAlignment, currentSyle.VerticalTextAlignment, currentSyle.TextAngle, currentSyle.ForeColor, currentSyle.Font, currentSyle.CharacterSpacing, currentSyle.Padding);

            // A null border keeps any border that an earlier child set.
            if (this.Border != null)
            {
                cell.Border = this.Border;
            }
        }

        public override bool IsTextRecord
        {
            get
            {
                return true;
            }
        }

        public override bool IsBackColor
        {
            get
            {
                return false;
            }
        }
        public virtual bool IsTextMultiline
        {
            get
            {
                return this.isMultiLine;
            }
        }
        public override bool IsOverlapPermitted
        {
            get
            {
                return false;
            }
        }
    }
}
