/*
 * Converts a Report object model to and from byte arrays in JSON and XML form. The JSON pair goes
 * through ReportJsonSerializer and the XML pair through PersistenceFilter. All four methods work
 * on in-memory streams, so each whole document is held in memory.
 */
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Utilities
{
    public static class ReportConverter
    {
        /// <summary>
        /// Serializes the report to a JSON byte array.
        /// </summary>
        public static byte[] ToJson(Report report)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Flush has no effect on a MemoryStream; ToArray returns every byte written so
                // far.
                ReportJsonSerializer.Save(report, memoryStream);
                memoryStream.Flush();
                return memoryStream.ToArray();
            }
        }

        public static byte[] ToXml(Report report)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream))
            {
                var persistenceFilter = new PersistenceFilter(ReportComponentFactory.Instance, report, new DefaultResourceLocator(), null, false);
                persistenceFilter.SerializeRoot(report, xmlWriter);
                // The XmlWriter buffers its output, and ToArray runs while the writer is still
                // open. Without this Flush, the returned array could be cut short or empty.
                xmlWriter.Flush();
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes a report from a JSON byte array.
        /// </summary>
        public static Report FromJson(byte[] content)
        {
            using (var memoryStream = new MemoryStream(content))
            {
                using (StreamReader reader = new StreamReader(memoryStream))
                {
                    // The whole stream is decoded to one string before deserializing. StreamReader
                    // reads it as UTF-8 unless the bytes start with a byte order mark for another
                    // encoding.
                    return ReportJsonSerializer.Deserialize(reader.ReadToEnd());
                }
            }
        }

        public static Report FromXML(byte[] content)
        {
            using (MemoryStream memoryStream = new MemoryStream(content))
            {
                using (StreamReader reader = new StreamReader(memoryStream))
                {
                    // Parsing is handed to PersistenceFilter.Load over a text reader, which
                    // detects the encoding the same way as in FromJson.
                    return PersistenceFilter.Load(reader, null, true);
                }
            }
        }
    }
}
