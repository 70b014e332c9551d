namespace GrapeCity.QuaveRen.Export.Pdf.AR.Implementation
{
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using System.Globalization;
	using System.Text;
	using System.Threading;
	using System.Linq;
	using GrapeCity.QuaveRen.Drawing.Gdi;
	using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
	using VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment;
	using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
	using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
	using DataDynamics.JaldaFen.PdfEngine;
	using GrapeCity.QuaveRen.Document.Section;
	using GrapeCity.QuaveRen.Rendering.Bidi;
	using GrapeCity.QuaveRen.Rendering.Text;

	/// <summary>
	/// Internal class RTextForPdf
	/// </summary>
#if !DEBUG
	[System.Diagnostics.DebuggerNonUserCode()]
	[System.Diagnostics.DebuggerStepThrough()]
#endif
	internal class RTextForPdf : RText
	{
		internal const float TabSize = 0.5f;

		public float ScaleX;

		public RTextForPdf(string text, Font font, Color textColor) : base(text, font, textColor)
		{
		}

		/// <summary>
		/// Overld method RText.Render
		/// </summary>
		/// <param name="cache">cache</param>
		/// <param name="page">page</param>
		/// <param name="fonts">fonts</param>
		/// <param name="outRect">outRect</param>
		/// <param name="shrinkToFit">shrinkToFit</param>
		/// <param name="startPos"></param>
		/// <param name="endPos"></param>
		/// <param name="horizAlignRotated"></param>
		public void Render(GraphicsCache cache, PsPage page, PdfFonts fonts, RectangleF outRect, bool shrinkToFit, float startPos, float endPos, bool horizAlignRotated)
		{
			if (outRect.Width != m_formattedWidth)
			{
				m_bFormatted = false;
			}

			var textRotated = TextAngle == 90 || TextAngle == 270;
			if (shrinkToFit)
			{
				MultiParagraphProcessing = true;
			}

			if (!m_bFormatted)
			{
				if (shrinkToFit && !VerticalText)
				{
					Font font = Font;

					Font smallerFont = FormatTextShrinkToFit(cache, Font, outRect.Width, outRect.Height, Alignment == TextAlignment.Justify);
					if (font != smallerFont)
					{
						Font = smallerFont;
						int fontIndex = fonts.AddFont(-1, smallerFont.Name, smallerFont.Style, smallerFont.SizeInPoints, smallerFont.GdiVerticalFont);
						FontIndex = fontIndex;
					}
				}
				else
				{
					FormatText(cache, textRotated ? outRect.Height : outRect.Width / ScaleX);
				}
			}

			if (m_lines == null)
			{
				return;
			}

			//	Account for any padding
			outRect = DeflateRect(outRect, _padding);

			//	do our own vertical alignment since GDI measure strings introduces
			//	an internal margin.  And do it only if not aligned top and not rotated.
			float yDelta = 0.0f;
			bool bClipRect = false;
			if (TextAngle == 0f)
				if (VertAlignment != VerticalTextAlignment.Top)
				{
					if (VertAlignment == VerticalTextAlignment.Bottom)
					{
						yDelta = outRect.Height - m_outputSize.Height;
					}
					else if (VertAlignment == VerticalTextAlignment.Middle)
					{
						yDelta = (outRect.Height - m_outputSize.Height) / 2.0f;
					}
				}

			if (m_outputSize.Height > outRect.Height || StupidlyGreaterThan(m_outputSize.Width, outRect.Width))
			{
				if (TextAngle == 0)
				{
					page.SaveState();
					page.IntersectClip(outRect);
					bClipRect = true;
				}
			}

			if (TextAngle != 0f)
			{
				page.SaveState();
				page.IntersectClip(outRect);
				SizeF rotatedSize;
				if (textRotated)
				{
					rotatedSize = new SizeF(outRect.Height, outRect.Width);
				}
				else
				{
					rotatedSize = outRect.Size;
				}

				rotatedSize.Width = Math.Min(m_outputSize.Width, rotatedSize.Width);
				rotatedSize.Height = Math.Min(m_outputSize.Height, rotatedSize.Height);

				float x;
				float y;
				float width;
				float height;
				CalcRectRotation(
					rotatedSize.Width,
					rotatedSize.Height,
					-TextAngle,
					out x, out y,
					out width, out height);
				outRect.Offset(-x, -y);
				if (TextAngle == 90)
				{
					outRect.Y = outRect.Bottom - height;
				}

				// Calculate the "x" and "y" to use with horizontal and vertical align.
				PointF point = new PointF();
				if (Alignment == TextAlignment.Center)
				{

					point.X = (outRect.Width - width) / 2;
				}
				else if (Alignment == TextAlignment.Right)
				{
					point.X = outRect.Width - width;
				}

				if (textRotated)
				{
					if ((VertAlignment == VerticalTextAlignment.Top) && (TextAngle == 90))
					{
						point.Y = -(outRect.Height - height);
					}
					else if ((VertAlignment == VerticalTextAlignment.Bottom) && (TextAngle == 270))
					{
						point.Y = (outRect.Height - height);
					}
					else if (VertAlignment == VerticalTextAlignment.Middle)
					{

						point.Y = TextAngle == 90 ? -(outRect.Height - height) / 2 : (outRect.Height - height) / 2;
					}
				}
				else
				{
					if (VertAlignment == VerticalTextAlignment.Middle)
					{
						point.Y = (outRect.Height - height) / 2;
					}
					else if (VertAlignment == VerticalTextAlignment.Bottom)
					{
						point.Y = (outRect.Height - height);
					}
				}

				outRect.Offset(point);

				double ptx = outRect.Left;
				double pty = page.Size.Height - outRect.Top;
				double radians = Math.Cos(-TextAngle / 180f * Math.PI);
				double degress = Math.Sin(-TextAngle / 180f * Math.PI);
				double newX = radians * ptx - degress * pty;
				double newY = degress * ptx + radians * pty; // significant part

				float x0 = (float)(newX - ptx);
				float y0 = (float)(-(newY - pty));

				page.Rotate(TextAngle);

				outRect.Offset(x0, y0);
			}

			var originalAlignment = Alignment;
			if (_isRightToLeft)
			{
				if (Alignment == TextAlignment.Left)
				{
					Alignment = TextAlignment.Right;
				}
				else if (Alignment == TextAlignment.Right)
				{
					Alignment = TextAlignment.Left;
				}
			}

			RectangleF r = RectangleF.Empty;
			r.Y = outRect.Top + yDelta;
			for (int i = 0; i < m_lines.Count; i++)
			{
				var line = m_lines[i];
				var tmpBottom = outRect.Bottom;
				if (r.Y + line._lineHeight / 10.0f > tmpBottom)
				{
					break;
				}

				r.X = outRect.Left;
				r.Width = outRect.Width;
				//Ensure GetLineHeight is greater than the font height
				r.Height = page.GetLineHeight(fonts, FontIndex);
				if (r.Y + r.Height > tmpBottom)
				{
					r.Height = tmpBottom - r.Y + 1;
				}

				if (startPos != endPos)
				{
					if (r.Bottom < startPos + outRect.Top)
					{
						r.Y += line._lineHeight;
						continue;
					}

					if (r.Top > endPos + outRect.Top)
					{
						break;
					}
				}

				bool bLastLineInPara = IsLastLineInParagraph(i) &&
															(Alignment != TextAlignment.Justify ||
															TextJustify != TextJustify.DistributeAllLines);

				TextAlignment parAlign = Alignment;
				string text = line.GetText().TrimEnd();
				text = RemoveSoftHypens(text);

				var isVerticalClosingPunctuation = VerticalText && "、。".Contains(text);

				if (parAlign == TextAlignment.Justify)
				{
					if (bLastLineInPara || TextAngle != 0)
					{
						parAlign = TextAlignment.Left;
					}
				}

				if (text.Trim().Length != 0)
				{
					if (parAlign == TextAlignment.Justify)
					{
						RenderJustifiedPiece(page, fonts, cache, outRect, r, TextColor, text);
					}
					else
					{
						RenderAlignedPiece(
							page, fonts, cache, parAlign, outRect, r, TextColor, text, horizAlignRotated);
					}
				}

				r.Y += line._lineHeight;
			}

			if (bClipRect)
			{
				page.RestoreState();
			}

			if (TextAngle != 0f)
			{
				page.RestoreState();
			}

			Alignment = originalAlignment;
		}

		#region Public internal Methods - invokes after Render

		/// <summary>
		/// Rectangle deflation with padding
		/// </summary>
		internal static RectangleF DeflateRect(RectangleF rect, PaddingEx padding)
		{
			rect.X += padding.Left / RText.ptPerInch;
			rect.Y += padding.Top / RText.ptPerInch;
			rect.Width -= padding.Horizontal / RText.ptPerInch;
			rect.Height -= padding.Vertical / RText.ptPerInch;
			return rect;
		}

		#endregion

		#region Public Methods

		internal static string RemoveSoftHypens(string text)
		{
			var chars = text.ToCharArray();

			if (chars.Any(c => c == '\u00AD'))
			{
				StringBuilder StringBuilder = new StringBuilder();

				for (var i = 0; i < chars.Length; i++)
				{
					if (chars.Length - 1 == i && chars[i] == '\u00AD')
					{
						StringBuilder.Append(chars[i]);
					}
					else if (chars[i] != '\u00AD')
					{
						StringBuilder.Append(chars[i]);
					}
				}

				text = StringBuilder.ToString();
			}

			return text;
		}

		/// <summary>
		/// Shape the text with the arabic shaping and bidi conversion if the text is rtl.
		/// </summary>
		/// <param name="lineText">the text to shape.</param>
		/// <param name="rtl">a value indicating if the content if rtl.</param>
		/// <returns>the shaped text.</returns>
		internal static string ShapeText(string lineText, bool rtl)
		{
			string text = lineText;
			if (rtl || BiDiHelper.ContainsRtlCharacters(text))
			{
				//shape only for rtl text
				text = ArabicLigaturizer.DoArabicShapping(text, ArabicLigaturizer.Level.Level4Numeral);
				text = BiDiHelper.ProcessString(text, rtl);
			}

			//shape numbers according to the number substitution
			if (Thread.CurrentThread.CurrentCulture != null && Thread.CurrentThread.CurrentCulture.NumberFormat.DigitSubstitution != DigitShapes.None)
			{
				text = ArabicLigaturizer.ProcessNumbers(text);
			}

			return text;
		}

		/// <summary>
		/// To measure the text width using the graphics
		/// </summary>
		/// <param name="gRef">Graphics object</param>
		/// <param name="trimmedLineText">trimmedLineText</param>
		/// <param name="textRect">textRect</param>
		/// <param name="alignedCharacterSpacing">alignedCharacterSpacing</param>
		/// <param name="stringFormat">stringFormat</param>
		/// <returns>returns the widht</returns>
		private float MeasureTextWidth(
			Graphics gRef,
			string trimmedLineText,
			RectangleF textRect,
			float alignedCharacterSpacing,
			StringFormat stringFormat)
		{
			RectangleF measureArea = textRect;
			measureArea.Width = 16777215f;
			measureArea.Height *= gRef.DpiY;

			var fitted = gRef.MeasureString(
					trimmedLineText,
					Font,
					16777215,
					stringFormat)
					.Width / gRef.DpiX +
				MeasureCharacterSpacing(trimmedLineText, alignedCharacterSpacing);
			return fitted;
		}

		/// <summary>
		/// Render Aligned Piece
		/// </summary>
		/// <param name="page">page</param>
		/// <param name="fonts">fonts</param>
		/// <param name="graphicsCache">graphicsCach</param>
		/// <param name="align">align</param>
		/// <param name="outRect">outRect</param>
		/// <param name="textRect">textRect</param>
		/// <param name="textColor">textColor</param>
		/// <param name="text">text</param>
		/// <param name="horizAlignRotated"></param>
		private void RenderAlignedPiece(
			PsPage page,
			PdfFonts fonts,
			GraphicsCache graphicsCache,
			TextAlignment align,
			RectangleF outRect,
			RectangleF textRect,
			Color textColor,
			string text,
			bool horizAlignRotated)
		{
			Graphics gRef = graphicsCache.Graphics;
			float alignedCharacterSpacing = AlignValue(_characterSpacing, graphicsCache.DpiX);

			bool bClip = _wrapMode == WrapMode.NoWrap && TextAngle == 0;

			string[] tabs = text.Split('\t');
			float[] aPos = new float[tabs.Length];

			StringFormat format = GetMeasureStringFormat();
			float x = 0.0f;

			float nRWidth = 0.0f;
			float tabSizeTwips = TabSize * ScaleX;
			foreach (var idx in Enumerable.Range(0, tabs.Length))
			{
				tabs[idx] = ShapeText(tabs[idx], RightToLeft);
				aPos[idx] = x;
				StringFormat measureFormat = format;
				if (_isRightToLeft)
				{
					measureFormat = (StringFormat)format.Clone();
					measureFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				}

				var width = MeasureTextWidth(gRef, tabs[idx], textRect, alignedCharacterSpacing, measureFormat);

				if (_isRightToLeft)
				{
					measureFormat.Dispose();
				}

				nRWidth = x = x + (width * ScaleX);
				x = ((int)Math.Floor(x / tabSizeTwips) + 1) * tabSizeTwips;
			}

			float xAdjust = 0;
			if (align == TextAlignment.Center || align == TextAlignment.Right)
			{
				bClip &= nRWidth > textRect.Width;

				if (TextAngle == 0 || horizAlignRotated)
				{
					if (align == TextAlignment.Center)
					{
						if (nRWidth <= outRect.Width)
						{
							xAdjust = (outRect.Width - nRWidth) / 2;
						}
					}
					else if (align == TextAlignment.Right)
					{
						xAdjust = outRect.Width - nRWidth;
					}
				}
			}

			if (bClip)
			{
				page.SaveState();

				//Add slop to accomodate fractional errors accumulated between computers
				outRect.Height += .5f / 72;
				page.IntersectClip(outRect);
			}

			for (int i = 0; i < tabs.Length; i++)
			{
				page.DrawText(fonts, FontIndex, tabs[i],
					textRect.X + xAdjust + aPos[i],
					textRect.Y,
					textColor,
					alignedCharacterSpacing, // characterSpacing
					0, // wordSpacing
					VerticalText,
					ScaleX,
					1f);
			}

			if (bClip)
			{
				page.RestoreState();

			}
		}

		/// <summary>
		/// Render Justified Piece
		/// </summary>
		/// <param name="page">page</param>
		/// <param name="fonts">fonts</param>
		/// <param name="cache">graphicsCache</param>
		/// <param name="outRect">outRect</param>
		/// <param name="textRect">textRect</param>
		/// <param name="textColor">textColor</param>
		/// <param name="lineText">lineText</param>
		private void RenderJustifiedPiece(PsPage page, PdfFonts fonts, GraphicsCache cache, RectangleF outRect, RectangleF textRect, Color textColor, string lineText)
		{
			string text = ShapeText(lineText, RightToLeft);
			// WordSpacing doesn't work with tabs=)
			if (_align == TextAlignment.Justify)
			{

				text = text.Replace('\t', ' ').TrimStart(' ');
			}

			Graphics gRef = cache.Graphics;
			float lineCharacterSpacing = 0;

			var format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.Alignment = StringAlignment.Near;
			format.FormatFlags = 0;
			if (_isRightToLeft)
			{
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}

			float width = MeasureTextWidth(gRef, text, textRect, lineCharacterSpacing, format) * ScaleX;

			if (width > outRect.Width)
			{
				float widthPct = ((width - outRect.Width) / outRect.Width);

				// Adjust the scalining to a more compact text fit for a width longer than the rectangle
				gRef.Transform.Elements[0] *= (1.0f + widthPct);

				page.DrawText(fonts, FontIndex, text, textRect.X, textRect.Y, textColor, lineCharacterSpacing / ScaleX, 0, false, ScaleX, 1f);
				return;
			}

			if (width < textRect.Width)
			{
				int spaceCurrent = 0;
				for (int i = 0; i < text.Length; i++)
				{
					if (char.IsWhiteSpace(text, i))
					{
						spaceCurrent++;
						while (i != text.Length - 1 && char.IsWhiteSpace(text, i + 1))
						{
							i++;
						}
					}
				}

				float wordSpacing = 0.0f;
				if (_textJustify == TextJustify.Auto)
				{
					if (spaceCurrent > 0)
					{
						wordSpacing = (textRect.Width - width) / spaceCurrent;
					}
				}
				else
				{
					int placesCount = GetCharSpaceCount(text);
					if (placesCount > 0)
					{
						lineCharacterSpacing += ((textRect.Width - width) / placesCount);
					}
				}

				page.DrawText(fonts, FontIndex, text, textRect.X, textRect.Y, textColor, lineCharacterSpacing / ScaleX, wordSpacing, false, ScaleX, 1f);
			}
		}

		/// <summary>
		/// Get the StringFormat to use with measure string.
		/// </summary>
		private static StringFormat GetMeasureStringFormat()
		{
			if (__cachedMeasureStringFormat != null)
			{
				return __cachedMeasureStringFormat;
			}

			var format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.Alignment = StringAlignment.Near;
			format.FormatFlags = StringFormatFlags.FitBlackBox;
			__cachedMeasureStringFormat = format;
			return format;
		}

		#endregion

		#region Private Static fields

		private static StringFormat __cachedMeasureStringFormat = null;

		#endregion

		#region public static Methods

		/// <summary>
		/// MeasureCharacterSpacing
		/// </summary>
		/// <param name="text"></param>
		/// <param name="spacing"></param>
		/// <returns></returns>
		internal static float MeasureCharacterSpacing(string text, float spacing)
		{
			return GetCharSpaceCount(text) * spacing;
		}

		/// <summary>
		/// Compare numbers
		/// </summary>
		/// <param name="n1"></param>
		/// <param name="n2"></param>
		/// <returns></returns>
		private static bool StupidlyGreaterThan(float n1, float n2)
		{
			bool retValue;
			try
			{
				decimal d1 = (decimal)(n1);
				decimal d2 = (decimal)(n2);

				retValue = ((d1 - d2) > (decimal)0.000001);
			}
			catch (Exception)
			{
				retValue = n1 > n2;
			}

			return retValue;
		}

		/// <summary>
		/// Returns the count of ording places in a text
		/// </summary>
		/// <param name="text">Text</param>
		/// <returns>Returns the count of ording places in the text</returns>
		internal static int GetCharPlaces(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			//to correctly work with \n removing it from string
			text = text.Replace("\n", "");
			//Different environments will have different behaviors, so I am calling mscorlib explicitly

			return global::System.Globalization.StringInfo.ParseCombiningCharacters(text).Length;
		}

		/// <summary>
		/// Returns the count of spacing characters in a text
		/// </summary>
		/// <param name="text">Text</param>
		/// <returns>Returns the count of spacing characters in the text</returns>
		internal static int GetCharSpaceCount(string text)
		{
			int charCount = GetCharPlaces(text);
			if (charCount > 0)
			{
				charCount--;
			}

			return charCount;
		}
		#endregion
	}
}
