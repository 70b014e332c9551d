/*
 * Reads and writes typed values as XML attributes. Each Read method looks up one attribute by name
 * and returns false when it is missing, leaving the ref value as it was. Otherwise it parses the
 * text and returns true; text that does not parse makes the call throw. Each Write method creates
 * an attribute from the element's owner document and appends it. Singles are written in the
 * invariant culture and read back invariant first. A font is spread over a Font, a FontSize and an
 * optional FontStyle attribute.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace DataDynamics.Utility
{
  internal static class XmlUtility
  {
    /// <summary>
    /// Returns -1 when the attribute is missing, so a stored -1 looks the same as a missing
    /// attribute to the caller.
    /// </summary>
    internal static int GetNamedItem(XmlNode node, string name)
    {
      node = node.Attributes.GetNamedItem(name);
      if (node == null)
        return -1;
      return int.Parse(node.Value);
    }

    internal static void WriteI4Attr(this XmlElement elm, string name, int val)
    {
      XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
      attr.Value = val.ToString();
      elm.Attributes.Append(attr);
    }

    public static bool ReadString(XmlNode node, string attribName, ref string val)
    {
      node = node.Attributes.GetNamedItem(attribName);
      if (node == null)
        return false;
      val = node.Value;
      return true;
    }

    public static bool ReadBool(this XmlNode node, string attribName, ref bool val)
    {
      node = node.Attributes.GetNamedItem(attribName);
      if (node == null)
        return false;
      // WriteBoolAttr writes "1" or "0", so its values go through the integer branch: "1" gives
      // true and "0" gives false, and any other integer but zero also gives true.
      if (node.Value == "true")
        val = true;
      else
        if (node.Value == "false")
          val = false;
        else
          // possible compatibility with an old file format...
          val = Convert.ToBoolean(int.Parse(node.Value));
      return true;
    }

    public static bool ReadInt32(this XmlNode node, string attribName, ref Int32 val)
    {
      node = node.Attributes.GetNamedItem(attribName);
      if (node == null)
        return false;
      val = int.Parse(node.Value);
      return true;
    }

    public static bool ReadSingle(XmlNode node, string attribName, ref Single val)
    {
      node = node.Attributes.GetNamedItem(attribName);
      if (node == null)
        return false;
      val = ParseSingle(node.Value);
      return true;
    }

    private static float ParseSingle(string s)
    {
      float v;
      // NumberStyles.Float allows no thousands separator, so "1,5" fails here and falls back to
      // the current culture, where a culture with a decimal comma reads it as 1.5.
      if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        return v;
      return float.Parse(s, NumberStyles.Float, CultureInfo.CurrentCulture);
    }

    internal static bool ReadFont(this XmlNode controlNode, ref Font font)
    {
      XmlNode attr = controlNode.Attributes.GetNamedItem("Font");

      if (attr == null)
        return false;
      string name = attr.Value;

      attr = controlNode.Attributes.GetNamedItem("FontSize");

      if (attr == null)
        return false;
      // The size is read as invariant, as WriteFontAttr writes it; a size written with the
      // current culture is still accepted.
      float size = ParseSingle(attr.Value);

      attr = controlNode.Attributes.GetNamedItem("FontStyle");

      FontStyle style;
      // WriteFontAttr leaves FontStyle out for regular fonts, so a missing attribute means
      // Regular.
      if (attr == null)
        style = FontStyle.Regular;
      else
        style = (FontStyle)int.Parse(attr.Value);

      // This constructor measures the size in points, which matches the SizeInPoints value that
      // WriteFontAttr writes.
      font = new Font(name, size, style);
      return true;
    }

    public static void WriteFontAttr(this XmlElement elm, Font font)
    {
      XmlAttribute attr = elm.OwnerDocument.CreateAttribute("Font");
      attr.Value = font.Name;
      elm.Attributes.Append(attr);

      attr = elm.OwnerDocument.CreateAttribute("FontSize");
      attr.Value = font.SizeInPoints.ToString(CultureInfo.InvariantCulture);
      elm.Attributes.Append(attr);

      if (font.Style != FontStyle.Regular)
      {
        attr = elm.OwnerDocument.CreateAttribute("FontStyle");
        // The style flags are stored as one number, so Bold plus Italic is 1 + 2 = 3.
        int fStyle = (int)font.Style;
        attr.Value = fStyle.ToString();
        elm.Attributes.Append(attr);
      }
    }


    public static void WriteBoolAttr(this XmlElement elm, string name, bool flag)
    {
      XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
      attr.Value = (flag) ? "1" : "0";
      elm.Attributes.Append(attr);
    }

    public static void WriteStringAttr(XmlElement elm, string name, string val)
    {
      XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
      attr.Value = val;
      elm.Attributes.Append(attr);
    }

    public static void WriteSingleAttr(XmlElement elm, string name, Single val)
    {
      XmlAttribute attr = elm.OwnerDocument.CreateAttribute(name);
      // ReadSingle and ReadFont read this form back through ParseSingle.
      attr.Value = val.ToString(CultureInfo.InvariantCulture);
      elm.Attributes.Append(attr);
    }

    public static void WriteColorAttr(XmlElement elm, string name, Color color)
    {
      // Only RGB is kept, so alpha is lost; Color.Empty is stored as 16777215.
      WriteI4Attr(elm, name, DrawingUtility.ColorToRGBInt(color));
    }

    public static void WriteColorAttr2(this XmlElement elm, string name, Color color)
    {
      // ToArgb puts alpha in the top byte, so opaque red is 0xFFFF0000, written as -65536.
      WriteI4Attr(elm, name, color.ToArgb());
    }
  }
}
