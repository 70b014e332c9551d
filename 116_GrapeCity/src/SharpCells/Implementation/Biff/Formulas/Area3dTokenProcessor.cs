/*
 * Edits a 3-D area reference in place inside a formula's byte array at a fixed offset. The first
 * two bytes there hold the external sheet index and the area follows at offset plus two. Each
 * property access opens a fresh reader or writer over the shared array, so the bytes stay the
 * single source of truth except for the cached ExternalSheet object.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.ExternalData;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class Area3dTokenProcessor : IToken3dProcessor
	{
		private byte[] formula;
		private int position;
		private ExternalSheet externalSheet;

		public ExternalSheet ExternalSheet 
		{
			get { return externalSheet; }

			set 
			{ 
				externalSheet = value; 
				// Setting the sheet also writes its index into the bytes, which keeps the cached
				// object and the stored index in step.
				ExternSheetIndex = externalSheet.BiffIndex;
			}
		}

		public int ExternSheetIndex 
		{
			get
			{
				return BitConverter.ToUInt16(formula, position);
			}
			set
			{
				new BinaryWriter(new MemoryStream(formula)) { BaseStream = { Position = position } }.Write((ushort)value);
			}
		}

		public CellReference Area { 
			get
			{
				BinaryReader br = new BinaryReader(new MemoryStream(formula));
				br.BaseStream.Position = position + 2;
				CellReference cr = new CellReference();
				FormulaTokenSerializerUtility.ReadAreaA(br, ref cr);
				return cr;
			} 
			set
			{
				BinaryWriter bw = new BinaryWriter(new MemoryStream(formula)) { BaseStream = { Position = position + 2 } };
				FormulaTokenSerializerUtility.WriteAreaA(bw, value);
			} 
		}

		public Area3dTokenProcessor(byte[] formula, int position)
		{
			this.formula = formula;
			this.position = position;
		}
		
		public void Update(CellReference cellReference, ShiftDirection shift, bool grow, ExternalSheet updated)
		{
			// Only references to the sheet being changed move. Area is read, shifted and written
			// back, because the getter builds a new value from the bytes on every call, and only
			// the setter stores changes.
			if (updated == ExternalSheet)
			{
				CellReference newArea = Area;
				newArea.Cell1.Update(cellReference, shift, grow);
				newArea.Cell2.Update(cellReference, shift, false);
				Area = newArea;
			}
		}
	}
}
