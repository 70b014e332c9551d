using System;
using System.IO;

namespace GrapeCity.Documents.Excel.Reader
{
    /// <summary>
    /// A chart part of a workbook package (c:chartSpace or cx:chartSpace as JSON): the package
    /// reader hands it the part's stream (SjsReader.WritePart) and it reads the chart into its
    /// binding. Written from its two readers, ChartModelReader and ChartExReader.
    /// </summary>
    internal abstract class ChartReaderBase : IExcelStreamWriter
    {
        /// <summary>The workbook being read.</summary>
        protected WorkbookContext Context { get; set; }

        public abstract void ReadChart(Stream stream);

        public void WriteTo(Stream stream)
        {
            ReadChart(stream);
        }

        /// <summary>A chart is a part of its own and is never read from inside another part.</summary>
        public void WriteTo(JsonReaderBase reader)
        {
            throw new NotSupportedException("A chart part is read from its own stream.");
        }
    }
}
