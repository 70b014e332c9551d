/*
 * Serializes a BIFF record whose body is a single 16-bit value, held in recordValue and set by the
 * constructor or by Read.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    using GrapeCity.SharpCells.Implementation.Biff;
    using System;

    internal class ShortValueRecordSerializer : BiffRecord
    {
        /// <summary>Represents the value.</summary>
        protected short recordValue;
        /// <summary>Valid size of record.</summary>
        protected const short size = 2;
        /// <summary>True internal value.</summary>
        protected const short trueValue = 1;
        /// <summary>False internal value.</summary>
        protected const short falseValue = 0;

        public ShortValueRecordSerializer(RecordId id, short value) : base(id)
        {
            this.recordValue = value;
        }
        /// <summary>
        /// The caller has already consumed the record id, so this skips the 2-byte length field and
        /// then reads the value.
        /// </summary>
        public override void Read(SerializationManager manager, Context context)
        {
            manager.BinaryReader.ReadInt16(); // ignore record size
            this.recordValue = manager.BinaryReader.ReadInt16();
            return;
        }

        /// <summary>
        /// Emits six bytes: the id, the fixed length 2 and the value. For example, a flag holding
        /// trueValue is written as id, 2, 1.
        /// </summary>
        public override void Write(SerializationManager manager, Context context)
        {
            manager.BinaryWriter.Write((Int16)this.Id);
            manager.BinaryWriter.Write(size);
            manager.BinaryWriter.Write(this.recordValue);
        }
    }

}
