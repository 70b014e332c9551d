/*
 * Edits a 2-D area reference in place inside a formula's byte array at a fixed offset, with no
 * sheet index in front of it. Each access reads or writes the area through the shared helpers over
 * a fresh stream. Update shifts the corners against a reference cell, and ConvertToAbsolute
 * resolves relative parts against a base cell.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class AreaTokenProcessor : ITokenProcessor
	{
		private byte[] formula;
		private int position;

		public AreaTokenProcessor(byte[] formula, int position)
		{
			this.formula = formula;
			this.position = position;
		}

		CellReference Area
		{
			get
			{
				BinaryReader br = new BinaryReader(new MemoryStream(formula));
				br.BaseStream.Position = position;
				CellReference cr = new CellReference();
				FormulaTokenSerializerUtility.ReadAreaA(br, ref cr);
				return cr;
			}
			set
			{
				BinaryWriter bw = new BinaryWriter(new MemoryStream(formula)) { BaseStream = { Position = position } };
				FormulaTokenSerializerUtility.WriteAreaA(bw, value);
			}
		}

		public void Update(CellReference cellReference, ShiftDirection shift, bool grow)
		{
			// The area is read, changed and written back, since the getter returns a value rebuilt
			// from the bytes. Only the first corner receives the grow flag.
			CellReference newArea = Area;
			newArea.Cell1.Update(cellReference, shift, grow);
			newArea.Cell2.Update(cellReference, shift, false);
			Area = newArea;
		}

		public void ConvertToAbsolute(CellReference.Cell baseCell)
		{
			// Each of the four row and column parts is handled on its own: a relative part is
			// flagged absolute and gets the base index added. For example, relative column 2 with
			// base column 5 becomes absolute column 7, while parts that are already absolute are
			// left as they are.
			CellReference area = Area;
			if (area.Cell1.Col.IsRelative)
			{
				area.Cell1.Col.IsAbsolute = true;
				area.Cell1.Col.Index += baseCell.Col.Index;
			}
			if (area.Cell1.Row.IsRelative)
			{
				area.Cell1.Row.IsAbsolute = true;
				area.Cell1.Row.Index += baseCell.Row.Index;
			}
			if (area.Cell2.Col.IsRelative)
			{
				area.Cell2.Col.IsAbsolute = true;
				area.Cell2.Col.Index += baseCell.Col.Index;
			}
			if (area.Cell2.Row.IsRelative)
			{
				area.Cell2.Row.IsAbsolute = true;
				area.Cell2.Row.Index += baseCell.Row.Index;
			}
			Area = area;
		}
	}
}
