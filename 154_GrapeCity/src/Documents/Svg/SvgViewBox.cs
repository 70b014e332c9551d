/*
 * A mutable SVG viewBox value made of min x, min y, width and height. It converts to and from
 * RectangleF, parses from attribute text, compares field by field and prints as four
 * space-separated numbers. Parse and ToString share SvgParsing's splitting and number formatting,
 * so printed text splits back into four parts. The numbers may differ after FormatFloat's
 * rounding.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.OpenType;
 
namespace GrapeCity.Documents.Svg {
 public struct SvgViewBox : IEquatable<SvgViewBox> {
  private float _minX;
  private float _minY;
  private float _width;
  private float _height;

  public SvgViewBox(float minX, float minY, float width, float height) {
   _minX = minX;
   _minY = minY;
   _width = width;
   _height = height;
  }
 
  public SvgViewBox(RectangleF rect) {
   _minX = rect.X;
   _minY = rect.Y;
   _width = rect.Width;
   _height = rect.Height;
  }
 
  public float MinX {
   get { return _minX; }
   set { _minX = value; }
  }
 
  public float MinY {
   get { return _minY; }
   set { _minY = value; }
  }
 
  public float Width {
   get { return _width; }
   set { _width = value; }
  }
 
  public float Height {
   get { return _height; }
   set { _height = value; }
  }
 
  public RectangleF ToRectangleF() {
   return new RectangleF(_minX, _minY, _width, _height);
  }

  internal static SvgViewBox? Parse(String value) {
   // Splits on comma and space only. "0 0\t100 100" gives the three parts "0", "0\t100" and "100",
   // and throws WrongArgumentCount.
   String[] parts = SvgParsing.SplitOnComma(value);
   int count = parts.Length;
   // Empty or separator-only text yields null rather than throwing.
   if (count == 0)
    return null;
   if (count == 4) {
    float minX, minY, width, height;
    if (SvgParsing.TryParseFloat(parts[0], out minX) && SvgParsing.TryParseFloat(parts[1], out minY) &&
     SvgParsing.TryParseFloat(parts[2], out width) && SvgParsing.TryParseFloat(parts[3], out height))
     return new SvgViewBox(minX, minY, width, height);
    // Four parts that do not all parse throw ParseValue; any other count throws
    // WrongArgumentCount.
    throw SvgException.ParseValue(value, "SvgViewBox");
   }
   throw SvgException.WrongArgumentCount(value, "SvgViewBox");
  }
 
  public bool Equals(SvgViewBox other) {
   // Exact float equality on all four fields, with no tolerance.
   return other._minX == _minX && other._minY == _minY &&
    other._width == _width && other._height == _height;
  }
 
  public override bool Equals(Object obj) {
   if (obj is SvgViewBox) {
    SvgViewBox other = (SvgViewBox)obj;
    return Equals(other);
   }
   return false;
  }
 
  public override int GetHashCode() {
   // Each later field's hash is rotated left by 5, 10 or 15 bits before the XOR, so equal values
   // in different fields do not simply cancel out.
   uint hash = (uint)_minX.GetHashCode();
   uint part = ((uint)_minY.GetHashCode());
   hash ^= part << 5 | part >> (32 - 5);
   part = (uint)_width.GetHashCode();
   hash ^= part << 10 | part >> (32 - 10);
   part = (uint)_height.GetHashCode();
   hash ^= part << 15 | part >> (32 - 15);
   return (int)hash;
  }
 
  public override String ToString() {
   var builder = new StringBuilder();
   // FormatFloat writes minimal forms, e.g. a box of 0, 0, 0.5, 100 prints as "0 0 .5 100".
   builder.Append(SvgParsing.FormatFloat(_minX));
   builder.Append(' ');
   builder.Append(SvgParsing.FormatFloat(_minY));
   builder.Append(' ');
   builder.Append(SvgParsing.FormatFloat(_width));
   builder.Append(' ');
   builder.Append(SvgParsing.FormatFloat(_height));
   return builder.ToString();
  }
 }
}
