using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section.InternalC
{
	/// <summary>
	/// Stores the data used to render simple text into a spreadsheet cell.
	/// </summary>
	internal class PageItemText : PageItem
	{
		/// <summary>
		/// The text associated with this object.
		/// </summary>
		protected string text = "";
		protected bool isMultiLine = false;
		private bool isTextClipped;
		private bool hasHardBackColor = false;
		private GrapeCity.QuaveRen.Document.Section.TextInfoItem _textInfo;
		private System.Drawing.Color hardBackColor = Color.Empty;

		/// <summary>
		/// Gets a value indicating whether the text has been clipped.
		/// </summary>
		public bool IsTextClipped
		{
			get { return isTextClipped; }
		}

		public bool HasHardBackColor
		{
			get { return hasHardBackColor; }
		}

		public Color HardBackColor
		{
			get { return hardBackColor; }
			set { hardBackColor = value; hasHardBackColor = true; }
		}

		// hyperLink contains hyperlink information if exists.
		protected string hyperLink = "";

		/// <summary>
		/// Initializes a new instance of the PageItemText class using
		/// the specified bounds, text, hyperlink, multi-line clipping flag
		/// and text information.
		/// </summary>
		/// <param name="bounds">Initial bounds for the page item.</param>
		/// <param name="styleContext">Formatting for this text render width.</param>
		/// <param name="text">The text; must not be null.</param>
		/// <param name="hyperLink">Hyperlink to display for the text given.</param>
		/// <param name="performMultiLineTextClipping"></param>
		/// <param name="textInfo">Value and format information for the text.</param>
		public PageItemText(RectangleF bounds, DataDynamics.QuaveRen.Export.InternalC.ExportContext styleContext, string text,
			string hyperLink, bool performMultiLineTextClipping, GrapeCity.QuaveRen.Document.Section.TextInfoItem textInfo)
			: base(bounds, styleContext)
		{
			this.Init(bounds, text, hyperLink, performMultiLineTextClipping, textInfo);
		}
		public PageItemText(RectangleF bounds, PageItemStyle styleContext, string text,
						  string hyperLink, bool performMultiLineTextClipping, GrapeCity.QuaveRen.Document.Section.TextInfoItem textInfo)
		: base(bounds, styleContext)
		{
			this.Init(bounds, text, hyperLink, performMultiLineTextClipping, textInfo);
		}

		/// <summary>
		/// Sets the parameters store by this instance.
		/// </summary>
		/// <param name="bounds">Bounds, in drawing coordinates.</param>
		/// <param name="text">The text to assign to this instance.</param>
		/// <param name="hyperLink">The hyperlink to assign to this instance.</param>
		/// <param name="performMultiLineTextClipping">Whether or not text clipping should occur on this instance.</param>
		private void Init(RectangleF bounds, string text, string hyperLink,
			bool performMultiLineTextClipping, GrapeCity.QuaveRen.Document.Section.TextInfoItem textInfo)
		{
			if (text == null)
				throw new System.ArgumentNullException("text");

			this.text = text;

			// An empty hyperlink leaves the field at its empty-string default; a null hyperlink is
			// stored as null, and Render checks for both.
			if (hyperLink != string.Empty)
				this.hyperLink = hyperLink;

			this._textInfo = textInfo;

			if (text == string.Empty)
			{
				// Empty text counts as clipped only when its bounds are empty too.
				if (bounds.IsEmpty)
					isTextClipped = true;
			}
			else if (performMultiLineTextClipping)
			{
				string[] lines = text.Split('\n');
				if (lines.Length > 1)
				{
					isMultiLine = true;
					// Multi-line text gets an extra 0.084 in drawing units of width.
					this.bounds.Width += 0.084f;
				}
				// Splitting and rejoining on newline leaves the text unchanged; only the line
				// count is used.
				this.text = string.Join("\n", lines);
			}
		}

		public string Text
		{
			get { return text; }
		}

		public override void Render(DDSheet sheet, int xlStartRow, int xlStartCol, int xlEndRow, int xlEndCol, bool useCellMerging)
		{
			DDCell cell;
			// Without merging, right-aligned text goes into the last column so it lines up with
			// the right edge; other text goes into the first column.
			if (useCellMerging || ForceMergeCell)
				cell = sheet.Cell(xlStartRow, xlStartCol);
			// ref bug #11577 #11895
			else
			{
				int rw = xlStartRow;
				int cl = (this.style.TextAlignment == GrapeCity.QuaveRen.Document.Section.TextAlignment.Right) ?
					xlEndCol : xlStartCol;
				cell = sheet.Cell(rw, cl);
			}

			// Wrap and hyperlink are set before the empty-text return, so an empty cell still
			// receives them.
			if (this.isMultiLine || this.ForceMergeCell == true)
				cell.WrapText = true;

			if (hyperLink != null && hyperLink != "")
				cell.Hyperlink = hyperLink;

			if (this.text == null || this.text == string.Empty)
				return;

			string valueText = text;

			// Newlines are replaced with spaces when the cell is not merged, so the value stays on
			// one line.
			if (isMultiLine && !useCellMerging)
			{
				valueText = text.Replace("\n", " ");
			}

			// With no value information, the "@" format stores the text as literal text in the
			// spreadsheet.
			if (_textInfo == null)
			{
				cell.NumberFormat = "@";
				cell.SetValue(valueText);
				return;
			}

			string nf;
			object val;
			FormatConverter.GetExcelFormatAndValue(_textInfo.OutputFormat, _textInfo.CultureId, _textInfo.CurrencyCultureId, _textInfo.Value, valueText, out nf, out val);
			cell.NumberFormat = nf;
			// The converter returns a string value only for the "@" format; any other format is
			// expected to carry a double. A mismatch will throw on the cast.
			if (nf == "@") {
				cell.SetValue((string)val);
			}
			else {
				cell.SetValue((double)val);
			}
		}

		public override void RenderStyle(XlsCellRenderer cell)
		{

			PageItemStyle cellStyle = cell.Style;
			PageItemStyle style = this.style;
			if (ForceMergeCell)
				cell.ForceMergeCell = true;

			// A hard back colour takes precedence over the colour already on the cell; otherwise
			// that cell colour is kept. Every other style part comes from this item.
			Color backColor = Color.Transparent;
			bool isTransparent = true;
			if (hasHardBackColor)
			{
				backColor = hardBackColor;
				isTransparent = false;
			}
			else if (cellStyle.HasStyle)
			{
				backColor = cellStyle.BackColor;
				isTransparent = cellStyle.BackStyleTransparent;
			}
			cell.Style = new PageItemStyle(backColor, isTransparent,
				style.TextAlignment, style.VerticalTextAlignment, style.TextAngle,
				style.ForeColor, style.Font, style.CharacterSpacing, style.Padding);

			if (this.Border != null)
			{
				cell.Border = this.Border;
			}
		}

		/// <summary>
		/// Page item text is a text record.
		/// </summary>
		public override bool IsTextRecord
		{
			get { return true; }
		}

		/// <summary>
		/// Page item text does not overlay.
		/// </summary>
		public override bool IsBackColor
		{
			get { return false; }
		}

		/// <summary>
		/// Signifies that the PageItemText has been wrapped
		/// lines along the horizontal access.
		/// </summary>
		public virtual bool IsTextMultiline
		{
			get { return this.isMultiLine; }
		}

		/// <summary>
		/// Text is not permitted to overlap other page items.
		/// </summary>
		public override bool IsOverlapPermitted
		{
			get
			{
				return false;
			}
		}
	}
}
