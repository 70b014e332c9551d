/*
 * Writes and reads one DropBar block. The block is a header holding a two-byte gap width, a Begin
 * record, nested LineFormat and AreaFormat records for the bar's border and interior, then End.
 * The reader returns the gap width and fills the supplied border and interior objects in place.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Summary description for DropBarBlock.
	/// </summary>
	internal class DropBarBlock
	{
		public static void Write(int gapWidth, IBorders border, IInterior interior, BinaryWriter bw)
		{
			WriteBlockHeader(gapWidth, bw);
			WriteBegin(bw);
			WriteBlockContents(border, interior, bw);
			WriteEnd(bw);
		}

		public static int Read(IBorders border, IInterior interior, BinaryReader br)
		{
			int result = ReadBlockHeader(br);
			ReadBegin(br);
			ReadBlockContents(border, interior, br);
			return result;
		}

		private static void ReadBlockContents(IBorders border, IInterior interior, BinaryReader br)
		{
			// Loops over nested records until End, passing any other record to UnknownBlock.Read.
			// The End record's size field is consumed after the loop.
			RecordId id = RecordId.Unrecognized;
			do
			{
				switch (id)
				{
					case RecordId.LineFormat :
						LineFormatProcessor.ReadItem(border, br);
						break;

					case RecordId.AreaFormat :
						AreaFormatProcessor.ReadItem(interior, br);
						break;
						
					default :
						UnknownBlock.Read(br);
						break;
				}
				id = (RecordId)br.ReadUInt16();
			} while ((short)id != (short)RecordId.End);
			br.ReadUInt16();
		}

		private static int ReadBlockHeader(BinaryReader br)
		{
			// The size field is skipped without being checked, and the gap width is read as the
			// first two-byte body field.
			br.ReadUInt16();
			int result = (int)br.ReadUInt16();
			return result;
		}

		private static void WriteBlockContents(IBorders border, IInterior interior, BinaryWriter bw)
		{
			LineFormatProcessor.WriteItem(border, bw);
			AreaFormatProcessor.WriteItem(interior, bw);
		}
		
		private static void WriteBlockHeader(int gapWidth, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.DropBar);
			// The body holds just the two-byte gap width.
			bw.Write((ushort)2);
			bw.Write((ushort)gapWidth);			
		}

		public static void WriteBegin(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Begin);
			bw.Write((ushort)0);
		}

		private static void ReadBegin(BinaryReader br)
		{
			// Throws ApplicationException with the FileFormatError message when the record after
			// the header isn't Begin.
			if ((short)br.ReadUInt16() != (int)RecordId.Begin)
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of drop bar block"));
			ushort size = br.ReadUInt16();
			br.ReadBytes(size);
		}

		public static void WriteEnd(BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.End);
			bw.Write((ushort)0);
		}
	}
}
