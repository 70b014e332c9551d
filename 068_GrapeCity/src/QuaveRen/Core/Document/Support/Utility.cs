using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using EventArgs = System.EventArgs;
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal static class ColorHelper
	{
		public static Color ToColor(int a)
		{
			// Reads the int as 0x00BBGGRR, red in the low byte, and always gives an opaque colour.
			// For example, 0x0000FF becomes red.
			return System.Drawing.Color.FromArgb(a & 0xFF, a >> 8 & 0xFF, a >> 16 & 0xFF);
		}
		public static int ToRgbInt(Color a)
		{
			// Empty and Transparent have no RGB value and are stored as 0xFFFFFF, so they read
			// back as opaque white.
			if (a == System.Drawing.Color.Empty || a == System.Drawing.Color.Transparent)
			{
				return 0xFFFFFF;
			}
			// Alpha is dropped; this is the inverse of ToColor, with red in the low byte.
			return a.R + (a.G << 8) + (a.B << 16);
		}
	}
	/// <summary>
	/// Methods to simplify work with Xml
	/// </summary>
	internal class XmlAttributeHelper
	{
		/// <summary>
		/// Returns -1 when the attribute is absent, so a stored -1 cannot be told apart from a
		/// missing one; a non-numeric value throws.
		/// </summary>
		internal static int GetIntAttribute(XmlNode node, string attr)
		{
			XmlNode xmlNode = node.Attributes.GetNamedItem(attr);
			if (xmlNode != null)
			{
				return int.Parse(xmlNode.Value);
			}
			return -1;
		}
		internal static void SetIntAttribute(XmlElement xn, string attr, int value)
		{
			XmlAttribute xmlAttribute = xn.OwnerDocument.CreateAttribute(attr);
			xmlAttribute.Value = value.ToString();
			xn.Attributes.Append(xmlAttribute);
		}
		/// <summary>
		/// Get attribute from xml node
		/// </summary>
		/// <param name="node">Node to find attribute of</param>
		/// <param name="attr">Name of attribute</param>
		/// <param name="str">Reference to the value of the attribute</param>
		/// <returns>True if attributes exists, false otherwise</returns>
		public static bool TryGetStringAttribute(XmlNode node, string attr, ref string str)
		{
			XmlNode xmlNode2 = node.Attributes.GetNamedItem(attr);
			if (xmlNode2 != null)
			{
				str = xmlNode2.Value;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Get boolean value from xml atttributs
		/// </summary>
		/// <param name="node">Name of the node</param>
		/// <param name="attr">Name of boolean attributte</param>
		/// <param name="value">Ref to value</param>
		/// <returns>true if attribute exist, false otherwise</returns>
		public static bool TryGetBoolAttribute(XmlNode node, string attr, ref bool value)
		{
			XmlNode xmlNode2 = node.Attributes.GetNamedItem(attr);
			if (xmlNode2 == null)
			{
				return false;
			}
			// Two resource strings are checked as true and false literals; any other value must be
			// an integer, where nonzero means true, or int.Parse throws.
			if (xmlNode2.Value == ResourceStrings.GetString(34340))
			{
				value = true;
			}
			else if (xmlNode2.Value == ResourceStrings.GetString(34331))
			{
				value = false;
			}
			else
			{
				value = Convert.ToBoolean(int.Parse(xmlNode2.Value));
			}
			return true;
		}
		/// <summary>
		/// Get integer value from xml atttributs
		/// </summary>
		/// <param name="node">Name of the node</param>
		/// <param name="attr">Name of integer attributte</param>
		/// <param name="value">Ref to value</param>
		/// <returns>true if attribute exist, false otherwise</returns>
		public static bool TryGetIntAttribute(XmlNode node, string attr, ref int value)
		{
			XmlNode xmlNode2 = node.Attributes.GetNamedItem(attr);
			if (xmlNode2 != null)
			{
				value = int.Parse(xmlNode2.Value);
				return true;
			}
			return false;
		}

		public static bool TryGetFloatAttribute(XmlNode node, string attr, ref float value)
		{
			XmlNode xmlNode2 = node.Attributes.GetNamedItem(attr);
			if (xmlNode2 != null)
			{
				// float.Parse uses the current culture, like SetFloatAttribute's ToString, so a
				// value written under one decimal separator may fail or misread under another.
				value = float.Parse(xmlNode2.Value);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Restore font from atttributs
		/// </summary>
		/// <param name="xn">XmlNode to search for attributes</param>
		/// <param name="font">Reference to the font</param>
		/// <returns>true if all attributes exists</returns>
		internal static bool TryGetFontAttribute(XmlNode xn, ref Font font)
		{
			// The name and size attributes are required and the style is optional, defaulting to
			// Regular. The font argument is only replaced when this returns true.
			XmlNode xmlNode2 = xn.Attributes.GetNamedItem(ResourceStrings.GetString(34321));
			if (xmlNode2 == null)
			{
				return false;
			}
			string name = xmlNode2.Value;
			xmlNode2 = xn.Attributes.GetNamedItem(ResourceStrings.GetString(34324));
			if (xmlNode2 == null)
			{
				return false;
			}
			float emSize = Convert.ToSingle(xmlNode2.Value);
			xmlNode2 = xn.Attributes.GetNamedItem(ResourceStrings.GetString(34319));
			FontStyle style = ((xmlNode2 == null) ? FontStyle.Regular : ((FontStyle)int.Parse(xmlNode2.Value)));
			font = new Font(name, emSize, style);
			return true;
		}
		/// <summary>
		/// Save font in xml atttributes
		/// </summary>
		/// <param name="xn">To what xmlNode append attributes</param>
		/// <param name="font">Font for writing</param>
		public static void SetFontAttribute(XmlElement xn, Font font)
		{
			// The attribute names written here come from different resource ids than the ones
			// TryGetFontAttribute reads.
			XmlAttribute xmlAttribute = xn.OwnerDocument.CreateAttribute(ResourceStrings.GetString(34425));
			xmlAttribute.Value = font.Name;
			xn.Attributes.Append(xmlAttribute);
			xmlAttribute = xn.OwnerDocument.CreateAttribute(ResourceStrings.GetString(34428));
			// The size is written in points and read back as the Font's emSize, so the two only
			// match for point-unit fonts.
			xmlAttribute.Value = font.SizeInPoints.ToString();
			xn.Attributes.Append(xmlAttribute);
			// The style attribute is written only for non-Regular styles, which the reader treats
			// as Regular when absent.
			if (font.Style != 0)
			{
				xmlAttribute = xn.OwnerDocument.CreateAttribute(ResourceStrings.GetString(34423));
				xmlAttribute.Value = ((int)font.Style).ToString();
				xn.Attributes.Append(xmlAttribute);
			}
		}
		/// <summary>
		/// Save boolean value in xml atttributs
		/// </summary>
		/// <param name="xn">XmlElement to save in</param>
		/// <param name="attr">Name of atreibute e.g. "type"</param>
		/// <param name="value">Value: Boolean</param>
		public static void SetBoolAttribute(XmlElement xn, string attr, bool value)
		{
			XmlAttribute xmlAttribute = xn.OwnerDocument.CreateAttribute(attr);
			// The true and false strings here also come from different resource ids than the ones
			// TryGetBoolAttribute compares against.
			xmlAttribute.Value = (value ? ResourceStrings.GetString(34403) : ResourceStrings.GetString(34401));
			xn.Attributes.Append(xmlAttribute);
		}
		/// <summary>
		/// Save string in xml atttributs
		/// </summary>
		/// <param name="xn">XmlElement to save in</param>
		/// <param name="attr">Name of attribute</param>
		/// <param name="str">String to save</param>
		public static void SetStringAttribute(XmlElement xn, string attr, string str)
		{
			XmlAttribute xmlAttribute = xn.OwnerDocument.CreateAttribute(attr);
			xmlAttribute.Value = str;
			xn.Attributes.Append(xmlAttribute);
		}
		/// <summary>
		/// Save float value in xml atttributs
		/// </summary>
		/// <param name="xn">XmlElement to save in</param>
		/// <param name="attr">Name of atreibute e.g. "type"</param>
		/// <param name="value">Value: Float</param>
		public static void SetFloatAttribute(XmlElement xn, string attr, float value)
		{
			XmlAttribute xmlAttribute = xn.OwnerDocument.CreateAttribute(attr);
			xmlAttribute.Value = value.ToString();
			xn.Attributes.Append(xmlAttribute);
		}
		/// <summary>
		/// Save color in xml atttributs
		/// </summary>
		/// <param name="xn">XmlElement to save in</param>
		/// <param name="attr">Name of attribute</param>
		/// <param name="color">Color for writing</param>
		public static void SetColorAttribute(XmlElement xn, string attr, Color color)
		{
			// Stored as a BGR integer without alpha, so it must be read back with
			// ColorHelper.ToColor.
			SetIntAttribute(xn, attr, ColorHelper.ToRgbInt(color));
		}
		/// <summary>
		/// Save color in xml atttributs
		/// </summary>
		/// <param name="xn">XmlElement to save in</param>
		/// <param name="attr">Name of attribute</param>
		/// <param name="color">Color for writing</param>
		public static void SetArgbColorAttribute(XmlElement xn, string attr, Color color)
		{
			// Keeps alpha through Color.ToArgb, so it is not interchangeable with
			// SetColorAttribute's BGR format.
			SetIntAttribute(xn, attr, color.ToArgb());
		}
	}
	internal class TableCellEventArgs : EventArgs
	{
		public TableCellEventArgs(ITableCell _cell)
		{
			cell = _cell;
		}
		public ITableCell Cell => cell;

		private readonly ITableCell cell;
	}
	internal class TableRowEventArgs : EventArgs
	{
		public TableRowEventArgs(Row _row)
		{
			row = _row;
		}
		public Row Row => row;

		private readonly Row row;
	}
	internal class TableColumnEventArgs : EventArgs
	{
		public TableColumnEventArgs(Column _column)
		{
			column = _column;
		}
		public Column Column => column;

		private readonly Column column;
	}
}
