using System.IO;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents Formula records in the parsed template.
	/// </summary>
	internal class FormulaRecord : CellRecord, IFormulaContainer
	{
		private ushort grbit;
		private FormulaImplementation formula;

		public readonly int BiffVersion;
		ExternalDataBlock ExternalData;

		public FormulaRecord(ushort row, ushort column, short xf,
			ushort grbit, byte[] formulaBytes, int biffVersion, ExternalDataBlock externalData)
		{
			// Parsing is deferred; the raw token bytes are kept.
			formula= FormulaFactory.GetUnparsed(new FormulaData(biffVersion, formulaBytes.Length, formulaBytes), externalData);

			this.Row= row;
			this.Column= column;
			this.Xf= xf;
			this.grbit= grbit;
			this.BiffVersion = biffVersion;
			this.ExternalData= externalData;
		}

		/// <summary>
		/// Writes an instance of the class to a specified output stream.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Write(TemplateProcessingContext context)
		{
			BinaryWriter bw= context.Output;
			bw.Write((short)RecordId.Formula);
			Label label= new Label(bw.BaseStream.Position);
			bw.Write((short)0);
			bw.Write(Row);
			bw.Write(Column);
			bw.Write(Xf);
			// The cached result is written as zero and option bit 0x03 is forced on, so the value
			// is recomputed when the file is opened.
			bw.Write((double)0);
			bw.Write((ushort)(grbit | 0x03));
			bw.Write((int)0);
			this.WriteFormula(context);
			label.WriteInt16(bw);
		}

		/// <summary>
		/// Makes a deep copy of the instance.
		/// </summary>
		/// <returns>The clone of the instance.</returns>
		public override object Clone()
		{
			// Copies the formula bytes, but ExternalData is shared with the original.
			return new FormulaRecord(row, column, Xf, grbit, (byte[])formula.Data.Data.Clone(), BiffVersion, ExternalData);
		}

		/// <summary>
		/// Returns the formula.
		/// </summary>
		public FormulaImplementation Formula
		{
			get
			{
				return formula;
			}

		}

		public void WriteFormula(TemplateProcessingContext context)
		{
			BinaryWriter bw= context.Output;
			// Writes the token length word, patched once the bytes are written.
			Label label= new Label(bw.BaseStream.Position);
			bw.Write((short)0);
			bw.Write(formula.Data.Data);
			label.WriteInt16(bw);
		}
	}
}
