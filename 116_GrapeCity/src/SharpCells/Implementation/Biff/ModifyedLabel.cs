/*
 * A Label that counts from a separately settable CountPosition rather than from the end of the
 * placeholder, while still writing the count at the original position.
 */
namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for ModifyedLabel.
	/// </summary>
	internal class ModifyedLabel : Label
	{
		long countPosition;
		
		public ModifyedLabel(long position) : base(position)
		{
			countPosition = position;
		}

		public long CountPosition
		{
			set
			{
				countPosition = value;
			}
			get
			{
				return countPosition;
			}
		}

		public override void WriteInt16(System.IO.BinaryWriter bw)
		{
			long curPosition = bw.BaseStream.Position;
			// No placeholder size is subtracted. With the placeholder at 100, CountPosition 104
			// and the writer at 130, the count is 26; with the default CountPosition of 100, the
			// placeholder's own bytes are counted too.
			long count = curPosition - countPosition;

			bw.BaseStream.Position = position;
			bw.Write((ushort) count);
			bw.BaseStream.Position = curPosition;
		}

		public override void WriteInt32(System.IO.BinaryWriter bw)
		{
			long curPosition = bw.BaseStream.Position;
			long count = curPosition - countPosition;

			bw.BaseStream.Position = position;
			bw.Write((uint) count);
			bw.BaseStream.Position = curPosition;
		}
	}
}
