using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a conditional format.
	/// </summary>
	internal class ConditionalFormat: ICloneable
	{
		/// <summary>
		/// The cell range that the conditional format applies to.
		/// </summary>
		public AreaAddress AreaAddress;
		/// <summary>
		/// The number of conditions in this conditional format.
		/// </summary>
		public ushort Count;
		/// <summary>
		/// The conditions in this conditional format.
		/// </summary>
		public BiffRecords Conditions= new BiffRecords();

		/// <summary>
		/// Initializes a new instance of the <see cref="ConditionalFormat"/> class.
		/// </summary>
		public ConditionalFormat()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConditionalFormat"/> class.
		/// </summary>
		/// <param name="areaAddress">The cell range that the conditional format applies to.</param>
		/// <param name="count">The number of conditions in this conditional format.</param>
		/// <param name="conditions">The conditions in this conditional format.</param>
		public ConditionalFormat(AreaAddress areaAddress, ushort count, BiffRecords conditions)
		{
			AreaAddress= areaAddress;
			Count= count;
			Conditions= conditions;
		}

		/// <summary>
		/// Writes an instance of the class to a specified output stream.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public void Write(TemplateProcessingContext context)
		{
			// The record body is the CONDFMT header followed by one range list holding a single
			// range; the length word is patched by the label once the header is written.
			BinaryWriter bw= context.Output;
			bw.Write((short)RecordId.CondFmt);
			Label label= new Label(bw.BaseStream.Position);
			// Placeholder for the record length, overwritten by label.WriteInt16 below.
			bw.Write((short)0);
			// Conditions.Count is written as-is, so its type decides the field width; Count is not
			// used here.
			bw.Write(Conditions.Count);
			bw.Write((short)0);
			AreaAddress.Write(bw);
			// Range count is fixed at 1, so only AreaAddress is emitted as the bounding area and
			// as the single range.
			bw.Write((ushort)1);
			AreaAddress.Write(bw);
			// The CF records follow as separate records and are not included in this length.
			label.WriteInt16(bw);

			// Conditions
			Conditions.Write(context.Output);
		}

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		public ConditionalFormat Clone()
		{
			// Deep copy: the area and condition list are cloned so shifting a copy leaves the
			// template untouched.
			return new ConditionalFormat((AreaAddress)AreaAddress.Clone(), Count, (BiffRecords)Conditions.Clone());
		}

		/// <summary>
		/// Shifts the area and both formulas of every condition; nothing happens for a zero or
		/// negative count. 3D references are shifted only when the formula refers to this
		/// worksheet's external sheet index.
		/// </summary>
		public void Shift(int count, ShiftDirection shift, Worksheet worksheet)
		{
			if(count > 0)
			{
				AreaAddress.Shift((ushort)count, shift);
				for(int i= 0; i < Conditions.Count; i++)
				{
					CfRecord cfRecord= (CfRecord)Conditions[i];
					cfRecord.FirstFormula.ShiftReferences(count, shift);
					cfRecord.SecondFormula.ShiftReferences(count, shift);

					if (cfRecord.FirstFormula.ContainsSheet3d(worksheet.ExternalSheet))
					{
						cfRecord.FirstFormula.ShiftReferences3d(count, shift, worksheet.ExternalSheet);
					}
					if (cfRecord.SecondFormula.ContainsSheet3d(worksheet.ExternalSheet))
					{
						cfRecord.SecondFormula.ShiftReferences3d(count, shift, worksheet.ExternalSheet);
					}
				}
			}
		}

		/// <summary>
		/// Like the count-based overload, but adjusts references relative to an inserted cell
		/// position; always runs, with no count guard.
		/// </summary>
		public void Shift(CellReference cr, ShiftDirection shift, Worksheet worksheet)
		{
			AreaAddress.Shift(cr, shift);
			for (int i= 0; i < Conditions.Count; i++)
			{
				CfRecord cfRecord= (CfRecord)Conditions[i];
				cfRecord.FirstFormula.Insert(cr, shift, true);
				cfRecord.SecondFormula.Insert(cr, shift, true);

				if (cfRecord.FirstFormula.ContainsSheet3d(worksheet.ExternalSheet))
				{
					cfRecord.FirstFormula.Insert3d(cr, shift, true, worksheet.ExternalSheet);
				}
				if (cfRecord.SecondFormula.ContainsSheet3d(worksheet.ExternalSheet))
				{
					cfRecord.SecondFormula.Insert3d(cr, shift, true, worksheet.ExternalSheet);
				}
			}
		}
	}
}
