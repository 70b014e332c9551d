using GrapeCity.Documents.Excel.AutoIo.Chart;
using DataLabel = GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;
using System.Collections.Generic;
#pragma warning disable 162, 219, 612, 649, 1030, 1570, 1572, 1573, 1587, 1591, 1623, 1712
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Reads a JSON array of relationship objects. It returns null when the value is not an
        /// array, and leaves the reader on the closing EndArray.
        /// </summary>
        static IReadOnlyList<MetadataItem> ReadRelationshipList(
          JsonReader reader,
          UnknownValueHandler schemaInfo)
        {
            // Unlike the object readers, a failed first Read here throws at once instead of
            // falling through to the type test.
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw schemaInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != JsonToken.StartArray)
            {
                schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            var result = new List<MetadataItem>();
            // Depth of the StartArray token. The matching EndArray has the same depth, so any
            // difference means an element reader overran or stopped short.
            var startDepth = reader.Depth;

            // Steps onto the first element, or onto EndArray for an empty array, which yields an
            // empty list rather than null.
            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillRelationshipList(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Appends one entry per array element, keeping positions. Null elements and elements of
        /// the wrong type both become null entries, so indices match the source array. For example,
        /// [{..}, null, 5] gives three entries, and the last two are null.
        /// </summary>
        static void FillRelationshipList(
          JsonReader reader,
          List<MetadataItem> list,
          UnknownValueHandler schemaInfo)
        {
            do
            {
                MetadataItem obj;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    // The element reader must finish on the element's EndObject so the loop's Read
                    // moves to the next element.
                    obj = ReadRelationship(reader, schemaInfo);
                    break;

                case JsonToken.Null:
                    obj = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    // A non-object element is reported and consumed by the handler, but the slot
                    // is still kept as null.
                    schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtRelationship", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    obj = null;
                    break;
                }

                list.Add(obj);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of string-value objects into DataPoint entries. The null and empty rules
        /// are the same as for the relationship list.
        /// </summary>
        static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint> ReadStrValList(
          JsonReader reader,
          UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw schemaInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != JsonToken.StartArray)
            {
                schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtStrVal", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            var result = new List<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint>();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillStrValList(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Null or unexpected elements are added as null, so the list length always equals the
        /// array length.
        /// </summary>
        static void FillStrValList(
          JsonReader reader,
          List<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint> list,
          UnknownValueHandler schemaInfo)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint obj;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    obj = ReadStrVal(reader, schemaInfo);
                    break;

                case JsonToken.Null:
                    obj = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtStrVal", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    obj = null;
                    break;
                }

                list.Add(obj);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of extension objects into DataLabel entries through ReadExtensionEntry.
        /// </summary>
        static IReadOnlyList<DataLabel> ReadExtensionList(
          JsonReader reader,
          UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw schemaInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != JsonToken.StartArray)
            {
                schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtExtension", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            var result = new List<DataLabel>();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillExtensionList(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Element loop for extensions. It keeps null placeholders so that positions are preserved.
        /// </summary>
        static void FillExtensionList(
          JsonReader reader,
          List<DataLabel> list,
          UnknownValueHandler schemaInfo)
        {
            do
            {
                DataLabel obj;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    obj = ReadExtensionEntry(reader, schemaInfo);
                    break;

                case JsonToken.Null:
                    obj = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtExtension", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    obj = null;
                    break;
                }

                list.Add(obj);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of text paragraph content objects into FillSettings entries.
        /// </summary>
        static IReadOnlyList<FillSettings> ReadTextParagraphContentList(
          JsonReader reader,
          UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw schemaInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != JsonToken.StartArray)
            {
                schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            var result = new List<FillSettings>();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillTextParagraphContentList(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Element loop for paragraph content. Non-object elements are reported and stored as null.
        /// </summary>
        static void FillTextParagraphContentList(
          JsonReader reader,
          List<FillSettings> list,
          UnknownValueHandler schemaInfo)
        {
            do
            {
                FillSettings obj;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    obj = ReadTextParagraphContent(reader, schemaInfo);
                    break;

                case JsonToken.Null:
                    obj = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    obj = null;
                    break;
                }

                list.Add(obj);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of text paragraphs into StyleGroup entries. The element loop used here is
        /// DrawingJsonReader.FillTextParagraphs, which stops on EndArray, as the depth check needs.
        /// </summary>
        static IReadOnlyList<StyleGroup> ReadTextParagraphList(
          JsonReader reader,
          UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
            {
                throw schemaInfo.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            if (reader.TokenType != JsonToken.StartArray)
            {
                schemaInfo.SkipUnknownValue("IReadOnlyListOfSjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            var result = new List<StyleGroup>();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            DrawingJsonReader.FillTextParagraphs(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

    }
}
