/*
 * Copies a BIFF workbook stream from input to output one record at a time, until the shared
 * ExportContext reports the end of the workbook stream. Each record starts with a 16-bit id. When
 * the context supplies a RecordProcessor for that id, the processor is given the context
 * positioned right after the id and handles the rest of the record itself. Any other record is
 * copied unchanged by reading its 16-bit length and that many bytes, then writing the id, length
 * and body in the same layout.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff;
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class WorkbookStreamProcessor
    {
        private ExportContext context;
        /// <summary>
        /// A scratch buffer reused for every copied record; it starts empty and is replaced only
        /// when a record is longer than any seen before.
        /// </summary>
        private byte[] buffer = new byte [0];
        public WorkbookStreamProcessor(Stream input, Stream output, TemplateDataSource dataSource)
        {
            this.context = new ExportContext(dataSource);
            this.context.Input = new BinaryReader(input);
            this.context.Output = new BinaryWriter(output);
        }

        /// <summary>
        /// Process excel template
        /// </summary>
        public void Process(TemplateProcessor templateProcessor)
        {
            this.context.TemplateProcessor = templateProcessor;
            while (this.context.EndOfWorkbookStream == false)
            {
                this.ProcessRecord();
            }
        }

        private void ProcessRecord()
        {
            // BinaryReader reads little-endian, matching the byte order of BIFF record headers.
            GrapeCity.SharpCells.Implementation.Biff.RecordId recordId = (GrapeCity.SharpCells.Implementation.Biff.RecordId) ((short) this.context.Input.ReadUInt16());
            RecordProcessor processor = this.context.GetRecordProcessor(recordId);
            if (processor != null)
            {
                processor.Process(this.context);
                return;
            }

            CopyRecord(recordId);
        }

        private void CopyRecord(GrapeCity.SharpCells.Implementation.Biff.RecordId recordId)
        {
            var data = this.context.Input.ReadUInt16();

            if (this.buffer.Length < data)
            {
                this.ResizeBuffer(data);
            }

            this.context.Input.Read(this.buffer, 0, data);

            // A record whose length is 20 is written as 2 + 2 + 20 = 24 bytes, laid out exactly as
            // it was read.
            this.context.Output.Write((ushort) ((short) recordId));
            this.context.Output.Write(data);
            this.context.Output.Write(this.buffer, 0, data);
        }

        /// <summary>
        /// The old buffer is replaced without copying, which is fine because each record overwrites
        /// the bytes it uses.
        /// </summary>
        private void ResizeBuffer(ushort size)
        {
            this.buffer = new byte[size];
        }
    }
}
