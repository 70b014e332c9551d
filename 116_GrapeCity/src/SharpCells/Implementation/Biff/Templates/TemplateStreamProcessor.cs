/*
 * Copies a BIFF record stream from input to output, giving each record to the processor that the
 * shared context chooses for its id. Processing continues until a processor sets
 * EndOfWorkbookStream. Both streams are wrapped once in the constructor and reach every processor
 * through the context.
 */
using System.IO;
using GrapeCity.SharpCells.Templates;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    internal class TemplateStreamProcessor
    {
        private TemplateProcessingContext context;
        private byte[] bytes = new byte[0];

        public TemplateStreamProcessor(Stream input, Stream output, DataSourceCollection dataSource)
        {
            context = new TemplateProcessingContext(dataSource);
            context.Input = new BinaryReader(input);
            context.Output = new BinaryWriter(output);
        }

        public void Process(TemplateProcessor templateProcessor)
        {
            context.TemplateProcessor = templateProcessor;
            while (!context.EndOfWorkbookStream)
            {
                ProcessRecord();
            }
        }

        private void ProcessRecord()
        {
            // Only the 16-bit id is read here; the chosen processor or CopyRecord reads the length
            // and body that follow.
            RecordId id = (RecordId)(short)context.Input.ReadUInt16();
            RecordProcessor processor = context.GetRecordProcessor(id);
            if (processor != null)
            {
                processor.Process(context);
            }
            else
            {
                CopyRecord(id);
            }
        }

        /// <summary>
        /// Writes the record unchanged as id, 16-bit length and body; the buffer is kept between
        /// calls and is replaced only when a record is larger than any seen before.
        /// </summary>
        private void CopyRecord(RecordId id)
        {
            ushort size = context.Input.ReadUInt16();
            if (bytes.Length < size)
            {
                ResizeArray(size);
            }
            context.Input.Read(bytes, 0, size);

            context.Output.Write((ushort)(short)id);
            context.Output.Write(size);
            context.Output.Write(bytes, 0, size);
        }

        private void ResizeArray(ushort newSize)
        {
            bytes = new byte[newSize];
        }
    }
}
