using Newtonsoft.Json;
using LabelText = GrapeCity.Documents.Excel.AutoIo.Chart.LabelText; // two imported namespaces hold this name: the one this file means
using System;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo.Chart;
namespace GrapeCity.Documents.Excel.AutoIo
{
  internal partial class ChartJsonReader
  {
    private static void ReadColorTransforms(JsonReader a, ShapeStyle b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              switch (@do)
              {
                case "r":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Fill = null;
                  }
                  else
                  {
                    b.Fill = ReadPercentageValue(a, c);
                  }
                  break;
                case "g":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Line = null;
                  }
                  else
                  {
                    b.Line = ReadPercentageValue(a, c);
                  }
                  break;
                case "b":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Effect = null;
                  }
                  else
                  {
                    b.Effect = ReadPercentageValue(a, c);
                  }
                  break;
                case "tint":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "shade":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "inv":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(a, c);
                  }
                  break;
                case "gray":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(a, c);
                  }
                  break;
                case "alpha":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "alphaOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(a, c);
                  }
                  break;
                case "alphaMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    b.Reflection = ReadPositivePercentage(a, c);
                  }
                  break;
                case "hue":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Theme = null;
                  }
                  else
                  {
                    b.Theme = ReadPositiveFixedAngle(a, c);
                  }
                  break;
                case "hueOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    b.Scene = ReadAngle(a, c);
                  }
                  break;
                case "hueMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(a, c);
                  }
                  break;
                case "sat":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    b.Shape3D = ReadPercentage(a, c);
                  }
                  break;
                case "satOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(a, c);
                  }
                  break;
                case "satMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(a, c);
                  }
                  break;
                case "lum":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(a, c);
                  }
                  break;
                case "lumOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DSide = null;
                  }
                  else
                  {
                    b.Shape3DSide = ReadPercentage(a, c);
                  }
                  break;
                case "lumMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DDepth = null;
                  }
                  else
                  {
                    b.Shape3DDepth = ReadPercentage(a, c);
                  }
                  break;
                default:
                  c.SkipUnknownProperty("", @do, a);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static LabelText ReadChartStringValue(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsJsonAnonymousType304", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      LabelText @do = new LabelText();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartStringValue(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    private static void PopulateChartStringValue(JsonReader a, LabelText b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              if ((@do == "val"))
              {
                if (!a.Read())
                {
                  throw c.CreateException("Error reading from JsonReader. File was truncated.");
                }
                if ((a.TokenType == JsonToken.Null))
                {
                  b.Text = null;
                }
                else if (((a.TokenType == JsonToken.StartObject)
                  || (a.TokenType == JsonToken.StartArray)))
                {
                  c.SkipUnknownValue("SjsJsonAnonymousType304", @do, a);
                }
                else
                {
                  b.Text = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                }
              }
              else
              {
                c.SkipUnknownProperty("", @do, a);
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static TextStyleSet ReadSrgbColor(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      TextStyleSet @do = new TextStyleSet();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateSrgbColor(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    private static void PopulateSrgbColor(JsonReader a, TextStyleSet b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              switch (@do)
              {
                case "val":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Caption = null;
                  }
                  else if (((a.TokenType == JsonToken.StartObject)
                    || (a.TokenType == JsonToken.StartArray)))
                  {
                    c.SkipUnknownValue("SjsCtSrgbColor", @do, a);
                  }
                  else
                  {
                    b.Caption = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                  }
                  break;
                case "tint":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "shade":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "inv":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(a, c);
                  }
                  break;
                case "gray":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(a, c);
                  }
                  break;
                case "alpha":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "alphaOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(a, c);
                  }
                  break;
                case "alphaMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    b.Reflection = ReadPositivePercentage(a, c);
                  }
                  break;
                case "hue":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Theme = null;
                  }
                  else
                  {
                    b.Theme = ReadPositiveFixedAngle(a, c);
                  }
                  break;
                case "hueOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    b.Scene = ReadAngle(a, c);
                  }
                  break;
                case "hueMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(a, c);
                  }
                  break;
                case "sat":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    b.Shape3D = ReadPercentage(a, c);
                  }
                  break;
                case "satOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(a, c);
                  }
                  break;
                case "satMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(a, c);
                  }
                  break;
                case "lum":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(a, c);
                  }
                  break;
                case "lumOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DSide = null;
                  }
                  else
                  {
                    b.Shape3DSide = ReadPercentage(a, c);
                  }
                  break;
                case "lumMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DDepth = null;
                  }
                  else
                  {
                    b.Shape3DDepth = ReadPercentage(a, c);
                  }
                  break;
                default:
                  c.SkipUnknownProperty("", @do, a);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static ChartAxisInfo ReadChartHueSatLum(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsJsonAnonymousType311", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      ChartAxisInfo @do = new ChartAxisInfo();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartHueSatLum(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    private static void PopulateChartHueSatLum(JsonReader a, ChartAxisInfo b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              switch (@do)
              {
                case "hue":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Reference = null;
                  }
                  else
                  {
                    b.Reference = ReadIntegerValue(a, c);
                  }
                  break;
                case "sat":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.MinValue = null;
                  }
                  else
                  {
                    b.MinValue = ReadPercentageValue(a, c);
                  }
                  break;
                case "lum":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.MaxValue = null;
                  }
                  else
                  {
                    b.MaxValue = ReadPercentageValue(a, c);
                  }
                  break;
                default:
                  c.SkipUnknownProperty("", @do, a);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static ChartFormat ReadHslColor2(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsCtHslColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      ChartFormat @do = new ChartFormat();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateHslColor(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    private static void PopulateHslColor(JsonReader a, ChartFormat b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              switch (@do)
              {
                case "tint":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Outline = null;
                  }
                  else
                  {
                    b.Outline = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "shade":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineAlt = null;
                  }
                  else
                  {
                    b.OutlineAlt = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "inv":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shadow = null;
                  }
                  else
                  {
                    b.Shadow = DrawingJsonReader.ReadInverseTransform(a, c);
                  }
                  break;
                case "gray":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Glow = null;
                  }
                  else
                  {
                    b.Glow = DrawingJsonReader.ReadGrayscaleTransform(a, c);
                  }
                  break;
                case "alpha":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.OutlineCopy = null;
                  }
                  else
                  {
                    b.OutlineCopy = DrawingJsonReader.ReadPositiveFixedPercentage(a, c);
                  }
                  break;
                case "alphaOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.SoftEdge = null;
                  }
                  else
                  {
                    b.SoftEdge = DrawingJsonReader.ReadFixedPercentage(a, c);
                  }
                  break;
                case "alphaMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Reflection = null;
                  }
                  else
                  {
                    b.Reflection = ReadPositivePercentage(a, c);
                  }
                  break;
                case "hueOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Scene = null;
                  }
                  else
                  {
                    b.Scene = ReadAngle(a, c);
                  }
                  break;
                case "hueMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.ReflectionCopy = null;
                  }
                  else
                  {
                    b.ReflectionCopy = ReadPositivePercentage(a, c);
                  }
                  break;
                case "satOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3D = null;
                  }
                  else
                  {
                    b.Shape3D = ReadPercentage(a, c);
                  }
                  break;
                case "satMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DAlt = null;
                  }
                  else
                  {
                    b.Shape3DAlt = ReadPercentage(a, c);
                  }
                  break;
                case "lumOff":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DTop = null;
                  }
                  else
                  {
                    b.Shape3DTop = ReadPercentage(a, c);
                  }
                  break;
                case "lumMod":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Shape3DBottom = null;
                  }
                  else
                  {
                    b.Shape3DBottom = ReadPercentage(a, c);
                  }
                  break;
                case "hue":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.TextBody = null;
                  }
                  else
                  {
                    b.TextBody = ReadFixedAngleValue(a, c);
                  }
                  break;
                case "sat":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Nodes = null;
                  }
                  else
                  {
                    b.Nodes = ReadPercentageOrNumber(a, c);
                  }
                  break;
                case "lum":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.EffectNodes = null;
                  }
                  else
                  {
                    b.EffectNodes = ReadPercentageOrNumber(a, c);
                  }
                  break;
                default:
                  c.SkipUnknownProperty("", @do, a);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static ChartTitlePair ReadChartSystemColor(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsJsonAnonymousType316", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      ChartTitlePair @do = new ChartTitlePair();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      PopulateChartSystemColor(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }

    private static void PopulateChartSystemColor(JsonReader a, ChartTitlePair b, UnknownValueHandler c)
    {
      do
      {
        switch (a.TokenType)
        {
          case JsonToken.PropertyName:
              string @do = (string)a.Value;
              switch (@do)
              {
                case "val":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Header = null;
                  }
                  else if (((a.TokenType == JsonToken.StartObject)
                    || (a.TokenType == JsonToken.StartArray)))
                  {
                    c.SkipUnknownValue("SjsJsonAnonymousType316", @do, a);
                  }
                  else
                  {
                    b.Header = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                  }
                  break;
                case "lastClr":
                  if (!a.Read())
                  {
                    throw c.CreateException("Error reading from JsonReader. File was truncated.");
                  }
                  if ((a.TokenType == JsonToken.Null))
                  {
                    b.Footer = null;
                  }
                  else if (((a.TokenType == JsonToken.StartObject)
                    || (a.TokenType == JsonToken.StartArray)))
                  {
                    c.SkipUnknownValue("SjsJsonAnonymousType316", @do, a);
                  }
                  else
                  {
                    b.Footer = ValueConverter<String, String, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(a.Value));
                  }
                  break;
                default:
                  c.SkipUnknownProperty("", @do, a);
                  break;
              }
              break;
          case JsonToken.EndObject:
              return;
          default:
              throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
        }
      }
      while (a.Read());
    }

    private static ChartStyle ReadSystemColor2(JsonReader a, UnknownValueHandler b)
    {
      if ((a.TokenType == JsonToken.None))
      {
        a.Read();
      }
      if ((a.TokenType != JsonToken.StartObject))
      {
        b.SkipUnknownValue("SjsCtSystemColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
        return null;
      }
      ChartStyle @do = new ChartStyle();
      int @if = a.Depth;
      if (!a.Read())
      {
        throw b.CreateException("Error reading from JsonReader. File was truncated.");
      }
      DrawingJsonReader.PopulateSystemColor(a, @do, b);
      if ((a.Depth != @if))
      {
        throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
      }
      return @do;
    }
  }
}
