using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    /// <summary>
    /// Represents the MERGE record processor.
    /// </summary>
    internal class MergeAreasRecordProcessor : RecordProcessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MergeAreasRecordProcessor"/> class.
        /// </summary>
        public MergeAreasRecordProcessor() : base(RecordId.MergeAreas)
        {

        }

        /// <summary>
        /// Processes the record.
        /// </summary>
        /// <param name="context">The processing context.</param>
        public override void Process(TemplateProcessingContext context)
        {
            BinaryReader br= context.Input;
            // The record length is skipped; each area is 8 bytes.
            br.ReadInt16();
            ushort count= br.ReadUInt16();
            for(int i= 0; i < count; i++)
            {
                int row1= br.ReadUInt16();
                int row2= br.ReadUInt16();
                int column1= br.ReadUInt16();
                int column2= br.ReadUInt16();
                (((Worksheet) context.CurrentSheet)).MergedAreas.Add(new CellAddress((ushort)row1, (ushort)column1), new AreaAddress(row1, row2, (ushort)column1, (ushort)column2));
            }
        }
    }
}
