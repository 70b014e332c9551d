/*
 * Serializes BIFF records that carry an id and an empty body.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    using GrapeCity.SharpCells.Implementation.Biff;
    using System;

    internal sealed class ZeroValueRecordSerializer : BiffRecord
    {
        public ZeroValueRecordSerializer(RecordId id) : base(id)
        {
        }
        /// <summary>
        /// The caller has already read the id, so only the 2-byte length field is consumed.
        /// </summary>
        public override void Read(SerializationManager manager, Context context)
        {
            manager.BinaryReader.ReadInt16();
            return;
        }

        /// <summary>
        /// Writes four bytes: the id and a zero length.
        /// </summary>
        public override void Write(SerializationManager manager, Context context)
        {
            manager.BinaryWriter.Write((Int16)this.Id);
            manager.BinaryWriter.Write((Int16)0);
        }

    }
}
