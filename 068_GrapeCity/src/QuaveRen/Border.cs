/*
 * Holds four edge line styles and colors plus a shadow flag for a rectangle, and turns them into
 * GDI+ drawing, into BorderLine records, or into inset margins. Edge data lives in two parallel
 * four-slot arrays indexed 0 top, 1 left, 2 right, 3 bottom, which properties, serializers and
 * renderers read directly. Property setters write slots and raise PropertyChanged, while Read,
 * CopyTo and writes through the LineStyleOfEdges array change slots silently. Styles map through
 * two 15-entry static tables to a width class and a dash pattern, and GetBorderLineWidth turns the
 * class into the pen width that the renderers, GetShadowLine and GetMargins share. Binary Read and
 * Write must be given the same fileVersion to agree on the byte layout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Core.Document.Utility;
namespace GrapeCity.QuaveRen
{
  [TypeConverter(typeof (BorderTypeConverter))]
  public class Border
  {
    /// <summary>
    /// ShadowWidth is the shadow pen width and the other constants place the shadow lines; every
    /// one is divided by PageScale before use. Offset moves a shadow line away from the rectangle's
    /// edge, while Start and End move its two ends along that edge.
    /// </summary>
    private const float ShadowWidth = 3f;
    private const float RightShadowOffset = 1.5f;
    private const float RightShadowStart = 3f;
    private const float RightShadowEnd = 1.5f;
    private const float BottomShadowOffset = 1.5f;
    /// <summary>
    /// Drawn as two black lines along the right and bottom sides by the Render overloads; IsEmpty
    /// does not look at it.
    /// </summary>
    private bool shadow;
    /// <summary>
    /// Per-edge line styles in the order 0 top, 1 left, 2 right, 3 bottom, the same order the edge
    /// properties use; every slot starts at the enum's zero value.
    /// </summary>
    private readonly BorderLineStyle[] lineStyles = new BorderLineStyle[4];
    /// <summary>
    /// Per-edge colors with the same indexing as lineStyles; all start Black, which is the color
    /// WriteXml omits and IsEmpty expects.
    /// </summary>
    private readonly Color[] colors = new Color[4]
    {
      Color.Black,
      Color.Black,
      Color.Black,
      Color.Black
    };
    /// <summary>
    /// Maps a BorderLineStyle value, used as the index, to a width class; the width is the enum
    /// value cast to int. It holds 15 entries, so styles 0-14 are valid and a larger style value
    /// throws IndexOutOfRangeException in GetBorderLineWidth.
    /// </summary>
    private static readonly SectionKind[] lineWidths = new SectionKind[15]
    {
      SectionKind.None,
      SectionKind.Thin,
      SectionKind.Thin,
      SectionKind.Thin,
      SectionKind.Thin,
      SectionKind.Thin,
      SectionKind.Thin,
      SectionKind.Medium,
      SectionKind.Medium,
      SectionKind.Medium,
      SectionKind.Medium,
      SectionKind.Medium,
      SectionKind.Medium,
      SectionKind.Thick,
      SectionKind.Thin
    };
    /// <summary>
    /// Maps a BorderLineStyle value, used as the index, to a GDI+ dash pattern. It has 15 entries,
    /// as lineWidths has.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashStyle[] dashStyles = new System.Drawing.Drawing2D.DashStyle[15]
    {
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Dash,
      System.Drawing.Drawing2D.DashStyle.Dot,
      System.Drawing.Drawing2D.DashStyle.DashDot,
      System.Drawing.Drawing2D.DashStyle.DashDotDot,
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Dash,
      System.Drawing.Drawing2D.DashStyle.Dot,
      System.Drawing.Drawing2D.DashStyle.DashDot,
      System.Drawing.Drawing2D.DashStyle.DashDotDot,
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Solid,
      System.Drawing.Drawing2D.DashStyle.Solid
    };
    /// <summary>
    /// Bottom-shadow counterparts of the right-shadow constants, read only by GetShadowLine.
    /// </summary>
    private const float BottomShadowStart = 3f;
    private const float BottomShadowEnd = 1.5f;

    /// <summary>
    /// Reads back only the right edge color (slot 2), so after per-edge changes it reports
    /// RightColor. Setting it writes all four slots and raises a single PropertyChanged.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(typeof (Color), "Black")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Color Color
    {
      get
      {
        return this.colors[2];
      }
      set
      {
        bool leftChanged = this.colors[1] != value;
        if (leftChanged)
          this.colors[1] = value;
        bool rightChanged = this.colors[2] != value;
        if (rightChanged)
          this.colors[2] = value;
        if (this.colors[0] != value)
          this.colors[0] = value;
        if (this.colors[3] != value)
          this.colors[3] = value;
        // The event fires even when no slot changed; the comparisons above only skip the
        // assignment, and the per-edge setters and Style behave the same way.
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35552)));
      }
    }

    /// <summary>
    /// Returns the internal array itself, not a copy, so writing an element changes this border at
    /// once and raises no PropertyChanged.
    /// </summary>
    [Browsable(false)]
    public BorderLineStyle[] LineStyleOfEdges
    {
      get
      {
        return this.lineStyles;
      }
    }

    /// <summary>
    /// index uses the same top, left, right, bottom order; a value outside 0-3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    [Browsable(false)]
    public Color ColorOfEdges(int index)
    {
      return this.colors[index];
    }

    /// <summary>
    /// Like Color, the getter reads the right edge only and the setter writes all four edges before
    /// raising one event.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(typeof (BorderLineStyle), "None")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BorderLineStyle Style
    {
      get
      {
        return this.lineStyles[2];
      }
      set
      {
        BorderLineStyle borderLineStyle1 = this.lineStyles[1];
        BorderLineStyle borderLineStyle2 = value;
        if (borderLineStyle1 != borderLineStyle2)
          this.lineStyles[1] = value;
        if (this.lineStyles[2] != value)
          this.lineStyles[2] = value;
        if (this.lineStyles[0] != value)
          this.lineStyles[0] = value;
        if (this.lineStyles[3] != value)
          this.lineStyles[3] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35632)));
      }
    }

    /// <summary>
    /// Each per-edge color and style property touches exactly one slot; Color and Style are the
    /// four-edge shortcuts.
    /// </summary>
    [DefaultValue(typeof (Color), "Black")]
    [Category("Appearance")]
    public Color TopColor
    {
      get
      {
        return this.colors[0];
      }
      set
      {
        if (this.colors[0] != value)
          this.colors[0] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35478)));
      }
    }

    [DefaultValue(typeof (Color), "Black")]
    [Category("Appearance")]
    public Color BottomColor
    {
      get
      {
        return this.colors[3];
      }
      set
      {
        if (this.colors[3] != value)
          this.colors[3] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35457)));
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (Color), "Black")]
    public Color LeftColor
    {
      get
      {
        return this.colors[1];
      }
      set
      {
        if (this.colors[1] != value)
          this.colors[1] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35581)));
      }
    }

    [DefaultValue(typeof (Color), "Black")]
    [Category("Appearance")]
    public Color RightColor
    {
      get
      {
        return this.colors[2];
      }
      set
      {
        if (this.colors[2] != value)
          this.colors[2] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35575)));
      }
    }

    [DefaultValue(typeof (BorderLineStyle), "None")]
    [Category("Appearance")]
    public BorderLineStyle TopStyle
    {
      get
      {
        return this.lineStyles[0];
      }
      set
      {
        BorderLineStyle borderLineStyle1 = this.lineStyles[0];
        BorderLineStyle borderLineStyle2 = value;
        if (borderLineStyle1 != borderLineStyle2)
          this.lineStyles[0] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35558)));
      }
    }

    [DefaultValue(typeof (BorderLineStyle), "None")]
    [Category("Appearance")]
    public BorderLineStyle BottomStyle
    {
      get
      {
        return this.lineStyles[3];
      }
      set
      {
        BorderLineStyle borderLineStyle1 = this.lineStyles[3];
        BorderLineStyle borderLineStyle2 = value;
        if (borderLineStyle1 != borderLineStyle2)
          this.lineStyles[3] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35537)));
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (BorderLineStyle), "None")]
    public BorderLineStyle LeftStyle
    {
      get
      {
        return this.lineStyles[1];
      }
      set
      {
        BorderLineStyle borderLineStyle1 = this.lineStyles[1];
        BorderLineStyle borderLineStyle2 = value;
        if (borderLineStyle1 != borderLineStyle2)
          this.lineStyles[1] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35533)));
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (BorderLineStyle), "None")]
    public BorderLineStyle RightStyle
    {
      get
      {
        return this.lineStyles[2];
      }
      set
      {
        BorderLineStyle borderLineStyle1 = this.lineStyles[2];
        BorderLineStyle borderLineStyle2 = value;
        if (borderLineStyle1 != borderLineStyle2)
          this.lineStyles[2] = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35527)));
      }
    }

    /// <summary>
    /// Only flips the flag that the Render overloads check before drawing the two shadow lines.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(false)]
    public bool Shadow
    {
      get
      {
        return this.shadow;
      }
      set
      {
        bool flag = this.shadow;
        if (flag != value)
          this.shadow = value;
        if (this.PropertyChanged == null)
          return;
        this.PropertyChanged((object) this, new PropertyChangedEventArgs(ResourceStrings.GetString(35638)));
      }
    }

    /// <summary>
    /// Raised by every public setter with a resource-string property name, including when the value
    /// did not change.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Looks up the width class for the style, casts it to int and divides by pageScale; a class
    /// whose int value is n yields n / pageScale. GDI+ multiplies pen widths by Graphics.PageScale,
    /// so the division keeps the width constant in device terms. A style value of 15 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static float GetBorderLineWidth(
      BorderLineStyle borderLineStyle,
      float pageScale)
    {
      return (float) (int) Border.lineWidths[(int) borderLineStyle] / pageScale;
    }

    /// <summary>
    /// Fills three resource format strings, each given four values in left, top, right, bottom
    /// order. Colors are rebuilt from their ARGB value, so named colors print as components rather
    /// than names.
    /// </summary>
    public override string ToString()
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      stringBuilder.AppendFormat(ResourceStrings.GetString(35372), new object[4]
      {
        (object) Color.FromArgb(this.colors[1].ToArgb()),
        (object) Color.FromArgb(this.colors[0].ToArgb()),
        (object) Color.FromArgb(this.colors[2].ToArgb()),
        (object) Color.FromArgb(this.colors[3].ToArgb())
      });
      stringBuilder.AppendFormat(ResourceStrings.GetString(35452), new object[4]
      {
        (object) this.lineStyles[1],
        (object) this.lineStyles[0],
        (object) this.lineStyles[2],
        (object) this.lineStyles[3]
      });
      stringBuilder.AppendFormat(ResourceStrings.GetString(35397), new object[4]
      {
        (object) this.lineStyles[1],
        (object) this.lineStyles[0],
        (object) this.lineStyles[2],
        (object) this.lineStyles[3]
      });
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Copies both arrays, then repeats each value through the public setters; those setters raise
    /// PropertyChanged only on the new instance, which has no handlers yet. The shadow flag is
    /// copied as well, so the result matches what CopyTo produces.
    /// </summary>
    public Border Clone()
    {
      Border border = new Border();
      this.colors.CopyTo((Array) border.colors, 0);
      this.lineStyles.CopyTo((Array) border.lineStyles, 0);
      border.TopColor = this.TopColor;
      border.LeftColor = this.LeftColor;
      border.BottomColor = this.BottomColor;
      border.RightColor = this.RightColor;
      border.TopStyle = this.TopStyle;
      border.LeftStyle = this.LeftStyle;
      border.BottomStyle = this.BottomStyle;
      border.RightStyle = this.RightStyle;
      border.Shadow = this.shadow;
      return border;
    }

    /// <summary>
    /// fileVersion selects one of the two layouts Write produces, and fields are read in exactly
    /// Write's order, so a wrong version shifts every later field in the stream. The setters are
    /// bypassed, so no PropertyChanged is raised.
    /// </summary>
    public void Read(BinaryReader reader, short fileVersion)
    {
      if ((int) fileVersion >= 3)
      {
        // Each style is stored as a 16-bit value and cut to its low byte before the enum cast.
        this.lineStyles[0] = (BorderLineStyle) (byte) reader.ReadInt16();
        this.lineStyles[1] = (BorderLineStyle) (byte) reader.ReadInt16();
        this.lineStyles[2] = (BorderLineStyle) (byte) reader.ReadInt16();
        this.lineStyles[3] = (BorderLineStyle) (byte) reader.ReadInt16();
      }
      else
      {
        // The older layout starts with a 16-bit word that is read and dropped, followed by four
        // 32-bit styles.
        int num1 = (int) reader.ReadUInt16();
        this.lineStyles[0] = (BorderLineStyle) (byte) reader.ReadInt32();
        this.lineStyles[1] = (BorderLineStyle) (byte) reader.ReadInt32();
        this.lineStyles[2] = (BorderLineStyle) (byte) reader.ReadInt32();
        this.lineStyles[3] = (BorderLineStyle) (byte) reader.ReadInt32();
      }
      int num2 = reader.ReadInt32();
      int num3 = reader.ReadInt32();
      int num4 = reader.ReadInt32();
      int num5 = reader.ReadInt32();
      // Older files hold colors as 0x00BBGGRR: the low byte is red, bits 8-15 are green and bits
      // 16-23 are blue, with no alpha, so FromArgb(r, g, b) yields an opaque color. For example
      // 0x00563412 gives R 0x12, G 0x34, B 0x56.
      if ((int) fileVersion < 3)
      {
        this.colors[0] = Color.FromArgb((int) (byte) num2, (int) (byte) ((short) num2 >> 8), (int) (byte) (num2 >> 16));
        this.colors[1] = Color.FromArgb((int) (byte) num3, (int) (byte) ((short) num3 >> 8), (int) (byte) (num3 >> 16));
        this.colors[2] = Color.FromArgb((int) (byte) num4, (int) (byte) ((short) num4 >> 8), (int) (byte) (num4 >> 16));
        this.colors[3] = Color.FromArgb((int) (byte) num5, (int) (byte) ((short) num5 >> 8), (int) (byte) (num5 >> 16));
      }
      else
      {
        // Newer files store the full ARGB value, so alpha survives a round trip.
        this.colors[0] = Color.FromArgb(num2);
        this.colors[1] = Color.FromArgb(num3);
        this.colors[2] = Color.FromArgb(num4);
        this.colors[3] = Color.FromArgb(num5);
      }
      // The newer layout ends with a one-byte boolean; the older one ends with a 16-bit flag,
      // nonzero meaning true, and a 16-bit word that is read and discarded.
      if ((int) fileVersion >= 3)
      {
        this.shadow = reader.ReadBoolean();
      }
      else
      {
        this.shadow = (int) reader.ReadInt16() != 0;
        int num1 = (int) reader.ReadInt16();
      }
    }

    /// <summary>
    /// Overwrites the target's arrays in place and sets its shadow field directly, so the target
    /// raises no PropertyChanged; a null target throws NullReferenceException.
    /// </summary>
    public void CopyTo(Border border)
    {
      this.lineStyles.CopyTo((Array) border.lineStyles, 0);
      this.colors.CopyTo((Array) border.colors, 0);
      border.shadow = this.shadow;
    }

    /// <summary>
    /// Version 3 and later write four 16-bit styles, four ARGB ints and a one-byte shadow flag, 25
    /// bytes in all. Earlier versions write a zero 16-bit word, four 32-bit styles, four packed RGB
    /// ints, a 16-bit shadow flag and another zero word, 38 bytes. In both layouts styles are cut
    /// to their low byte.
    /// </summary>
    public void Write(BinaryWriter writer, short fileVersion)
    {
      if ((int) fileVersion >= 3)
      {
        writer.Write((short) (byte) this.lineStyles[0]);
        writer.Write((short) (byte) this.lineStyles[1]);
        writer.Write((short) (byte) this.lineStyles[2]);
        writer.Write((short) (byte) this.lineStyles[3]);
        writer.Write(this.colors[0].ToArgb());
        writer.Write(this.colors[1].ToArgb());
        writer.Write(this.colors[2].ToArgb());
        writer.Write(this.colors[3].ToArgb());
        writer.Write(this.shadow);
      }
      else
      {
        short num = 0;
        writer.Write(num);
        writer.Write((int) (byte) this.lineStyles[0]);
        writer.Write((int) (byte) this.lineStyles[1]);
        writer.Write((int) (byte) this.lineStyles[2]);
        writer.Write((int) (byte) this.lineStyles[3]);
        // Packs red into bits 0-7, green into 8-15 and blue into 16-23, dropping alpha; Read's
        // older branch unpacks the same layout. For example R 0x12, G 0x34, B 0x56 packs to
        // 0x563412.
        int value1 = (int) this.colors[0].R + ((int) this.colors[0].G << 8) + ((int) this.colors[0].B << 16);
        writer.Write(value1);
        int value2 = (int) this.colors[1].R + ((int) this.colors[1].G << 8) + ((int) this.colors[1].B << 16);
        writer.Write(value2);
        int value3 = (int) this.colors[2].R + ((int) this.colors[2].G << 8) + ((int) this.colors[2].B << 16);
        writer.Write(value3);
        int value4 = (int) this.colors[3].R + ((int) this.colors[3].G << 8) + ((int) this.colors[3].B << 16);
        writer.Write(value4);
        writer.Write((short) (this.shadow ? 1 : 0));
        writer.Write(num);
      }
    }

    /// <summary>
    /// An edge's color is read only when that edge's style attribute exists; if the style attribute
    /// is absent, that edge's style and color stay as they were. Values go through the public
    /// setters, so every edge that is found raises two PropertyChanged events.
    /// </summary>
    public void ReadXml(XmlNode controlNode)
    {
      XmlNode xmlNode = controlNode.Attributes.GetNamedItem(ResourceStrings.GetString(35631));
      if (xmlNode != null)
      {
        // int.Parse throws FormatException on non-numeric text, and the result is cut to its low
        // byte before the enum cast. A color value of -1 maps to Black, which pairs with WriteXml
        // omitting Black colors.
        this.LeftStyle = (BorderLineStyle) (byte) int.Parse(xmlNode.Value);
        int num1 = XmlAttributeHelper.GetIntAttribute(controlNode, ResourceStrings.GetString(35615));
        this.LeftColor = -1 == num1 ? Color.Black : ColorHelper.ToColor(num1);
      }
      xmlNode = controlNode.Attributes.GetNamedItem(ResourceStrings.GetString(35599));
      if (xmlNode != null)
      {
        this.TopStyle = (BorderLineStyle) (byte) int.Parse(xmlNode.Value);
        int num2 = XmlAttributeHelper.GetIntAttribute(controlNode, ResourceStrings.GetString(35708));
        this.TopColor = -1 == num2 ? Color.Black : ColorHelper.ToColor(num2);
      }
      xmlNode = controlNode.Attributes.GetNamedItem(ResourceStrings.GetString(35693));
      if (xmlNode != null)
      {
        this.RightStyle = (BorderLineStyle) (byte) int.Parse(xmlNode.Value);
        int num3 = XmlAttributeHelper.GetIntAttribute(controlNode, ResourceStrings.GetString(35676));
        this.RightColor = -1 == num3 ? Color.Black : ColorHelper.ToColor(num3);
      }
      // An absent bottom style ends the method early, which has the same effect as the if blocks
      // used for the other edges.
      xmlNode = controlNode.Attributes.GetNamedItem(ResourceStrings.GetString(35663));
      if (xmlNode == null)
        return;
      this.BottomStyle = (BorderLineStyle) (byte) int.Parse(xmlNode.Value);
      int num5 = XmlAttributeHelper.GetIntAttribute(controlNode, ResourceStrings.GetString(35761));
      this.BottomColor = -1 == num5 ? Color.Black : ColorHelper.ToColor(num5);
    }

    /// <summary>
    /// Writes only non-default data: an edge whose style is None writes nothing, not even its
    /// color, and a Black color is left out, so a border for which IsEmpty is true adds no
    /// attributes. Colors are written as ColorHelper.ToRgbInt values.
    /// </summary>
    public void WriteXml(XmlElement controlNode)
    {
      if (this.LeftStyle != BorderLineStyle.None)
      {
        XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35747), (int) (byte) this.LeftStyle);
        if (this.LeftColor != Color.Black)
          XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35731), ColorHelper.ToRgbInt(this.LeftColor));
      }
      if (this.TopStyle != BorderLineStyle.None)
      {
        XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35715), (int) (byte) this.TopStyle);
        if (this.TopColor != Color.Black)
          XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35824), ColorHelper.ToRgbInt(this.TopColor));
      }
      if (this.RightStyle != BorderLineStyle.None)
      {
        XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35809), (int) (byte) this.RightStyle);
        if (this.RightColor != Color.Black)
          XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35792), ColorHelper.ToRgbInt(this.RightColor));
      }
      if (this.BottomStyle == BorderLineStyle.None)
        return;
      XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(35779), (int) (byte) this.BottomStyle);
      if (!(this.BottomColor != Color.Black))
        return;
      XmlAttributeHelper.SetIntAttribute(controlNode, ResourceStrings.GetString(34869), ColorHelper.ToRgbInt(this.BottomColor));
    }

    /// <summary>
    /// edge uses the lineStyles order; an edge outside 0-3 throws IndexOutOfRangeException.
    /// </summary>
    public System.Drawing.Drawing2D.DashStyle PenStyle(int edge)
    {
      return Border.dashStyles[(int) this.lineStyles[edge]];
    }

    /// <summary>
    /// Screen variant, so the rectangle is scaled by the device DPI rather than the printing
    /// factor.
    /// </summary>
    public void Render(Graphics graphics, RectangleF border)
    {
      this.Render(graphics, border, false);
    }

    /// <summary>
    /// Converts border to device coordinates, then draws top, left, bottom and right in that order,
    /// each with its own pen, and finally the shadow. Later edges paint over earlier ones where
    /// they meet, and SmoothingMode changes only around dotted edges.
    /// </summary>
    public void Render(Graphics graphics, RectangleF border, bool printing)
    {
      float pageScale1 = graphics.PageScale;
      System.Drawing.Drawing2D.SmoothingMode smoothingMode1 = graphics.SmoothingMode;
      RectangleF rectangleF = border;
      GraphicsUnit pageUnit = graphics.PageUnit;
      // When printing, the rectangle is multiplied by 100 on both axes; otherwise X and Width are
      // multiplied by DpiX and Y and Height by DpiY, so X 1.5 at DpiX 96 becomes 144.
      if (printing)
      {
        float num = 100f;
        rectangleF.X *= num;
        rectangleF.Y *= num;
        rectangleF.Width *= num;
        rectangleF.Height *= num;
      }
      else
      {
        float dpiX = graphics.DpiX;
        float dpiY = graphics.DpiY;
        rectangleF.X *= dpiX;
        rectangleF.Y *= dpiY;
        rectangleF.Width *= dpiX;
        rectangleF.Height *= dpiY;
      }
      if (this.lineStyles[0] != BorderLineStyle.None)
      {
        Pen pen;
        // An Empty color with a Solid style falls back to a black pen that keeps the Pen's default
        // solid dash; any other combination uses the edge's own color and its dash from
        // dashStyles.
        if (this.colors[0] == Color.Empty && this.lineStyles[0] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[0]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[0]];
        }
        // Dotted edges are drawn antialiased, and the mode saved at entry is put back once this
        // edge is done.
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        pen.Width = Border.GetBorderLineWidth(this.lineStyles[0], pageScale1);
        // Square caps extend each end by half the pen width, so the ends of adjacent edges overlap
        // at the corners.
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        graphics.DrawLine(pen, rectangleF.X, rectangleF.Y, rectangleF.Right, rectangleF.Y);
        // Double and ThickDouble add a second line two pen widths outside the first, and Inflate
        // also lengthens it by two widths at each end. With pen width 1 and rectangle
        // (10,10,100,50), the inflated rectangle is (8,8,104,54), so the second top line runs from
        // (8,8) to (112,8).
        switch (this.lineStyles[0])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            RectangleF rectangleF1 = rectangleF;
            float val2_1 = 2f * pen.Width;
            rectangleF1.Inflate(val2_1, val2_1);
            graphics.DrawLine(pen, rectangleF1.X, rectangleF1.Y, rectangleF1.Right, rectangleF1.Y);
            break;
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode1;
        pen.Dispose();
      }
      if (this.lineStyles[1] != BorderLineStyle.None)
      {
        Pen pen;
        if (this.colors[1] == Color.Empty && this.lineStyles[1] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[1]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[1]];
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        pen.Width = Border.GetBorderLineWidth(this.lineStyles[1], pageScale1);
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        graphics.DrawLine(pen, rectangleF.X, rectangleF.Y, rectangleF.X, rectangleF.Bottom);
        switch (this.lineStyles[1])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            RectangleF rectangleF1 = rectangleF;
            float val2_1 = 2f * pen.Width;
            rectangleF1.Inflate(val2_1, val2_1);
            graphics.DrawLine(pen, rectangleF1.X, rectangleF1.Y, rectangleF1.X, rectangleF1.Bottom);
            break;
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode1;
        pen.Dispose();
      }
      if (this.lineStyles[3] != BorderLineStyle.None)
      {
        Pen pen;
        if (this.colors[3] == Color.Empty && this.lineStyles[3] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[3]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[3]];
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        pen.Width = Border.GetBorderLineWidth(this.lineStyles[3], pageScale1);
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        // num1 pulls the right end in by one unit when a right edge exists and is thinner than
        // this bottom pen. num2 moves the start one unit left when a left edge exists and is
        // thinner. The inequality test before the greater-than test does not change either result.
        float num1 = 0.0f;
        if (this.lineStyles[2] != BorderLineStyle.None && (double) pen.Width != (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale1) && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale1))
          num1 = -1f;
        float num2 = 0.0f;
        if (this.lineStyles[1] != BorderLineStyle.None && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[1], pageScale1))
          num2 = -1f;
        graphics.DrawLine(pen, rectangleF.X + num2, rectangleF.Bottom, rectangleF.Right + num1, rectangleF.Bottom);
        switch (this.lineStyles[3])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            RectangleF rectangleF1 = rectangleF;
            float val2_1 = 2f * pen.Width;
            rectangleF1.Inflate(val2_1, val2_1);
            graphics.DrawLine(pen, rectangleF1.X + num2, rectangleF1.Bottom, rectangleF1.Right + num1, rectangleF1.Bottom);
            break;
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode1;
        pen.Dispose();
      }
      // Uses the same corner rule as the bottom edge: a thinner bottom edge shortens the lower end
      // by one unit, and a thinner top edge moves the upper start up by one unit.
      if (this.lineStyles[2] != BorderLineStyle.None)
      {
        Pen pen;
        if (this.colors[2] == Color.Empty && this.lineStyles[2] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[2]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[2]];
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        pen.Width = Border.GetBorderLineWidth(this.lineStyles[2], pageScale1);
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        float num1 = 0.0f;
        if (this.lineStyles[3] != BorderLineStyle.None && (double) pen.Width != (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale1) && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale1))
          num1 = -1f;
        float num2 = 0.0f;
        if (this.lineStyles[0] != BorderLineStyle.None && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[0], pageScale1))
          num2 = -1f;
        graphics.DrawLine(pen, rectangleF.Right, rectangleF.Y + num2, rectangleF.Right, rectangleF.Bottom + num1);
        switch (this.lineStyles[2])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            RectangleF rectangleF1 = rectangleF;
            float val2_1 = 2f * pen.Width;
            rectangleF1.Inflate(val2_1, val2_1);
            graphics.DrawLine(pen, rectangleF1.Right, rectangleF1.Y + num2, rectangleF1.Right, rectangleF1.Bottom + num1);
            break;
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode1;
        pen.Dispose();
      }
      // The shadow pen is solid black and ShadowWidth / PageScale wide; GetShadowLine places one
      // line beside the right side and one below the bottom side of the device-coordinate
      // rectangle.
      if (this.shadow)
      {
        Pen pen = new Pen(Brushes.Black, ShadowWidth / pageScale1);
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        PointF from;
        PointF to;
        this.GetShadowLine(ResourceKind.Right, rectangleF, pageScale1, out from, out to);
        graphics.DrawLine(pen, from, to);
        this.GetShadowLine(ResourceKind.Bottom, rectangleF, pageScale1, out from, out to);
        graphics.DrawLine(pen, from, to);
        pen.Dispose();
      }
      // Writes the page unit read at entry back onto graphics, and only when that unit is Pixel.
      if (pageUnit != GraphicsUnit.Pixel)
        return;
      graphics.PageUnit = pageUnit;
    }

    /// <summary>
    /// Accepts only Right and Bottom and throws ArgumentException for any other side. For a Double
    /// or ThickDouble style on that side, the local rect copy is first grown by twice the right
    /// edge's line width. With pageScale 1 and rect (0,0,100,50), the right line runs from
    /// (101.5,3) to (101.5,51.5) and the bottom line from (3,51.5) to (101.5,51.5).
    /// </summary>
    private void GetShadowLine(ResourceKind side, RectangleF rect, float pageScale, out PointF from, out PointF to)
    {
      if (side != ResourceKind.Right && side != ResourceKind.Bottom)
        throw new ArgumentException(ResourceStrings.GetString(34855));
      switch (this.lineStyles[(int) side])
      {
        case BorderLineStyle.Double:
        case BorderLineStyle.ThickDouble:
          float inflation = 2f * Border.GetBorderLineWidth(this.lineStyles[2], pageScale);
          rect.Inflate(inflation, inflation);
          break;
      }
      if (side == ResourceKind.Right)
      {
        float num1 = rect.Right + RightShadowOffset / pageScale;
        from = new PointF(num1, rect.Y + RightShadowStart / pageScale);
        to = new PointF(num1, rect.Bottom + RightShadowEnd / pageScale);
      }
      else
      {
        float num2 = rect.Bottom + BottomShadowOffset / pageScale;
        from = new PointF(rect.X + BottomShadowStart / pageScale, num2);
        to = new PointF(rect.Right + BottomShadowEnd / pageScale, num2);
      }
    }

    /// <summary>
    /// Draws one horizontal edge from from to to in device coordinates; side selects the style and
    /// color slots and places a second line above for Top and below otherwise. A positive penWidth
    /// overrides the style width after division by PageScale, while zero or less falls back to
    /// GetBorderLineWidth. Inset alignment keeps the pen inside the line's side of the shape.
    /// </summary>
    private void RenderHorizontalEdge(
      Graphics graphics,
      System.Drawing.Drawing2D.SmoothingMode smoothingMode,
      float penWidth,
      PointF from,
      PointF to,
      ResourceKind side)
    {
      float pageScale = graphics.PageScale;
      if (this.lineStyles[(int) side] != BorderLineStyle.None)
      {
        Pen pen;
        if (this.colors[(int) side] == Color.Empty && this.lineStyles[(int) side] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[(int) side]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[(int) side]];
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        penWidth = penWidth <= 0.0f ? Border.GetBorderLineWidth(this.lineStyles[(int) side], pageScale) : penWidth / pageScale;
        pen.Width = penWidth;
        pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        // num1 trims the right end by one unit when the right edge is thinner, as in Render, but
        // num2 here shifts the start one unit right, not left, when the left edge is thinner.
        float num1 = 0.0f;
        if (this.lineStyles[2] != BorderLineStyle.None && (double) pen.Width != (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale) && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale))
          num1 = -1f;
        float num2 = 0.0f;
        if (this.lineStyles[1] != BorderLineStyle.None && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[1], pageScale))
          num2 = 1f;
        // For the bottom edge, when the clip bottom lies below the line by less than one unit, the
        // clip bounds are grown by one unit at the top and bottom so the pen is not cut off. For
        // example, with clip bottom 100.5 and from.Y 100 the gap is 0.5, so the clip is extended.
        // The saved region is restored after drawing.
        Region clip = graphics.Clip;
        RectangleF clipBounds = graphics.ClipBounds;
        if (side == ResourceKind.Bottom && (double) graphics.ClipBounds.Bottom > (double) from.Y && 1.0 > (double) graphics.ClipBounds.Bottom - (double) from.Y)
        {
          clipBounds.Inflate(0.0f, 1f);
          graphics.Clip = new Region(clipBounds);
        }
        graphics.DrawLine(pen, new PointF(from.X + num2, from.Y), new PointF(to.X + num1, from.Y));
        switch (this.lineStyles[(int) side])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            // The second line sits two widths above the Top edge or below any other side and is
            // two widths longer at each end; both of its ends use from.Y, so to.Y is never read.
            if (side == ResourceKind.Top)
              from.Y -= 2f * pen.Width;
            else
              from.Y += 2f * pen.Width;
            from.X -= 2f * pen.Width;
            to.X += 2f * pen.Width;
            graphics.DrawLine(pen, new PointF(from.X + num2, from.Y), new PointF(to.X + num1, from.Y));
            break;
        }
        graphics.Clip = clip;
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode;
        pen.Dispose();
      }
    }

    /// <summary>
    /// Vertical counterpart of RenderHorizontalEdge: the line runs at from.X from from.Y to to.Y. A
    /// thinner bottom edge trims the lower end, and a thinner top edge moves the start down one
    /// unit. This method leaves the clip untouched.
    /// </summary>
    private void RenderVerticalEdge(
      Graphics graphics,
      System.Drawing.Drawing2D.SmoothingMode smoothingMode,
      float penWidth,
      PointF from,
      PointF to,
      ResourceKind side)
    {
      float pageScale = graphics.PageScale;
      if (this.lineStyles[(int) side] != BorderLineStyle.None)
      {
        Pen pen;
        if (this.colors[(int) side] == Color.Empty && this.lineStyles[(int) side] == BorderLineStyle.Solid)
        {
          pen = new Pen(Color.Black);
        }
        else
        {
          pen = new Pen(this.colors[(int) side]);
          pen.DashStyle = Border.dashStyles[(int) this.lineStyles[(int) side]];
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        penWidth = penWidth <= 0.0f ? Border.GetBorderLineWidth(this.lineStyles[(int) side], pageScale) : penWidth / pageScale;
        pen.Width = penWidth;
        pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        float num1 = 0.0f;
        if (this.lineStyles[3] != BorderLineStyle.None && (double) pen.Width != (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale) && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale))
          num1 = -1f;
        float num2 = 0.0f;
        if (this.lineStyles[0] != BorderLineStyle.None && (double) pen.Width > (double) Border.GetBorderLineWidth(this.lineStyles[0], pageScale))
          num2 = 1f;
        graphics.DrawLine(pen, new PointF(from.X, from.Y + num2), new PointF(from.X, to.Y + num1));
        switch (this.lineStyles[(int) side])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            // The second line goes two widths left of a Left edge and right of any other side, and
            // extends two widths past each end.
            if (side == ResourceKind.Left)
              from.X -= 2f * pen.Width;
            else
              from.X += 2f * pen.Width;
            from.Y -= 2f * pen.Width;
            to.Y += 2f * pen.Width;
            graphics.DrawLine(pen, new PointF(from.X, from.Y + num2), new PointF(from.X, to.Y + num1));
            break;
        }
        if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Dot)
          graphics.SmoothingMode = smoothingMode;
        pen.Dispose();
      }
    }

    /// <summary>
    /// Draws the edges through the helper methods in the order top, bottom, left, right, handing
    /// each side its own penWidth; a positive width is divided by PageScale there. num1 stays zero,
    /// so subtracting it from Bottom leaves the coordinates unchanged.
    /// </summary>
    public void Render(
      Graphics graphics,
      RectangleF border,
      float penWidthT,
      float penWidthL,
      float penWidthB,
      float penWidthR,
      bool printing)
    {
      float pageScale = graphics.PageScale;
      System.Drawing.Drawing2D.SmoothingMode smoothingMode = graphics.SmoothingMode;
      RectangleF rectangleF = border;
      GraphicsUnit pageUnit = graphics.PageUnit;
      if (printing)
      {
        float num = 100f;
        rectangleF.X *= num;
        rectangleF.Y *= num;
        rectangleF.Width *= num;
        rectangleF.Height *= num;
      }
      else
      {
        float dpiX = graphics.DpiX;
        float dpiY = graphics.DpiY;
        rectangleF.X *= dpiX;
        rectangleF.Y *= dpiY;
        rectangleF.Width *= dpiX;
        rectangleF.Height *= dpiY;
      }
      float num1 = 0.0f;
      PointF from = new PointF(rectangleF.X, rectangleF.Y);
      PointF to = new PointF(rectangleF.Right, rectangleF.Y);
      this.RenderHorizontalEdge(graphics, smoothingMode, penWidthT, from, to, ResourceKind.Top);
      from = new PointF(rectangleF.X, rectangleF.Bottom - num1);
      to = new PointF(rectangleF.Right, rectangleF.Bottom - num1);
      this.RenderHorizontalEdge(graphics, smoothingMode, penWidthB, from, to, ResourceKind.Bottom);
      from = new PointF(rectangleF.X, rectangleF.Y);
      to = new PointF(rectangleF.X, rectangleF.Bottom - num1);
      this.RenderVerticalEdge(graphics, smoothingMode, penWidthL, from, to, ResourceKind.Left);
      from = new PointF(rectangleF.Right, rectangleF.Y);
      to = new PointF(rectangleF.Right, rectangleF.Bottom - num1);
      this.RenderVerticalEdge(graphics, smoothingMode, penWidthR, from, to, ResourceKind.Right);
      if (this.shadow)
      {
        Pen pen = new Pen(Brushes.Black, ShadowWidth / pageScale);
        pen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
        PointF from1;
        PointF to1;
        this.GetShadowLine(ResourceKind.Right, rectangleF, pageScale, out from1, out to1);
        graphics.DrawLine(pen, from1, to1);
        this.GetShadowLine(ResourceKind.Bottom, rectangleF, pageScale, out from1, out to1);
        graphics.DrawLine(pen, from1, to1);
        pen.Dispose();
      }
      if (pageUnit != GraphicsUnit.Pixel)
        return;
      graphics.PageUnit = pageUnit;
    }

    /// <summary>
    /// Draws nothing and instead appends BorderLine records to borderLines. The rectangle is scaled
    /// by dpiX and dpiY for the corner arithmetic, and each point is divided back, so points end in
    /// border's own units while the one-unit corner offsets are in scaled units. Widths are divided
    /// by dpiY for horizontal lines and by dpiX for vertical ones.
    /// </summary>
    public void Render(ArrayList borderLines, RectangleF border, float dpiX, float dpiY, float pageScale)
    {
      float lineWidth = 0.2f;
      // dashStyle1 is shared by all edges and never reset, so an edge taking the Empty-and-Solid
      // branch keeps the dash of the last edge that set it, and the shadow records use whatever
      // value is left.
      System.Drawing.Drawing2D.DashStyle dashStyle1 = System.Drawing.Drawing2D.DashStyle.Solid;
      RectangleF rectangleF1 = RectangleF.Empty;
      rectangleF1.X = dpiX * border.X;
      rectangleF1.Y = dpiY * border.Y;
      rectangleF1.Width = dpiX * border.Width;
      rectangleF1.Height = dpiY * border.Height;
      RectangleF rectangleF2 = RectangleF.Empty;
      if (this.lineStyles[0] != BorderLineStyle.None)
      {
        Color color2;
        if (this.colors[0] == Color.Empty && this.lineStyles[0] == BorderLineStyle.Solid)
        {
          color2 = Color.Black;
        }
        else
        {
          color2 = this.colors[0];
          dashStyle1 = Border.dashStyles[(int) this.lineStyles[0]];
        }
        lineWidth = Border.GetBorderLineWidth(this.lineStyles[0], pageScale);
        PointF point1 = new PointF(rectangleF1.X / dpiX, rectangleF1.Y / dpiY);
        PointF point2 = new PointF(rectangleF1.Right / dpiX, rectangleF1.Y / dpiY);
        BorderLine borderLine = new BorderLine(dashStyle1, lineWidth / dpiY, color2, point1, point2);
        borderLines.Add((object) borderLine);
        // Double styles append a second record built from the rectangle inflated by two line
        // widths, which matches what Render draws.
        switch (this.lineStyles[0])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            rectangleF2 = rectangleF1;
            float val2_1 = 2f * lineWidth;
            rectangleF2.Inflate(val2_1, val2_1);
            PointF point3 = new PointF(rectangleF2.X / dpiX, rectangleF2.Y / dpiY);
            PointF point4 = new PointF(rectangleF2.Right / dpiX, rectangleF2.Y / dpiY);
            borderLine = new BorderLine(dashStyle1, lineWidth / dpiY, color2, point3, point4);
            borderLines.Add((object) borderLine);
            break;
        }
      }
      if (this.lineStyles[1] != BorderLineStyle.None)
      {
        Color color2;
        if (this.colors[1] == Color.Empty && this.lineStyles[1] == BorderLineStyle.Solid)
        {
          color2 = Color.Black;
        }
        else
        {
          color2 = this.colors[1];
          dashStyle1 = Border.dashStyles[(int) this.lineStyles[1]];
        }
        lineWidth = Border.GetBorderLineWidth(this.lineStyles[1], pageScale);
        PointF point1 = new PointF(rectangleF1.X / dpiX, rectangleF1.Y / dpiY);
        PointF point2 = new PointF(rectangleF1.X / dpiX, rectangleF1.Bottom / dpiY);
        BorderLine borderLine = new BorderLine(dashStyle1, lineWidth / dpiX, color2, point1, point2);
        borderLines.Add((object) borderLine);
        switch (this.lineStyles[1])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            rectangleF2 = rectangleF1;
            float val2_1 = 2f * lineWidth;
            rectangleF2.Inflate(val2_1, val2_1);
            PointF point3 = new PointF(rectangleF2.X / dpiX, rectangleF2.Y / dpiY);
            PointF point4 = new PointF(rectangleF2.X / dpiX, rectangleF2.Bottom / dpiY);
            borderLine = new BorderLine(dashStyle1, lineWidth / dpiX, color2, point3, point4);
            borderLines.Add((object) borderLine);
            break;
        }
      }
      if (this.lineStyles[3] != BorderLineStyle.None)
      {
        Color color2;
        if (this.colors[3] == Color.Empty && this.lineStyles[3] == BorderLineStyle.Solid)
        {
          color2 = Color.Black;
        }
        else
        {
          color2 = this.colors[3];
          dashStyle1 = Border.dashStyles[(int) this.lineStyles[3]];
        }
        lineWidth = Border.GetBorderLineWidth(this.lineStyles[3], pageScale);
        float num2 = 0.0f;
        // The same one-unit corner rules as Render's bottom edge, applied in scaled units before
        // the division by dpi.
        if (this.lineStyles[2] != BorderLineStyle.None && (double) lineWidth != (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale) && (double) lineWidth > (double) Border.GetBorderLineWidth(this.lineStyles[2], pageScale))
          num2 = -1f;
        float num3 = 0.0f;
        if (this.lineStyles[1] != BorderLineStyle.None && (double) lineWidth > (double) Border.GetBorderLineWidth(this.lineStyles[1], pageScale))
          num3 = -1f;
        PointF point1 = new PointF((rectangleF1.X + num3) / dpiX, rectangleF1.Bottom / dpiY);
        PointF point2 = new PointF((rectangleF1.Right + num2) / dpiX, rectangleF1.Bottom / dpiY);
        BorderLine borderLine = new BorderLine(dashStyle1, lineWidth / dpiY, color2, point1, point2);
        borderLines.Add((object) borderLine);
        switch (this.lineStyles[3])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            rectangleF2 = rectangleF1;
            float val2_1 = 2f * lineWidth;
            rectangleF2.Inflate(val2_1, val2_1);
            PointF point3 = new PointF((rectangleF2.X + num3) / dpiX, rectangleF2.Bottom / dpiY);
            PointF point4 = new PointF((rectangleF2.Right + num2) / dpiX, rectangleF2.Bottom / dpiY);
            borderLine = new BorderLine(dashStyle1, lineWidth / dpiY, color2, point3, point4);
            borderLines.Add((object) borderLine);
            break;
        }
      }
      if (this.lineStyles[2] != BorderLineStyle.None)
      {
        Color color2;
        if (this.colors[2] == Color.Empty && this.lineStyles[2] == BorderLineStyle.Solid)
        {
          color2 = Color.Black;
        }
        else
        {
          color2 = this.colors[2];
          dashStyle1 = Border.dashStyles[(int) this.lineStyles[2]];
        }
        lineWidth = Border.GetBorderLineWidth(this.lineStyles[2], pageScale);
        float num2 = 0.0f;
        if (this.lineStyles[3] != BorderLineStyle.None && (double) lineWidth != (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale) && (double) lineWidth > (double) Border.GetBorderLineWidth(this.lineStyles[3], pageScale))
          num2 = -1f;
        float num3 = 0.0f;
        if (this.lineStyles[0] != BorderLineStyle.None && (double) lineWidth > (double) Border.GetBorderLineWidth(this.lineStyles[0], pageScale))
          num3 = -1f;
        PointF point1 = new PointF(rectangleF1.Right / dpiX, (rectangleF1.Y + num3) / dpiY);
        PointF point2 = new PointF(rectangleF1.Right / dpiX, (rectangleF1.Bottom + num2) / dpiY);
        BorderLine borderLine = new BorderLine(dashStyle1, lineWidth / dpiX, color2, point1, point2);
        borderLines.Add((object) borderLine);
        switch (this.lineStyles[2])
        {
          case BorderLineStyle.Double:
          case BorderLineStyle.ThickDouble:
            rectangleF2 = rectangleF1;
            float val2_1 = 2f * lineWidth;
            rectangleF2.Inflate(val2_1, val2_1);
            PointF point3 = new PointF(rectangleF2.Right / dpiX, (rectangleF2.Y + num3) / dpiX);
            PointF point4 = new PointF(rectangleF2.Right / dpiX, (rectangleF2.Bottom + num2) / dpiX);
            borderLine = new BorderLine(dashStyle1, lineWidth / dpiX, color2, point3, point4);
            borderLines.Add((object) borderLine);
            break;
        }
      }
      // Shadow records are black with width ShadowWidth / pageScale / dpiX, and both coordinates
      // of each shadow point are divided by dpiX.
      if (!this.shadow)
        return;
      Color color3 = Color.Black;
      float shadowLineWidth = ShadowWidth / pageScale;
      PointF point5;
      PointF point6;
      this.GetShadowLine(ResourceKind.Right, rectangleF1, pageScale, out point5, out point6);
      BorderLine borderLine1 = new BorderLine(dashStyle1, shadowLineWidth / dpiX, color3, new PointF(point5.X / dpiX, point5.Y / dpiX), new PointF(point6.X / dpiX, point6.Y / dpiX));
      borderLines.Add((object) borderLine1);
      this.GetShadowLine(ResourceKind.Bottom, rectangleF1, pageScale, out point5, out point6);
      BorderLine borderLine2 = new BorderLine(dashStyle1, shadowLineWidth / dpiX, color3, new PointF(point5.X / dpiX, point5.Y / dpiX), new PointF(point6.X / dpiX, point6.Y / dpiX));
      borderLines.Add((object) borderLine2);
    }

    /// <summary>
    /// Each side's margin is its line width truncated toward zero, so a width of 1.5 gives 1 and
    /// any width under 1 gives 0.
    /// </summary>
    public Border.BorderMargins GetMargins(float pageScale)
    {
      int left = (int) Border.GetBorderLineWidth(this.lineStyles[1], pageScale);
      int top = (int) Border.GetBorderLineWidth(this.lineStyles[0], pageScale);
      int right = (int) Border.GetBorderLineWidth(this.lineStyles[2], pageScale);
      int bottom = (int) Border.GetBorderLineWidth(this.lineStyles[3], pageScale);
      return new Border.BorderMargins(left, top, right, bottom);
    }

    /// <summary>
    /// Scales each truncated margin by dpi / 72 and rounds half up; margin 2 at dpi 96 gives 2 * 96
    /// / 72 = 2.67, plus 0.5, which truncates to 3.
    /// </summary>
    [Browsable(false)]
    public Border.BorderMargins MarginsInPoints(float pageScale, float dpiX, float dpiY)
    {
      Border.BorderMargins margins = this.GetMargins(pageScale);
      return new Border.BorderMargins((int) ((float) margins.Left * dpiX / 72f + 0.5f), (int) ((float) margins.Top * dpiY / 72f + 0.5f), (int) ((float) margins.Right * dpiX / 72f + 0.5f), (int) ((float) margins.Bottom * dpiY / 72f + 0.5f));
    }

    /// <summary>
    /// Moves each side of bounds inward by that side's margin: bounds (0,0,100,50) with margins
    /// left 1, top 1, right 2, bottom 2 give (1,1,97,47). Margins wider than bounds give a negative
    /// size.
    /// </summary>
    public RectangleF Inflate(float pageScale, RectangleF bounds)
    {
      Border.BorderMargins margins = this.GetMargins(pageScale);
      RectangleF rectangleF = bounds;
      rectangleF.X = bounds.X + (float) margins.Left;
      rectangleF.Width = bounds.Width - (float) (margins.Left + margins.Right);
      rectangleF.Y = bounds.Y + (float) margins.Top;
      rectangleF.Height = bounds.Height - (float) (margins.Top + margins.Bottom);
      return rectangleF;
    }

    /// <summary>
    /// Same as the two-argument overload with every margin multiplied by percentage; the example
    /// above with 0.5 gives (0.5,0.5,98.5,48.5).
    /// </summary>
    public RectangleF Inflate(float pageScale, RectangleF bounds, float percentage)
    {
      Border.BorderMargins margins = this.GetMargins(pageScale);
      RectangleF rectangleF = bounds;
      rectangleF.X = bounds.X + (float) margins.Left * percentage;
      rectangleF.Width = bounds.Width - (float) (margins.Left + margins.Right) * percentage;
      rectangleF.Y = bounds.Y + (float) margins.Top * percentage;
      rectangleF.Height = bounds.Height - (float) (margins.Top + margins.Bottom) * percentage;
      return rectangleF;
    }

    /// <summary>
    /// Divides each margin by DpiX or DpiY before moving the sides inward, so a left margin of 3 at
    /// DpiX 96 moves X by 0.03125.
    /// </summary>
    public RectangleF InflateInches(DeviceInfo graphics, RectangleF inchBounds)
    {
      Border.BorderMargins margins = this.GetMargins(graphics.PageScale);
      RectangleF rectangleF = inchBounds;
      rectangleF.X = inchBounds.X + (float) margins.Left / graphics.DpiX;
      rectangleF.Width = inchBounds.Width - (float) (margins.Left + margins.Right) / graphics.DpiX;
      rectangleF.Y = inchBounds.Y + (float) margins.Top / graphics.DpiY;
      rectangleF.Height = inchBounds.Height - (float) (margins.Top + margins.Bottom) / graphics.DpiY;
      return rectangleF;
    }

    /// <summary>
    /// True only when every edge style is None and every color is Black; the shadow flag is not
    /// checked, so a shadowed border with no edges still counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
      return this.TopStyle == BorderLineStyle.None && this.BottomStyle == BorderLineStyle.None && this.LeftStyle == BorderLineStyle.None && this.RightStyle == BorderLineStyle.None && this.TopColor == Color.Black && this.BottomColor == Color.Black && this.LeftColor == Color.Black && this.RightColor == Color.Black;
    }

    /// <summary>
    /// Immutable set of integer per-side margins, created by GetMargins and MarginsInPoints through
    /// the internal constructor.
    /// </summary>
    public class BorderMargins
    {
      private readonly int left;
      private readonly int top;
      private readonly int right;
      private readonly int bottom;

      internal BorderMargins(int left, int top, int right, int bottom)
      {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
      }

      public int Left
      {
        get
        {
          return this.left;
        }
      }

      public int Top
      {
        get
        {
          return this.top;
        }
      }

      public int Right
      {
        get
        {
          return this.right;
        }
      }

      public int Bottom
      {
        get
        {
          return this.bottom;
        }
      }
    }
  }
}
