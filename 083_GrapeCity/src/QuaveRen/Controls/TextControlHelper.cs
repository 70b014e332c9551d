/*
 * Works out how much to condense a text control's font and spacing horizontally so its text fits
 * the document width, and stores padding in binary and XML forms. The binary writer and reader use
 * the same fixed order (left, top, right, bottom), so the two must change together. The XML form
 * writes only nonzero sides, and the reader starts each side at zero.
 */
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using System.Drawing;

namespace GrapeCity.QuaveRen.Controls
{
	internal static class TextControlHelper
	{
		/// <summary>
		/// Calculates scaling factor which should be applied to the font size and character spacing of the control.
		/// </summary>
		/// <param name="cache">The graphics cache.</param>
		/// <param name="rText">The RText object.</param>
		/// <param name="docWidth">The width of the document.</param>
		/// <param name="minCondenseRate">The minimum condense rate.</param>
		/// <returns>The scaling factor for the font size and character spacing.</returns>
		public static float CalcScaleX(GraphicsCache cache, RText rText, float docWidth, int minCondenseRate)
		{
			// Returns 1 (no scaling) when condensing is disabled at 100 percent or there is no
			// text to measure.
			if (minCondenseRate == 100 || string.IsNullOrEmpty(rText.Text))
				return 1.0F;
			float minFactor = minCondenseRate / 100.0F;
			// For multiline text without character spacing, the text is made to end in a newline,
			// which permanently changes rText.Text. The width of a lone newline is then subtracted
			// from the measured width.
			bool eatLastLine = rText.MultiLine && rText.CharacterSpacing == 0;
			if (eatLastLine && !rText.Text.EndsWith("\n"))
				rText.Text += "\n";
			// Formatting with unlimited width keeps the text from wrapping, so m_outputSize gives
			// its full single-run width.
			rText.FormatText(cache, float.MaxValue);
			float size = rText.m_outputSize.Width;
			if (eatLastLine)
			{
				//make copy of string format in order not to alter original one
				StringFormat stringFormat = (StringFormat) cache.StringFormat.Clone();
				stringFormat.FormatFlags = StringFormatFlags.LineLimit;
				stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;
				stringFormat.Trimming = StringTrimming.None;
				float lastLineWidth = cache.Graphics.MeasureString("\n", rText.Font, new SizeF(float.MaxValue, float.MaxValue), stringFormat).Width / cache.DpiX;
				size -= lastLineWidth;
			}
			if (size > docWidth)
			{
				float factor = docWidth / size;
				// Truncates to two decimals and clamps at the minimum. For example, docWidth 6.5
				// and size 8 give 0.8125, which becomes 0.81; with minCondenseRate 90 the result
				// is 0.9.
				factor = ((int)(factor * 100)) / 100.0F;
				return (factor >= minFactor) ? factor : minFactor;
			}
			return 1.0F;
		}

		public static void WritePaddingBinary(BinaryWriter binWriter, PaddingEx padding)
		{
			binWriter.Write(padding.Left);
			binWriter.Write(padding.Top);
			binWriter.Write(padding.Right);
			binWriter.Write(padding.Bottom);
		}

		public static void WritePaddingXml(XmlElement controlNode, PaddingEx padding)
		{
			// Padding equal to Empty writes no attributes at all.
			if (padding != PaddingEx.Empty)
			{
				if (padding.Left != 0)
					ARUtils.WriteI4Attr(controlNode, "PaddingLeft", padding.Left);
				if (padding.Top != 0)
					ARUtils.WriteI4Attr(controlNode, "PaddingTop", padding.Top);
				if (padding.Right != 0)
					ARUtils.WriteI4Attr(controlNode, "PaddingRight", padding.Right);
				if (padding.Bottom != 0)
					ARUtils.WriteI4Attr(controlNode, "PaddingBottom", padding.Bottom);
			}
		}

		public static PaddingEx ReadPadding(BinaryReader binReader)
		{
			// Reads sides in the same order WritePaddingBinary writes them.
			int l = binReader.ReadInt32();
			int t = binReader.ReadInt32();
			int r = binReader.ReadInt32();
			int b = binReader.ReadInt32();
			return new PaddingEx(l, t, r, b);
		}

		public static PaddingEx ReadPadding(XmlNode controlNode)
		{
			// Each side defaults to 0, matching the writer, which leaves out zero sides.
			const int leftDefValue = 0;
			const int topDefValue = 0;
			const int rightDefValue = 0;
			const int bottomDefValue = 0;
			int left = leftDefValue;
			int top = topDefValue;
			int right = rightDefValue;
			int bottom = bottomDefValue;
			XmlNames.ReadInt32(controlNode, "PaddingLeft", ref left);
			XmlNames.ReadInt32(controlNode, "PaddingTop", ref top);
			XmlNames.ReadInt32(controlNode, "PaddingRight", ref right);
			XmlNames.ReadInt32(controlNode, "PaddingBottom", ref bottom);
			return new PaddingEx(left, top, right, bottom);
		}
	}
}
