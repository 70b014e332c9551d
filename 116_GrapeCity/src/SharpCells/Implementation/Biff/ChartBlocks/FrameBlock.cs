/*
 * Writes and reads a Frame block. The block is a header with a shadow word and auto size/position
 * flags, a Begin record, nested LineFormat and AreaFormat records for the border and interior,
 * then End. The reader fills the given interior and border in place and returns the three flags
 * through out parameters.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	using System;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Summary description for FrameBlock.
	/// </summary>
	internal class FrameBlock
	{
		public static void Write(IInterior interior, IBorders border, bool shadow, bool autoSize, bool autoPosition, BinaryWriter bw)
		{
			WriteBlockHeader(shadow, autoSize, autoPosition, bw);
			WriteBegin(bw);
			WriteBlockContents(interior, border, bw);
			WriteEnd(bw);
		}

		public static void Read(IInterior interior, IBorders border, out bool shadow, out bool autoSize, out bool autoPosition, BinaryReader br)
		{
			ReadBlockHeader(br, out shadow, out autoSize, out autoPosition);
			ReadBegin(br);
			ReadBlockContents(interior, border, br);
		}

		private static void ReadBlockContents(IInterior interior, IBorders border, BinaryReader br)
		{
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
						// Here, nested records without a case are skipped directly, by reading
						// their size and discarding that many bytes.
						ushort size = br.ReadUInt16();
						br.ReadBytes(size);
						break;
				}
				id = (RecordId)br.ReadUInt16();
			} while ((short)id != (short)RecordId.End);
			// Consumes the size field of the End record.
			br.ReadUInt16();
		}

		private static void ReadBlockHeader(BinaryReader br, out bool shadow, out bool autoSize, out bool autoPosition)
		{
			br.ReadUInt16();
			// Shadow is bit 2 (value 4) of the first body word. In the second word, bit 0 holds
			// autoSize and bit 1 holds autoPosition.
			shadow = ((br.ReadUInt16() & 4) > 0);
			ushort _autoSizePosition = br.ReadUInt16();
			autoSize = ((_autoSizePosition & 1) > 0);
			autoPosition = ((_autoSizePosition & 2) > 0);
		}

		private static void WriteBlockContents(IInterior interior, IBorders border, BinaryWriter bw)
		{
			LineFormatProcessor.WriteItem(border, bw);
			AreaFormatProcessor.WriteItem(interior, bw);
		}
		
		private static void WriteBlockHeader(bool shadow, bool autoSize, bool autoPosition, BinaryWriter bw)
		{
			bw.Write((ushort)RecordId.Frame);
			// The body is two two-byte words, 4 bytes in all.
			bw.Write((ushort)4);
			if (shadow)
			{
				bw.Write((ushort)4);		
			}
			else
			{
				bw.Write((ushort)0);		
			}
			// For example, autoSize and autoPosition both true give 0x1 | 0x2 = 3, while
			// autoPosition alone gives 2.
			ushort _autoSizePosition = 0;
			if (autoPosition)
				_autoSizePosition |= 0x2;
			if (autoSize)
				_autoSizePosition |= 0x1;
			bw.Write(_autoSizePosition);		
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
				throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("FileFormatError"), "begin of frame block"));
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
