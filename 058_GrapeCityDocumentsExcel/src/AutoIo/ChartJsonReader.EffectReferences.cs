using System;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
#pragma warning disable 1591

namespace GrapeCity.Documents.Excel.AutoIo
{
    partial class ChartJsonReader
    {
        static TitleText ReadEffectReference(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtEffectReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TitleText sjsResult = new TitleText();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillEffectReference(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillEffectReference(JsonReader reader, TitleText sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "ref":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Text = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsCtEffectReference", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtEffectReference", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ConnectorFormat ReadTintEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTintEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ConnectorFormat sjsResult = new ConnectorFormat();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillTintEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillTintEffect(JsonReader reader, ConnectorFormat sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "hue":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Start = null;
                                            break;
                                        }
                                        sjsResult.Start = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "amt":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.End = null;
                                            break;
                                        }
                                        sjsResult.End = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtTintEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static GroupFormat2 ReadTransformEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTransformEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GroupFormat2 sjsResult = new GroupFormat2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillTransformEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillTransformEffect(JsonReader reader, GroupFormat2 sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "sx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Fill = null;
                                            break;
                                        }
                                        sjsResult.Fill = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "sy":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Line = null;
                                            break;
                                        }
                                        sjsResult.Line = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "kx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Shadow = null;
                                            break;
                                        }
                                        sjsResult.Shadow = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "ky":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Glow = null;
                                            break;
                                        }
                                        sjsResult.Glow = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "tx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Outline = null;
                                            break;
                                        }
                                        sjsResult.Outline = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "ty":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Effects = null;
                                            break;
                                        }
                                        sjsResult.Effects = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtTransformEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static HyperlinkFormat ReadRelativeOffsetEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtRelativeOffsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            HyperlinkFormat sjsResult = new HyperlinkFormat();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillRelativeOffsetEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillRelativeOffsetEffect(JsonReader reader, HyperlinkFormat sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "tx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Address = null;
                                            break;
                                        }
                                        sjsResult.Address = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "ty":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Target = null;
                                            break;
                                        }
                                        sjsResult.Target = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtRelativeOffsetEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static TextBodyFormat ReadBlendEffect2(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtBlendEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            TextBodyFormat sjsResult = new TextBodyFormat();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillBlendEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillBlendEffect(JsonReader reader, TextBodyFormat sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "blend":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Content = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsCtBlendEffect", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.Content = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                case "cont":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Properties = null;
                                            break;
                                        }
                                        sjsResult.Properties = ReadEffectContainerValue(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtBlendEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ValueAxisFormat ReadFillOverlayEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtFillOverlayEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ValueAxisFormat sjsResult = new ValueAxisFormat();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillFillOverlayEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillFillOverlayEffect(JsonReader reader, ValueAxisFormat sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "blend":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Name = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsCtFillOverlayEffect", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                case "noFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Data = null;
                                            break;
                                        }
                                        sjsResult.Data = DrawingJsonReader.ReadNoFillProperties(reader, context);
                                        break;
                                    }

                                case "solidFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Categories = null;
                                            break;
                                        }
                                        sjsResult.Categories = DrawingJsonReader.ReadColorChoice(reader, context);
                                        break;
                                    }

                                case "pattFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Markers = null;
                                            break;
                                        }
                                        sjsResult.Markers = DrawingJsonReader.ReadPatternFillProperties(reader, context);
                                        break;
                                    }

                                case "gradFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Interval = null;
                                            break;
                                        }
                                        sjsResult.Interval = DrawingJsonReader.ReadGradientFillProperties(reader, context);
                                        break;
                                    }

                                case "blipFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Offset = null;
                                            break;
                                        }
                                        sjsResult.Offset = ReadBlipFillProperties(reader, context);
                                        break;
                                    }

                                case "grpFill":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Orientation = null;
                                            break;
                                        }
                                        sjsResult.Orientation = ReadGroupFillProperties(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtFillOverlayEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ImageFormat ReadSoftEdgesEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtSoftEdgesEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ImageFormat sjsResult = new ImageFormat();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillSoftEdgesEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillSoftEdgesEffect(JsonReader reader, ImageFormat sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "rad":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Source = null;
                                            break;
                                        }
                                        sjsResult.Source = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtSoftEdgesEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ShapeAppearance ReadReflectionEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtReflectionEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeAppearance sjsResult = new ShapeAppearance();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillReflectionEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillReflectionEffect(JsonReader reader, ShapeAppearance sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "blurRad":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Fill = null;
                                            break;
                                        }
                                        sjsResult.Fill = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "stA":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Outline = null;
                                            break;
                                        }
                                        sjsResult.Outline = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "stPos":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Shadow = null;
                                            break;
                                        }
                                        sjsResult.Shadow = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "endA":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Glow = null;
                                            break;
                                        }
                                        sjsResult.Glow = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "endPos":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.SoftEdge = null;
                                            break;
                                        }
                                        sjsResult.SoftEdge = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "dist":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Reflection = null;
                                            break;
                                        }
                                        sjsResult.Reflection = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "dir":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Bevel = null;
                                            break;
                                        }
                                        sjsResult.Bevel = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "fadeDir":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Scene = null;
                                            break;
                                        }
                                        sjsResult.Scene = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "sx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Texture = null;
                                            break;
                                        }
                                        sjsResult.Texture = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "sy":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Pattern = null;
                                            break;
                                        }
                                        sjsResult.Pattern = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "kx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Effect = null;
                                            break;
                                        }
                                        sjsResult.Effect = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "ky":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Highlight = null;
                                            break;
                                        }
                                        sjsResult.Highlight = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "algn":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Title = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsCtReflectionEffect", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                case "rotWithShape":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.Description = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsCtReflectionEffect", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsCtReflectionEffect", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ShapeAppearanceData ReadShadowEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsJsonAnonymousType602", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeAppearanceData sjsResult = new ShapeAppearanceData();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillShadowEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }

        static void FillShadowEffect(JsonReader reader, ShapeAppearanceData sjsResult, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            var propName = (string)reader.Value;
                            switch (propName)
                            {
                                case "blurRad":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.PrimaryFill = null;
                                            break;
                                        }
                                        sjsResult.PrimaryFill = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "dist":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.SecondaryFill = null;
                                            break;
                                        }
                                        sjsResult.SecondaryFill = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "dir":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.TertiaryFill = null;
                                            break;
                                        }
                                        sjsResult.TertiaryFill = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "sx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.LineStyle = null;
                                            break;
                                        }
                                        sjsResult.LineStyle = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "sy":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.DashStyle = null;
                                            break;
                                        }
                                        sjsResult.DashStyle = ReadPercentageValue(reader, context);
                                        break;
                                    }

                                case "kx":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.ShadowColor = null;
                                            break;
                                        }
                                        sjsResult.ShadowColor = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "ky":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.GlowColor = null;
                                            break;
                                        }
                                        sjsResult.GlowColor = ReadIntegerValue(reader, context);
                                        break;
                                    }

                                case "algn":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.AltTitle = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsJsonAnonymousType602", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.AltTitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                case "rotWithShape":
                                    {
                                        if (!reader.Read())
                                        {
                                            throw context.CreateException("Error reading from JsonReader. File was truncated.");
                                        }
                                        if (reader.TokenType == JsonToken.Null)
                                        {
                                            sjsResult.AltDescription = null;
                                            break;
                                        }
                                        if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                        {
                                            context.SkipUnknownValue("SjsJsonAnonymousType602", propName, reader);
                                        }
                                        else
                                        {
                                            sjsResult.AltDescription = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                        }
                                        break;
                                    }

                                default:
                                    context.SkipUnknownProperty("SjsJsonAnonymousType602", propName, reader);
                                    break;
                            }

                            break;
                        }

                    case JsonToken.EndObject: return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        static ShapeAppearanceWrapper ReadOuterShadowEffect(JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtOuterShadowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            ShapeAppearanceWrapper sjsResult = new ShapeAppearanceWrapper();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw context.CreateException("Error reading from JsonReader. File was truncated.");
            }
            DrawingJsonReader.PopulateOuterShadowEffect(reader, sjsResult, context);
            if (reader.Depth != depth)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return sjsResult;
        }
    }
}
