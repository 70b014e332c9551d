/*
 * Fits text into a width by computing a horizontal condense factor. It also reads and writes
 * padding, as four Int32 values (Left, Top, Right, Bottom) in binary or as XML attributes.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Controls
{
	internal static class TextControlHelper
	{
		/// <summary>
		/// Measures the text, with trailing line breaks removed, at unlimited width. If it is wider
		/// than the target, the ratio is truncated to two decimals and floored at
		/// minCondenseRate/100. For example, width 90 and measured width 120 give 0.75, which a
		/// rate of 80 raises to 0.8. A rate of 100, empty text, or text that already fits returns
		/// 1.
		/// </summary>
		public static float CalcScaleX(ITextLayoutService textLayout, string text, System.Drawing.Font font, float width, TextLayoutParams descriptor, int minCondenseRate)
		{
			if (minCondenseRate == 100 || string.IsNullOrEmpty(text))
			{
				return 1f;
			}
			text = text.TrimEnd('\n', '\r');
			float num = (float)minCondenseRate / 100f;
			float width2 = textLayout.Layout(text, font, float.MaxValue, descriptor).Size.Width;
			if (width2 > width)
			{
				float num2 = width / width2;
				num2 = (float)((int)(num2 * 100f)) / 100f;
				if (!(num2 < num))
				{
					return num2;
				}
				return num;
			}
			return 1f;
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
			// Empty padding writes nothing, and each zero side is skipped. ReadPadding(XmlNode)
			// starts every side at 0, so omitted attributes read back as zero.
			if (!(padding == PaddingEx.Empty))
			{
				if (padding.Left != 0)
				{
					ARUtils.WriteI4Attr(controlNode, "PaddingLeft", padding.Left);
				}
				if (padding.Top != 0)
				{
					ARUtils.WriteI4Attr(controlNode, "PaddingTop", padding.Top);
				}
				if (padding.Right != 0)
				{
					ARUtils.WriteI4Attr(controlNode, "PaddingRight", padding.Right);
				}
				if (padding.Bottom != 0)
				{
					ARUtils.WriteI4Attr(controlNode, "PaddingBottom", padding.Bottom);
				}
			}
		}

		public static PaddingEx ReadPadding(BinaryReader binReader)
		{
			// The read order must match the write order in WritePaddingBinary: Left, Top, Right,
			// Bottom.
			int num = binReader.ReadInt32();
			int num2 = binReader.ReadInt32();
			int num3 = binReader.ReadInt32();
			int num4 = binReader.ReadInt32();
			return new PaddingEx(num, num2, num3, num4);
		}

		public static PaddingEx ReadPadding(XmlNode controlNode)
		{
			int value2 = 0;
			int value3 = 0;
			int value4 = 0;
			int value5 = 0;
			XmlNames.ReadInt32(controlNode, "PaddingLeft", ref value2);
			XmlNames.ReadInt32(controlNode, "PaddingTop", ref value3);
			XmlNames.ReadInt32(controlNode, "PaddingRight", ref value4);
			XmlNames.ReadInt32(controlNode, "PaddingBottom", ref value5);
			return new PaddingEx(value2, value3, value4, value5);
		}
	}
}
