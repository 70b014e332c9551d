using System.IO;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The JSON parts of a drawing's charts and shapes, as the package reader and writer hand
    /// them a stream: Read reads the part into its Root, Write writes the Root out. Written from
    /// their callers (ChartPartSerializer, ChartModelReader, DrawingPartLoader, DrawingRelsPart,
    /// ChartExWriter, ChartExReader) over the root readers and writers of ChartJsonReader,
    /// ChartJsonWriter, DrawingJsonReader2, DrawingJsonWriter, DrawingJsonReader and
    /// ChartExJsonWriter.
    /// </summary>
    internal static class JsonPartStream
    {
        public static JsonTextReader OpenReader(Stream stream)
        {
            return new JsonTextReader(new StreamReader(stream)) { DateParseHandling = DateParseHandling.None };
        }

        public static JsonTextWriter OpenWriter(Stream stream)
        {
            return new JsonTextWriter(new StreamWriter(stream));
        }
    }

    /// <summary>A chart part (c:chartSpace as JSON).</summary>
    internal class ChartPartDocument
    {
        public Chart.ChartSpace Root { get; set; }

        public void Read(Stream stream)
        {
            using (JsonTextReader reader = JsonPartStream.OpenReader(stream))
                Root = ChartJsonReader.ReadChartDocument(reader, new UnknownValueHandler());
        }

        public void Write(Stream stream)
        {
            using (JsonTextWriter writer = JsonPartStream.OpenWriter(stream))
                ChartJsonWriter.WriteChartRoot(writer, Root);
        }
    }

    /// <summary>A worksheet drawing part (xdr:wsDr as JSON).</summary>
    internal class DrawingPartDocument
    {
        public Drawing.DrawingObjectInfo Root { get; set; }

        public void Read(Stream stream)
        {
            using (JsonTextReader reader = JsonPartStream.OpenReader(stream))
                Root = DrawingJsonReader2.ReadWorksheetDrawing(reader, new UnknownValueHandler());
        }

        public void Write(Stream stream)
        {
            using (JsonTextWriter writer = JsonPartStream.OpenWriter(stream))
                DrawingJsonWriter.WriteDrawingRoot(writer, Root);
        }
    }

    /// <summary>An extended (cx:chartSpace) chart part.</summary>
    internal class ChartExDocument
    {
        public ChartEx.ChartExDataHolder Root { get; set; }

        public void Read(Stream stream)
        {
            using (JsonTextReader reader = JsonPartStream.OpenReader(stream))
                Root = DrawingJsonReader.ReadChartExDocument(reader, new UnknownValueHandler());
        }

        public void Write(Stream stream)
        {
            using (JsonTextWriter writer = JsonPartStream.OpenWriter(stream))
                ChartExJsonWriter.WriteChartExDocument(writer, Root);
        }
    }
}
