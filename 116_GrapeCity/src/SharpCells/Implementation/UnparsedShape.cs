/*
 * Keeps a shape as raw bytes. It writes them back unchanged except for anchor fields edited
 * through a ShapeHelper over the same array.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.SharpCells.Implementation
{
	internal class UnparsedShape : Shape
	{
		private byte[] shapeData;
		private BiffRecords biffRecords = new BiffRecords();
		private ShapeHelper sh;

		public UnparsedShape(byte[] shapeData)
		{
			this.shapeData = shapeData;
			sh = new ShapeHelper(shapeData);
		}

		/// <summary>
		/// Shares the array, the helper and the record collection with the source, so an anchor
		/// change through either object shows in both.
		/// </summary>
		public UnparsedShape(UnparsedShape shape)
		{
		    shapeData = shape.shapeData;
		    sh = shape.sh;
		    biffRecords = shape.biffRecords;
		}
		
		public virtual void Write(BinaryWriter bw)
		{
			// Writes out the array, including any anchor edits made through the properties.
			bw.Write(shapeData);
		}

		public override int FirstColumn
		{
			get
			{
				return sh.FirstColumn;
			}
			set
			{
				// The cast keeps only the low 16 bits. Here 70000 becomes 4464, and in the short
				// in-cell setters 40000 becomes -25536.
				sh.FirstColumn = (ushort)value;
			}
		}

		public override int LastColumn
		{
			get
			{
				return sh.LastColumn;
			}
			set
			{
				sh.LastColumn = (ushort)value;
			}
		}

		public override object Clone()
		{
			// Unlike the copy constructor, this works on a cloned array with its own helper and
			// cloned records, so edits stay independent.
			BiffRecords records = (BiffRecords)biffRecords.Clone();
			UnparsedShape res = new UnparsedShape((byte[])shapeData.Clone());
			res.biffRecords = records;
			return res;
		}

		public override int FirstRow
		{
			get
			{
				return sh.FirstRow;
			}
			set
			{
				sh.FirstRow = (ushort)value;
			}
		}

		public override int LastRow
		{
			get
			{
				return sh.LastRow;
			}
			set
			{
				sh.LastRow = (ushort)value;
			}
		}

		public override int TopInCell
		{
			get
			{
				return sh.TopInCell;
			}
			set
			{
				sh.TopInCell = (short)value;
			}
		}

		public override int LeftInCell
		{
			get
			{
				return sh.LeftInCell;
			}
			set
			{
				sh.LeftInCell = (short)value;
			}
		}

		public override int BottomInCell
		{
			get
			{
				return sh.BottomInCell;
			}
			set
			{
				sh.BottomInCell = (short)value;
			}
		}

		public override int RightInCell
		{
			get
			{
				return sh.RightInCell;
			}
			set
			{
				sh.RightInCell = (short)value;
			}
		}

		public BiffRecords AdditionalRecords
		{
			get { return biffRecords; }
		}

		public bool IsValid
		{
			get { return sh.IsValid; }
		}
		
	}
}
