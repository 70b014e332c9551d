using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    /// <summary>
    /// Represents a field record that contains a integer, double or decimal field.
    /// </summary>
    internal class NumberRecord : CellRecord
    {
        private double number;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberRecord"/> class.
        /// </summary>
        /// <param name="record">The parent record.</param>
        /// <param name="number">The field value.</param>
        public NumberRecord(ResultArea.Field record, double number)
        {
            row= record.Row;
            column= record.Column;
            Xf= record.Xf;
            // The id is set here because Write emits this.id.
            id= (short)RecordId.Number;
            this.number= number;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberRecord"/> class.
        /// </summary>
        /// <param name="row">The row of the cell.</param>
        /// <param name="column">The column of the cell.</param>
        /// <param name="xf">Index to the XF record for the cell.</param>
        /// <param name="number">The cell value.</param>
        public NumberRecord(ushort row, ushort column, short xf, double number)
        {
            this.row= row;
            this.column= column;
            this.Xf= xf;
            this.number= number;
            this.id= (short)RecordId.Number;
        }

        /// <summary>
        /// Writes an instance of the class to a specified output stream.
        /// </summary>
        /// <param name="context">The processing context.</param>
        public override void Write(TemplateProcessingContext context)
        {
            BinaryWriter bw= context.Output;
            bw.Write(this.id);
            // Fixed body: 6 bytes of row, column and xf plus an 8-byte double.
            bw.Write((short)14);
            bw.Write(row);
            bw.Write(column);
            bw.Write(Xf);
            bw.Write(number);
        }

        /// <summary>
        /// Makes a deep copy of the instance.
        /// </summary>
        /// <returns>The clone of the instance.</returns>
        public override object Clone()
        {
            return new NumberRecord(row, column, Xf, number);
        }
    }
}
