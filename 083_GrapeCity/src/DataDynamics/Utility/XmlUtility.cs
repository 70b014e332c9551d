/*
 * Reads and writes typed values as attributes on XML nodes. Each reader returns false when the
 * attribute is absent and leaves the ref value untouched, so callers can set a default before the
 * call. Writers append a new attribute built from the element's owner document. Each writer's
 * format matches what the readers accept, so a written font, float or bool reads back the same
 * way.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace DataDynamics.Utility
{
	/// <summary>
	///	Utility functions for reading and writing layout attributes in XML.
	/// </summary>

	internal class XmlUtility
	{
		internal static int GetNamedItem(XmlNode node, string name)
		{
			node = node.Attributes.GetNamedItem(name);
			// Absence gives -1, so a stored -1 reads the same as a missing attribute.
			if (node == null) return -1;
			// Text that is not an integer makes int.Parse throw.
			return int.Parse(node.Value);
		}

		internal static void WriteI4Attr(XmlElement elm, string name, int val)
		{
			XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
			attr.Value = val.ToString();
			elm.Attributes.Append(attr);
		}

		public static bool ReadString(XmlNode node, string attribName, ref string val)
		{
			node = node.Attributes.GetNamedItem(attribName);
			if (node == null) return false;
			val = node.Value;
			return true;
		}

		public static bool ReadBool(XmlNode node, string attribName, ref bool val)
		{
			node = node.Attributes.GetNamedItem(attribName);
			if (node == null) return false;
			// The match is exact and case-sensitive. Any other text is parsed as an integer with
			// non-zero meaning true: "1" gives true, "0" gives false and "2" gives true.
			if(node.Value == "true")
			{
				val = true;
			}
			else if(node.Value == "false")
			{
				val=false;
			}
			else
			{
				val = Convert.ToBoolean(int.Parse(node.Value));
			}
			return true;
		}

		public static bool ReadInt32(XmlNode node, string attribName, ref int val)
		{
			node = node.Attributes.GetNamedItem(attribName);
			if (node == null) return false;
			val = int.Parse(node.Value);
			return true;
		}

		public static bool ReadSingle(XmlNode node, string attribName, ref float val)
		{
			node = node.Attributes.GetNamedItem(attribName);
			if (node == null) return false;
			val = ParseSingle(node.Value);
			return true;
		}

		private static float ParseSingle(string s)
		{
			float v;
			// Invariant parsing is tried first, so "1.5" reads the same under any culture. On
			// failure the current culture is tried, and float.Parse throws if that also fails.
			if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				return v;
			return float.Parse(s, NumberStyles.Float, CultureInfo.CurrentCulture);
		}

		internal static bool ReadFont(XmlNode controlNode, ref Font font)
		{
			XmlNode fontNode = controlNode.Attributes.GetNamedItem("Font");
			if (fontNode == null)
				return false;
			string fontName = fontNode.Value;

			fontNode = controlNode.Attributes.GetNamedItem("FontSize");
			// A font name without a size returns false and leaves font unchanged.
			if (fontNode == null)
				return false;

			float fontSize = ParseSingle(fontNode.Value);

			fontNode = controlNode.Attributes.GetNamedItem("FontStyle");
			FontStyle fs;
			if (fontNode == null)
				fs = FontStyle.Regular;
			else
				fs = (FontStyle)(int.Parse(fontNode.Value));

			font = new Font(fontName, fontSize, fs);
			return true;
		}

		public static void WriteFontAttr(XmlElement elm, Font font)
		{
			XmlAttribute attr = elm.OwnerDocument.CreateAttribute("Font");
			attr.Value = font.Name;
			elm.Attributes.Append(attr);

			attr = elm.OwnerDocument.CreateAttribute("FontSize");
			// The size is written in points with invariant formatting. This matches the invariant
			// parse in ParseSingle and the point-based Font constructor that ReadFont uses.
			attr.Value = font.SizeInPoints.ToString(CultureInfo.InvariantCulture);
			elm.Attributes.Append(attr);

			// A Regular style (0) is left out, and ReadFont reads a missing style as Regular.
			if((int)font.Style != 0)
			{
				attr = elm.OwnerDocument.CreateAttribute("FontStyle");
				int nFontStyle = (int)font.Style;
				attr.Value = nFontStyle.ToString();
				elm.Attributes.Append(attr);
			}
		}

		public static void WriteBoolAttr(XmlElement elm, string name, bool flag)
		{
			XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
			// ReadBool reads "1" and "0" through its integer branch.
			attr.Value = (flag? "1": "0");
			elm.Attributes.Append(attr);
		}

		public static void WriteStringAttr(XmlElement elm, string name, string val)
		{
			XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
			attr.Value = val;
			elm.Attributes.Append(attr);
		}

		public static void WriteSingleAttr(XmlElement elm, string name, float val)
		{
			XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
			attr.Value = val.ToString(CultureInfo.InvariantCulture);
			elm.Attributes.Append(attr);
		}

		public static void WriteColorAttr(XmlElement elm, string name, Color color)
		{
			WriteI4Attr(elm, name, DrawingUtility.ColorToRGBInt(color));
		}

		public static void WriteColorAttr2(XmlElement elm, string name, Color color)
		{
			// The value includes alpha, so opaque red is written as the signed value -65536.
			WriteI4Attr(elm, name, color.ToArgb());
		}
	}
}
