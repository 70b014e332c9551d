using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a LABELSST record.
	/// </summary>
	internal class LabelSstRecord : CellRecord
	{
		/// <summary>
		/// The string of the record.
		/// </summary>
		public string s;
		/// <summary>
		/// The string index of the record.
		/// </summary>
		public int index;

		
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelSstRecord"/> class.
		/// </summary>
		/// <param name="row">The zero-based index of the row.</param>
		/// <param name="column">The zero-based index of the column.</param>
		/// <param name="xf">Index to the XF record for the cell.</param>
		/// <param name="index">The string index of the record.</param>
		/// <param name="s">The string of the record.</param>
		public LabelSstRecord(ushort row, ushort column, short xf, int index, string s)
		{
			this.Row= row;
			this.Column= column;
			this.Xf= xf;
			this.index= index;
			this.s= s;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelSstRecord"/> class.
		/// </summary>
		/// <param name="field">The field to initiate the instance.</param>
		/// <param name="text">The value of the field.</param>
		public LabelSstRecord(ResultArea.Field field, string text)
		{
			
			// index is left at 0; Write looks the string up in the SST anyway.
			this.s= text;
			this.Row= field.Row;
			this.Column= field.Column;
			this.Xf= field.Xf;
		}

		/// <summary>
		/// Writes an instance of the class to a specified output stream.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Write(TemplateProcessingContext context)
		{
			BinaryWriter writer= context.Output;
			writer.Write((short)RecordId.LabelSst);
			// Fixed body length: row, column, xf (6 bytes) plus a 4-byte SST index.
			writer.Write((short)10);
			writer.Write(this.row);
			writer.Write(this.column);
			writer.Write(this.Xf);
			// Writes the string's current SST position, not the stored index, so the string must
			// already be in the SST.
			writer.Write(context.Sst.IndexOf(this.s));
		}

		/// <summary>
		/// Makes a deep copy of the instance.
		/// </summary>
		/// <returns>The clone of the instance.</returns>
		public override object Clone()
		{
			return new LabelSstRecord(row, column, Xf, index, s);
		}
	}

}
