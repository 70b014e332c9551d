/*
 * Remembers where a length placeholder was written, later fills it with the number of bytes
 * written after it, and then returns to the current position.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for Label.
	/// </summary>
	internal class Label
	{
		protected long position;
		
		public Label(long position)
		{
			this.position = position;
		}

		public virtual void WriteInt16(BinaryWriter bw)
		{
			long curPosition = bw.BaseStream.Position;
			// Counting starts at the end of the 2-byte placeholder: a placeholder at 100 with the
			// writer at 130 gets 28.
			long count = curPosition - position - 2;

			bw.BaseStream.Position = position;
			bw.Write((ushort) count);
			bw.BaseStream.Position = curPosition;
		}
		
		public virtual void WriteInt32(BinaryWriter bw)
		{
			long curPosition = bw.BaseStream.Position;
			long count = curPosition - position - 4;

			bw.BaseStream.Position = position;
			bw.Write((UInt32) count);
			bw.BaseStream.Position = curPosition;
		}
	}
}
