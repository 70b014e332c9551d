using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Utilities
{
    /// <summary>
    ///     Converts reports to json and back.
    /// </summary>
    public static class ReportConverter
    {
        /// <summary>
        ///     Converts <see cref="Report" /> to json bytes.
        /// </summary>
        /// <param name="report">The <see cref="Report" />.</param>
        /// <returns>The byte array.</returns>
        public static byte[] ToJson(Report report)
        {
            // The report goes into a memory stream and is returned as one array, so the caller
            // gets all the bytes or an exception.
            using (var output = new MemoryStream())
            {
                ReportJsonSerializer.Save(report, output);
                output.Flush();
                return output.ToArray();
            }
        }

        /// <summary>
        ///     Converts <see cref="Report" /> to xml bytes.
        /// </summary>
        /// <param name="report">The <see cref="Report" />.</param>
        /// <returns>The byte array.</returns>
        public static byte[] ToXml(Report report)
        {
            using (var output = new MemoryStream())
            using (var xmlWriter = XmlWriter.Create(output))
            {
                new PersistenceFilter(ReportComponentFactory.Instance,
                        report,
                        new DefaultResourceLocator(),
                        null,
                        false)
                    .SerializeRoot(report, xmlWriter);
                // XmlWriter buffers its output. Without this flush, ToArray could return truncated
                // XML.
                xmlWriter.Flush();
                return output.ToArray();
            }
        }

        /// <summary>
        ///     Converts json bytes to <see cref="Report" />.
        /// </summary>
        /// <param name="content">Bytes to convert.</param>
        /// <returns>Converted <see cref="Report" />.</returns>
        public static Report FromJson(byte[] content)
        {
            // StreamReader detects a byte-order mark and otherwise reads the bytes as UTF-8.
            using (var ms = new MemoryStream(content))
            using (var sr = new StreamReader(ms))
            {
                return ReportJsonSerializer.Deserialize(sr.ReadToEnd());
            }
        }

        /// <summary>
        ///     Converts xml bytes to <see cref="Report" />.
        /// </summary>
        /// <param name="content">Bytes to convert.</param>
        /// <returns>Converted <see cref="Report" />.</returns>
        public static Report FromXML(byte[] content)
        {
            using (var ms = new MemoryStream(content))
            using (var sr = new StreamReader(ms))
            {
                // The stream is handed straight to the persistence loader. The reader is disposed
                // only after loading has finished.
                return PersistenceFilter.Load(sr, null, true);
            }
        }
    }
}
