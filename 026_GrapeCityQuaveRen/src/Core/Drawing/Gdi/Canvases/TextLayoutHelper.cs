/*
 * Builds RText layout objects from the library's StringFormatEx, copies format settings onto GDI+
 * StringFormat objects, and splits text into character-wrapped lines using a caller-supplied fit
 * counter. Measurement code combines them: CreateRText feeds RText formatting,
 * CopyStringFormatSettings prepares a native format, and ApplyCharWrap pre-breaks text so each
 * piece can be measured as a hard line. Lengths arriving in twips are divided by 1440, so RText
 * works in inches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
	internal static class TextLayoutHelper
	{
		private const float TwipsPerInch = 1440f;
		/// <summary>
		/// RText subclass adding FixLineEnds, an adjustment made after formatting that reaches into
		/// the base class's m_lines list.
		/// </summary>
		public class RTextWithFix : RText
		{
			public RTextWithFix(string text, System.Drawing.Font font, System.Drawing.Color textColor, IEnumerable<TabStop> tabStops) : base(text, font, textColor, tabStops)
			{
			}
			public void FixLineEnds()
			{
				// Clears the paragraph-start mark on the first line when the first line ended by
				// wrapping, i.e. the second line starts no paragraph; the first line's text keeps
				// its own line break.
				if (m_lines is { } && m_lines.Count > 1 && m_lines[0].IsParaStart)
				{
					if (!m_lines[1].IsParaStart)
					{
						m_lines[0].IsParaStart = false;
					}
				}
			}
		}
		public static RTextWithFix CreateRText(string text, System.Drawing.Font font, System.Drawing.Color textColor, GrapeCity.QuaveRen.Drawing.StringFormatEx stringFormat)
		{
			var rtext = new RTextWithFix(
				text,
				font,
				textColor,
				(stringFormat.TabStops ?? Enumerable.Empty<GrapeCity.QuaveRen.Extensibility.Rendering.Components.TabStop>()).Select(x => new GrapeCity.QuaveRen.Drawing.Gdi.RText.TabStop(x.Position.ToTwips() / TwipsPerInch, (GrapeCity.QuaveRen.Drawing.Gdi.RText.TabType)(byte)x.Type, x.LeadingChar)))
			{
				RightToLeft = (stringFormat.FormatFlags & StringFormatFlagsEx.DirectionRightToLeft) != 0
			};
			// Justification overrides the horizontal alignment; otherwise Near, Center and Far
			// become Left, Center and Right, and any other value throws ArgumentException.
			rtext.Alignment = stringFormat.IsJustified ? TextAlignment.Justify : ConvertHorzAlignment(stringFormat.Alignment);
			rtext.TextJustify = stringFormat.TextJustify;
			// Line and character spacing are taken as twips and stored in inches, e.g. 720 becomes
			// 0.5.
			rtext.LineSpacing = stringFormat.LineSpacing / TwipsPerInch;
			rtext.CharacterSpacing = stringFormat.CharacterSpacing / TwipsPerInch;
			rtext.VerticalText = (stringFormat.FormatFlags & StringFormatFlagsEx.DirectionVertical) != 0;
			rtext.VertAlignment = ConvertVertAlignment(stringFormat.LineAlignment);
			rtext.WrapMode = stringFormat.WrapMode;
			// Kinsoku line-break rules are on only for word wrap.
			rtext.Kinsoku = (rtext.WrapMode == WrapMode.WordWrap);
			return rtext;
		}


		/// <summary>
		/// Copies tab stops together with their starting offset, and digit substitution, so the
		/// destination lays text out like the source.
		/// </summary>
		public static void CopyStringFormatSettings(System.Drawing.StringFormat source, System.Drawing.StringFormat destination)
		{
			destination.Alignment = source.Alignment;
			destination.FormatFlags = source.FormatFlags;
			destination.HotkeyPrefix = source.HotkeyPrefix;
			destination.LineAlignment = source.LineAlignment;
			destination.Trimming = source.Trimming;
			var tabStops = source.GetTabStops(out var tabWidth);
			destination.SetTabStops(tabWidth, tabStops);
			destination.SetDigitSubstitution(source.DigitSubstitutionLanguage, source.DigitSubstitutionMethod);
		}

		/// <summary>
		/// Enum values are cast by number, so the Ex enums must match the GDI+ numbering; hotkey
		/// prefix, tab stops and digit substitution are not copied by this overload.
		/// </summary>
		public static void CopyStringFormatSettings(GrapeCity.QuaveRen.Drawing.StringFormatEx source, System.Drawing.StringFormat destination)
		{
			destination.Alignment = (System.Drawing.StringAlignment)source.Alignment;
			destination.FormatFlags = (System.Drawing.StringFormatFlags)source.FormatFlags;
			destination.LineAlignment = (System.Drawing.StringAlignment)source.LineAlignment;
			destination.Trimming = (System.Drawing.StringTrimming)source.Trimming;
		}

		/// <summary>
		/// Returns one entry per displayed line. charCounter reports how many leading characters
		/// fit a box boxWidth wide and fontSize tall, and each source line is cut repeatedly at
		/// that count; if "abcdef" yields 4 then 2, the result is "abcd" and "ef".
		/// </summary>
		public static string[] ApplyCharWrap(string text, Func<string, SizeF, int> charCounter, float boxWidth, float fontSize)
		{
			// Null or empty input comes back unchanged as a single-element array.
			if (string.IsNullOrEmpty(text))
				return new[] { text };
			var layoutSize = new SizeF(boxWidth, fontSize);
			var trimedText = text.TrimEnd().TrimEnd(new[] { '\r', '\n' });
			if (string.IsNullOrEmpty(trimedText))
				return new[] { string.Empty };
			var textLines = new List<string>();
			var lines = trimedText.Split(new[] { '\n' });
			for (var i = 0; i < lines.Length; i++)
			{
				var line = lines[i];
				if ((i == lines.Length - 1) && string.IsNullOrEmpty(line))
					break;
				// Whitespace-only lines, including a lone carriage return left by splitting CRLF
				// text on '\n', become empty entries so the blank line still counts.
				if (string.IsNullOrWhiteSpace(line) || line == "\r")
				{
					textLines.Add(string.Empty);
					continue;
				}
				while (!string.IsNullOrEmpty(line))
				{
					var chars = charCounter(line, layoutSize);
					// A count of zero, or one covering the whole line, stops the cutting and the
					// rest is added whole, so a zero count cannot loop forever.
					if ((chars < line.Length) && (chars > 0))
					{
						textLines.Add(line.Substring(0, chars).TrimEnd().TrimEnd(new[] { '\r', '\n' }));
						line = line.Substring(chars).TrimEnd();
					}
					else
						break;
				}
				if (string.IsNullOrEmpty(line))
					continue;
				textLines.Add(line);
			}
			return textLines.ToArray();
		}

		private static GrapeCity.QuaveRen.Drawing.TextAlignment ConvertHorzAlignment(StringAlignmentEx align)
		{
			switch (align)
			{
				case StringAlignmentEx.Near: return GrapeCity.QuaveRen.Drawing.TextAlignment.Left;
				case StringAlignmentEx.Center: return GrapeCity.QuaveRen.Drawing.TextAlignment.Center;
				case StringAlignmentEx.Far: return GrapeCity.QuaveRen.Drawing.TextAlignment.Right;
			}
			throw new ArgumentException("Unknown alignment:" + align.ToString());
		}
		private static GrapeCity.QuaveRen.Drawing.VerticalTextAlignment ConvertVertAlignment(StringLineAlignmentEx alignment)
		{
			switch (alignment)
			{
				case StringLineAlignmentEx.Near: return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top;
				case StringLineAlignmentEx.Center: return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Middle;
				case StringLineAlignmentEx.Far: return GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Bottom;
			}
			throw new ArgumentException("Unknown alignment value:" + alignment.ToString());
		}

	}
}
