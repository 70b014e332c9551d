/*
 * Turns one run of text into a PDF BT…ET block. It resolves the font through context.FontPool,
 * computes the baseline position in points and writes the text matrix with Tm, then selects fonts
 * and shows strings with Tj or TJ. When the base font has linked fallback fonts, CreatePdfText
 * splits the text into runs according to which font contains each character, and ProcessString
 * writes a font selection and a string for each run. Bold and italic that a font lacks are
 * simulated: bold with text render mode 2 plus a stroke width, italic with a shear in the text
 * matrix. Render then draws underline and strikeout as stroked lines whose length comes from a
 * GDI+ measurement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// Holds a single color, reported as both the stroke color and the fill color. It fills the
	/// glyphs and strokes the simulated bold outline and the decoration lines.
	/// </summary>
	internal sealed class PdfText : PdfElement, IPdfElementWithStrokeColor, IPdfElementWithFillColor
	{
		#region Privates

		/// <summary>
		/// Used directly as the shear coefficient in the text matrix when a font without an italic
		/// face must look italic.
		/// </summary>
		private const float ItalicInclineAngleInRadians = 0.3f;
		/// <summary>
		/// Rotation in tenths of a degree; GetRotationTm divides by 1800 after multiplying by π.
		/// </summary>
		private int _textAngle;
		private PointF _location;
		private string _text;
		private int _fontIndex;
		private Color _textColor;
		private float _characterSpacing;
		private float _wordSpacing;
		private bool _verticalText = false;
		/// <summary>
		/// Set while a run used simulated bold, so that a later run in a font with a real bold face
		/// resets the render mode to 0.
		/// </summary>
		private bool _previousBoldSimulation = false;
		private const int TAB_TO_SPACECOUNT = 4;

		#endregion

		#region Constructors

		public PdfText(int fontIndex, string text, PointF location, Color color)
			: this(fontIndex, text, location, 0, color, false)
		{
		}

		public PdfText(int fontIndex, string text, PointF location, int textAngle)
			: this(fontIndex, text, location, textAngle, Color.Black, false)
		{
		}

		public PdfText(int fontIndex, string text, PointF location, int textAngle, Color color, bool isVertical)
			: this(fontIndex, text, location, textAngle, color, isVertical, 1.0f, 1.0f)
		{
		}

		/// <summary>
		/// These multiply the font size in the text matrix and the underline length. They are not
		/// serialized, so an element filled by Read keeps 1.
		/// </summary>
		private readonly float _hScaling = 1.0f;
		private readonly float _vScaling = 1.0f;

		public PdfText(int fontIndex, string text, PointF location, int textAngle, Color color, bool isVertical, float hScaling, float vScaling)
		{
			_fontIndex = fontIndex;
			_text = text;
			_location = location;
			_textColor = color;
			_textAngle = textAngle;
			_verticalText = isVertical;
			_vScaling = vScaling;
			_hScaling = hScaling;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// This Constructor is neccessary for serialization (internal use only)
		/// </summary>
		public PdfText()
		{
		}
		public string StrokeGState { get; set; }

		public string FillGState { get; set; }

		Color IPdfElementWithStrokeColor.StrokeColor
		{
			get { return _textColor; }
		}

		Color IPdfElementWithFillColor.FillColor
		{
			get { return _textColor; }
		}

		internal static float MeasureCharacterSpacing(string text, float characterSpacing)
		{
			return GrapeCity.QuaveRen.Export.Pdf.AR.Implementation.RTextForPdf.MeasureCharacterSpacing(text, characterSpacing);
		}

		/// <summary>
		/// True: to draw each character rotated by 90 degree ant
		/// cummulative transform with each character
		/// </summary>
		public bool VerticalText
		{
			get { return _verticalText; }
			set { _verticalText = value; }
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			string text = _text;

			var pdfFonts = context.FontPool;
			var fInfo = pdfFonts.GetFontInfo(_fontIndex);
			var pf = pdfFonts.GetBaseFont(fInfo.BaseFontId);

			bool rotateText = false;
			// Only the first character is tested. In vertical layout, text starting below U+3000
			// is turned sideways, and text starting at or above it stays upright.
			if (VerticalText && text.Length > 0 && (text[0] < 0x3000))
			{
				rotateText = true;
			}

			float x = _location.X * 72f;

			if (VerticalText)
			{
				float lineHeight = context.FontPool.GetLineHeight(_fontIndex);
				// Vertical text moves right by half the gap between the line height and the
				// baseline position, in points.
				x += (lineHeight - fInfo.BaseLinePosition) * 72f / 2f;
			}

			float yBase = fInfo.BaseLinePosition;
			float yPos = _location.Y;
			// The baseline offset, scaled vertically, moves the origin from _location.Y down to
			// the baseline. Sideways text skips this step.
			if (!rotateText)
			{
				yPos += yBase*_vScaling;
			}

			float y = (context.PageHeight - yPos) * 72f;

			string str = CreatePdfText(text, rotateText, context, fInfo, pf, x, y);
			// When no run was produced, nothing is written: no color, no BT block and no
			// decorations.
			if (str.Length == 0)
			{
				return;
			}
			// Replaces Empty with Black on the element itself, so later renders also see Black.
			if (_textColor == Color.Empty)
			{
				_textColor = Color.Black;
			}

			string pdfTextColor = "";
			// When the context already holds this color, pdfTextColor stays empty and only a tab
			// line is written.
			if (context.FillColor != _textColor)
			{
				if (!string.IsNullOrEmpty(FillGState))
				{
					sb.AppendFormat("{0} gs\r\n", FillGState);
				}
				pdfTextColor = PdfUtil.FillColorToPS(_textColor);
				context.FillColor = _textColor;
			}

			sb.Append("BT\n");
			sb.AppendFormat(__invFmt, "\t{0}\n", pdfTextColor);
			// Tw stays 0 because word spacing is produced through TJ offsets. The closing 0 Tr
			// restores plain fill mode in case simulated bold set 2 Tr.
			sb.AppendFormat(__invFmt, "\t0 Tw\n{0}", str);
			sb.AppendFormat(__invFmt, "\t0 Tr\n");
			sb.Append("ET\n");

			// TrimEnd with an empty array strips trailing white space, so decorations stop at the
			// last visible character.
			var textSize = GetTextSize(text.TrimEnd(new char[0]), context);

			var fontStyle = fInfo.FontStyle;

			if ((fontStyle & FontStyle.Underline) != 0)
			{
				var underlinePos = fInfo.UnderlinePosition;
				var underlineThickness = fInfo.UnderlineThickness;
				AppendRenderLine(context, textSize, sb, x, y, underlineThickness, underlinePos);
			}

			if ((fontStyle & FontStyle.Strikeout) != 0)
			{
				float strikeOutPos = fInfo.StrikeOutPosition;
				float strikeOutThickness = fInfo.StrikeOutThickness;
				AppendRenderLine(context, textSize, sb, x, y, strikeOutThickness, strikeOutPos);
			}
		}

		/// <summary>
		/// Formats the six numbers a b c d e f followed by Tm. The empty first element produces the
		/// leading space.
		/// </summary>
		private static string GetTm(float[] m22, float x, float y)
		{
			string[] mArray = new string[8] { "" , // Need for the readability of the result string.
				                                    m22[0].ToString("0.##", __invFmt),
					                                m22[1].ToString("0.##", __invFmt),
					                                m22[2].ToString("0.##", __invFmt),
					                                m22[3].ToString("0.##", __invFmt),
					                                x.ToString("0.#####", __invFmt),
					                                y.ToString("0.#####", __invFmt), "Tm" };
			return String.Join(" ", mArray);
		}

		private void AppendRenderLine(PdfRenderContext context, SizeF textSize,
			StringBuilder sb, float x, float y, float lineThickness, float linePos)
		{
			if (context.StrokeColor != _textColor)
			{
				if (!string.IsNullOrEmpty(StrokeGState))
				{
					sb.AppendFormat("{0} gs\r\n", StrokeGState);
				}
				sb.Append(PdfUtil.StrokeColorToPS(_textColor));
				context.StrokeColor = _textColor;
			}

			sb.Append(PdfUtil.LineStyleToPS(DashStyle.Solid, lineThickness));
			sb.Append(" ");

			context.LineStyle = DashStyle.Solid;
			context.StrokeWidth = lineThickness;
			// The path is placed half a thickness below linePos, so the top edge of the stroke
			// lies at linePos. For example, y=700, linePos=-0.02 and thickness 0.02 give lp = 700
			// - 0.03 * 72 = 697.84.
			float lp = y + (linePos - (0.5f) * lineThickness) * 72f;
			// For example, 192 pixels at 96 dpi with scaling 1 gives 144 points.
			float lw = textSize.Width / context.Graphics.DpiX * 72f * _hScaling; // take into account horizontal scaling and convert to points
			sb.AppendFormat(__invFmt, "{0:0.#####} w ", lineThickness * 72f);
			sb.AppendFormat(__invFmt, "{0} {1} m ", x, lp);
			sb.AppendFormat(__invFmt, "{0} {1} l S ", x + lw, lp);
		}

		/// <summary>
		/// For angle 0, builds the matrix directly. Horizontal text gets [fs2 0 fs·italic fs], with
		/// the shear in c. Sideways text gets [0 -fs fs2 fs2·italic], which turns the glyph x axis
		/// to point down the page. Any other angle rotates the sheared font matrix instead.
		/// </summary>
		internal string GetRotationTm(float fontSize, float italicAngle, bool rotateText, float x, float y)
		{
			if (_textAngle == 0)
			{
				float fs = fontSize * _vScaling;
				float fs2 = fontSize * _hScaling;

				if (rotateText)
				{
					return GetTm(new float[] { 0, -fs, fs2, fs2 * italicAngle }, x, y);
				}
				
				return GetTm(new float[] { fs2, 0, fs * italicAngle, fs }, x, y);
			}

			float a11 = fontSize;
			float a21 = fontSize * italicAngle;
			float a12 = fontSize;

			double teta = _textAngle * Math.PI / 1800;

			float cosTeta = (float)Math.Cos(teta);
			float sinTeta = (float)Math.Sin(teta);

			// Multiplies the rotation by the sheared matrix. For _textAngle 900 with no italic,
			// teta = π/2, which gives b11 = 0, b12 = fontSize, b21 = -fontSize and b22 = 0.
			float b11 = cosTeta * a11 + sinTeta * a21;
			float b12 = cosTeta * 0 + sinTeta * a12;
			float b21 = -sinTeta * a11 + cosTeta * a21;
			float b22 = -sinTeta * 0 + cosTeta * a12;
			return GetTm(new float[] { b11, b12 * _vScaling, b21 * _hScaling, b22 }, x, y);
		}

		private SizeF GetTextSize(string text, PdfRenderContext context, bool includeCharacterSpacing = true)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			// Measures in device pixels with the GDI+ reference font and the typographic format.
			// Character spacing is scaled by DpiX into the same pixel units when it is included.
			var f = context.FontPool.GetReferenceFont(_fontIndex);
			var size = context.Graphics.MeasureString(text, f, 16777215, StringFormat.GenericTypographic);
			if (includeCharacterSpacing)
			{
				size.Width += MeasureCharacterSpacing(text, CharacterSpacing) * context.Graphics.DpiX;
			}
			return size;
		}

		private float GetDefaultWordSpacing(string text, PdfRenderContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));
			// Returns 0 for zero or one word. Otherwise it returns the gap per space, converted
			// from pixels by DpiX. For example, "a b c" measuring 100 px, with words summing to 80
			// px at 96 dpi, gives 10 / 96. Runs of spaces count as a single gap.
			var words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToArray();
			if (words.Length <= 1)
				return 0f;

			var spaceCount = words.Length - 1;
			var wordSum = words.Sum(word => GetTextSize(word, context, false).Width);
			var totalSize = GetTextSize(text, context, false).Width;
			return (totalSize - wordSum) / spaceCount / context.Graphics.DpiX;
		}

		/// <summary>
		/// Compiled in only when DEBUG_PDF is defined; otherwise calls to it are removed. It draws
		/// short marker lines at the line gap, the ascent, the descent and the top of _location.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_PDF")]
		private void BaselinesDebugOutput(StringBuilder sb, PdfRenderContext context, 
			PdfFonts.FontInfo fInfo, float baseLineHeight)
		{
			sb.Append(PdfUtil.LineStyleToPS(DashStyle.Solid, fInfo.UnderlineThickness));
			sb.Append(" ");
			
			//output baselines for debug
			const float len = 8f;

			echoInvFormat(0, len, context.PageHeight - (_location.Y + baseLineHeight + fInfo.LineGap), fInfo.UnderlineThickness * 2);
			sb.Append(PdfUtil.StrokeColorToPS(Color.Red));

			echoInvFormat(0, len, context.PageHeight - (_location.Y + baseLineHeight + fInfo.LineGap - fInfo.Ascent), fInfo.UnderlineThickness);
			echoInvFormat(0, len, context.PageHeight - (_location.Y + baseLineHeight + fInfo.LineGap + fInfo.Descent), fInfo.UnderlineThickness);
			sb.Append(PdfUtil.StrokeColorToPS(Color.Magenta));

			echoInvFormat(0, len, context.PageHeight - _location.Y, fInfo.UnderlineThickness);

			void echoInvFormat(float x1, float x2, float yLine, float width)
			{
				sb.AppendFormat(__invFmt, "{0:0.#####} w ", width * 72f);
				sb.AppendFormat(__invFmt, "{0} {1} m ", x1 * 72f, yLine * 72f);
				sb.AppendFormat(__invFmt, "{0} {1} l S ", x2 * 72f, yLine * 72f);
			}
		}

		private void GetPdfStringWithWordSpacing(PdfRenderContext context, float fontSize, PdfFonts.PdfFont pf, string str, StringBuilder sb)
		{
			var defaultWordSpacing = GetDefaultWordSpacing(_text, context);
			// The TJ offset replaces each space: it is negative thousandths of text space, which
			// moves the next word right. For example, 0.05 + 0.1 + 0 at font size 12 gives 0.15 *
			// 72 / 12 * 1000 = " -900 ". The default spacing is measured over all of _text, not
			// just str.
			var additionalSpacingString = $" -{(defaultWordSpacing + WordSpacing + CharacterSpacing) * 72f / fontSize * 1000:0} ";
			sb.Append("[");
			var startSb = sb.Length;
			foreach (var word in str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
			{
				// A separator is written only between words, never before the first one.
				if (sb.Length - startSb > 0)
				{
					sb.Append(additionalSpacingString);
				}
				CreatePDFText(pf, word, sb);
			}
			sb.Append("] TJ");
		}

		private void ProcessString(PdfRenderContext context, string str, float fontSize, FontStyle fontStyle, int fontIndex, PdfFonts.PdfFont font, StringBuilder sb)
		{
			// Simulated bold strokes the glyph outlines with render mode 2. Its width is fontSize
			// * 0.02 + 0.1 points, so a 10-point font gives 0.3.
			if (context.IsProFeaturePermitted && (fontStyle & FontStyle.Bold) != 0)
			{
				if (!font.IsSupportsBold)
				{
					_previousBoldSimulation = true;
					var boldWeight = (float)(fontSize * 0.2 / 10 + 0.1);
					context.StrokeColor = _textColor;
					// The context stores the width in inches, while the w operator receives
					// points.
					context.StrokeWidth = boldWeight / 72;
					if (!string.IsNullOrEmpty(StrokeGState))
					{
						sb.AppendFormat("\t{0} gs\n", StrokeGState);
					}
					sb.Append("\t");
					sb.Append(PdfUtil.LineStyleToPS(DashStyle.Solid, boldWeight));
					sb.Append(string.Format(__invFmt, " 2 Tr {0:0.0} w {1} ", boldWeight, PdfUtil.StrokeColorToPS(_textColor)));
					sb.Append("\n");
				}
				else if (_previousBoldSimulation)
				{
					_previousBoldSimulation = false;
					context.StrokeWidth = 0;
					sb.Append("\t0 Tr\n");
				}
			}

			sb.AppendFormat("\t{0}\n", context.SelectFontToPS2(fontIndex));
			// Tc is in unscaled text space, which Tm multiplies by fontSize, so the spacing in
			// points is divided by the font size. For example, 0.01 * 72 / 12 = 0.06.
			sb.AppendFormat(__invFmt, "\t{0:0.##} Tc\n\t", CharacterSpacing * 72f / fontSize);
			// The TJ path with per-word offsets is used only for unrotated text with positive word
			// spacing.
			if (_wordSpacing > 0 && _textAngle == 0)
			{
				GetPdfStringWithWordSpacing(context, fontSize, font, str, sb);
			}
			else
			{
				var start = sb.Length;
				CreatePDFText(font, str, sb);
				// Two or fewer characters means only empty delimiters or nothing at all, so the
				// empty show is removed.
				if (sb.Length - start > 2)
				{
					sb.Append(" Tj");
				}
				else
				{
					sb.Remove(start, sb.Length - start);
				}
			}
			sb.Append("\n");
		}

		/// <summary>
		/// Fonts that need mapping get a hex string of four-digit codes. Other fonts get a literal
		/// string: line breaks are dropped, each tab becomes TAB_TO_SPACECOUNT spaces, delimiters
		/// and backslashes are escaped, and characters with no Windows-1252 code become spaces.
		/// </summary>
		private static void CreatePDFText(PdfFonts.PdfFont baseFont, string text, StringBuilder sbText)
		{
			if (baseFont != null && (baseFont.NeedsMapping || baseFont.IsContainMultiChar()))
			{
				var code = baseFont.UnicodeToPDFString(text);
				if (code != null && code.Count > 0)
				{
					sbText.Append("<");
					// Codes equal to 0xFFFF are left out of the hex string.
					foreach (ushort uc in code.Where(index => index != 0xFFFF))
					{
						sbText.AppendFormat(__invFmt, "{0:x4}", uc);
					}

					sbText.Append(">");
				}
			}
			else
			{
				sbText.Append("(");
				foreach (char ch in text)
				{
					switch (ch)
					{
						case '\n': continue;
						case '\r': continue;
						case '\t': sbText.Append(' ', TAB_TO_SPACECOUNT); continue;
						case ')':
						case '(':
						case '\\':
							sbText.Append('\\');
							sbText.Append(ch);
							continue;
						case '\b': sbText.Append("\\b"); continue;
						case '\f': sbText.Append("\\f"); continue;
					}

					int win1252Char = Win1252.Win1252Encode(ch);
					if (win1252Char == -1)
					{
						sbText.Append(' ');
					}
					else
					{
						sbText.Append((char)win1252Char);
					}
				}
				sbText.Append(")");
			}
		}

		private string CreatePdfText(string text, bool rotateText, 
			PdfRenderContext context, PdfFonts.FontInfo fInfo, 
			PdfFonts.PdfFont baseFont, float x, float y)
		{
			StringBuilder sbText = new StringBuilder();

			float fontSize = fInfo.Size;
			FontStyle fontStyle = fInfo.FontStyle;

			float italicAngle = 0;

			// With no linked fonts, output is written only when the font is embedded or has
			// entries in charList.
			if (baseFont.LinkFontsOrder.Count == 0)
			{
				if (baseFont.IsFontEmbedded || baseFont.charList.Count > 0)
				{
					if (!baseFont.IsSupportsItalic && (fontStyle & FontStyle.Italic) != 0)
					{
						italicAngle = ItalicInclineAngleInRadians;
					}
					sbText.AppendFormat(__invFmt, "\t{0}\n", GetRotationTm(fontSize, italicAngle, rotateText, x, y));
					ProcessString(context, text, fontSize, fontStyle, _fontIndex, baseFont, sbText);
				}
			}
			else if (baseFont.LinkFontsOrder.Count > 1)
			{
				// With several linked fonts, consecutive characters found in the same font are
				// collected in tempStr and written as one run.
				var tempStr = new StringBuilder();
				int currFontIndex = _fontIndex;
				PdfFonts.PdfFont currentPdfFont = baseFont;
				uint high = 0;
				bool italicAngleExists = false;
				bool italicFont = !currentPdfFont.IsSupportsItalic;

				// The loop runs one step past the end so that the final run is flushed.
				for (int i = 0; i < text.Length + 1; i++)
				{
					//Find a font which contain the character
					PdfFonts.PdfFont pdffont = null;
					int foundFontIndex = -1;
					uint ch = 0;
					if (i < text.Length)
					{
						ch = text[i];
						// A high surrogate is held until the next character arrives. For example,
						// D83D followed by DE00 gives 0x3D * 0x400 + 0x200 + 0x10000 = 0x1F600.
						if (ch >= 0xD800 && ch <= 0xDBFF)
						{
							high = ch;
							continue;
						}
						else if (high != 0)
						{
							// A high surrogate that is not followed by a low surrogate turns the
							// character into code 0.
							if (ch < 0xDC00 || ch > 0xDFFF)
								ch = 0;
							else
							{
								//surrogate pair
								ch = ((high - 0xD800) * 0x400) + (ch - 0xDC00) + 0x10000;
							}
							high = 0;
						}

						// The first linked font, in LinkFontsOrder order, that lists the code
						// point wins. The font of the first character decides whether italic is
						// simulated.
						foreach (PdfFonts.LinkFontData linkFont in baseFont.LinkFontsOrder)
						{
							if (linkFont.ChkUseChars.ContainsKey(ch))
							{
								pdffont = linkFont.BaseFont;
								foundFontIndex = linkFont.FontIndex;
								if (i == 0)
								{
									italicFont = !pdffont.IsSupportsItalic;
								}
								break;
							}
						}

						// Characters that no linked font lists are dropped, and they never end a
						// run.
						if (foundFontIndex == -1)
						{
							continue;
						}
					}

					if (foundFontIndex != currFontIndex || (i == text.Length))
					{
						if (tempStr.Length > 0)
						{
							// Tm is written once, before the first run. Later runs continue from
							// the position where the previous show operator left the text.
							if (!italicAngleExists)
							{
								if (italicFont && ((fontStyle & FontStyle.Italic) != 0))
								{
									italicAngle = ItalicInclineAngleInRadians;
								}
								sbText.AppendFormat(__invFmt, "\t{0}\n", GetRotationTm(fontSize, italicAngle, rotateText, x, y));
								italicAngleExists = true;
							}

							ProcessString(context, tempStr.ToString(), fontSize, fontStyle, currFontIndex, currentPdfFont, sbText);
						}
						// On the final pass these become -1 and null, and they are not used
						// afterwards.
						currFontIndex = foundFontIndex;
						tempStr.Remove(0, tempStr.Length);
						currentPdfFont = pdffont;
					}

					if (i < text.Length)
					{
						// Code points above U+FFFF are split back into a UTF-16 surrogate pair.
						if (ch > 0xFFFFu)
						{
							uint u = ch - 0x10000;
							tempStr.Append((char)(0xd800 + (u >> 10))); // high surrogate
							tempStr.Append((char)(0xdc00 + (u & 0x3ff))); // low surrogate
						}
						else
						{
							tempStr.Append((char)ch);
						}
					}
				}
			}
			else
			{
				// With a single linked font, all of the text is written under that font's
				// FontIndex and base font.
				if (text.Length > 0)
				{
					PdfFonts.LinkFontData ld = (PdfFonts.LinkFontData)baseFont.LinkFontsOrder[0];
					if (!ld.BaseFont.IsSupportsItalic && ((fontStyle & FontStyle.Italic) != 0))
					{
						italicAngle = ItalicInclineAngleInRadians;
					}
					sbText.AppendFormat(__invFmt, "\t{0}\n", GetRotationTm(fontSize, italicAngle, rotateText, x, y));
					ProcessString(context, text, fontSize, fontStyle, ld.FontIndex, ld.BaseFont, sbText);
				}
			}
			return sbText.ToString();
		}

		#endregion

		#region Properties

		public int FontIndex
		{
			get { return _fontIndex; }
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Must match Read field for field. Spacing is stored as double. The vertical flag and the
		/// scaling factors are not written.
		/// </summary>
		internal override void Write(System.IO.BinaryWriter writer)
		{
			writer.Write(_location.X);
			writer.Write(_location.Y);
			writer.Write(_fontIndex);
			writer.Write(_textColor.ToArgb());
			writer.Write(_text);
			writer.Write(_textAngle);
			writer.Write((double)CharacterSpacing);
			writer.Write((double)WordSpacing);
			writer.Write(StrokeGState ?? string.Empty);
			writer.Write(FillGState ?? string.Empty);
		}

		internal override void Read(System.IO.BinaryReader reader)
		{
			float x = reader.ReadSingle();
			float y = reader.ReadSingle();
			_location = new PointF(x, y);
			_fontIndex = reader.ReadInt32();
			_textColor = Color.FromArgb(reader.ReadInt32());
			// Goes through the Text setter, and interning makes equal texts share one string.
			Text = string.Intern(reader.ReadString());
			_textAngle = reader.ReadInt32();
			CharacterSpacing = (float)reader.ReadDouble();
			WordSpacing = (float)reader.ReadDouble();
			StrokeGState = reader.ReadString();
			FillGState = reader.ReadString();
		}

		#endregion

		public float CharacterSpacing
		{
			get { return _characterSpacing; }
			set { _characterSpacing = value; }
		}

		public float WordSpacing
		{
			get { return _wordSpacing; }
			set { _wordSpacing = value; }
		}

		public string Text
		{
			get { return _text; }
			set
			{
				if (_text != value)
				{
					// A null value is stored as an empty string.
					_text = value ?? "";
				}
			}
		}

		/// <summary>
		/// Text is always kept in the structure tree, whether or not the output is PDF/UA.
		/// </summary>
		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return false;
		}
	}
}
