using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Marks a position in the output stream where a size is written later.
	/// </summary>
	internal class Label
	{
		protected long position;

		public Label(long position)
		{
			this.position= position;
		}

		public virtual void WriteInt16(BinaryWriter bw)
		{
			long currentPosition= bw.BaseStream.Position;
			// The size excludes the 2-byte field itself; with label at 10 and the stream now at
			// 30, 18 is written.
			long size= currentPosition - position - 2;
			bw.BaseStream.Position= position;
			bw.Write((ushort)size);
			// Restores the position so writing continues after the record.
			bw.BaseStream.Position= currentPosition;
		}

		public virtual void WriteInt32(BinaryWriter bw)
		{
			long currentPosition= bw.BaseStream.Position;
			long size= currentPosition - position - 4;
			bw.BaseStream.Position= position;
			bw.Write((uint)size);
			bw.BaseStream.Position= currentPosition;
		}
	}
}
