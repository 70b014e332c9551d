using System;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Json=Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo.ChartEx;

#pragma warning disable 1591

namespace GrapeCity.Documents.Excel.AutoIo
{
internal partial class DrawingJsonReader
{
    internal static void PopulateSystemColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartStyle target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Name = null;
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        handler.SkipUnknownValue("", propertyName, reader);
                                    else
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    break;
                                }
                            case "lastClr":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.AltText = null;
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        handler.SkipUnknownValue("", propertyName, reader);
                                    else
                                        target.AltText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    break;
                                }
                            case "tint":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Outline = null;
                                    else
                                        target.Outline = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "shade":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OutlineAlt = null;
                                    else
                                        target.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "inv":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shadow = null;
                                    else
                                        target.Shadow = ReadInverseTransform(reader, handler);
                                    break;
                                }
                            case "gray":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Glow = null;
                                    else
                                        target.Glow = ReadGrayscaleTransform(reader, handler);
                                    break;
                                }
                            case "alpha":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OutlineCopy = null;
                                    else
                                        target.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.SoftEdge = null;
                                    else
                                        target.SoftEdge = ReadFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Reflection = null;
                                    else
                                        target.Reflection = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "hue":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Theme = null;
                                    else
                                        target.Theme = ReadPositiveFixedAngle(reader, handler);
                                    break;
                                }
                            case "hueOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Scene = null;
                                    else
                                        target.Scene = ReadAngle(reader, handler);
                                    break;
                                }
                            case "hueMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ReflectionCopy = null;
                                    else
                                        target.ReflectionCopy = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "sat":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3D = null;
                                    else
                                        target.Shape3D = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3DAlt = null;
                                    else
                                        target.Shape3DAlt = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3DTop = null;
                                    else
                                        target.Shape3DTop = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lum":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3DBottom = null;
                                    else
                                        target.Shape3DBottom = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3DSide = null;
                                    else
                                        target.Shape3DSide = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Shape3DDepth = null;
                                    else
                                        target.Shape3DDepth = ReadPercentage(reader, handler);
                                    break;
                                }
                            default:
                                handler.SkipUnknownProperty("SjsCtSystemColor", propertyName, reader);
                                break;
                        }
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    private static GrapeCity.Documents.Excel.AutoIo.ChartEx.AliasHolder ReadChartExTextValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType310", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.ChartEx.AliasHolder result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.AliasHolder();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateChartExTextValue(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateChartExTextValue(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.AliasHolder target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Alias = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("", propertyName, reader);
                            else
                                target.Alias = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                        else
                            handler.SkipUnknownProperty("SjsJsonAnonymousType310", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 ReadSchemeColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtSchemeColor", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateSchemeColor(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateSchemeColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Text = null;
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        handler.SkipUnknownValue("", propertyName, reader);
                                    else
                                        target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    break;
                                }
                            case "tint":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.BackgroundColor = null;
                                    else
                                        target.BackgroundColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "shade":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ForegroundColor = null;
                                    else
                                        target.ForegroundColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "inv":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.FillStyle = null;
                                    else
                                        target.FillStyle = ReadInverseTransform(reader, handler);
                                    break;
                                }
                            case "gray":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.EffectStyle = null;
                                    else
                                        target.EffectStyle = ReadGrayscaleTransform(reader, handler);
                                    break;
                                }
                            case "alpha":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.TextColor = null;
                                    else
                                        target.TextColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.FillColor = null;
                                    else
                                        target.FillColor = ReadFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OutlineColor = null;
                                    else
                                        target.OutlineColor = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "hue":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleValue = null;
                                    else
                                        target.ScaleValue = ReadPositiveFixedAngle(reader, handler);
                                    break;
                                }
                            case "hueOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.MarginValue = null;
                                    else
                                        target.MarginValue = ReadAngle(reader, handler);
                                    break;
                                }
                            case "hueMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ShadowColor = null;
                                    else
                                        target.ShadowColor = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "sat":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Width = null;
                                    else
                                        target.Width = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Height = null;
                                    else
                                        target.Height = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OffsetX = null;
                                    else
                                        target.OffsetX = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lum":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OffsetY = null;
                                    else
                                        target.OffsetY = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleX = null;
                                    else
                                        target.ScaleX = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleY = null;
                                    else
                                        target.ScaleY = ReadPercentage(reader, handler);
                                    break;
                                }
                            default:
                                handler.SkipUnknownProperty("SjsCtSchemeColor", propertyName, reader);
                                break;
                        }
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    private static GrapeCity.Documents.Excel.AutoIo.ChartEx.IdHolder ReadChartExLabelValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsJsonAnonymousType315", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.ChartEx.IdHolder result = new GrapeCity.Documents.Excel.AutoIo.ChartEx.IdHolder();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateChartExLabelValue(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateChartExLabelValue(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.ChartEx.IdHolder target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Identifier = null;
                            else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                handler.SkipUnknownValue("", propertyName, reader);
                            else
                                target.Identifier = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                        }
                        else
                            handler.SkipUnknownProperty("SjsJsonAnonymousType315", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText ReadPresetColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtPresetColor", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulatePresetColor(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulatePresetColor(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Text = null;
                                    else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        handler.SkipUnknownValue("", propertyName, reader);
                                    else
                                        target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    break;
                                }
                            case "tint":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.BackgroundColor = null;
                                    else
                                        target.BackgroundColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "shade":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ForegroundColor = null;
                                    else
                                        target.ForegroundColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "inv":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.FillStyle = null;
                                    else
                                        target.FillStyle = ReadInverseTransform(reader, handler);
                                    break;
                                }
                            case "gray":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.EffectStyle = null;
                                    else
                                        target.EffectStyle = ReadGrayscaleTransform(reader, handler);
                                    break;
                                }
                            case "alpha":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.TextColor = null;
                                    else
                                        target.TextColor = ReadPositiveFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.FillColor = null;
                                    else
                                        target.FillColor = ReadFixedPercentage(reader, handler);
                                    break;
                                }
                            case "alphaMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OutlineColor = null;
                                    else
                                        target.OutlineColor = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "hue":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleValue = null;
                                    else
                                        target.ScaleValue = ReadPositiveFixedAngle(reader, handler);
                                    break;
                                }
                            case "hueOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.MarginValue = null;
                                    else
                                        target.MarginValue = ReadAngle(reader, handler);
                                    break;
                                }
                            case "hueMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ShadowColor = null;
                                    else
                                        target.ShadowColor = ReadPositivePercentage(reader, handler);
                                    break;
                                }
                            case "sat":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Width = null;
                                    else
                                        target.Width = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.Height = null;
                                    else
                                        target.Height = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "satMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OffsetX = null;
                                    else
                                        target.OffsetX = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lum":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.OffsetY = null;
                                    else
                                        target.OffsetY = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumOff":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleX = null;
                                    else
                                        target.ScaleX = ReadPercentage(reader, handler);
                                    break;
                                }
                            case "lumMod":
                                {
                                    if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    if (reader.TokenType == JsonToken.Null)
                                        target.ScaleY = null;
                                    else
                                        target.ScaleY = ReadPercentage(reader, handler);
                                    break;
                                }
                            default:
                                handler.SkipUnknownProperty("SjsCtPresetColor", propertyName, reader);
                                break;
                        }
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ColorValue ReadPositiveFixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtPositiveFixedPercentage", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.ColorValue result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ColorValue();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulatePositiveFixedPercentage(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulatePositiveFixedPercentage(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorValue target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Data = null;
                            else
                                target.Data = ReadPercentageValue(reader, handler);
                        }
                        else
                            handler.SkipUnknownProperty("SjsCtPositiveFixedPercentage", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    private static GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderFormat ReadComplementTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtComplementTransform", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderFormat result = new GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderFormat();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateComplementTransform(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateComplementTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderFormat target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtComplementTransform", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat3 ReadInverseTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtInverseTransform", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat3 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat3();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateInverseTransform(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateInverseTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat3 target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtInverseTransform", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 ReadGrayscaleTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtGrayscaleTransform", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        PopulateGrayscaleTransform(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
    private static void PopulateGrayscaleTransform(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 target, UnknownValueHandler handler)
    {
        do
        {
            switch (reader.TokenType)
            {
                case JsonToken.PropertyName:
                    {
                        string propertyName = (string)reader.Value;
                        handler.SkipUnknownProperty("SjsCtGrayscaleTransform", propertyName, reader);
                        break;
                    }
                case JsonToken.EndObject:
                    return;
                default:
                    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
            }
        }
        while (reader.Read());
    }
    internal static GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue ReadFixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
    {
        if (reader.TokenType == JsonToken.None) reader.Read();
        if (reader.TokenType != JsonToken.StartObject)
        {
            handler.SkipUnknownValue("SjsCtFixedPercentage", UnknownValueHandler.ReferenceMarkers.Expected, reader);
            return null;
        }
        GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue();
        int depth = reader.Depth;
        if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
        FillFixedPercentage(reader, result, handler);
        if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
        return result;
    }
}
}
